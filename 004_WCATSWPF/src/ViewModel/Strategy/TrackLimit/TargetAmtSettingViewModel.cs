/*
 * Keeps four preset quantities for the ZTMR tracking-limit field. LoadItems reads each value from
 * the global system parameters, uses a built-in default for any key not present, and attaches a
 * localized "commonly used" label with an ordinal. SaveItems sends the edited items back under the
 * same keys, by position, in a single save call.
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
    /// 总目标数量关联的vm
    /// </summary>
    public class TargetAmtSettingViewModel : FrequentCountSettingViewModel
    {
        /// <summary>
        /// Index i here and in the defaults array form one slot, and SaveItems reuses the index to
        /// choose the key.
        /// </summary>
        private string[] _AmountKeyList = new string[] { KEY_TrackingLimit_ZTMR_AMT1, KEY_TrackingLimit_ZTMR_AMT2
                , KEY_TrackingLimit_ZTMR_AMT3, KEY_TrackingLimit_ZTMR_AMT4 };
        private int[] _AmountDefaultValueList = new int[] { 10, 20, 50, 100 };
        private const string KEY_TrackingLimit_ZTMR_AMT1 = "trackingLimit.ZTMR.amt1";
        private const string KEY_TrackingLimit_ZTMR_AMT2 = "trackingLimit.ZTMR.amt2";
        private const string KEY_TrackingLimit_ZTMR_AMT3 = "trackingLimit.ZTMR.amt3";
        private const string KEY_TrackingLimit_ZTMR_AMT4 = "trackingLimit.ZTMR.amt4";
        /// <summary>
        /// One string per key: a missing key gives its default, e.g. an unset amt4 becomes "100". A
        /// present key's value is taken unparsed.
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
            // Four keys produce four entries, below the limit of ten. Ordinal labels begin at
            // NumberTextsMap[1].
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
                // Positional pairing: the first item is saved under amt1, the second under amt2,
                // and so on.
                WHelper.AddToSaveSystemParamValueField(lstField, _AmountKeyList[i++]
                    , item.Item1, strRemark: "WCATS");
            }
            WHelper.SaveSystemParamValueField(lstField);
        }
    }
}
