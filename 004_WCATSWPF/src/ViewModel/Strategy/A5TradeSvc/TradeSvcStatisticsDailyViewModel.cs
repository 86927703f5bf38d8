/*
 * Aggregates order updates into one statistics row per account, account type, symbol and trade
 * side, holding the filled quantity, filled amount and average price, and shows the rows in a
 * grouped collection view. OnLoad starts a three-second DispatcherTimer, and each tick recomputes
 * only when IsDirty is set; the order-update handler sets that flag. UpdateExecStatis merges fresh
 * results into the existing rows and rebuilds the account and trade-side filter lists, keeping the
 * previous selections where possible. It refreshes the view when a selection changed. Disposing
 * pauses the timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using WCATSWPF.Common;
using System.Windows.Data;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;
using System.Data;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    public class TradeSvcStatisticsDailyViewModel : CloseableViewModel
    {
        /// <summary>
        /// Starts true so the first timer tick computes statistics without waiting for an order
        /// update.
        /// </summary>
        private bool IsDirty { get; set; } = true;
        #region Fields

        static string AllAcc { get { return "Res_AllAccount"; } }

        private readonly ObservableCollection<TradeSvcStatisticsDailyViewModleEntry> _data = new ObservableCollection<TradeSvcStatisticsDailyViewModleEntry>();
        protected SyncNeedListCollecitonView _View;
        protected List<string> _Accounts;
        /// <summary>
        /// Both filters start on their "all" entries. AllTradeSide has a null Key, and
        /// UpdateExecStatis matches on that Key when it restores the selection.
        /// </summary>
        protected string _Account = AllAcc;
        protected string _Symbol;
        private static readonly KeyValueViewModel<string, string> AllTradeSide = new KeyValueViewModel<string, string>(null, "Res_AllTrades");
        protected List<KeyValueViewModel<string, string>> _TradeSides;
        protected KeyValueViewModel<string, string> _TradeSide = AllTradeSide;

        private string acct;
        private readonly string acctType;
        private readonly string symbol;
        private readonly string tradeSide;
        public static string _GroupByAccountText
        {
            get { return "Res_GroupByAccount"; }
        }
        public static string _GroupBySymbolText
        {
            get { return "Res_GroupBySymbol"; }
        }
        object SyncObject = new object();
        /// <summary>
        /// Static, so the channel items are read once when the type is initialised and are then
        /// shared by all instances; CalExecStatisDatas takes account names from this snapshot.
        /// </summary>
        static List<OrderTradeSvcControlParamRspItem> _TradeSvcControlItems = CATSTradeSvcRccAdapter.GetInstance().GetTradeSvcRccItems();


        #endregion

        #region Properties

        private string _GroupText = _GroupByAccountText;
        public string GroupText
        {
            get { return _GroupText; }
            set
            {
                if (_GroupText != value)
                {
                    // Null or empty input is ignored so the grouping mode cannot be cleared; an
                    // actual change queues RefreshGroup on the dispatcher.
                    if (string.IsNullOrEmpty(value))
                        return;

                    _GroupText = value;
                    this.OnPropertyChanged("GroupText");
                    App.Current.Dispatcher.BeginInvoke(new Action(() => RefreshGroup()));
                }
            }
        }

        public bool IsAutoUpdate
        {
            get => true;
        }

        /// <summary>
        /// Repeat calls return early. Only an explicit dispose pauses the timer; the finalizer path
        /// leaves managed objects alone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                StartStopStatisTimer(false);
            }

            disposed = true;

            base.Dispose(disposing);
        }
        ~TradeSvcStatisticsDailyViewModel()
        {
            Dispose(false);
        }

        private bool disposed = false;
        private EventHandler _OrderUpdateEventHandler;
        #endregion

        /// <summary>
        /// The four optional arguments are only stored. The view starts grouped by AcctDesc to
        /// match the initial GroupText.
        /// </summary>
        public TradeSvcStatisticsDailyViewModel(string acct = null, string acctType = null, string symbol = null, string tradeSide = null)
        {
            this.acct = acct;
            this.acctType = acctType;
            this.symbol = symbol;
            this.tradeSide = tradeSide;
            this.DisplayName = Name;

            this.View = SyncNeedListCollecitonView.SafeCreateView(_data, new object());
            this.View.GroupDescriptions.Add(new PropertyGroupDescription("AcctDesc"));
        }

        /// <summary>
        /// Inside DeferRefresh the group descriptions are swapped, and the view regroups once when
        /// the using block ends. A GroupText other than the two known texts leaves the view
        /// ungrouped. Locking View.SyncObject keeps this exclusive with other code that locks the
        /// same object.
        /// </summary>
        private void RefreshGroup()
        {
            if (View == null)
            {
                return;
            }

            lock (View.SyncObject)
            {
                using (View.DeferRefresh())
                {
                    View.IsLiveGrouping = true;
                    View.GroupDescriptions.Clear();
                    View.LiveGroupingProperties.Clear();

                    if (GroupText == _GroupByAccountText)
                    {
                        View.GroupDescriptions.Add(new PropertyGroupDescription("AcctDesc"));
                    }
                    else if (GroupText == _GroupBySymbolText)
                    {
                        View.GroupDescriptions.Add(new PropertyGroupDescription("SymbolDesc"));
                    }
                }
            }
        }
        void OrderUpdateEventHandler(object sender, EventArgs e)
        {
            // Only marks the data as stale; the next timer tick does the recompute on the UI
            // thread.
            this.IsDirty = true;
        }
        public override string DisplayName
        {
            get; set;
        }
        protected override void OnLoad(object param)
        {
            base.OnLoad(param);

            StartStopStatisTimer(true);
        }

        DispatcherTimer _StatisRefreshTimer;
        // 开始或停止统计定时器, start 参数表示开始还是停止
        private void StartStopStatisTimer(bool start)
        {
            // A second start re-enables the paused timer instead of creating another one with a
            // second Tick subscription.
            if (start)  // 需要启动,也有可能在暂停中
            {
                if (IsAutoUpdate) // 如果设置为自动更新
                {
                    if (this._StatisRefreshTimer == null)
                    {
                        _StatisRefreshTimer = new DispatcherTimer() { IsEnabled = true };
                        _StatisRefreshTimer.Tick += _Timer_Tick;
                        _StatisRefreshTimer.Interval = TimeSpan.FromSeconds(3);
                        _StatisRefreshTimer.Start();
                    }
                    else
                    {
                        this._StatisRefreshTimer.IsEnabled = true;
                    }
                }
                else // 只统计一次,没关系此处是同步的，会阻塞UI的
                {
                    UpdateExecStatis(false);
                }
            }
            else // 需要暂停
            {
                if (this._StatisRefreshTimer != null)
                {
                    // The timer is kept for a later restart rather than discarded.
                    this._StatisRefreshTimer.IsEnabled = false;
                }
            }
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            LoadData();
        }

        public TradeOrderFilter CATSFilter { get; private set; }

        /// <summary>
        /// IsDirty is cleared before computing, so an order update that arrives during the
        /// recompute sets it again and the next tick picks it up.
        /// </summary>
        private void LoadData()
        {
            if (IsDirty) // 只在状态是脏的时候才更新
            {
                IsDirty = false;
                UpdateExecStatis(false);
            }
        }

        /// <summary>
        /// Runs with this object's own PropertyChanged handler detached, so the Account and
        /// TradeSide assignments below do not each refresh the view; the finally block reattaches
        /// it even after an exception. The handler is removed before it is added, so repeated calls
        /// keep a single subscription. On the first call there is nothing to remove, and that call
        /// installs it.
        /// </summary>
        public void UpdateExecStatis(bool isFocusUpdate = false)
        {
            try
            {
                this.PropertyChanged -= TransactionsStatisticsDaily_PropertyChanged;
                {
                    this._OrderUpdateEventHandler = OrderUpdateEventHandler;
                    CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateEventHandler); // 注册。委托一直在引用这个对象，这样写有可能内存泄漏
                    // 计算统计信息
                    var statisDatas = CalExecStatisDatas(WCATSWPF.CATSAdapter.CATSOrderUpdateExAdapter.Singleton.SubOrders(null));
                    // Keyed by entry equality (account, type, symbol, trade side).
                    // CalExecStatisDatas returns one entry per key, which ToDictionary requires,
                    // since it throws on a duplicate key.
                    var statisDatasDic = statisDatas.ToDictionary(p => p, p => p);

                    // 设置账号筛选器
                    var lastAcc = this.Account;
                    Accounts = statisDatasDic.Values.Select(p => p.Acct).Distinct().ToList();
                    Accounts.Insert(0, AllAcc);
                    // The previous account stays selected if it still has statistics; otherwise
                    // the selection falls back to the "all" entry at index 0. For example, a
                    // previous "A1" with a new list of [all, "A2"] selects all.
                    Account = Accounts.FirstOrDefault(p => p == lastAcc) ?? Accounts.First();

                    // 设置成交类型筛选器
                    var lastTradeSide = this.TradeSide;
                    // Each distinct trade side becomes a key/value pair whose value is the UI key
                    // from WHelper.TradesideToUIKey; matching on Key on the next line restores the
                    // previous choice.
                    TradeSides = statisDatasDic.Values.Select(p => p.TradeSide).Distinct().Select(p => new KeyValueViewModel<string, string>(p, WHelper.TradesideToUIKey(p))).ToList();
                    TradeSides.Insert(0, AllTradeSide);
                    TradeSide = TradeSides.FirstOrDefault(p => p.Key == lastTradeSide?.Key) ?? TradeSides.First();

                    //添加或删除已有统计
                    for (int i = _data.Count - 1; i >= 0; i--)
                    {
                        // The loop walks backwards so that RemoveAt does not skip the following
                        // row. Rows that are still present are updated in place, keeping the
                        // object the view already shows. Their keys are removed from the
                        // dictionary, so only new keys remain for the AddRange below.
                        var item = _data[i];
                        if (statisDatasDic.TryGetValue(item, out var item2))
                        {
                            item.Qty = item2.Qty;
                            item.Amount = item2.Amount;
                            item.AvgPrice = item2.AvgPrice;
                            // 在统计字典中移除
                            statisDatasDic.Remove(item2);
                        }
                        else
                        {
                            this._data.RemoveAt(i);
                        }
                    }
                    // 添加新产生的统计
                    _data.AddRange(statisDatasDic.Keys);

                    // 统计完后会更新筛选条件，那么触发刷新列表
                    if (lastAcc != this.Account || lastTradeSide?.Key != this.TradeSide?.Key)
                        this.View?.Refresh();
                }
            }
            finally
            {
                this.PropertyChanged += TransactionsStatisticsDaily_PropertyChanged;
            }
        }

        /// <summary>
        /// Refreshes the view when Account, TradeSide or Symbol changes; an exception from the
        /// refresh is swallowed so it does not propagate out of the property setter.
        /// </summary>
        private void TransactionsStatisticsDaily_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is TradeSvcStatisticsDailyViewModel)
            {
                try
                {
                    switch (e.PropertyName)
                    {
                        case nameof(Account):
                        case nameof(TradeSide):
                        case nameof(Symbol):
                            this.View?.Refresh();
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        #region Statis data
        public SyncNeedListCollecitonView View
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
        /// Works in two passes. First, each order is bucketed under a new entry built from its
        /// account, account type, trade side and symbol, and entry equality merges matching orders
        /// into one bucket. Then each bucket's totals are written into its key entry, and the key
        /// entries are returned. An empty input yields an empty list.
        /// </summary>
        public static List<TradeSvcStatisticsDailyViewModleEntry> CalExecStatisDatas(IEnumerable<OrderUpdateViewModel> orderUpdates)
        {
            var list = new List<TradeSvcStatisticsDailyViewModleEntry>();

            var groupedResult = new Dictionary<TradeSvcStatisticsDailyViewModleEntry, List<OrderUpdateViewModel>>();

            //// 获取所有标签
            var names = CATSTagAdapter.Singleton.GetTags();

            foreach (var order in orderUpdates)
            {
                List<OrderUpdateViewModel> datas = null;
                var key = new TradeSvcStatisticsDailyViewModleEntry
                {
                    Acct = order.Acct,
                    AcctType = order.AcctType,
                    TradeSide = order.TradeSide,
                    Symbol = order.Symbol
                };

                if (!groupedResult.TryGetValue(key, out datas))
                {
                    datas = new List<OrderUpdateViewModel>();
                    groupedResult[key] = datas;
                }
                datas.Add(order);
            }

            foreach (var item in groupedResult)
            {
                // 统计本类型交易额
                var tradeSvcControlItem = _TradeSvcControlItems.FirstOrDefault(x => (x.accttype == item.Key.AcctType && x.acct == item.Key.Acct && !string.IsNullOrWhiteSpace(x.acctname)));
                // The name comes from the first channel item with the same account type and
                // account and a non-blank name; without one the name is empty, so AcctDesc shows
                // the account alone.
                item.Key.AcctName = tradeSvcControlItem != null ? tradeSvcControlItem.acctname : string.Empty;
                item.Key.Qty = item.Value.Sum(p => p.FilledQty);
                item.Key.Amount = item.Value.Sum(p => p.FilledAmount);

                // The price mode and the multiplier are taken from the bucket's first order and
                // applied to the whole bucket. A bucket always holds at least one order, because
                // it is created when its first order arrives.
                var isPriceForAmount = item.Value[0].IsPriceForAmount;
                var Multiplier = item.Value[0].Multiplier;
                if (isPriceForAmount)
                {
                    // Amount-based price: Amount 30000, Qty 10 and Multiplier 100 give 30000 / 10
                    // / 100 = 30. A Qty of 0 yields 0 instead of dividing by zero.
                    item.Key.AvgPrice = item.Key.Qty > 0 ? item.Key.Amount / item.Key.Qty / Multiplier : 0;
                }
                else
                {
                    // This is a quantity-weighted average of per-order prices: orders of 100 at
                    // 10.0 and 300 at 10.4 give (1000 + 3120) / 400 = 10.3.
                    item.Key.AvgPrice = item.Key.Qty > 0 ? item.Value.Sum(p => p.FilledQty * p.AvgPrice) / item.Key.Qty : 0;
                }

                list.Add(item.Key);
            }
            return list;
        }
        #endregion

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
        /// Each change raises PropertyChanged; outside UpdateExecStatis,
        /// TransactionsStatisticsDaily_PropertyChanged turns that into a view refresh.
        /// </summary>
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
        /// The constructor uses this resource key as DisplayName.
        /// </summary>
        public static string Name
        {
            get
            {
                return "Res_TradeSummary";
            }
        }
    }
}
