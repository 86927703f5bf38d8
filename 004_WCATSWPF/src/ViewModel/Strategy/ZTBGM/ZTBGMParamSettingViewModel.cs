/*
 * Backs the window where the user sets default parameters for new instances of this strategy.
 * LoadDefault reads each default from GlobalHelper's GlobalSystemParam and uses fixed values when
 * a key is missing or empty. SaveToDefaultl writes the current account and Param values back under
 * the same SettingConst keys. SaveCommand runs the save and then the inherited CloseCommand. Param
 * is a ZTBGMParamEx, so loading NotifyRatio and CancelRatio also fills their percent mirrors for
 * binding.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    /// <summary>
    /// 公共参数设置窗口的视图模型类
    /// </summary>
    public class ZTBGMParamSettingViewModel : CloseableViewModel
    {
        /// <summary>
        /// Created in the constructor; its CurrentAccount supplies the account and account type
        /// that are saved.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        private string _SymbolFull = string.Empty;
        public string SymbolFull
        {
            get { return _SymbolFull; }
            set
            {
                if (_SymbolFull != value)
                {
                    _SymbolFull = value;
                    OnPropertyChanged("SymbolFull");
                }
            }
        }

        /// <summary>
        /// 策略参数
        /// </summary>
        public ZTBGMParamEx Param { get; set; } = new ZTBGMParamEx();

        public ZTBGMParamSettingViewModel()
        {
            // Account selection uses the StockAccountWithoutHKComprehensiveInfoViewModel subtype.
            AccountComprehensiveInfo = new StockAccountWithoutHKComprehensiveInfoViewModel();
        }

        /// <summary>
        /// Must be called explicitly, since the constructor leaves Param at its type defaults. A
        /// key that is missing or stored as empty text falls back to the fixed value.
        /// </summary>
        public void LoadDefault()
        {
            //读取默认参数设置
            string defAcctType = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_DEF_ACCTTYPE) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_DEF_ACCTTYPE] : string.Empty;
            string defAcct = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_DEF_ACCT) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_DEF_ACCT] : string.Empty;
            string defTargetAmount = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_DEF_AMOUNT) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_DEF_AMOUNT] : string.Empty;
            string defOrderAccQty = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_DEF_ORDER_ACC_QTY) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_DEF_ORDER_ACC_QTY] : string.Empty;
            string defValidMinutes = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_DEF_VALID_MINS) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_DEF_VALID_MINS] : string.Empty;
            string defNotifyRatio = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_DEF_NOTIFY_RATIO) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_DEF_NOTIFY_RATIO] : string.Empty;
            string defCancelRatio = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_DEF_CANCEL_RATIO) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_DEF_CANCEL_RATIO] : string.Empty;
            string defAddFeatureNumber = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_DEF_FEATURE_NUM) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_DEF_FEATURE_NUM] : string.Empty;
            string defMatchFillVolume = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_DEF_MatchFillVol) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_DEF_MatchFillVol] : string.Empty;
            string defMinSingleMatchVolume = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_DEF_MinSingleMath) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_DEF_MinSingleMath] : string.Empty;

            // An empty account and type, as when no default is stored, are passed to SetAccount as
            // they are.
            this.AccountComprehensiveInfo.SetAccount(defAcct, defAcctType);
            // The stored amount is in units of 10,000, so a saved "10" becomes 100000, and the
            // fallback 100000.0 matches that.
            this.Param.TargetAmount = !String.IsNullOrEmpty(defTargetAmount) ? defTargetAmount.ToDouble() * 10000 : 100000.0;
            this.Param.OrderAccQty = !String.IsNullOrEmpty(defOrderAccQty) ? defOrderAccQty.ToLong() : 100000L;
            this.Param.ValidMinutes = !String.IsNullOrEmpty(defValidMinutes) ? defValidMinutes.ToDouble() : 3.0;
            // Ratios are stored and defaulted as fractions (0.80 and 0.60 below), which the
            // ZTBGMParamEx handler turns into 80 and 60 for display.
            this.Param.NotifyRatio = !String.IsNullOrEmpty(defNotifyRatio) ? defNotifyRatio.ToDouble() : 0.80;
            this.Param.CancelRatio = !String.IsNullOrEmpty(defCancelRatio) ? defCancelRatio.ToDouble() : 0.60;
            // The numeric fallbacks in the following lines apply independently, so one missing key
            // does not reset the others.
            this.Param.AddFeatureNumber = !String.IsNullOrEmpty(defAddFeatureNumber) ? defAddFeatureNumber.ToInt() : 100;
            this.Param.MatchFillVolume = !String.IsNullOrEmpty(defMatchFillVolume) ? defMatchFillVolume.ToLong() : 100000L;
            this.Param.MinSingleMatchVolume = !String.IsNullOrEmpty(defMinSingleMatchVolume) ? defMinSingleMatchVolume.ToLong() : 100000L;
        }

        /// <summary>
        /// Collects every default into one list and saves it in a single call, using the same keys
        /// LoadDefault reads.
        /// </summary>
        public void SaveToDefaultl()
        {
            System.Collections.Generic.List<SystemParamValueField> saveSystemParamValueFieldList = new System.Collections.Generic.List<SystemParamValueField>();
            // With no current account, empty strings are saved, and LoadDefault later passes them
            // to SetAccount.
            Helper.WHelper.AddToSaveSystemParamValueField(saveSystemParamValueFieldList, SettingConst.ZTBGM_KEY_DEF_ACCTTYPE, this.AccountComprehensiveInfo.CurrentAccount != null ? AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty, string.Empty, "WCATS");
            Helper.WHelper.AddToSaveSystemParamValueField(saveSystemParamValueFieldList, SettingConst.ZTBGM_KEY_DEF_ACCT, this.AccountComprehensiveInfo.CurrentAccount != null ? AccountComprehensiveInfo.CurrentAccount.Account : string.Empty, string.Empty, "WCATS");
            // Inverse of the load scaling: a target of 100000 is saved as "10".
            Helper.WHelper.AddToSaveSystemParamValueField(saveSystemParamValueFieldList, SettingConst.ZTBGM_KEY_DEF_AMOUNT, (this.Param.TargetAmount / 10000.0).ToString(), string.Empty, "WCATS");
            Helper.WHelper.AddToSaveSystemParamValueField(saveSystemParamValueFieldList, SettingConst.ZTBGM_KEY_DEF_ORDER_ACC_QTY, this.Param.OrderAccQty.ToString(), string.Empty, "WCATS");
            Helper.WHelper.AddToSaveSystemParamValueField(saveSystemParamValueFieldList, SettingConst.ZTBGM_KEY_DEF_VALID_MINS, this.Param.ValidMinutes.ToString(), string.Empty, "WCATS");
            // Ratios are saved as fractions, not in the percent form shown by the mirrors.
            Helper.WHelper.AddToSaveSystemParamValueField(saveSystemParamValueFieldList, SettingConst.ZTBGM_KEY_DEF_NOTIFY_RATIO, this.Param.NotifyRatio.ToString(), string.Empty, "WCATS");
            Helper.WHelper.AddToSaveSystemParamValueField(saveSystemParamValueFieldList, SettingConst.ZTBGM_KEY_DEF_CANCEL_RATIO, this.Param.CancelRatio.ToString(), string.Empty, "WCATS");
            Helper.WHelper.AddToSaveSystemParamValueField(saveSystemParamValueFieldList, SettingConst.ZTBGM_KEY_DEF_FEATURE_NUM, this.Param.AddFeatureNumber.ToString(), string.Empty, "WCATS");
            Helper.WHelper.AddToSaveSystemParamValueField(saveSystemParamValueFieldList, SettingConst.ZTBGM_KEY_DEF_MatchFillVol, this.Param.MatchFillVolume.ToString(), string.Empty, "WCATS");
            Helper.WHelper.AddToSaveSystemParamValueField(saveSystemParamValueFieldList, SettingConst.ZTBGM_KEY_DEF_MinSingleMath, this.Param.MinSingleMatchVolume.ToString(), string.Empty, "WCATS");
            Helper.WHelper.SaveSystemParamValueField(saveSystemParamValueFieldList, false, false, 5000, true);
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        private ICommand _SaveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (_SaveCommand == null)
                {
                    _SaveCommand = new RelayCommand(new Action<object>(delegate (object param)
                    {
                        // The window closes only after SaveToDefaultl returns, and an exception
                        // from the save stops the close.
                        SaveToDefaultl();
                        CloseCommand.Execute(null);
                    }));
                }
                return _SaveCommand;
            }
        }

    }
}
