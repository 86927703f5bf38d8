/*
 * Holds the editable monitor settings: one monitor rate and a list of increase-rate bands. The
 * Load methods read them from GlobalHelper's system parameters and fall back to built-in defaults
 * when a key is missing or empty. The Save methods write them back through WHelper with the owner
 * label WCATS. IncreaseRateMonitorViewModel calls the Load methods in Init and the Save methods
 * when monitoring starts or ranges are saved.
 */
using System.Collections.ObjectModel;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    public class IncreaseRateMonitorParams : BindableBase
    {
        double _MonRate = double.NaN;
        public double MonRate
        {
            get { return _MonRate; }
            set
            {
                if (_MonRate != value)
                {
                    _MonRate = value;
                    OnPropertyChanged("MonRate");
                }
            }
        }

         
        public ObservableCollection<IncreaseRateTuple> RateTuples { get; private set; } = new ObservableCollection<IncreaseRateTuple>();

        /// <summary>
        /// Appends three bands rather than replacing the list, so a second call leaves six.
        /// </summary>
        public void LoadDefaultRange()
        {
            var sMin1 = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_MON1_MIN_RATE) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_MON1_MIN_RATE] : string.Empty;
            var sMax1 = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_MON1_MAX_RATE) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_MON1_MAX_RATE] : string.Empty;

            var sMin2 = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_MON2_MIN_RATE) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_MON2_MIN_RATE] : string.Empty;
            var sMax2 = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_MON2_MAX_RATE) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_MON2_MAX_RATE] : string.Empty;

            var sMin3 = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_MON3_MIN_RATE) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_MON3_MIN_RATE] : string.Empty;
            var sMax3 = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_MON3_MAX_RATE) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_MON3_MAX_RATE] : string.Empty;

            // Default bands, as fractions, are 0.09–0.1, 0.085–0.095 and 0.08–0.09.
            var rangel1 = new IncreaseRateTuple(!string.IsNullOrEmpty(sMin1) ? sMin1.ToDouble(-1) : (double)0.09, !string.IsNullOrEmpty(sMax1) ? sMax1.ToDouble(-1) : (double)0.1);
            var rangel2 = new IncreaseRateTuple(!string.IsNullOrEmpty(sMin2) ? sMin2.ToDouble(-1) : (double)0.085, !string.IsNullOrEmpty(sMax2) ? sMax2.ToDouble(-1) : (double)0.095);
            var rangel3 = new IncreaseRateTuple(!string.IsNullOrEmpty(sMin3) ? sMin3.ToDouble(-1) : (double)0.08, !string.IsNullOrEmpty(sMax3) ? sMax3.ToDouble(-1) : (double)0.09);

            RateTuples.Add(rangel1);
            RateTuples.Add(rangel2);
            RateTuples.Add(rangel3);
        }


        /// <summary>
        /// Only the first three bands are written, and only when at least three exist; with fewer,
        /// nothing is saved. All six values go in one batch.
        /// </summary>
        public void SaveRangeToDefault()
        {
            if (RateTuples.Count >= 3)
            {
                var col_ = new System.Collections.Generic.List<CATSBizManager_CSharp.SystemParamValueField>();
                // double.ToString() formats with the current culture, so the stored text follows
                // its decimal separator.
                WHelper.AddToSaveSystemParamValueField(col_, SettingConst.ZTBGM_KEY_MON1_MIN_RATE, this.RateTuples[0].MinRate.ToString(), string.Empty, "WCATS");
                WHelper.AddToSaveSystemParamValueField(col_, SettingConst.ZTBGM_KEY_MON1_MAX_RATE, this.RateTuples[0].MaxRate.ToString(), string.Empty, "WCATS");

                WHelper.AddToSaveSystemParamValueField(col_, SettingConst.ZTBGM_KEY_MON2_MIN_RATE, this.RateTuples[1].MinRate.ToString(), string.Empty, "WCATS");
                WHelper.AddToSaveSystemParamValueField(col_, SettingConst.ZTBGM_KEY_MON2_MAX_RATE, this.RateTuples[1].MaxRate.ToString(), string.Empty, "WCATS");

                WHelper.AddToSaveSystemParamValueField(col_, SettingConst.ZTBGM_KEY_MON3_MIN_RATE, this.RateTuples[2].MinRate.ToString(), string.Empty, "WCATS");
                WHelper.AddToSaveSystemParamValueField(col_, SettingConst.ZTBGM_KEY_MON3_MAX_RATE, this.RateTuples[2].MaxRate.ToString(), string.Empty, "WCATS");

                WHelper.SaveSystemParamValueField(col_);
            }
        }

        /// <summary>
        /// A missing or empty setting gives a monitor rate of 0.08.
        /// </summary>
        public void LoadDefaultMonRate()
        {
            var defaultMonRateStr = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_DEF_MON_RATE) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_DEF_MON_RATE] : string.Empty;
            MonRate = !string.IsNullOrEmpty(defaultMonRateStr) ? defaultMonRateStr.ToDouble(-1) : (double)0.08;
        }

        /// <summary>
        /// Saves only the monitor rate, as a batch of one entry.
        /// </summary>
        public void SaveMonRateToDefault()
        {
            var col_ = new System.Collections.Generic.List<CATSBizManager_CSharp.SystemParamValueField>();
            WHelper.AddToSaveSystemParamValueField(col_, SettingConst.ZTBGM_KEY_DEF_MON_RATE, this.MonRate.ToString(), string.Empty, "WCATS");
            WHelper.SaveSystemParamValueField(col_);
        }
    }
}
