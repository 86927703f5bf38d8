/*
 * Drives a WPF screen for applying to borrow securities under agreed terms on a credit account. It
 * queries a securities pool or a basket list, fills an application form from the selected row,
 * fetches fee rates, submits the application, and lists, cancels and reloads submitted orders.
 * Every remote call goes through CATSAwaitAdapter, and results land in ObservableCollections
 * wrapped by SyncNeedListCollecitonView instances. Selection changes pass through 100 ms
 * Task.Delay hops and DispatcherTimer debounces on the UI dispatcher. Choosing a pool row loads
 * its detail rows; choosing a detail row or a basket fills the form through SetApplyData; changing
 * the symbol, contract type or term triggers a debounced fee-rate query that replaces
 * ApplyRateModel. The current account drives everything: OnFirstLoad and the account-change
 * handler reset the form, load qualification flags, then reload orders and the pool, and busy
 * flags double as CanExecute gates for the commands.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// Holds form state, result collections and commands for one borrowing screen. The static lock
    /// objects below are shared by every instance of this class, while timers, busy flags and rate
    /// models belong to each instance.
    /// </summary>
    public class AgreeMarginGeneralSourceApplyViewModel : BaseViewModel
    {
        /// <summary>
        /// Wraps CollctionEntrustView, set up in the constructor. CancelEntrustOrderCommand reads
        /// its selected rows, and its SelectedCount is that command's CanExecute.
        /// </summary>
        public ItemsSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// Created in the constructor with _MyPortfolioID. RequestNC0002Data reads its
        /// MyStockHQList so that, under the optional-shares filter, only pool rows whose code
        /// appears in this portfolio are kept.
        /// </summary>
        public PortfolioHQListViewModel _PortfolioHQListViewModel;

        /// <summary>
        /// Portfolio identifier handed to PortfolioHQListViewModel in the constructor. The field is
        /// static and writable, so a new value affects only instances created after the change.
        /// </summary>
        public static string _MyPortfolioID = "约券自选股";

        #region 券池查询

        /// <summary>
        /// 约券数据查询筛选-推荐个股
        /// </summary>
        public static string _OrderCouponsText => "Res_Coupons";

        /// <summary>
        /// The four filter texts are compared by value against CheckedOrderText. The coupon text is
        /// a fixed key, the recommended text comes from a generated resource property, and the
        /// customer and basket texts are looked up from resources each time they are read, so the
        /// bound filter buttons must supply exactly these strings.
        /// </summary>
        public static string _OrderRecommendText => WCATSWPF.Ui.Res_Recommendedstock;

        public static string _OrderCustomerText => ResourcesHelper.GetResource<string>("Res_OptionalShares");

        public static string _OrderBasketText => ResourcesHelper.GetResource<string>("Res_Basket");

        /// <summary>
        /// Starts on the coupon filter without going through the setter, so no pool query runs
        /// until the filter changes or RefreshCommand executes.
        /// </summary>
        private string _CheckedOrderText = _OrderCouponsText;
        public string CheckedOrderText
        {
            get { return _CheckedOrderText; }
            // Null or empty values are ignored, so a cleared toggle binding cannot leave the
            // screen without a filter. Switching to the basket filter sets basket mode, empties
            // both securities lists and loads baskets. Any other filter empties the basket lists,
            // leaves basket mode and reloads the pool; RequestNC0002Data then applies the new
            // filter to the response.
            set
            {
                if (_CheckedOrderText != value)
                {
                    if (string.IsNullOrEmpty(value))
                        return;

                    _CheckedOrderText = value;

                    OnPropertyChanged("CheckedOrderText");

                    if (CheckedOrderText == _OrderBasketText)
                    {
                        IsCheckBasket = true;
                        ContractVoucherRspDataSource.Clear();
                        ContractVoucherItemRspDataSource.Clear();
                        QueryBasketInfo(AccountComprehensiveInfo?.CurrentAccount);
                        return;
                    }
                    else
                    {
                        BasketRspDataSource.Clear();
                        BasketDetailRspDataSource.Clear();
                        IsCheckBasket = false;
                    }
                    RequestNC0002Data();
                }
            }
        }

        private bool _IsRequestNC0002Querying = false;
        /// <summary>
        /// Set around both the pool query and the basket query. RefreshCommand's CanExecute is its
        /// negation, so refresh stays disabled while either query is in flight.
        /// </summary>
        public bool IsRequestNC0002Querying
        {
            get { return _IsRequestNC0002Querying; }
            set
            {
                if (_IsRequestNC0002Querying != value)
                {
                    _IsRequestNC0002Querying = value;
                    OnPropertyChanged("IsRequestNC0002Querying");
                }
            }
        }

        //used to request all nc_0002 data
        private static readonly object RequestNC0002DataLock = new object();

        /// <summary>
        /// Guards only the check-and-set of _IsRequestNC0201Querying, so two fee-rate queries
        /// cannot start at the same time, even from different instances.
        /// </summary>
        private static readonly object RequestNC0201DataLock = new object();

        /// <summary>
        /// Held while the order list is refilled in RefreshEntrustData.
        /// </summary>
        private static readonly object RefreshEntrustLock = new object();

        /// <summary>
        /// Held while the detail list is rebuilt in RequestNC0002ItemData.
        /// </summary>
        private static readonly object RequestNC0002ItemLock = new object();

        /// <summary>
        /// Held while the all-items list is rebuilt and exported in RequestDetailNc0002Data.
        /// </summary>
        private static readonly object AsyncDetailNc0002Lock = new object();

        /// <summary>
        /// True from entry into RequestNC0201DataAsync until its finally block.
        /// DebounceRequestNC0201Data schedules nothing while it is set, and
        /// WaitForNC0201QueryComplete uses it to decide whether to wait.
        /// </summary>
        private bool _IsRequestNC0201Querying = false;
        /// <summary>
        /// Replaced on every debounce call, so only the last change within 300 ms fires a fee-rate
        /// query.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _NC0201DebounceTimer;
        /// <summary>
        /// Created by WaitForNC0201QueryComplete while a query runs. The query's finally block
        /// takes it, clears the field, and completes it so the waiter resumes.
        /// </summary>
        private TaskCompletionSource<bool> _NC0201TaskCompletionSource;

        private SyncNeedListCollecitonView collectionAllItemView;
        /// <summary>
        /// Bound view over ContractVoucherAllItemRspDataSource. The constructor builds all six
        /// views in this class; this one shares the static AllItemLock, and the others get fresh
        /// lock objects.
        /// </summary>
        public SyncNeedListCollecitonView CollctionAllItemView
        {
            get { return collectionAllItemView; }
            set
            {
                if (this.collectionAllItemView != value)
                {
                    this.collectionAllItemView = value;
                    OnPropertyChanged("CollctionAllItemView");
                }
            }
        }
        /// <summary>
        /// Static lock passed to SafeCreateView for the all-items view, so every instance shares
        /// it.
        /// </summary>
        private static readonly object AllItemLock = new object();

        private SyncNeedListCollecitonView collectionView;
        /// <summary>
        /// View over the pool rows in ContractVoucherRspDataSource.
        /// </summary>
        public SyncNeedListCollecitonView CollctionView
        {
            get { return collectionView; }
            set
            {
                if (this.collectionView != value)
                {
                    this.collectionView = value;
                    OnPropertyChanged("CollctionView");
                }
            }
        }

        private SyncNeedListCollecitonView collectionItemView;
        /// <summary>
        /// View over the per-term detail rows of the selected pool row.
        /// </summary>
        public SyncNeedListCollecitonView CollctionItemView
        {
            get { return collectionItemView; }
            set
            {
                if (this.collectionItemView != value)
                {
                    this.collectionItemView = value;
                    OnPropertyChanged("CollctionItemView");
                }
            }
        }

        private SyncNeedListCollecitonView basketcollectionView;
        /// <summary>
        /// View over the basket list.
        /// </summary>
        public SyncNeedListCollecitonView BasketCollctionView
        {
            get { return basketcollectionView; }
            set
            {
                if (this.basketcollectionView != value)
                {
                    this.basketcollectionView = value;
                    OnPropertyChanged("BasketCollctionView");
                }
            }
        }

        private SyncNeedListCollecitonView _CollctionBasketDetailView;
        /// <summary>
        /// View over the rows of the selected basket.
        /// </summary>
        public SyncNeedListCollecitonView CollctionBasketDetailView
        {
            get { return _CollctionBasketDetailView; }
            set
            {
                if (this._CollctionBasketDetailView != value)
                {
                    this._CollctionBasketDetailView = value;
                    OnPropertyChanged("CollctionBasketDetailView");
                }
            }
        }

        private SyncNeedListCollecitonView collectionEntrustView;
        /// <summary>
        /// View over submitted orders. SelectionManager is built on it.
        /// </summary>
        public SyncNeedListCollecitonView CollctionEntrustView
        {
            get { return collectionEntrustView; }
            set
            {
                if (this.collectionEntrustView != value)
                {
                    this.collectionEntrustView = value;
                    OnPropertyChanged("CollctionEntrustView");
                }
            }
        }

        //used to synchronize data
        private CollectionSynchronization ColSync { get; set; } = new CollectionSynchronization();

        /// <summary>
        /// 信用账户综合信息视图模型
        /// </summary>
        protected AccountCreditAssetViewModel _AccountCreditAsset;
        /// <summary>
        /// Set in OnFirstLoad and on account change to the credit asset entry that matches the
        /// current account, or to a new empty model when no account is selected. FirstOrDefault
        /// leaves it null when no entry matches.
        /// </summary>
        public AccountCreditAssetViewModel AccountCreditAsset
        {
            get { return _AccountCreditAsset; }
            set
            {
                if (_AccountCreditAsset != value)
                {
                    _AccountCreditAsset = value;
                    OnPropertyChanged("AccountCreditAsset");
                }
            }
        }

        /// <summary>
        /// 信用账户综合信息视图模型
        /// </summary>
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        /// <summary>
        /// Assigned once in the constructor to a CreditAccountComprehensiveInfoViewModel whose
        /// account view is filtered to credit accounts. Its CurrentAccount supplies the account
        /// type and number for every query in this class.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get { return _AccountComprehensiveInfo; }
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged("AccountComprehensiveInfo");
                }
            }
        }

        /// <summary>
        /// Built once from the filter helper with keys "0" and "1". QueryMarketType holds the
        /// selected key.
        /// </summary>
        public Dictionary<string, string> _MarketTypeList = EMarketType.FilterMarketTypeDic(true, new string[] { "0", "1" });
        public Dictionary<string, string> MarketTypeList
        {
            get { return _MarketTypeList; }
            set
            {
                if (_MarketTypeList != value)
                {
                    _MarketTypeList = value;
                    OnPropertyChanged("MarketTypeList");
                }
            }
        }

        /// <summary>
        /// Built from keys "0" and "5". The selected key goes to QueryBasketType, which reloads
        /// baskets after first load.
        /// </summary>
        private Dictionary<string, string> _BasketTypeList = EBasketType.FilterEBasketTypeDic(true, new string[] { "0", "5" });
        public Dictionary<string, string> BasketTypeList
        {
            get { return _BasketTypeList; }
            set
            {
                if (_BasketTypeList != value)
                {
                    _BasketTypeList = value;
                    OnPropertyChanged("BasketTypeList");
                }
            }
        }

        private string _QueryMarketType;
        /// <summary>
        /// Sent unchanged as the market filter of the pool query. Changing it does not query by
        /// itself; RefreshCommand must run.
        /// </summary>
        public string QueryMarketType
        {
            get { return _QueryMarketType; }
            set
            {
                if (_QueryMarketType != value)
                {
                    _QueryMarketType = value;
                    OnPropertyChanged("QueryMarketType");
                }
            }
        }

        private OrderViewModel _QueryOrder;
        /// <summary>
        /// Only its Symbol is read, as the security filter of the pool query.
        /// </summary>
        public OrderViewModel QueryOrder
        {
            get { return _QueryOrder; }
            private set
            {
                if (_QueryOrder != value)
                {
                    _QueryOrder = value;
                    OnPropertyChanged("QueryOrder");
                }
            }
        }

        private string _QueryBasketCode;
        /// <summary>
        /// When blank, QueryBasketInfo sends query flag "0"; when it holds a value, it sends "1"
        /// together with the code.
        /// </summary>
        public string QueryBasketCode
        {
            get { return _QueryBasketCode; }
            set
            {
                if (_QueryBasketCode != value)
                {
                    _QueryBasketCode = value;
                    OnPropertyChanged("QueryBasketCode");
                }
            }
        }

        /// <summary>
        /// The query list is built with true as first argument and the apply list with false, both
        /// limited to 110B and 111B. The constructor rebuilds both with the same arguments.
        /// </summary>
        private Dictionary<string, string> _QueryContractTypeList = EBusiCodeType.FilterContractTypeDic(true, new string[] { "110B", "111B" });
        public Dictionary<string, string> QueryContractTypeList
        {
            get { return _QueryContractTypeList; }
            set
            {
                if (_QueryContractTypeList != value)
                {
                    _QueryContractTypeList = value;
                    OnPropertyChanged("QueryContractTypeList");
                }
            }
        }

        private string _QueryContractType;
        /// <summary>
        /// Sent as the business-code filter of the pool query.
        /// </summary>
        public string QueryContractType
        {
            get { return _QueryContractType; }
            set
            {
                if (_QueryContractType != value)
                {
                    _QueryContractType = value;
                    OnPropertyChanged("QueryContractType");
                }
            }
        }

        /// <summary>
        /// Fare-way choices limited to key "3".
        /// </summary>
        private Dictionary<string, string> _QueryFareWayTypeList = EFareWayType.FilteEFareWayTypeDic(true, new string[] { "3" });
        public Dictionary<string, string> QueryFareWayTypeList
        {
            get { return _QueryFareWayTypeList; }
            set
            {
                if (_QueryFareWayTypeList != value)
                {
                    _QueryFareWayTypeList = value;
                    OnPropertyChanged("QueryFareWayTypeList");
                }
            }
        }

        /// <summary>
        /// Starts empty and is sent as-is as the fare-way filter of the pool query.
        /// </summary>
        private string _QueryFareWayType = string.Empty;
        public string QueryFareWayType
        {
            get { return _QueryFareWayType; }
            set
            {
                if (_QueryFareWayType != value)
                {
                    _QueryFareWayType = value;
                    OnPropertyChanged("QueryFareWayType");
                }
            }
        }

        private int _MinslDays = 0;
        /// <summary>
        /// Lower term bound sent with the pool and per-row detail queries; 0 is sent when unset.
        /// The export query always sends 0 for both bounds.
        /// </summary>
        public int MinslDays
        {
            get { return _MinslDays; }
            set
            {
                if (_MinslDays != value)
                {
                    _MinslDays = value;
                    OnPropertyChanged("MinslDays");
                }
            }
        }

        private int _MaxslDays = 0;
        /// <summary>
        /// Upper term bound, sent alongside MinslDays.
        /// </summary>
        public int MaxslDays
        {
            get { return _MaxslDays; }
            set
            {
                if (_MaxslDays != value)
                {
                    _MaxslDays = value;
                    OnPropertyChanged("MaxslDays");
                }
            }
        }        

        #endregion

        #region 约券申请操作
        /// <summary>
        /// Unlike most setters here, raises PropertyChanged on every assignment, even when the
        /// value is unchanged. SetApplyData fills it from the selected basket, and validation
        /// requires it in basket mode.
        /// </summary>
        private string _ApplyBasketCode = string.Empty;
        public string ApplyBasketCode
        {
            get { return _ApplyBasketCode; }
            set
            {
                _ApplyBasketCode = value;
                OnPropertyChanged("ApplyBasketCode");
            }
        }

        private OrderViewModel _applyorder;
        /// <summary>
        /// Its Symbol holds the security code with exchange suffix. Its SymbolChanged event is
        /// wired to ApplyOrderSymbolChanged in the constructor.
        /// </summary>
        public OrderViewModel ApplyOrder
        {
            get { return _applyorder; }
            private set
            {
                if (_applyorder != value)
                {
                    _applyorder = value;
                    OnPropertyChanged("ApplyOrder");
                }
            }
        }

        /// <summary>
        /// ResetApplyData takes the first key of this list as the default contract type, so the
        /// list must not be empty.
        /// </summary>
        private Dictionary<string, string> _ApplyContractTypeList = EBusiCodeType.FilterContractTypeDic(false, new string[] { "110B", "111B" });
        public Dictionary<string, string> ApplyContractTypeList
        {
            get { return _ApplyContractTypeList; }
            set
            {
                if (_ApplyContractTypeList != value)
                {
                    _ApplyContractTypeList = value;
                    OnPropertyChanged("ApplyContractTypeList");
                }
            }
        }

        /// <summary>
        /// 申报类型
        /// </summary>
        private string _ApplyContractType;
        /// <summary>
        /// After storing and notifying, schedules a fee-rate query only when an account is
        /// selected, the screen is in security mode, a symbol is entered and the new type is
        /// non-blank. In basket mode the rates come from the basket row instead.
        /// </summary>
        public string ApplyContractType
        {
            get { return _ApplyContractType; }
            set
            {
                if (_ApplyContractType != value)
                {
                    _ApplyContractType = value;
                    OnPropertyChanged("ApplyContractType");
                    if (this.AccountComprehensiveInfo == null || this.AccountComprehensiveInfo.CurrentAccount == null)
                        return;
                    if (IsCheckBasket || string.IsNullOrWhiteSpace(ApplyOrder.Symbol) || string.IsNullOrWhiteSpace(ApplyContractType))
                        return;
                    DebounceRequestNC0201Data();
                    return;
                }
            }
        }

        /// <summary>
        /// Starts at 2, the same value ResetApplyData restores.
        /// </summary>
        private int _ApplyTermDays = 2;
        public int ApplyTermDays
        {
            get { return _ApplyTermDays; }
            // Also copies the term into ForwordDays, so postpone days default to the borrowing
            // term and must be edited after the term if they should differ. It then schedules a
            // fee-rate query under the same conditions as ApplyContractType, because the debounce
            // tick sends the term as SL_DAYS.
            set 
            {
                if (_ApplyTermDays !=  value)
                {
                    _ApplyTermDays = value;
                    ForwordDays = ApplyTermDays;
                    OnPropertyChanged("ApplyTermDays");
                    if (this.AccountComprehensiveInfo == null || this.AccountComprehensiveInfo.CurrentAccount == null)
                        return;
                    if (IsCheckBasket || string.IsNullOrWhiteSpace(ApplyOrder.Symbol) || string.IsNullOrWhiteSpace(ApplyContractType))
                        return;
                    DebounceRequestNC0201Data();
                }
            }
        }

        private string _ApplyOrderQty;
        /// <summary>
        /// Kept as text. IsNc0003DataValid checks it, and RequestNC0003Data sends 0 when it is
        /// blank or not accepted as a non-zero integer.
        /// </summary>
        public string ApplyOrderQty
        {
            get { return _ApplyOrderQty; }
            set
            {
                if (_ApplyOrderQty != value)
                {
                    _ApplyOrderQty = value;
                    OnPropertyChanged("ApplyOrderQty");
                }
            }
        }

        public Dictionary<string, string> _ApplyDateTypeList = EDateType.FilterDateTypeDic(false, new string[] { "0", "1" });
        public Dictionary<string, string> ApplyDateTypeList
        {
            get { return _ApplyDateTypeList; }
            set
            {
                if (_ApplyDateTypeList != value)
                {
                    _ApplyDateTypeList = value;
                    OnPropertyChanged("ApplyDateTypeList");
                }
            }
        }

        private string _ApplyDateType;
        /// <summary>
        /// ResetApplyData sets it to "0". It is sent with the application and shown through
        /// EDateType.GetText in the confirmation.
        /// </summary>
        public string ApplyDateType
        {
            get { return _ApplyDateType; }
            set
            {
                if (_ApplyDateType != value)
                {
                    _ApplyDateType = value;
                    OnPropertyChanged("ApplyDateType");
                }
            }
        }

        private DateTime _ApplyDate = DateTime.Now;
        /// <summary>
        /// Formatted as yyyyMMdd both for the application and for the confirmation text.
        /// </summary>
        public DateTime ApplyDate
        {
            get { return _ApplyDate; }
            set
            {
                if (_ApplyDate != value)
                {
                    _ApplyDate = value;
                    OnPropertyChanged("ApplyDate");
                }
            }
        }
        /// <summary>
        /// Rates shown and edited on the form, all held as strings. RequestNC0201DataAsync replaces
        /// the whole instance with the object returned by _LastApplyRateModel.Clone, so code that
        /// needs the current rates must read the property again rather than keep an old reference.
        /// </summary>
        private RateViewModel _ApplyRateModel = new RateViewModel();
        public RateViewModel ApplyRateModel
        {
            get { return _ApplyRateModel; }
            set
            {
                if (_ApplyRateModel != value)
                {
                    _ApplyRateModel = value;
                    OnPropertyChanged("ApplyRateModel");
                }
            }
        }
        /// <summary>
        /// Baseline rates from the last fee-rate query or the selected basket. Switching
        /// ApplyRateType restores form rates from it, and validation uses its FeeRate as the lowest
        /// allowed bid rate.
        /// </summary>
        private RateViewModel _LastApplyRateModel { get; set; } = new RateViewModel();

        /// <summary>
        /// RequestNC0201DataAsync widens this list with key "3" when the security reports BID_FLAG
        /// "3", and ResetApplyData narrows it back to "0" and "1".
        /// </summary>
        public Dictionary<string, string> _ApplyRateTypeList = EFareWayAndBidType.FilteFareWayAndBidTypeDic(false, new string[] { "0", "1" });
        public Dictionary<string, string> ApplyRateTypeList
        {
            get { return _ApplyRateTypeList; }
            set
            {
                if (_ApplyRateTypeList != value)
                {
                    _ApplyRateTypeList = value;
                    OnPropertyChanged("ApplyRateTypeList");
                }
            }
        }

        private string _ApplyRateType;
        public string ApplyRateType
        {
            get { return _ApplyRateType; }
            // The switch runs before PropertyChanged is raised, so bindings see rates already
            // rewritten for the new type. Type "1" seeds bid and pre rate from the baseline fee
            // rate and attaches the handler that keeps PreRate equal to BidRate; for contract type
            // 110B it then asks UpdateBidPreRate for a pre rate. Type "0" restores the baseline
            // pre and fee rates. Type "3" puts the baseline DisRate into both fee and pre rate.
            // Any other key changes no rate.
            set
            {
                if (_ApplyRateType != value)
                {
                    _ApplyRateType = value;
                    switch (ApplyRateType)
                    {
                        case "1":
                            IsShowBidRate = true;
                            ApplyRateModel.BidRate = _LastApplyRateModel.FeeRate;
                            ApplyRateModel.PreRate = _LastApplyRateModel.FeeRate;
                            ApplyRateModel.BidRateChangedEvent += ApplyRateModel_BidRateChangedEvent;
                            if (ApplyContractType == "110B")
                            {
                                UpdateBidPreRate();
                            }
                            break;
                        case "0":
                            IsShowBidRate = false;
                            ApplyRateModel.PreRate = _LastApplyRateModel.PreRate;
                            ApplyRateModel.FeeRate = _LastApplyRateModel.FeeRate;
                            break;
                        // Example: with baseline FeeRate 8.00 and DisRate 6.00, choosing "3" shows
                        // 6.00 as both fee and pre rate; switching back to "0" restores 8.00 and
                        // the baseline pre rate.
                        case "3":
                            IsShowBidRate = false;
                            ApplyRateModel.FeeRate = _LastApplyRateModel.DisRate;
                            ApplyRateModel.PreRate = _LastApplyRateModel.DisRate;
                            break;
                    }

                    OnPropertyChanged("ApplyRateType");
                }
            }
        }

        private bool _IsShowBidRate = false;
        /// <summary>
        /// True only after ApplyRateType switched to "1"; types "0" and "3" set it false.
        /// </summary>
        public bool IsShowBidRate
        {
            get { return _IsShowBidRate; }
            set
            {
                if (_IsShowBidRate != value)
                {
                    _IsShowBidRate = value;
                    OnPropertyChanged("IsShowBidRate");
                }
            }
        }

        private int forworddays = 0;
        /// <summary>
        /// Postpone days sent with the application when auto-postpone is chosen. Overwritten
        /// whenever ApplyTermDays changes.
        /// </summary>
        public int ForwordDays
        {
            get { return forworddays; }
            set
            {
                if (forworddays != value)
                {
                    forworddays = value;
                    OnPropertyChanged("ForwordDays");
                }
            }
        }

        private bool isNc0003Querying = true;
        /// <summary>
        /// True while no submission is running. It is the CanExecute of AgreeApplyCommand, and
        /// RequestNC0003Data sets it false while it waits for the server, so the apply button is
        /// disabled during a submit.
        /// </summary>
        public bool IsNc0003Querying
        {
            get { return this.isNc0003Querying; }
            set
            {
                if (this.isNc0003Querying != value)
                {
                    this.isNc0003Querying = value;
                    OnPropertyChanged("IsNc0003Querying");
                }
            }
        }

        /// <summary>
        /// Keys 0 and 1 map to localized no and yes texts. ApplyAutoPostponeType holds the chosen
        /// key, and only 1 turns auto-postpone on in the submission.
        /// </summary>
        private Dictionary<int, string> _ListEAutoPostponeYesOrNoType = new Dictionary<int, string>()
        {
            {0,ResourcesHelper.GetResource<string>("Res_No")},
            {1,ResourcesHelper.GetResource<string>("Res_Yes")}
        };
        public Dictionary<int, string> ListEAutoPostponeYesOrNoType
        {
            get { return _ListEAutoPostponeYesOrNoType; }
            set
            {
                if (_ListEAutoPostponeYesOrNoType != value)
                {
                    _ListEAutoPostponeYesOrNoType = value;
                    OnPropertyChanged("ListEAutoPostponeYesOrNoType");
                }
            }
        }

        private int _ApplyAutoPostponeType = 0;
        /// <summary>
        /// Forced back to 0 whenever the qualification query reports no auto-extend right or fails.
        /// </summary>
        public int ApplyAutoPostponeType
        {
            get { return _ApplyAutoPostponeType; }
            set
            {
                if (_ApplyAutoPostponeType != value)
                {
                    _ApplyAutoPostponeType = value;
                    OnPropertyChanged("ApplyAutoPostponeType");
                }
            }
        }

        /// <summary>
        /// Postpone modes limited to keys "1" and "2".
        /// </summary>
        private Dictionary<string, string> _ListEAutoPostPoneMode = EAutoPostponeFlag.FilteAutoPostponeFlagDic(false, new string[] { "1", "2" });
        public Dictionary<string, string> ListEAutoPostPoneMode
        {
            get { return _ListEAutoPostPoneMode; }
            set
            {
                if (_ListEAutoPostPoneMode != value)
                {
                    _ListEAutoPostPoneMode = value;
                    OnPropertyChanged("ListEAutoPostPoneMode");
                }
            }
        }

        private string _ApplyAutoPostPoneMode;
        /// <summary>
        /// Sent as the postpone flag only when auto-postpone is permitted and chosen; otherwise an
        /// empty flag is sent.
        /// </summary>
        public string ApplyAutoPostPoneMode
        {
            get { return _ApplyAutoPostPoneMode; }
            set
            {
                if (_ApplyAutoPostPoneMode != value)
                {
                    _ApplyAutoPostPoneMode = value;
                    OnPropertyChanged("ApplyAutoPostPoneMode");
                }
            }
        }

        /// <summary>
        /// Set by OnFirstLoad. Until then, changes to QueryEntrustTradeType and QueryBasketType
        /// only store the value, so initial bindings do not fire queries before the screen has
        /// loaded.
        /// </summary>
        private bool _IsFirstLoad = false;

        /// <summary>
        /// Copied from the qualification query. Only "1" makes UpdateBidPreRate ask the server for
        /// a pre rate; any other value, including null from an empty result, makes it copy the bid
        /// rate.
        /// </summary>
        private string _BidPreRate0Qualification = "0";

        #endregion

        #region 约券请求返回数据源
        /// <summary>
        /// Pool rows shown in CollctionView. RequestNC0002Data rebuilds them under
        /// RequestNC0002DataLock.
        /// </summary>
        private ObservableCollection<ContractVoucherInputViewModel> _ContractVoucherRspDataSource = new ObservableCollection<ContractVoucherInputViewModel>();
        public ObservableCollection<ContractVoucherInputViewModel> ContractVoucherRspDataSource
        {
            get { return _ContractVoucherRspDataSource; }
            set
            {
                if (_ContractVoucherRspDataSource != value)
                {
                    _ContractVoucherRspDataSource = value;
                    OnPropertyChanged("ContractVoucherRspDataSource");
                }
            }
        }

        /// <summary>
        /// Per-term rows of the selected pool row, rebuilt by RequestNC0002ItemData and emptied
        /// whenever the pool reloads.
        /// </summary>
        private ObservableCollection<ContractVoucherInputViewModel> _ContractVoucherItemRspDataSource = new ObservableCollection<ContractVoucherInputViewModel>();
        public ObservableCollection<ContractVoucherInputViewModel> ContractVoucherItemRspDataSource
        {
            get { return _ContractVoucherItemRspDataSource; }
            set
            {
                if (_ContractVoucherItemRspDataSource != value)
                {
                    _ContractVoucherItemRspDataSource = value;
                    OnPropertyChanged("ContractVoucherItemRspDataSource");
                }
            }
        }

        /// <summary>
        /// Submitted orders, rebuilt by RefreshEntrustData.
        /// </summary>
        private ObservableCollection<AgreeMarginEntrustViewModel> _ContractVoucherEntrustRspDataSource = new ObservableCollection<AgreeMarginEntrustViewModel>();
        public ObservableCollection<AgreeMarginEntrustViewModel> ContractVoucherEntrustRspDataSource
        {
            get { return _ContractVoucherEntrustRspDataSource; }
            set
            {
                if (_ContractVoucherEntrustRspDataSource != value)
                {
                    _ContractVoucherEntrustRspDataSource = value;
                    OnPropertyChanged("ContractVoucherEntrustRspDataSource");
                }
            }
        }

        /// <summary>
        /// Every detail row for the account, filled only by the export path.
        /// </summary>
        private ObservableCollection<ContractVoucherInputViewModel> _ContractVoucherAllItemRspDataSource = new ObservableCollection<ContractVoucherInputViewModel>();
        public ObservableCollection<ContractVoucherInputViewModel> ContractVoucherAllItemRspDataSource
        {
            get { return _ContractVoucherAllItemRspDataSource; }
            set
            {
                if (_ContractVoucherAllItemRspDataSource != value)
                {
                    _ContractVoucherAllItemRspDataSource = value;
                    OnPropertyChanged("ContractVoucherAllItemRspDataSource");
                }
            }
        }

        /// <summary>
        /// Baskets returned by QueryBasketInfo.
        /// </summary>
        private ObservableCollection<QueryBasketViewModel> _BasketRspDataSource = new ObservableCollection<QueryBasketViewModel>();
        public ObservableCollection<QueryBasketViewModel> BasketRspDataSource
        {
            get { return _BasketRspDataSource; }
            set
            {
                if (_BasketRspDataSource != value)
                {
                    _BasketRspDataSource = value;
                    OnPropertyChanged("BasketRspDataSource");
                }
            }
        }

        private QueryBasketViewModel _SelectBasketItem;
        /// <summary>
        /// Captures the calling thread's dispatcher. After 100 ms it stamps _LatestBasketFilterTime
        /// and enables the detail timer on that dispatcher, so fast selection changes keep pushing
        /// the stamp forward and the detail query fires once they settle. PropertyChanged is raised
        /// at once, before the delayed work.
        /// </summary>
        public QueryBasketViewModel SelectBasketItem
        {
            get { return _SelectBasketItem; }
            set
            {
                if (_SelectBasketItem != value)
                {
                    _SelectBasketItem = value;
                    var CurrentDispatcher = Dispatcher.CurrentDispatcher;
                    //选中后需要手动触发查询
                    System.Threading.Tasks.Task.Delay(100).ContinueWith(x => CurrentDispatcher.Invoke(() =>
                    {
                        _LatestBasketFilterTime = DateTime.Now;
                        QueryBasketDetailTimer(true);
                    }));

                    OnPropertyChanged("SelectBasketItem");
                }
            }
        }
        /// <summary>
        /// Time of the latest basket selection, which the timer tick compares against.
        /// </summary>
        DateTime _LatestBasketFilterTime = DateTime.MinValue;
        object _SelectBasketTimerLock = new object();
        /// <summary>
        /// Created on first use; afterwards it is only switched through IsEnabled, so its Tick
        /// handler is attached once.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _QueryBasketDetailTimer;
        /// <summary>
        /// Starts or stops the 20 ms polling timer under _SelectBasketTimerLock. Each tick checks
        /// the Milliseconds part of the time since the last selection. Once that reaches 200, it
        /// queues the basket detail query and SetApplyData, if a basket and an account are
        /// selected, and then disables itself. A false call before the timer exists does nothing.
        /// </summary>
        private void QueryBasketDetailTimer(bool bEnable)
        {
            lock (_SelectBasketTimerLock)
            {
                if (_QueryBasketDetailTimer == null)
                {
                    if (bEnable == true)
                    {
                        _QueryBasketDetailTimer = new System.Windows.Threading.DispatcherTimer();
                        _QueryBasketDetailTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _QueryBasketDetailTimer.Tick += (object sender, EventArgs arg) => {
                            // Example: a tick 250 ms after the stamp sees 250 and fires; a tick at
                            // 120 ms sees 120 and leaves the work to a later tick.
                            if ((DateTime.Now - _LatestBasketFilterTime).Milliseconds >= 200)
                            {
                                // BeginInvoke queues the work behind the current tick, and the
                                // timer is disabled right after queuing, so one settled selection
                                // produces one detail query.
                                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (SelectBasketItem != null && AccountComprehensiveInfo.CurrentAccount != null)
                                    {
                                        QueryBasketDetailInfo(AccountComprehensiveInfo.CurrentAccount); //请求篮子详细
                                        SetApplyData();
                                    }
                                }));
                                QueryBasketDetailTimer(false);
                            }
                        };
                        _QueryBasketDetailTimer.Start();
                    }
                }
                else
                {
                    _QueryBasketDetailTimer.IsEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// Rows of the selected basket, replaced by QueryBasketDetailInfo and emptied whenever the
        /// basket list reloads.
        /// </summary>
        private ObservableCollection<QueryBasketDetailViewModel> _BasketDetailRspDataSource = new ObservableCollection<QueryBasketDetailViewModel>();
        public ObservableCollection<QueryBasketDetailViewModel> BasketDetailRspDataSource
        {
            get { return _BasketDetailRspDataSource; }
            set
            {
                if (_BasketDetailRspDataSource != value)
                {
                    _BasketDetailRspDataSource = value;
                    OnPropertyChanged("BasketDetailRspDataSource");
                }
            }
        }

        #endregion

        #region 约券委托查询
        /// <summary>
        /// 订单状态类型
        /// </summary>
        public static string _OrderCancelableText => "Res_Cancel_KeChe";
        /// <summary>
        /// RefreshEntrustData sends order status "A" when CheckedEntrustOrderText equals this text,
        /// and "C" for any other text.
        /// </summary>
        public static string _OrderAllText => "Res_All";

        /// <summary>
        /// The initializer names the cancelable filter, but the constructor overwrites the field
        /// with _OrderAllText without raising PropertyChanged or starting a refresh.
        /// </summary>
        private string _CheckedEntrustOrderText = _OrderCancelableText;
        public string CheckedEntrustOrderText
        {
            get { return _CheckedEntrustOrderText; }
            // Null or empty values are ignored. Otherwise the text is stored and, after 100 ms,
            // RefreshEntrustDataCommand is queued on the captured dispatcher, so the order list
            // reloads with the new status filter.
            set
            {
                if (_CheckedEntrustOrderText != value)
                {
                    if (string.IsNullOrEmpty(value))
                        return;

                    _CheckedEntrustOrderText = value;

                    OnPropertyChanged("CheckedEntrustOrderText");
                    //查询全部/可撤点击后，需要重新查询委托
                    var CurrentDispatcher = Dispatcher.CurrentDispatcher;
                    //选中后需要手动触发查询
                    System.Threading.Tasks.Task.Delay(100).ContinueWith(x => CurrentDispatcher.BeginInvoke(new Action(() => RefreshEntrustDataCommand.Execute(null))));
                }
            }
        }

        private bool isHasAutoForwordpermit = true;
        /// <summary>
        /// Starts true. QueryAgreeMarginQualification sets it from AutoExtendQualification == "1",
        /// and to false when the query fails. While false, the auto-postpone settings are neither
        /// sent nor shown in the confirmation.
        /// </summary>
        public bool IsHasAutoForwordpermit
        {
            get { return this.isHasAutoForwordpermit; }
            set
            {
                if (this.isHasAutoForwordpermit != value)
                {
                    this.isHasAutoForwordpermit = value;
                    OnPropertyChanged("IsHasAutoForwordpermit");
                }
            }
        }

        /// <summary>
        /// The constructor replaces this initial list with one built from keys "0" and "1".
        /// </summary>
        Dictionary<string, string> _QueryEntrustTradeTypeList = ETradeType.FilterETradeTypeDic(true, new string[] { "0", "2" });
        public Dictionary<string, string> QueryEntrustTradeTypeList
        {
            get { return _QueryEntrustTradeTypeList; }
            set
            {
                if (_QueryEntrustTradeTypeList != value)
                {
                    _QueryEntrustTradeTypeList = value;
                    OnPropertyChanged("QueryEntrustTradeTypeList");
                }
            }
        }
        private string _QueryEntrustTradeType;
        /// <summary>
        /// After first load, each change reloads orders at once. The selected key is sent as the
        /// trade-type filter.
        /// </summary>
        public string QueryEntrustTradeType
        {
            get { return _QueryEntrustTradeType; }
            set
            {
                if (_QueryEntrustTradeType != value)
                {
                    _QueryEntrustTradeType = value;
                    OnPropertyChanged("QueryEntrustTradeType");
                    if (_IsFirstLoad)
                    {
                        RefreshEntrustDataCommand.Execute(null);
                    }
                }
            }
        }

        Dictionary<string, string> _QueryEntrustDateTypeList = EDateType.FilterDateTypeDic(true, new string[] { "0", "1" });
        public Dictionary<string, string> QueryEntrustDateTypeList
        {
            get { return _QueryEntrustDateTypeList; }
            set
            {
                if (_QueryEntrustDateTypeList != value)
                {
                    _QueryEntrustDateTypeList = value;
                    OnPropertyChanged("QueryEntrustDateTypeList");
                }
            }
        }
        private string _QueryEntrustDateType;
        /// <summary>
        /// Sent as the date type of the order query. A change alone does not reload orders.
        /// </summary>
        public string QueryEntrustDateType
        {
            get { return _QueryEntrustDateType; }
            set
            {
                if (_QueryEntrustDateType != value)
                {
                    _QueryEntrustDateType = value;
                    OnPropertyChanged("QueryEntrustDateType");
                }
            }
        }

        private bool isentrustQuerying = false;
        /// <summary>
        /// True while RefreshEntrustData waits for the order query.
        /// </summary>
        public bool IsEntrustQuerying
        {
            get { return this.isentrustQuerying; }
            set
            {
                if (this.isentrustQuerying != value)
                {
                    this.isentrustQuerying = value;
                    OnPropertyChanged("IsEntrustQuerying");
                }
            }
        }

        private DateTime _QueryEntrustAppDate = System.DateTime.Now;
        /// <summary>
        /// Sent as yyyyMMdd unless IsQueryAll is true, in which case an empty date is sent.
        /// </summary>
        public DateTime QueryEntrustAppDate
        {
            get { return _QueryEntrustAppDate; }
            set
            {
                if (_QueryEntrustAppDate != value)
                {
                    _QueryEntrustAppDate = value;
                    OnPropertyChanged("QueryEntrustAppDate");
                }
            }
        }

        /// <summary>
        /// Seeded from WHelper.IsTradeRegistrationEnable at construction. The setter goes through
        /// UpdateProperty.
        /// </summary>
        private bool _IsTradeRegistrationEnable = WHelper.IsTradeRegistrationEnable;
        public bool IsTradeRegistrationEnable
        {
            get => _IsTradeRegistrationEnable;
            set => this.UpdateProperty(ref _IsTradeRegistrationEnable, value);
        }

        private bool isQueryall = false;
        /// <summary>
        /// When true, the order query is sent without a date.
        /// </summary>
        public bool IsQueryAll
        {
            get { return isQueryall; }
            set
            {
                if (isQueryall != value)
                {
                    isQueryall = value;
                    OnPropertyChanged("IsQueryAll");
                }
            }
        }
        #endregion

        #region 券单选择

        /// <summary>
        /// Key of the pool row whose detail rows may be shown: code, market, business code and fare
        /// way concatenated. It is cleared as soon as the selection changes and rebuilt after the
        /// 100 ms delay, so a detail response for an earlier row no longer matches and is dropped.
        /// </summary>
        private string _SelectItemekey = string.Empty;
        /// <summary>
        /// Time of the latest pool-row selection, read by the detail timer.
        /// </summary>
        private DateTime _LatestSymbolFilterTime = DateTime.MinValue;
        private object _TimerLock = new object();
        /// <summary>
        /// Created on first use, then switched through IsEnabled.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _QueryContractTimer;

        private ContractVoucherInputViewModel _SelectedStock;
        public ContractVoucherInputViewModel SelectedStock
        {
            get { return _SelectedStock; }
            // Clears the key first, so detail responses still in flight for the previous row are
            // discarded even when the new value is null. For a non-null row, after 100 ms on the
            // captured dispatcher it stamps the time, rebuilds the key and enables the detail
            // timer. Example key: code 000001, market 0, business code 110B and an empty fare way
            // give 0000010110B.
            set
            {
                if (_SelectedStock != value)
                {
                    _SelectItemekey = string.Empty;
                    _SelectedStock = value;
                    if (SelectedStock != null)
                    {
                        var CurrentDispatcher = Dispatcher.CurrentDispatcher;
                        System.Threading.Tasks.Task.Delay(100).ContinueWith(x => CurrentDispatcher.Invoke(() =>
                        {
                            _LatestSymbolFilterTime = DateTime.Now;
                            _SelectItemekey = SelectedStock?.SECU_CODE + SelectedStock?.MARKET + SelectedStock?.BUSI_CODE + SelectedStock?.FareWay;
                            QueryContractTimer(true);
                        }));
                    }
                    OnPropertyChanged("SelectedStock");
                }
            }
        }

        private ContractVoucherInputViewModel _SelectStockItem;
        public ContractVoucherInputViewModel SelectStockItem
        {
            get { return _SelectStockItem; }
            // Choosing a detail row fills the form through SetApplyData; clearing the selection
            // leaves the form unchanged.
            set
            {
                if (_SelectStockItem != value)
                {
                    _SelectStockItem = value;
                    if (SelectStockItem != null)
                    {
                        SetApplyData();
                    }
                    OnPropertyChanged("SelectStockItem");
                }
            }
        }

        private bool _IsDetailQuerying = false;
        /// <summary>
        /// True while the export query runs. ExportNc0002DetailCommand is disabled while it is set.
        /// </summary>
        public bool IsDetailQuerying
        {
            get { return _IsDetailQuerying; }
            set
            {
                if (_IsDetailQuerying != value)
                {
                    _IsDetailQuerying = value;
                    OnPropertyChanged("IsDetailQuerying");
                }
            }
        }

        private bool _IsCheckBasket = false;
        /// <summary>
        /// CheckedOrderText sets it true on the basket filter. It switches SetApplyData,
        /// validation, submission and the confirmation text between basket and security mode, and
        /// it blocks fee-rate queries.
        /// </summary>
        public bool IsCheckBasket
        {
            get { return _IsCheckBasket; }
            set
            {
                if (_IsCheckBasket != value)
                {
                    _IsCheckBasket = value;
                    OnPropertyChanged("IsCheckBasket");
                }
            }
        }

        private string _QueryBasketType;
        public string QueryBasketType
        {
            get { return _QueryBasketType; }
            // Reloads baskets before raising PropertyChanged, but only after first load.
            // QueryBasketInfo itself returns early when no account is selected.
            set
            {
                if (_QueryBasketType != value)
                {
                    _QueryBasketType = value;
                    if (_IsFirstLoad)
                    {
                        QueryBasketInfo(AccountComprehensiveInfo?.CurrentAccount);
                    }
                    OnPropertyChanged("QueryBasketType");
                }
            }
        }

        #endregion

        // 账户选择锁对象
        private object _SyncLoginAcctObject = new object();

        public override int LayoutRegionCount => 4;

        /// <summary>
        /// Builds the account view, the result views, the selection manager and the order models.
        /// The account filter is attached inside DeferRefresh, so the account list refreshes once
        /// with the filter applied, and MoveCurrentToPosition(0) then selects the first account
        /// that passed it. AccountChanged is subscribed only afterwards, so this initial selection
        /// does not run the handler; OnFirstLoad calls the handler itself instead.
        /// </summary>
        public AgreeMarginGeneralSourceApplyViewModel()
        {
            if (WHelper.IsTradeRegistrationEnable)
            {
                QueryContractTypeList = EBusiCodeType.FilterContractTypeDic(true, new string[] { "110B", "111B" });
                ApplyContractTypeList = EBusiCodeType.FilterContractTypeDic(false, new string[] { "110B", "111B" });
                QueryEntrustTradeTypeList = ETradeType.FilterETradeTypeDic(true, new string[] { "0", "1" });
            }
            else
            {
                QueryContractTypeList = EBusiCodeType.FilterContractTypeDic(true, new string[] { "110B", "111B" });
                ApplyContractTypeList = EBusiCodeType.FilterContractTypeDic(false, new string[] { "110B", "111B" });
                QueryEntrustTradeTypeList = ETradeType.FilterETradeTypeDic(true, new string[] { "0", "1" });
            }

            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            // Uses the account view's own sync object when the view is a
            // SyncNeedListCollecitonView, and a private object otherwise. AccountLoginChanged
            // locks the same object, so filter setup and later refreshes never overlap.
            _SyncLoginAcctObject = (AccountComprehensiveInfo.LoginedAccountsView as SyncNeedListCollecitonView)?.SyncObject ?? new object();
            lock (_SyncLoginAcctObject)
            {
                using (AccountComprehensiveInfo.LoginedAccountsView.DeferRefresh())
                {
                    ICollectionView view = AccountComprehensiveInfo.LoginedAccountsView;
                    // Keeps only ModelAccount items that are credit accounts and for which
                    // SecuritiesLendingHelper finds fund-account info. Anything else, including
                    // items of other types, is hidden.
                    view.Filter += (object item) =>
                    {
                        ModelAccount account = item as ModelAccount;
                        if (account == null)
                            return false;
                        return CATSBizBase.IsCreditAcct(account.AcctType) && SecuritiesLendingHelper.GetFundAcctInfo(account.AcctType, account.Account) != null;
                    };
                }
                AccountComprehensiveInfo.LoginedAccountsView.MoveCurrentToPosition(0);
            }
            // When credit accounts become available, the filter is re-run through
            // AccountLoginChanged.
            SecuritiesLendingHelper.CreditAcctAvaliabled += AccountLoginChanged;
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            // Each collection gets its own view, each locked on a fresh object except the
            // all-items view, which uses AllItemLock.
            CollctionView = SyncNeedListCollecitonView.SafeCreateView(_ContractVoucherRspDataSource, new object());
            CollctionItemView = SyncNeedListCollecitonView.SafeCreateView(_ContractVoucherItemRspDataSource, new object());
            BasketCollctionView = SyncNeedListCollecitonView.SafeCreateView(_BasketRspDataSource, new object());
            CollctionBasketDetailView = SyncNeedListCollecitonView.SafeCreateView(_BasketDetailRspDataSource, new object());
            CollctionAllItemView = SyncNeedListCollecitonView.SafeCreateView(_ContractVoucherAllItemRspDataSource, AllItemLock);
            CollctionEntrustView = SyncNeedListCollecitonView.SafeCreateView(_ContractVoucherEntrustRspDataSource, new object());

            // The selection manager works on the order view and is given EditCommand with "0"
            // once, here.
            SelectionManager = new ItemsSelectionManager(CollctionEntrustView, new object());
            SelectionManager.EditCommand.Execute("0");

            QueryOrder = new OrderViewModel();
            ApplyOrder = new OrderViewModel();
            // Symbol changes reset the rate type and schedule a fee-rate query through
            // ApplyOrderSymbolChanged.
            ApplyOrder.SymbolChanged += ApplyOrderSymbolChanged;

            // Written to the field directly, so the order list starts on all orders without the
            // setter's delayed refresh.
            _CheckedEntrustOrderText = _OrderAllText;
            _PortfolioHQListViewModel = new PortfolioHQListViewModel(_MyPortfolioID);
        }

        /// <summary>
        /// Re-applies the credit-account filter under the lock the constructor used.
        /// </summary>
        private void AccountLoginChanged(object sender, EventArgs e)
        {
            lock (_SyncLoginAcctObject)
            {
                AccountComprehensiveInfo.LoginedAccountsView.Refresh();
            }
        }

        /// <summary>
        /// Marks the screen as loaded, which enables the filter setters that reload on change. With
        /// an account selected, it looks up that account's credit asset and runs the account-change
        /// handler, so qualification, orders and the pool load once. With no account, it shows an
        /// empty asset model.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            _IsFirstLoad = true;
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                AccountCreditAssetCollection assets = CATSAssetAdapter.Singleton.SubMainlandCreditAssets();
                AccountCreditAsset = assets.FirstOrDefault(p => Helpers.EqualsAcct(p, AccountComprehensiveInfo.CurrentAccount));
                AccountComprehensiveInfo_AccountChanged(null, null);
                return;
            }
            AccountCreditAsset = new AccountCreditAssetViewModel();
        }

        /// <summary>
        /// Keeps the pre rate equal to the bid rate while rate type "1" is active. It is attached
        /// both when "1" is chosen and whenever the fee-rate query installs a new ApplyRateModel.
        /// UpdateBidPreRate can overwrite PreRate from the server afterwards; whichever write comes
        /// last is what the form shows.
        /// </summary>
        private void ApplyRateModel_BidRateChangedEvent(object sender, EventArgs e)
        {
            RateViewModel rate = sender as RateViewModel;
            if (rate != null && ApplyRateType == "1")
            {
                rate.PreRate = rate.BidRate;
            }
        }

        /// <summary>
        /// Sets PreRate for rate type "1" and leaves every other type alone. Without qualification
        /// "1", or with a blank bid rate, the pre rate simply mirrors the bid rate. Otherwise it
        /// queries the pricing strategy with account, symbol, market, term, contract type, security
        /// type and bid rate, and on success writes the returned PreRate with two decimals on the
        /// UI dispatcher. Failures and exceptions are only logged, and PreRate keeps its previous
        /// value.
        /// </summary>
        private async void UpdateBidPreRate()
        {
            if (ApplyRateType != "1")
                return;

            if (_BidPreRate0Qualification != "1")
            {
                ApplyRateModel.PreRate = ApplyRateModel.BidRate;
                return;
            }

            if (string.IsNullOrWhiteSpace(ApplyRateModel.BidRate))
            {
                ApplyRateModel.PreRate = ApplyRateModel.BidRate;
                return;
            }

            try
            {
                string acctType = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
                string account = AccountComprehensiveInfo?.CurrentAccount?.Account;
                string symbol = ApplyOrder.Symbol;
                // Market "0" for an SZ suffix and "1" for any other, the same mapping used by
                // submission and by the fee-rate query.
                string market = WHelper.ExtractExchange(ApplyOrder.Symbol) == "SZ" ? "0" : "1";
                string term = ApplyTermDays.ToString();
                string busiCode = ApplyContractType;
                // The security type text follows IsCheckBasket.
                string secuType = IsCheckBasket ? "Basket" : "Stock";
                string bidRate = ApplyRateModel.BidRate;

                CRetVal<TPricingStrategyBidPreRateQueryViewModel> ret = await CATSAwaitAdapter.QueryTPricingStrategyBidPreRate(acctType, account, null, symbol, market, term, busiCode, secuType, bidRate);
                if (ret?.nRetCode == 0 && ret?.retVal != null)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Example: a returned 5.5 is shown as 5.50.
                        ApplyRateModel.PreRate = ret.retVal.PreRate.ToString("0.00");
                    }));
                    return;
                }
                WHelper.AppendEventLog(LogLevel.Error, $"QueryTPricingStrategyBidPreRate error :{ret?.nRetCode}-{ret?.sErrorMsg}");
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "QueryTPricingStrategyBidPreRate exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Opens the optional-shares editor as a modal dialog owned by the main window. Closing it
        /// reloads the pool only while the optional-shares filter is active, the one filter that
        /// depends on the portfolio.
        /// </summary>
        public void DoAddCustomerStockInstance()
        {
            CustomerStockViewModel viewModel = new CustomerStockViewModel();
            Window window = new DefaultWindow()
            {
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Title = ResourcesHelper.GetResource<string>("Res_OptionalShares"),
                Width = 400,
                Height = 500,
                Content = viewModel
            };
            viewModel.RequestClosing += (o, e) =>
            {
                window.Close();
                if (CheckedOrderText == _OrderCustomerText)
                {
                    RefreshCommand.Execute(null);
                }
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Loads the securities pool for the current account and query filters. On success, pool
        /// and detail lists are rebuilt under RequestNC0002DataLock; the detail list is emptied
        /// because its parent rows changed. Which rows are kept depends on CheckedOrderText when
        /// the response arrives, not when the request was sent. On failure both lists are cleared
        /// and the error is logged and shown. Unless it returned early for lack of an account, it
        /// ends by asking WPF to requery commands so RefreshCommand re-enables.
        /// </summary>
        private async void RequestNC0002Data()
        {
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                return;

            // Only the recommended filter sets the recommend flag. The fourth argument is false
            // here and true in both detail queries.
            bool isRecommend = _CheckedOrderText == _OrderRecommendText;
            IsRequestNC0002Querying = true;
            CRetVal<List<ContractVoucherInputViewModel>> ret = await CATSAwaitAdapter.QueryCreditAgreeMarginSecu(AccountComprehensiveInfo?.CurrentAccount?.AcctType, AccountComprehensiveInfo?.CurrentAccount?.Account, isRecommend, false, QueryContractType, QueryMarketType, QueryOrder?.Symbol, MinslDays, MaxslDays, QueryFareWayType);
            IsRequestNC0002Querying = false;
            if (ret != null && ret.nRetCode == 0)
            {
                lock (RequestNC0002DataLock)
                {
                    ContractVoucherRspDataSource.Clear();
                    ContractVoucherItemRspDataSource.Clear();
                    if (ret.retVal?.Count > 0)
                    {
                        if (CheckedOrderText == _OrderCouponsText)
                        {
                            // The coupon filter keeps only rows whose MARKET is "0" or "1".
                            ret.retVal.ForEach(item =>
                            {
                                if (item.MARKET == "0" || item.MARKET == "1")
                                    ContractVoucherRspDataSource.Add(item);
                            });
                        }
                        else if (CheckedOrderText == _OrderRecommendText)
                        {
                            // The recommended filter keeps every returned row.
                            ret.retVal.ForEach(item => ContractVoucherRspDataSource.Add(item));
                        }
                        else if (CheckedOrderText == _OrderCustomerText)
                        {
                            // Optional-shares filter: a row is added once for each portfolio entry
                            // whose exchange-stripped symbol equals its code, so a code listed
                            // twice in the portfolio appears twice. Nothing is added while the
                            // portfolio list is null.
                            ret.retVal.ForEach(item =>
                            {
                                var hqList = _PortfolioHQListViewModel.MyStockHQList;
                                if (hqList == null)
                                    return;
                                hqList.ToList().ForEach(hq =>
                                {
                                    if (string.Equals(item.SECU_CODE, WHelper.RipExchange(hq.SymbolFull)))
                                        ContractVoucherRspDataSource.Add(item);
                                });
                            });
                        }
                    }
                }
            }
            else
            {
                // A failed query also empties both lists, so stale rows from an earlier filter are
                // not left on screen.
                ContractVoucherRspDataSource.Clear();
                ContractVoucherItemRspDataSource.Clear();
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0002 message query error :{ret?.nRetCode},{ret?.sErrorMsg}");
                MessageBoxUtils.WPFMessageBox.Show($"券单查询失败:[{ret?.nRetCode}]{ret?.sErrorMsg}", ResourcesHelper.GetResource<string>("Res_Remind"), true);
            }

            // Requeries CanExecute on the UI dispatcher, so commands gated on
            // IsRequestNC0002Querying update.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() => CommandManager.InvalidateRequerySuggested()));
        }

        /// <summary>
        /// Opens the basket creation dialog with the shared account info and reloads baskets
        /// whenever it requests closing.
        /// </summary>
        public void DoAddBasketInstance()
        {
            AgreeMarginCreateBasketViewModel viewModel = new AgreeMarginCreateBasketViewModel(AccountComprehensiveInfo);
            DefaultWindow window = new DefaultWindow()
            {
                Title = "Res_AddBasket",
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Padding = new Thickness(0, 0, 0, 0),
                Width = 820,
                Height = 430,
                Content = viewModel
            };
            viewModel.RequestClose += (o, e) =>
            {
                window.Close();
                QueryBasketInfo(AccountComprehensiveInfo?.CurrentAccount);
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Needs a selected account. The custom order dialog gets the shared account info, and on
        /// closing the order list is refreshed before the window closes.
        /// </summary>
        public void DoAddCustomeEntrustInstance()
        {
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
            {
                MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再做定制操作", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                return;
            }
            CustomEntrustViewModel viewModel = new CustomEntrustViewModel(AccountComprehensiveInfo);
            DefaultWindow window = new DefaultWindow()
            {
                Title = "委托定制",
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.CanResizeWithGrip,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Padding = new Thickness(0, 0, 0, 0),
                Width = 1043,
                Height = 670,
                Content = viewModel
            };
            viewModel.RequestClosing += (o, e) =>
            {
                RefreshEntrustDataCommand.Execute(null);
                window.Close();
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Queries borrowing orders for the current account with trade type, date, date type and
        /// status filters. The list is cleared as soon as the response arrives, so a failed query
        /// leaves it empty. On success each row gets CurrTimeFormat built from CurrDate and
        /// CurrTime, and all rows are added under RefreshEntrustLock.
        /// </summary>
        private async void RefreshEntrustData()
        {
            string account = AccountComprehensiveInfo?.CurrentAccount?.Account;
            string acctType = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            string tradeType = QueryEntrustTradeType;
            // IsQueryAll sends an empty date, so no date filter is applied.
            string appDate = IsQueryAll ? string.Empty : QueryEntrustAppDate.ToString("yyyyMMdd");
            string dateType = QueryEntrustDateType;
            // Example: the all-orders text sends "A"; the cancelable text, or any other text,
            // sends "C".
            string orderStatus = _CheckedEntrustOrderText != _OrderAllText ? "C" : "A";

            IsEntrustQuerying = true;
            CRetVal<List<AgreeMarginEntrustViewModel>> ret = await CATSAwaitAdapter.QueryCreditAgreeMarginApplyOrderNew(acctType, account, "", "", "", "A", "", "", "", "0", orderStatus, "", "", "", "", "", "", tradeType, "", "", appDate, dateType);
            IsEntrustQuerying = false;
            ContractVoucherEntrustRspDataSource.Clear();
            if (ret != null && ret.nRetCode == 0)
            {
                lock (RefreshEntrustLock)
                {
                    List<AgreeMarginEntrustViewModel> list = ret.retVal;
                    if (list != null && list.Count > 0)
                    {
                        list.ForEach(item =>
                        {
                            // CurrTime is trimmed and parsed as an int, so it must be all digits;
                            // int.Parse throws otherwise. The hour is the value divided by 10^7,
                            // minutes and seconds are the next two-digit groups, and the last
                            // three digits are dropped. Example: 93015000 gives 9, 30 and 15,
                            // shown as 09:30:15 after CurrDate.
                            int time = int.Parse(item.CurrTime.TrimEnd());
                            item.CurrTimeFormat = $"{item.CurrDate} {(time / 10000000).ToString("00")}:{(time % 10000000 / 100000).ToString("00")}:{(time % 100000 / 1000).ToString("00")}";
                        });
                        list.ForEach(item => ContractVoucherEntrustRspDataSource.Add(item));
                    }
                }
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0008 message query error :{ret?.nRetCode} {ret?.sErrorMsg}");
                MessageBoxUtils.WPFMessageBox.Show($"委托券单查询失败:[{ret?.nRetCode}]{ret?.sErrorMsg}", ResourcesHelper.GetResource<string>("Res_Remind"), true);
            }

            await Application.Current.Dispatcher.BeginInvoke(new Action(() => CommandManager.InvalidateRequerySuggested()));
        }

        /// <summary>
        /// Loads the account's qualification flags. Auto-extend right "1" permits auto-postpone;
        /// anything else, or a failed query, turns it off and forces the postpone choice back to
        /// no. The bid qualification is stored for UpdateBidPreRate, and a failed query resets it
        /// to "0".
        /// </summary>
        private async System.Threading.Tasks.Task QueryAgreeMarginQualification(ModelAccount CurrentAccount)
        {
            if (CurrentAccount == null)
                return;

            CRetVal<AgreeMarginQualificationParamViewModel> ret = await CATSAwaitAdapter.QueryAgreeMarginQualification(CurrentAccount.AcctType, CurrentAccount.Account);
            if (ret != null && ret.nRetCode == 0)
            {
                if (ret.retVal?.AutoExtendQualification == "1")
                {
                    IsHasAutoForwordpermit = true;
                }
                else
                {
                    IsHasAutoForwordpermit = false;
                    ApplyAutoPostponeType = 0;
                }
                // A null result body stores null, which UpdateBidPreRate treats as not qualified.
                _BidPreRate0Qualification = ret.retVal?.BidPreRate0Qualification;
                // Re-evaluates an open bid entry under the new qualification.
                if (ApplyRateType == "1")
                {
                    UpdateBidPreRate();
                }
            }
            else
            {
                IsHasAutoForwordpermit = false;
                ApplyAutoPostponeType = 0;
                _BidPreRate0Qualification = "0";
            }
        }

        /// <summary>
        /// Loads the per-term detail rows for one pool row. The key is rebuilt from mod and the
        /// list is cleared; it is refilled only when the key still equals _SelectItemekey, so a
        /// late response for a row the user has left just empties the list. Each row's
        /// SL_DAYS_SECTION shows one term or a range: 7 and 7 give 7天, 7 and 14 give 7-14天.
        /// </summary>
        private async void RequestNC0002ItemData(ContractVoucherInputViewModel mod)
        {
            bool isRecommend = false;
            if (CheckedOrderText == _OrderRecommendText)
                isRecommend = true;

            string fareWay = string.Empty;
            // Only fare way "3" is passed on as a filter; any other value queries with an empty
            // fare way.
            if (mod.FareWay == "3")
                fareWay = mod.FareWay;

            CRetVal<List<ContractVoucherInputViewModel>> ret = await CATSAwaitAdapter.QueryCreditAgreeMarginSecu(AccountComprehensiveInfo?.CurrentAccount?.AcctType, AccountComprehensiveInfo?.CurrentAccount?.Account, isRecommend, true, mod?.BUSI_CODE, mod?.MARKET, mod?.SECU_CODE, MinslDays, MaxslDays, fareWay);
            if (ret != null && ret.nRetCode == 0)
            {
                lock (RequestNC0002ItemLock)
                {
                    string key = mod?.SECU_CODE + mod?.MARKET + mod?.BUSI_CODE + mod?.FareWay;
                    ContractVoucherItemRspDataSource.Clear();
                    if (ret.retVal != null && ret.retVal.Count > 0 && key == _SelectItemekey)
                    {
                        ret.retVal.ForEach(item =>
                        {
                            if (item.SL_DAYS == item.MAX_SL_DAYS)
                                item.SL_DAYS_SECTION = item.SL_DAYS + "天";
                            else
                                item.SL_DAYS_SECTION = item.SL_DAYS + "-" + item.MAX_SL_DAYS + "天";
                            ContractVoucherItemRspDataSource.Add(item);
                        });
                    }
                }
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0002 message query error :{ret?.nRetCode}-{ret?.sErrorMsg}");
                MessageBoxUtils.WPFMessageBox.Show($"券单详细查询失败:{ret?.nRetCode}-{ret?.sErrorMsg}", ResourcesHelper.GetResource<string>("Res_Remind"), true);
            }

            await Application.Current.Dispatcher.BeginInvoke(new Action(() => CommandManager.InvalidateRequerySuggested()));
        }

        /// <summary>
        /// Same 20 ms polling pattern as QueryBasketDetailTimer: created once, then switched
        /// through IsEnabled. On the first tick whose elapsed Milliseconds part reaches 200, it
        /// queues RequestNC0002ItemData for the current SelectedStock and disables itself.
        /// </summary>
        private void QueryContractTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_QueryContractTimer == null)
                {
                    if (bEnable == true)
                    {
                        _QueryContractTimer = new System.Windows.Threading.DispatcherTimer();
                        _QueryContractTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _QueryContractTimer.Tick += (object sender, EventArgs arg) =>
                        {
                            if ((DateTime.Now - _LatestSymbolFilterTime).Milliseconds >= 200)
                            {
                                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (SelectedStock != null)
                                    {
                                        RequestNC0002ItemData(SelectedStock);
                                    }
                                }));
                                QueryContractTimer(false);
                            }
                        };
                        _QueryContractTimer.Start();
                    }
                }
                else
                {
                    _QueryContractTimer.IsEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// Fills the apply form from the current selection after ResetApplyData has cleared it. In
        /// basket mode, the basket's code, contract type, quantity, term and rates go into both the
        /// form and the baseline, so rate-type switching and the minimum bid check use the basket's
        /// fee rate. In security mode, symbol, contract type and term come from the selected detail
        /// row, and setting them lets the setters schedule the fee-rate query that supplies the
        /// rates.
        /// </summary>
        private void SetApplyData()
        {
            ResetApplyData();
            if (IsCheckBasket)
            {
                ApplyBasketCode = SelectBasketItem.BasketCode;
                ApplyContractType = SelectBasketItem.BusiCode;
                ApplyOrderQty = SelectBasketItem.Qty;
                // The term is parsed only when IsDoubleNotNaN accepts it; otherwise the reset
                // value 2 stays.
                if (ExtensionMethods.IsDoubleNotNaN(SelectBasketItem.Term))
                {
                    ApplyTermDays = int.Parse(SelectBasketItem.Term);
                }
                ApplyRateModel.FeeRate = SelectBasketItem.FeeRate;
                ApplyRateModel.PreRate = SelectBasketItem.PreRate;
                ApplyRateModel.PostRate = SelectBasketItem.PostRate;
                ApplyRateModel.BidRate = SelectBasketItem.FeeRate;
                _LastApplyRateModel.FeeRate = SelectBasketItem.FeeRate;
                _LastApplyRateModel.PreRate = SelectBasketItem.PreRate;
                _LastApplyRateModel.PostRate = SelectBasketItem.PostRate;
                _LastApplyRateModel.BidRate = SelectBasketItem.FeeRate;
                return;
            }

            // When AppendExchange returns the bare code of SelectedStock, the suffix is built from
            // MARKET instead: "0" gives SZ and any other value SH. Example: code 000001 with
            // MARKET 0 becomes 000001.SZ.
            ApplyOrder.Symbol = WHelper.AppendExchange(SelectStockItem.SECU_CODE);
            if (SelectedStock.SECU_CODE.Equals(ApplyOrder.Symbol))
            {
                string exchange = SelectStockItem.MARKET.Equals("0") ? "SZ" : "SH";
                ApplyOrder.Symbol = SelectStockItem.SECU_CODE + "." + exchange;
            }
            ApplyContractType = SelectStockItem.BUSI_CODE;
            // The row's longest term becomes the requested term. MAX_SL_DAYS must be an integer
            // string, because int.Parse throws otherwise.
            ApplyTermDays = int.Parse(SelectStockItem.MAX_SL_DAYS);
        }

        /// <summary>
        /// Restores form defaults: rate list keys "0" and "1", all rates blank, rate type "0", date
        /// type "0", the first contract type, an empty symbol and term 2. The quantity is kept in
        /// basket mode. The baseline rates are not touched. ApplyContractType is set while the
        /// previous symbol is still present, and ApplyTermDays only after the symbol is emptied, so
        /// the term assignment schedules no fee-rate query.
        /// </summary>
        private void ResetApplyData()
        {
            ApplyRateTypeList = EFareWayAndBidType.FilteFareWayAndBidTypeDic(false, new string[] { "0", "1" });
            ApplyRateModel.FeeRate = "";
            ApplyRateModel.PreRate = "";
            ApplyRateModel.PostRate = "";
            ApplyRateModel.BidRate = "";
            ApplyRateModel.DisRate = "";
            ApplyBasketCode = string.Empty;
            if (!IsCheckBasket)
            {
                ApplyOrderQty = string.Empty;
            }
            ApplyDateType = "0";
            ApplyRateType = "0";
            // First throws if ApplyContractTypeList is empty, so the list must always hold at
            // least one key.
            ApplyContractType = ApplyContractTypeList.First().Key;
            ApplyOrder.Symbol = string.Empty;
            ApplyTermDays = 2;
        }

        /// <summary>
        /// Submits the application once the user confirms the summary dialog. The quantity, symbol
        /// or basket number, market, rates and postpone settings are gathered from the form; the
        /// apply command is disabled during the call, and success shows the order number and
        /// reloads orders. Failures are logged and shown. Unless confirmation was declined, it ends
        /// by requerying commands so the apply button re-enables.
        /// </summary>
        private async void RequestNC0003Data()
        {
            if (!ComfirmRequestNC0003())
                return;

            string symbol = string.Empty;
            string market = string.Empty;
            int OrderQty = 0;
            // The quantity is parsed only when it is non-blank and accepted as a non-zero integer;
            // otherwise 0 is sent.
            if (!string.IsNullOrWhiteSpace(ApplyOrderQty) && SecuritiesLendingHelper.IsIntergerNonZero(ApplyOrderQty))
            {
                OrderQty = int.Parse(ApplyOrderQty);
            }
            int sl_days = ApplyTermDays;
            // Basket mode sends the basket number as symbol with market "B". Security mode sends
            // the suffixed symbol, with market "0" for SZ and "1" otherwise.
            if (IsCheckBasket)
            {
                symbol = SelectBasketItem.BasketNo;
                market = "B";
            }
            else
            {
                symbol = ApplyOrder.Symbol;
                market = WHelper.ExtractExchange(ApplyOrder.Symbol) == "SZ" ? "0" : "1";
            }
            string bid_flag = ApplyRateType;

            // Each rate is parsed only when non-blank and accepted by IsDouble; otherwise 0 is
            // sent. BidRate goes out as sl_rate, FeeRate as fare_rate, PreRate as sub_fare_ratio
            // and PostRate as fine_ratio.
            double sl_rate = 0;
            if (!string.IsNullOrWhiteSpace(ApplyRateModel.BidRate) && ExtensionMethods.IsDouble(ApplyRateModel.BidRate))
            {
                sl_rate = double.Parse(ApplyRateModel.BidRate);
            }
            double fare_rate = 0;
            if (!string.IsNullOrWhiteSpace(ApplyRateModel.FeeRate) && ExtensionMethods.IsDouble(ApplyRateModel.FeeRate))
            {
                fare_rate = double.Parse(ApplyRateModel.FeeRate);
            }
            double sub_fare_ratio = 0;
            if (!string.IsNullOrWhiteSpace(ApplyRateModel.PreRate) && ExtensionMethods.IsDouble(ApplyRateModel.PreRate))
            {
                sub_fare_ratio = double.Parse(ApplyRateModel.PreRate);
            }
            double fine_ratio = 0;
            if (!string.IsNullOrWhiteSpace(ApplyRateModel.PostRate) && ExtensionMethods.IsDouble(ApplyRateModel.PostRate))
            {
                fine_ratio = double.Parse(ApplyRateModel.PostRate);
            }

            string AutoPostponeFlag = "";
            int PostponeDays = 0;
            // Flag and days are filled only when the account has the right and the user chose yes;
            // otherwise an empty flag and 0 days are sent.
            if (IsHasAutoForwordpermit && ApplyAutoPostponeType == 1)
            {
                AutoPostponeFlag = ApplyAutoPostPoneMode;
                PostponeDays = ForwordDays;
            }

            // The apply command is disabled before the awaits and re-enabled after the response,
            // so repeated clicks during a submit cannot send a second application. It then waits
            // 100 ms before sending.
            IsNc0003Querying = false;
            await System.Threading.Tasks.Task.Delay(100);
            CRetVal<ContractVoucherInputViewModel> ret = await CATSAwaitAdapter.DoCreditAgreeMarginApply(AccountComprehensiveInfo?.CurrentAccount?.AcctType, AccountComprehensiveInfo?.CurrentAccount?.Account, market, symbol, OrderQty, sl_days, ApplyDateType, ApplyDate.ToString("yyyyMMdd"), ApplyContractType, bid_flag, sl_rate, fare_rate, sub_fare_ratio, fine_ratio, "", "", false, ApplyAutoPostponeType == 1, AutoPostponeFlag, PostponeDays, "");
            IsNc0003Querying = true;
            if (ret != null && ret.nRetCode == 0)
            {
                // On success the server's order number is shown and the order list reloads, so the
                // new order appears.
                MessageBoxUtils.WPFMessageBox.Show("提交成功,委托编号:" + ret.retVal?.AppNo, ResourcesHelper.GetResource<string>("Res_Remind"), true);
                RefreshEntrustDataCommand.Execute(null);
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0003 message query error :[{ret?.nRetCode}]{ret?.sErrorMsg}");
                MessageBoxUtils.WPFMessageBox.Show($"约券委托失败:[{ret?.nRetCode}]{ret?.sErrorMsg}", ResourcesHelper.GetResource<string>("Res_Remind"), true);
            }

            await Application.Current.Dispatcher.BeginInvoke(new Action(() => CommandManager.InvalidateRequerySuggested()));
        }

        /// <summary>
        /// Checks the form in order and stops at the first failure with a message: basket code or
        /// symbol, non-blank quantity, a whole non-zero quantity in security mode, a multiple of
        /// 100 in security mode, a numeric bid rate, a bid rate not below the baseline fee rate,
        /// and the term range for the contract type. Failed quantity and bid-rate checks also blank
        /// the field.
        /// </summary>
        private bool IsNc0003DataValid()
        {
            if (IsCheckBasket)
            {
                if (string.IsNullOrWhiteSpace(ApplyBasketCode))
                {
                    MessageBoxUtils.WPFMessageBox.Show("请输入篮子代码", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                    return false;
                }
            }
            else if (string.IsNullOrWhiteSpace(ApplyOrder.Symbol))
            {
                MessageBoxUtils.WPFMessageBox.Show("请输入证券代码", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                return false;
            }

            if (string.IsNullOrWhiteSpace(ApplyOrderQty))
            {
                MessageBoxUtils.WPFMessageBox.Show("申报数量为空，请重新输入", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                return false;
            }

            if (!string.IsNullOrWhiteSpace(ApplyOrderQty) && !SecuritiesLendingHelper.IsIntergerNonZero(ApplyOrderQty) && !IsCheckBasket)
            {
                MessageBoxUtils.WPFMessageBox.Show("申报数量必须为100的正整数倍", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                ApplyOrderQty = string.Empty;
                return false;
            }

            // Reached in security mode only after IsIntergerNonZero accepted the text. Example:
            // 150 leaves remainder 50 and is rejected, 200 passes. Basket quantities are never
            // checked for multiples.
            if (!IsCheckBasket && double.Parse(ApplyOrderQty) % 100 != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show("申报数量必须为100的正整数倍", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                ApplyOrderQty = string.Empty;
                return false;
            }

            if (!ExtensionMethods.IsDoubleNotNaN(ApplyRateModel.BidRate))
            {
                MessageBoxUtils.WPFMessageBox.Show("竞价费率必须为数字", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                ApplyRateModel.BidRate = string.Empty;
                return false;
            }

            // The minimum is the baseline FeeRate, not the form's, so editing FeeRate on the form
            // does not lower it; with no baseline the minimum is 0. Example: baseline 8.00 with
            // bid 7.5 is rejected, bid 8 passes.
            decimal feeRate = 0;
            if (!string.IsNullOrWhiteSpace(ApplyRateModel.BidRate) && !string.IsNullOrWhiteSpace(_LastApplyRateModel.FeeRate))
            {
                feeRate = decimal.Parse(_LastApplyRateModel.FeeRate);
            }
            if (!string.IsNullOrWhiteSpace(ApplyRateModel.BidRate) && decimal.Parse(ApplyRateModel.BidRate) < feeRate)
            {
                MessageBoxUtils.WPFMessageBox.Show("竞价费率不得低于报价费率", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                return false;
            }

            // Term limits are inclusive: 110B needs 2 to 182 days and 111B needs 3 to 182. Other
            // contract types get no range check.
            if (ApplyContractType == "110B")
            {
                if (ApplyTermDays < 2 || ApplyTermDays > 182)
                {
                    MessageBoxUtils.WPFMessageBox.Show("约定模式为实时，融券期限必须大于等于2，小于等于182", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                    return false;
                }
            }

            if (ApplyContractType == "111B")
            {
                if (ApplyTermDays < 3 || ApplyTermDays > 182)
                {
                    MessageBoxUtils.WPFMessageBox.Show("约定模式为预约，融券期限必须大于等于3，小于等于182", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fetches the agreed fee rates for one security, market, contract type and term. A flag
        /// set under RequestNC0201DataLock makes a call that arrives while another is running
        /// return at once. On success with a rate, the baseline is filled from the response and
        /// ApplyRateModel is replaced by its clone with the bid handler attached. An empty result
        /// or a failed call blanks the form rates and tells the user. The finally block clears the
        /// flag and releases a pending waiter, even when the call threw.
        /// </summary>
        private async System.Threading.Tasks.Task RequestNC0201DataAsync(ContractVoucherInputViewModel inputmod)
        {
            lock (RequestNC0201DataLock)
            {
                if (_IsRequestNC0201Querying)
                    return;
                _IsRequestNC0201Querying = true;
            }

            try
            {
                int slDays = 0;
                // SL_DAYS is parsed only when IsIntergerNonZero accepts it; otherwise 0 is sent as
                // the term.
                if (!string.IsNullOrWhiteSpace(inputmod?.SL_DAYS) && SecuritiesLendingHelper.IsIntergerNonZero(inputmod?.SL_DAYS))
                {
                    slDays = int.Parse(inputmod?.SL_DAYS);
                }

                CRetVal<ContractVoucherInputViewModel> ret = await CATSAwaitAdapter.QueryCreditAgreeMarginFeeRate(AccountComprehensiveInfo?.CurrentAccount?.AcctType, AccountComprehensiveInfo?.CurrentAccount?.Account, inputmod.MARKET, inputmod.SECU_CODE, inputmod.BUSI_CODE, slDays, "");
                if (ret != null && ret.nRetCode == 0)
                {
                    // Baseline and form rates are rewritten under the CollectionSynchronization
                    // lock.
                    lock (ColSync.GetCollectionSyncLock())
                    {
                        ContractVoucherInputViewModel rate = ret.retVal;
                        if (rate != null)
                        {
                            // The bid rate baseline starts equal to the quoted fee rate, so a
                            // fresh bid entry begins at the minimum that validation allows.
                            _LastApplyRateModel.FeeRate = rate.SL_RATE;
                            _LastApplyRateModel.PreRate = rate.SUB_FEE_RATE;
                            _LastApplyRateModel.PostRate = rate.PENALTY_RATE;
                            _LastApplyRateModel.BidRate = rate.SL_RATE;
                            _LastApplyRateModel.DisRate = rate.DisRate;
                            ApplyRateModel = (RateViewModel)_LastApplyRateModel.Clone();
                            ApplyRateModel.BidRateChangedEvent += ApplyRateModel_BidRateChangedEvent;

                            // BID_FLAG "3" adds rate type "3" to the list and selects it. Any
                            // other flag resets the list to "0" and "1" without changing the
                            // selected type.
                            if (rate.BID_FLAG == "3")
                            {
                                ApplyRateTypeList = EFareWayAndBidType.FilteFareWayAndBidTypeDic(false, new string[] { "0", "1", "3" });
                                ApplyRateType = "3";
                            }
                            else
                            {
                                ApplyRateTypeList = EFareWayAndBidType.FilteFareWayAndBidTypeDic(false, new string[] { "0", "1" });
                            }

                            // The discounted rates are set explicitly because the ApplyRateType
                            // setter does nothing when the type was already "3", and the new
                            // ApplyRateModel carries the fee and pre rates from the response.
                            if (ApplyRateType == "3")
                            {
                                ApplyRateModel.FeeRate = _LastApplyRateModel.DisRate;
                                ApplyRateModel.PreRate = _LastApplyRateModel.DisRate;
                            }
                        }
                        else
                        {
                            ApplyRateModel.FeeRate = "";
                            ApplyRateModel.PreRate = "";
                            ApplyRateModel.PostRate = "";
                            ApplyRateModel.BidRate = "";
                            ApplyRateModel.DisRate = "";
                            MessageBoxUtils.WPFMessageBox.Show("该标的查询不到约定融券费率，不能约券", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                        }
                    }

                    // For the bid type, the pre rate restarts from the new baseline bid rate and
                    // is then refined by UpdateBidPreRate. This runs after the lock, even when the
                    // response held no rate.
                    if (ApplyRateType == "1")
                    {
                        ApplyRateModel.PreRate = _LastApplyRateModel.BidRate;
                        UpdateBidPreRate();
                    }
                }
                else
                {
                    // A failed call blanks every form rate; the baseline keeps its previous
                    // values.
                    ApplyRateModel.FeeRate = "";
                    ApplyRateModel.PreRate = "";
                    ApplyRateModel.PostRate = "";
                    ApplyRateModel.BidRate = "";
                    ApplyRateModel.DisRate = "";
                    WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0201 message query error : {ret?.nRetCode}{ret?.sErrorMsg}");
                    MessageBoxUtils.WPFMessageBox.Show($"约定融券费率查询失败:{ret?.nRetCode}-{ret?.sErrorMsg}", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                }
            }
            finally
            {
                lock (RequestNC0201DataLock)
                {
                    _IsRequestNC0201Querying = false;
                }
                if (_NC0201TaskCompletionSource != null)
                {
                    TaskCompletionSource<bool> completionSource = _NC0201TaskCompletionSource;
                    _NC0201TaskCompletionSource = null;
                    completionSource.TrySetResult(true);
                }
            }
        }

        /// <summary>
        /// Schedules a fee-rate query 300 ms after the last call and drops any previously scheduled
        /// one. Nothing is scheduled while a query is running, so changes made during a query do
        /// not get a query of their own. When the timer fires it reads symbol, contract type and
        /// term as they are then, not as they were at scheduling, and queries only in security mode
        /// with both symbol and contract type set.
        /// </summary>
        private void DebounceRequestNC0201Data()
        {
            if (_IsRequestNC0201Querying)
                return;

            if (_NC0201DebounceTimer != null)
            {
                _NC0201DebounceTimer.Stop();
                _NC0201DebounceTimer = null;
            }

            _NC0201DebounceTimer = new System.Windows.Threading.DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(300) };
            _NC0201DebounceTimer.Tick += (s, e) =>
            {
                _NC0201DebounceTimer.Stop();
                _NC0201DebounceTimer = null;
                if (!IsCheckBasket && !string.IsNullOrWhiteSpace(ApplyOrder.Symbol) && !string.IsNullOrWhiteSpace(ApplyContractType))
                {
                    ContractVoucherInputViewModel input = new ContractVoucherInputViewModel();
                    // Code without suffix, and market "0" for SZ or "1" otherwise. The query sends
                    // an empty fare way.
                    input.SECU_CODE = WHelper.RipExchange(ApplyOrder.Symbol);
                    input.MARKET = WHelper.ExtractExchange(ApplyOrder.Symbol) == "SZ" ? "0" : "1";
                    input.SL_DAYS = ApplyTermDays.ToString();
                    input.BUSI_CODE = ApplyContractType;
                    // Started without awaiting. Errors are handled inside the query, and its
                    // finally block releases the busy flag.
                    _ = RequestNC0201DataAsync(input);
                }
            };
            _NC0201DebounceTimer.Start();
        }

        /// <summary>
        /// Returns at once when no query is running. Otherwise it installs a completion source that
        /// the running query's finally block completes, and awaits it.
        /// </summary>
        private async System.Threading.Tasks.Task WaitForNC0201QueryComplete()
        {
            if (_IsRequestNC0201Querying)
            {
                _NC0201TaskCompletionSource = new TaskCompletionSource<bool>();
                await _NC0201TaskCompletionSource.Task;
            }
        }

        /// <summary>
        /// Loads every detail row for the account, with empty code, market and business filters,
        /// zero term bounds and fare ways "0,3". It builds the term text of each row, replaces the
        /// all-items list, logs usage and exports through ExportData with the command parameter,
        /// all while AsyncDetailNc0002Lock is held. On failure only a message is shown, and the
        /// list keeps its previous rows.
        /// </summary>
        private async void RequestDetailNc0002Data(object param)
        {
            IsDetailQuerying = true;
            CRetVal<List<ContractVoucherInputViewModel>> ret = await CATSAwaitAdapter.QueryCreditAgreeMarginSecu(AccountComprehensiveInfo?.CurrentAccount?.AcctType, AccountComprehensiveInfo?.CurrentAccount?.Account, false, true, string.Empty, string.Empty, string.Empty, 0, 0, "0,3");
            IsDetailQuerying = false;
            if (ret != null && ret.nRetCode == 0)
            {
                lock (AsyncDetailNc0002Lock)
                {
                    ContractVoucherAllItemRspDataSource.Clear();
                    ret.retVal?.ForEach(item =>
                    {
                        if (item.SL_DAYS == item.MAX_SL_DAYS)
                        {
                            item.SL_DAYS_SECTION = item.SL_DAYS + "天";
                            return;
                        }
                        item.SL_DAYS_SECTION = item.SL_DAYS + "-" + item.MAX_SL_DAYS + "天";
                    });
                    ExtensionMethods.AddRange(ContractVoucherAllItemRspDataSource, ret.retVal);
                    ClientUsageLog.GetInstance().AppendLog(ClientUsageLogKey.Statis_MarginFinancingDownload, string.Empty, string.Empty, ",,availablepool,,,");
                    ExportData.ExportDataCommand.Execute(param);
                }
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show($"查询券单明细失败[{ret?.nRetCode}-{ret?.sErrorMsg}]", ResourcesHelper.GetResource<string>("Res_Remind"), true);
            }
        }

        /// <summary>
        /// Needs a selected account. It opens the import dialog modally and reloads orders when the
        /// dialog requests closing.
        /// </summary>
        public void DoAddInstance()
        {
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
            {
                MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再做导入操作", true);
                return;
            }
            ImportContractVoucherViewModel viewModel = new ImportContractVoucherViewModel();
            Window window = new DefaultWindow()
            {
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.CanResizeWithGrip,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Title = "约券数据导入",
                Padding = new Thickness(0, 0, 0, 0),
                Width = 800,
                Height = 495,
                Content = viewModel
            };
            viewModel.RequestClosing += (o, e) =>
            {
                window.Close();
                RefreshEntrustDataCommand.Execute(null);
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Builds the confirmation text from the form and returns true only when the user presses
        /// OK. Security mode shows code and name, basket mode the basket code. The bid rate is
        /// shown for rate type "1" and the fee rate for any other. Auto-postpone lines appear only
        /// when the account has the right, and mode and days only when auto-postpone is on.
        /// AgreeApplyCommand checks for an account before this runs, which the direct
        /// CurrentAccount access relies on.
        /// </summary>
        private bool ComfirmRequestNC0003()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("信用账户：");
            sb.Append(AccountComprehensiveInfo.CurrentAccount.Account);
            sb.Append("\r\n");
            if (!IsCheckBasket)
            {
                sb.Append("证券代码：");
                sb.Append(WHelper.RipExchange(ApplyOrder.Symbol));
                sb.Append("\r\n");
                sb.Append("证券名称：");
                sb.Append(WHelper.GetCommodityName(ApplyOrder.Symbol));
                sb.Append("\r\n");
            }
            else
            {
                sb.Append("篮子代码：");
                sb.Append(ApplyBasketCode);
                sb.Append("\r\n");
            }
            sb.Append("约定模式：");
            sb.Append(EBusiCodeType.GetText(ApplyContractType));
            sb.Append("\r\n");
            sb.Append("申报数量：");
            sb.Append(ApplyOrderQty);
            sb.Append("\r\n");
            sb.Append("约定融券期限：");
            sb.Append(ApplyTermDays);
            sb.Append("\r\n");
            sb.Append("约定日期：");
            sb.Append(ApplyDate.ToString("yyyyMMdd"));
            sb.Append("\r\n");
            sb.Append("日期类型：");
            sb.Append(EDateType.GetText(ApplyDateType));
            sb.Append("\r\n");
            sb.Append("费率类型：");
            sb.Append(EFareWayAndBidType.GetText(ApplyRateType));
            sb.Append("\r\n");
            if ("1" == ApplyRateType)
            {
                sb.Append("约定融券竞价费率：");
                // Rates are shown as entered, with a percent sign appended.
                sb.Append(ApplyRateModel.BidRate + "%");
                sb.Append("\r\n");
            }
            else
            {
                sb.Append("约定融券费率：");
                sb.Append(ApplyRateModel.FeeRate + "%");
                sb.Append("\r\n");
            }
            sb.Append("提前归还费率：");
            sb.Append(ApplyRateModel.PreRate + "%");
            sb.Append("\r\n");
            sb.Append("违约金率：");
            sb.Append(ApplyRateModel.PostRate + "%");
            sb.Append("\r\n");
            if (IsHasAutoForwordpermit)
            {
                sb.Append("自动展期：");
                sb.Append(ApplyAutoPostponeType == 1 ? ResourcesHelper.GetResource<string>("Res_Yes") : ResourcesHelper.GetResource<string>("Res_No"));
                sb.Append("\r\n");
                if (ApplyAutoPostponeType == 1)
                {
                    sb.Append("展期模式：");
                    sb.Append(EAutoPostponeFlag.GetText(ApplyAutoPostPoneMode));
                    sb.Append("\r\n");
                    sb.Append("展期天数：");
                    sb.Append($"{ForwordDays} {ResourcesHelper.GetResource<string>("Res_Day")}");
                    sb.Append("\r\n");
                }
            }

            if (MessageBoxUtils.WPFMessageBox.Show(sb.ToString(), "借入申请确认", MessageBoxButton.OKCancel, true, false) != MessageBoxResult.OK)
                return false;
            return true;
        }

        /// <summary>
        /// On each symbol change with an account selected, resets the rate type to "0", which
        /// restores the baseline rates through the setter, and then schedules a fee-rate query when
        /// symbol and contract type are both set. Basket mode is not checked here; the debounce
        /// tick checks it.
        /// </summary>
        private void ApplyOrderSymbolChanged(object sender, EventArgs e)
        {
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                return;

            ApplyRateType = "0";
            if (!string.IsNullOrWhiteSpace(ApplyOrder.Symbol) && !string.IsNullOrWhiteSpace(ApplyContractType))
            {
                DebounceRequestNC0201Data();
            }
        }

        /// <summary>
        /// The debounce only starts a timer, so the wait ends immediately unless a query was
        /// already running when this was called, in which case it waits for that query.
        /// </summary>
        private async System.Threading.Tasks.Task DebounceRequestNC0201DataAndWait()
        {
            DebounceRequestNC0201Data();
            await WaitForNC0201QueryComplete();
        }

        /// <summary>
        /// Clears the form. With an account, it awaits the qualification query before reloading
        /// orders and the pool, so auto-postpone rights and bid qualification are in place when
        /// results arrive, then picks the account's credit asset. Without an account, it blanks the
        /// asset and clears pool, detail and order lists; basket lists are left as they are.
        /// </summary>
        private async void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            ResetApplyData();
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                await QueryAgreeMarginQualification(AccountComprehensiveInfo.CurrentAccount);
                RefreshEntrustDataCommand.Execute(null);
                RefreshCommand.Execute(null);
                AccountCreditAssetCollection assets = CATSAssetAdapter.Singleton.SubMainlandCreditAssets();
                AccountCreditAsset = assets.FirstOrDefault(p => Helpers.EqualsAcct(p, AccountComprehensiveInfo.CurrentAccount));
            }
            else
            {
                AccountCreditAsset = new AccountCreditAssetViewModel();
                ContractVoucherRspDataSource.Clear();
                ContractVoucherItemRspDataSource.Clear();
                ContractVoucherEntrustRspDataSource.Clear();
            }
        }

        /// <summary>
        /// Cancels the selected orders one by one on a worker task while a wait window is shown,
        /// counting successes and failures and collecting failure messages. Afterwards it closes
        /// the wait window, shows the counts with the messages and reloads orders. A null or empty
        /// selection does nothing. Example: three orders with one rejection show 1 failure and 2
        /// successes, followed by that rejection's message.
        /// </summary>
        private async void SyncRequestNC0006Data(IList<AgreeMarginEntrustViewModel> listmods)
        {
            if (listmods != null && listmods.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                int failcount = 0;
                int successcount = 0;
                Window waitWindow = SecuritiesLendingHelper.ShowWaitWindow();
                // Each cancellation is awaited before the next, so requests go out in selection
                // order, one at a time, and only this loop touches the counters and the message
                // builder.
                await System.Threading.Tasks.Task.Run(async () =>
                {
                    foreach (AgreeMarginEntrustViewModel mod in listmods)
                    {
                        Tuple<int, string> result = await RequestNC0006Data(mod);
                        if (result.Item1 != 0)
                        {
                            failcount++;
                            sb.Append(result.Item2);
                            sb.Append("\r\n");
                        }
                        else
                        {
                            successcount++;
                        }
                    }
                });
                waitWindow.Close();
                MessageBoxUtils.WPFMessageBox.Show($"委托撤单结果: [失败= {failcount} 条],[成功= {successcount} 条]." + "\r\n\r\n" + (failcount > 0 ? "失败结果如下:\r\n\r\n" + sb.ToString() : string.Empty), ResourcesHelper.GetResource<string>("Res_Remind"), true);
                RefreshEntrustDataCommand.Execute(null);
            }
        }

        /// <summary>
        /// Cancels one order by AppNo. It returns code -1 with a fixed message when no result came
        /// back, 0 on success, and otherwise the server's code and message, which are also logged.
        /// </summary>
        private async System.Threading.Tasks.Task<Tuple<int, string>> RequestNC0006Data(AgreeMarginEntrustViewModel mod)
        {
            ModelAccount account = AccountComprehensiveInfo?.CurrentAccount;
            CRetVal<ContractVoucherInputViewModel> ret = await CATSAwaitAdapter.DoAgreeMarginCancelApplyOrder(account?.AcctType, account?.Account, mod?.AppNo);
            if (ret == null)
                return new Tuple<int, string>(-1, "委托撤单失败");
            if (ret.nRetCode == 0)
                return new Tuple<int, string>(0, "委托撤单成功");

            WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0006 message query error : {ret.nRetCode}-{ret.sErrorMsg}");
            return new Tuple<int, string>(ret.nRetCode, ret.sErrorMsg);
        }

        /// <summary>
        /// Blocks any typed text containing a character other than digits, dot or minus, then
        /// adjusts MaxLength from the text the box holds when the event is raised.
        /// </summary>
        public void IsAllowedInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9.-]+");
            e.Handled = regex.IsMatch(e.Text);
            TextBox textBox = e.OriginalSource as TextBox;
            if (textBox != null && !string.IsNullOrWhiteSpace(textBox.Text))
            {
                // Example: text 12 has no dot, so the cap is 10 characters; text 12. ends with a
                // dot, so the cap becomes 5, leaving room for two decimals; text 12.3 keeps the
                // cap set earlier.
                if (textBox.Text.Substring(textBox.Text.Length - 1) != ".")
                {
                    if (!textBox.Text.Contains("."))
                    {
                        textBox.MaxLength = 10;
                    }
                }
                else
                {
                    textBox.MaxLength = textBox.Text.Length + 2;
                }
            }
        }

        /// <summary>
        /// Loads the rows of SelectBasketItem, identified by its number, code and name, and
        /// replaces the basket detail list under RequestNC0002DataLock. Failures clear the list and
        /// show a message. SelectBasketItem must be set, which the timer tick checks before
        /// calling.
        /// </summary>
        private async void QueryBasketDetailInfo(ModelAccount CurrentAccount)
        {
            if (CurrentAccount == null)
                return;

            string account = CurrentAccount.Account;
            CRetVal<List<QueryBasketDetailViewModel>> ret = await CATSAwaitAdapter.QueryAgreeMarginBasketDetailInfo(CurrentAccount.AcctType, account, "1", SelectBasketItem.BasketNo, SelectBasketItem.BasketCode, SelectBasketItem.BasketName);
            if (ret != null && ret.nRetCode == 0)
            {
                lock (RequestNC0002DataLock)
                {
                    BasketDetailRspDataSource.Clear();
                    if (ret.retVal?.Count > 0)
                    {
                        ExtensionMethods.AddRange(BasketDetailRspDataSource, ret.retVal);
                    }
                }
            }
            else
            {
                BasketDetailRspDataSource.Clear();
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0103 message query error :{ret?.nRetCode},{ret?.sErrorMsg}");
                MessageBoxUtils.WPFMessageBox.Show($"篮子查询失败:[{ret?.nRetCode}]{ret?.sErrorMsg}", ResourcesHelper.GetResource<string>("Res_Remind"), true);
            }

            await Application.Current.Dispatcher.BeginInvoke(new Action(() => CommandManager.InvalidateRequerySuggested()));
        }

        /// <summary>
        /// Loads baskets for the account, filtered by QueryBasketCode and QueryBasketType. It
        /// replaces the basket list and empties the detail list, since the selected basket may no
        /// longer be present. It reuses IsRequestNC0002Querying, so RefreshCommand is also disabled
        /// during the basket query.
        /// </summary>
        private async void QueryBasketInfo(ModelAccount CurrentAccount)
        {
            if (CurrentAccount == null)
                return;

            string account = CurrentAccount?.Account;
            string acctType = CurrentAccount?.AcctType;
            IsRequestNC0002Querying = true;
            // Query flag "0" for a blank basket code and "1" when a code is given.
            CRetVal<List<QueryBasketViewModel>> ret = await CATSAwaitAdapter.QueryAgreeMarginBasketInfo(acctType, account, string.IsNullOrWhiteSpace(QueryBasketCode) ? "0" : "1", "", QueryBasketCode, "", QueryBasketType);
            IsRequestNC0002Querying = false;
            if (ret != null && ret.nRetCode == 0)
            {
                lock (RequestNC0002DataLock)
                {
                    BasketRspDataSource.Clear();
                    BasketDetailRspDataSource.Clear();
                    if (ret.retVal?.Count > 0)
                    {
                        ExtensionMethods.AddRange(BasketRspDataSource, ret.retVal);
                    }
                }
            }
            else
            {
                BasketRspDataSource.Clear();
                BasketDetailRspDataSource.Clear();
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0102 message query error :{ret?.nRetCode},{ret?.sErrorMsg}");
                MessageBoxUtils.WPFMessageBox.Show($"篮子查询失败:[{ret?.nRetCode}]{ret?.sErrorMsg}", ResourcesHelper.GetResource<string>("Res_Remind"), true);
            }

            await Application.Current.Dispatcher.BeginInvoke(new Action(() => CommandManager.InvalidateRequerySuggested()));
        }

        #region 命令

        public ICommand _AddCustomerStockCommand;
        /// <summary>
        /// Commands here are created on first read and cached, so every binding shares one
        /// instance.
        /// </summary>
        public ICommand AddCustomerStockCommand
        {
            get
            {
                if (_AddCustomerStockCommand == null)
                {
                    _AddCustomerStockCommand = new RelayCommand(o => DoAddCustomerStockInstance());
                }
                return _AddCustomerStockCommand;
            }
        }

        private ICommand _RefreshCommand;
        /// <summary>
        /// Reloads whatever the active filter shows: baskets on the basket filter, with both
        /// securities lists emptied, and the pool otherwise. Disabled while IsRequestNC0002Querying
        /// is true.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(param =>
                    {
                        if (CheckedOrderText == _OrderBasketText)
                        {
                            ContractVoucherRspDataSource.Clear();
                            ContractVoucherItemRspDataSource.Clear();
                            QueryBasketInfo(AccountComprehensiveInfo?.CurrentAccount);
                            return;
                        }
                        RequestNC0002Data();
                    }, param => !IsRequestNC0002Querying);
                }
                return _RefreshCommand;
            }
        }

        public ICommand _AddBasketCommand;
        /// <summary>
        /// Shows a message and stops when no account is selected; otherwise opens the basket
        /// dialog.
        /// </summary>
        public ICommand AddBasketCommand
        {
            get
            {
                if (_AddBasketCommand == null)
                {
                    _AddBasketCommand = new RelayCommand(o =>
                    {
                        if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再进行篮子管理操作", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                            return;
                        }
                        DoAddBasketInstance();
                    });
                }
                return _AddBasketCommand;
            }
        }

        private ICommand _RefreshEntrustDataCommand;
        /// <summary>
        /// Does nothing when no account is selected. Setters, dialogs, cancellation and submission
        /// all reuse it to reload orders.
        /// </summary>
        public ICommand RefreshEntrustDataCommand
        {
            get
            {
                if (_RefreshEntrustDataCommand == null)
                {
                    _RefreshEntrustDataCommand = new RelayCommand(o =>
                    {
                        if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                            return;
                        RefreshEntrustData();
                    });
                }
                return _RefreshEntrustDataCommand;
            }
        }

        private ICommand _ExportNc0002DetailCommand;
        /// <summary>
        /// Passes the command parameter on to the export. Disabled while IsDetailQuerying is true.
        /// </summary>
        public ICommand ExportNc0002DetailCommand
        {
            get
            {
                if (_ExportNc0002DetailCommand == null)
                {
                    _ExportNc0002DetailCommand = new RelayCommand(param =>
                    {
                        if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                            return;
                        RequestDetailNc0002Data(param);
                    }, param => !IsDetailQuerying);
                }
                return _ExportNc0002DetailCommand;
            }
        }

        private ICommand agreeApplyCommand;
        /// <summary>
        /// Requires an account, then validation passes, then RequestNC0003Data shows the
        /// confirmation and submits. Enabled only while no submission is running.
        /// </summary>
        public ICommand AgreeApplyCommand
        {
            get
            {
                if (agreeApplyCommand == null)
                {
                    agreeApplyCommand = new RelayCommand(param =>
                    {
                        if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再进行约券操作", ResourcesHelper.GetResource<string>("Res_Remind"), true);
                            return;
                        }
                        if (IsNc0003DataValid())
                        {
                            RequestNC0003Data();
                        }
                    }, param => IsNc0003Querying);
                }
                return agreeApplyCommand;
            }
        }

        private ICommand resetCommand;
        /// <summary>
        /// Resets the form to defaults without touching any result list.
        /// </summary>
        public ICommand ResetCommand
        {
            get
            {
                if (resetCommand == null)
                {
                    resetCommand = new RelayCommand(param => ResetApplyData());
                }
                return resetCommand;
            }
        }

        public ICommand _addinstancedelaycommand;
        /// <summary>
        /// Opens the import dialog through DoAddInstance.
        /// </summary>
        public ICommand AddInstanceDelayCommand
        {
            get
            {
                if (_addinstancedelaycommand == null)
                {
                    _addinstancedelaycommand = new RelayCommand(o => DoAddInstance());
                }
                return _addinstancedelaycommand;
            }
        }

        private ICommand _CancelEntrustOrderCommand;
        /// <summary>
        /// Asks for confirmation, then cancels every selected order. Enabled only when at least one
        /// row is selected.
        /// </summary>
        public ICommand CancelEntrustOrderCommand
        {
            get
            {
                if (_CancelEntrustOrderCommand == null)
                {
                    _CancelEntrustOrderCommand = new RelayCommand(o =>
                    {
                        if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource<string>("Res_AreYouSureToCancelTheOrder")), ResourcesHelper.GetResource<string>("Res_Remind"), MessageBoxButton.YesNo, true, false) != MessageBoxResult.Yes)
                            return;
                        IList<AgreeMarginEntrustViewModel> selectedItems = SelectionManager.GetSelectedItems<AgreeMarginEntrustViewModel>();
                        SyncRequestNC0006Data(selectedItems);
                    }, o => SelectionManager.SelectedCount > 0);
                }
                return _CancelEntrustOrderCommand;
            }
        }

        public ICommand _AddCustomEntrustCommand;
        /// <summary>
        /// Opens the custom order dialog, which requires an account.
        /// </summary>
        public ICommand AddCustomEntrustCommand
        {
            get
            {
                if (_AddCustomEntrustCommand == null)
                {
                    _AddCustomEntrustCommand = new RelayCommand(o => DoAddCustomeEntrustInstance());
                }
                return _AddCustomEntrustCommand;
            }
        }

        private ICommand _RefreshBasketEntrustDataCommand;
        /// <summary>
        /// Opens a modal window with the sub-orders of the basket order passed as parameter. A
        /// parameter that is not an AgreeMarginEntrustViewModel reaches BasketItemEntrustViewMode
        /// as null.
        /// </summary>
        public ICommand RefreshBasketEntrustDataCommand
        {
            get
            {
                if (_RefreshBasketEntrustDataCommand == null)
                {
                    _RefreshBasketEntrustDataCommand = new RelayCommand(p =>
                    {
                        BasketItemEntrustViewMode viewModel = new BasketItemEntrustViewMode(p as AgreeMarginEntrustViewModel);
                        DefaultWindow window = new DefaultWindow()
                        {
                            Title = "篮子子委托详细",
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 800,
                            Height = 495,
                            Content = viewModel
                        };
                        viewModel.RequestClose += (o, e) => window.Close();
                        window.ShowDialog();
                    });
                }
                return _RefreshBasketEntrustDataCommand;
            }
        }

        #endregion
    }
}
