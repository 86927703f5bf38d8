/*
 * Keeps four preset values for the ZMLMR tracking-limit field. LoadItems looks up each key in the
 * global system parameters and substitutes a built-in default when it is missing, then labels each
 * entry with a localized ordinal. SaveItems writes the edited items back under the same keys,
 * matched by position, and submits them together in one save call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
    /// <summary>
    /// 累积销售关联的vm
    /// </summary>
    public class TotalSaleSettingViewModel : FrequentCountSettingViewModel
    {
        /// <summary>
        /// Parallel to the default array: position i links a key to its fallback and to the item
        /// saved at that position.
        /// </summary>
        private string[] _AmountKeyList = new string[] { KEY_TrackingLimit_ZMLMR_AMT1, KEY_TrackingLimit_ZMLMR_AMT2, KEY_TrackingLimit_ZMLMR_AMT3, KEY_TrackingLimit_ZMLMR_AMT4 };
        private int[] _AmountDefaultValueList = new int[] { 10, 20, 30, 40 };
        private const string KEY_TrackingLimit_ZMLMR_AMT1 = "trackingLimit.ZMLMR.amt1";
        private const string KEY_TrackingLimit_ZMLMR_AMT2 = "trackingLimit.ZMLMR.amt2";
        private const string KEY_TrackingLimit_ZMLMR_AMT3 = "trackingLimit.ZMLMR.amt3";
        private const string KEY_TrackingLimit_ZMLMR_AMT4 = "trackingLimit.ZMLMR.amt4";
        /// <summary>
        /// Returns one string per key. An absent key gives its default, e.g. an unset amt1 becomes
        /// "10", while stored values pass through as text.
        /// </summary>
        private IList<string> LoadAmountSettingValues()
        {
            IList<string> lstValue = new List<string>();
            var globalSystemParam = GlobalHelper.GetInstance().GlobalSystemParam;
            if (null == _AmountKeyList) return null;
            for (int i = 0; i < _AmountKeyList.Length; i++)
            {
                var key = _AmountKeyList[i];
                lstValue.Add(globalSystemParam.ContainsKey(key) ? globalSystemParam[key] : _AmountDefaultValueList[i].ToString());
            }
            return lstValue;
        }
        protected override IEnumerable<FrequentlyUsedCountItem> LoadItems()
        {
            IList<FrequentlyUsedCountItem> lstItems = new List<FrequentlyUsedCountItem>();
            var lstValue = LoadAmountSettingValues();
            // The cap of ten exceeds the four keys, so four entries result, labeled from
            // NumberTextsMap[1] onward.
            for (int i = 0; i < Math.Min(10, lstValue.Count); i++)
            {
                lstItems.Add(new FrequentlyUsedCountItem(lstValue[i]
                    , ResourcesHelper.GetResource("Res_CommonlyUsed") + ResourcesHelper.GetResource(WConst.NumberTextsMap[i + 1])));
            }
            return lstItems;
        }

        protected override void SaveItems(IEnumerable<FrequentlyUsedCountItem> items)
        {
            List<SystemParamValueField> lstField = new List<SystemParamValueField>();
            int i = 0;
            foreach (var item in items)
            {
                // Keys are taken by position, so items must keep the order in which they were
                // loaded.
                WHelper.AddToSaveSystemParamValueField(lstField, _AmountKeyList[i++]
                    , item.Item1, strRemark: "WCATS");
            }
            WHelper.SaveSystemParamValueField(lstField);
        }
    }
}
