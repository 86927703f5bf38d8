/*
 * Supplies the quick amount presets for the frequent count settings window. Three system parameter
 * keys are read, each falling back to its default of 100, 200 or 500 when missing, and turned into
 * labelled items; saving writes the edited values back under the same keys in the same order.
 */
using WCATSWPF.Const;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Trade
{
    public class FrequentAmountViewModel : FrequentCountSettingViewModel
    {
        private const string KEY_ORDERBOX_QUICK_AMT1 = "trade.orderboxStockQuick.amt1";
        private const string KEY_ORDERBOX_QUICK_AMT2 = "trade.orderboxStockQuick.amt2";
        private const string KEY_ORDERBOX_QUICK_AMT3 = "trade.orderboxStockQuick.amt3";
        /// <summary>
        /// Keys and defaults match by index. These field initializers run before the base
        /// constructor, which calls LoadItems, so the arrays are ready in time.
        /// </summary>
        private String[] _AmountKeyList = new String[] { KEY_ORDERBOX_QUICK_AMT1, KEY_ORDERBOX_QUICK_AMT2, KEY_ORDERBOX_QUICK_AMT3 };
        private int[] _AmountDefaultValueList = new int[] { 100, 200, 500 };
        private IList<String> LoadAmountSettingValues()
        {
            IList<String> result = new List<String>();
            
            ConcurrentDictionary<String, String> sysParams = GlobalHelper.GetInstance().GlobalSystemParam;
            for (int i = 0; i < _AmountKeyList.Length; ++i)
            {
                String key = _AmountKeyList[i];
                // Example: if only amt1 is stored, as "300", the result is "300", "200", "500".
                result.Add(sysParams.ContainsKey(key) ? sysParams[key] : _AmountDefaultValueList[i].ToString());
            }

            return result;
        }

        protected override IEnumerable<FrequentlyUsedCountItem> LoadItems()
        {
            List<FrequentlyUsedCountItem> items = new List<FrequentlyUsedCountItem>();

            IList<String> qtySettingValues = this.LoadAmountSettingValues();
            // At most ten items are made; each label joins the common-use text with the number
            // text for i + 1, so the first item uses entry 1.
            for(int i=0;i<Math.Min(10, qtySettingValues.Count); ++i)
            {
                items.Add(new FrequentlyUsedCountItem(qtySettingValues[i], ResourcesHelper.GetResource("Res_CommonlyUsed", WordsType.SmartOrderPriceType) + ResourcesHelper.GetResource(WConst.NumberTextsMap[i + 1])));
            }

            return items;
        }

        protected override void SaveItems(IEnumerable<FrequentlyUsedCountItem> items)
        {
            List<SystemParamValueField> fields = new List<SystemParamValueField>();
            int i = 0;
            foreach (FrequentlyUsedCountItem item in items)
            {
                // Items are paired with keys by position, so the first item is saved under amt1.
                WHelper.AddToSaveSystemParamValueField(fields, _AmountKeyList[i++], item.Item1);
            }
            WHelper.SaveSystemParamValueField(fields, false, false);
        }
    }
}
