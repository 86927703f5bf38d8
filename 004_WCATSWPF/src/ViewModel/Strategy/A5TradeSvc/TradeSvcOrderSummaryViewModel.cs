/*
 * Maintains an order summary page. It filters the adapter's sub-orders by the optional account,
 * account type and symbol given to the constructor, rolls them up into one row per account,
 * account type and symbol, and shows the rows through a grouped collection view. After OnLoad, a
 * three-second dispatcher timer calls LoadData, which rebuilds only while IsDirty is set. The flag
 * starts true and is set again by the order-update handler that UpdateExecStatis registers.
 * Rebuilt rows are merged into _data in place: matching row objects are updated rather than
 * replaced. GroupText switches the grouping between account and symbol, and Dispose stops the
 * timer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;
using static CATSBizManager_CSharp.CATSBizBase;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    /// <summary>
    /// 汇总交易页面
    /// </summary>
    public class TradeSvcOrderSummaryViewModel : CloseableViewModel
    {
        /// <summary>
        /// Starts true so the first timer tick loads data without waiting for an order update.
        /// </summary>
        private bool IsDirty { get; set; } = true;
        private object SyncObject = new object();

        private readonly ObservableCollection<TradeSvcOrderSummaryInstanceViewModel> _data = new ObservableCollection<TradeSvcOrderSummaryInstanceViewModel>();
        /// <summary>
        /// Static, so the control items are fetched once for the type and shared by every instance.
        /// CalExecStatisDatas reads account names from them.
        /// </summary>
        private static List<OrderTradeSvcControlParamRspItem> _TradeSvcControlItems = CATSTradeSvcRccAdapter.GetInstance().GetTradeSvcRccItems();

        private bool disposed = false;

        /// <summary>
        /// A null or empty filter argument means that field is not filtered in UpdateExecStatis.
        /// The initial AcctDesc grouping matches the default GroupText.
        /// </summary>
        public TradeSvcOrderSummaryViewModel(string acct = null, string acctType = null, string symbol = null, string tradeSide = null)
        {
            this.acct = acct;
            this.acctType = acctType;
            this.symbol = symbol;
            DisplayName = Name;
            View = SyncNeedListCollecitonView.SafeCreateView(_data, new object());
            View.GroupDescriptions.Add(new PropertyGroupDescription("AcctDesc"));
        }

        public static string _GroupByAccountText
        {
            get { return "Res_GroupByAccount"; }
        }
        public static string _GroupBySymbolText
        {
            get { return "Res_GroupBySymbol"; }
        }
        private string _GroupText = _GroupByAccountText;
        public string GroupText
        {
            get { return _GroupText; }
            set
            {
                if (_GroupText != value)
                {
                    // Null or empty values are ignored, so the current grouping stays in place.
                    if (string.IsNullOrEmpty(value))
                    {
                        return;
                    }
                    _GroupText = value;
                    OnPropertyChanged(nameof(GroupText));
                    // Regrouping is queued on the application dispatcher and runs after the setter
                    // has returned.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.RefreshGroup();
                    }));
                }
            }
        }

        /// <summary>
        /// Rebuilds the group descriptions inside DeferRefresh so that clearing and re-adding cause
        /// a single refresh. A GroupText that matches neither resource key leaves the view
        /// ungrouped.
        /// </summary>
        private void RefreshGroup()
        {
            if (View != null)
            {
                lock (View.SyncObject)
                {
                    using (View.DeferRefresh())
                    {
                        this.View.IsLiveGrouping = true;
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
        }

        /// <summary>
        /// Held in a field so the delegate lives as long as this view model while it is registered
        /// with the adapter.
        /// </summary>
        EventHandler _OrderUpdateEventHandler;
        private void OrderUpdateEventHandler(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        public override string DisplayName
        {
            get;
            set;
        }

        protected override void OnLoad(object param)
        {
            base.OnLoad(param);
            StartStopStatisTimer(true);
        }

        private DispatcherTimer _StatisRefreshTimer;
        /// <summary>
        /// Passing true creates the timer once with a three-second interval, or re-enables it if it
        /// exists. Passing false only disables it and keeps the instance.
        /// </summary>
        private void StartStopStatisTimer(bool start)
        {
            if (start)
            {
                if (_StatisRefreshTimer == null)
                {
                    _StatisRefreshTimer = new DispatcherTimer()
                    {
                        IsEnabled = true,
                    };
                    _StatisRefreshTimer.Tick += _Timer_Tick;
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
                if (_StatisRefreshTimer != null)
                {
                    _StatisRefreshTimer.IsEnabled = false;
                }
            }
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            LoadData();
        }

        public TradeOrderFilter CATSFilter { get; private set; }

        /// <summary>
        /// The flag is cleared before the rebuild, so an order update that arrives during
        /// UpdateExecStatis marks the data dirty again for the next tick.
        /// </summary>
        private void LoadData()
        {
            if (IsDirty)
            {
                IsDirty = false;
                UpdateExecStatis();
            }
        }

        public void UpdateExecStatis(bool isFocusUpdate = false)
        {
            _OrderUpdateEventHandler = OrderUpdateEventHandler;
            CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateEventHandler);
            var newDatas = CalExecStatisDatas(CATSOrderUpdateExAdapter.Singleton.SubOrders()
                .Where(p => (string.IsNullOrEmpty(this.acct) || p.Acct == this.acct)
                    && (string.IsNullOrEmpty(this.acctType) || p.AcctType == this.acctType)
                    && (string.IsNullOrEmpty(this.symbol) || p.Symbol == this.symbol)));

            // CalExecStatisDatas returns each key only once, so ToDictionary meets no duplicates.
            // Matching existing rows to new ones depends on how the row type defines equality.
            Dictionary<TradeSvcOrderSummaryInstanceViewModel, TradeSvcOrderSummaryInstanceViewModel> Tmesnewdatas = newDatas.ToDictionary(p => p, p => p);
            // Walks backwards so that removing a row does not shift indexes still to be visited.
            // Matched rows take the new totals and are dropped from the dictionary; unmatched rows
            // are removed from _data.
            for (int i = _data.Count - 1; i >= 0; i--)
            {
                TradeSvcOrderSummaryInstanceViewModel existData = _data[i];
                TradeSvcOrderSummaryInstanceViewModel newData;
                if (Tmesnewdatas.TryGetValue(existData, out newData))
                {
                    existData.PendingQty = newData.PendingQty;
                    existData.FilledQty = newData.FilledQty;
                    existData.CancelQty = newData.CancelQty;
                    existData.RejectQty = newData.RejectQty;
                    Tmesnewdatas.Remove(newData);
                }
                else
                {
                    _data.Remove(existData);
                }
            }
            // Only rows with no existing match remain in the dictionary. Example: existing rows A
            // and B with new rows B' and C leave B updated from B', A removed and C appended.
            _data.AddRange(Tmesnewdatas.Keys);
        }
        protected SyncNeedListCollecitonView _View;
        public SyncNeedListCollecitonView View
        {
            get
            {
                return _View;
            }
            set
            {
                if (_View != value)
                {
                    _View = value;
                    OnPropertyChanged(nameof(View));
                }
            }
        }

        private static readonly KeyValueViewModel<string, string> AllTradeSide = new KeyValueViewModel<string, string>(null, "Res_AllTrades");

        private string acct;
        private readonly string acctType;
        private readonly string symbol;

        /// <summary>
        /// Buckets the orders under a row built from Acct, AcctType and Symbol, then fills in each
        /// bucket's totals. Bucketing relies on the row type's equality and hashing.
        /// </summary>
        public static List<TradeSvcOrderSummaryInstanceViewModel> CalExecStatisDatas(IEnumerable<OrderUpdateViewModel> orderUpdates)
        {
            List<TradeSvcOrderSummaryInstanceViewModel> results = new List<TradeSvcOrderSummaryInstanceViewModel>();
            Dictionary<TradeSvcOrderSummaryInstanceViewModel, List<OrderUpdateViewModel>> sameGroups = new Dictionary<TradeSvcOrderSummaryInstanceViewModel, List<OrderUpdateViewModel>>();
            var tags = CATSTagAdapter.Singleton.GetTags();
            foreach (var order in orderUpdates)
            {
                List<OrderUpdateViewModel> list = null;
                var newKey = new TradeSvcOrderSummaryInstanceViewModel()
                {
                    Acct = order.Acct,
                    AcctType = order.AcctType,
                    Symbol = order.Symbol,
                };

                if (!sameGroups.TryGetValue(newKey, out list))
                {
                    list = new List<OrderUpdateViewModel>();
                    sameGroups[newKey] = list;
                }
                list.Add(order);
            }

            foreach (var kv in sameGroups)
            {
                // The name comes from the first control item with the same account type and
                // account and a non-blank name; if none exists, the name is empty.
                var tradesvc = _TradeSvcControlItems.FirstOrDefault(x => x.accttype == kv.Key.AcctType && x.acct == kv.Key.Acct && !x.acctname.IsNullOrEmptyOrWhiteSpace());
                kv.Key.AcctName = tradesvc != null ? tradesvc.acctname : String.Empty;
                // Rejected orders add nothing pending. Other orders add the remainder that is
                // neither filled nor cancelled, floored at zero. Example: OrderQty 1000, FilledQty
                // 300 and CancelQty 200 give 500; if fills plus cancels exceed the order quantity,
                // the order adds 0.
                kv.Key.PendingQty = kv.Value.Sum(p => p.Status == (int)Const.OrderStatus.Rejected ? 0 : Math.Max(0, p.OrderQty - p.FilledQty - p.CancelQty));
                kv.Key.FilledQty = kv.Value.Sum(p => p.FilledQty);
                kv.Key.CancelQty = kv.Value.Sum(p => p.CancelQty);
                // A rejected order counts its whole OrderQty here, and the pending sum above skips
                // it, so the same quantity is never counted in both.
                kv.Key.RejectQty = kv.Value.Sum(p => p.Status == (int)Const.OrderStatus.Rejected ? p.OrderQty : 0);
                results.Add(kv.Key);
            }
            return results;
        }

        public static string Name => "Res_OrderSummary";

        /// <summary>
        /// The disposed flag turns repeat calls into no-ops. The timer is stopped only on the
        /// explicit dispose path, not when called from the finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                StartStopStatisTimer(false);
            }

            disposed = true;

            base.Dispose(disposing);
        }

        ~TradeSvcOrderSummaryViewModel()
        {
            Dispose(false);
        }
    }
}
