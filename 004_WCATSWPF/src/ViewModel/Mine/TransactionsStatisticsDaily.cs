/*
 * Builds a daily trade summary. Order updates from the CATS order-update adapter are narrowed by
 * source, by the account, account type, symbol and side fixed at construction, and by an optional
 * day-cut time or date-time window. They are then grouped into TransactionsStatisticsDailyEntry
 * rows with summed quantity, amount and an average price. UpdateExecStatis merges the new rows
 * into one observable collection in place, so unchanged keys keep their row objects, and rebuilds
 * the account and trade-side choices. A sorted, filtered collection view shows the rows.
 * Recomputation runs from the Update command, from a SelectedSource change, or from a two-second
 * dispatcher timer that acts only after an order-update event has set the dirty flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.ComponentModel;
using WCATSWPF.Const;
using System.Timers;
using CATSBizManager_CSharp;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Mine
{
    public class TransactionsStatisticsDaily : BaseViewModel
    {
        #region IDispose

        /// <summary>
        /// Makes Dispose idempotent, so the timer is stopped and the base dispose runs only on the
        /// first call.
        /// </summary>
        private bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            // When called from the finalizer (disposing false), the timer is left alone; only the
            // flag and the base dispose are handled.
            if (disposed) return;
            if (disposing)
            {
                StartStopStatisTimer(false);
            }
            disposed = true;
            base.Dispose(disposing);
        }

        ~TransactionsStatisticsDaily()
        {
            Dispose(false);
        }

        #endregion


        #region Init

        /// <summary>
        /// A new handler is created and registered on every UpdateExecStatis call; when raised, it
        /// only marks the data dirty for the next timer tick.
        /// </summary>
        private EventHandler _OrderUpdateEventHandler = null;

        private bool _IsDisplayAcctDetails = false;
        public bool IsDisplayAcctDetails
        {
            get { return _IsDisplayAcctDetails; }
            set { UpdateProperty(ref _IsDisplayAcctDetails, value); }
        }

        private EventHandler _SettingChangedHandler = null;


        /// <summary>
        /// Starts true so the first timer tick computes statistics even before any order-update
        /// event has arrived.
        /// </summary>
        private bool IsDirty { get; set; } = true;
        private object SyncObject = new object();


        /// <summary>
        /// A null or empty argument means no restriction on that field in UpdateExecStatis;
        /// non-empty ones must match the order exactly.
        /// </summary>
        public TransactionsStatisticsDaily(string acct = null, string acctType = null, string symbol = null, string tradeSide = null)
        {
            this.acct = acct;
            this.acctType = acctType;
            this.symbol = symbol;
            this.tradeSide = tradeSide;

            this.DisplayName = Name;

            // Assigned through the field so no SelectedSource change notification is raised; the
            // default source passes every order type that OrderTypeFilter accepts for it.
            SourceList = TradeOrderViewModelEx.GetSourceList();
            _SelectedSource = TradeOrderViewModelEx._Source_All;

            ListCollectionViewEx view = new ListCollectionViewEx(_data);
            // View filter over computed rows: the account, trade side and symbol text must match
            // the current selections. Rows with side DRL, DRS or D1 are always hidden, so their
            // quantities never appear although they are still computed.
            view.Filter = (p) =>
            {
                TransactionsStatisticsDailyEntry statisticsEntry = p as TransactionsStatisticsDailyEntry;

                if (statisticsEntry == null)
                {
                    return false;
                }

                // AllAcc is a sentinel string placed first in Accounts; choosing it shows every
                // account.
                if (AllAcc.Equals(Account) || statisticsEntry.Acct == Account)
                {
                    // The AllTradeSide sentinel, or no selection at all, lets every side through;
                    // otherwise the row's side must equal the selected key.
                    if (AllTradeSide.Equals(TradeSide) || TradeSide == null || statisticsEntry.TradeSide == TradeSide.Key)
                    {
                        // Substring match, so typing "60" keeps both "600000" and "601318"; an
                        // empty box shows all symbols.
                        if (String.IsNullOrEmpty(Symbol) || statisticsEntry.Symbol.Contains(Symbol))
                        {
                            if (statisticsEntry.TradeSide != "DRL" && statisticsEntry.TradeSide != "DRS" && statisticsEntry.TradeSide != "D1")
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            };
            // Rows are ordered by account, then account type, symbol and trade side.
            view.SortDescriptions.Add(new SortDescription("Acct", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("AcctType", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("Symbol", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("TradeSide", ListSortDirection.Ascending));
            _View = view;

            ConcurrentDictionary<string, string> param = GlobalHelper.GetInstance().GlobalSystemParam;
            // The setting counts as on only when present and equal to "1"; a missing key means
            // off.
            IsDisplayAcctDetails = param.ContainsKey(SettingConst.Display_Acct_Details) ? param[SettingConst.Display_Acct_Details] == "1" : false;
            _SettingChangedHandler = new EventHandler(SettingChangedHandler);
            // Re-reads the same setting whenever the global setting event fires, so the
            // account-details display follows live changes.
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);
        }

        private void SettingChangedHandler(object sender, EventArgs args)
        {
            ConcurrentDictionary<string, string> param = GlobalHelper.GetInstance().GlobalSystemParam;
            IsDisplayAcctDetails = param.ContainsKey(SettingConst.Display_Acct_Details) ? param[SettingConst.Display_Acct_Details] == "1" : false;
        }

        private void OrderUpdateEventHandler(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        private readonly ObservableCollection<TransactionsStatisticsDailyEntry> _data = new ObservableCollection<TransactionsStatisticsDailyEntry>();

        public override string DisplayName { get; set; }

        /// <summary>
        /// Loading either starts or resumes the refresh timer, or, with auto-update off, computes
        /// the statistics once right away.
        /// </summary>
        protected override void OnLoad(object param)
        {
            base.OnLoad(param);
            StartStopStatisTimer(true);
        }


        #endregion

        private DispatcherTimer _StatisRefreshTimer = null;

        /// <summary>
        /// Read from configuration on every get; a missing or unparseable value counts as true. The
        /// setter saves the value, notifies, and starts or stops the timer at once.
        /// </summary>
        public bool IsAutoUpdate
        {
            get
            {
                bool isAutoUpdate;
                if (!Boolean.TryParse(WHelper.GetConfigByKey(SettingConst.GUI_TransactionsStatisticsDaily_AutoUpdate), out isAutoUpdate))
                {
                    isAutoUpdate = true;
                }
                return isAutoUpdate;
            }
            set
            {

                WHelper.ModifyConfiguration(SettingConst.GUI_TransactionsStatisticsDaily_AutoUpdate, value.ToString());
                this.OnPropertyChanged("IsAutoUpdate");
                StartStopStatisTimer(value);

            }
        }

        /// <summary>
        /// Starting with auto-update creates the timer once (two-second interval) and later only
        /// re-enables it. Starting without auto-update does a single recompute. Stopping disables
        /// the timer but keeps the instance for reuse.
        /// </summary>
        private void StartStopStatisTimer(bool start)
        {
            if (start)
            {
                if (IsAutoUpdate)
                {
                    if (_StatisRefreshTimer == null)
                    {
                        _StatisRefreshTimer = new DispatcherTimer();
                        _StatisRefreshTimer.Tick += new EventHandler(_Timer_Tick);
                        _StatisRefreshTimer.Interval = TimeSpan.FromSeconds(2);
                        _StatisRefreshTimer.IsEnabled = true;
                        _StatisRefreshTimer.Start();
                    }
                    else
                    {
                        _StatisRefreshTimer.IsEnabled = true;
                    }
                }
                else 
                {
                    UpdateExecStatis();
                }
            }
            else
            {
                if (_StatisRefreshTimer != null)
                    _StatisRefreshTimer.IsEnabled = false;
            }

        }

        /// <summary>
        /// Always executable; any exception from the recompute is caught and dropped.
        /// </summary>
        private ICommand _UpdateCommand;
        public ICommand UpdateCommand
        {
            get
            {
                if (_UpdateCommand == null)
                {
                    _UpdateCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            // Runs without isFocusUpdate, so an explicit View.Refresh is issued
                            // only if the account or trade-side selection changed during the
                            // update.
                            UpdateExecStatis();
                        }
                        catch (Exception ex)
                        {
                        }
                    }, (param) =>
                    {
                        return true;
                    });
                }
                return _UpdateCommand;
            }
        }

        /// <summary>
        /// Read only when the next UpdateExecStatis runs; the property-changed handler ignores this
        /// name, so toggling it does not recompute by itself.
        /// </summary>
        private bool _IsSummaryByTag = false;
        public bool IsSummaryByTag
        {
            get
            {
                return _IsSummaryByTag;
            }
            set
            {
                if (_IsSummaryByTag != value)
                {
                    _IsSummaryByTag = value;
                    OnPropertyChanged(nameof(IsSummaryByTag));
                }
            }
        }

        /// <summary>
        /// Day-cut and time-period filtering are mutually exclusive: turning one on sets the other
        /// false. Turning it off does not recurse, because the other setter then only sees a false
        /// value.
        /// </summary>
        private bool _IsSetDayCutTime = false;
        public bool IsSetDayCutTime
        {
            get
            {
                return _IsSetDayCutTime;
            }
            set
            {
                if (_IsSetDayCutTime != value)
                {
                    _IsSetDayCutTime = value;

                    if (_IsSetDayCutTime)  IsFilterByTimePeriod = false;

                    OnPropertyChanged(nameof(IsSetDayCutTime));
                }
            }
        }

        /// <summary>
        /// Only the hour and minute of this value are used, combined with today's date in
        /// UpdateExecStatis.
        /// </summary>
        private DateTime _DayCutTime = "1700".ToDateTime();
        public DateTime DayCutTime
        {
            get { return _DayCutTime; }
            set
            {
                UpdateProperty(ref _DayCutTime, value);
            }
        }

        private bool _IsFilterByTimePeriod = false;
        public bool IsFilterByTimePeriod
        {
            get
            {
                return _IsFilterByTimePeriod;
            }
            set
            {
                if (_IsFilterByTimePeriod != value)
                {
                    _IsFilterByTimePeriod = value;

                    if (_IsFilterByTimePeriod)  IsSetDayCutTime = false;

                    OnPropertyChanged(nameof(IsFilterByTimePeriod));
                }
            }
        }

        /// <summary>
        /// Only the date part of StartDate and EndDate is used, paired with the hour and minute of
        /// StartTime and EndTime.
        /// </summary>
        private DateTime _StartDate = DateTime.Now;
        public DateTime StartDate
        {
            get { return _StartDate; }
            set { UpdateProperty(ref _StartDate, value); }
        }
        
        private DateTime _StartTime = "800".ToDateTime();
        public DateTime StartTime
        {
            get { return _StartTime; }
            set { UpdateProperty(ref _StartTime, value); }
        }

        private DateTime _EndDate = DateTime.Now;
        public DateTime EndDate
        {
            get { return _EndDate; }
            set { UpdateProperty(ref _EndDate, value); }
        }

        private DateTime _EndTime = "1700".ToDateTime();
        public DateTime EndTime
        {
            get { return _EndTime; }
            set { UpdateProperty(ref _EndTime, value); }
        }

        /// <summary>
        /// Each tick goes through LoadData, so ticks without order updates cost only a flag check.
        /// </summary>
        private void _Timer_Tick(object sender, EventArgs e)
        {
            LoadData();
        }

        public TradeOrderFilter CATSFilter { get; private set; }

        private void LoadData()
        {
            if (IsDirty)
            {
                // The flag is cleared before computing, so an order update arriving during the
                // computation sets it again and is picked up on the next tick.
                IsDirty = false;
                UpdateExecStatis();
            }
        }

        private static string AllAcc
        {
            get { return "Res_AllAccount"; }
        }


        public void UpdateExecStatis(bool isFocusUpdate = false)
        {
            // Selects orders for this view: the source must pass OrderTypeFilter, then each
            // constructor-fixed field must match exactly unless that field is null or empty.
            Func<OrderUpdateViewModel, bool> predicate = (p) =>
            {
                if (TradeOrderViewModelEx.OrderTypeFilter(SelectedSource, p.CorrType))
                {
                    if (String.IsNullOrEmpty(acct) || acct == p.Acct)
                    {
                        if (String.IsNullOrEmpty(acctType) || acctType == p.AcctType)
                        {
                            if (String.IsNullOrEmpty(symbol) || symbol == p.Symbol)
                            {
                                if (!String.IsNullOrEmpty(tradeSide))
                                {
                                    return tradeSide == p.TradeSide;
                                }
                                return true;
                            }
                        }
                    }
                }
                
                return false;
            };


            try
            {

                // Detached so that the Account and TradeSide assignments below don't trigger the
                // handler's own refresh. Removing before the re-add in finally also keeps the
                // handler subscribed at most once across repeated calls.
                PropertyChanged -= TransactionsStatisticsDaily_PropertyChanged;
                _OrderUpdateEventHandler = new EventHandler(OrderUpdateEventHandler);
                // Order updates from the adapter set IsDirty, which the timer consumes.
                CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateEventHandler);

                /* orders */
                var orderUpdates = CATSOrderUpdateExAdapter.Singleton.SubOrders(predicate);

                if (IsSetDayCutTime)
                {
                    if (DayCutTime != null)
                    {
                        // Keeps orders at or after today's date at the cut's hour and minute,
                        // inclusive. For example, a cut of 17:05 keeps an order at 17:05:00 today
                        // and drops one at 17:04:59.
                        var dayCutTime = DateTime.Today.AddHours(DayCutTime.Hour).AddMinutes(DayCutTime.Minute);
                        orderUpdates = orderUpdates.Where(x => DateTime.Compare(x.OrderTime, dayCutTime) >= 0).ToList();
                    }
                }

                /* filter by time period */
                if (IsFilterByTimePeriod)
                {
                    if (StartDate != null && StartTime != null && EndDate != null && EndTime != null)
                    {
                        // The window is inclusive at both ends and ignores seconds of the time
                        // pickers. For example, 09:30 to 15:00 on the same day keeps an order at
                        // 15:00:00 but drops one at 15:00:30.
                        var start = StartDate.Date.AddHours(StartTime.Hour).AddMinutes(StartTime.Minute);
                        var end = EndDate.Date.AddHours(EndTime.Hour).AddMinutes(EndTime.Minute);
                        orderUpdates = orderUpdates.Where(x => DateTime.Compare(x.OrderTime, start) >= 0 && DateTime.Compare(x.OrderTime, end) <= 0).ToList();
                    }
                }

                /* transactions */
                var datas = CalExecStatisDatas(orderUpdates, IsSummaryByTag).ToDictionary(p => p, p => p);

                string lastAcc = Account;
                Accounts = datas.Values.Select(p => p.Acct).Distinct().ToList();
                Accounts.Insert(0, AllAcc);
                // Keeps the previous account choice if that account still has rows; otherwise it
                // falls back to the first item, the AllAcc sentinel.
                Account = Accounts.FirstOrDefault(p => p == lastAcc) ?? Accounts.First();

                KeyValueViewModel<string, string> lastTradeSide = TradeSide;
                // Trade-side choices come from the rows, excluding the three hidden sides, each
                // paired with the UI key from TradesideToUIKey; the sentinel goes first.
                TradeSides = datas.Values.Where(p=>p.TradeSide != "DRL" && p.TradeSide != "DRS" && p.TradeSide != "D1").Select(p => p.TradeSide).Distinct().Select((p) => { return new KeyValueViewModel<string, string>(p, p.TradesideToUIKey()); }).ToList();
                TradeSides.Insert(0, AllTradeSide);
                // Matched by Key rather than by instance, since new KeyValueViewModel objects are
                // built each time; the sentinel's null key re-selects the sentinel.
                TradeSide = TradeSides.FirstOrDefault(p => p.Key == lastTradeSide?.Key) ?? TradeSides.First();

                // Walks backwards so removing from _data doesn't skip items. Matched rows take the
                // new totals in place and leave datas; unmatched rows are dropped. Whatever
                // remains in datas is appended as new rows.
                for (int i = _data.Count - 1; i >= 0; i--)
                {
                    TransactionsStatisticsDailyEntry data = _data[i];

                    TransactionsStatisticsDailyEntry model;
                    if (datas.TryGetValue(data, out model))
                    {
                        /* existing entry: update values */
                        data.Qty = model.Qty;
                        data.Amount = model.Amount;
                        data.AvgPrice = model.AvgPrice;

                        datas.Remove(model);
                    }
                    else
                    {
                        /* remove. */
                        _data.Remove(data);
                    }
                }

                /* add */
                _data.AddRange(datas.Keys);


                // Forces a re-filter when requested (a source change) or when the account or side
                // selection moved; otherwise no explicit refresh is issued.
                if (isFocusUpdate || lastAcc != Account || lastTradeSide?.Key != TradeSide?.Key)
                {
                    this.View?.Refresh();
                }
            }
            finally
            {
                // Re-attached even if the computation threw, so selection changes keep refreshing
                // the view.
                this.PropertyChanged += TransactionsStatisticsDaily_PropertyChanged;
            }
        }

        #region FILTER

        /// <summary>
        /// Account, TradeSide and Symbol are view-filter inputs and only need a re-filter.
        /// SelectedSource is applied in the order predicate, so it needs a full recompute with a
        /// forced refresh. Exceptions are swallowed.
        /// </summary>
        private void TransactionsStatisticsDaily_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!(sender is TransactionsStatisticsDaily))
            {
                return;
            }

            try
            {
                switch (e.PropertyName)
                {
                    case "Account":
                    case "TradeSide":
                    case "Symbol":
                        this.View?.Refresh();
                        break;
                    case "SelectedSource":
                        UpdateExecStatis(true);
                        break;
                }

            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        protected ListCollectionViewEx _View;
        public ListCollectionViewEx View
        {
            get { return _View; }
            set
            {
                if (_View != value)
                {
                    _View = value;
                    OnPropertyChanged("View");
                }
            }
        }

        /// <summary>
        /// Groups order updates by entry key, optionally tagging each update first, then sums
        /// FilledQty and FilledAmount per group and derives an average price. Each group has at
        /// least one update, so reading element 0 is safe.
        /// </summary>
        public static List<TransactionsStatisticsDailyEntry> CalExecStatisDatas(IEnumerable<OrderUpdateViewModel> orderUpdates, bool isSummaryByTag = false)
        {
            List<TransactionsStatisticsDailyEntry> ret = new List<TransactionsStatisticsDailyEntry>();
            Dictionary<TransactionsStatisticsDailyEntry, List<OrderUpdateViewModel>> updatesDictionary = new Dictionary<TransactionsStatisticsDailyEntry, List<OrderUpdateViewModel>>();

            var tagInfos = CATSTagAdapter.Singleton.GetTags();
            foreach (var orderUpdate in orderUpdates)
            {
                List<OrderUpdateViewModel> updates = null;

                var entry = new TransactionsStatisticsDailyEntry()
                {
                    Acct = orderUpdate.Acct,
                    AcctType = orderUpdate.AcctType,
                    TradeSide = orderUpdate.TradeSide,
                    Symbol = orderUpdate.Symbol,
                };

                // Tagging applies only when requested and tags exist. The lookup key is CorrId, or
                // OrderNo when CorrId is blank. An update with no matching tag keeps the empty Tag
                // and groups with other untagged updates of the same key.
                if (isSummaryByTag && tagInfos != null && tagInfos.Count > 0)
                {
                    TagRspItem tagInfo = null;
                    if (!orderUpdate.CorrId.IsNullOrEmptyOrWhiteSpace())
                    {
                        tagInfo = tagInfos.FirstOrDefault(x => x.m_sKey == orderUpdate.CorrId);
                    }
                    else
                    {
                        tagInfo = tagInfos.FirstOrDefault(x => x.m_sKey == orderUpdate.OrderNo);
                    }
                    if (tagInfo != null)
                    {
                        entry.Tag = tagInfo.m_sTag;
                    }
                }

                // The first entry seen for a key becomes the returned row; later equal entries are
                // used only for the lookup. The account remark is fetched once per key, and an
                // unknown account gives an empty remark.
                if (!updatesDictionary.TryGetValue(entry, out updates))
                {
                    updates = new List<OrderUpdateViewModel>();
                    updatesDictionary[entry] = updates;

                    ModelAccount account = CATSAccountInfoAdapter.GetModelAccount(entry.Acct, entry.AcctType);
                    entry.Remark = account != null ? account.Remark : "";
                }

                updates.Add(orderUpdate);
            }

            foreach (var kvp in updatesDictionary)
            {
                foreach (var update in kvp.Value)
                {
                    kvp.Key.Qty += update.FilledQty;
                }
                kvp.Key.Amount = kvp.Value.Sum((p) => p.FilledAmount);

                // IsPriceForAmount and Multiplier come from the group's first update only, so the
                // whole group is priced with that update's settings.
                var isPriceForAmount = kvp.Value[0].IsPriceForAmount;
                var multiplier = kvp.Value[0].Multiplier;
                if (isPriceForAmount)
                {
                    /* 所有的amount 要 / 股数 / multiplier 才是 price */
                    kvp.Key.AvgPrice = kvp.Key.Qty > 0 ? kvp.Key.Amount / kvp.Key.Qty / multiplier : 0;
                }
                else
                {
                    // Fill-weighted average of each update's own price. For example, 100 @ 10 and
                    // 300 @ 12 give (1000 + 3600) / 400 = 11.5.
                    kvp.Key.AvgPrice = kvp.Key.Qty > 0 ?
                                                        kvp.Value.Sum(p => p.FilledQty * p.AvgPrice) / kvp.Key.Qty
                                                        : 0;
                }

                ret.Add(kvp.Key);
            }

            return ret;
        }

        protected List<string> _Accounts;
        public List<string> Accounts
        {
            get { return _Accounts; }
            set
            {
                if (_Accounts != value)
                {
                    _Accounts = value;
                    OnPropertyChanged("Accounts");
                }
            }
        }

        /// <summary>
        /// Starts on the AllAcc sentinel so every account shows before the first computation.
        /// </summary>
        protected string _Account = AllAcc;
        public string Account
        {
            get { return _Account; }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged("Account");
                }
            }
        }

        /// <summary>
        /// Free-text symbol filter; each change re-filters the view through the property-changed
        /// handler.
        /// </summary>
        protected string _Symbol;
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }

        /// <summary>
        /// Sentinel for all trade sides; its null key is what the selection restore at 466 and the
        /// view filter recognise.
        /// </summary>
        private static readonly KeyValueViewModel<string, string> AllTradeSide = new KeyValueViewModel<string, string>(null, "Res_AllTrades");

        protected List<KeyValueViewModel<string, string>> _TradeSides;
        public List<KeyValueViewModel<string, string>> TradeSides
        {
            get { return _TradeSides; }
            set
            {
                if (_TradeSides != value)
                {
                    _TradeSides = value;
                    OnPropertyChanged("TradeSides");
                }
            }
        }

        protected KeyValueViewModel<string, string> _TradeSide = AllTradeSide;
        public KeyValueViewModel<string, string> TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }


        /// <summary>
        /// Resource key used as the display name.
        /// </summary>
        public static string Name
        {
            get { return "Res_TradeSummary"; }
        }

        /// <summary>
        /// Filters fixed at construction and applied in the UpdateExecStatis predicate.
        /// </summary>
        string acct;
        readonly string acctType;
        readonly string symbol;
        readonly string tradeSide;
        

        string[] _SourceList = null;
        public string[] SourceList
        {
            get { return _SourceList; }
            private set
            {
                if (_SourceList != value)
                {
                    _SourceList = value;
                    OnPropertyChanged(nameof(SourceList));
                }
            }
        }
        /// <summary>
        /// Changing the source triggers a full recompute through the property-changed handler, not
        /// just a re-filter.
        /// </summary>
        string _SelectedSource = null;
        public string SelectedSource
        {
            get { return _SelectedSource; }
            set
            {
                if (_SelectedSource != value)
                {
                    _SelectedSource = value;
                    OnPropertyChanged(nameof(SelectedSource));
                }
            }
        }
    }

    /// <summary>
    /// One summary row. Identity is account, account type, symbol, trade side and tag; Qty, Amount,
    /// AvgPrice and Remark are values outside equality. Changing a key field while the row sits in
    /// a dictionary would break lookups.
    /// </summary>
    public class TransactionsStatisticsDailyEntry : BindableBase
    {
        private string _Remark = string.Empty;

        /// <summary>
        /// Empty by default, so untagged rows compare equal to each other on Tag.
        /// </summary>
        protected string _Tag = string.Empty;

        public string Acct
        {
            get { return _Acct; }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }

        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }

        }

        public string Remark
        {
            get { return _Remark; }
            set
            {
                if (_Remark != value)
                {
                    _Remark = value;
                    OnPropertyChanged("Remark");
                }
            }
        }

        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }

        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }

        public double Amount
        {
            get { return _Amount; }
            set
            {
                if (_Amount != value)
                {
                    _Amount = value;
                    OnPropertyChanged("Amount");
                }
            }
        }

        public double AvgPrice
        {
            get { return _AvgPrice; }
            set
            {
                if (_AvgPrice != value)
                {
                    _AvgPrice = value;
                    OnPropertyChanged("AvgPrice");
                }
            }
        }

        public long Qty
        {
            get { return _Qty; }
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    OnPropertyChanged("Qty");
                }
            }
        }

        public string Tag
        {
            get { return _Tag; }
            set
            {
                if (_Tag != value)
                {
                    _Tag = value;
                    OnPropertyChanged("Tag");
                }
            }
        }
        

        /// <summary>
        /// Ordinal string comparison of the five key fields; two null values count as equal.
        /// </summary>
        public bool Equals(TransactionsStatisticsDailyEntry other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return string.Equals(Acct, other.Acct)
                && string.Equals(AcctType, other.AcctType) 
                && string.Equals(Symbol, other.Symbol)
                && string.Equals(TradeSide, other.TradeSide)
                && string.Equals(Tag, other.Tag);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a derived-type instance never equals a base
            // instance.
            if (obj.GetType() != GetType()) return false;

            return Equals((TransactionsStatisticsDailyEntry)obj);
        }

        /// <summary>
        /// Hashes only the key fields used by Equals, so equal rows share a hash. Only Acct is
        /// multiplied; the other fields are combined by XOR, so swapped values among them collide
        /// but still compare unequal.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return ((Acct != null ? Acct.GetHashCode() : 0) * 397)
                    ^ (AcctType != null ? AcctType.GetHashCode(): 0)
                    ^ (Symbol != null ? Symbol.GetHashCode() : 0)
                    ^ (TradeSide != null ? TradeSide.GetHashCode() : 0)
                    ^ (Tag != null ? Tag.GetHashCode() : 0);
            }
        }

        protected string _Acct;
        protected string _AcctType;
        protected string _Symbol;
        protected string _TradeSide;
        protected double _Amount;
        protected double _AvgPrice;
        protected long _Qty;
    }
}
