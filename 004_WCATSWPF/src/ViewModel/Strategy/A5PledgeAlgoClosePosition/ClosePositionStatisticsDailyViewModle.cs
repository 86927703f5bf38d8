/*
 * Keeps a live, grouped table of filled quantity, amount and average price for A5 close-account
 * orders placed by algo or by hand, limited to the accounts given at construction. Order updates
 * from CATSOrderUpdateExAdapter only set a dirty flag. A three-second DispatcherTimer started in
 * OnLoad calls LoadData, which recomputes through UpdateExecStatis only when that flag is set.
 * UpdateExecStatis builds fresh entries with CalExecStatisDatas, merges them into the bound
 * collection in place, adds each row's share of market turnover from snapshots and refreshes the
 * view. The view groups rows by SummaryType and filters them by the Symbol text; two display
 * toggles persist to configuration.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Threading;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;


namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{
    public class ClosePositionStatisticsDailyViewModle : CloseableViewModel
    {
        /// <summary>
        /// Configuration keys for the two display toggles; the stored values are "1" for on and "0"
        /// for off.
        /// </summary>
        public const string SaveConfigKey = "DisplayTransactionsProportion";
        public const string SaveCjjeConfigKey = "IsDisplayCjje";

        bool _IsDisplayTransactionsProportion;
        bool _IsDisplayCjje;
        public bool IsDisplayTransactionsProportion
        {
            get
            {
                return _IsDisplayTransactionsProportion;
            }
            set
            {
                if (_IsDisplayTransactionsProportion != value)
                {
                    _IsDisplayTransactionsProportion = value;
                    // Each real change is written to configuration at once, so the toggle survives
                    // a restart; loading in the constructor also passes through here.
                    WHelper.ModifyConfiguration(SaveConfigKey, value ? "1" : "0");
                    OnPropertyChanged("IsDisplayTransactionsProportion");
                }
            }
        }

        public bool IsDisplayCjje
        {
            get
            {
                return _IsDisplayCjje;
            }
            set
            {
                if (_IsDisplayCjje != value)
                {
                    _IsDisplayCjje = value;
                    WHelper.ModifyConfiguration(SaveCjjeConfigKey, value ? "1" : "0");
                    OnPropertyChanged("IsDisplayCjje");
                }
            }
        }
        #region IDisposable成员
        /// <summary>
        /// 释放垃圾
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Dispose runs its body once only. The timer is disabled only on the explicit Dispose
            // path, since the finalizer passes false.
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

        ~ClosePositionStatisticsDailyViewModle()
        {
            Dispose(false);
        }
        #endregion

        /// <summary>
        /// Accounts whose orders are counted; an empty list means UpdateExecStatis keeps no order
        /// at all.
        /// </summary>
        List<String> CalAccounts = new List<String>();
        /// <summary>
        /// Starts true so the first tick after load computes even if no order update has arrived.
        /// OrderUpdateEventHandler sets it and LoadData clears it.
        /// </summary>
        private bool IsDirty { get; set; } = true;
        private readonly object SyncObject = new object();
        private bool disposed;

        EventHandler _OrderUpdateEventHandler;
        DispatcherTimer _StatisRefreshTimer;
        protected ListCollectionViewEx _View;

        private readonly ObservableCollection<ClosePositionStatisticsDailyViewModleEntry> _data = new ObservableCollection<ClosePositionStatisticsDailyViewModleEntry>();


        public ClosePositionStatisticsDailyViewModle(List<String> accounts)
        {
            // Only the stored text "1" turns a toggle on; a missing or different value leaves it
            // off.
            this.IsDisplayTransactionsProportion = WHelper.GetConfigByKey(ClosePositionStatisticsDailyViewModle.SaveConfigKey) == "1" ? true : false;
            this.IsDisplayCjje = WHelper.GetConfigByKey(ClosePositionStatisticsDailyViewModle.SaveCjjeConfigKey) == "1" ? true : false;
            ListCollectionViewEx viewEx = new ListCollectionViewEx(this._data);
            // Symbol filtering here is by substring, so part of a code keeps every row whose
            // symbol contains it; a null or empty Symbol shows all rows.
            viewEx.Filter = new Predicate<object>(p =>
            {
                ClosePositionStatisticsDailyViewModleEntry item = p as ClosePositionStatisticsDailyViewModleEntry;
                if (item == null)
                    return false;
                if (!string.IsNullOrEmpty(this.Symbol) && !item.Symbol.Contains(this.Symbol))
                    return false;
                return true;
            });
            viewEx.GroupDescriptions.Add(new PropertyGroupDescription("SummaryType"));
            _View = viewEx;
            // The accounts are copied, so later changes to the caller's list do not affect the
            // statistics.
            if (accounts != null && accounts.Count > 0)
                this.CalAccounts.AddRange(accounts);
        }

        void OrderUpdateEventHandler(object sender, EventArgs e)
        {
            this.IsDirty = true;
        }
        public override string DisplayName { get; set; }
        protected override void OnLoad(object param)
        {
            base.OnLoad(param);

            StartStopStatisTimer(true);
        }
        /// <summary>
        /// The first start computes at once and creates the timer. Later starts only re-enable it,
        /// and a stop only disables it, so one timer object is reused across loads.
        /// </summary>
        void StartStopStatisTimer(bool start)
        {
            if (start)
            {
                if (_StatisRefreshTimer == null)
                {
                    UpdateExecStatis();

                    _StatisRefreshTimer = new DispatcherTimer();
                    _StatisRefreshTimer.Tick += _Timer_Tick;
                    _StatisRefreshTimer.Interval = TimeSpan.FromSeconds(3);
                    _StatisRefreshTimer.IsEnabled = true;
                    _StatisRefreshTimer.Start();
                }
                else
                {
                    _StatisRefreshTimer.IsEnabled = true;
                }
            }
            else if (_StatisRefreshTimer != null)
            {
                _StatisRefreshTimer.IsEnabled = false;
            }
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            this.LoadData();
        }
        public TradeOrderFilter CATSFilter { get; private set; }





        /// <summary>
        /// Skips work when no order update has arrived since the last computation. The flag is
        /// cleared before recomputing, so an update that sets it afterwards is picked up on the
        /// next tick.
        /// </summary>
        void LoadData()
        {
            if (this.IsDirty)
            {
                this.IsDirty = false;
                this.UpdateExecStatis();
            }
        }

        public void UpdateExecStatis()
        {

            // First filter: A5 stock close accounts, algo or online orders, and an exact symbol
            // match when Symbol is set, unlike the substring filter on the view.
            Func<OrderUpdateViewModel, bool> isMyOrder = p =>
            {
                if (p == null || !CATSBizBase.IsA5StockCloseAcct(p.AcctType))
                    return false;
                if (!(p.CorrType.IsAlgoOrder() || p.CorrType.IsOnlineOrder()))
                    return false;
                if (!(string.IsNullOrEmpty(this.Symbol) || this.Symbol == p.Symbol))
                    return false;
                return true;
            };
            try
            {
                // The handler is detached here and reattached in finally, so it stays subscribed
                // exactly once however often this runs.
                this.PropertyChanged -= this.TransactionsStatisticsDaily_PropertyChanged;

                this._OrderUpdateEventHandler = new EventHandler(this.OrderUpdateEventHandler);
                // Registers the dirty-marking handler with the order adapter's weak refresh event
                // on each computation.
                CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateEventHandler);

                // Second filter on the subscribed orders: A5 OPR account type, CorrId and CorrType
                // not UNKNOWN, an order number whose part before the first '_' passes
                // IsA5OPR0Acct, and an account in CalAccounts. Each result is keyed by the entry
                // itself, so existing rows are matched through the entry type's equality. The keys
                // are unique because CalExecStatisDatas already grouped by that same equality.
                var updatedData = CalExecStatisDatas(CATSOrderUpdateExAdapter.Singleton.SubOrders(isMyOrder).Where(x => x.AcctType.IsA5OPRAcct() && x.CorrId != "UNKNOWN" && x.CorrType != "UNKNOWN" && x.OrderNo.Split('_')?.Length > 0 && x.OrderNo.Split('_')[0].IsA5OPR0Acct() && CalAccounts.Contains(x.Acct)).ToList()).ToDictionary(p => p, p => p);

                // 更新已有条目的数据
                var mdEntries = new List<ClosePositionStatisticsDailyViewModleEntry>();
                // Walks backwards so removing a row does not shift rows not yet visited. Matched
                // rows are updated in place and keep their identity in the view; unmatched rows
                // are dropped.
                for (int i = _data.Count - 1; i >= 0; i--)
                {
                    var oldEntry = _data[i];
                    if (updatedData.TryGetValue(oldEntry, out var newEntry))
                    {
                        oldEntry.Qty = newEntry.Qty;
                        oldEntry.Amount = newEntry.Amount;
                        oldEntry.AvgPrice = newEntry.AvgPrice;
                        mdEntries.Add(oldEntry);

                        // What is left in updatedData after this loop are new entries only; they
                        // alone are appended below.
                        updatedData.Remove(newEntry);
                    }
                    else
                    {
                        _data.Remove(oldEntry);
                    }
                }
                // Market data is requested for updated rows and new rows together, so both get
                // Cjje and the share below.
                List<string> symbols = new List<string>();
                mdEntries.AddRange(updatedData.Keys);
                if (mdEntries.Count > 0)
                {
                    foreach (var item in mdEntries)
                    {
                        symbols.Add(item.Symbol);
                    }
                }
                if (symbols.Count > 0)
                {
                    var mdViewModles = CATSMDSnapshotAdapter.BatchSubCommonMD(symbols);
                    if (mdViewModles != null && mdViewModles.Count > 0)
                    {
                        foreach (var v in mdEntries)
                        {
                            var fria = mdViewModles.FirstOrDefault(x => x.SymbolFull == v.Symbol);
                            if (fria != null && fria.Cjje != null)
                            {
                                v.Cjje = fria.Cjje;
                                // Share of the symbol's turnover that these fills make up; Amount
                                // 50,000 against Cjje 10,000,000 gives 0.005, passed with format
                                // p4. Rows whose snapshot has no Cjje keep their previous values.
                                v.TransactionProportion = new UIPrice(v.Amount / fria.Cjje.Value, 0d, "p4");
                            }
                        }
                    }
                }
                // 添加新的条目
                _data.AddRange(updatedData.Keys);
                //刷新数据
                View?.Refresh();

            }
            finally
            {
                this.PropertyChanged += this.TransactionsStatisticsDaily_PropertyChanged;
            }
        }

        private void TransactionsStatisticsDaily_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to this model's own Symbol change, rerunning the view filter without
            // recomputing the statistics.
            if (!(sender is ClosePositionStatisticsDailyViewModle))
                return;

            try
            {
                if (e.PropertyName == "Symbol")
                {
                    this.View?.Refresh();
                }
            }
            catch (Exception ex)
            {
            }
        }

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
        /// Groups orders into entries keyed by summary type, account, account type, side and
        /// symbol, matched through the entry type's equality. Every order goes into the summary
        /// group, and algo or online orders also go into their own group, so each fill is counted
        /// in Summary and in one detail group. The input is enumerated three times.
        /// </summary>
        public static List<ClosePositionStatisticsDailyViewModleEntry> CalExecStatisDatas(IEnumerable<OrderUpdateViewModel> orderUpdates)
        {
            var statisDatas = new List<ClosePositionStatisticsDailyViewModleEntry>();
            var entryOrders = new Dictionary<ClosePositionStatisticsDailyViewModleEntry, List<OrderUpdateViewModel>>();
            foreach (var order in orderUpdates)
            {
                List<OrderUpdateViewModel> entry_orders = null;
                var entry = new ClosePositionStatisticsDailyViewModleEntry()
                {
                    SummaryType = ResourcesHelper.GetResource("Res_Summary"),
                    Acct = order.Acct,
                    AcctType = order.AcctType,
                    TradeSide = order.TradeSide,
                    Symbol = order.Symbol,
                };
                if (!entryOrders.TryGetValue(entry, out entry_orders))
                {
                    entry_orders = new List<OrderUpdateViewModel>();
                    entryOrders[entry] = entry_orders;
                }
                entry_orders.Add(order);
            }
            foreach (var order in orderUpdates.Where(x => x.CorrType.IsAlgoOrder()).ToList())
            {
                List<OrderUpdateViewModel> entry_orders = null;
                var entry = new ClosePositionStatisticsDailyViewModleEntry()
                {
                    SummaryType = ResourcesHelper.GetResource("Res_AlgoOrder"),
                    Acct = order.Acct,
                    AcctType = order.AcctType,
                    TradeSide = order.TradeSide,
                    Symbol = order.Symbol,
                };
                if (!entryOrders.TryGetValue(entry, out entry_orders))
                {
                    entry_orders = new List<OrderUpdateViewModel>();
                    entryOrders[entry] = entry_orders;
                }
                entry_orders.Add(order);
            }
            foreach (var order in orderUpdates.Where(x => x.CorrType.IsOnlineOrder()).ToList())
            {
                List<OrderUpdateViewModel> entry_orders = null;
                var entry = new ClosePositionStatisticsDailyViewModleEntry()
                {
                    SummaryType = ResourcesHelper.GetResource("Res_ManualPlaceOrder"),
                    Acct = order.Acct,
                    AcctType = order.AcctType,
                    TradeSide = order.TradeSide,
                    Symbol = order.Symbol,
                };
                if (!entryOrders.TryGetValue(entry, out entry_orders))
                {
                    entry_orders = new List<OrderUpdateViewModel>();
                    entryOrders[entry] = entry_orders;
                }
                entry_orders.Add(order);
            }


            foreach (var entryOrder in entryOrders)
            {
                // Quantity and amount are plain sums over the fills in the group.
                entryOrder.Key.Qty = entryOrder.Value.Sum(p => p.FilledQty);
                entryOrder.Key.Amount = entryOrder.Value.Sum(p => p.FilledAmount);
                // Price mode and multiplier come from the group's first order and apply to the
                // whole group. Every group holds at least one order, because a group is created on
                // its first add.
                var isPriceForAmount = entryOrder.Value[0].IsPriceForAmount;
                var multiplier = entryOrder.Value[0].Multiplier;
                if (isPriceForAmount)
                {
                    // Amount-based price is amount per unit divided by the multiplier; Amount
                    // 20,000, Qty 200 and multiplier 10 give 10. A zero quantity gives 0 instead
                    // of dividing.
                    entryOrder.Key.AvgPrice = entryOrder.Key.Qty > 0 ? entryOrder.Key.Amount / entryOrder.Key.Qty / multiplier : 0;
                }
                else
                {
                    // Otherwise it is a fill-weighted average; fills of 100 at 10.0 and 300 at
                    // 10.4 give (1,000 + 3,120) / 400 = 10.3.
                    entryOrder.Key.AvgPrice = entryOrder.Key.Qty > 0 ? entryOrder.Value.Sum(p => p.FilledQty * p.AvgPrice) / entryOrder.Key.Qty : 0;
                }
                statisDatas.Add(entryOrder.Key);
            }
            return statisDatas;
        }

        protected string _Symbol;
        /// <summary>
        /// Drives both the exact-match order filter in UpdateExecStatis and the substring view
        /// filter. A change only refreshes the view until the next recomputation.
        /// </summary>
        public string Symbol
        {
            get
            {
                return _Symbol;
            }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }
    }
}
