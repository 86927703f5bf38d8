/*
 * Holds the view-model side of a margin agreement application screen: query parameters, a bindable
 * request, and a screen model that wires that request to the current credit account, market data
 * and a rate query. AgreeMarginApplyViewModelEx listens to its Request's property changes. A
 * symbol change swaps the quote and order-book subscriptions, refreshes tick and lot size, and
 * asks for contract rates. The apply command validates the request through CheckValide, asks the
 * user to confirm, submits the request and raises ApplySuccessEvent. Rate lookups are
 * asynchronous, so a version counter lets only the newest reply update the request and the busy
 * flag.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// Bindable filter values for querying existing applications; each setter raises
    /// PropertyChanged only when the value really changes.
    /// </summary>
    public class AgreeMarginApplyQueryParamViewModel : BaseViewModel
    {
        private string acctType;
        public string AcctType
        {
            get { return acctType; }
            set
            {
                if (acctType != value)
                {
                    acctType = value;
                    this.OnPropertyChanged("AcctType");
                }
            }
        }

        private string acct;
        public string Acct
        {
            get { return acct; }
            set
            {
                if (acct != value)
                {
                    acct = value;
                    this.OnPropertyChanged("Acct");
                }
            }
        }

        private string creditType;
        public string CreditType
        {
            get { return creditType; }
            set
            {
                if (creditType != value)
                {
                    creditType = value;
                    this.OnPropertyChanged("CreditType");
                }
            }
        }

        private string symbol;
        public string Symbol
        {
            get { return symbol; }
            set
            {
                if (symbol != value)
                {
                    symbol = value;
                    this.OnPropertyChanged("Symbol");
                }
            }
        }

        /// <summary>
        /// Unlike AgreeMarginApplyRequest.CompactTerm, the term here is an int, so text input must
        /// be converted before it reaches this property.
        /// </summary>
        private int compactTerm;
        public int CompactTerm
        {
            get { return compactTerm; }
            set
            {
                if (compactTerm != value)
                {
                    compactTerm = value;
                    this.OnPropertyChanged("CompactTerm");
                }
            }
        }

        private string status;
        public string Status
        {
            get { return status; }
            set
            {
                if (status != value)
                {
                    status = value;
                    this.OnPropertyChanged("Status");
                }
            }
        }

        public AgreeMarginApplyQueryParamViewModel() : base()
        {
        }
    }

    /// <summary>
    /// The editable request sent by the apply command; subclasses fix CreditType through the
    /// protected constructor, and the rate fields are filled in by
    /// AgreeMarginApplyViewModelEx.UpdateRatios.
    /// </summary>
    public class AgreeMarginApplyRequest : BindableBase
    {

        private string acctType;
        public string AcctType
        {
            get { return acctType; }
            set
            {
                if (acctType != value)
                {
                    acctType = value;
                    this.OnPropertyChanged("AcctType");
                }
            }
        }

        private string acct;
        public string Acct
        {
            get { return acct; }
            set
            {
                if (acct != value)
                {
                    acct = value;
                    this.OnPropertyChanged("Acct");
                }
            }
        }

        private string creditType;
        public string CreditType
        {
            get { return creditType; }
            set
            {
                if (creditType != value)
                {
                    creditType = value;
                    this.OnPropertyChanged("CreditType");
                }
            }
        }

        private string symbol;
        public string Symbol
        {
            get { return symbol; }
            set
            {
                if (symbol != value)
                {
                    symbol = value;
                    this.OnPropertyChanged("Symbol");
                }
            }
        }

        private double entrustAmount;
        public double EntrustAmount
        {
            get { return entrustAmount; }
            set
            {
                if (entrustAmount != value)
                {
                    entrustAmount = value;
                    this.OnPropertyChanged("EntrustAmount");
                }
            }
        }

        /// <summary>
        /// Starts at "0", the first entry of AgreeMarginApplyViewModel.TTypeList, so a new request
        /// passes the TType check in CheckValide without user input.
        /// </summary>
        private string _TType = "0";
        public string TType
        {
            get { return _TType; }
            set
            {
                if (_TType != value)
                {
                    _TType = value;
                    this.OnPropertyChanged("TType");
                }
            }
        }

        private string compactTerm;
        public string CompactTerm
        {
            get { return compactTerm; }
            set
            {
                if (compactTerm != value)
                {
                    compactTerm = value;
                    this.OnPropertyChanged("CompactTerm");
                }
            }
        }

        #region 费率

        /// <summary>
        /// NaN means no rate is known yet; rates fall back to NaN whenever a query fails, the term
        /// is not a positive integer, or the account or symbol is missing.
        /// </summary>
        private double fareRatio = Double.NaN;
        public double FareRatio
        {
            get { return fareRatio; }
            set
            {
                if (fareRatio != value)
                {
                    fareRatio = value;
                    this.OnPropertyChanged("FareRatio");
                }
            }
        }

        private double subFareRatio = Double.NaN;
        public double SubFareRatio
        {
            get { return subFareRatio; }
            set
            {
                if (subFareRatio != value)
                {
                    subFareRatio = value;
                    this.OnPropertyChanged("SubFareRatio");
                }
            }
        }

        private double fineRatio = Double.NaN;
        public double FineRatio
        {
            get { return fineRatio; }
            set
            {
                if (fineRatio != value)
                {
                    fineRatio = value;
                    this.OnPropertyChanged("FineRatio");
                }
            }
        }
        #endregion

        /// <summary>
        /// Protected, so a request can only be created through a subclass that supplies its
        /// CreditType.
        /// </summary>
        protected AgreeMarginApplyRequest(string creditType)
        {
            this.CreditType = creditType;
        }

        /// <summary>
        /// Raised by SetAccount only, and only after both Acct and AcctType hold their new values.
        /// </summary>
        public event EventHandler AccountChanged;

        /// <summary>
        /// Compares both values before writing, so re-sending the same account and type raises
        /// nothing; if either differs, both are set (each raising its own PropertyChanged) and
        /// AccountChanged fires once.
        /// </summary>
        public void SetAccount(string acctType, string account)
        {
            if (this.Acct != account ||
                this.AcctType != acctType)
            {
                this.Acct = account;
                this.AcctType = acctType;
                this.AccountChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns the code of the first failed check in fixed order, or 0 when all pass; with an
        /// account set but an empty Symbol and an amount of 0, the result is 2 and the amount is
        /// never checked.
        /// </summary>
        public int CheckValide()
        {
            if (string.IsNullOrEmpty(AcctType) || string.IsNullOrEmpty(Acct))
            {
                return 1;
            }

            if (string.IsNullOrEmpty(Symbol))
            {
                return 2;
            }

            if (string.IsNullOrEmpty(CreditType))
            {
                return 3;
            }

            if (string.IsNullOrEmpty(TType))
            {
                return 4;
            }

            // The NaN test is needed because NaN <= 0 is false, so an amount left at NaN after
            // Reset would otherwise count as valid.
            if (Double.IsNaN(EntrustAmount) || EntrustAmount <= 0)
            {
                return 5;
            }

            // CompactTerm must be non-empty text that IsInt accepts, and it must not convert to a
            // negative number; the -1 passed to ToInt also ends up in the negative branch.
            if (string.IsNullOrEmpty(CompactTerm) || !CompactTerm.IsInt() || CompactTerm.ToInt(-1) < 0)
            {
                return 6;
            }
            return 0;
        }

        /// <summary>
        /// Maps each nonzero CheckValide code to a resource key; the keys are resolved only when
        /// GetInvalidMsg is called, so the text follows the current resources.
        /// </summary>
        private static Dictionary<int, string> _InvalidMsgUIKeyDic = new Dictionary<int, string>()
        {
            { 1, "Res_AccountNumberCannotBeEmpty" },
            { 2, "Res_StockCodeCannotBeEmpty" },
            { 3, "Res_BusinessTypeCannotBeEmpty" },
            { 4, "Res_ContractModeCannotBeEmpty" },
            { 5, "Res_TheAgreedQuantityMustBeGreaterThan0" },
            { 6, "Res_PleaseEnterTheCorrectContractPeriodDays" }
        };
        /// <summary>
        /// Returns the localized text for a CheckValide code, or an empty string for 0 or any code
        /// not in the map.
        /// </summary>
        public string GetInvalidMsg(int code)
        {
            if (_InvalidMsgUIKeyDic.ContainsKey(code))
                return _InvalidMsgUIKeyDic[code].GetResource();
            return string.Empty;
        }
    }
    /// <summary>
    /// Request with CreditType fixed to "1"; this is the type AgreeMarginApplyViewModel creates by
    /// default.
    /// </summary>
    public class AgreeMarginApplyRQRequest : AgreeMarginApplyRequest
    {
        public AgreeMarginApplyRQRequest():base("1")
        { }

    }
    /// <summary>
    /// Request with CreditType fixed to "0".
    /// </summary>
    public class AgreeMarginApplyRZRequest : AgreeMarginApplyRequest
    {
        public AgreeMarginApplyRZRequest():base("0")
        { }
    }
    
    /// <summary>
    /// Adds nothing to ItemsSelectionManager and only passes the collection view and sync lock
    /// object through to its constructor.
    /// </summary>
    public class AgreeMarginApplySelectedManager : ItemsSelectionManager
    {
        public AgreeMarginApplySelectedManager(CollectionView collectionView, Object syncLock) :
            base(collectionView, syncLock)
        { }
    }

    /// <summary>
    /// Base screen model that owns a single request; the Request setter is private, so the instance
    /// created here stays the same for the model's whole life.
    /// </summary>
    public class AgreeMarginApplyViewModel : BaseViewModel, ISelectableItem
    {
        /// <summary>
        /// The five contract terms offered to the user, in ascending order of their names.
        /// </summary>
        public IList<AgreeDateType> AgreeDateTypeList { get; private set; } = new List<AgreeDateType>
        { 
            AgreeDateType.Term3,
            AgreeDateType.Term7,
            AgreeDateType.Term14,
            AgreeDateType.Term28,
            AgreeDateType.Term182
        };

        /// <summary>
        /// The choices offered for Request.TType; "0" matches the request's default.
        /// </summary>
        public IList<string> TTypeList { get; private set; } = new List<string>
        { 
            "0",
            "1",
            "2"
        };

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        private bool isCurrentEditable = true;
        public bool IsCurrentEditable
        {
            get { return isCurrentEditable; }
            set
            {
                if (isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    this.OnPropertyChanged("IsCurrentEditable");
                }
            }
        }

        /// <summary>
        /// Defaults to a request with CreditType "1"; the Ex subclass subscribes to this same
        /// instance in its constructor.
        /// </summary>
        public AgreeMarginApplyRequest Request { get; private set; } = new AgreeMarginApplyRQRequest();

        private string _Desc = string.Empty;
        public string Desc 
        {
            get
            {
                return _Desc;
            }
            set
            {
                if (_Desc != value)
                {
                    _Desc = value;
                    this.OnPropertyChanged("Desc");
                }
            }
        }
        /// <summary>
        /// Points the default collection views of both lists at the request's current values, so
        /// selectors bound to these views start on the matching item when one is found.
        /// </summary>
        public AgreeMarginApplyViewModel():base()
        {
            System.Windows.Data.CollectionViewSource.GetDefaultView(this.AgreeDateTypeList).MoveCurrentTo(this.Request.CompactTerm);
            System.Windows.Data.CollectionViewSource.GetDefaultView(this.TTypeList).MoveCurrentTo(this.Request.TType);
           
        }

    }
    /// <summary>
    /// Adds account tracking, market data, rate queries and the apply and reset commands on top of
    /// the base model.
    /// </summary>
    public class AgreeMarginApplyViewModelEx : AgreeMarginApplyViewModel
    {
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get
            {
                return _AccountComprehensiveInfo;
            }
            private set
            {
                if (this._AccountComprehensiveInfo != value)
                {
                    this._AccountComprehensiveInfo = value;
                    this.OnPropertyChanged("AccountComprehensiveInfo");
                }
            }
        }

        /// <summary>
        /// Falls back to 100 when the symbol is empty or GetCommodity finds nothing.
        /// </summary>
        private double _CurrentSymbolLotSize = 100;
        /// <summary>
        /// 当前证券的交易手数
        /// </summary>
        public double CurrentSymbolLotSize
        {
            get
            {
                return _CurrentSymbolLotSize;
            }
            set
            {
                if(_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }

        /// <summary>
        /// Falls back to 0.01 in the same cases as the lot size.
        /// </summary>
        private double currentSymbolTickSize = 0.01;
        public double CurrentSymbolTickSize
        {
            get
            {
                return currentSymbolTickSize;
            }
            set
            {
                if (currentSymbolTickSize != value)
                {
                    currentSymbolTickSize = value;
                    OnPropertyChanged("CurrentSymbolTickSize");
                }
            }
        }

        private string typeDesc;
        public string TypeDesc
        {
            get
            {
                return typeDesc;
            }
            set
            {
                if (typeDesc != value)
                {
                    typeDesc = value;
                    OnPropertyChanged("TypeDesc");
                }
            }
        }

        /// <summary>
        /// Starts as NaN, and Reset sets it back to NaN; no other code shown here assigns it.
        /// </summary>
        private double enableEntrustAmount = Double.NaN;
        public double EnableEntrustAmount
        {
            get
            {
                return this.enableEntrustAmount;
            }
            set
            {
                if (this.enableEntrustAmount != value)
                {
                    this.enableEntrustAmount = value;
                    this.OnPropertyChanged("EnableEntrustAmount");
                }
            }
        }

        private bool _IsShowFiveBidAskItems = true;
        public bool IsShowFiveBidAskItems
        {
            get
            {
                return _IsShowFiveBidAskItems;
            }
            set
            {
                if (_IsShowFiveBidAskItems != value)
                {
                    _IsShowFiveBidAskItems = value;
                    OnPropertyChanged("IsShowFiveBidAskItems");
                }
            }
        }

        /// <summary>
        /// Switched to true on the first symbol change and never set back to false here.
        /// </summary>
        private bool isShowBidAskPK;
        public bool IsShowBidAskPK
        {
            get
            {
                return isShowBidAskPK;
            }
            set
            {
                if (isShowBidAskPK != value)
                {
                    isShowBidAskPK = value;
                    OnPropertyChanged("IsShowBidAskPK");
                }
            }
        }

        /// <summary>
        /// Holds the current quote subscription; it is released before a new one is taken so that
        /// only one symbol stays subscribed.
        /// </summary>
        private CommonMDViewModel mdViewModel;

        public CommonMDViewModel MDViewModel
        {
            get
            {
                return mdViewModel;
            }
            set
            {
                if (mdViewModel != value)
                {
                    mdViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }

        private BidAskBookViewModel bbViewModel;

        public BidAskBookViewModel BBViewModel
        {
            get
            {
                return bbViewModel;
            }
            set
            {
                if (bbViewModel != value)
                {
                    bbViewModel = value;
                    OnPropertyChanged("BBViewModel");
                }
            }
        }

        /// <summary>
        /// The handler is attached before the account info is created, so no Symbol, TType or
        /// CompactTerm change made later is missed. The final OnAccountChanged call copies the
        /// account selected at start-up, or empty strings if there is none, into the request.
        /// </summary>
        public AgreeMarginApplyViewModelEx()
            : base()
        {
            this.Request.PropertyChanged += Request_PropertyChanged;
            this.AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            this.AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            this.OnAccountChanged();
        }

        /// <summary>
        /// Reacts only to Symbol, TType and CompactTerm. Acct and AcctType changes from SetAccount
        /// pass through without starting a rate query.
        /// </summary>
        private void Request_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Symbol")
            {
                if (MDViewModel != null)
                {
                    // The old subscription is released before the new one is taken, and this also
                    // happens when the new symbol is empty, for example after Reset.
                    CATSAdapter.CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
                }
                MDViewModel = CATSAdapter.CATSCommonMDAdapter.SubCommonMD(this.Request.Symbol);

                if(BBViewModel != null)
                {
                    CATSAdapter.CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);
                }
                BBViewModel = CATSAdapter.CATSCommonMDAdapter.SubBidAsk(this.Request.Symbol);
                IsShowBidAskPK = true;

                // The commodity lookup is skipped for an empty symbol, so the defaults below
                // apply.
                Commodity commodity = !string.IsNullOrEmpty(this.Request.Symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.Request.Symbol) : null;
                if (commodity != null)
                {
                    CurrentSymbolTickSize = commodity.m_dblTickSize;
                    CurrentSymbolLotSize = commodity.m_dblLotSize;
                }
                else
                {
                    CurrentSymbolTickSize = 0.01;
                    CurrentSymbolLotSize = 100;
                }

                // Rates are queried only once account type, account and symbol are all set;
                // otherwise they are cleared so stale rates for an earlier symbol are not shown.
                if (!string.IsNullOrEmpty(this.Request.AcctType) && !string.IsNullOrEmpty(this.Request.Acct)
                    && !string.IsNullOrEmpty(this.Request.Symbol))
                {
                    UpdateRatios();
                }
                else
                {
                    this.Request.SubFareRatio = Double.NaN;
                    this.Request.FareRatio = Double.NaN;
                    this.Request.FineRatio = Double.NaN;
                }

                return;
            }

            // These changes query at once without the account check above; UpdateRatios itself
            // only checks the term.
            if(e.PropertyName == "TType" || e.PropertyName == "CompactTerm")
                UpdateRatios();
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            this.OnAccountChanged();
        }

        /// <summary>
        /// Pushes the account info's current account into the request; SetAccount ignores repeats,
        /// so calling this again for the same account has no effect.
        /// </summary>
        private void OnAccountChanged()
        {
            if (this.AccountComprehensiveInfo.CurrentAccount != null)
            {
                this.Request.SetAccount(this.AccountComprehensiveInfo.CurrentAccount.AcctType, this.AccountComprehensiveInfo.CurrentAccount.Account);
            }
            else
            {
                this.Request.SetAccount(string.Empty, string.Empty);
            }
            
        }

        /// <summary>
        /// True while a rate query is in flight; IsCanApply returns false during that time, so an
        /// application is never submitted with rates that are still loading.
        /// </summary>
        private bool _IsUpdatingRatios;
        public bool IsUpdatingRatios
        {
            get
            {
                return _IsUpdatingRatios;
            }
            set
            {
                if (_IsUpdatingRatios != value)
                {
                    _IsUpdatingRatios = value;
                    OnPropertyChanged(nameof(IsUpdatingRatios));
                    // Posting InvalidateRequerySuggested makes WPF ask AgreeApplyCommand's
                    // can-execute again, so the button state follows this flag even when it
                    // changes after an await.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
            }
        }

        /// <summary>
        /// Grows by one on every UpdateRatios call; a reply is applied only if no newer call has
        /// started, e.g. calls numbered 1 and 2, with reply 1 arriving last, leave reply 1 ignored.
        /// </summary>
        private int _RatiosQueryVersion;

        /// <summary>
        /// Runs on the UI thread until the await. Because it is async void, callers cannot wait for
        /// it; the request fields and IsUpdatingRatios show its progress.
        /// </summary>
        private async void UpdateRatios()
        {
            // The version is taken before the term check, so an invalid term also outdates any
            // query still running and its later reply is dropped.
            int version = ++_RatiosQueryVersion;
            // A term that is not an integer, or is 0 or less, gives no query: the rates become NaN
            // and the busy flag is cleared at once.
            if (!this.Request.CompactTerm.IsInt() || this.Request.CompactTerm.ToInt() <= 0)
            {
                this.Request.SubFareRatio = Double.NaN;
                this.Request.FareRatio = Double.NaN;
                this.Request.FineRatio = Double.NaN;
                IsUpdatingRatios = false;
                return;
            }
            // Set before the await so the apply command is disabled while the server is asked.
            IsUpdatingRatios = true;
            var ret = await FinancingSecuritiesRequestManage.LoanSharesRatioQueryNew(this.Request.AcctType,
                                                                             this.Request.Acct,
                                                                             this.Request.Symbol,
                                                                             this.Request.CreditType,
                                                                             this.Request.TType,
                                                                             this.Request.CompactTerm.ToInt());
            // The reply is handled on the dispatcher because it updates bound properties and may
            // show a message box.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only the most recent query may update the rates or the busy flag.
                if (version != _RatiosQueryVersion)
                    return;
                IsUpdatingRatios = false;
                // A zero return code means success; any other code clears all three rates and
                // shows the code with the server's error text.
                if(ret.nRetCode == 0)
                {
                    this.Request.SubFareRatio = ret.retVal.subFareRatio;
                    this.Request.FareRatio = ret.retVal.fareRatio;
                    this.Request.FineRatio = ret.retVal.fineRatio;
                }
                else
                {
                    this.Request.SubFareRatio = Double.NaN;
                    this.Request.FareRatio = Double.NaN;
                    this.Request.FineRatio = Double.NaN;

                    MessageBoxUtils.WPFMessageBox.Show($"{"Res_QueryContractRateError".GetResource(WordsType.Error)}[{ret.nRetCode}]{ret.sErrorMsg}", "Res_Remind".GetResource(), true);
                }
                return;
            }));
        }

        /// <summary>
        /// Cleared when the apply command runs and set back to true on the UI thread about 2000 ms
        /// later.
        /// </summary>
        private bool _IsCanExecute = true;
        public bool IsCanExecute
        {
            get { return _IsCanExecute; }
            set
            {
                if (_IsCanExecute != value)
                {
                    _IsCanExecute = value;
                    this.OnPropertyChanged("IsCanExecute");
                }
            }
        }

        private ICommand resetCommand;
        public ICommand ResetCommand
        {
            get
            {
                if (resetCommand == null)
                {
                    // The command is created on first access and then reused, so every binding
                    // gets the same instance.
                    resetCommand = new RelayCommand(param => this.Reset());
                }
                return resetCommand;
            }
        }

        /// <summary>
        /// Setting Symbol to empty goes through Request_PropertyChanged: the old subscriptions are
        /// replaced, tick and lot sizes go back to their defaults, and the rates are cleared. The
        /// explicit NaN assignments then leave the rates cleared whatever that handler did.
        /// Account, TType and CompactTerm are kept.
        /// </summary>
        private void Reset()
        {
            this.Request.Symbol = string.Empty;
            this.Request.SubFareRatio = Double.NaN;
            this.Request.FareRatio = Double.NaN;
            this.Request.FineRatio = Double.NaN;
            this.Request.EntrustAmount = Double.NaN;
            this.EnableEntrustAmount = Double.NaN;
        }

        /// <summary>
        /// Raised only after a successful submission, and only when the user closes the success box
        /// with OK.
        /// </summary>
        public event EventHandler ApplySuccessEvent;

        private ICommand agreeApplyCommand;
        public ICommand AgreeApplyCommand
        {
            get
            {
                if (agreeApplyCommand == null)
                {
                    // Runs when IsCanApply allows it. It starts the two-second IsCanExecute
                    // window, checks the amount again, asks the user to confirm, then submits the
                    // request and reports the result.
                    agreeApplyCommand = new RelayCommand(async param =>
                    {
                        this.IsCanExecute = false;
                        // The delay task is discarded on purpose; its continuation comes back to
                        // the UI thread through Dispatcher.Invoke before touching the bound
                        // property.
                        _ = System.Threading.Tasks.Task.Delay(2000).ContinueWith(t =>
                         {
                             Application.Current.Dispatcher.Invoke(() =>
                            {

                                this.IsCanExecute = true;
                            });
                         });

                        // CheckValide already rejects these amounts through the can-execute check;
                        // this repeat guards a direct Execute call and shows its own message.
                        if (Double.IsNaN(this.Request.EntrustAmount) || this.Request.EntrustAmount <= 0)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("Res_DesignatedQuantityShouldBeGreaterThan0".GetResource(), "Res_Remind".GetResource(), true);
                            return;
                        }

                        // Adds the localized day suffix to the term text, e.g. "7" followed by the
                        // resource for days.
                        string contractDurationStr = this.Request.CompactTerm.ToString() + "Res_Days_TianQi".GetResource();

                        // The three rates use the "p2" format, a percentage with two decimals, so
                        // a ratio of 0.0865 is shown as 8.65 with the culture's percent sign.
                        var msg = $"\n{"Res_StockCode_ZhengQuanDaiMa".GetResource(WordsType.Memo)}{this.Request.Symbol}" +
                            $"\n{"Res_StockName_ZhengQuanMingChen".GetResource(WordsType.Memo)}{this.Request.Symbol.GetCommodityName()}" +
                            $"\n{"Res_ContractPeriod".GetResource(WordsType.Memo)}{contractDurationStr}" +
                            $"\n{"Res_NumberOfAppointments".GetResource(WordsType.Memo)}{this.Request.EntrustAmount}" +
                            $"\n{"Res_ContractRate".GetResource(WordsType.Memo)}{this.Request.FareRatio.ToString("p2")}" +
                            $"\n{"Res_EarlyReturnRate".GetResource(WordsType.Memo)}{this.Request.SubFareRatio.ToString("p2")}" +
                            $"\n{"Res_PenaltyRate".GetResource(WordsType.Memo)}{this.Request.FineRatio.ToString("p2")}" +
                            $"\n\r{"Res_AreYouSureTheAboveAgreedSecuritiesLending".GetResource(WordsType.Remind)}\n";
                        // Nothing is sent unless the user answers Yes; No returns without any
                        // further message.
                        if (System.Windows.MessageBoxResult.Yes == MessageBoxUtils.WPFMessageBox.Show(msg,
                            "Res_Remind".GetResource(), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning, true))
                        {
                            var ret = await FinancingSecuritiesRequestManage.AgreeMarginApply2(this.Request);
                            // The reply is handled on the dispatcher because the message boxes and
                            // the event handlers run on the UI thread.
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (ret.nRetCode == 0)
                                {
                                    var msg = "Res_YourDelegationHasBeenSubmittedSuccessfullyWithContractNo".GetResource(WordsType.Memo) + ret.retVal;
                                    if (System.Windows.MessageBoxResult.OK == MessageBoxUtils.WPFMessageBox.Show(msg,
                                        "Res_Remind".GetResource(), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information, true))
                                    {
                                        // Listeners are only told of success after the user has
                                        // seen the contract number returned in ret.retVal.
                                        ApplySuccessEvent?.Invoke(this, new EventArgs());
                                    }
                                }
                                else
                                {
                                    MessageBoxUtils.WPFMessageBox.Show($"{"Res_FailureInSecuritiesLendingAgreement".GetResource(WordsType.Error)}[{ret.nRetCode}]{ret.sErrorMsg}", "Res_Remind".GetResource(), true);
                                }
                                return;
                            }));
                        }

                        return;
                    },
                        o =>
                        {
                            // Can-execute depends on request validity and the rate-query flag;
                            // IsCanExecute is not part of this check.
                            return IsCanApply();
                        });
                }
                return agreeApplyCommand;
            }
        }

        /// <summary>
        /// True only when CheckValide returns 0 and no rate query is running.
        /// </summary>
        private bool IsCanApply()
        {
            return Request.CheckValide() == 0 && !IsUpdatingRatios;
        }
    }
}
