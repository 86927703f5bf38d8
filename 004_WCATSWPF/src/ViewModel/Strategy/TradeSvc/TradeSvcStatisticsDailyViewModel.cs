/*
 * Builds a summary of filled quantity, amount and average price for each account, account type,
 * symbol and trade side, and shows it through a grouped collection view. On load, a three-second
 * dispatcher timer starts. An order-update event only sets IsDirty, and each tick recalculates
 * only when that flag is set, so a burst of updates costs one recalculation per tick.
 * UpdateExecStatis aggregates the orders, rebuilds the account and trade-side choice lists, and
 * merges the new rows into the bound collection in place. GroupText switches grouping between
 * account and symbol, and disposing stops the timer.
 */
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Mine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using WCATSWPF.ViewModel.Trade;
using System.Windows.Data;
using System.ComponentModel;

namespace WCATSWPF.ViewModel.Strategy.TradeSvc
{
    public class TradeSvcStatisticsDailyViewModel : CloseableViewModel
    {
        private bool disposed = false;
        /// <summary>
        /// Holds the handler passed to the adapter's registration, so this instance keeps a
        /// reference to it. A new handler replaces it on each recalculation.
        /// </summary>
        private EventHandler _OrderUpdateEventHandler = null;
        private DispatcherTimer _StatisRefreshTimer = null;
        protected SyncNeedListCollecitonView _View = null;
        protected List<string> _Accounts = null;
        protected string _Symbol = null;
        protected List<KeyValueViewModel<string, string>> _TradeSides = null;

        /// <summary>
        /// Both grouping keys are resource keys. RefreshGroup compares GroupText with them, and any
        /// other non-empty value leaves the view with no grouping.
        /// </summary>
        public static string _GroupByAccountText => "Res_GroupByAccount";
        public static string _GroupBySymbolText => "Res_GroupBySymbol";
        private string _GroupText = _GroupByAccountText;
        public string GroupText
        {
            get => _GroupText;
            set
            {
                if (_GroupText != value)
                {
                    // Null or empty values are ignored, so the current grouping stays in place
                    // instead of being cleared.
                    if (string.IsNullOrEmpty(value))
                    {
                        return;
                    }
                    _GroupText = value;
                    OnPropertyChanged(nameof(GroupText));
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(() => RefreshGroup());
                }
            }
        }

        #region private and protected properties

        private string? acct;
        private readonly string? acctType;
        private readonly string? symbol;
        private readonly string? tradeSide;
        protected override void Dispose(bool disposing)
        {
            // Repeated calls return here, so the timer stop and the base dispose run at most once.
            if (disposed)
                return;

            if (disposing)
            {
                // The timer is only touched on explicit disposal; the finalizer path passes false.
                StartStopStatisTimer(false);
            }

            disposed = true;
            // Call base class implementation.
            base.Dispose(disposing);
        }

        ~TradeSvcStatisticsDailyViewModel()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }
        #endregion

        #region private functions

        /// <summary>
        /// Starts as true so the first timer tick computes the summary even before any order update
        /// arrives.
        /// </summary>
        private bool IsDirty { get; set; } = true;
        private object SyncObject = new();
        private readonly ObservableCollection<TradeSvcStatisticsDailyViewModleEntry> _data = new();

        private void RefreshGroup()
        {
            if (View is not null)
            {
                // DeferRefresh batches the clear and add, so the view regroups once when the using
                // block ends. The lock serialises this with other code that locks the view's
                // SyncObject.
                lock (View.SyncObject)
                {
                    using (View.DeferRefresh())
                    {
                        View.IsLiveGrouping = true;
                        View.GroupDescriptions.Clear();
                        View.LiveGroupingProperties.Clear();
                        // Grouping by "AcctDesc" puts all rows of one account, such as "A1_Main",
                        // under one header; "SymbolDesc" groups them by symbol instead.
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
        }

        private void OrderUpdateEventHandler(object sender, EventArgs e)
        {
            // Only marks the data as stale; the recalculation waits for the next tick in LoadData.
            IsDirty = true;
        }
        public override string DisplayName
        {
            get;
            set;
        }
        #endregion

        #region public functions

        #region override functions

        protected override void OnLoad(object param)
        {
            base.OnLoad(param);
            StartStopStatisTimer(true);
        }

        #endregion
        public bool IsAutoUpdate => true;
        private void StartStopStatisTimer(bool start)
        {
            if (start)
            {
                if (IsAutoUpdate)
                {
                    // The timer is created once and afterwards only re-enabled, so loading the
                    // view again does not attach a second Tick handler.
                    if (_StatisRefreshTimer == null)
                    {
                        _StatisRefreshTimer = new DispatcherTimer
                        {
                            IsEnabled = true
                        };
                        _StatisRefreshTimer.Tick += new EventHandler(_Timer_Tick);
                        _StatisRefreshTimer.Interval = TimeSpan.FromSeconds(3);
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
                {
                    // Just turn it off. Don't want to undo the binding between the window and this view model class.
                    _StatisRefreshTimer.IsEnabled = false;
                }
            }
        }
        private void _Timer_Tick(object sender, EventArgs e)
        {

            // Load data.
            LoadData();

        }
        private void LoadData()
        {
            if (IsDirty)
            {
                // The flag is cleared before recalculating, so an update arriving during
                // UpdateExecStatis sets it again and the next tick recomputes.
                IsDirty = false;
                UpdateExecStatis();
            }
        }
        private static string AllAcc => "Res_AllAccount";
        /// <summary>
        /// 重算统计信息,同时更新成交表
        /// </summary>
        public void UpdateExecStatis(bool isFocusUpdate = false)
        {
            // The predicate passes every non-null order update to SubOrders.
            Func<OrderUpdateViewModel, bool> func = p => p != null;
            try
            {
                // The handler is detached while the choice lists and selections are rebuilt, so
                // assigning Account and TradeSide here does not trigger a refresh per property.
                // The finally block reattaches it, and this -= also keeps it from being attached
                // twice.
                this.PropertyChanged -= TransactionsStatisticsDaily_PropertyChanged;
                _OrderUpdateEventHandler = new EventHandler(OrderUpdateEventHandler);
                CATSAdapter.CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateEventHandler);

                // Each entry is both key and value. Lookups use entry equality on Acct, AcctType,
                // Symbol and TradeSide, so an existing row finds its freshly computed counterpart.
                var newStatisDic = CalExecStatisDatas(
                       CATSAdapter.CATSOrderUpdateExAdapter.Singleton.SubOrders(func)
                       ).ToDictionary(p => p, p => p);

                #region 更新账户

                string lastAcc = Account;
                Accounts = newStatisDic.Values.Select(p => p.Acct).Distinct().ToList();
                Accounts.Insert(0, AllAcc);
                // Keeps the previous account if it still appears in the data; otherwise falls back
                // to the all-accounts entry at index 0.
                Account = Accounts.FirstOrDefault(p => p == lastAcc) ?? Accounts.First();

                #endregion
                #region 更新交易方向

                var lastTradeSide = TradeSide;
                TradeSides = newStatisDic.Values.Select(p => p.TradeSide).Distinct().Select(p => new KeyValueViewModel<string, string>(p, WCATSWPF.Helper.WHelper.TradesideToUIKey(p))).ToList();
                TradeSides.Insert(0, AllTradeSide);
                // Trade sides are matched by Key because the list holds new objects on every pass.
                // AllTradeSide has a null key, so a previous all-sides selection matches it again.
                TradeSide = TradeSides.FirstOrDefault(p => p.Key == lastTradeSide?.Key) ?? TradeSides.First();

                #endregion
                #region 更新数据

                // Walks backwards so that removing an item does not shift indexes still to be
                // visited. Rows still present take the new totals in place, keeping their identity
                // for bindings and grouping, and are dropped from the dictionary. Rows no longer
                // present are removed.
                for (var i = _data.Count - 1; i >= 0; --i)
                {
                    var item1 = _data[i];
                    TradeSvcStatisticsDailyViewModleEntry? item2 = null;
                    if (newStatisDic.TryGetValue(item1, out item2))
                    {
                        item1.Qty = item2.Qty;
                        item1.Amount = item2.Amount;
                        item1.AvgPrice = item2.AvgPrice;
                        newStatisDic.Remove(item2);
                    }
                    else
                    {
                        _data.Remove(item1);
                    }
                }

                // The entries left in the dictionary are groups not shown before, and they are
                // appended as new rows.
                _data.AddRange(newStatisDic.Keys);

                #endregion

                // A full refresh is needed only when a selection changed, because the handler that
                // would normally react to those changes is detached at this point.
                if (lastAcc != Account || lastTradeSide?.Key != TradeSide?.Key)
                {
                    View?.Refresh();
                }
            }
            finally
            {
                PropertyChanged += TransactionsStatisticsDaily_PropertyChanged;
            }

        }

        private void TransactionsStatisticsDaily_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only to this type's own notifications. Any exception thrown by the refresh is
            // swallowed.
            if (sender is not TradeSvcStatisticsDailyViewModel) return;

            try
            {
                var propertyName = e.PropertyName;

                if (propertyName == nameof(Account) || propertyName == nameof(TradeSide) || propertyName == nameof(Symbol))
                {
                    View?.Refresh();
                }
            }
            catch (Exception) { }
        }

        public SyncNeedListCollecitonView View
        {
            get => _View;
            set
            {
                if (!object.ReferenceEquals(_View, value))
                {
                    _View = value;
                    OnPropertyChanged(nameof(View));
                }
            }
        }

        /// <summary>
        /// Static, so it is read once when the type is first used and shared by every instance.
        /// Account names for summary rows come from this list.
        /// </summary>
        private static List<OrderTradeSvcControlParamRspItem> _TradeSvcControlItems = CATSAdapter.CATSTradeSvcRccAdapter.GetInstance().GetTradeSvcRccItems();
        /// <summary>
        /// Works in two passes: orders are first bucketed under an entry built from Acct, AcctType,
        /// TradeSide and Symbol, and then each bucket is totalled. An empty input yields an empty
        /// list.
        /// </summary>
        public static List<TradeSvcStatisticsDailyViewModleEntry> CalExecStatisDatas(IEnumerable<OrderUpdateViewModel> orderUpdates)
        {
            List<TradeSvcStatisticsDailyViewModleEntry> newStatisData = new List<TradeSvcStatisticsDailyViewModleEntry>();
            Dictionary<TradeSvcStatisticsDailyViewModleEntry, List<OrderUpdateViewModel>> tempCalDic = new Dictionary<TradeSvcStatisticsDailyViewModleEntry, List<OrderUpdateViewModel>>();
            CATSAdapter.CATSTagAdapter.Singleton.GetTags();
            #region 分类订单,后续按类统计
            foreach (var item in orderUpdates)
            {
                List<OrderUpdateViewModel>? temp = null;

                // A fresh key is built for each order; entry equality puts orders with the same
                // four fields into the same list.
                TradeSvcStatisticsDailyViewModleEntry key = new TradeSvcStatisticsDailyViewModleEntry { Acct = item.Acct, AcctType = item.AcctType, TradeSide = item.TradeSide, Symbol = item.Symbol };

                if (!tempCalDic.TryGetValue(key, out temp))
                {
                    temp = new List<OrderUpdateViewModel>();
                    tempCalDic[key] = temp;
                }

                temp.Add(item);
            }
            #endregion
            #region 统计

            foreach (var item in tempCalDic)
            {
                var order = _TradeSvcControlItems.FirstOrDefault(x => x.accttype == item.Key.AcctType && x.acct == item.Key.Acct && !x.acctname.IsNullOrEmptyOrWhiteSpace());
                item.Key.AcctName = order?.acctname ?? string.Empty;

                item.Key.Qty = item.Value.Sum(p => p.FilledQty);
                item.Key.Amount = item.Value.Sum(p => p.FilledAmount);

                // Price mode and multiplier come from the first order in the bucket. Every bucket
                // has at least one order, because a bucket is created only when an order is added
                // to it.
                bool isPriceForAmount = item.Value[0].IsPriceForAmount;
                double multiplier = item.Value[0].Multiplier;
                if (isPriceForAmount)
                {
                    // Example: Amount 50000, Qty 100 and multiplier 10 give 50000 / 100 / 10 = 50.
                    // A Qty of 0 gives 0 instead of dividing by zero.
                    item.Key.AvgPrice = (item.Key.Qty > 0) ? (item.Key.Amount / item.Key.Qty / multiplier) : 0;
                }
                else
                {
                    // Otherwise this is a fill-weighted mean. Fills of 100 at 10 and 300 at 14
                    // give (1000 + 4200) / 400 = 13.
                    item.Key.AvgPrice = (item.Key.Qty > 0) ? (item.Value.Sum(p => p.FilledQty * p.AvgPrice) / item.Key.Qty) : 0;
                }
                newStatisData.Add(item.Key);
            }
            #endregion
            return newStatisData;
        }
        #region Account
        /// <summary>
        /// selected account
        /// </summary>
        protected string _Account = AllAcc;
        public List<string> Accounts
        {
            get => _Accounts;
            set
            {
                if (!object.ReferenceEquals(_Accounts, value))
                {
                    _Accounts = value;
                    OnPropertyChanged(nameof(Accounts));
                }
            }
        }
        /// <summary>
        /// 账户
        /// </summary>
        public string Account
        {
            get { return _Account; }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged(nameof(Account));
                }
            }
        }
        #endregion

        #region Symbol
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged(nameof(Symbol));
                }
            }
        }
        #endregion

        #region TradeSide
        public List<KeyValueViewModel<string, string>> TradeSides
        {
            get => _TradeSides;
            set
            {
                if (!object.ReferenceEquals(_TradeSides, value))
                {
                    _TradeSides = value;
                    OnPropertyChanged(nameof(TradeSides));
                }
            }
        }

        /// <summary>
        /// selected trade side
        /// </summary>
        protected KeyValueViewModel<string, string> _TradeSide = AllTradeSide;
        public KeyValueViewModel<string, string> TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (!object.ReferenceEquals(_TradeSide, value))
                {
                    _TradeSide = value;
                    OnPropertyChanged(nameof(TradeSide));
                }
            }
        }
        #endregion
        #endregion

        #region public properties

        public static string Name => "Res_TradeSummary";
        /// <summary>
        /// A null key marks the all-sides choice. It is the initial _TradeSide and is reinserted at
        /// the head of TradeSides on every recalculation.
        /// </summary>
        private static readonly KeyValueViewModel<string, string> AllTradeSide = new KeyValueViewModel<string, string>(null, "Res_AllTrades");
        #endregion

        public TradeSvcStatisticsDailyViewModel(string? acct = null, string? acctType = null, string? symbol = null, string? tradeSide = null)
        {
            this.acct = acct;
            this.acctType = acctType;
            this.symbol = symbol;
            this.tradeSide = tradeSide;

            DisplayName = TradeSvcStatisticsDailyViewModel.Name;

            // The view wraps _data, so in-place changes made by UpdateExecStatis appear without
            // recreating the view. Grouping starts by account to match the initial GroupText.
            View = SyncNeedListCollecitonView.SafeCreateView(_data, new object());
            View.GroupDescriptions.Add(new PropertyGroupDescription("AcctDesc"));
        }
    }
}
