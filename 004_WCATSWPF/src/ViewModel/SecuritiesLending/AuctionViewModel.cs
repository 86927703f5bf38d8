/*
 * Runs a securities-lending auction screen for the chosen credit account, calling CATSAwaitAdapter
 * to check bid permission (RefreshNC0301Data), load bid rounds (RefreshNC0303Data) and bid orders
 * (RefreshNC0306Data), fetch one round's detail (SyncRefreshNC0304Data), submit an order
 * (RefreshNC0305Data) and cancel orders (SyncRefreshNC0307Data). Permission results are cached per
 * account, and once granted the round list and then the order list are fetched. Both lists are
 * kept unfiltered in private lists and copied into bound collections by symbol and status filters.
 * Selecting a round or an order starts a short debounce timer that loads the round detail and
 * fills the editable term, amount and rate fields. An optional two-second timer re-reads that
 * detail, and ReSetData clears the selection state whenever lists or accounts change.
 */
using CATSBizManager_CSharp;
using DynamicData;
using MessageBoxUtils;
using Newtonsoft.Json.Linq;
using PaaSLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reactive;
using System.Runtime.Versioning;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;


namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AuctionViewModel : BaseViewModel
    {
        #region Constructor

        /// <summary>
        /// Static, so every instance of this view model shares it; SyncRefreshNC0304Data holds it
        /// while it applies a detail result, so two results finishing close together are not
        /// applied at the same time.
        /// </summary>
        public static readonly object Nc0304Lock = new object();

        #region public members
        public override int LayoutRegionCount => 5;

        #region avaliable trade qurey info and order submit

        /// <summary>
        /// Starts false and becomes true only after the permission check passes, the account is
        /// found in the permission cache, or the informed-consent form reports success.
        /// </summary>
        private bool _IsHasBidPermission = false;
        public bool IsHasBidPermission
        {
            get => _IsHasBidPermission;
            private set
            {
                if (_IsHasBidPermission != value)
                {
                    _IsHasBidPermission = value;
                    OnPropertyChanged(nameof(IsHasBidPermission));
                }
            }
        }

        #region OrderViewModel

        private OrderViewModel _order;
        public OrderViewModel Order
        {
            get => _order;
            private set
            {
                if (_order != value)
                {
                    _order = value;
                    OnPropertyChanged(nameof(Order));
                }
            }
        }

        #endregion

        #region 每次新提交的拍单需要更新的控件字段

        /// <summary>
        /// Set to true by SyncRefreshNC0304Data every time a detail result comes back, even a
        /// failed one, and set back to false by ReSetData.
        /// </summary>
        private bool _IsComboxSelectEnable = false;
        public bool IsComboxSelectEnable
        {
            get => _IsComboxSelectEnable;
            private set
            {
                if (_IsComboxSelectEnable != value)
                {
                    _IsComboxSelectEnable = value;
                    OnPropertyChanged(nameof(IsComboxSelectEnable));
                }
            }
        }

        #endregion

        #endregion

        #region for Account

        #region AcctComprehensiveInfo

        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get => _AccountComprehensiveInfo;
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged(nameof(AccountComprehensiveInfo));
                }
            }
        }

        #endregion

        #endregion

        #region for Bid Rund Table

        /// <summary>
        /// Holds the bid rounds shown in the table, a filtered copy of AuctionPrameMods; the filter
        /// is the selected bid status plus the exchange-stripped Order.Symbol, and it is rebuilt by
        /// RefreshNC0303Data, the SelectBidStatus setter and Order_SymbolChanged.
        /// </summary>
        private ObservableCollection<AuctionPrameViewModel> nc0303RspCollection = new ObservableCollection<AuctionPrameViewModel>();
        public ObservableCollection<AuctionPrameViewModel> Nc0303RspCollection
        {
            get => nc0303RspCollection;
            set
            {
                if (nc0303RspCollection != value)
                {
                    nc0303RspCollection = value;
                    OnPropertyChanged(nameof(Nc0303RspCollection));
                }
            }
        }

        /// <summary>
        /// Selecting a round switches the screen to round mode, clears all detail and input fields,
        /// and then starts the debounce timer that loads the round's detail. Clearing the selection
        /// instead turns off auto-refresh and the two-second timer.
        /// </summary>
        private AuctionPrameViewModel nc0303RspCollectionSelectedItem;
        public AuctionPrameViewModel Nc0303RspCollectionSelectedItem
        {
            get => nc0303RspCollectionSelectedItem;
            set
            {
                if (nc0303RspCollectionSelectedItem != value)
                {
                    nc0303RspCollectionSelectedItem = value;
                    OnPropertyChanged(nameof(Nc0303RspCollectionSelectedItem));
                    // The two selection flags tell SyncRefreshNC0304Data which row's values to
                    // copy into the input fields, so they are set before ReSetData and before the
                    // detail request.
                    if (Nc0303RspCollectionSelectedItem != null)
                    {
                        IsSelectNc0306Data = false;
                        IsSelectNc0303Data = true;
                        DicBidSessionStatusList = EBidSessionStatus.FilteEBidSessionStatusDic("0", "1");//竞拍场次只能查状态竞拍中、协商成功
                    }
                    else
                    {
                        IsSelectNc0303Data = false;
                        IsAutoRefreshCheck = false;
                        StartStopReqNc0304Timer(false);
                        DicBidSessionStatusList = EBidSessionStatus.FilteEBidSessionStatusDic("0");//竞拍场次切回竞拍报单页查状态竞拍中以及父页面所有状态
                    }

                    // ReSetData runs after the flags are set and clears _BID_CODE, so the
                    // two-second tick stops querying the old round until the debounce timer stores
                    // the new code.
                    ReSetData();
                    if (Nc0303RspCollectionSelectedItem != null && !string.IsNullOrWhiteSpace(Nc0303RspCollectionSelectedItem.BID_CODE))
                    {
                        // Stamping the time before enabling the timer restarts the wait. If the
                        // user selects rows quickly one after another, only the last selection's
                        // code is queried once the delay has passed.
                        _LatestSelectFilterTime = DateTime.Now;
                        QueryBidRoundDetailTimer(true);
                    }
                    else IsCanRefresh = false;
                }
            }
        }
        /// <summary>
        /// Debounce timer for round selection; it is created once, then turned on and off through
        /// IsEnabled, and shares _LatestSelectFilterTime with the selected-item setter.
        /// </summary>
        DispatcherTimer _QueryBidRoundTimer;
        DateTime _LatestSelectFilterTime = DateTime.MinValue;
        object _TimerLock = new object();
        /// <summary>
        /// The first call with true builds a 20 ms timer and starts it. Later calls only toggle
        /// IsEnabled, and a false call before the timer exists does nothing.
        /// </summary>
        private void QueryBidRoundDetailTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_QueryBidRoundTimer == null)
                {
                    if (bEnable)
                    {
                        _QueryBidRoundTimer = new DispatcherTimer();
                        _QueryBidRoundTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _QueryBidRoundTimer.Tick += delegate (object sender, EventArgs arg)
                        {
                            // The condition compares the millisecond part of the time since the
                            // last selection with 200. Because ticks come every 20 ms, a selection
                            // made at t=0 passes the check at the first tick at or after about 200
                            // ms.
                            if ((DateTime.Now - _LatestSelectFilterTime).Milliseconds >= 200)
                            {
                                // The tick already runs on the dispatcher thread, so the detail
                                // query is queued on that same dispatcher rather than started
                                // inside the tick handler. The lambda reads the selected item when
                                // it runs, not when it was queued.
                                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                                {
                                    _BID_CODE = nc0303RspCollectionSelectedItem.BID_CODE;
                                    SyncRefreshNC0304Data(_BID_CODE);
                                    IsCanRefresh = true;
                                }));
                                // The timer is disabled before the queued query runs, so each
                                // selection produces one query until the setter enables the timer
                                // again.
                                QueryBidRoundDetailTimer(false);
                            }
                        };
                        _QueryBidRoundTimer.Start();
                    }
                }
                else _QueryBidRoundTimer.IsEnabled = bEnable;
            }
        }

        /// <summary>
        /// Turning this on starts the two-second detail timer, but only while a round or an order
        /// with a non-blank BID_CODE is selected. Any other change, including turning it off, stops
        /// the timer.
        /// </summary>
        private bool _IsAutoRefreshCheck = false;
        public bool IsAutoRefreshCheck
        {
            get => _IsAutoRefreshCheck;
            set
            {
                if (_IsAutoRefreshCheck != value)
                {
                    _IsAutoRefreshCheck = value;
                    OnPropertyChanged(nameof(IsAutoRefreshCheck));
                    if (IsAutoRefreshCheck
                        && ((nc0303RspCollectionSelectedItem != null && !string.IsNullOrWhiteSpace(nc0303RspCollectionSelectedItem.BID_CODE))
                        || (Nc0306RspData != null && !string.IsNullOrWhiteSpace(Nc0306RspData.BID_CODE))))
                        StartStopReqNc0304Timer(true);
                    else StartStopReqNc0304Timer(false);
                }
            }
        }
        #endregion

        #region for Auction Item Table

        private AuctionPrameViewModel nc0304RspData;
        public AuctionPrameViewModel Nc0304RspData
        {
            get => nc0304RspData;
            set
            {
                if (nc0304RspData != value)
                {
                    nc0304RspData = value;
                    OnPropertyChanged(nameof(Nc0304RspData));
                }
            }
        }

        /// <summary>
        /// Builds the 2-second timer on the first start and reuses it after that by toggling
        /// IsEnabled. Stopping before the timer was ever created is a no-op.
        /// </summary>
        public void StartStopReqNc0304Timer(bool start)
        {
            if (start)
            {
                if (_NC0304RefreshTimer == null)
                {
                    _NC0304RefreshTimer = new DispatcherTimer();
                    _NC0304RefreshTimer.Tick += Nc0304Timer_Tick;
                    _NC0304RefreshTimer.Interval = TimeSpan.FromSeconds(2);
                    _NC0304RefreshTimer.IsEnabled = true;
                    _NC0304RefreshTimer.Start();
                }
                else _NC0304RefreshTimer.IsEnabled = true;
            }
            else
            {
                if (_NC0304RefreshTimer != null) _NC0304RefreshTimer.IsEnabled = false;
            }
        }

        /// <summary>
        /// Shared with StartStopReqNc0304Timer; there is at most one instance for the life of the
        /// view model.
        /// </summary>
        DispatcherTimer _NC0304RefreshTimer;
        /// <summary>
        /// Flag that tells SyncRefreshNC0304Data a call came from the timer, so it does not
        /// overwrite values the user is typing.
        /// </summary>
        private bool _IsTimerRefresh = false;
        private void Nc0304Timer_Tick(object sender, EventArgs e)
        {
            // ReSetData blanks _BID_CODE, so ticks after a reset skip the query until a new
            // selection stores a code.
            if (!string.IsNullOrWhiteSpace(_BID_CODE))
            {
                // SyncRefreshNC0304Data reads this flag before its first await. Setting it just
                // before the call and clearing it just after is therefore enough for that call to
                // see true.
                _IsTimerRefresh = true;
                SyncRefreshNC0304Data(_BID_CODE);//竞拍场次通过自动查询
                _IsTimerRefresh = false;
            }
        }

        #endregion

        #region for Auction Order Detail Table

        private AuctionPrameViewModel nc0306RspData;
        private bool isSelectNc0306Data;
        /// <summary>
        /// Set together with IsSelectNc0306Data so that at most one of them is true after any
        /// selection change; SyncRefreshNC0304Data uses them to choose the source of the input
        /// values.
        /// </summary>
        private bool IsSelectNc0303Data { get; set; } = false;
        public bool IsSelectNc0306Data
        {
            get => isSelectNc0306Data;
            set
            {
                if (this.isSelectNc0306Data != value)
                {
                    this.isSelectNc0306Data = value;
                    OnPropertyChanged(nameof(IsSelectNc0306Data));
                }
            }
        }

        /// <summary>
        /// Selecting an order row puts the screen in order mode and starts the order debounce
        /// timer. Clearing the order either resets everything, when no round is selected, or falls
        /// back to the selected round and reloads its detail at once.
        /// </summary>
        public AuctionPrameViewModel Nc0306RspData
        {
            get => nc0306RspData;
            set
            {
                if (nc0306RspData != value)
                {
                    nc0306RspData = value;
                    if (Nc0306RspData != null)
                    {
                        IsSelectNc0306Data = true;
                        IsSelectNc0303Data = false;
                        if (!string.IsNullOrWhiteSpace(Nc0306RspData.BID_CODE))
                        {
                            _LatestSelect0306DataFilterTime = DateTime.Now;
                            Query0306DataTimer(true);
                        }
                        else IsCanRefresh = false;
                    }
                    else
                    {
                        // ReSetData below assigns null to this property again. By then the backing
                        // field is already null, so that inner assignment is a no-op and the
                        // recursion stops after one level.
                        if (Nc0303RspCollectionSelectedItem == null)
                        {
                            IsAutoRefreshCheck = false;
                            StartStopReqNc0304Timer(false);
                            IsCanRefresh = false;
                            ReSetData();
                        }
                        else
                        {
                            IsSelectNc0303Data = true;
                            // This reload runs immediately, with no debounce, because it returns
                            // to a round that is already selected.
                            SyncRefreshNC0304Data(Nc0303RspCollectionSelectedItem?.BID_CODE);
                        }

                        IsSelectNc0306Data = false;
                    }
                    // The change notice is raised last, after the selection flags and any reset,
                    // so bindings see the final state.
                    OnPropertyChanged(nameof(Nc0306RspData));
                }
            }
        }

        /// <summary>
        /// Holds the orders shown in the order table, a filtered copy of Nc0306Mods. The
        /// constructor wraps this exact instance in CollctionView, so replacing it through the
        /// setter would leave the view and SelectionManager pointing at the old collection.
        /// </summary>
        private ObservableCollection<AuctionPrameViewModel> nc0306RspCollection = new ObservableCollection<AuctionPrameViewModel>();
        public ObservableCollection<AuctionPrameViewModel> Nc0306RspCollection
        {
            get => nc0306RspCollection;
            set
            {
                if (nc0306RspCollection != value)
                {
                    nc0306RspCollection = value;
                    OnPropertyChanged(nameof(Nc0306RspCollection));
                }
            }
        }

        /// <summary>
        /// Debounce timer for order selection. It works the same way as _QueryBidRoundTimer but
        /// reads the BID_CODE of Nc0306RspData.
        /// </summary>
        DispatcherTimer _Query0306Timer;
        DateTime _LatestSelect0306DataFilterTime = DateTime.MinValue;
        object _SelectTimerLock = new object();
        /// <summary>
        /// Creates the 20 ms timer on the first enable and only toggles IsEnabled after that. A
        /// disable request before creation is ignored.
        /// </summary>
        private void Query0306DataTimer(bool bEnable)
        {
            lock (_SelectTimerLock)
            {
                if (_Query0306Timer == null)
                {
                    if (bEnable)
                    {
                        _Query0306Timer = new DispatcherTimer();
                        _Query0306Timer.Interval = TimeSpan.FromMilliseconds(20);
                        _Query0306Timer.Tick += delegate (object sender, EventArgs arg)
                        {
                            // Same check as the round timer: the millisecond part of the time
                            // since the last order selection must reach 200 before the query is
                            // queued and the timer disabled.
                            if ((DateTime.Now - _LatestSelect0306DataFilterTime).Milliseconds >= 200)
                            {
                                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Storing the code in _BID_CODE also points the two-second
                                    // auto-refresh and the manual refresh command at this order's
                                    // round.
                                    _BID_CODE = Nc0306RspData.BID_CODE;
                                    SyncRefreshNC0304Data(Nc0306RspData.BID_CODE);
                                    IsCanRefresh = true;
                                }));
                                Query0306DataTimer(false);
                            }
                        };
                        _Query0306Timer.Start();
                    }
                }
                else _Query0306Timer.IsEnabled = bEnable;
            }
        }

        public Dictionary<string, string> _EBidStatusList = EBidStatus.FilteEBidStatusDic(true, "0","1","2","3");//父页面所有状态
        public Dictionary<string, string> _DicBidSessionStatusList = EBidSessionStatus.FilteEBidSessionStatusDic("0");//竞拍场次切回竞拍报单页查状态竞拍中以及父页面所有状态

        #region 竞拍场次筛选条件

        private string _SelectCount;
        public string SelectCount
        {
            get => _SelectCount;
            set
            {
                if (_SelectCount != value)
                {
                    _SelectCount = value;
                    OnPropertyChanged(nameof(SelectCount));
                }
            }
        }

        /// <summary>
        /// Holds the rate input as text, for example "3.50%". When a round detail is loaded, any
        /// numeric entry is rewritten to two decimals plus a percent sign.
        /// </summary>
        private string _START_RATE_REMARK;
        public string START_RATE_REMARK
        {
            get => _START_RATE_REMARK;
            set
            {
                if (_START_RATE_REMARK != value)
                {
                    _START_RATE_REMARK = value;
                    OnPropertyChanged(nameof(START_RATE_REMARK));
                    // The check only runs while Nc0304RspData is set, so ReSetData (which clears
                    // Nc0304RspData first) can blank this field without the string being parsed.
                    if (Nc0304RspData != null && ExtensionMethods.IsDoubleNotNaN(value.TrimEnd('%')))
                    {
                        // The backing field is written directly, so this normalisation does not
                        // re-enter the setter. For example "3.5" or "3.5%" becomes "3.50%", and a
                        // second change notice publishes it.
                        _START_RATE_REMARK = $"{double.Parse(value.TrimEnd('%')).ToString("0.00")}%";
                        OnPropertyChanged(nameof(START_RATE_REMARK));
                    }
                }
            }
        }

        /// <summary>
        /// Holds the term input. While a round detail is loaded, any non-blank value that fails
        /// IsIntergerNonZero is replaced by an empty string.
        /// </summary>
        private string _MIN_SL_DAYS;
        public string MIN_SL_DAYS
        {
            get => _MIN_SL_DAYS;
            set
            {
                if (_MIN_SL_DAYS != value)
                {
                    _MIN_SL_DAYS = value;
                    OnPropertyChanged(nameof(MIN_SL_DAYS));
                }

                // These checks run even when the value did not change, and a blank value ends them
                // early; that early return is also what ends the recursive blank assignment below.
                if (string.IsNullOrWhiteSpace(MIN_SL_DAYS)) return;

                if (Nc0304RspData != null
                    && !SecuritiesLendingHelper.IsIntergerNonZero(MIN_SL_DAYS))
                {
                    // Assigning through the property rather than the field raises the change
                    // notice so the bound text box clears.
                    MIN_SL_DAYS = string.Empty;
                    return;
                }
            }
        }

        private string _MIN_AMOUNT;
        public string MIN_AMOUNT
        {
            get => _MIN_AMOUNT;
            set
            {
                if (_MIN_AMOUNT != value)
                {
                    _MIN_AMOUNT = value;
                    OnPropertyChanged(nameof(MIN_AMOUNT));
                }
            }
        }

        /// <summary>
        /// Backing field for the bid-status filter; an empty string means no status filter.
        /// </summary>
        private string _SelectBidStatus;
        public Dictionary<string, string> EBidStatusList
        {
            get => _EBidStatusList;
            set
            {
                if (_EBidStatusList != value)
                {
                    _EBidStatusList = value;
                    OnPropertyChanged(nameof(EBidStatusList));
                }
            }
        }
        /// <summary>
        /// Full, unfiltered NC0303 result. Only RefreshNC0303Data fills it, and Nc0303RspCollection
        /// is rebuilt from it whenever the status or symbol filter changes.
        /// </summary>
        private List<AuctionPrameViewModel> AuctionPrameMods = new List<AuctionPrameViewModel>();
        /// <summary>
        /// Changing the status rebuilds the round table from AuctionPrameMods. Empty means all
        /// statuses, otherwise BID_STATUS must match, and a non-blank Order.Symbol further limits
        /// rows to the stripped security code.
        /// </summary>
        public string SelectBidStatus
        {
            get => _SelectBidStatus;
            set
            {
                if (_SelectBidStatus != value)
                {
                    _SelectBidStatus = value;
                    OnPropertyChanged(nameof(SelectBidStatus));
                    if (AuctionPrameMods != null && AuctionPrameMods.Count > 0)
                    {
                        // The list is cleared and ReSetData is called first, so a round selected
                        // before the filter change is not left showing its detail.
                        nc0303RspCollection.Clear();
                        ReSetData();
                        if (string.Equals(string.Empty, _SelectBidStatus))
                        {
                            if (string.IsNullOrWhiteSpace(Order.Symbol))
                                AuctionPrameMods.ForEach(p => nc0303RspCollection.Add(p));
                            else AuctionPrameMods.FindAll(a => a.SECU_CODE == WHelper.RipExchange(Order.Symbol)).ForEach(p => nc0303RspCollection.Add(p));
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(Order.Symbol))
                                AuctionPrameMods.FindAll(a => a.BID_STATUS == _SelectBidStatus).ForEach(p => nc0303RspCollection.Add(p));
                            else AuctionPrameMods.FindAll(a => a.BID_STATUS == _SelectBidStatus && a.SECU_CODE == WHelper.RipExchange(Order.Symbol)).ForEach(p => nc0303RspCollection.Add(p));
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Backing field for the order filter; ReSetData sets it to "0", which shows all orders.
        /// </summary>
        private string _SelectBidSessionStatus;
        public Dictionary<string, string> DicBidSessionStatusList
        {
            get => _DicBidSessionStatusList;
            set
            {
                if (_DicBidSessionStatusList != value)
                {
                    _DicBidSessionStatusList = value;
                    OnPropertyChanged(nameof(DicBidSessionStatusList));
                }
            }
        }

        /// <summary>
        /// "0" shows every loaded order (optionally filtered by QueryOrder.Symbol). Any other value
        /// keeps only orders whose BID_CODE equals the round currently shown in Nc0304RspData.
        /// </summary>
        public string SelectBidSessionStatus
        {
            get => _SelectBidSessionStatus;
            set
            {
                if (_SelectBidSessionStatus != value)
                {
                    _SelectBidSessionStatus = value;
                    OnPropertyChanged(nameof(SelectBidSessionStatus));
                    // Does nothing until RefreshNC0306Data has loaded orders, so a status change
                    // on an empty list leaves the table untouched.
                    if (Nc0306Mods != null && Nc0306Mods.Count > 0)
                    {
                        Nc0306RspCollection.Clear();
                        if (string.Equals("0", _SelectBidSessionStatus))
                        {
                            if (string.IsNullOrWhiteSpace(QueryOrder.Symbol))
                                Nc0306Mods.ForEach(p => Nc0306RspCollection.Add(p));
                            else
                            {
                                string SECU_CODE = WHelper.RipExchange(QueryOrder.Symbol);
                                Nc0306Mods.FindAll(a => a.SECU_CODE == SECU_CODE).ForEach(p => Nc0306RspCollection.Add(p));
                            }
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(QueryOrder.Symbol))
                                Nc0306Mods.FindAll(a => a.BID_CODE == Nc0304RspData?.BID_CODE).ForEach(p => Nc0306RspCollection.Add(p));
                            else
                            {
                                string SECU_CODE = WHelper.RipExchange(QueryOrder.Symbol);
                                Nc0306Mods.FindAll(a => a.BID_CODE == Nc0304RspData?.BID_CODE && a.SECU_CODE == SECU_CODE).ForEach(p => Nc0306RspCollection.Add(p));
                            }
                        }
                        // Re-runs, on the rebuilt table, the same EditCommand call with "0" that
                        // the constructor makes on SelectionManager.
                        SelectionManager.EditCommand.Execute("0");
                    }
                }

            }

        }
        #endregion

        #endregion

        #region Command

        #region For NC0303

        /// <summary>
        /// Manual refresh of the shown round detail. It uses the stored _BID_CODE, which stays
        /// blank until a debounce timer has stored a code.
        /// </summary>
        private ICommand _RefreshComand;
        public ICommand RefreshComand
        {
            get
            {
                if (_RefreshComand == null)
                    _RefreshComand = new RelayCommand(param =>
                    {
                        SyncRefreshNC0304Data(_BID_CODE);//竞拍场次查询接口
                    });
                return _RefreshComand;
            }
        }
        /// <summary>
        /// Reloads the order list; a non-zero return code shows the code and message in a silent
        /// message box. RefreshNC0305Data also runs this command after a successful submission.
        /// </summary>
        private ICommand _QueryNc0306Comand;
        public ICommand QueryNc0306Comand
        {
            get
            {
                if (_QueryNc0306Comand == null)
                    _QueryNc0306Comand = new AsyncCommand<object>(async param =>
                    {
                        var result = await RefreshNC0306Data();

                        if (result.Item1 != 0)
                        {
                            WPFMessageBox.Show($"{"竞拍报单查询失败:"}[{result.Item1}]{result.Item2}", ResourcesHelper.GetResource("Res_Remind"), silence: true);
                        }
                    });
                return _QueryNc0306Comand;
            }
        }
        /// <summary>
        /// Enables manual refresh. The debounce timers set it to true after queuing a query, and it
        /// is set to false when a selection has no code or is cleared.
        /// </summary>
        private bool _isCanRefresh = false;
        public bool IsCanRefresh
        {
            get => _isCanRefresh;
            set
            {
                if (_isCanRefresh != value)
                {
                    _isCanRefresh = value;
                    OnPropertyChanged(nameof(IsCanRefresh));
                }
            }
        }

        /// <summary>
        /// Clears the current selection and inputs before reloading rounds, so no detail from the
        /// old list stays on screen.
        /// </summary>
        private ICommand _RefreshNc0303Comand;
        public ICommand RefreshNc0303Comand
        {
            get
            {
                if (_RefreshNc0303Comand == null)
                    _RefreshNc0303Comand = new AsyncCommand<object>(async param =>
                    {
                        ReSetData();
                        var result = await RefreshNC0303Data();

                        if (result.Item1 != 0)
                        {
                            // Failures are both logged and shown; the order-list command above
                            // only shows them.
                            WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0303 message query error : " + result.Item2);
                            WPFMessageBox.Show($"{"竞拍场次查询失败:"}[{result.Item1}]{result.Item2}", ResourcesHelper.GetResource("Res_Remind"), silence: true);
                        }
                    });
                return _RefreshNc0303Comand;
            }
        }
        #endregion

        #region For NC0305

        private ICommand _SubmitComand;
        /// <summary>
        /// Enabled only while IsNc0305Querying is true. RefreshNC0305Data sets it false for the
        /// length of the server call, which keeps a second submission from starting meanwhile.
        /// </summary>
        public ICommand SubmitComand
        {
            get
            {
                if (_SubmitComand == null)
                    _SubmitComand = new RelayCommand(o =>
                    {
                        // Checked in order: account chosen, inputs complete, user confirmation.
                        // Any failure returns before a request is built.
                        if (AccountComprehensiveInfo == null
                            || AccountComprehensiveInfo.CurrentAccount == null)
                        {
                            WPFMessageBox.Show("请选择信用账户，再进行竞拍报单操作", true);
                            return;
                        }

                        if (!isCompleteInput())
                        {
                            return;
                        }

                        if (WPFMessageBox.Show(
                            $"{ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")}"
                            , ResourcesHelper.GetResource("Res_Remind"),
                            MessageBoxButton.YesNo, silence: true) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                        RefreshNC0305Data();
                    }, o => IsNc0305Querying);
                return _SubmitComand;
            }
        }

        /// <summary>
        /// Each field must be non-blank, checked in the order term, amount, rate. The integer and
        /// number checks only apply while a round detail is loaded, so with no detail only
        /// blankness is checked. The first failure shows its own message and returns false.
        /// </summary>
        private bool isCompleteInput()
        {
            if (string.IsNullOrWhiteSpace(MIN_SL_DAYS))
            {
                WPFMessageBox.Show("竞拍场次-期限不能为空", true);
                return false;
            }

            if (Nc0304RspData != null && !SecuritiesLendingHelper.IsIntergerNonZero(MIN_SL_DAYS))
            {
                WPFMessageBox.Show("竞拍场次-期限必须为正整数", true);
                return false;
            }

            if (string.IsNullOrWhiteSpace(MIN_AMOUNT))
            {
                WPFMessageBox.Show("竞拍场次-数量不能为空", true);
                return false;
            }

            if (Nc0304RspData != null && !SecuritiesLendingHelper.IsIntergerNonZero(MIN_AMOUNT))
            {
                WPFMessageBox.Show("竞拍场次-数量必须为正整数", true);
                return false;
            }

            if (string.IsNullOrWhiteSpace(START_RATE_REMARK))
            {
                WPFMessageBox.Show("竞拍场次-费率不能为空", true);
                return false;
            }

            // The percent sign is trimmed before the number check, so "3.50%" and "3.50" both
            // pass.
            if (Nc0304RspData != null && !ExtensionMethods.IsDoubleNotNaN(START_RATE_REMARK.TrimEnd('%')))
            {
                WPFMessageBox.Show("竞拍场次-费率必须为数字", true);
                return false;
            }
            return true;
        }

        #endregion

        #region For NC0307

        /// <summary>
        /// After confirmation, cancels every row that SelectionManager reports as selected in the
        /// order table; an empty selection sends nothing.
        /// </summary>
        private ICommand _CancelOrderCommand;
        public ICommand CancelOrderCommand
        {
            get
            {
                if (_CancelOrderCommand == null)
                    _CancelOrderCommand = new RelayCommand(p =>
                    {
                        if (WPFMessageBox.Show(
                            $"{ResourcesHelper.GetResource("Res_AreYouSureToCancelTheOrder")}"
                            , ResourcesHelper.GetResource("Res_Remind"),
                            MessageBoxButton.YesNo, silence: true) != MessageBoxResult.Yes)
                        {
                            return;
                        }

                        var mods = SelectionManager.GetSelectedItems<AuctionPrameViewModel>();
                        if (mods != null && mods.Count > 0)
                        {
                            SyncRefreshNC0307Data(mods);
                        }
                    });
                return _CancelOrderCommand;
            }
        }

        #endregion

        #region ShowFrame
        /// <summary>
        /// Opens the informed-consent form as a modal dialog with the stored Instruct_Content and
        /// the arguments "1" and false. Unlike ShowInformedConsentForm, closing it leaves the
        /// permission state unchanged.
        /// </summary>
        private ICommand _ShowInformedConsentCommand;
        public ICommand ShowInformedConsentCommand
        {
            get
            {
                if (_ShowInformedConsentCommand == null)
                    _ShowInformedConsentCommand = new RelayCommand(param =>
                    {
                        var vm = new InformedConsentFormViewModel(AccountComprehensiveInfo, instruct_Content, "1", false);
                        DefaultWindow dw = new DefaultWindow
                        {
                            Title = "竞拍知情书",
                            ShowInTaskbar = false,
                            WindowStartupLocation = WindowStartupLocation.CenterScreen,
                            Owner = Application.Current.MainWindow,
                            ResizeMode = ResizeMode.NoResize,
                            MaxWidth = 800,
                            MaxHeight = 495,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 800,
                            Height = 495,
                            Content = vm
                        };
                        // The window closes itself when the view model raises RequestClose, since
                        // ShowDialog blocks until then.
                        vm.RequestClose += (o, e) =>
                        {
                            dw.Close();
                        };
                        dw.ShowDialog();
                    });
                return _ShowInformedConsentCommand;
            }
        }
        #endregion

        #region CheckCommand

        /// <summary>
        /// Opens a modal allocation-application window for the order row passed as the command
        /// parameter, copying its account, account type, order id and amount into the ticket. A
        /// null parameter does nothing.
        /// </summary>
        private ICommand _CheckCommand;
        public ICommand CheckCommand
        {
            get
            {
                if (_CheckCommand == null)
                    _CheckCommand = new RelayCommand(param =>
                    {
                        if (param != null)
                        {
                            AuctionPrameViewModel mod = param as AuctionPrameViewModel;
                            AgreeMarginBidRoudApplyViewModel vm = new AgreeMarginBidRoudApplyViewModel(new AgreeMarginBidRoundApplyTicketsViewModel
                            {
                                FundAccount = mod.ACCOUNT,
                                ActType = mod.Acc_Type,
                                AppNo = mod.BID_ORDER_ID,
                                OrderQty = mod?.AMOUNT,
                            });

                            var window = new DefaultWindow
                            {
                                Title = "多日有效竞拍分配申请",
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                Owner = Application.Current.MainWindow,
                                Padding = new Thickness(0, 0, 0, 0),
                                Width = 400,
                                Height = 300,
                                Content = vm,
                            };

                            vm.RequestClosing += (o, e) =>
                            {
                                window.Close();
                            };
                            window.ShowDialog();
                        }
                    });
                return _CheckCommand;
            }
        }

        #endregion

        #region 竞拍场次筛选条件ADD SUB

        /// <summary>
        /// Lowers the rate by one bid increment. BID_INCREMENT is used as a fraction, so the
        /// percent text is divided by 100 first: "3.50%" with an increment of 0.001 gives (0.035 −
        /// 0.001) × 100 = "3.40%".
        /// </summary>
        private ICommand _SubRateComand;
        public ICommand SubRateComand
        {
            get
            {
                if (_SubRateComand == null)
                    _SubRateComand = new RelayCommand(param =>
                    {
                        // All five conditions must hold; if there is no loaded detail or either
                        // value fails to parse, the button does nothing.
                        if (Nc0304RspData != null
                            && !string.IsNullOrWhiteSpace(START_RATE_REMARK)
                            && ExtensionMethods.IsDoubleNotNaN(START_RATE_REMARK.TrimEnd('%'))
                            && !string.IsNullOrWhiteSpace(Nc0304RspData.BID_INCREMENT)
                            && ExtensionMethods.IsDoubleNotNaN(Nc0304RspData.BID_INCREMENT))
                        {
                            START_RATE_REMARK = $"{(((double.Parse(START_RATE_REMARK.TrimEnd('%'))/100) - double.Parse(Nc0304RspData.BID_INCREMENT))*100).ToString("0.00")}%";
                        }
                    });
                return _SubRateComand;
            }
        }

        /// <summary>
        /// Raises the rate by one bid increment, the mirror of SubRateComand: "3.50%" with an
        /// increment of 0.001 gives (0.035 + 0.001) × 100 = "3.60%".
        /// </summary>
        private ICommand _AddRateComand;
        public ICommand AddRateComand
        {
            get
            {
                if (_AddRateComand == null)
                    _AddRateComand = new RelayCommand(param =>
                    {
                        if (Nc0304RspData != null
                            && !string.IsNullOrWhiteSpace(START_RATE_REMARK)
                            && ExtensionMethods.IsDoubleNotNaN(START_RATE_REMARK.TrimEnd('%'))
                            && !string.IsNullOrWhiteSpace(Nc0304RspData.BID_INCREMENT)
                            && ExtensionMethods.IsDoubleNotNaN(Nc0304RspData.BID_INCREMENT))
                        {
                            START_RATE_REMARK = $"{(((double.Parse(START_RATE_REMARK.TrimEnd('%'))/100) + double.Parse(Nc0304RspData.BID_INCREMENT)) * 100).ToString("0.00")}%";
                        }
                    });
                return _AddRateComand;
            }
        }

        #endregion

        #endregion


        #region Order

        /// <summary>
        /// Symbol box for the order table. Its SymbolChanged event refilters Nc0306Mods, and
        /// RefreshNC0306Data also sends the symbol to the server.
        /// </summary>
        private OrderViewModel _QueryOrder;
        public OrderViewModel QueryOrder
        {
            get => _QueryOrder;
            private set
            {
                if (_QueryOrder != value)
                {
                    _QueryOrder = value;
                    OnPropertyChanged(nameof(QueryOrder));
                }
            }
        }
        #endregion

        #region SelectionManager

        /// <summary>
        /// Built in the constructor over CollctionView and ViewLock; the cancel command reads the
        /// selected orders from it.
        /// </summary>
        public ItemsSelectionManager SelectionManager
        {
            get;
            set;
        }

        #endregion
        #region CollctionView

        private SyncNeedListCollecitonView collectionView;
        public SyncNeedListCollecitonView CollctionView
        {
            get => collectionView;
            set
            {
                if (collectionView != value)
                {
                    collectionView = value;
                    OnPropertyChanged(nameof(CollctionView));
                }
            }
        }
        #endregion

        #region instruct_Content

        /// <summary>
        /// Set from the permission query's BID_INSTRUCT_VERSION and passed to the informed-consent
        /// form opened by ShowInformedConsentCommand.
        /// </summary>
        private string instruct_Content;
        public string Instruct_Content
        {
            get => instruct_Content;
            set
            {
                if (instruct_Content != value)
                {
                    instruct_Content = value;
                    OnPropertyChanged(nameof(Instruct_Content));
                }
            }
        }
        #endregion

        #endregion

        #region private Members

        /// <summary>
        /// Permission cache keyed by account type concatenated with account number (type "A" and
        /// account "123" give "A123"), holding the granted VERSION. A cached key skips the
        /// permission query on later account changes and first loads.
        /// </summary>
        private Dictionary<string, string> _DicBidPermissionAccount = new Dictionary<string, string>();
        /// <summary>
        /// The round, detail and order updates lock the object returned by GetCollectionSyncLock
        /// while they rewrite the bound lists.
        /// </summary>
        private CollectionSynchronization ColSync
        {
            get;
            set;
        } = new CollectionSynchronization();

        /// <summary>
        /// Lock passed to both the order collection view and SelectionManager so they share one
        /// synchronisation object.
        /// </summary>
        public object ViewLock
        {
            get;
            private set;
        } = new object();

        #region for refresh NC0303

        private bool _IsBidRoundQuering = false;
        public bool IsBidRoundQuering
        {
            get => _IsBidRoundQuering;
            set
            {
                if (_IsBidRoundQuering != value)
                {
                    _IsBidRoundQuering = value;
                    OnPropertyChanged(nameof(IsBidRoundQuering));
                }
            }
        }
        #endregion

        #region for refresh NC0305

        /// <summary>
        /// Starts true, so the submit command is enabled before any submission; it is false only
        /// while a submission is in flight.
        /// </summary>
        private bool isNc0305Querying = true;
        public bool IsNc0305Querying
        {
            get => isNc0305Querying;
            set
            {
                if (isNc0305Querying != value)
                {
                    isNc0305Querying = value;
                    OnPropertyChanged(nameof(IsNc0305Querying));
                }
            }
        }
        #endregion

        #region for refresh NC0306

        private bool _IsBidOrderQuerying = false;
        public bool IsBidOrderQuerying
        {
            get => _IsBidOrderQuerying;
            set
            {
                if (_IsBidOrderQuerying != value)
                {
                    _IsBidOrderQuerying = value;
                    OnPropertyChanged(nameof(IsBidOrderQuerying));
                }
            }
        }

        /// <summary>
        /// Code of the round whose detail is shown; written only by the two debounce timers, read
        /// by the auto-refresh tick and the manual refresh, and blanked by ReSetData.
        /// </summary>
        private string _BID_CODE = string.Empty;
        /// <summary>
        /// Full, unfiltered NC0306 result, filled only by RefreshNC0306Data. The order table is
        /// rebuilt from it by status and symbol.
        /// </summary>
        private List<AuctionPrameViewModel> Nc0306Mods = new List<AuctionPrameViewModel>();

        #endregion

        /// <summary>
        /// Replaced in the constructor by the account view's own sync object when one exists, so
        /// filter setup and later refreshes lock the same object as that view.
        /// </summary>
        object _SyncLoginAcctObject = new object();

        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Sets up the account list, event handlers, the order view and the two symbol boxes; no
        /// server query runs here. Queries start from OnFirstLoad or an account change.
        /// </summary>
        public AuctionViewModel()
        {
            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();

            _SyncLoginAcctObject = ((AccountComprehensiveInfo.LoginedAccountsView as SyncNeedListCollecitonView)?.SyncObject) ?? new object();

            lock (_SyncLoginAcctObject)
            {
                // DeferRefresh postpones re-filtering until the using block ends, so the new
                // filter is applied in one pass.
                using (AccountComprehensiveInfo.LoginedAccountsView.DeferRefresh())
                {
                    ICollectionView cv = AccountComprehensiveInfo.LoginedAccountsView;

                    // Keeps only credit accounts for which GetFundAcctInfo returns fund account
                    // information; a non-ModelAccount item is hidden.
                    cv.Filter += (item) =>
                    {
                        var a = item as ModelAccount;

                        if (a == null)
                        {
                            return false;
                        }

                        return CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(a.AcctType)
                        && SecuritiesLendingHelper.GetFundAcctInfo(a.AcctType, a.Account) != null;
                    };
                }
                // Makes the first account that passed the filter current, if any.
                AccountComprehensiveInfo.LoginedAccountsView.MoveCurrentToPosition(0);
            }

            SecuritiesLendingHelper.CreditAcctAvaliabled += new EventHandler(AccountLoginChanged);
            AccountComprehensiveInfo.AccountChanged += new EventHandler(AccountComprehensiveInfo_AccountChanged);

            // The order table is shown through this view, which wraps Nc0306RspCollection under
            // ViewLock; that is why the order code clears and refills this one collection instead
            // of replacing it.
            CollctionView = SyncNeedListCollecitonView.SafeCreateView(Nc0306RspCollection, ViewLock);

            SelectionManager = new ItemsSelectionManager(CollctionView, ViewLock);

            SelectionManager.EditCommand.Execute("0");

            Order = new OrderViewModel();

            QueryOrder = new OrderViewModel();

            QueryOrder.SymbolChanged += QueryOrder_SymbolChanged;

            Order.SymbolChanged += Order_SymbolChanged;
        }

        /// <summary>
        /// Re-applies the credit-account filter when the helper reports a change in available
        /// credit accounts, holding the same lock as the constructor.
        /// </summary>
        private void AccountLoginChanged(object sender, EventArgs e)
        {
            lock (_SyncLoginAcctObject)
            {
                AccountComprehensiveInfo.LoginedAccountsView.Refresh();
            }
        }

        /// <summary>
        /// With no current account the screen has no bid permission. A cached account is granted at
        /// once, and any other account triggers the permission query, which goes on to load data if
        /// it succeeds.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                if (!_DicBidPermissionAccount.ContainsKey(AccountComprehensiveInfo.CurrentAccount.AcctType + AccountComprehensiveInfo.CurrentAccount.Account))
                {
                    RefreshNC0301Data();
                }
                else IsHasBidPermission = true;
            }
            else IsHasBidPermission = false;
        }

        /// <summary>
        /// Same rebuild as the SelectBidStatus setter, run when the round symbol box changes, and
        /// equally skipped while no rounds are loaded.
        /// </summary>
        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            if (AuctionPrameMods != null && AuctionPrameMods.Count > 0)
            {
                nc0303RspCollection.Clear();
                ReSetData();
                if (string.Equals(string.Empty, _SelectBidStatus))
                {
                    if (string.IsNullOrWhiteSpace(Order.Symbol))
                        AuctionPrameMods.ForEach(p => nc0303RspCollection.Add(p));
                    else AuctionPrameMods.FindAll(a => a.SECU_CODE == WHelper.RipExchange(Order.Symbol)).ForEach(p => nc0303RspCollection.Add(p));
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(Order.Symbol))
                        AuctionPrameMods.FindAll(a => a.BID_STATUS == _SelectBidStatus).ForEach(p => nc0303RspCollection.Add(p));
                    else AuctionPrameMods.FindAll(a => a.BID_STATUS == _SelectBidStatus && a.SECU_CODE == WHelper.RipExchange(Order.Symbol)).ForEach(p => nc0303RspCollection.Add(p));
                }
            }
        }

        /// <summary>
        /// Unlike the round handler this does not check whether orders are loaded. It always clears
        /// the table, then refills it from Nc0306Mods using the same rules as the
        /// SelectBidSessionStatus setter.
        /// </summary>
        private void QueryOrder_SymbolChanged(object sender, EventArgs e)
        {
            Nc0306RspCollection.Clear();
            if (string.Equals("0", _SelectBidSessionStatus))
            {
                if (string.IsNullOrWhiteSpace(QueryOrder.Symbol))
                    Nc0306Mods.ForEach(p => Nc0306RspCollection.Add(p));
                else
                {
                    string SECU_CODE = WHelper.RipExchange(QueryOrder.Symbol);
                    Nc0306Mods.FindAll(a => a.SECU_CODE == SECU_CODE).ForEach(p => Nc0306RspCollection.Add(p));
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(QueryOrder.Symbol))
                    Nc0306Mods.FindAll(a => a.BID_CODE == Nc0304RspData?.BID_CODE).ForEach(p => Nc0306RspCollection.Add(p));
                else
                {
                    string SECU_CODE = WHelper.RipExchange(QueryOrder.Symbol);
                    Nc0306Mods.FindAll(a => a.BID_CODE == Nc0304RspData?.BID_CODE && a.SECU_CODE == SECU_CODE).ForEach(p => Nc0306RspCollection.Add(p));
                }
            }
        }

        /// <summary>
        /// async void because it is an event handler. Everything tied to the old account is cleared
        /// first, including the order symbol, before permission is checked or the cached account's
        /// data is reloaded.
        /// </summary>
        private async void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            ReSetData();
            Nc0303RspCollection.Clear();
            Nc0306RspCollection.Clear();
            // Setting the symbol may raise QueryOrder.SymbolChanged, which refilters the order
            // table from the old Nc0306Mods until the new query replaces them.
            QueryOrder.Symbol = string.Empty;
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                if (!_DicBidPermissionAccount.ContainsKey(AccountComprehensiveInfo.CurrentAccount.AcctType + AccountComprehensiveInfo.CurrentAccount.Account))
                {
                    RefreshNC0301Data();
                }
                else
                {
                    IsHasBidPermission = true;
                    // The round query finishes before the order query starts, and errors are
                    // reported only after both calls return, round failure first.
                    var TupleValue = await RefreshNC0303Data();
                    var valueTuple = await RefreshNC0306Data();
                    if (TupleValue.Item1 != 0)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0301 message query error : " + TupleValue.Item2);
                        WPFMessageBox.Show($"{"竞拍场次查询失败:"}[{TupleValue.Item1}]{TupleValue.Item2}", ResourcesHelper.GetResource("Res_Remind"), silence: true);
                    }
                    if (valueTuple.Item1 != 0)
                    {
                        WPFMessageBox.Show($"{"竞拍报单查询失败:"}[{valueTuple.Item1}]{valueTuple.Item2}", ResourcesHelper.GetResource("Res_Remind"), silence: true);
                    }
                }
            }
        }

        /// <summary>
        /// Queries bid permission for the current account. If the reply has Qualification "0", a
        /// message is shown and the account stays without permission. VERSION "0" grants
        /// permission, caches it and loads data, and any other VERSION opens the informed-consent
        /// form.
        /// </summary>
        async void RefreshNC0301Data()
        {
            // Permission is dropped before the await, so the screen stays locked while the query
            // is pending.
            IsHasBidPermission = false;
            var queriedAccount = AccountComprehensiveInfo?.CurrentAccount;
            var result = await CATSAwaitAdapter.QueryAgreeMarginBidPermission(queriedAccount?.AcctType, queriedAccount?.Account);
            // If the user switched accounts while the query was running, this result belongs to
            // the old account and is dropped without any message.
            if (queriedAccount != AccountComprehensiveInfo?.CurrentAccount) return;
            if (result != null && result.nRetCode == 0)
            {
                if (result?.retVal?.Qualification == "0")
                {
                    WPFMessageBox.Show("请联系客户经理签署最新版《约定融券交易补充确认书》",
                        ResourcesHelper.GetResource("Res_Remind"), silence: true);
                    return;
                }

                Instruct_Content = result?.retVal?.BID_INSTRUCT_VERSION;
                if (string.Equals("0", result?.retVal?.VERSION))
                {
                    IsHasBidPermission = true;
                    if (!_DicBidPermissionAccount.ContainsKey(AccountComprehensiveInfo.CurrentAccount.AcctType + AccountComprehensiveInfo.CurrentAccount.Account))
                    {
                        _DicBidPermissionAccount.Add(AccountComprehensiveInfo.CurrentAccount.AcctType + AccountComprehensiveInfo.CurrentAccount.Account, result?.retVal?.VERSION);
                    }
                    QueryNC0303AndNc0306Data();
                }
                else ShowInformedConsentForm(result?.retVal?.BID_INSTRUCT_VERSION, result?.retVal?.VERSION);
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0301 message query error :{result?.nRetCode},{result?.sErrorMsg}");
                WPFMessageBox.Show($"{"竞拍知情书查询失败:"}[{result?.nRetCode}]{result?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), silence: true);
            }
        }

        /// <summary>
        /// Reloads all bid rounds for the current account into AuctionPrameMods and the filtered
        /// table. It returns (-1, message) when there is no result, the server's code and message
        /// on failure, and 0 on success.
        /// </summary>
        private async Task<Tuple<int, string>> RefreshNC0303Data()
        {
            // Resetting the status filter first keeps the table, which is refilled below by symbol
            // only, consistent with the filter shown. If the filter was not already empty and
            // rounds were loaded, this also triggers one rebuild from the old list.
            SelectBidStatus = string.Empty;

            IsBidRoundQuering = true; ;

            var result = await CATSAwaitAdapter.QueryAgreeMarginBidRound(AccountComprehensiveInfo?.CurrentAccount?.AcctType,
                AccountComprehensiveInfo?.CurrentAccount?.Account);

            IsBidRoundQuering = false;

            if (result == null)
            {
                return new Tuple<int, string>(-1, "竞拍场次查询失败");
            }

            if (result.nRetCode == 0)
            {
                lock (ColSync.GetCollectionSyncLock())
                {
                    AuctionPrameMods.Clear();
                    nc0303RspCollection.Clear();

                    var BidRoundList = result.retVal;
                    if (BidRoundList != null && BidRoundList.Count > 0)
                    {
                        foreach (var mod in BidRoundList)
                        {
                            // Builds the term range text from the two limits; MIN_SL_DAYS 1 and
                            // MAX_SL_DAYS 182 give "1天-182天".
                            mod.SL_DAYS_SECTION = $"{mod.MIN_SL_DAYS}天-{mod.MAX_SL_DAYS}天";
                            // Each time longer than three characters loses its last three, so an
                            // eight-character "09:30:00" becomes "09:30"; shorter values are kept
                            // unchanged.
                            if (mod.BID_START_TIME.Length > 3)
                            {
                                mod.BID_START_TIME = mod.BID_START_TIME.Substring(0, mod.BID_START_TIME.Length - 3);
                            }
                            if (mod.BID_NONCANCEL_TIME.Length > 3)
                            {
                                mod.BID_NONCANCEL_TIME = mod.BID_NONCANCEL_TIME.Substring(0, mod.BID_NONCANCEL_TIME.Length - 3);
                            }
                            if (mod.BID_STOP_TIME.Length > 3)
                            {
                                mod.BID_STOP_TIME = mod.BID_STOP_TIME.Substring(0, mod.BID_STOP_TIME.Length - 3);
                            }
                            // An AppDateType of "0" blanks the row's AppDate.
                            if (mod.AppDateType == "0")
                            {
                                mod.AppDate = string.Empty;
                            }
                            AuctionPrameMods.Add(mod);
                            // Only the symbol filter is applied here, which matches the empty
                            // status filter set at the start.
                            if (!string.IsNullOrWhiteSpace(Order.Symbol))
                            {
                                if (mod.SECU_CODE == WHelper.RipExchange(Order.Symbol))
                                {
                                    Nc0303RspCollection.Add(mod);
                                }
                            }
                            else Nc0303RspCollection.Add(mod);
                        }
                    }
                }

                return new Tuple<int, string>(0, "竞拍场次查询查询成功");
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0303 message query error :{result.nRetCode},{result.sErrorMsg}");
                return new Tuple<int, string>(result.nRetCode, result.sErrorMsg);
            }
        }

        /// <summary>
        /// Builds and sends a bid order from the input fields and the loaded round. Unparseable
        /// inputs fall back to 0, the rate is sent as a fraction ("3.50%" becomes 0.035), and the
        /// local time is sent as a "yyyy-MM-dd HH:mm:ss" string.
        /// </summary>
        private async void RefreshNC0305Data()
        {
            string bid_code = string.Empty;
            if (Nc0304RspData != null)
            {
                bid_code = Nc0304RspData.BID_CODE;
            }

            int min_sl_days = 0;
            if (!string.IsNullOrWhiteSpace(MIN_SL_DAYS)
                && SecuritiesLendingHelper.IsIntergerNonZero(MIN_SL_DAYS))
            {
                min_sl_days = int.Parse(MIN_SL_DAYS);
            }

            int min_sl_amount = 0;
            if (!string.IsNullOrWhiteSpace(MIN_AMOUNT)
                && SecuritiesLendingHelper.IsIntergerNonZero(MIN_AMOUNT))
            {
                min_sl_amount = int.Parse(MIN_AMOUNT);
            }

            double start_date_rate = 0;
            if (ExtensionMethods.IsDoubleNotNaN(START_RATE_REMARK.Trim('%')))
            {
                start_date_rate = double.Parse(START_RATE_REMARK.Trim('%')) / 100;
            }
            string curdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            string bid_order_id= "";

            // An order row's BID_ORDER_ID is sent only while in order mode; in round mode an empty
            // id is sent.
            if(IsSelectNc0306Data && Nc0306RspData != null)
            {
                bid_order_id = Nc0306RspData.BID_ORDER_ID;
            }

            // Disables the submit command for the length of the call; it is enabled again before
            // the result is checked, whether the call succeeded or failed.
            IsNc0305Querying = false;
            var result = await CATSAwaitAdapter.DoAgreeMarginBidOrder(AccountComprehensiveInfo?.CurrentAccount?.AcctType,
             AccountComprehensiveInfo?.CurrentAccount?.Account, bid_code, min_sl_days, min_sl_amount, start_date_rate, curdate,bid_order_id);
            IsNc0305Querying = true;
            if (result != null && result.nRetCode == 0)
            {
                WPFMessageBox.Show("竞拍报单成功,编号为：" + result.retVal?.BID_ORDER_ID + ".", ResourcesHelper.GetResource("Res_Remind"), silence: true);
                // A successful submission reloads the order list so the new order appears.
                QueryNc0306Comand.Execute(null);
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0305 message query error : [{result?.nRetCode}]{result?.sErrorMsg}");
                WPFMessageBox.Show($"{"竞拍报单失败:"}[{result?.nRetCode}]{result?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), silence: true);
            }

            // CanExecute is not re-evaluated when IsNc0305Querying changes, so the command manager
            // is asked to requery on the dispatcher.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        /// <summary>
        /// Loads one round's detail and, unless the call came from the auto-refresh timer, copies
        /// input values from the selected order (order mode) or from the round's minimums (round
        /// mode).
        /// </summary>
        private async void SyncRefreshNC0304Data(string bid_code)
        {
            // Captured before the first await. The timer tick clears _IsTimerRefresh right after
            // this method returns at its first await, so reading the field later would always see
            // false.
            bool isTimerRefresh = _IsTimerRefresh;
            if (AccountComprehensiveInfo == null ||
                AccountComprehensiveInfo.CurrentAccount == null)
            {
                WPFMessageBox.Show("请选择信用账户，再进行竞拍场次查询查询操作", true);
                return;
            }
            var result = await RequestNC0304Data(bid_code);
            lock (Nc0304Lock)
            {
                // The combo box is enabled even when the query fails.
                IsComboxSelectEnable = true;
                if (result.Item1 == 0)
                {
                    if (result.Item3 != null)
                    {
                        // The detail is assigned before the input fields are filled, because the
                        // rate and term setters only validate and format while Nc0304RspData is
                        // set.
                        Nc0304RspData = result.Item3;
                        if (IsSelectNc0306Data && !isTimerRefresh)
                        {
                            // Converts the order's fractional rate to percent text, for example
                            // "0.035" to "3.50%", and the amount is rounded to a whole number with
                            // format "0".
                            START_RATE_REMARK = $"{(double.Parse(Nc0306RspData?.BID_RATE) * 100).ToString("0.00")}%";
                            MIN_SL_DAYS = Nc0306RspData.SL_DAYS;
                            MIN_AMOUNT = double.Parse(Nc0306RspData.AMOUNT).ToString("0");
                        }
                        else if(IsSelectNc0303Data && !isTimerRefresh)
                        {
                            MIN_SL_DAYS = result.Item3.MIN_SL_DAYS;
                            MIN_AMOUNT = result.Item3.MIN_AMOUNT;
                            if (!string.IsNullOrWhiteSpace(result.Item3.START_RATE_REMARK) && ExtensionMethods.IsDoubleNotNaN(result.Item3.START_RATE_REMARK.TrimEnd('%')))
                            {
                                // The round's rate text loses its percent sign and is formatted to
                                // two decimals, for example "2.5%" to "2.50". The setter then
                                // turns this into "2.50%" because Nc0304RspData is already set.
                                START_RATE_REMARK = double.Parse(result.Item3.START_RATE_REMARK?.TrimEnd('%')).ToString("0.00");
                            }
                        }

                        // The same trimming as the round list: a time longer than three characters
                        // loses its last three. It runs on every refresh of a newly fetched detail
                        // object.
                        if (Nc0304RspData.BID_START_TIME?.Length > 3)
                        {
                            Nc0304RspData.BID_START_TIME = Nc0304RspData.BID_START_TIME?.Substring(0, Nc0304RspData.BID_START_TIME.Length - 3);
                        }
                        if (Nc0304RspData.BID_NONCANCEL_TIME?.Length > 3)
                        {
                            Nc0304RspData.BID_NONCANCEL_TIME = Nc0304RspData.BID_NONCANCEL_TIME?.Substring(0, Nc0304RspData.BID_NONCANCEL_TIME.Length - 3);
                        }
                        if (Nc0304RspData.BID_STOP_TIME?.Length > 3)
                        {
                            Nc0304RspData.BID_STOP_TIME = Nc0304RspData.BID_STOP_TIME?.Substring(0, Nc0304RspData.BID_STOP_TIME.Length - 3);
                        }
                        result.Item3.SL_DAYS_SECTION = $"{result.Item3.MIN_SL_DAYS}天-{result.Item3.MAX_SL_DAYS}天";
                        if (Nc0304RspData.AppDateType == "0")
                        {
                            Nc0304RspData.AppDate = string.Empty;
                        }
                    }
                }
                else
                {
                    WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0304 message query error : " + result.Item2);
                }
            }
        }

        /// <summary>
        /// Wraps the detail query as (code, message, detail); the detail is null on a non-zero
        /// code.
        /// </summary>
        private async Task<Tuple<int, string, AuctionPrameViewModel>> RequestNC0304Data(string bid_code)
        {
            var result = await CATSAwaitAdapter.QueryAgreeMarginDetailBidRound(AccountComprehensiveInfo?.CurrentAccount?.AcctType,
                AccountComprehensiveInfo?.CurrentAccount?.Account, bid_code);

            if (result.nRetCode == 0)
            {
                lock (ColSync.GetCollectionSyncLock())
                {
                    return new Tuple<int, string, AuctionPrameViewModel>(0, result.sErrorMsg, result.retVal);
                }
            }
            else
            {
                return new Tuple<int, string, AuctionPrameViewModel>(result.nRetCode, result.sErrorMsg, null);
            }
        }

        /// <summary>
        /// Reloads every order for the current account, passing QueryOrder.Symbol to the server,
        /// then rebuilds the order table with the session-status and symbol filters. The return
        /// codes follow RefreshNC0303Data: -1 for no result, the server code on failure, 0 on
        /// success.
        /// </summary>
        private async Task<Tuple<int, string>> RefreshNC0306Data()
        {
            IsBidOrderQuerying = true;

            var result = await CATSAwaitAdapter.QueryAgreeMarginBidOrder(AccountComprehensiveInfo?.CurrentAccount?.AcctType,
                AccountComprehensiveInfo?.CurrentAccount?.Account, QueryOrder?.Symbol);

            IsBidOrderQuerying = false;

            if (result == null)
            {
                return new Tuple<int, string>(-1, "竞拍报单查询失败");
            }

            if (result.nRetCode == 0)
            {
                lock (ColSync.GetCollectionSyncLock())
                {
                    // Both lists are cleared under the lock even when the server returns no
                    // orders, so an empty result empties the table.
                    Nc0306Mods.Clear();
                    Nc0306RspCollection.Clear();
                    var BidOrderList = result.retVal;
                    if (BidOrderList != null && BidOrderList.Count > 0)
                    {
                        foreach (var mod in BidOrderList)
                        {
                            // Trims the order time the same way as the round times: anything
                            // longer than three characters loses its last three.
                            if (mod.BID_ORDER_TIME.Length > 3)
                                mod.BID_ORDER_TIME = mod.BID_ORDER_TIME.Substring(0, mod.BID_ORDER_TIME.Length - 3);
                            Nc0306Mods.Add(mod);
                        }
                        if (string.Equals("0", _SelectBidSessionStatus))
                        {
                            if (string.IsNullOrWhiteSpace(QueryOrder.Symbol))
                                Nc0306Mods.ForEach(p => Nc0306RspCollection.Add(p));
                            else
                            {
                                string SECU_CODE = WHelper.RipExchange(QueryOrder.Symbol);
                                Nc0306Mods.FindAll(a => a.SECU_CODE == SECU_CODE).ForEach(p => Nc0306RspCollection.Add(p));
                            }
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(QueryOrder.Symbol))
                                Nc0306Mods.FindAll(a => a.BID_CODE == Nc0304RspData?.BID_CODE).ForEach(p => Nc0306RspCollection.Add(p));
                            else
                            {
                                string SECU_CODE = WHelper.RipExchange(QueryOrder.Symbol);
                                Nc0306Mods.FindAll(a => a.BID_CODE == Nc0304RspData?.BID_CODE && a.SECU_CODE == SECU_CODE).ForEach(p => Nc0306RspCollection.Add(p));
                            }
                        }
                    }
                }
                return new Tuple<int, string>(0, "竞拍报单查询成功");
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0306 message query error :{result.nRetCode},{result.sErrorMsg}");
                return new Tuple<int, string>(result.nRetCode, result.sErrorMsg);
            }
        }

        /// <summary>
        /// Reloads orders after a cancellation batch. Without a current account it only shows a
        /// message, and a failed reload is reported with the server's code.
        /// </summary>
        private async void SyncRefreshNC0306Data()
        {
            if (AccountComprehensiveInfo == null
                || AccountComprehensiveInfo.CurrentAccount == null)
            {
                WPFMessageBox.Show("请选择信用账户，再进行竞拍报单查询", ResourcesHelper.GetResource("Res_Remind"), silence: true);
                return;
            }

            var result = await RefreshNC0306Data();

            if (result.Item1 != 0)
            {
                WPFMessageBox.Show($"{"竞拍报单查询失败:"}[{result.Item1}]{result.Item2}", ResourcesHelper.GetResource("Res_Remind"), silence: true);
            }
        }

        /// <summary>
        /// Cancels the chosen orders one at a time behind a wait window, then shows a summary such
        /// as "失败= 1 条, 成功= 2 条" followed by each failure message, and reloads the order list.
        /// </summary>
        private async void SyncRefreshNC0307Data(IList<AuctionPrameViewModel> listmods)
        {
            if (listmods != null && listmods.Count > 0)
            {
                int failcount = 0;
                int successcount = 0;
                StringBuilder sb = new StringBuilder();
                var waitWindow = SecuritiesLendingHelper.ShowWaitWindow();
                // The loop runs on a pool thread and awaits each cancellation before starting the
                // next, so requests are sent in selection order. The counters and builder are only
                // read after the await returns.
                await Task.Run(async () =>
                {
                    foreach (var mod in listmods)
                    {
                        var result = await RefreshNC0307Data(mod);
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
                WPFMessageBox.Show($"{"竞拍撤单结果: "}" +
                    $"[失败= {failcount} 条]," +
                    $"[成功= {successcount} 条]." +
                    $"{Environment.NewLine}{Environment.NewLine}{(failcount > 0 ? "失败结果如下:" + Environment.NewLine + Environment.NewLine + sb.ToString() : string.Empty)}"
                    , ResourcesHelper.GetResource("Res_Remind"), silence: true);

                SyncRefreshNC0306Data();
            }
        }

        /// <summary>
        /// Cancels one order by its BID_ORDER_ID for the current account. It returns (-1, message)
        /// with no result, (0, message) on success, and the server's code and message otherwise.
        /// </summary>
        private async Task<Tuple<int, string>> RefreshNC0307Data(AuctionPrameViewModel mod)
        {
            string accttype = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            string account = AccountComprehensiveInfo?.CurrentAccount?.Account;
            string appno_to = mod?.BID_ORDER_ID;

            var result = await CATSAwaitAdapter.DoAgreeMarginCancelBidOrder(accttype, account, appno_to);


            if (result == null)
            {
                return new Tuple<int, string>(-1, "竞拍撤单失败");
            }

            if (result.nRetCode == 0)
            {
                return new Tuple<int, string>(0, "竞拍撤单成功");
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0307 message query error : " + result?.sErrorMsg);
                return new Tuple<int, string>(result.nRetCode, result.sErrorMsg);
            }
        }

        /// <summary>
        /// Shows the consent form modally for the given instruction content and version. When the
        /// form closes it decides permission: success caches the version under the account key and
        /// loads rounds and orders, and any other outcome leaves the account without permission.
        /// </summary>
        private void ShowInformedConsentForm(string url, string version)
        {
            var vm = new InformedConsentFormViewModel(AccountComprehensiveInfo, url, version, true);
            DefaultWindow dw = new DefaultWindow
            {
                Title = "竞拍知情书",
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Owner = Application.Current.MainWindow,
                ResizeMode = ResizeMode.NoResize,
                MaxWidth = 800,
                MaxHeight = 495,
                Padding = new Thickness(0, 0, 0, 0),
                Width = 800,
                Height = 495,
                Content = vm
            };
            vm.RequestClose += (o, e) =>
            {
                dw.Close();
                // The result is read from the closing view model's _IsSuccessReturn after the
                // window has been closed.
                if ((o as InformedConsentFormViewModel)._IsSuccessReturn)
                {
                    if (!_DicBidPermissionAccount.ContainsKey(AccountComprehensiveInfo.CurrentAccount.AcctType + AccountComprehensiveInfo.CurrentAccount.Account))
                    {
                        _DicBidPermissionAccount.Add(AccountComprehensiveInfo.CurrentAccount.AcctType + AccountComprehensiveInfo.CurrentAccount.Account, version);
                    }
                    IsHasBidPermission = true;
                    QueryNC0303AndNc0306Data();
                }
                else IsHasBidPermission = false;
            };
            dw.ShowDialog();
        }

        /// <summary>
        /// Loads rounds and then orders in sequence, and reports any failures only after both calls
        /// have returned.
        /// </summary>
        private async void QueryNC0303AndNc0306Data()
        {
            var TupleValue = await RefreshNC0303Data();
            var valueTuple = await RefreshNC0306Data();
            if (TupleValue.Item1 != 0)
            {
                WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0303 message query error : " + TupleValue.Item2);
                WPFMessageBox.Show($"{"竞拍场次查询失败:"}[{TupleValue.Item1}]{TupleValue.Item2}", ResourcesHelper.GetResource("Res_Remind"), silence: true);
            }

            if (valueTuple.Item1 != 0)
            {
                WPFMessageBox.Show($"{"竞拍报单查询失败:"}[{valueTuple.Item1}]{valueTuple.Item2}", ResourcesHelper.GetResource("Res_Remind"), silence: true);
            }
        }

        /// <summary>
        /// Clears every selection-dependent value. Nc0306RspData is cleared before Nc0304RspData,
        /// and Nc0304RspData before the inputs, so the input setters see no loaded detail and skip
        /// validation and formatting of the blank values.
        /// </summary>
        private void ReSetData()
        {
            IsSelectNc0306Data = false;
            _BID_CODE = "";
            // Assigning null here runs the Nc0306RspData setter's side effects when an order was
            // selected: with no round selected it also stops auto-refresh, and with a round
            // selected it immediately reloads that round's detail.
            Nc0306RspData = null;
            Nc0304RspData = null;

            START_RATE_REMARK = string.Empty;
            MIN_SL_DAYS = string.Empty;
            MIN_AMOUNT = string.Empty;
            IsComboxSelectEnable = false;
            // Resets the order filter to "0" (all orders), which rebuilds the order table when
            // orders are loaded.
            SelectBidSessionStatus = "0";
        }


        #endregion
    }
}
