/*
 * The view model backs a form that builds one single-order strategy instance from a logged-in
 * account, a symbol, a side, a target quantity and the price parameters in Param. On confirmation,
 * the fields are copied into a new SingleOrderStrategyInstanceViewModel, which is validated,
 * passed to AddInstanceEvent listeners, registered with StrategyViewModelFactory and optionally
 * started. Setting SymbolFull drives most of the state: it looks up the commodity, sets tick and
 * lot size on Param, infers SymbolType (which can move the account selection to a matching account
 * type), swaps the market data subscription and re-picks the stock sub-account for the symbol's
 * exchange. Selecting an account rebuilds the list of that account's stock sub-accounts, and
 * StockAcct is kept only for stock or credit accounts when the system parameter enables
 * sub-accounts. The account of the last successful add is held in static fields, so the next form
 * opens on it.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using static WCATSWPF.CATSAdapter.CATSAccountInfoAdapter;
using static WCATSWPF.CATSAdapter.CATSCommonMDAdapter;
using static WCATSWPF.CATSAdapter.CATSCommonTradingAdapter;
namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// 单账户策略参数界面视图模型
    /// </summary>
    public partial class SingleOrderStrategyAddViewModel : CloseableViewModel, IStrategyAddViewModel
    {
        #region 账户部分

        /// <summary>
        /// View over LoginedAccountsSource whose current item is the selected account; the
        /// constructor hooks its CurrentChanged to OnAccountSelectionChanged, which is the only
        /// place Account and AccountType are filled from the list.
        /// </summary>
        public ICollectionView LoginedAccountsView { get; private set; }
        /// <summary>
        /// 定义成另外一个属性是为了实现账户过滤只显示指定列表的账户的效果(用于算法单), 过滤是通过 CollectionView和CollectionViewSource的Filter实现
        /// </summary>
        private CollectionViewSource LoginedAccountsSource { get; set; }

        private string mAccountType = string.Empty;
        /// <summary>
        /// 当前账户类型
        /// </summary>
        public string AccountType
        {
            get { return mAccountType; }
            set
            {
                // Acts only on a real change, so re-assigning the same type leaves TradeSideList
                // and the lot size untouched.
                if (mAccountType != value)
                {
                    mAccountType = value;
                    OnPropertyChanged("AccountType");
                    //现货账户和中立仓账户的买卖方向是不同的
                    if (!string.IsNullOrEmpty(mAccountType))
                    {
                        if (CATSBizBase.IsCreditAcct(mAccountType))
                        {
                            // Credit accounts get six side codes and all other non-empty types get
                            // only "1" and "2"; TradeSide itself is not changed here.
                            TradeSideList = new List<string>() { "A", "C", "1", "B", "D", "2" };
                        }
                        else
                        {
                            TradeSideList = new List<string>() { "1", "2" };
                        }
                        // Lot size depends on both the symbol and the account type, so it is
                        // recomputed when the account changes after a symbol was entered; without
                        // a commodity record it falls back to the symbol-only overload. Param is
                        // still null during the constructor's first account selection, hence the
                        // check.
                        if (!SymbolFull.IsNullOrEmptyOrWhiteSpace() && Param != null)
                        {
                            var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull);
                            Param.CurrentSymbolLotSize = commodity != null ? CATSBizBase.GetCommodityLotSize(commodity, mAccountType) : CATSBizBase.GetCommodityLotSize(SymbolFull);
                        }
                    }
                }
            }
        }

        private string mAccount = string.Empty;
        /// <summary>
        /// 当前账户
        /// </summary>
        public string Account
        {
            get { return mAccount; }
            set
            {
                // Unlike most setters here, this raises PropertyChanged even when the value is
                // unchanged.
                mAccount = value;
                OnPropertyChanged("Account");
            }
        }

        /// <summary>
        /// Selects the row that matches both account and type by moving the view's current item,
        /// which runs OnAccountSelectionChanged through CurrentChanged; if either argument is empty
        /// or no visible row matches, the selection stays as it was.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(acctType))
            {
                foreach (ModelAccount model in LoginedAccountsView.Cast<ModelAccount>())
                {
                    if (model.Account == account && model.AcctType == acctType)
                    {
                        LoginedAccountsView.MoveCurrentTo(model);
                        break;
                    }
                }
            }
        }

        private string mSymbolFull = string.Empty;
        /// <summary>
        /// 证券代码
        /// </summary>
        public string SymbolFull
        {
            get { return mSymbolFull; }
            // Every assignment reruns OnSymbolChanged, even for the same value, so the market data
            // is unsubscribed and subscribed again; InvalidateRequerySuggested makes WPF re-query
            // CanExecute of AddCommand and ChangeParamCommand, which depends on the symbol through
            // IsInputCompleted.
            set
            {
                mSymbolFull = value;
                OnPropertyChanged("SymbolFull");
                OnSymbolChanged();
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private string mTradeSide = "1";
        /// <summary>
        /// 交易方向
        /// </summary>
        public string TradeSide
        {
            get { return mTradeSide; }
            set
            {
                mTradeSide = value;
                OnPropertyChanged("TradeSide");
            }
        }

        /// <summary>
        /// Must be greater than zero for IsInputCompleted to allow adding; it is also passed to
        /// WHelper.ConfirmMaxOrderQuantity in CreateInstance.
        /// </summary>
        private long mTargetQty;
        /// <summary>
        /// 目标数量
        /// </summary>
        public long TargetQty
        {
            get { return mTargetQty; }
            set
            {
                mTargetQty = value;
                OnPropertyChanged("TargetQty");
            }
        }

        /// <summary>
        /// 获取交易方向
        /// </summary>
        /// <returns></returns>
        public string GetTradeSide()
        {
            // For futures, the plain side is reduced to buy or sell by WHelper.IsBuyTradeSide and
            // combined with the chosen open/close name into one code, so the instance receives a
            // single side value; for every other symbol type TradeSide is returned as is.
            if (SymbolType == (int)ENUM_SYMBOLTYPE.FUTURE)
            {
                return AlgoAddViewModelEx.GetFutureTradeSideWidthOpenClose(WHelper.IsBuyTradeSide(TradeSide), CheckedOpenCloseName);
            }
            return TradeSide;
        }

        /// <summary>
        /// These return resource keys rather than display text; CheckedOpenCloseName holds one of
        /// them, and the constructor fills OpenCloseNames with the New, Close and CloseToday keys.
        /// </summary>
        public static string _OpenCloseName_Auto
        {
            get { return "Res_Automate"; }
        }
        public static string _OpenCloseName_New
        {
            get { return "Res_OpenPosition"; }
        }
        public static string _OpenCloseName_Close
        {
            get { return "Res_ClosePosition"; }
        }
        public static string _OpenCloseName_CloseToday
        {
            get { return "Res_Today"; }
        }

        /// <summary>
        /// Public backing field; assigning it directly bypasses the change notification raised by
        /// OpenCloseNames.
        /// </summary>
        public IEnumerable<string> _OpenCloseNames;
        /// <summary>
        /// 开平标识
        /// </summary>
        public IEnumerable<string> OpenCloseNames
        {
            get { return _OpenCloseNames; }
            set
            {
                if (_OpenCloseNames != value)
                {
                    _OpenCloseNames = value;
                    OnPropertyChanged("OpenCloseNames");
                }
            }
        }

        public IEnumerable<string> _HedgeFlags;
        /// <summary>
        /// 投机套保
        /// </summary>
        public IEnumerable<string> HedgeFlags
        {
            get { return _HedgeFlags; }
            set
            {
                if (_HedgeFlags != value)
                {
                    _HedgeFlags = value;
                    OnPropertyChanged("HedgeFlags");
                }
            }
        }

        /// <summary>
        /// Starts empty and is set to _OpenCloseName_New in the constructor; it is only read for
        /// futures, by IsInputCompleted and GetTradeSide.
        /// </summary>
        private string _CheckedOpenCloseName = string.Empty;
        /// <summary>
        /// 当前选择的开平标志
        /// </summary>
        public string CheckedOpenCloseName
        {
            get { return _CheckedOpenCloseName; }
            set
            {
                if (_CheckedOpenCloseName != value)
                {
                    _CheckedOpenCloseName = value;
                    OnPropertyChanged("CheckedOpenCloseName");
                }
            }
        }

        /// <summary>
        /// Defaults to the first entry of HedgeFlags; it is required and copied to the instance
        /// only when SymbolType is FUTURE.
        /// </summary>
        private string _CheckedHedgeFlag = string.Empty;
        /// <summary>
        /// 当前投保
        /// </summary>
        public string CheckedHedgeFlag
        {
            get { return _CheckedHedgeFlag; }
            set
            {
                if (_CheckedHedgeFlag != value)
                {
                    _CheckedHedgeFlag = value;
                    OnPropertyChanged("CheckedHedgeFlag");
                }
            }
        }

        /// <summary>
        /// Replaced only from the constructor and from the AccountType setter, which is why the
        /// setter is private.
        /// </summary>
        private IEnumerable<string> _TradeSideList;
        /// <summary>
        /// 交易方向列表
        /// </summary>
        public IEnumerable<string> TradeSideList
        {
            get { return _TradeSideList; }
            private set
            {
                if (_TradeSideList != value)
                {
                    _TradeSideList = value;
                    OnPropertyChanged("TradeSideList");
                }
            }
        }

        /// <summary>
        /// Raised by the CurrentStockAccount setter on each change; OnSymbolChanged attaches
        /// AccountComprehensiveInfo_StockAccountChanged to it so StockAcct follows the chosen
        /// sub-account.
        /// </summary>
        public event EventHandler StockAccountChanged;

        /// <summary>
        /// Rebuilt for each account selection; its Filter, StockAccountItemFilter, shows only
        /// sub-accounts on CurrentStockAccountExchange.
        /// </summary>
        public CollectionView _StockAccountsView;
        /// <summary>
        /// 证券账户视图
        /// </summary>
        public CollectionView StockAccountsView
        {
            get { return _StockAccountsView; }
            set
            {
                if (_StockAccountsView != value)
                {
                    _StockAccountsView = value;
                    OnPropertyChanged("StockAccountsView");
                }
            }
        }

        private string _CurrentStockAccountExchange = string.Empty;
        /// <summary>
        /// Taken from the symbol's exchange in OnSymbolChanged; a change re-filters
        /// StockAccountsView and re-picks a row through SetStockAccountByExchange, and an empty
        /// value disables the exchange filter.
        /// </summary>
        public string CurrentStockAccountExchange
        {
            get { return _CurrentStockAccountExchange; }
            set
            {
                if (_CurrentStockAccountExchange != value)
                {
                    _CurrentStockAccountExchange = value;
                    OnPropertyChanged("CurrentStockAccountExchange");

                    SetStockAccountByExchange();
                }
            }
        }

        /// <summary>
        /// Starts as NOSELECT and is assigned by OnSymbolChanged from the symbol; GetTradeSide,
        /// IsInputCompleted and CreateInstance branch on it.
        /// </summary>
        int _SymbolType = (int)ENUM_SYMBOLTYPE.NOSELECT;
        /// <summary>
        /// 根据类型过滤账户和证券账户
        /// </summary>
        public int SymbolType
        {
            get { return _SymbolType; }
            set
            {
                if (_SymbolType != value)
                {
                    _SymbolType = value;
                    OnPropertyChanged("SymbolType");

                    // When the symbol's type is stock, future or GGT and the selected account's
                    // type maps to something else, the first account in view order whose type maps
                    // to it is selected, e.g. entering a futures symbol while a stock account is
                    // selected moves to the first futures account; if none matches, or the type is
                    // NOSELECT, the selection is kept.
                    if (_SymbolType == (int)ENUM_SYMBOLTYPE.STOCK || _SymbolType == (int)ENUM_SYMBOLTYPE.FUTURE || _SymbolType == (int)ENUM_SYMBOLTYPE.GGT)
                    {
                        if (MapAcctTypeToSymbolType(AccountType) != _SymbolType)
                        {
                            if (LoginedAccountsView.Cast<ModelAccount>().Count() > 0)
                            {
                                var acctModel = LoginedAccountsView.Cast<ModelAccount>().FirstOrDefault(x => MapAcctTypeToSymbolType(x.AcctType) == _SymbolType);
                                if (acctModel != null)
                                {
                                    LoginedAccountsView.MoveCurrentTo(acctModel);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks run in order, so a type that passes the GGT test maps to GGT before the stock
        /// test is tried; credit accounts map to STOCK, and empty or unrecognised types map to
        /// NOSELECT.
        /// </summary>
        private int MapAcctTypeToSymbolType(string acctType)
        {
            if (string.IsNullOrEmpty(acctType))
            {
                return (int)ENUM_SYMBOLTYPE.NOSELECT;
            }
            else if (WHelper.IsGGTAcct(acctType))
            {
                return (int)ENUM_SYMBOLTYPE.GGT;
            }
            else if (CATSBizBase.IsStockAcct(acctType) || CATSBizBase.IsCreditAcct(acctType))
            {
                return (int)ENUM_SYMBOLTYPE.STOCK;
            }
            else if (CATSBizBase.IsFutureAcct(acctType))
            {
                return (int)ENUM_SYMBOLTYPE.FUTURE;
            }
            else
            {
                return (int)ENUM_SYMBOLTYPE.NOSELECT;
            }
        }

        #endregion

        /// <summary>
        /// Runs on every SymbolFull assignment and reads Param unconditionally; the steps are lot
        /// and tick size, symbol type (which may switch the account), market data subscription,
        /// then the stock sub-account for the symbol's exchange.
        /// </summary>
        private void OnSymbolChanged()
        {
            Commodity commodity = null;
            if (!string.IsNullOrEmpty(SymbolFull))
            {
                commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull); 
            }
            if (commodity != null)
            {
                // Lot size is read with the current AccountType, so the same symbol can get
                // different lot sizes for different account types.
                Param.CurrentSymbolTickSize = commodity.m_dblTickSize;
                //如果证券被交换到账户里面，需要修正手数
                Param.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(commodity, AccountType);
            }
            else
            {
                // An empty or unknown symbol falls back to a tick of 0.01 and a lot of 100.
                Param.CurrentSymbolTickSize = 0.01;
                Param.CurrentSymbolLotSize = 100;
            }

            if (commodity != null)
            {
                // The futures test runs before the GGT test; any other known commodity counts as
                // STOCK. Assigning SymbolType here may change the selected account, so AccountType
                // and the sub-account list can be replaced before the rest of this method runs.
                if (WHelper.IsFutureSymbol(SymbolFull))
                {
                    SymbolType = (int)ENUM_SYMBOLTYPE.FUTURE;
                }
                else if (WHelper.IsGGTSymbol(SymbolFull))
                {
                    SymbolType = (int)ENUM_SYMBOLTYPE.GGT;
                }
                else
                {
                    SymbolType = (int)ENUM_SYMBOLTYPE.STOCK;
                }
            }
            else
            {
                SymbolType = (int)ENUM_SYMBOLTYPE.NOSELECT;
            }

            // The previous subscription is released first, so this view model holds at most one
            // market data subscription at a time; RequestClosing releases the last one.
            if (MarketData != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(MarketData);
            }
            if (commodity != null)
            {
                MarketData = CATSCommonMDAdapter.SubCommonMD(SymbolFull);
                // If a last price (Zjcj) is already available it becomes the order price at once;
                // otherwise MarketData_Updated is registered to fill the price from the first
                // update that carries one.
                if (MarketData.Zjcj != null)
                {
                    Param.OrderPrice = MarketData.Zjcj.Value;
                }
                else
                {
                    MarketData.RegisterWeakRefreshEvent(_MarketDataUpdatedHandler);
                }
            }
            else
            {
                MarketData = null;
            }

            // The exchange is taken from the symbol even when it is empty or unknown; it is only
            // applied inside the branch below.
            var exchange = WHelper.ExtractExchange(SymbolFull);
            if (StockAccountsView != null)
            {
                // The sub-account is re-picked only when the view has rows, the account is stock
                // or credit, and sub-accounts are enabled.
                if (StockAccountsView.Count > 0 && IsCreditOrStockAcct && IsSupportStockAcct)
                {
                    // The current row, or else the first row, is taken before the exchange filter
                    // is applied; setting CurrentStockAccountExchange then refreshes the filter
                    // and may move the current row, and StockAccountView_CurrentChanged updates
                    // CurrentStockAccount again.
                    CurrentStockAccount = StockAccountsView.CurrentItem as ModelStockAccount;
                    if (CurrentStockAccount == null)
                    {
                        CurrentStockAccount = StockAccountsView.Cast<ModelStockAccount>().ToList().FirstOrDefault();
                    }

                    CurrentStockAccountExchange = exchange;
                    // By this point CurrentStockAccount reflects the row chosen for the new
                    // exchange, so StockAcct matches it.
                    StockAcct = IsSupportStockAcct == false ? string.Empty : (CurrentStockAccount?.StockAcct ?? string.Empty);

                    //证券账户变化时，需要重新刷新界面可用资金
                    StockAccountChanged -= AccountComprehensiveInfo_StockAccountChanged;
                    StockAccountChanged += AccountComprehensiveInfo_StockAccountChanged;
                }
            }
        }

        /// <summary>
        /// Subscription for the current symbol; null when the symbol has no commodity record or
        /// after closing.
        /// </summary>
        private CommonMDViewModel _MarketData;
        /// <summary>
        /// 标的行情
        /// </summary>
        public CommonMDViewModel MarketData
        {
            get { return _MarketData; }
            private set
            {
                if (_MarketData != value)
                {
                    _MarketData = value;
                    OnPropertyChanged("MarketData");
                }
            }
        }

        /// <summary>
        /// When true, MarketData_Updated leaves Param.OrderPrice unchanged.
        /// </summary>
        private bool _IsJustViewing = false;
        /// <summary>
        /// 仅仅浏览，不进行交易
        /// </summary>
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

        /// <summary>
        /// Within this class, this flag and the next three are only stored and raise
        /// PropertyChanged; no method here reads them.
        /// </summary>
        private bool _IsForChangeParam = false;
        /// <summary>
        /// 是否属策略参数添加
        /// </summary>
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

        private bool _CanBaseParamChange = true;
        public bool CanBaseParamChange
        {
            get { return _CanBaseParamChange; }
            set
            {
                if (_CanBaseParamChange != value)
                {
                    _CanBaseParamChange = value;
                    OnPropertyChanged("CanBaseParamChange");
                }
            }
        }

        private bool _IsJustForStart = true;
        /// <summary>
        /// 只是为了启动
        /// </summary>
        public bool IsJustForStart
        {
            get { return _IsJustForStart; }
            set
            {
                if (_IsJustForStart != value)
                {
                    _IsJustForStart = value;
                    OnPropertyChanged("IsJustForStart");
                }
            }
        }

        private bool _IsNoneConfirmButton = false;
        /// <summary>
        /// 没有【确定】按钮
        /// </summary>
        public bool IsNoneConfirmButton
        {
            get { return _IsNoneConfirmButton; }
            set
            {
                if (_IsNoneConfirmButton != value)
                {
                    _IsNoneConfirmButton = value;
                    OnPropertyChanged("IsNoneConfirmButton");
                }
            }
        }

        /// <summary>
        /// Both this flag and UseSpCash are copied unchanged onto each instance by CreateInstance.
        /// </summary>
        private bool _ShowUseSpCash = false;
        /// <summary>
        /// 是否显示启用ETF替代款冻结选项
        /// </summary>
        public bool ShowUseSpCash 
        {
            get { return _ShowUseSpCash; }
            set
            {
                if (_ShowUseSpCash != value)
                {
                    _ShowUseSpCash = value;
                    OnPropertyChanged("ShowUseSpCash");
                }
            }
        }

        private bool _UseSpCash = false;
        /// <summary>
        /// 启用ETF替代款冻结
        /// </summary>
        public bool UseSpCash
        {
            get { return _UseSpCash; }
            set
            {
                if (_UseSpCash != value)
                {
                    _UseSpCash = value;
                    OnPropertyChanged("UseSpCash");
                }
            }
        }

        /// <summary>
        /// Given to the constructor and copied onto every instance created by CreateInstance.
        /// </summary>
        private string SourceChannel { get; set; }

        #region 证券账户

        private bool _IsSupportStockAcct = false;
        /// <summary>
        /// Set only at the end of the constructor from the global system parameter, true only when
        /// the stored value is "1"; together with IsCreditOrStockAcct it decides whether StockAcct
        /// is kept.
        /// </summary>
        public bool IsSupportStockAcct
        {
            get { return _IsSupportStockAcct; }
            set
            {
                if (_IsSupportStockAcct != value)
                {
                    _IsSupportStockAcct = value;
                    OnPropertyChanged(nameof(IsSupportStockAcct));
                }
            }
        }

        private bool _IsCreditOrStockAcct = false;
        /// <summary>
        /// True for credit or stock accounts; recomputed on each account selection.
        /// </summary>
        public bool IsCreditOrStockAcct
        {
            get { return _IsCreditOrStockAcct; }
            set
            {
                if (_IsCreditOrStockAcct != value)
                {
                    _IsCreditOrStockAcct = value;
                    OnPropertyChanged(nameof(IsCreditOrStockAcct));
                }
            }
        }

        ConcurrentDictionary<string, SyncNeedListCollecitonView> _mapStockAcctView = new ConcurrentDictionary<string, SyncNeedListCollecitonView>();
        /// <summary>
        /// Static, so shared by every instance of this view model; written after a successful
        /// AddStrategy and read by the next constructor to restore that account.
        /// </summary>
        private static string _LastestAccount = string.Empty;
        private static string _LastestAccountType = string.Empty;

        private string _StockAcct = string.Empty;
        /// <summary>
        /// Sub-account code copied onto the instance only when the account is stock or credit and
        /// sub-accounts are enabled; empty otherwise.
        /// </summary>
        public string StockAcct
        {
            get { return _StockAcct; }
            set
            {
                if (_StockAcct != value)
                {
                    _StockAcct = value;
                    OnPropertyChanged("StockAcct");
                }
            }
        }

        /// <summary>
        /// The selected row of the account list becomes Account and AccountType; no row clears
        /// both. A stock or credit account keeps its sub-account, any other clears it.
        /// </summary>
        private void OnAccountSelectionChanged()
        {
            var model = LoginedAccountsView.CurrentItem as ModelAccount;
            Account = model?.Account ?? string.Empty;
            AccountType = model?.AcctType ?? string.Empty;
            IsCreditOrStockAcct = model != null && (CATSBizBase.IsCreditAcct(model.AcctType) || CATSBizBase.IsStockAcct(model.AcctType));
            // The account's stock accounts, filtered to the current exchange.
            StockAccountsView = model == null ? null : SyncNeedListCollecitonView.SafeCreateView(WHelper.GetStockAccts(model.AcctType, model.Account), null);
            if (StockAccountsView != null)
            {
                StockAccountsView.Filter = StockAccountItemFilter;
                // Hooking CurrentChanged on the new view makes any later move of its current row,
                // by a filter refresh or by SetStockAccount, update CurrentStockAccount.
                StockAccountsView.CurrentChanged += StockAccountView_CurrentChanged;
            }
            // Applies the exchange filter to the new view and chooses a row before the current
            // item is read on the next line.
            SetStockAccountByExchange();
            CurrentStockAccount = StockAccountsView?.CurrentItem as ModelStockAccount;
            StockAcct = IsCreditOrStockAcct && IsSupportStockAcct ? (CurrentStockAccount?.StockAcct ?? string.Empty) : string.Empty;
        }

        #endregion
        #region 构造函数
        /// <summary>
        /// Order matters: the PropertyChanged hook and account view come first, then defaults, the
        /// initial and the remembered account selection, and only after that Param; any handler
        /// that runs before Param is created must tolerate a null Param.
        /// </summary>
        public SingleOrderStrategyAddViewModel(string sourceChannel = "")
        {
            PropertyChanged += SingleOrderStrategyAddViewModel_PropertyChanged;
            SourceChannel = sourceChannel;
            LoginedAccountsSource = CATSAccountInfoAdapter.CreateValideAccountViewSource();
            LoginedAccountsView = LoginedAccountsSource.View;
            // Accounts are ordered by SortIndex, then by Account, so "first row" below means the
            // lowest SortIndex.
            LoginedAccountsSource.SortDescriptions.Add(new SortDescription("SortIndex", ListSortDirection.Ascending));
            LoginedAccountsSource.SortDescriptions.Add(new SortDescription("Account", ListSortDirection.Ascending));

            LoginedAccountsSource.Filter += (o, e) =>
            {
                var account = e.Item as ModelAccount;
                // Only valid accounts whose type is stock, credit or future are listed.
                e.Accepted = account.IsAccountValide && (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType) || CATSBizBase.IsFutureAcct(account.AcctType));
            };
            LoginedAccountsView.CurrentChanged += (o, e) => OnAccountSelectionChanged();

            TradeSideList = new List<string>() { "1", "2" };
            // The default side is the first list entry, "1".
            TradeSide = TradeSideList.ToList()[0];
            OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CloseToday };
            HedgeFlags = new List<string>() { "1", "2", "3" };
            CheckedHedgeFlag = HedgeFlags.ToList()[0];
            CheckedOpenCloseName = _OpenCloseName_New;

            // The first row is selected, and then OnAccountSelectionChanged is called directly so
            // the account fields are filled, or cleared for an empty list, even if no
            // CurrentChanged is raised.
            if (LoginedAccountsView.Cast<ModelAccount>().Count() > 0)
            {
                LoginedAccountsView.MoveCurrentToPosition(0);
            }
            OnAccountSelectionChanged();

            // Restores the account of the last successful add in this process when it is still
            // listed; otherwise the first row stays selected.
            if (!string.IsNullOrEmpty(_LastestAccount) && !string.IsNullOrEmpty(_LastestAccountType))
            {
                var model = LoginedAccountsView.Cast<ModelAccount>().FirstOrDefault(x => x.Account == _LastestAccount && x.AcctType == _LastestAccountType);
                if (model != null)
                {
                    LoginedAccountsView.MoveCurrentTo(model);
                }
            }

            Param = new SingleOrderStrategyParamViewModelEx();
            // Aligns the new Param with the default side; later side changes reach Param through
            // SingleOrderStrategyAddViewModel_PropertyChanged.
            Param.SwitchTradeSide(TradeSide);

            // Kept in a field so that registration and unregistration use the same delegate
            // instance, and so the delegate stays referenced for the life of the view model.
            _MarketDataUpdatedHandler = MarketData_Updated;

            //当关闭的时候
            RequestClosing += SingleOrderStrategyAddViewModel_RequestClosing;


            var dict = GlobalHelper.GetInstance().GlobalSystemParam;
            // Because this runs after the earlier account selection, StockAcct computed during
            // construction used a false value here and stays empty until the next account or
            // symbol change.
            IsSupportStockAcct = dict.ContainsKey(SettingConst.Trade_IsSupportStockAcct) ? (dict[SettingConst.Trade_IsSupportStockAcct] == "1" ? true : false) : false;
            if (LoginedAccountsView.CurrentItem != null)
            {
                if (CATSBizBase.IsCreditAcct((LoginedAccountsView.CurrentItem as ModelAccount).AcctType) || CATSBizBase.IsStockAcct((LoginedAccountsView.CurrentItem as ModelAccount).AcctType))
                {
                    IsCreditOrStockAcct = true;
                }
            }
        }

        /// <summary>
        /// Forwards each TradeSide change to Param; the null check covers the constructor, where
        /// TradeSide is set before Param exists.
        /// </summary>
        private void SingleOrderStrategyAddViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TradeSide" && Param != null)
            {
                Param.SwitchTradeSide(TradeSide);
            }
        }

        /// <summary>
        /// Releases the market data subscription when the form closes, so no update arrives for a
        /// closed form.
        /// </summary>
        private void SingleOrderStrategyAddViewModel_RequestClosing(object sender, EventArgs e)
        {
            if (MarketData != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(MarketData);
                MarketData = null;
            }
        }

        #endregion

        /// <summary>
        /// 策略参数
        /// </summary>
        private SingleOrderStrategyParamViewModelEx mParam = null;
        /// <summary>
        /// Holds the order price, tick size and lot size; CreateInstance copies it into the
        /// instance's own Param with CopyTo, so later edits here do not reach a created instance.
        /// </summary>
        public SingleOrderStrategyParamViewModelEx Param
        {
            get { return mParam; }
            set
            {
                if (mParam != value)
                {
                    mParam = value;
                    OnPropertyChanged("Param");
                }
            }
        }

        private EventHandler _MarketDataUpdatedHandler = null;
        private void MarketData_Updated(object sender, EventArgs e)
        {
            // The handler unregisters itself after the first update that has a last price, or
            // after an update for a symbol that has since been replaced, which is ignored. In
            // view-only mode the price is never overwritten.
            var mdView = sender as CommonMDViewModel;
            if (SymbolFull == mdView.SymbolFull)
            {
                if (mdView.Zjcj == null)
                {
                    return;
                }
                if (IsJustViewing == false)
                {
                    Param.OrderPrice = mdView.Zjcj.Value;
                }
            }
            // Reached both after a price has been applied and for updates of a replaced symbol.
            mdView.UnRegisterWeakRefreshEvent(_MarketDataUpdatedHandler);
        }

        #region 按钮绑定

        /// <summary>
        /// Compares exchanges case-insensitively by upper-casing both sides, e.g. a sub-account on
        /// "sh" passes for exchange "SH"; an empty or blank exchange lets every sub-account
        /// through.
        /// </summary>
        private bool StockAccountFilter(ModelStockAccount stockAccount)
        {
            return CurrentStockAccountExchange.IsNullOrEmptyOrWhiteSpace() || (stockAccount.Exchange.ToUpper() == CurrentStockAccountExchange.ToUpper());
        }

        private bool StockAccountItemFilter(object item)
        {
            return StockAccountFilter(item as ModelStockAccount);
        }

        private System.Windows.Input.ICommand _addcommand;
        /// <summary>
        /// The command parameter string "true" starts the strategy after adding it, and any other
        /// value only adds; the form closes only when AddStrategy succeeds. CanExecute is
        /// IsInputCompleted.
        /// </summary>
        public System.Windows.Input.ICommand AddCommand
        {
            get
            {
                if (_addcommand == null)
                {
                    _addcommand = new RelayCommand(o =>
                    {
                        if (AddStrategy((o as string) == "true" ? true : false))
                        {
                            CloseCommand.Execute("");
                        }
                    }, param => this.IsInputCompleted());
                }
                return _addcommand;
            }
        }

        /// <summary>
        /// Refreshes the filter under the view's SyncObject, or under a new private object when the
        /// view is not a SyncNeedListCollecitonView. The row is then chosen in this order: keep the
        /// current row if it is on the exchange, else the first main-flag sub-account on it, else
        /// the first sub-account on it, else no row. With no exchange set, no row is selected.
        /// </summary>
        private void SetStockAccountByExchange()
        {
            if (StockAccountsView != null)
            {
                lock ((StockAccountsView as SyncNeedListCollecitonView)?.SyncObject ?? new object())
                {
                    StockAccountsView.Refresh();
                }

                if (!string.IsNullOrEmpty(CurrentStockAccountExchange))
                {
                    var currentStockAccount = StockAccountsView.CurrentItem as ModelStockAccount;
                    if (currentStockAccount != null
                        && currentStockAccount.Exchange.ToUpper() == CurrentStockAccountExchange.ToUpper())
                    {
                        return;
                    }

                    var mainFlagStockAccount = StockAccountsView.Cast<ModelStockAccount>().FirstOrDefault(x => x.Exchange.ToUpper() == CurrentStockAccountExchange.ToUpper() && x.IsMainFlag);
                    if (mainFlagStockAccount != null)
                    {
                        StockAccountsView.MoveCurrentTo(mainFlagStockAccount);
                        return;
                    }

                    var firstStockAccount = StockAccountsView.Cast<ModelStockAccount>().FirstOrDefault(x => x.Exchange.ToUpper() == CurrentStockAccountExchange.ToUpper());
                    if (firstStockAccount != null)
                    {
                        StockAccountsView.MoveCurrentTo(firstStockAccount);
                        return;
                    }

                    StockAccountsView.MoveCurrentToPosition(-1);
                    return;
                }
                StockAccountsView.MoveCurrentToPosition(-1);
            }
        }

        /// <summary>
        /// Keeps CurrentStockAccount in step with the view's current row, which in turn raises
        /// StockAccountChanged.
        /// </summary>
        private void StockAccountView_CurrentChanged(object sender, EventArgs e)
        {
            if (StockAccountsView != null)
            {
                CurrentStockAccount = StockAccountsView.CurrentItem as ModelStockAccount;
            }
        }

        /// <summary>
        /// Clears StockAcct unless the account is stock or credit and sub-accounts are enabled, the
        /// same rule used in OnAccountSelectionChanged and CreateInstance.
        /// </summary>
        private void AccountComprehensiveInfo_StockAccountChanged(object sender, EventArgs e)
        {
            if (IsCreditOrStockAcct && IsSupportStockAcct)
            {
                StockAcct = CurrentStockAccount?.StockAcct ?? string.Empty;
            }
            else
            {
                StockAcct = string.Empty;
            }
        }

        private ICommand _ChangeParamCommand;
        public event EventHandler ChangeParamEvent;
        /// <summary>
        /// Raises ChangeParamEvent and closes the form without creating or registering an instance;
        /// CanExecute is the same IsInputCompleted check as AddCommand.
        /// </summary>
        public System.Windows.Input.ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    _ChangeParamCommand = new RelayCommand(param =>
                    {
                        if (ChangeParamEvent != null)
                        {
                            ChangeParamEvent(this, new EventArgs());
                        }
                        CloseCommand.Execute(null);
                    }, param => IsInputCompleted());
                }
                return _ChangeParamCommand;
            }
        }

        private ModelStockAccount _CurrentStockAccount;
        /// <summary>
        /// A change raises StockAccountChanged, so StockAcct is refreshed whenever the chosen
        /// sub-account changes.
        /// </summary>
        public ModelStockAccount CurrentStockAccount
        {
            get { return _CurrentStockAccount; }
            set
            {
                if (_CurrentStockAccount != value)
                {
                    _CurrentStockAccount = value;
                    OnPropertyChanged("CurrentStockAccount");

                    StockAccountChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Account, type and symbol must be non-empty and TargetQty positive; futures also need a
        /// hedge flag and an open/close name, e.g. a futures symbol with quantity 10 but an empty
        /// hedge flag is not complete.
        /// </summary>
        protected virtual bool IsInputCompleted()
        {
            var isOk = !string.IsNullOrEmpty(Account) && !string.IsNullOrEmpty(AccountType) && !string.IsNullOrEmpty(SymbolFull) && TargetQty > 0;
            if (SymbolType == (int)ENUM_SYMBOLTYPE.FUTURE)
            {
                isOk &= !string.IsNullOrEmpty(CheckedHedgeFlag) && !string.IsNullOrEmpty(CheckedOpenCloseName);
            }
            return isOk;
        }

        #endregion

        /// <summary>
        /// 创建一个实例
        /// </summary>
        public StrategyInstanceViewModel CreateInstance()
        {
            // Returns null when WHelper.ConfirmMaxOrderQuantity rejects the quantity, so callers
            // must check for null.
            bool isContinueValidation = false;
            if (!WHelper.ConfirmMaxOrderQuantity(TargetQty, SymbolFull, ref isContinueValidation))
            {
                return null;
            }

            var instanceModel = new SingleOrderStrategyInstanceViewModel();
            instanceModel.Account = Account;
            instanceModel.AccountType = AccountType;
            instanceModel.SymbolFull = SymbolFull;
            // The sub-account is copied only under the same rule that keeps StockAcct; otherwise
            // the instance's StockAcct is left as the instance sets it.
            if (IsCreditOrStockAcct && IsSupportStockAcct)
            {
                instanceModel.StockAcct = StockAcct;
            }

            instanceModel.TradeSide = GetTradeSide();
            instanceModel.TargetQty = TargetQty;
            // The hedge flag is only meaningful for futures; for other types the instance keeps
            // its own default.
            if (SymbolType == (int)ENUM_SYMBOLTYPE.FUTURE)
            {
                instanceModel.HedgeFlag = CheckedHedgeFlag;
            }
            instanceModel.ShowUseSpCash = ShowUseSpCash;
            instanceModel.UseSpCash = UseSpCash;
            Param.CopyTo(instanceModel.Param);
            instanceModel.SourceChannel = SourceChannel;
            return instanceModel;
        }

        public event Action<StrategyInstanceViewModel> AddInstanceEvent;
        /// <summary>
        /// Order: build the instance, validate it (showing the error and stopping on failure),
        /// notify AddInstanceEvent, register it with the factory, start it when asked, and only
        /// then remember the account in the static fields.
        /// </summary>
        protected virtual bool AddStrategy(bool start)
        {
            var instanceModel = CreateInstance();
            if (instanceModel == null)
            {
                return false;
            }

            var errorMsg = string.Empty;
            if (!UniversalUtils.CheckInstanceValide(instanceModel, out errorMsg))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ParameterError") + errorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            AddInstanceEvent?.Invoke(instanceModel);

            StrategyViewModelFactory.GetInstance().AddStrategy(instanceModel);
            if (start)
            {
                // Starting runs the instance's own OperationCommand, after it has been registered
                // with the factory.
                instanceModel.OperationCommand.Execute(null);
            }

            // Only a successful add updates the remembered account, so a failed or cancelled add
            // does not change the next form's default.
            _LastestAccount = Account;
            _LastestAccountType = AccountType;
            return true;
        }

        /// <summary>
        /// Passes both arguments unchanged to SetStockAccount.
        /// </summary>
        public void SetStockAcct(string exchange, string stockAccount)
        {
            SetStockAccount(exchange, stockAccount);
        }

        /// <summary>
        /// Matches the exchange case-insensitively and the code exactly among the rows the view
        /// currently shows, so a sub-account hidden by the exchange filter is not found; no match
        /// or an empty code clears the selection. StockAccountsView must not be null, which holds
        /// only while an account is selected.
        /// </summary>
        public void SetStockAccount(string exchange, string stockAccount)
        {
            if (!stockAccount.IsNullOrEmptyOrWhiteSpace())
            {
                var findModel = StockAccountsView.Cast<ModelStockAccount>().FirstOrDefault(x => x.Exchange.ToUpper() == exchange.ToUpper() && x.StockAcct == stockAccount);
                if (findModel != null)
                {
                    StockAccountsView.MoveCurrentTo(findModel);
                }
                else
                {
                    StockAccountsView.MoveCurrentToPosition(-1);
                }
            }
            else
            {
                StockAccountsView.MoveCurrentToPosition(-1);
            }
        }
    }
}
