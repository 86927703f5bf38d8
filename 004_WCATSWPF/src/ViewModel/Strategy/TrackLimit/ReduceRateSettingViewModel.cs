/*
 * Holds four preset values for the BL tracking-limit field as a commonly-used list.
 * TrackingLimitBLBasicViewModel creates it both to fill its drop-down and as the content of its
 * edit dialog. LoadItems reads each key from the global system parameters or falls back to its
 * default, and SaveItems writes the items back by position in one save call.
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
    /// 下撤率关联的vm
    /// </summary>
    public class ReduceRateSettingViewModel : FrequentCountSettingViewModel
    {
        /// <summary>
        /// Parallel to the defaults below: slot i uses key i on load and again on save.
        /// </summary>
        private string[] _AmountKeyList = new string[] { KEY_TrackingLimit_BL_AMT1, KEY_TrackingLimit_BL_AMT2, KEY_TrackingLimit_BL_AMT3, KEY_TrackingLimit_BL_AMT4 };
        private int[] _AmountDefaultValueList = new int[] { 10, 20, 30, 40 };
        private const string KEY_TrackingLimit_BL_AMT1 = "trackingLimit.BL.amt1";
        private const string KEY_TrackingLimit_BL_AMT2 = "trackingLimit.BL.amt2";
        private const string KEY_TrackingLimit_BL_AMT3 = "trackingLimit.BL.amt3";
        private const string KEY_TrackingLimit_BL_AMT4 = "trackingLimit.BL.amt4";
        /// <summary>
        /// Produces one string per key, e.g. an unset amt2 becomes "20". A configured value is used
        /// exactly as stored.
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
            // With four keys this adds four entries, and the label ordinals come from
            // NumberTextsMap starting at 1.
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
                // Items are matched to keys by position, so they must come back in the order they
                // were loaded.
                WHelper.AddToSaveSystemParamValueField(lstField, _AmountKeyList[i++]
                    , item.Item1, strRemark: "WCATS");
            }
            WHelper.SaveSystemParamValueField(lstField);
        }
    }
}
