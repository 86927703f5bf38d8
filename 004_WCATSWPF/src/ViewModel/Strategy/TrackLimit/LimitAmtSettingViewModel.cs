/*
 * Keeps four preset amounts for the ZSSL tracking-limit field. LoadItems reads each one from the
 * global system parameters, uses a built-in default when the key is absent, and labels it with a
 * localized ordinal. SaveItems writes the edited items back under the same keys, matched by
 * position, in one save call.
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
    /// 追撃數量關聯的vm
    /// </summary>
    public class LimitAmtSettingViewModel: FrequentCountSettingViewModel
    {
        /// <summary>
        /// Keys and defaults are parallel arrays. Index i of each describes one slot, and the same
        /// index picks the key again on save.
        /// </summary>
        private string[] _AmountKeyList = new string[] { KEY_TrackingLimit_ZSSL_AMT1, KEY_TrackingLimit_ZSSL_AMT2, KEY_TrackingLimit_ZSSL_AMT3, KEY_TrackingLimit_ZSSL_AMT4 };
        private int[] _AmountDefaultValueList = new int[] { 50, 100, 200, 300 };
        private const string KEY_TrackingLimit_ZSSL_AMT1 = "trackingLimit.ZSSL.amt1";
        private const string KEY_TrackingLimit_ZSSL_AMT2 = "trackingLimit.ZSSL.amt2";
        private const string KEY_TrackingLimit_ZSSL_AMT3 = "trackingLimit.ZSSL.amt3";
        private const string KEY_TrackingLimit_ZSSL_AMT4 = "trackingLimit.ZSSL.amt4";
        /// <summary>
        /// Each missing key yields its default as text, e.g. an unset amt3 becomes "200". Stored
        /// values are passed through without parsing.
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
            // Four keys give four items, which is under the cap of ten. Labels start at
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
                // The i-th item goes under the i-th key, so item order must match the order
                // LoadItems produced.
                WHelper.AddToSaveSystemParamValueField(lstField, _AmountKeyList[i++]
                    , item.Item1, strRemark: "WCATS");
            }
            WHelper.SaveSystemParamValueField(lstField);
        }
    }
}
