/*
 * Runs a dialog that collects the parameters for one tracking-limit strategy kind, checks them,
 * builds a TrackingLimitInstanceViewModel from them and starts it. The public constructor picks a
 * parameter sub-view-model by TrackingLimitInstanceType and hands it this dialog's FocusLogicBox
 * and MarkVol. Setting SymbolFull re-subscribes bid/ask data for the ZMLMR and ZTMR kinds, and
 * closing releases those subscriptions and CommonMD. AddCommand and ChangeParamCommand are enabled
 * only when IsInputCompleted finds an account and a symbol the market-data manager knows.
 * AddStrategy then validates per kind, normalizes the price fields, copies them into the new
 * instance, checks the order-size limit, starts the instance and closes the dialog on success.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
    /// <summary>
    /// 用于开仓的界面基类
    /// </summary>
    public class TrackingLimitOpenViewModel : CloseableViewModel
    {
        /// <summary>
        /// Backing field for Account; SetAccount neither reads nor writes it.
        /// </summary>
        string account = string.Empty;
        /// <summary>
        /// Backing field for SymbolFull; it starts empty, so IsInputCompleted reports incomplete
        /// input until a symbol is assigned.
        /// </summary>
        string mSymbolFull = string.Empty;
        int _markVol = 0;
        string desc;

        /// <summary>
        /// Shared setup for the public constructor, which runs this body first. That order matters:
        /// FocusLogicBox and AccountComprehensiveInfo must already exist when the constructor hands
        /// FocusLogicBox to the parameter sub-view-model.
        /// </summary>
        private TrackingLimitOpenViewModel()
        {
            RequestClosing += TrackingLimitOpenViewModel_RequestClosing;
            Init();
            // One delegate instance is kept in a field so that MDViewModel_Updated can unregister
            // the exact instance that was registered; a freshly created delegate would not match
            // it.
            _MDViewModelUpdatedHandler = new EventHandler(MDViewModel_Updated);
            // From here on, every SymbolFull assignment reaches the handler that re-subscribes
            // bid/ask data.
            PropertyChanged += TrackingLimitOpenViewModel_PropertyChanged;
        }

        /// <summary>
        /// Fixes the strategy kind for the dialog's lifetime and creates the matching parameter
        /// sub-view-model. MR and CBMR share TrackingLimitMRBasicViewModel and differ only in Desc.
        /// For a kind without a case, ParamViewModel stays null.
        /// </summary>
        public TrackingLimitOpenViewModel(TrackingLimitInstanceType type, int markVol)
            : this()
        {
            // MarkVol is set before the switch so each sub-view-model receives the value. This is
            // a one-time copy: later changes to MarkVol here do not reach the sub-view-model.
            MarkVol = markVol;
            // strategytype is read by the property-change and closing handlers and by AddStrategy;
            // nothing in this class changes it after construction.
            strategytype = type;
            switch (type)
            {
                case TrackingLimitInstanceType.BL:
                    ParamViewModel = new TrackingLimitBLBasicViewModel();
                    TrackingLimitBLBasicViewModel BLViewModel = ParamViewModel as TrackingLimitBLBasicViewModel;
                    BLViewModel.FocusLogicBox = this.FocusLogicBox;
                    BLViewModel.MarkVol = MarkVol;
                    // Desc gets a key string of the same Res_ form that this class passes to
                    // ResourcesHelper.GetResource elsewhere.
                    Desc = "Res_ClosingOrderReductionRatioSellingForThePriceLimitTargetRecordThe";
                    break;
                case TrackingLimitInstanceType.ZSSL:
                    ParamViewModel = new TrackingLimitZSSLBasicViewModel();
                    TrackingLimitZSSLBasicViewModel ZSSLViewModel = ParamViewModel as TrackingLimitZSSLBasicViewModel;
                    ZSSLViewModel.FocusLogicBox = this.FocusLogicBox;
                    ZSSLViewModel.MarkVol = MarkVol;
                    Desc = "Res_SalesWithReducedQuantityOfSealedOrdersForPriceLimitTargetsThe";
                    break;
                case TrackingLimitInstanceType.MR:
                case TrackingLimitInstanceType.CBMR:
                    ParamViewModel = new TrackingLimitMRBasicViewModel();
                    TrackingLimitMRBasicViewModel MRViewModel = ParamViewModel as TrackingLimitMRBasicViewModel;
                    MRViewModel.FocusLogicBox = this.FocusLogicBox;
                    MRViewModel.MarkVol = MarkVol;
                    // Example: with type CBMR, the condition is false, so the second key is
                    // chosen.
                    Desc = (type == TrackingLimitInstanceType.MR) ? "Res_ClosedBoardBuyingWhenTheTransactionOfTheDesignatedSubjectMatter" : "Res_TouchBoardBuyingWhenTheTransactionOfTheDesignatedSubjectMatter";
                    break;
                case TrackingLimitInstanceType.ZMLMR:
                    ParamViewModel = new TrackingLimitZMLMRBasicViewModel();
                    TrackingLimitZMLMRBasicViewModel ZMLMRViewModel = ParamViewModel as TrackingLimitZMLMRBasicViewModel;
                    ZMLMRViewModel.FocusLogicBox = this.FocusLogicBox;
                    ZMLMRViewModel.MarkVol = MarkVol;
                    // No symbol has been assigned yet, so this copies SymbolFull's initial value;
                    // the bid/ask subscription comes later, from the SymbolFull change handler.
                    ZMLMRViewModel.Symbol = SymbolFull;
                    Desc = "Res_TotalSellingVolumeBuyingWhenTheTotalSalesVolumeInTheMarketDataOf";
                    break;
                case TrackingLimitInstanceType.ZTMR:
                    ParamViewModel = new TrackingLimitZTMRBasicViewModel();
                    TrackingLimitZTMRBasicViewModel ZTMRViewModel = ParamViewModel as TrackingLimitZTMRBasicViewModel;
                    ZTMRViewModel.FocusLogicBox = this.FocusLogicBox;
                    ZTMRViewModel.MarkVol = MarkVol;
                    // Same as the ZMLMR case: the symbol is only copied here, and subscription
                    // happens when SymbolFull changes.
                    ZTMRViewModel.Symbol = SymbolFull;
                    Desc = "Res_LimitBuyingWhenTheSellingPriceOfTheDesignatedSubjectMatterIsThe";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 属性改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrackingLimitOpenViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The literal must match the name the SymbolFull setter raises; only that property
            // triggers a re-subscription.
            if (e.PropertyName == "SymbolFull")
            {
                // Only the ZMLMR and ZTMR kinds hold a BidAsk subscription; every other kind
                // ignores symbol changes here.
                if (strategytype == TrackingLimitInstanceType.ZMLMR)
                {
                    // The cast relies on the constructor having created this concrete type for
                    // this strategy kind.
                    TrackingLimitZMLMRBasicViewModel ZMLMRViewModel = ParamViewModel as TrackingLimitZMLMRBasicViewModel;
                    //更改卖档数据的订阅
                    ZMLMRViewModel.BidAsk = CATSCommonMDAdapter.SubBidAsk(SymbolFull);
                    ParamViewModel = ZMLMRViewModel;
                }
                if (strategytype == TrackingLimitInstanceType.ZTMR)
                {
                    // Same pattern as the ZMLMR branch, for the ZTMR parameter type.
                    TrackingLimitZTMRBasicViewModel ZTMRViewModel = ParamViewModel as TrackingLimitZTMRBasicViewModel;
                    //更改卖档数据的订阅
                    ZTMRViewModel.BidAsk = CATSCommonMDAdapter.SubBidAsk(SymbolFull);
                    ParamViewModel = ZTMRViewModel;
                }
            }
        }

        /// <summary>
        /// 界面CloseCommand请求关闭时调用的函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrackingLimitOpenViewModel_RequestClosing(object sender, EventArgs e)
        {
            // This class never assigns CommonMD itself, so it is released only if a caller has set
            // it.
            if (CommonMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(CommonMD);
            }
            // The null check covers a strategy kind that had no constructor case; only the two
            // kinds with a BidAsk subscription have anything to release.
            if (ParamViewModel != null)
            {
                if (strategytype == TrackingLimitInstanceType.ZMLMR)
                {
                    TrackingLimitZMLMRBasicViewModel ZMLMRViewModel = ParamViewModel as TrackingLimitZMLMRBasicViewModel;
                    // BidAsk stays null while no symbol has been chosen, so there is nothing to
                    // unsubscribe in that case.
                    if (ZMLMRViewModel.BidAsk != null)
                        CATSCommonMDAdapter.UnSubBidAsk(ZMLMRViewModel.BidAsk);//取消订阅
                }
                if (strategytype == TrackingLimitInstanceType.ZTMR)
                {
                    TrackingLimitZTMRBasicViewModel ZTMRViewModel = ParamViewModel as TrackingLimitZTMRBasicViewModel;
                    if (ZTMRViewModel.BidAsk != null)
                        CATSCommonMDAdapter.UnSubBidAsk(ZTMRViewModel.BidAsk);//取消订阅
                }
            }
        }

        private CommonMDViewModel _CommonMD;
        /// <summary>
        /// Raises a change notification only when a different reference is assigned.
        /// </summary>
        public CommonMDViewModel CommonMD
        {
            get { return _CommonMD; }
            set
            {
                if (_CommonMD != value)
                {
                    _CommonMD = value;
                    OnPropertyChanged("CommonMD");
                }
            }
        }
        /// <summary>
        /// 设置账户
        /// </summary>
        /// <param name="account">账户号</param>
        /// <param name="acctType">账户类型</param>
        public void SetAccount(string account, string acctType)
        {
            // Forwards to AccountComprehensiveInfo, whose CurrentAccount is what IsInputCompleted
            // and AddStrategy read; the Account string property is a separate value and is left as
            // it was.
            AccountComprehensiveInfo.SetAccount(account, acctType);
        }
        /// <summary>
        /// 追踪涨停界面账户
        /// </summary>
        public string Account
        {
            // Unlike Desc, this setter raises a change notification on every assignment, even when
            // the value is the same.
            set
            {
                account = value;
                OnPropertyChanged("Account");
            }
            get
            {
                return account;
            }
        }
        /// <summary>
        /// /追踪涨停界面行情
        /// </summary>
        public string SymbolFull
        {
            set
            {
                // The value is stored before the notification, so the SymbolFull change handler
                // subscribes using the new symbol.
                mSymbolFull = value;
                if (!string.IsNullOrEmpty(mSymbolFull))
                    CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(mSymbolFull);
                OnPropertyChanged("SymbolFull");
            }
            get
            {
                return mSymbolFull;
            }
        }
        /// <summary>
        /// 标记的数量
        /// </summary>
        public int MarkVol
        {
            // Used by AddStrategy to stamp the new instance; raises a notification on every
            // assignment.
            set
            {
                _markVol = value;
                OnPropertyChanged("MarkVol");
            }
            get
            {
                return _markVol;
            }
        }

        public string Desc
        {
            set
            {
                // Notifies only on an actual change of the text.
                if (desc != value)
                {
                    desc = value;
                    OnPropertyChanged("Desc");
                }
            }
            get
            {
                return desc;
            }
        }

        private BaseViewModel _ParamViewModel;
        /// <summary>
        /// Declared as BaseViewModel. Handlers and AddStrategy cast it to the concrete parameter
        /// type that matches strategytype.
        /// </summary>
        public BaseViewModel ParamViewModel
        {
            get { return _ParamViewModel; }
            set
            {
                if (_ParamViewModel != value)
                {
                    _ParamViewModel = value;
                    OnPropertyChanged("ParamViewModel");
                }
            }
        }

        #region 组织内数据，通过事件交互，默认实现
        private EventHandler _MDViewModelUpdatedHandler;
        private TrackingLimitInstanceType strategytype;

        /// <summary>
        /// Acts once per registration: on the first refresh from a CommonMDViewModel it unregisters
        /// itself, so later refreshes no longer reach it.
        /// </summary>
        private void MDViewModel_Updated(object sender, EventArgs e)
        {
            //上次数据已经用完
            CommonMDViewModel md = sender as CommonMDViewModel;
            if (md != null)
            {
                md.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
            }
        }

        /// <summary>
        /// Called from the private constructor before any handler can run, so FocusLogicBox and
        /// AccountComprehensiveInfo are never null afterwards.
        /// </summary>
        private void Init()
        {
            FocusLogicBox = new FocusManagerLogicBox();
            // The stock-account variant is stored in a property typed as the base
            // AccountComprehensiveInfoViewModel.
            AccountComprehensiveInfo = new WCATSWPF.ViewModel.Trade.StockAccountComprehensiveInfoViewModel();
        }
        /// <summary>
        /// The setter is private, so only Init replaces this object; callers change the account
        /// through SetAccount.
        /// </summary>
        public WCATSWPF.ViewModel.Trade.AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        /// <summary>
        /// 角点中心的逻辑框
        /// </summary>
        public FocusManagerLogicBox FocusLogicBox { get; set; }
        #endregion 组织内数据，通过事件交互，默认实现

        private bool _IsJustViewing;
        /// <summary>
        /// Notifies only on change; this class does not read it.
        /// </summary>
        public bool IsJustViewing
        {
            get
            {
                return _IsJustViewing;
            }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }

        private bool _IsForChangeParam;
        /// <summary>
        /// Notifies only on change; this class does not read it.
        /// </summary>
        public bool IsForChangeParam
        {
            get
            {
                return _IsForChangeParam;
            }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged("IsForChangeParam");
                }
            }
        }

        #region 修改参数
        /// <summary>
        /// Raised when the user confirms changed parameters; subscribers run before the dialog
        /// closes.
        /// </summary>
        public event EventHandler ChangeParamEvent;
        private System.Windows.Input.ICommand _ChangeParamCommand;
        public System.Windows.Input.ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                    _ChangeParamCommand = new RelayCommand((param) =>
                    {
                        // The event fires first, and CloseCommand runs afterwards even when nobody
                        // subscribed.
                        if (ChangeParamEvent != null)
                        {
                            ChangeParamEvent(this, new EventArgs());
                        }
                        CloseCommand.Execute(null);
                    }, (param) =>
                    {
                        // Uses the same enabling rule as AddCommand: an account and a known symbol
                        // are required.
                        return IsInputCompleted();
                    }
                );
                return _ChangeParamCommand;
            }
        }
        #endregion 修改参数

        #region 快捷设置
        private System.Windows.Input.ICommand _QuickSettingCommand;
        /// <summary>
        /// The execute action is empty, so running this command has no effect.
        /// </summary>
        public System.Windows.Input.ICommand QuickSettingCommand
        {
            get
            {
                if (_QuickSettingCommand == null)
                    _QuickSettingCommand = new RelayCommand((param) =>
                    {

                    }
                );
                return _QuickSettingCommand;
            }
        }
        #endregion
        /// <summary>
        /// 输入是否完整
        /// </summary>
        /// <returns>是否完整</returns>
        protected bool IsInputCompleted()
        {
            // The checks run in order, and the first failure returns false. Because this serves as
            // a command's can-execute test, the commodity lookup runs on every re-evaluation.
            if (AccountComprehensiveInfo.CurrentAccount == null)
                return false;
            if (string.IsNullOrEmpty(SymbolFull))
                return false;
            // A null commodity means the market-data manager does not know the symbol, so a typed
            // but unknown code keeps the commands disabled.
            if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) == null)
                return false;
            return true;
        }

        /// <summary>
        /// 增加策略实例
        /// </summary>
        /// <param name="start">是否启动</param>
        /// <returns>成功或失败</returns>
        protected bool AddStrategy(bool start)
        {
            // Decides whether the final limit check treats target as a money amount or as a share
            // quantity. BL and ZSSL always use quantity; the MR-style kinds follow
            // IsCurrentTargetAmt.
            bool getAmount = true;
            double target = 0;
            TrackingLimitInstanceViewModel addInstance = null;
            // Each case validates its own parameter type, showing a message box and returning
            // false at the first bad field. If all checks pass, it fills addInstance and target.
            switch (strategytype)
            {
                case TrackingLimitInstanceType.BL:
                    getAmount = false;
                    var BLViewModel = ParamViewModel as TrackingLimitBLBasicViewModel;
                    // A NaN value stands for no input and gets its own message before the range
                    // check, because NaN <= 0 is false and would pass that check.
                    if (double.IsNaN(BLViewModel.ZtVolDecPct))
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputReducingRatio"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                    if (BLViewModel.ZtVolDecPct <= 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputReducingRatioMustBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                    // Enum.IsDefined rejects any numeric value that is not a declared
                    // AlertOrOrderFlag member.
                    if (!Enum.IsDefined(typeof(AlertOrOrderFlag), BLViewModel.AlertOrOrderFlag))
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectType"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                    // Target volume and price are required only for the Order flag; an alert-only
                    // setup skips these checks but still goes through the price normalization
                    // below.
                    if (BLViewModel.AlertOrOrderFlag == AlertOrOrderFlag.Order)
                    {
                        if (double.IsNaN(BLViewModel.TargetVol))
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTargetVolume"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return false;
                        }
                        if (BLViewModel.TargetVol <= 0)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheTargetVolumeWhichIsGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return false;
                        }
                        // NNULL is a defined member of the enum, so it is tested separately as "no
                        // type selected".
                        if (!Enum.IsDefined(typeof(TradePriceType), BLViewModel.TradePriceType) || BLViewModel.TradePriceType == TradePriceType.NNULL)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTransactionPriceType"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return false;
                        }
                        // Only a specified-price order needs a price value; the other price types
                        // get their price reset below.
                        if (BLViewModel.TradePriceType == TradePriceType.SpecicalPrice) //指定价格类型
                        {
                            if (double.IsNaN(BLViewModel.TradePrice))
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputSpecifiedPrice"), ResourcesHelper.GetResource("Res_Remind"), true);
                                return false;
                            }
                        }
                    }
                    // Normalizes the form's own view-model before copying, so the dialog reflects
                    // the result. Example: TopPrice with TradePrice 10.5 becomes TradePrice 0 with
                    // an ABS difference type. LastClosedPrice becomes price 0 with a RATIO
                    // difference type. SpecicalPrice keeps its price, and any other type is left
                    // untouched.
                    switch (BLViewModel.TradePriceType)
                    {
                        case TradePriceType.SpecicalPrice:
                            BLViewModel.TradePriceDiffType = TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS;
                            break;
                        case TradePriceType.TopPrice:
                        case TradePriceType.MarketPrice:
                            BLViewModel.TradePriceDiffType = TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS;
                            BLViewModel.TradePrice = 0;
                            break;
                        case TradePriceType.LastClosedPrice:
                            BLViewModel.TradePriceDiffType = TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO;
                            BLViewModel.TradePrice = 0;
                            break;
                    }

                    addInstance = new TrackingLimitInstanceViewModel();
                    // InputParam is cast to this kind's parameter type below, so SetInputParam
                    // must create that type for the given strategy kind.
                    addInstance.SetInputParam(strategytype);
                    addInstance.MarkVol = MarkVol;
                    addInstance.Account = AccountComprehensiveInfo.CurrentAccount.Account;
                    addInstance.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                    addInstance.SymbolFull = SymbolFull;
                    var TargetParam = addInstance.InputParam as TrackingLimitBLBasicViewModel;
                    TargetParam.Account = addInstance.Account;
                    TargetParam.Account = addInstance.AccountType;
                    // The source view-model is passed both as the receiver and as the first
                    // argument; the destination is the new instance's InputParam.
                    BLViewModel.CopyTo(BLViewModel, addInstance.InputParam as TrackingLimitBLBasicViewModel);

                    // target feeds the quantity-limit check below.
                    target = BLViewModel.TargetVol;
                    break;
                case TrackingLimitInstanceType.ZSSL:
                    getAmount = false;
                    var ZSSLViewModel = ParamViewModel as TrackingLimitZSSLBasicViewModel;
                    // A NaN fails the <= 0 comparison, so it is tested explicitly here.
                    if (double.IsNaN(ZSSLViewModel.ZtVolMin) || ZSSLViewModel.ZtVolMin <= 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputMimimumQuantityMustBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                    // Same flag, volume and price rules as the BL case, except that the
                    // minimum-quantity check above replaces the reduction-ratio checks.
                    if (!Enum.IsDefined(typeof(AlertOrOrderFlag), ZSSLViewModel.AlertOrOrderFlag))
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectType"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                    if (ZSSLViewModel.AlertOrOrderFlag == AlertOrOrderFlag.Order)
                    {
                        if (double.IsNaN(ZSSLViewModel.TargetVol))
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTargetVolume"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return false;
                        }
                        if (ZSSLViewModel.TargetVol <= 0)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheTargetVolumeWhichIsGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return false;
                        }
                        if (!Enum.IsDefined(typeof(TradePriceType), ZSSLViewModel.TradePriceType) || ZSSLViewModel.TradePriceType == TradePriceType.NNULL)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTransactionPriceType"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return false;
                        }
                        if (ZSSLViewModel.TradePriceType == TradePriceType.SpecicalPrice) //指定价格类型
                        {
                            if (double.IsNaN(ZSSLViewModel.TradePrice))
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputSpecifiedPrice"), ResourcesHelper.GetResource("Res_Remind"), true);
                                return false;
                            }
                        }
                    }
                    // Same price normalization as the BL case.
                    switch (ZSSLViewModel.TradePriceType)
                    {
                        case TradePriceType.SpecicalPrice:
                            ZSSLViewModel.TradePriceDiffType = TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS;
                            break;
                        case TradePriceType.TopPrice:
                        case TradePriceType.MarketPrice:
                            ZSSLViewModel.TradePriceDiffType = TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS;
                            ZSSLViewModel.TradePrice = 0;
                            break;
                        case TradePriceType.LastClosedPrice:
                            ZSSLViewModel.TradePriceDiffType = TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO;
                            ZSSLViewModel.TradePrice = 0;
                            break;
                    }

                    addInstance = new TrackingLimitInstanceViewModel();
                    addInstance.SetInputParam(strategytype);
                    addInstance.MarkVol = MarkVol;
                    addInstance.Account = AccountComprehensiveInfo.CurrentAccount.Account;
                    addInstance.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                    addInstance.SymbolFull = SymbolFull;
                    ZSSLViewModel.CopyTo(ZSSLViewModel, addInstance.InputParam as TrackingLimitZSSLBasicViewModel);

                    // ZSSL also always checks by quantity, because getAmount was set to false at
                    // the top of this case.
                    target = ZSSLViewModel.TargetVol;
                    break;
                case TrackingLimitInstanceType.MR:
                case TrackingLimitInstanceType.CBMR:
                    var MRViewModel = ParamViewModel as TrackingLimitMRBasicViewModel;

                    // IsCurrentTargetAmt selects which single field is validated, and the other
                    // one is ignored. Example: with the amount mode on, TargetAmt 50000 passes
                    // even if TargetVol is NaN.
                    if ((MRViewModel.IsCurrentTargetAmt && double.IsNaN(MRViewModel.TargetAmt))
                        || (!MRViewModel.IsCurrentTargetAmt && double.IsNaN(MRViewModel.TargetVol)))
                    {
                        MessageBoxUtils.WPFMessageBox.Show((MRViewModel.IsCurrentTargetAmt) ? ResourcesHelper.GetResource("Res_PleaseInputTargetAmount") : ResourcesHelper.GetResource("Res_PleaseInputTargetVolume"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                    // This range check runs after the NaN check, which has already rejected blank
                    // input for the selected field.
                    if ((MRViewModel.IsCurrentTargetAmt && MRViewModel.TargetAmt <= 0) || (!MRViewModel.IsCurrentTargetAmt && MRViewModel.TargetVol <= 0))
                    {
                        MessageBoxUtils.WPFMessageBox.Show((MRViewModel.IsCurrentTargetAmt) ? ResourcesHelper.GetResource("Res_PleaseInputTargetAmountMustBeGreaterThan0") : ResourcesHelper.GetResource("Res_PleaseInputTheTargetVolumeWhichIsGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }

                    addInstance = new TrackingLimitInstanceViewModel();
                    addInstance.SetInputParam(strategytype);
                    addInstance.MarkVol = MarkVol;
                    addInstance.Account = AccountComprehensiveInfo.CurrentAccount.Account;
                    addInstance.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                    addInstance.SymbolFull = SymbolFull;
                    // The flag is forced to Order before copying, so MR and CBMR instances always
                    // place orders and have no alert-only choice.
                    MRViewModel.AlertOrOrderFlag = AlertOrOrderFlag.Order;
                    MRViewModel.CopyTo(MRViewModel, addInstance.InputParam as TrackingLimitMRBasicViewModel);

                    // Example: amount mode with TargetAmt 50000 gives target 50000 and getAmount
                    // true, so the amount limit is checked instead of the quantity limit.
                    target = MRViewModel.IsCurrentTargetAmt ? MRViewModel.TargetAmt : MRViewModel.TargetVol;
                    getAmount = MRViewModel.IsCurrentTargetAmt ? true : false;
                    break;
                case TrackingLimitInstanceType.ZMLMR:
                    TrackingLimitZMLMRBasicViewModel ZMLMRViewModel = ParamViewModel as TrackingLimitZMLMRBasicViewModel;
                    // Same target-mode validation as MR, plus the sales-threshold checks below.
                    if ((ZMLMRViewModel.IsCurrentTargetAmt && double.IsNaN(ZMLMRViewModel.TargetAmt)) || (!ZMLMRViewModel.IsCurrentTargetAmt && double.IsNaN(ZMLMRViewModel.TargetVol)))
                    {
                        MessageBoxUtils.WPFMessageBox.Show((ZMLMRViewModel.IsCurrentTargetAmt) ? ResourcesHelper.GetResource("Res_PleaseInputTargetAmount") : ResourcesHelper.GetResource("Res_PleaseInputTargetVolume"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }

                    if ((ZMLMRViewModel.IsCurrentTargetAmt && ZMLMRViewModel.TargetAmt <= 0) || (!ZMLMRViewModel.IsCurrentTargetAmt && ZMLMRViewModel.TargetVol <= 0))
                    {
                        MessageBoxUtils.WPFMessageBox.Show((ZMLMRViewModel.IsCurrentTargetAmt) ? ResourcesHelper.GetResource("Res_PleaseInputTargetAmountMustBeGreaterThan0") : ResourcesHelper.GetResource("Res_PleaseInputTheTargetVolumeWhichIsGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }

                    // The threshold must be positive.
                    if (ZMLMRViewModel.ZtSaleMinVol <= 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseEnterTheTotalSalesThresholdValueGreaterThanZero"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }

                    // Rejects a threshold larger than int.MaxValue, which does not fit a 32-bit
                    // integer.
                    if (ZMLMRViewModel.ZtSaleMinVol > int.MaxValue)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_InputTotalSalesThresholdDataOutOfRange"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }

                    addInstance = new TrackingLimitInstanceViewModel();
                    addInstance.SetInputParam(strategytype);
                    addInstance.MarkVol = MarkVol;
                    addInstance.Account = AccountComprehensiveInfo.CurrentAccount.Account;
                    addInstance.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                    addInstance.SymbolFull = SymbolFull;
                    // As with MR, the flag is forced to Order.
                    ZMLMRViewModel.AlertOrOrderFlag = AlertOrOrderFlag.Order;
                    ZMLMRViewModel.CopyTo(ZMLMRViewModel, addInstance.InputParam as TrackingLimitZMLMRBasicViewModel);

                    target = ZMLMRViewModel.IsCurrentTargetAmt ? ZMLMRViewModel.TargetAmt : ZMLMRViewModel.TargetVol;
                    getAmount = ZMLMRViewModel.IsCurrentTargetAmt ? true : false;
                    break;
                case TrackingLimitInstanceType.ZTMR:
                    TrackingLimitZTMRBasicViewModel ZTMRViewModel = ParamViewModel as TrackingLimitZTMRBasicViewModel;
                    // ZTMR applies the same validation sequence as ZMLMR to its own parameter
                    // type.
                    if ((ZTMRViewModel.IsCurrentTargetAmt && double.IsNaN(ZTMRViewModel.TargetAmt)) || (!ZTMRViewModel.IsCurrentTargetAmt && double.IsNaN(ZTMRViewModel.TargetVol)))
                    {
                        MessageBoxUtils.WPFMessageBox.Show((ZTMRViewModel.IsCurrentTargetAmt) ? ResourcesHelper.GetResource("Res_PleaseInputTargetAmount") : ResourcesHelper.GetResource("Res_PleaseInputTargetVolume"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                    if ((ZTMRViewModel.IsCurrentTargetAmt && ZTMRViewModel.TargetAmt <= 0) || (!ZTMRViewModel.IsCurrentTargetAmt && ZTMRViewModel.TargetVol <= 0))
                    {
                        MessageBoxUtils.WPFMessageBox.Show((ZTMRViewModel.IsCurrentTargetAmt) ? ResourcesHelper.GetResource("Res_PleaseInputTargetAmountMustBeGreaterThan0") : ResourcesHelper.GetResource("Res_PleaseInputTheTargetVolumeWhichIsGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                    if (ZTMRViewModel.ZtSaleMinVol <= 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseEnterTheTotalSalesThresholdValueGreaterThanZero"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                    if (ZTMRViewModel.ZtSaleMinVol > int.MaxValue)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_InputTotalSalesThresholdDataOutOfRange"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }

                    addInstance = new TrackingLimitInstanceViewModel();
                    addInstance.SetInputParam(strategytype);
                    addInstance.MarkVol = MarkVol;
                    addInstance.Account = AccountComprehensiveInfo.CurrentAccount.Account;
                    addInstance.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                    addInstance.SymbolFull = SymbolFull;
                    // As with the other MR-style kinds, the flag is forced to Order.
                    ZTMRViewModel.AlertOrOrderFlag = AlertOrOrderFlag.Order;
                    ZTMRViewModel.CopyTo(ZTMRViewModel, addInstance.InputParam as TrackingLimitZTMRBasicViewModel);

                    target = ZTMRViewModel.IsCurrentTargetAmt ? ZTMRViewModel.TargetAmt : ZTMRViewModel.TargetVol;
                    getAmount = ZTMRViewModel.IsCurrentTargetAmt ? true : false;
                    break;
                default:
                    break;
            }
            // Filled by reference by the limit checks; this method does not read it afterwards.
            bool isPassZRUpperlim = false;
            // 确认下单单量不超过自融熔断上限
            if (getAmount)
            {
                // If the user does not confirm, the method returns false before anything is
                // started, and the new instance is simply dropped.
                if (!WHelper.ConfirmMaxOrderAmount((double)target, addInstance.SymbolFull, ref isPassZRUpperlim, false))
                    return false;
            }
            else
            {
                // Convert.ToInt64 on a double rounds to the nearest integer, with ties going to
                // the even value: 2.5 becomes 2 and 3.5 becomes 4.
                if (!WHelper.ConfirmMaxOrderQuantity(Convert.ToInt64(target), addInstance.SymbolFull, ref isPassZRUpperlim, false))
                    return false;
            }
            // result starts true and becomes false only when the start callback reports a failure.
            bool result = true;
            // With start false, the instance is built and checked but never started, and the
            // method returns true.
            if (start)
            {
                // The callback may run off the UI thread, so both the message box and the close
                // are sent through the application dispatcher.
                addInstance.DoStartEx((ret, msg) =>
                {
                    if (!ret)
                    {
                        result = ret;
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            // A null message is shown as an empty text instead of being passed on
                            // as null.
                            MessageBoxUtils.WPFMessageBox.Show(msg ?? "", ResourcesHelper.GetResource("Res_Remind"), true);
                        });
                    }
                    if (ret)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            // The dialog closes only on success, so after a failed start the user
                            // keeps the inputs and can correct them.
                            CloseCommand.Execute("");
                        });
                    }
                });
            }
            // The return value shows a start failure only if the callback has already run by this
            // point.
            return result;
        }
        #region 追踪命令

        private System.Windows.Input.ICommand addCommand;
        /// <summary>
        /// Built lazily on first access. Its can-execute test is IsInputCompleted.
        /// </summary>
        public System.Windows.Input.ICommand AddCommand
        {
            get
            {
                if (addCommand == null)
                    addCommand = new RelayCommand((o) =>
                    {
                        // The command parameter is compared as a string: only "true" starts the
                        // instance, and null or any other string builds it without starting. A
                        // non-string parameter makes the cast throw.
                        AddStrategy((string)o == "true" ? true : false);
                    }
                     , (o) =>
                     {
                         // Like ChangeParamCommand, it stays disabled until an account is selected
                         // and the symbol is known.
                         return IsInputCompleted();
                     }
                 );
                return addCommand;
            }
        }
        #endregion
    }
}
