/*
 * View model behind the add and change-parameter dialog of the ZTBGM strategy: it holds the chosen
 * account, the symbol and a ZTBGMParamEx, and validates them. GetInputCode checks the inputs in a
 * fixed order and returns a code that InitCodeToMsgDic maps to a message. The LoadDefaultParam_*
 * methods prefill Param and the account from the saved defaults for one of three modes, selected
 * by ParamFlag. CreateInstance turns the inputs into a ZTBGMInstanceViewModel, and AddStrategy
 * adds its symbol to the category's portfolio list once the base add succeeds.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
using System.ComponentModel.DataAnnotations;
using CATSBizManager_CSharp;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    public class ZTBGMAddViewModel : StrategyAddViewModel
    {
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
                    // Makes WPF re-query CanExecute, so commands whose enablement depends on the
                    // inputs, such as ChangeParamCommand, update after the symbol changes.
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        bool _IsJustViewing = false;
        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }

        private bool _IsForChangeParam = false;

        // 是否改参
        public bool IsForChangeParam
        {
            get { return _IsForChangeParam; }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged("IsForChangeParam");
                }
            }
        }

        /// <summary>
        /// Raised by ChangeParamCommand only after validation passes. The EventArgs are empty, so
        /// subscribers read the new values from this view model.
        /// </summary>
        public event EventHandler ChangeParamEvent;
        private System.Windows.Input.ICommand _ChangeParamCommand;
        public System.Windows.Input.ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    _ChangeParamCommand = new RelayCommand(param =>
                    {
                        if (CheckInputValide())
                        {
                            // The event fires before CloseCommand, so handlers run while the
                            // dialog is still open.
                            ChangeParamEvent?.Invoke(this, new EventArgs());
                            CloseCommand.Execute(null);
                        }
                    }, param => PrevCheckInputValide());
                }

                return _ChangeParamCommand;
            }
        }

        public ZTBGMParamEx Param { get; set; } = new ZTBGMParamEx();

        public ZTBGMAddViewModel()
        {
            AccountComprehensiveInfo = new StockAccountWithoutHKComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            OnAccountChanged();
        }

        /// <summary>
        /// 列表头快速加仓
        /// </summary>
        public void LoadDefaultParam_MatchFill()
        {
            // Defaults come from a fresh ZTBGMParamSettingViewModel. LoadDefault fills its Param,
            // which is then copied into this Param, so every field starts from the saved defaults
            // before the mode-specific overrides below.
            ZTBGMParamSettingViewModel viewModel = new ZTBGMParamSettingViewModel();
            viewModel.LoadDefault();
            viewModel.Param.CopyTo(Param);
            // 不是按成交量，置为0
            Param.OrderAccQty = 0;
            Param.MinSingleMatchVolume = 0;
            // Only MatchFillVolume is left as the mode's quantity, and GetInputCode checks it for
            // this flag (code 9).
            Param.ParamFlag = ZTBGMParam._FillFlag;

            // The account also comes from the defaults; when none is saved, SetAccount receives
            // empty strings instead.
            if (viewModel.AccountComprehensiveInfo.CurrentAccount == null)
            {
                AccountComprehensiveInfo.SetAccount(string.Empty, string.Empty);
            }
            else
            {
                AccountComprehensiveInfo.SetAccount(viewModel.AccountComprehensiveInfo.CurrentAccount.Account, viewModel.AccountComprehensiveInfo.CurrentAccount.AcctType);
            }
        }
        /// <summary>
        /// 列表头快速打一分
        /// </summary>
        public void LoadDefaultParam_Bid1Volume()
        {
            ZTBGMParamSettingViewModel viewModel = new ZTBGMParamSettingViewModel();
            viewModel.LoadDefault();
            viewModel.Param.CopyTo(Param);

            Param.MatchFillVolume = 0;
            Param.MinSingleMatchVolume = 0;
            // Bid1Volume mode keeps OrderAccQty (code 5) and turns IsAlterAndCancel off.
            // GetInputCode therefore skips the ValidMinutes, NotifyRatio and CancelRatio checks
            // (codes 6 to 8) unless the user turns it back on.
            Param.ParamFlag = ZTBGMParam._Bid1VolumeFlag;
            Param.IsAlterAndCancel = false;

            if (viewModel.AccountComprehensiveInfo.CurrentAccount == null)
            {
                AccountComprehensiveInfo.SetAccount(string.Empty, string.Empty);
            }
            else
            {
                AccountComprehensiveInfo.SetAccount(viewModel.AccountComprehensiveInfo.CurrentAccount.Account, viewModel.AccountComprehensiveInfo.CurrentAccount.AcctType);
            }
        }

        /// <summary>
        /// 列表头按量快速打2
        /// </summary>
        public void LoadDefaultParam_MinSingleMatch()
        {
            ZTBGMParamSettingViewModel viewModel = new ZTBGMParamSettingViewModel();
            viewModel.LoadDefault();
            viewModel.Param.CopyTo(Param);
            // 不是按成交量，置为0
            Param.OrderAccQty = 0;
            Param.MatchFillVolume = 0;
            // Keeps only MinSingleMatchVolume, which GetInputCode validates as code 10.
            Param.ParamFlag = ZTBGMParam._MinSingleMatchVolumeFlag;

            if (viewModel.AccountComprehensiveInfo.CurrentAccount == null)
            {
                AccountComprehensiveInfo.SetAccount(string.Empty, string.Empty);
            }
            else
            {
                AccountComprehensiveInfo.SetAccount(viewModel.AccountComprehensiveInfo.CurrentAccount.Account, viewModel.AccountComprehensiveInfo.CurrentAccount.AcctType);
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            OnAccountChanged();
        }

        private void OnAccountChanged()
        {

        }

        /// <summary>
        /// Keys are the codes GetInputCode returns and values name the message for each. Code 0,
        /// meaning valid, has no entry.
        /// </summary>
        protected override Dictionary<int, string> InitCodeToMsgDic()
        {
            return new Dictionary<int, string>()
            {
                { 1, "Res_PleaseSelectTradingAccount" },
                { 2, "Res_PleaseEnterSecurityCode" },
                { 3, "Res_UnderlyingCodeAndAccountTypeAreNotMatchedCanTTrade" },
                { 4, "Res_TheTargetNumberShouldBeGreaterThan0" },
                { 5, "Res_TheOrderStackingQuantityShouldBeGreaterThan0" },
                { 6, "Res_TheEffectiveTimeShouldBeGreaterThan0" },
                { 7, "Res_AlertThresholdRatioShouldBeGreaterThan0" },
                { 8, "Res_CancellationThresholdRatioShouldBeGreaterThan0" },
                { 9, "Res_TradingVolumeShouldBeGreaterThan0" },
                { 10, "Res_TheMinimumSingleTradingVolumeShouldBeGreaterThan0" },
            };
        }

        /// <summary>
        /// Returns the code of the first failing check in order, or 0 when all pass. For example,
        /// no account plus an empty symbol gives 1, and a valid account and symbol with
        /// TargetAmount 0 gives 4. Only the quantity field of the mode in ParamFlag is checked, so
        /// a zero MatchFillVolume passes in Bid1Volume mode.
        /// </summary>
        public override int GetInputCode()
        {
            if (AccountComprehensiveInfo.CurrentAccount == null)
                return 1;

            if (string.IsNullOrEmpty(SymbolFull))
                return 2;

            // Comes after the null and empty checks because it dereferences CurrentAccount and
            // needs a symbol.
            if (!WHelper.CheckAccountAndSymbolConsistency(AccountComprehensiveInfo.CurrentAccount.AcctType, SymbolFull))
                return 3;

            if (Param.TargetAmount <= 0)
                return 4;

            if (Param.ParamFlag == ZTBGMParam._Bid1VolumeFlag)
            {
                if (Param.OrderAccQty <= 0)
                    return 5;
                if (Param.IsAlterAndCancel)
                {
                    if (Param.ValidMinutes <= 0)
                        return 6;
                    if (Param.NotifyRatio <= 0)
                        return 7;
                    if (Param.CancelRatio <= 0)
                        return 8;
                }
            }
            else if (Param.ParamFlag == ZTBGMParam._FillFlag)
            {
                if (Param.MatchFillVolume <= 0)
                    return 9;
            }
            else if (Param.ParamFlag == ZTBGMParam._MinSingleMatchVolumeFlag)
            {
                if (Param.MinSingleMatchVolume <= 0)
                    return 10;
            }

            return 0;
        }

        protected override bool AddStrategy(bool start,out StrategyInstanceViewModel outInstance)
        {
            // outInstance is used only when the base add reports success.
            bool ret = base.AddStrategy(start, out outInstance);            
            if (ret)
            {
                // Relies on ZTBGMCategoryViewModel.Instance having been set by that class's
                // constructor.
                ZTBGMCategoryViewModel.Instance.PortfolioHQList.AddRemoveMyStock(outInstance.SymbolFull, true);
            }
            return ret;
        }

        public override StrategyInstanceViewModel CreateInstance()
        {
            bool isConfirm = false;
            // A false result from the max-amount confirmation aborts creation and returns null.
            // isConfirm is passed by reference and not read afterwards.
            if (!WHelper.ConfirmMaxOrderAmount(Param.TargetAmount, SymbolFull, ref isConfirm, false))
                return null;
            
            ZTBGMInstanceViewModel instance = new ZTBGMInstanceViewModel();

            // CurrentAccount is dereferenced without a check, so this expects validation to have
            // passed; GetInputCode returns 1 when the account is null.
            instance.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            instance.Account = AccountComprehensiveInfo.CurrentAccount.Account;
            instance.SymbolFull = SymbolFull;

            Param.CopyTo(instance.Param);

            return instance;


        }
    }
}
