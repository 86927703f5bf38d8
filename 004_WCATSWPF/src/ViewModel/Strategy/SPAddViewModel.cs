/*
 * Backs the dialog that sets up a new SP strategy instance on one account and symbol. The side is
 * buy (SPMR) or sell (SPMC), as WHelper.IsBuyTradeSide decides for the trade side passed in. The
 * constructor wires a property-changed handler and a child SPParamViewModel, then picks a starting
 * account from the filtered account view, preferring the last account used for the same side.
 * Changing SymbolFull refreshes tick and lot size, resubscribes market data, rebuilds the
 * candidate limit-price list and may switch the account to match the symbol type; changing the
 * account rebuilds the allowed trade-side list. AddStrategy validates input, builds the instance
 * through CreateInstance, registers it with the strategy factory, optionally starts it and records
 * the account in static fields.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.SP;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy
{
    public class SPAddViewModel : BaseAddViewModel, IStrategyAddViewModel
    {
        /// <summary>
        /// Order matters here: TradeSide is set before Init so the param view model gets SPMR or
        /// SPMC parameters. Init must run before any account is selected, because the
        /// SelectedAccount setter reads ParamViewModel and the handler that Init attaches rebuilds
        /// TradeSideList.
        /// </summary>
        public SPAddViewModel(string tradeSide, string sourceChannel = "")
        {
            SourceChannel = sourceChannel;
            // This change notification fires before the handler is attached in Init, so it
            // triggers no handler branch.
            TradeSide = tradeSide;
            // Releases the CommonMD and BidAsk subscriptions, taken on each symbol change, when
            // the dialog closes.
            this.RequestClosing += SPAddViewModel_RequestClosing;
            Init();
            // Restores the last account recorded by a successful AddStrategy for the same side.
            // The static fields stay empty until then, and SetAccount yields null if that pair is
            // not in the filtered view.
            if (WHelper.IsBuyTradeSide(tradeSide))
            {
                if (!string.IsNullOrEmpty(_LastestSPMRAccount) && !string.IsNullOrEmpty(_LastestSPMRAccountType))
                {
                    SetAccount(_LastestSPMRAccount, _LastestSPMRAccountType);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(_LastestSPMCAccount) && !string.IsNullOrEmpty(_LastestSPMCAccountType))
                {
                    SetAccount(_LastestSPMCAccount, _LastestSPMCAccountType);
                }
            }
            // For these trade-side codes, the first credit account in the sorted view replaces any
            // restored account. If there is none, SelectedAccount becomes null here and the
            // fallback below applies.
            if (new string[] { "A", "B", "C", "D", "E" }.Contains(tradeSide))
            {
                SelectedAccount = LoginedAccountsView.Cast<ModelAccount>().FirstOrDefault(x => CATSBizBase.IsCreditAcct(x.AcctType));
            }
            // Fallback is the first account in the view's order (SortIndex, then Account), or null
            // when the view is empty; AddStrategy then refuses to add.
            if (SelectedAccount == null)
            {
                SelectedAccount = LoginedAccountsView.IsEmpty ? null : LoginedAccountsView.Cast<ModelAccount>().First();
            }
        }

        /// <summary>
        /// Each subscription is null until a symbol has been set, hence the checks.
        /// </summary>
        private void SPAddViewModel_RequestClosing(object sender, EventArgs e)
        {
            if(CommonMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(CommonMD);
            }
            if(BidAsk != null)
            {
                CATSCommonMDAdapter.UnSubBidAsk(BidAsk);
            }
        }

        /// <summary>
        /// Creates what the other members rely on: the change handler, the focus helper shared with
        /// the param view model, the param view model typed by side, and the account view.
        /// </summary>
        private void Init()
        {
            PropertyChanged += SPAddViewModelEx_PropertyChanged;
            FocusLogicBox = new FocusManagerLogicBox();
            ParamViewModel = new SPParamViewModel(WHelper.IsBuyTradeSide(TradeSide) ? SPParamType.SPMR : SPParamType.SPMC, FocusLogicBox);
            LoginedAccountsView = CATSAccountInfoAdapter.CreateValideAccountView();
            LoginedAccountsView.SortDescriptions.Add(new SortDescription("SortIndex", ListSortDirection.Ascending));
            LoginedAccountsView.SortDescriptions.Add(new SortDescription("Account", ListSortDirection.Ascending));
            // Only valid stock or credit accounts are offered. The filter casts with 'as' and then
            // dereferences, so every item in the view must be a ModelAccount.
            LoginedAccountsView.Filter = (item) =>
            {
                var account = item as ModelAccount;
                return account.IsAccountValide && (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType));
            };
        }

        /// <summary>
        /// Reacts to this view model's own notifications; SymbolFull, BidAsk and SelectedAccount
        /// raise them from their setters.
        /// </summary>
        private void SPAddViewModelEx_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SymbolFull")
            {
                // A limit price chosen for the previous symbol is reset to NaN before the new list
                // is built.
                ParamViewModel.SPLimitPrice = double.NaN;
                // Old subscriptions are dropped before new ones are taken, so at most one CommonMD
                // and one BidAsk subscription are held at a time.
                if (CommonMD != null)
                {
                    CATSCommonMDAdapter.UnSubCommonMD(CommonMD);
                }
                if (BidAsk != null)
                {
                    CATSCommonMDAdapter.UnSubBidAsk(BidAsk);
                }
                // When the returned BidAsk differs, its setter raises "BidAsk", which re-enters
                // this handler and hands the book to the param view model.
                CommonMD = CATSCommonMDAdapter.SubCommonMD(SymbolFull);
                BidAsk = CATSCommonMDAdapter.SubBidAsk(SymbolFull);

                var commodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull);
                if (commodity != null)
                {
                    // Candidates are built in 0.01 steps from the previous close. Example, buy
                    // side, previous close 10.00, tick 0.01: i = 0.01 gives Math.Round(10.00 *
                    // 1.01, 2) = 10.10, labelled with the 1% text, and i = 0.05 gives 10.50; the
                    // up-limit price is appended last. A sell side walks down the same way, giving
                    // 9.90 and 9.50, and ends with the down-limit price.
                    IList<PriceTuple> priceTuples = new List<PriceTuple>();
                    var step = 0.01;
                    // Display format follows the commodity's price precision, e.g. "f2" for two
                    // decimals, while the rounding below uses the tick size's precision.
                    var format = "f" + WHelper.GetPricePrecision(commodity);
                    if (WHelper.IsBuyTradeSide(TradeSide))
                    {
                        for (double i = step; i <= 0.1; i += step)
                        {
                            var value = Math.Round(commodity.m_dblPrevClose * (1 + i), commodity.m_dblTickSize.GetPrecision());
                            priceTuples.Add(new PriceTuple(value.ToString(format), ResourcesHelper.GetResource("Res_ThePriceWasCollectedYesterday") + string.Format("{0:p0}",i)));
                        }
                        priceTuples.Add(new PriceTuple(commodity.m_dblUpPrice.ToString(format), ResourcesHelper.GetResource("Res_UpLimitPrice")));
                    }
                    else
                    {
                        for (double i = -step; i >= -0.1; i -= step)
                        {
                            var value = Math.Round(commodity.m_dblPrevClose * (1 + i), commodity.m_dblTickSize.GetPrecision());
                            priceTuples.Add(new PriceTuple(value.ToString(format), ResourcesHelper.GetResource("Res_PreviousClosingPrice") + string.Format("{0:p0}", i)));
                        }
                        priceTuples.Add(new PriceTuple(commodity.m_dblDownPrice.ToString(format), ResourcesHelper.GetResource("Res_DownLimitPrice")));
                    }
                    ParamViewModel.SPLimitePriceSelectList = priceTuples;
                }
                else
                {
                    // For an unknown symbol, the price picker gets no candidates.
                    ParamViewModel.SPLimitePriceSelectList = null;
                }
            }
            
            else if (e.PropertyName == "BidAsk")
            {
                // Passes the new book to the parameters and then calls SelectCurrentSPPKBootItem
                // against it.
                ParamViewModel.BidAsk = BidAsk;
                ParamViewModel.SelectCurrentSPPKBootItem();
            }
            else if(e.PropertyName == "SelectedAccount")
            {
                // A null account passes an empty type to UpdateTradeSideList.
                UpdateTradeSideList(SelectedAccount!=null? SelectedAccount.AcctType: string.Empty);
                // If the current side is not in the new list, it falls back to the first allowed
                // entry. With no account, the side is left as it is.
                if(SelectedAccount!= null && TradeSideList.Contains(TradeSide) == false)
                {
                    TradeSide = TradeSideList[0];
                }
            }
        }

        /// <summary>
        /// The list stays on the side chosen by the current TradeSide and widens only for credit
        /// accounts: buy sides get {1} or {1, A, C}, sell sides get {2} or {2, D}. Each call
        /// assigns a new list.
        /// </summary>
        private void UpdateTradeSideList(string AcctType)
        {
            if (WHelper.IsBuyTradeSide(TradeSide))
            {
                if (!CATSBizBase.IsCreditAcct(AcctType))
                {
                    TradeSideList = new List<string> { "1" };
                }
                else
                {
                    TradeSideList = new List<string> { "1", "A", "C" };
                }
            }
            else
            {
                if (!CATSBizBase.IsCreditAcct(AcctType))
                {
                    TradeSideList = new List<string> { "2" };
                }
                else
                {
                    TradeSideList = new List<string> { "2", "D" };
                }
            }
        }

        /// <summary>
        /// Also serves as the can-execute test of ChangeParamCommand. It needs an account, a
        /// non-empty symbol and a commodity known to the market-data manager.
        /// </summary>
        protected override bool IsInputCompleted()
        {
            if (SelectedAccount == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(SymbolFull))
            {
                return false;
            }
            if (CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) == null)
            {
                return false;
            }
            return true;
        }

        private string mSymbolFull = string.Empty;

        /// <summary>
        /// Lot size and unit text depend on both the symbol and the account type, so they are
        /// recomputed here as well as in SymbolFull.
        /// </summary>
        public ModelAccount SelectedAccount
        {
            get => _SelectedAccount;
            set
            {
                if (_SelectedAccount != value)
                {
                    _SelectedAccount = value;
                    // While no symbol is set, lot size and unit text keep their current values.
                    if (!SymbolFull.IsNullOrEmptyOrWhiteSpace())
                    {
                        if (ParamViewModel != null)
                        {
                            
                            // The same lot size is written to this view model and to the param
                            // view model, keeping them in step.
                            CurrentSymbolLotSize = ParamViewModel.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(SymbolFull, _SelectedAccount?.AcctType);
                        }
                        UnitText = WHelper.GetQtyUnitText(SymbolFull, SelectedAccount?.AcctType);
                    }
                    OnPropertyChanged("SelectedAccount");
                    // Re-evaluates command can-execute states, since IsInputCompleted depends on
                    // the account.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Selects the view entry that matches both the account and its type. An unmatched pair or
        /// an empty argument leaves SelectedAccount null.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(acctType))
            {
                SelectedAccount = LoginedAccountsView.Cast<ModelAccount>().FirstOrDefault(x => x.Account == account && x.AcctType == acctType);
            }
            else
            {
                SelectedAccount = null;
            }
        }

        /// <summary>
        /// There is no equality guard: every assignment, even of the same value, redoes the
        /// lookups, resubscribes market data through the handler and rebuilds the price list.
        /// </summary>
        public string SymbolFull
        {
            get => mSymbolFull;
            set
            {
                mSymbolFull = value;
                var commodity = !string.IsNullOrEmpty(mSymbolFull) ? CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(mSymbolFull) : null;
                if (commodity != null)
                {
                    // ParamViewModel is created in Init, so this setter must not run before Init.
                    ParamViewModel.CurrentSymbolTickSize = commodity.m_dblTickSize;
                    CurrentSymbolLotSize = ParamViewModel.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(commodity, SelectedAccount?.AcctType);
                }
                else
                {
                    // For an empty or unknown symbol, the defaults are tick 0.01 and lot 100.
                    ParamViewModel.CurrentSymbolTickSize = 0.01;
                    CurrentSymbolLotSize = ParamViewModel.CurrentSymbolLotSize = 100.0;
                }

                // The handler runs here, before OnSymbolChanged, so market data and the price list
                // are refreshed before SymbolType can switch the account.
                OnPropertyChanged("SymbolFull");
                OnSymbolChanged();
                // Computed after OnSymbolChanged, so it reflects any account switched by
                // SymbolType.
                UnitText = WHelper.GetQtyUnitText(SymbolFull, SelectedAccount?.AcctType);
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// 1:A,2:Future,3:Hongkong
        /// </summary>
        public int SymbolType
        {
            get => _SymbolType;
            set
            {
                // Only a real change triggers the account check below.
                if (_SymbolType != value)
                {
                    _SymbolType = value;
                    this.OnPropertyChanged("SymbolType");
                    //if Type changed , selected Account change
                    if (_SymbolType == (int)CATSCommonTradingAdapter.ENUM_SYMBOLTYPE.STOCK ||
                        _SymbolType == (int)CATSCommonTradingAdapter.ENUM_SYMBOLTYPE.FUTURE ||
                        _SymbolType == (int)CATSCommonTradingAdapter.ENUM_SYMBOLTYPE.GGT )
                    {
                        // If the current account's type does not map to the new symbol type, the
                        // first account in the view that does map to it is selected; if none does,
                        // the selection stays. Example: a GGT symbol with a stock account selected
                        // switches to the first account that WHelper.IsGGTAcct accepts, if the
                        // filtered view holds one.
                        if (MapAcctTypeToSymbolType(SelectedAccount != null? SelectedAccount.AcctType : string.Empty) != _SymbolType)
                        {
                            if (LoginedAccountsView.Cast<ModelAccount>().Count() > 0)
                            {
                                var acct = LoginedAccountsView.Cast<ModelAccount>().FirstOrDefault(x => MapAcctTypeToSymbolType(x.AcctType) == _SymbolType);
                                if (acct != null)
                                {
                                    SelectedAccount = acct;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 1:A,2:Future,3:Hongkong
        /// </summary>
        int MapAcctTypeToSymbolType(string acctType)
        {
            // An empty type maps to NOSELECT, which the SymbolType setter never treats as a match
            // target.
            if (string.IsNullOrEmpty(acctType))
            {
                return (int)CATSCommonTradingAdapter.ENUM_SYMBOLTYPE.NOSELECT;
            }
            else
            {
                // The GGT check comes first, so a type that would also count as stock or credit
                // still maps to GGT.
                if (WHelper.IsGGTAcct(acctType))
                {
                    return (int)CATSCommonTradingAdapter.ENUM_SYMBOLTYPE.GGT;
                }
                if (CATSBizBase.IsStockAcct(acctType) || CATSBizBase.IsCreditAcct(acctType))
                {
                    return (int)CATSCommonTradingAdapter.ENUM_SYMBOLTYPE.STOCK;
                }
                else if (CATSBizBase.IsFutureAcct(acctType))
                {
                    return (int)CATSCommonTradingAdapter.ENUM_SYMBOLTYPE.FUTURE;
                }
                else
                {
                    return (int)CATSCommonTradingAdapter.ENUM_SYMBOLTYPE.NOSELECT;
                }
            }
        }

        /// <summary>
        /// A commodity known to the market-data manager is classified as future, GGT or stock,
        /// tested in that order. An empty or unknown symbol gives NOSELECT.
        /// </summary>
        void OnSymbolChanged()
        {
            var commodity = !string.IsNullOrEmpty(SymbolFull) ? CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) : null;
            if (commodity != null)
            {
                if (WHelper.IsFutureSymbol(SymbolFull))
                {
                    SymbolType = (int)CATSCommonTradingAdapter.ENUM_SYMBOLTYPE.FUTURE;
                }
                else if (WHelper.IsGGTSymbol(SymbolFull))
                {
                    SymbolType = (int)CATSCommonTradingAdapter.ENUM_SYMBOLTYPE.GGT;
                }
                else
                {
                    SymbolType = (int)CATSCommonTradingAdapter.ENUM_SYMBOLTYPE.STOCK;
                }
            }
            else
            {
                SymbolType = (int)CATSCommonTradingAdapter.ENUM_SYMBOLTYPE.NOSELECT;
            }
        }

        /// <summary>
        /// Setting TradeSide does not rebuild TradeSideList; only an account change does that.
        /// </summary>
        public string TradeSide
        {
            get => mTradeSide;
            set
            {
                if (mTradeSide != value)
                {
                    mTradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }

        /// <summary>
        /// UpdateTradeSideList always assigns a new list, so the reference check raises the
        /// notification on every rebuild.
        /// </summary>
        public List<string> TradeSideList
        {
            get { return tradeSideList; }
            set
            {
                if (tradeSideList != value)
                {
                    tradeSideList = value;
                    OnPropertyChanged("TradeSideList");
                }
            }
        }

        /// <summary>
        /// No range check is done here. AddStrategy rejects zero or negative quantities and, for
        /// buy sides, quantities that break the lot-size rule.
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

        public CommonMDViewModel CommonMD
        {
            get => _CommonMD;
            set
            {
                if(_CommonMD!= value)
                {
                    _CommonMD = value;
                    OnPropertyChanged("CommonMD");
                }
            }
        }

        public BidAskBookViewModel BidAsk
        {
            get => _BidAsk;
            set
            {
                if (_BidAsk != value)
                {
                    _BidAsk = value;
                    OnPropertyChanged("BidAsk");
                }
            }
        }

        public SPParamViewModel ParamViewModel
        {
            get => _ParamViewModel;
            private set
            {
                if(_ParamViewModel != value)
                {
                    _ParamViewModel = value;
                    OnPropertyChanged("ParamViewModel");
                }
            }
        }

        public FocusManagerLogicBox FocusLogicBox { get; set; }

        /// <summary>
        /// Filtered and sorted view of the logged-in accounts; all account selection in this class
        /// goes through it.
        /// </summary>
        public System.ComponentModel.ICollectionView LoginedAccountsView { get; private set; }

        public bool IsJustViewing
        {
            get => _IsJustViewing;
            set
            {
                if(_IsJustViewing!= value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }

        public bool IsForChangeParam
        {
            get => _IsForChangeParam;
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged("IsForChangeParam");
                }
            }
        }

        bool _CanBaseParamChange = true;
        public bool CanBaseParamChange
        {
            get => _CanBaseParamChange;
            set
            {
                if(_CanBaseParamChange != value)
                {
                    _CanBaseParamChange = value;
                    OnPropertyChanged("CanBaseParamChange");
                }
            }
        }

        public bool IsJustForStart {
            get => _IsJustForStart;
            set
            {
                if (_IsJustForStart != value)
                {
                    _IsJustForStart = value;
                    OnPropertyChanged("IsJustForStart");
                }
            }
        }

        public bool IsNoneConfirmButton
        {
            get => _IsNoneConfirmButton;
            set
            {
                if(_IsNoneConfirmButton != value)
                {
                    _IsNoneConfirmButton = value;
                    OnPropertyChanged("IsNoneConfirmButton");
                }
            }
        }

        bool _EnableAccountAndSymbolChange = true;
        public bool EnableAccountAndSymbolChange
        {
            get => _EnableAccountAndSymbolChange;
            set
            {
                if(_EnableAccountAndSymbolChange!=value)
                {
                    _EnableAccountAndSymbolChange = value;
                    OnPropertyChanged("EnableAccountAndSymbolChange");
                }
            }
        }

        public event EventHandler ChangeParamEvent;
        /// <summary>
        /// Adds no strategy: it raises ChangeParamEvent and then closes the dialog. It is enabled
        /// only while IsInputCompleted holds.
        /// </summary>
        public ICommand ChangeParamCommand
        {
            get
            {
                if(_ChangeParamCommand == null)
                {
                    _ChangeParamCommand = new RelayCommand(
                        param =>
                        {
                            ChangeParamEvent?.Invoke(this, new EventArgs());
                            this.CloseCommand.Execute(null);
                        },
                        param => IsInputCompleted()
                    );
                }
                return _ChangeParamCommand;
            }
        }

        /// <summary>
        /// Starts at 100 and follows SymbolFull and SelectedAccount. A value of 0 disables the
        /// multiple-of check in CheckAmoutLotSize.
        /// </summary>
        double _CurrentSymbolLotSize = 100;
        public double CurrentSymbolLotSize {
            get => _CurrentSymbolLotSize;
            set
            {
                if(_CurrentSymbolLotSize!=value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }

        string _UnitText = ResourcesHelper.GetResource("Res_Shares");
        public string UnitText
        {
            get => _UnitText;
            set
            {
                if (_UnitText!= value)
                {
                    _UnitText = value;
                    OnPropertyChanged("UnitText");
                }
            }
        }

        ModelAccount _SelectedAccount;
        string mTradeSide = "1";
        List<string> tradeSideList;
        long mTargetQty;
        CommonMDViewModel _CommonMD;
        BidAskBookViewModel _BidAsk;
        SPParamViewModel _ParamViewModel;
        bool _IsJustViewing;
        bool _IsForChangeParam;
        bool _IsJustForStart;
        bool _IsNoneConfirmButton;
        ICommand _ChangeParamCommand;
        int _SymbolType;
        bool _DisableErrorPromptMsgBox = false;

        /// <summary>
        /// Outside KCB symbols, the amount must be a whole multiple of the lot size: with lot 100,
        /// 300 passes and 250 fails (remainder 50), and lot 0 lets any amount through. For KCB
        /// symbols only a minimum of 200 is checked.
        /// </summary>
        private bool CheckAmoutLotSize(double amount)
        {
            if (!WHelper.IsKCBSymbol(SymbolFull))
            {
                return CurrentSymbolLotSize == 0 || (amount % CurrentSymbolLotSize) == 0;
            }
            else
            {
                return amount >= 200;
            }
        }

        /// <summary>
        /// When true, AddStrategy still rejects bad input but shows no message box.
        /// </summary>
        public bool DisableErrorPromptMsgBox
        {
            get => _DisableErrorPromptMsgBox;
            set
            {
                if (_DisableErrorPromptMsgBox!= value)
                {
                    _DisableErrorPromptMsgBox = value;
                    OnPropertyChanged("DisableErrorPromptMsgBox");
                }
            }
        }

        /// <summary>
        /// Copied unchanged onto each instance that CreateInstance builds.
        /// </summary>
        string SourceChannel { get; set; }

        /// <summary>
        /// Returns null when WHelper.ConfirmMaxOrderQuantity rejects the quantity. SelectedAccount
        /// must be non-null, which AddStrategy checks before calling. The side picks SPMRViewModel
        /// or SPMCViewModel, and account, symbol, side, quantity and five parameter values are
        /// copied onto it.
        /// </summary>
        public StrategyInstanceViewModel CreateInstance()
        {
            bool needConfirm = false;
            if (!WHelper.ConfirmMaxOrderQuantity(this.TargetQty, this.SymbolFull, ref needConfirm, false))
            {
                return null;
            }
            SPViewModel instanceModel = null;
            if (WHelper.IsBuyTradeSide(this.TradeSide))
            {
                instanceModel = new SPMRViewModel();
            }
            else
            {
                instanceModel = new SPMCViewModel();
            }
            instanceModel.Account = SelectedAccount.Account;
            instanceModel.AccountType = SelectedAccount.AcctType;
            instanceModel.SymbolFull = SymbolFull;
            instanceModel.TradeSide = TradeSide;
            instanceModel.TargetQty = TargetQty;
            instanceModel.InputParam.SPLimitPrice = ParamViewModel.SPLimitPrice;
            instanceModel.InputParam.SPPKValue = ParamViewModel.SPPKValue;
            instanceModel.InputParam.SPBL = ParamViewModel.SPBL;
            instanceModel.InputParam.SPPL = ParamViewModel.SPPL;
            instanceModel.InputParam.AutoCancelSec = ParamViewModel.AutoCancelSec;
            instanceModel.SourceChannel = SourceChannel;
            return instanceModel;
        }

        public event Action<StrategyInstanceViewModel> AddInstanceEvent;
        /// <summary>
        /// Checks run in order and stop at the first failure: an account is selected, the quantity
        /// is above zero, the lot-size rule holds (buy sides only), and symbol and account agree on
        /// GGT unless the account passes IsGWStockAcct. Each failure returns false, with a message
        /// unless DisableErrorPromptMsgBox is set.
        /// </summary>
        protected override bool AddStrategy(bool start)
        {
            if (SelectedAccount == null)
            {
                if (!DisableErrorPromptMsgBox)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectAccountNo"), ResourcesHelper.GetResource("Res_Remind"));
                }
                return false;
            }
            if (TargetQty <= 0)
            {
                if (!DisableErrorPromptMsgBox)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTargetVolume"), ResourcesHelper.GetResource("Res_Remind"));
                }
                return false;
            }
            if (WHelper.IsBuyTradeSide(this.TradeSide) && CheckAmoutLotSize(this.TargetQty) == false)
            {
                if (!DisableErrorPromptMsgBox)
                {
                    if (BaseOrderViewModel.IsKCBSymbol(this.SymbolFull))
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheQuantityOfStockTradingInSciTechInnovationBoardShouldBeGreater"),
                            ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true);
                    }
                    else
                    {
                        // The text is two resource fragments around a {0} slot, which is filled
                        // with the current lot size, e.g. 100.
                        MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_PurchaseQuantityShouldBeGreaterThan0And", WordsType.Sentence) + "{0}" + ResourcesHelper.GetResource("Res_IntegralMultipleOf", WordsType.Sentence), this.CurrentSymbolLotSize),
                            ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true);
                    }
                }
                return false;
            }
            // Example: a GGT symbol on a non-GGT account, or a non-GGT symbol on a GGT account, is
            // refused, and the message names the account kind the symbol needs.
            if(WHelper.IsGWStockAcct(SelectedAccount.AcctType) == false && WHelper.IsGGTSymbol(SymbolFull) != WHelper.IsGGTAcct(SelectedAccount.AcctType))
            {
                if(!DisableErrorPromptMsgBox)
                {
                    MessageBoxUtils.WPFMessageBox.Show(
                        WHelper.IsGGTSymbol(SymbolFull) ? ResourcesHelper.GetResource("Res_PleaseSelectTheAccountOfHongKongStockConnectForTradingHongKong") : ResourcesHelper.GetResource("Res_PleaseSelectAShareAccountForTradingAShare"),
                        ResourcesHelper.GetResource("Res_Remind"));
                }
                return false;
            }

            var instance = CreateInstance();
            if (instance == null)
            {
                return false;
            }

            // Subscribers receive the instance before it is registered with the factory and before
            // it is started.
            AddInstanceEvent?.Invoke(instance);

            StrategyViewModelFactory.GetInstance().AddStrategy(instance);
            if (start)
            {
                // Starting is done by the instance's own OperationCommand.
                instance.OperationCommand.Execute(null);
            }

            //record the account
            if (WHelper.IsBuyTradeSide(TradeSide))
            {
                // Recorded per side and only after success; the next dialog's constructor restores
                // it.
                _LastestSPMRAccount = SelectedAccount.Account;
                _LastestSPMRAccountType = SelectedAccount.AcctType;
            }
            else
            {
                _LastestSPMCAccount = SelectedAccount.Account;
                _LastestSPMCAccountType = SelectedAccount.AcctType;
            }
            return true;
        }
        /// <summary>
        /// These are static, so every dialog in the process shares them; the constructor reads them
        /// and only a successful AddStrategy writes them.
        /// </summary>
        private static string _LastestSPMRAccount = string.Empty;
        private static string _LastestSPMRAccountType = string.Empty;
        private static string _LastestSPMCAccount = string.Empty;
        private static string _LastestSPMCAccountType = string.Empty;
    }


}
