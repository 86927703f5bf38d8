/*
 * Builds the view models behind a portfolio order form and works out reference buy and sell totals
 * for it. PortfolioOrderViewModel wraps a PortfolioViewModel and creates one of two parameter
 * objects, chosen by the portfolio type. It then sums component quantity times price, multiplier
 * and copy count into two display totals. PortfolioOrderParameterViewModelEx keeps a filtered and
 * sorted view of logged-in accounts. From the current account's type it derives the allowed trade
 * sides and open/close choices, and the chosen trade side decides whether the default buy or the
 * default sell parameter set is copied into Parameter. The account-dependent lists and the two
 * load flags are shared by the account view's change handler and the PlaceOrderCurrentAccount
 * setter, so whichever of them ran last decides their contents.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Carries one PortfolioOrderParameterViewModelEx for a closeable view; the setter goes through
    /// UpdateProperty so bound views see a replacement.
    /// </summary>
    public class PortfolioOrderParameterDetailViewModel : CloseableViewModel
    {
        private PortfolioOrderParameterViewModelEx _Parameter;

        public PortfolioOrderParameterViewModelEx Parameter
        {
            get { return _Parameter; }
            set { UpdateProperty(ref _Parameter, value); }
        }

        public PortfolioOrderParameterDetailViewModel(PortfolioOrderParameterViewModelEx P)
        {
            this.Parameter = P;
        }
    }

    /// <summary>
    /// Holds the account choice and order settings of one portfolio order. Account-dependent lists
    /// are filled in two ways that follow the same type order (option, future, EQD, credit, other):
    /// the account view's CurrentChanged handler, and the PlaceOrderCurrentAccount setter.
    /// </summary>
    public class PortfolioOrderParameterViewModelEx : Common.BindableBase
    {
        /// <summary>
        /// Created in the constructor; its filter and sort descriptions decide which accounts
        /// LoginedAccountsView shows and in what order.
        /// </summary>
        private CollectionViewSource LoginedAccountsSource { get; set; }
        public ICollectionView LoginedAccountsView { get; private set; }
        /// <summary>
        /// A cast of the view's current item, so it is null when the view has no current item, for
        /// example when no account passes the filter.
        /// </summary>
        public ModelAccount SelectedAccount
        {
            get { return (ModelAccount)LoginedAccountsView.CurrentItem; }
        }

        /// <summary>
        /// Raised from the CurrentChanged handler after OnAccountSelectionChanged has run, so
        /// subscribers already see the updated trade-side and open/close lists.
        /// </summary>
        public event EventHandler AccountSelectionChanged;
        private ModelAccount _PlaceOrderCurrentAccount;
        /// <summary>
        /// The setter raises a notification only when the reference changes, but it recomputes the
        /// lists on every assignment, even with the same account. An account type matching more
        /// than one test takes the first branch in the chain.
        /// </summary>
        public ModelAccount PlaceOrderCurrentAccount
        {
            get { return _PlaceOrderCurrentAccount; }
            set
            {
                if (_PlaceOrderCurrentAccount != value)
                {
                    _PlaceOrderCurrentAccount = value;
                    OnPropertyChanged("PlaceOrderCurrentAccount");
                }
                if (PlaceOrderCurrentAccount != null)
                {
                    if (CATSBizBase.IsOptionAcct(PlaceOrderCurrentAccount.AcctType))
                    {
                        // The option open/close names are assigned only on the first option
                        // account. Later option selections keep the user's list object. A
                        // non-option account sets it to null and resets the flag, so the names
                        // are rebuilt after that.
                        if (!IsOptionAcctSecondLoad)
                        {
                            this.OpenCloseNames = new List<string> { _Option_OpenCloseName_New, _Option_OpenCloseName_Close };
                        }
                        IsOptionAcctSecondLoad = true;
                        // A new list is built on each call, so the reference check in
                        // TradeSideList's setter always passes and bound controls are told every
                        // time.
                        TradeSideList = new List<string> { "1", "2" };
                        // A side left over from another account type, such as "A" from a credit
                        // account, falls back to "1". That runs the TradeSide setter and reloads
                        // the default parameters for that side.
                        if (!TradeSideList.Contains(this.TradeSide))
                        {
                            this.TradeSide = "1";
                        }
                    }
                    else if (CATSBizBase.IsFutureAcct(PlaceOrderCurrentAccount.AcctType))
                    {
                        if (!IsFutureAcctSecondLoad)
                        {
                            this.OpenCloseNames = new List<string> { _Future_OpenCloseName_New, _Future_OpenCloseName_Close, _Future_OpenCloseName_CloseToday };
                        }
                        IsFutureAcctSecondLoad = true;
                        TradeSideList = new List<string> { "1", "2" };
                        if (!TradeSideList.Contains(this.TradeSide))
                        {
                            this.TradeSide = "1";
                        }
                    }
                    else if (CATSBizBase.IsEQDAcct(PlaceOrderCurrentAccount.AcctType))
                    {
                        this.OpenCloseNames = null;
                        // No open/close choice for EQD accounts, and four trade sides instead of
                        // two.
                        TradeSideList = new List<string> { "1", "2", "E30", "E40" };
                    }
                    else if (CATSBizBase.IsCreditAcct(PlaceOrderCurrentAccount.AcctType))
                    {
                        this.OpenCloseNames = null;
                        TradeSideList = new List<string> { "A", "C", "1", "B", "D", "2" };
                    }
                    else
                    {
                        this.OpenCloseNames = null;
                        TradeSideList = new List<string> { "1", "2" };
                    }
                    if (!CATSBizBase.IsOptionAcct(PlaceOrderCurrentAccount.AcctType)) IsOptionAcctSecondLoad = false;
                    if (!CATSBizBase.IsFutureAcct(PlaceOrderCurrentAccount.AcctType)) IsFutureAcctSecondLoad = false;
                    // Unlike the other lists, IsFutureAcct and ShowUseSpCash are set only in this
                    // branch. ShowUseSpCash is true only for credit accounts.
                    IsFutureAcct = CATSBizBase.IsFutureAcct(PlaceOrderCurrentAccount.AcctType);
                    ShowUseSpCash = (CATSBizBase.IsCreditAcct(PlaceOrderCurrentAccount.AcctType));
                }
                else
                {
                    // With no account, both lists and both load flags are cleared, while
                    // IsFutureAcct and ShowUseSpCash keep their previous values.
                    this.OpenCloseNames = null;
                    TradeSideList = null;
                    IsOptionAcctSecondLoad = false;
                    IsFutureAcctSecondLoad = false;
                }
            }
        }

        private bool _IsPlaceOrder;
        public bool IsPlaceOrder
        {
            get { return _IsPlaceOrder; }
            set { if (_IsPlaceOrder != value) { _IsPlaceOrder = value; OnPropertyChanged("IsPlaceOrder"); } }
        }

        private PortfolioImportType _ImporType;
        public PortfolioImportType ImporType
        {
            get { return _ImporType; }
            set { if (_ImporType != value) { _ImporType = value; OnPropertyChanged("ImporType"); } }
        }

        public ICollectionView PlaceOrderLoginedAccountsView { get; set; }


        /// <summary>
        /// Set only by the account-type logic. It is null when there is no account, and otherwise
        /// has two, four or six codes depending on the account type.
        /// </summary>
        private IEnumerable<string> _TradeSideList;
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

        private string _TradeSide = string.Empty;
        public string TradeSide
        {
            get { return _TradeSide; }
            // Acts only on a real change, so setting the current side again does not reload
            // defaults. The copy uses the null-conditional operator, so nothing is copied while
            // the defaults are unset before Initialize.
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged("TradeSide");
                    if (WHelper.IsBuyTradeSide(_TradeSide)) // # 买
                    {
                        DefaultBuyParameter?.CopyTo(Parameter);
                    }
                    else // # 卖
                    {
                        DefaultSellParameter?.CopyTo(Parameter);
                    }
                    // Recomputes four flags from the indexes just copied in. For example, a copied
                    // PriceTypeIndex of 15 makes the price formula visible, and a PriceParamIndex
                    // of 0 turns on percentage offset.
                    if (Parameter != null)
                    {
                        Parameter.PriceTypeFormulaIsVisible = Parameter.PriceTypeIndex == 15;
                        Parameter.ReplacePriceTypeFormulaIsVisible = Parameter.ReplacePriceTypeIndex == 15;
                        Parameter.IsPercentageOffset = Parameter.PriceParamIndex == 0;
                        Parameter.IsSupplementaryOrderPricePercentageOffset = Parameter.ReplacePriceParamIndex == 0;
                    }
                }
            }
        }

        public IEnumerable<string> _OpenCloseNames;
        /// <summary>
        /// Holds the strings returned by the static _Option_ and _Future_ properties, or null for
        /// account types without an open/close choice.
        /// </summary>
        public IEnumerable<string> OpenCloseNames
        {
            get { return _OpenCloseNames; }
            private set
            {
                if (_OpenCloseNames != value)
                {
                    _OpenCloseNames = value;
                    OnPropertyChanged("OpenCloseNames");
                }
            }
        }

        private string _CheckedOpenCloseName = string.Empty;
        /// <summary>
        /// Compared against the static open/close strings in GetTradeSideWidthOpenClose. The empty
        /// default matches none of them, so option and future accounts yield an empty code until
        /// one is chosen.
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
        /// Only one of OrderAmt and NumCopies is filled by Initialize, depending on IsSpecificAmt.
        /// The other is set to 0.
        /// </summary>
        private double _OrderAmt;
        public double OrderAmt
        {
            get { return _OrderAmt; }
            set
            {
                if (_OrderAmt != value)
                {
                    _OrderAmt = value;
                    OnPropertyChanged("OrderAmt");
                }
            }
        }

        /// <summary>
        /// Used as the copy multiplier in the reference-total calculation, but only when
        /// IsSpecificAmt is false.
        /// </summary>
        private int _NumCopies;
        public int NumCopies
        {
            get { return _NumCopies; }
            set
            {
                if (_NumCopies != value)
                {
                    _NumCopies = value;
                    OnPropertyChanged("NumCopies");
                }
            }
        }

        private bool _IsSpecificAmt;
        public bool IsSpecificAmt
        {
            get { return _IsSpecificAmt; }
            set
            {
                if (_IsSpecificAmt != value)
                {
                    _IsSpecificAmt = value;
                    OnPropertyChanged("IsSpecificAmt");
                }
            }
        }
        /// <summary>
        /// PriceTypeView and ReplacePriceTypeView share one split resource array but are separate
        /// views, each with its own current position.
        /// </summary>
        public ICollectionView PriceTypeView { get; private set; }

        public ICollectionView ReplacePriceTypeView { get; private set; }

        private PortfolioParameterViewModel _Parameter;
        /// <summary>
        /// The working parameter set. Initialize replaces it, and every trade-side change
        /// overwrites its values from a default set.
        /// </summary>
        public PortfolioParameterViewModel Parameter
        {
            get { return _Parameter; }
            set
            {
                if (_Parameter != value)
                {
                    _Parameter = value;
                    OnPropertyChanged("Parameter");
                }
            }
        }

        /// <summary>
        /// Set on the first future-account selection so later future selections keep the existing
        /// OpenCloseNames list. It is reset whenever a non-future account or no account is
        /// selected.
        /// </summary>
        private bool _IsFutureAcctSecondLoad = false;
        public bool IsFutureAcctSecondLoad
        {
            get { return _IsFutureAcctSecondLoad; }
            set { if (_IsFutureAcctSecondLoad != value) { _IsFutureAcctSecondLoad = value; OnPropertyChanged("IsFutureAcctSecondLoad"); } }
        }

        private bool _IsOptionAcctSecondLoad = false;
        public bool IsOptionAcctSecondLoad
        {
            get { return _IsOptionAcctSecondLoad; }
            set { if (_IsOptionAcctSecondLoad != value) { _IsOptionAcctSecondLoad = value; OnPropertyChanged("IsOptionAcctSecondLoad"); } }
        }

        /// <summary>
        /// Loaded from a new PortfolioParameterSaveViewModel in Initialize. It is the source copied
        /// into Parameter for buy sides, as DefaultSellParameter is for sell sides.
        /// </summary>
        private PortfolioParameterViewModel DefaultBuyParameter
        {
            get;
            set;
        }

        private PortfolioParameterViewModel DefaultSellParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Order matters here. The defaults are loaded before Parameter is created, and Parameter
        /// before TradeSide is set. The TradeSide setter skips its copy when the side is already
        /// "1", so the explicit copy below makes a repeat call still start from the buy defaults.
        /// </summary>
        public void Initialize()
        {
            PortfolioParameterSaveViewModel ppsvm = new PortfolioParameterSaveViewModel();
            DefaultBuyParameter = ppsvm.BuyParameter;
            DefaultSellParameter = ppsvm.SellParameter;
            // IsSpecificAmt is set by the constructor before this call, so it selects which
            // quantity field gets a value.
            if (!this.IsSpecificAmt)
            {
                NumCopies = PortfolioCommon.GetCopies();
                OrderAmt = 0;
            }
            else
            {
                OrderAmt = PortfolioCommon.GetSpecificAmount();
                NumCopies = 0;
            }
            CheckedHedgeFlag = ppsvm.CheckedHedgeFlag; // # 套保标识
            Parameter = new PortfolioParameterViewModel();
            TradeSide = "1";
            DefaultBuyParameter.CopyTo(Parameter);
            // TradeSide was set to "1" just above, so the formula flags come from the default buy
            // set.
            if (TradeSide.Equals("1"))
            {
                Parameter.PriceTypeFormulaIsVisible = DefaultBuyParameter.PriceTypeIndex == 15;
                Parameter.ReplacePriceTypeFormulaIsVisible = DefaultBuyParameter.ReplacePriceTypeIndex == 15;
            }
            else
            {
                Parameter.PriceTypeFormulaIsVisible = DefaultSellParameter.PriceTypeIndex == 15;
                Parameter.ReplacePriceTypeFormulaIsVisible = DefaultSellParameter.ReplacePriceTypeIndex == 15;
            }
        }

        /// <summary>
        /// The option and future properties for open and close return the same strings. This is why
        /// GetOpenCloseNameByTradeSide can answer with the option strings for future codes too.
        /// </summary>
        public static string _Option_OpenCloseName_New
        {
            get { return "Res_OpenPosition"; }
        }
        public static string _Option_OpenCloseName_Close
        {
            get { return "Res_ClosePosition"; }
        }
        public static string _Future_OpenCloseName_New
        {
            get { return "Res_OpenPosition"; }
        }
        public static string _Future_OpenCloseName_Close
        {
            get { return "Res_ClosePosition"; }
        }
        public static string _Future_OpenCloseName_CloseToday
        {
            get { return "Res_Today"; }
        }

        private string _CheckedHedgeFlag = string.Empty;
        /// <summary>
        /// Starts true, so UseSpCash is on until the user changes it, whether or not ShowUseSpCash
        /// shows it.
        /// </summary>
        private bool _UseSpCash = true;

        /// <summary>
        /// Same branching as the PlaceOrderCurrentAccount setter, but it reads the view's current
        /// account. It runs from the CurrentChanged handler, once from the constructor, and from
        /// SetAcct. Unlike the setter, it also sets IsFutureAcct and ShowUseSpCash to false when no
        /// account is selected.
        /// </summary>
        private void OnAccountSelectionChanged()
        {
            if (LoginedAccountsView.CurrentItem != null)
            {
                if (CATSBizBase.IsOptionAcct(SelectedAccount.AcctType))
                {
                    if (!IsOptionAcctSecondLoad)
                    {
                        this.OpenCloseNames = new List<string> { _Option_OpenCloseName_New, _Option_OpenCloseName_Close };
                    }
                    IsOptionAcctSecondLoad = true;
                    TradeSideList = new List<string> { "1", "2" };
                    if (!TradeSideList.Contains(this.TradeSide))
                    {
                        this.TradeSide = "1";
                    }
                }
                else if (CATSBizBase.IsFutureAcct(SelectedAccount.AcctType))
                {
                    if (!IsFutureAcctSecondLoad)
                    {
                        this.OpenCloseNames = new List<string> { _Future_OpenCloseName_New, _Future_OpenCloseName_Close, _Future_OpenCloseName_CloseToday };
                    }
                    IsFutureAcctSecondLoad = true;
                    TradeSideList = new List<string> { "1", "2" };
                    if (!TradeSideList.Contains(this.TradeSide))
                    {
                        this.TradeSide = "1";
                    }
                }
                else if (CATSBizBase.IsEQDAcct(SelectedAccount.AcctType))
                {
                    this.OpenCloseNames = null;
                    TradeSideList = new List<string> { "1", "2", "E30", "E40" };
                }
                else if (CATSBizBase.IsCreditAcct(SelectedAccount.AcctType))
                {
                    this.OpenCloseNames = null;
                    TradeSideList = new List<string> { "A", "C", "1", "B", "D", "2" };
                }
                else
                {
                    this.OpenCloseNames = null;
                    TradeSideList = new List<string> { "1", "2" };
                }

            }
            else
            {
                // No current account: both lists are cleared. The checks below then reset both
                // load flags and both display flags.
                this.OpenCloseNames = null;
                TradeSideList = null;
            }
            if (SelectedAccount == null || !CATSBizBase.IsOptionAcct(SelectedAccount.AcctType)) IsOptionAcctSecondLoad = false;
            if (SelectedAccount == null || !CATSBizBase.IsFutureAcct(SelectedAccount.AcctType)) IsFutureAcctSecondLoad = false;
            IsFutureAcct = SelectedAccount == null ? false : CATSBizBase.IsFutureAcct(SelectedAccount.AcctType);
            ShowUseSpCash = (SelectedAccount == null ? false : (CATSBizBase.IsCreditAcct(SelectedAccount.AcctType)));
        }

        /// <summary>
        /// Works only when the view already has a current item. It searches the view's source
        /// collection by type and account number, and leaves the selection unchanged when there is
        /// no match.
        /// </summary>
        public void SetAcct(string acctType, string acct)
        {
            if (LoginedAccountsView.CurrentItem != null)
            {
                var findResult = LoginedAccountsView.SourceCollection.Cast<ModelAccount>().FirstOrDefault(account => (account.AcctType == acctType && account.Account == acct));
                if (findResult != null)
                {
                    LoginedAccountsView.MoveCurrentTo(findResult);
                    // Called explicitly so the lists are recomputed even when the move raises no
                    // CurrentChanged, for example when the found account is already current.
                    OnAccountSelectionChanged();
                }
            }
        }

        private bool _IsFutureAcct;
        /// <summary>
        /// Mirrors the current account. Here it is set from the PlaceOrderCurrentAccount setter and
        /// from OnAccountSelectionChanged.
        /// </summary>
        public bool IsFutureAcct
        {
            get { return _IsFutureAcct; }
            set { if (_IsFutureAcct != value) { _IsFutureAcct = value; OnPropertyChanged("IsFutureAcct"); } }
        }

        private bool _ShowUseSpCash;
        /// <summary>
        /// True only while a credit account is selected, through either path.
        /// </summary>
        public bool ShowUseSpCash
        {
            get { return _ShowUseSpCash; }
            set { if (_ShowUseSpCash != value) { _ShowUseSpCash = value; OnPropertyChanged("ShowUseSpCash"); } }
        }

        public bool UseSpCash
        {
            get { return _UseSpCash; }
            set { if (_UseSpCash != value) { _UseSpCash = value; OnPropertyChanged("UseSpCash"); } }
        }

        public IEnumerable<string> _HedgeFlags;
        /// <summary>
        /// Fixed in the constructor to the three codes "1", "2" and "3". CheckedHedgeFlag takes its
        /// start value from the saved parameters rather than from this list.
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

        public ICollectionView PriceParamView { get; private set; }
        public ICollectionView ReplacePriceParamView { get; private set; }

        /// <summary>
        /// The build order is: account view with filter, sorting and change handler; first
        /// selection; four price lists; quantity mode; Initialize; and last the price-list
        /// handlers.
        /// </summary>
        public PortfolioOrderParameterViewModelEx(bool isSpecificAmt)
        {
            HedgeFlags = new List<string> { "1", "2", "3" };

            this.LoginedAccountsSource = CATSAdapter.CATSAccountInfoAdapter.CreateValideAccountViewSource();
            this.LoginedAccountsView = LoginedAccountsSource.View;
            LoginedAccountsSource.SortDescriptions.Add(new SortDescription("SortIndex", ListSortDirection.Ascending));
            LoginedAccountsSource.SortDescriptions.Add(new SortDescription("Account", ListSortDirection.Ascending));
            LoginedAccountsSource.Filter += (o, e) =>
            {
                var account = e.Item as ModelAccount;
                // Only logged-in accounts of the five tested types are shown. The source
                // collection still holds the others, which SetAcct searches.
                e.Accepted = account.IsLogined && (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType) || CATSBizBase.IsOptionAcct(account.AcctType) || CATSBizBase.IsFutureAcct(account.AcctType) || CATSBizBase.IsEQDAcct(account.AcctType));
            };
            // Hooked before the first selection so that selecting position 0 goes through the same
            // logic and raises AccountSelectionChanged.
            LoginedAccountsView.CurrentChanged += (o, e) =>
            {
                OnAccountSelectionChanged();
                AccountSelectionChanged?.Invoke(o, e);
            };

            if (LoginedAccountsView.Cast<ModelAccount>().Count() > 0)
            {
                LoginedAccountsView.MoveCurrentToPosition(0);
            }
            // Runs even if the move raised no event. This way the lists match the first account,
            // or are cleared when no account passes the filter.
            OnAccountSelectionChanged();


            // Each '|'-separated resource entry becomes one list item. The change handlers compare
            // a list position, not the text, against 15.
            var PriceTypeCN = System.ResourcesHelper.GetResource(PortfolioCommon.NEW_OPTION_PRICE_TYPE_CN).Split("|".ToCharArray());
            PriceTypeView = new ListCollectionViewEx(PriceTypeCN);
            ReplacePriceTypeView = new ListCollectionViewEx(PriceTypeCN);

            var PriceParamCN = System.ResourcesHelper.GetResource(PortfolioCommon.PRICE_TYPE_PARAM_CN).Split("|".ToCharArray());
            PriceParamView = new ListCollectionViewEx(PriceParamCN);
            ReplacePriceParamView = new ListCollectionViewEx(PriceParamCN);

            // Set before Initialize because Initialize reads it to choose between copies and
            // amount.
            IsSpecificAmt = isSpecificAmt;
            Initialize();

            // Hooked only after Initialize has created Parameter, because the handlers use it
            // without a null check.
            PriceTypeView.CurrentChanged += (o, e) => PriceTypeView_PropertyChanged();
            ReplacePriceTypeView.CurrentChanged += (o, e) => ReplacePriceTypeView_PropertyChanged();
            PriceParamView.CurrentChanged += (o, e) => PriceParamView_PropertyChanged();
            ReplacePriceParamView.CurrentChanged += (o, e) => ReplacePriceParamView_PropertyChanged();
        }

        /// <summary>
        /// Uses the view's current position, while the TradeSide setter uses
        /// Parameter.PriceTypeIndex. Both treat position 15 as the one that shows the formula.
        /// </summary>
        private void PriceTypeView_PropertyChanged()
        {
            if (PriceTypeView != null)
            {
                Parameter.PriceTypeFormulaIsVisible = PriceTypeView.CurrentPosition == 15;
            }
        }

        private void ReplacePriceTypeView_PropertyChanged()
        {
            if (ReplacePriceTypeView != null)
            {
                Parameter.ReplacePriceTypeFormulaIsVisible = ReplacePriceTypeView.CurrentPosition == 15;
            }
        }

        /// <summary>
        /// Reads Parameter.PriceParamIndex rather than the view's position, so the result depends
        /// on that index at the moment the view's current item changes.
        /// </summary>
        private void PriceParamView_PropertyChanged()
        {
            if (PriceParamView != null)
            {
                Parameter.IsPercentageOffset = (Parameter.PriceParamIndex == 0);
            }
        }

        private void ReplacePriceParamView_PropertyChanged()
        {
            if (ReplacePriceParamView != null)
            {
                Parameter.IsSupplementaryOrderPricePercentageOffset = (Parameter.ReplacePriceParamIndex == 0);
            }
        }

        /// <summary>
        /// Builds the trade-side code to send. PlaceOrderCurrentAccount takes precedence over
        /// SelectedAccount, and there is an empty result when both are null. Option and future
        /// accounts combine the open/close choice with the buy test. For example, a future account
        /// with CheckedOpenCloseName "Res_Today" and a buy side gives "FG". Any other account type
        /// returns TradeSide unchanged.
        /// </summary>
        public string GetTradeSideWidthOpenClose()
        {
            if (SelectedAccount == null && PlaceOrderCurrentAccount == null)
            {
                return string.Empty;
            }

            // For an option account, "Res_Today" matches neither branch and falls through to the
            // empty string at the end.
            if (CATSBizBase.IsOptionAcct(PlaceOrderCurrentAccount != null ? PlaceOrderCurrentAccount.AcctType : SelectedAccount.AcctType))
            {
                if (this.CheckedOpenCloseName == _Option_OpenCloseName_New)
                {
                    if (WHelper.IsBuyTradeSide(this.TradeSide))
                    {
                        return "FA";
                    }
                    else
                    {
                        return "FB";
                    }
                }
                else if (this.CheckedOpenCloseName == _Option_OpenCloseName_Close)
                {
                    if (WHelper.IsBuyTradeSide(this.TradeSide))
                    {
                        return "FC";
                    }
                    else
                    {
                        return "FD";
                    }
                }
            }
            else if (CATSBizBase.IsFutureAcct(PlaceOrderCurrentAccount != null ? PlaceOrderCurrentAccount.AcctType : SelectedAccount.AcctType))
            {
                if (this.CheckedOpenCloseName == _Future_OpenCloseName_New)
                {
                    if (WHelper.IsBuyTradeSide(this.TradeSide))
                    {
                        return "FA";
                    }
                    else
                    {
                        return "FB";
                    }
                }
                else if (this.CheckedOpenCloseName == _Future_OpenCloseName_Close)
                {
                    if (WHelper.IsBuyTradeSide(this.TradeSide))
                    {
                        return "FC";
                    }
                    else
                    {
                        return "FD";
                    }
                }
                else if (this.CheckedOpenCloseName == _Future_OpenCloseName_CloseToday)
                {
                    if (WHelper.IsBuyTradeSide(this.TradeSide))
                    {
                        return "FG";
                    }
                    else
                    {
                        return "FH";
                    }
                }
            }
            else
            {
                return this.TradeSide;
            }
            return string.Empty;
        }
        /// <summary>
        /// Reverses the mapping above without knowing the account type. For example, "FH" gives
        /// "Res_Today", "FB" gives "Res_OpenPosition", and a plain side like "1" gives an empty
        /// string.
        /// </summary>
        public string GetOpenCloseNameByTradeSide(string tradeSide)
        {
            if (tradeSide == "FA" || tradeSide == "FB")
            {
                return _Option_OpenCloseName_New;
            }
            else if (tradeSide == "FC" || tradeSide == "FD")
            {
                return _Option_OpenCloseName_Close;
            }
            else if (tradeSide == "FG" || tradeSide == "FH")
            {
                return _Future_OpenCloseName_CloseToday;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Order view model for one portfolio. Depending on the portfolio type it holds either
    /// Parameter or ExtendParameter. It recalculates the reference buy and sell totals shown for
    /// the order.
    /// </summary>
    public class PortfolioOrderViewModel : BaseAddViewModel
    {
        private bool _IsAmountPortfolio;
        private bool _IsSelected;
        private UIPrice _CurrentOrderReferenceTatoalBuyAmount;
        private UIPrice _CurrentOrderReferenceTatoalSellAmount;
        public PortfolioOrderParameterViewModelEx Parameter { get; set; }

        public PortfolioExtendOrderParameterViewModel ExtendParameter { get; set; }

        public PortfolioViewModel Portfolio
        {
            get;
            set;
        }

        /// <summary>
        /// Only a change to true queues the reminder box. It is posted through the dispatcher with
        /// BeginInvoke, so the setter returns before the box appears.
        /// </summary>
        public bool IsAmountPortfolio
        {
            get { return _IsAmountPortfolio; }
            set
            {
                if (_IsAmountPortfolio != value)
                {
                    _IsAmountPortfolio = value;
                    OnPropertyChanged("IsAmountPortfolio");
                    if (_IsAmountPortfolio)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => MessageBoxUtils.WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_OrdersPlacedByTheAmountMayExceedTheTargetAmountOrNotReachTheTargetAmount"), System.ResourcesHelper.GetResource("Res_Remind"), true)));
                    }
                }
            }
        }
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Set to null at the start of a recalculation and replaced with formatted totals when
        /// DoCalculateBuySellReferenceAmountInfo finishes.
        /// </summary>
        public UIPrice CurrentOrderReferenceTatoalBuyAmount
        {
            get
            {
                return _CurrentOrderReferenceTatoalBuyAmount;
            }
            set
            {
                if (this._CurrentOrderReferenceTatoalBuyAmount != value)
                {
                    this._CurrentOrderReferenceTatoalBuyAmount = value;
                    OnPropertyChanged("CurrentOrderReferenceTatoalBuyAmount");
                }
            }
        }
        public UIPrice CurrentOrderReferenceTatoalSellAmount
        {
            get
            {
                return _CurrentOrderReferenceTatoalSellAmount;
            }
            set
            {
                if (this._CurrentOrderReferenceTatoalSellAmount != value)
                {
                    this._CurrentOrderReferenceTatoalSellAmount = value;
                    OnPropertyChanged("CurrentOrderReferenceTatoalSellAmount");
                }
            }
        }

        /// <summary>
        /// Dereferences portfolio at once, so it must not be null. For a type matching neither
        /// constant, both Parameter and ExtendParameter stay null, and flag is used only by the
        /// extended parameters.
        /// </summary>
        public PortfolioOrderViewModel(PortfolioViewModel portfolio, string flag = "")
        {
            Portfolio = portfolio;
            if (portfolio.PortfolioType == PortfolioCommon.HYPortfolio_TYPE)
            {
                // Amount mode is on when the portfolio was imported from a specific-amount file.
                Parameter = new PortfolioOrderParameterViewModelEx(Portfolio.ImporType == PortfolioImportType.ImportFromSpecificAmtFile);

            }
            else if (portfolio.PortfolioType == PortfolioCommon.MultiStrategyAlgoID)
            {
                ExtendParameter = new PortfolioExtendOrderParameterViewModel(flag);
            }
        }

        /// <summary>
        /// Sums price × quantity × multiplier × copies per component into buy and sell totals. For
        /// example, last price 10, quantity 200, multiplier 1 and 3 copies give 6000. The division
        /// below turns that into 0.6, shown as 0.60. In amount mode, or with neither parameter
        /// object, both totals stay 0.
        /// </summary>
        public void DoCalculateBuySellReferenceAmountInfo()
        {
            double BuyAmount = 0;
            double SellAmount = 0;
            if (this.ExtendParameter != null)
            {
                if (Portfolio != null && Portfolio.Componets != null && Portfolio.Componets.Count > 0)
                {
                    double NumCopies = 0;
                    // A copy count that does not parse as a double leaves 0, which zeroes every
                    // term.
                    if (this.ExtendParameter.NumCopies.IsDouble())
                    {
                        NumCopies = double.Parse(this.ExtendParameter.NumCopies);
                    }
                    foreach (PortfolioExtendComponetViewModel m in Portfolio.Componets)
                    {
                        int Qty = 0;
                        // A quantity that does not parse as an int counts as 0 for that component.
                        if (m.Qty.IsInt())
                        {
                            Qty = int.Parse(m.Qty);
                        }
                        var IsConvertibleBond = false;
                        // The commodity lookup may return null. The component then counts as not a
                        // bond, and its last price is used.
                        var c = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(m.Symbol);
                        if (c != null)
                        {
                            IsConvertibleBond = c.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && c.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG;
                        }
                        // In the extended branch, each component's own trade side decides which
                        // total it joins. A price of 100 replaces the last price for commodities
                        // of that bond type and subtype.
                        if (WHelper.IsBuyTradeSide(m.TradeSide))
                        {
                            BuyAmount += (IsConvertibleBond ? 100 : WHelper.GetCommodityLastPrice(m.Symbol)) * Qty * CATSBizBase.GetCommodityMultiplier(c, m.AccountType) * NumCopies;
                        }
                        else
                        {
                            SellAmount += (IsConvertibleBond ? 100 : WHelper.GetCommodityLastPrice(m.Symbol)) * Qty * CATSBizBase.GetCommodityMultiplier(c, m.AccountType) * NumCopies;
                        }
                    }
                }
            }
            else if (Parameter != null && Parameter.IsSpecificAmt == false)
            {
                var NumCopies = (double)Parameter.NumCopies;
                foreach (PortfolioComponetViewModel m in Portfolio.Componets)
                {
                    int Qty = 0;
                    // When placing an order, the component's AvailableNumbers is the quantity;
                    // otherwise its parsed Qty is used.
                    if (Parameter.IsPlaceOrder)
                    {
                        Qty = m.AvailableNumbers;
                    }
                    else if (m.Qty.IsInt())
                    {
                        Qty = int.Parse(m.Qty);
                    }
                    var IsConvertibleBond = false;
                    {
                        var c = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(m.Symbol);
                        if (c != null)
                        {
                            IsConvertibleBond = c.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && c.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG;
                        }
                    }
                    // In this branch every component is added to the total that matches the
                    // chosen trade side.
                    if (WHelper.IsBuyTradeSide(Parameter.TradeSide))
                    {
                        BuyAmount += (IsConvertibleBond ? 100 : WHelper.GetCommodityLastPrice(m.Symbol)) * Qty * GetCommodityMultiplier(m.Symbol) * NumCopies;
                    }
                    else
                    {
                        SellAmount += (IsConvertibleBond ? 100 : WHelper.GetCommodityLastPrice(m.Symbol)) * Qty * GetCommodityMultiplier(m.Symbol) * NumCopies;
                    }
                }
            }
            // Both totals are divided by 10000 before display and formatted with "n2", two
            // decimals.
            BuyAmount /= 10000.0;
            SellAmount /= 10000.0;
            CurrentOrderReferenceTatoalBuyAmount = new UIPrice(BuyAmount, BuyAmount, "n2");
            CurrentOrderReferenceTatoalSellAmount = new UIPrice(SellAmount, SellAmount, "n2");
        }

        /// <summary>
        /// Account type for the multiplier: Portfolio's selected account when placing an order,
        /// otherwise this order's parameter account, and an empty string when that account is null.
        /// </summary>
        private double GetCommodityMultiplier(string symbol)
        {
            if (Parameter.IsPlaceOrder)
            {
                return CATSBizBase.GetCommodityMultiplier(symbol, Portfolio.SelectedAccount == null ? "" : Portfolio.SelectedAccount.AcctType);
            }
            return CATSBizBase.GetCommodityMultiplier(symbol, Parameter.SelectedAccount == null ? "" : Parameter.SelectedAccount.AcctType);
        }
        /// <summary>
        /// Clears both totals first so the view shows nothing while the components refresh. It then
        /// recomputes in the callback passed to RefreshPortfolioComponents.
        /// </summary>
        public void ReCalculateBuySellReferenceAmountInfo()
        {
            CurrentOrderReferenceTatoalBuyAmount = null;
            CurrentOrderReferenceTatoalSellAmount = null;
            CATSAdapter.CATSPortfolioListAdapter.RefreshPortfolioComponents(this.Portfolio, () =>
            {
                DoCalculateBuySellReferenceAmountInfo();
            });
        }
    }

}
