/*
 * Shows per-account, per-symbol fill statistics for the accounts passed in, grouped under a
 * summary row set, an algo-order set and a manual-order set. OnLoad runs UpdateExecStatis once and
 * then starts a three-second DispatcherTimer, which recomputes only after the order-update event
 * has set IsDirty. UpdateExecStatis filters the adapter's sub-orders, aggregates them through
 * CalExecStatisDatas and reconciles the result with the bound _data rows. Rows match on the five
 * key fields used by the entry's Equals and GetHashCode, so existing row objects are kept. Symbol
 * filters both the displayed view and the orders counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Data;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Helper;
using WCATSWPF.Common;
using CATSBizManager_CSharp;
using System.Windows.Threading;
using WCATSWPF.ViewModel.Analysis;
using System.Windows;
using System.Collections.ObjectModel;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    public class ClosePositionStatisticsDailyViewModle : CloseableViewModel
    {
        /// <summary>
        /// Persisted as "1" or "0" by the IsDisplayTransactionsProportion setter, and read back in
        /// the constructor.
        /// </summary>
        public const string SaveConfigKey = "DisplayTransactionsProportion";
        /// <summary>
        /// Its value equals the property name, so the setter below can pass it to OnPropertyChanged
        /// as the notified property name.
        /// </summary>
        public const string SaveCjjeConfigKey = "IsDisplayCjje";
        #region - 成交占比 -

        private bool _IsDisplayTransactionsProportion;
        public bool IsDisplayTransactionsProportion
        {
            get { return _IsDisplayTransactionsProportion; }
            set
            {
                if (_IsDisplayTransactionsProportion != value)
                {
                    _IsDisplayTransactionsProportion = value;
                    // The setter persists the new value on every real change, so the constructor's
                    // initial assignment also writes the stored value back.
                    WHelper.ModifyConfiguration(SaveConfigKey, value ? "1" : "0");
                    OnPropertyChanged("IsDisplayTransactionsProportion");
                }
            }
        }

        public bool IsDisplayCjje
        {
            get { return _IsDisplayCjje; }
            set
            {
                if (_IsDisplayCjje != value)
                {
                    _IsDisplayCjje = value;
                    WHelper.ModifyConfiguration(SaveCjjeConfigKey, value ? "1" : "0");
                    OnPropertyChanged(SaveCjjeConfigKey);
                }
            }
        }

        private bool _IsDisplayCjje;
        #endregion

        #region IDispose Delegation
        private bool disposed = false;
        /// <summary>
        /// The disposed flag makes repeated calls no-ops. Only the disposing path stops the timer;
        /// the finalizer path skips it and goes straight to the base class.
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

        ~ClosePositionStatisticsDailyViewModle()
        {
            Dispose(false);
        }
        #endregion

        /// <summary>
        /// Starts true, so the first timer tick after load recomputes once more even if no order
        /// update has arrived.
        /// </summary>
        private bool IsDirty { get; set; } = true;

        /// <summary>
        /// Accounts whose orders may be counted. If the constructor receives null or an empty list,
        /// this stays empty and every order is filtered out.
        /// </summary>
        private List<string> CalAccounts = new List<string>();

        private object SyncObject = new object();
        private EventHandler _OrderUpdateEventHandler;
        /// <summary>
        /// Row objects bound through _View. They are updated in place, removed or appended by
        /// UpdateExecStatis, never replaced wholesale.
        /// </summary>
        readonly ObservableCollection<ClosePositionStatisticsDailyViewModleEntry> _data = new ObservableCollection<ClosePositionStatisticsDailyViewModleEntry>();
        public ClosePositionStatisticsDailyViewModle(List<string> accounts)
        {
            // Any stored value other than "1", including a missing one, yields false.
            IsDisplayTransactionsProportion = WHelper.GetConfigByKey(SaveConfigKey) == "1" ? true : false;
            IsDisplayCjje = WHelper.GetConfigByKey(SaveCjjeConfigKey) == "1" ? true : false;

            var tmpView = new ListCollectionViewEx(_data);
            // Matches rows by substring: with Symbol "600" set, a row whose Symbol contains "600"
            // anywhere is shown. A null or empty Symbol shows every entry row.
            tmpView.Filter = (p) =>
            {
                ClosePositionStatisticsDailyViewModleEntry tmp = p as ClosePositionStatisticsDailyViewModleEntry;
                if (tmp == null) return false;
                return String.IsNullOrEmpty(Symbol) || tmp.Symbol.Contains(Symbol);
            };

            // Groups rows by the localized SummaryType label set in CalExecStatisDatas, giving one
            // group per summary kind.
            tmpView.GroupDescriptions.Add(new PropertyGroupDescription("SummaryType"));

            this._View = tmpView;

            if (accounts != null && accounts.Count > 0)
            {
                this.CalAccounts.AddRange(accounts);
            }
        }

        /// <summary>
        /// Only marks the data stale. The next timer tick in LoadData does the recompute, so a
        /// burst of order updates costs at most one recompute per three seconds.
        /// </summary>
        void OrderUpdateEventHandler(object sender, EventArgs e)
        {
            this.IsDirty = true;
        }

        public override string DisplayName { get; set; }

        protected override void OnLoad(object param)
        {
            base.OnLoad(param);
            this.StartStopStatisTimer(true);
        }

        /// <summary>
        /// The first start computes immediately and creates the timer. Later starts and stops only
        /// toggle IsEnabled on that same timer, so Tick is subscribed only once.
        /// </summary>
        private void StartStopStatisTimer(bool start)
        {
            if (start)
            {
                if (this._StatisRefreshTimer == null)
                {
                    // Fills the table before the first three-second interval elapses, so the view
                    // is not empty until the first tick.
                    this.UpdateExecStatis();

                    this._StatisRefreshTimer = new DispatcherTimer();
                    this._StatisRefreshTimer.Tick += new EventHandler(_Timer_Tick);
                    this._StatisRefreshTimer.Interval = TimeSpan.FromSeconds(3);
                    this._StatisRefreshTimer.IsEnabled = true;
                    this._StatisRefreshTimer.Start();
                }
                else
                {
                    this._StatisRefreshTimer.IsEnabled = true;
                }
            }
            else
            {
                if (this._StatisRefreshTimer != null)
                {
                    this._StatisRefreshTimer.IsEnabled = false;
                }
            }
        }

        void _Timer_Tick(object sender, EventArgs e)
        {
            LoadData();
        }

        public TradeOrderFilter CATSFilter
        {
            get;
            private set;
        }

        private void LoadData()
        {
            if (this.IsDirty)
            {
                // Cleared before recomputing, so an order update that arrives during
                // UpdateExecStatis sets it again and is picked up on the next tick.
                this.IsDirty = false;

                this.UpdateExecStatis();
            }
        }

        private DispatcherTimer _StatisRefreshTimer;
        protected ListCollectionViewEx _View;

        /// <summary>
        /// Recomputes all rows. Existing rows whose key still appears get fresh Qty, Amount and
        /// AvgPrice. Rows whose key no longer appears are removed. New keys are appended after
        /// their Cjje and TransactionProportion are filled from a batched market snapshot.
        /// </summary>
        public void UpdateExecStatis()
        {
            // Passed to SubOrders. It keeps non-null orders of the two accepted account types
            // whose CorrType passes IsAlgoOrder or IsOnlineOrder. It uses exact Symbol equality,
            // unlike the view's substring filter.
            Func<OrderUpdateViewModel, bool> filterFunc = (OrderUpdateViewModel p) =>
            {
                if (p != null)
                {
                    if (CATSBizBase.IsHsStockCloseAcct(p.AcctType) || CATSBizBase.IsHsHKCloseAcct(p.AcctType))
                    {
                        if (WHelper.IsAlgoOrder(p.CorrType) || WHelper.IsOnlineOrder(p.CorrType))
                        {
                            return String.IsNullOrEmpty(Symbol) || Symbol == p.Symbol;
                        }
                    }
                }
                return false;
            };

            try
            {
                // Unsubscribed here and resubscribed in the finally block. However many times this
                // runs, and even if it throws, exactly one subscription remains. A PropertyChanged
                // raised mid-update does not trigger a view refresh.
                this.PropertyChanged -= new PropertyChangedEventHandler(TransactionsStatisticsDaily_PropertyChanged);
                // The delegate is kept in a field so this instance holds a reference to the
                // handler it registers with the adapter on each recompute.
                this._OrderUpdateEventHandler = new EventHandler(this.OrderUpdateEventHandler);

                CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(this._OrderUpdateEventHandler);

                // ToDictionary maps each aggregated entry to itself. This lets an existing row be
                // looked up by key equality to fetch the freshly computed entry with the same
                // SummaryType, Acct, AcctType, Symbol and TradeSide.
                Dictionary<ClosePositionStatisticsDailyViewModleEntry, ClosePositionStatisticsDailyViewModleEntry> execDatas =
                    CalExecStatisDatas(
                    CATSOrderUpdateExAdapter.Singleton.SubOrders(filterFunc)
                    .Where(x =>
                    {
                        if (CATSBizBase.IsHsStockCloseAcct(x.AcctType) || CATSBizBase.IsHsHKCloseAcct(x.AcctType))
                        {
                            // Orders whose CorrId or CorrType is the literal "UNKNOWN" are
                            // excluded from every group.
                            if (x.CorrId != "UNKNOWN" && x.CorrType != "UNKNOWN" )
                            {
                                // The order number must begin with one of the two account-type
                                // constants, and the account must be in CalAccounts.
                                if (x.OrderNo.StartsWith(CATSBizManager_CSharp.CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE)
                                    || x.OrderNo.StartsWith(CATSBizManager_CSharp.CATSBizBase.ACCT_TYPE_HS_HKSTOCK_CLOSE)
                                ){
                                    return CalAccounts.Contains(x.Acct);
                                }
                            }
                        }
                        return false;
                    }).ToList()
                    ).ToDictionary(p => p, p => p);

                var mdEntries = new List<ClosePositionStatisticsDailyViewModleEntry>();
                // Walks backwards because rows are removed during the loop. Removing index i never
                // shifts the lower indices still to be visited.
                for (int i = _data.Count - 1; i >= 0; i--)
                {
                    ClosePositionStatisticsDailyViewModleEntry tmpOldItem = _data[i];

                    ClosePositionStatisticsDailyViewModleEntry newItem;
                    if (execDatas.TryGetValue(tmpOldItem, out newItem))
                    {
                        // Existing row objects are updated in place rather than replaced, so bound
                        // rows keep their identity. Their Cjje and TransactionProportion are
                        // recomputed below.
                        tmpOldItem.Qty = newItem.Qty;
                        tmpOldItem.Amount = newItem.Amount;
                        tmpOldItem.AvgPrice = newItem.AvgPrice;
                        mdEntries.Add(tmpOldItem);

                        // Matched groups are dropped from execDatas. What is left are only the
                        // groups with no row yet, and only those are appended below.
                        execDatas.Remove(newItem);
                        continue;
                    }
                    else
                    {
                        // The row's key is absent from the new aggregation, for example its orders
                        // no longer pass the filters, so the row leaves the table.
                        _data.Remove(tmpOldItem);
                    }
                }

                //批量订阅行情快照并计算成交占比和订单的成交占比
                List<string> symbols = new List<string>();

                // mdEntries now holds both the updated existing rows and the new entries. Only the
                // new ones are appended to _data at the end, after their market fields are set.
                mdEntries.AddRange(execDatas.Keys);
                if (mdEntries.Count > 0)
                {
                    foreach (var item in mdEntries)
                    {
                        // One symbol per row, so a symbol shared by several rows (other summary
                        // kind, account or side) appears more than once in the batch.
                        symbols.Add(item.Symbol);
                    }
                }
                if (symbols.Count > 0)
                {
                    IList<BasicMDViewModel> mds = CATSMDSnapshotAdapter.BatchSubCommonMD(symbols);
                    if (mds != null && mds.Count > 0)
                    {
                        foreach (var item in mdEntries)
                        {
                            // Matches on SymbolFull. A row with no matching snapshot, or one whose
                            // Cjje is null, keeps its previous Cjje and proportion. A new row then
                            // keeps the NaN default, shown as "--".
                            BasicMDViewModel tmpMD = mds.FirstOrDefault(x => x.SymbolFull == item.Symbol);
                            if (tmpMD != null && tmpMD.Cjje != null)
                            {
                                item.Cjje = tmpMD.Cjje;
                                // Proportion is this row's filled amount over the snapshot's Cjje
                                // value. For example, Amount 50,000 against a Cjje of 1,000,000
                                // gives 0.05.
                                item.TransactionProportion = new UIPrice(item.Amount / tmpMD.Cjje.Value, 0, "p4");
                            }
                        }
                    }
                }

                _data.AddRange(execDatas.Keys);

                // Needed so the filter and grouping are reapplied after in-place value changes,
                // not only after adds and removes.
                this.View?.Refresh();
            }
            finally
            {
                this.PropertyChanged += new PropertyChangedEventHandler(TransactionsStatisticsDaily_PropertyChanged);
            }
        }

        /// <summary>
        /// Only Symbol changes from this instance refresh the view, reapplying the substring filter
        /// at once. The order-level Symbol filter in UpdateExecStatis takes effect only at the next
        /// recompute.
        /// </summary>
        void TransactionsStatisticsDaily_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is ClosePositionStatisticsDailyViewModle)
            {
                try
                {
                    if (e.PropertyName == "Symbol")
                    {
                        this.View?.Refresh();
                    }
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// 成交统计
        /// </summary>
        public ListCollectionViewEx View
        {
            get
            {
                return this._View;
            }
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
        /// Each order is added to a summary group keyed by account, account type, side and symbol.
        /// It is also added to an algo group if IsAlgoOrder accepts its CorrType, and to a manual
        /// group if IsOnlineOrder does. The same fills can therefore be counted under more than one
        /// SummaryType. The input is enumerated three times, so it should be a materialized
        /// collection.
        /// </summary>
        public static List<ClosePositionStatisticsDailyViewModleEntry>
            CalExecStatisDatas(IEnumerable<OrderUpdateViewModel> orderUpdates)
        {
            List<ClosePositionStatisticsDailyViewModleEntry> rslt = new List<ClosePositionStatisticsDailyViewModleEntry>();

            Dictionary<ClosePositionStatisticsDailyViewModleEntry, List<OrderUpdateViewModel>> tmpGroupsOfSummaryType
                = new Dictionary<ClosePositionStatisticsDailyViewModleEntry, List<OrderUpdateViewModel>>();

            foreach (OrderUpdateViewModel item in orderUpdates)
            {
                List<OrderUpdateViewModel> tmp = null;

                // A fresh entry serves as the dictionary key. Equality ignores the numeric fields,
                // so every order with the same five key fields lands in the same list.
                ClosePositionStatisticsDailyViewModleEntry tmpKey
                    = new ClosePositionStatisticsDailyViewModleEntry
                    {
                        SummaryType = ResourcesHelper.GetResource("Res_Summary"),
                        Acct = item.Acct,
                        AcctType = item.AcctType,
                        TradeSide = item.TradeSide,
                        Symbol = item.Symbol
                    };
                if (!tmpGroupsOfSummaryType.TryGetValue(tmpKey, out tmp))
                {
                    tmp = new List<OrderUpdateViewModel>();
                    tmpGroupsOfSummaryType[tmpKey] = tmp;
                }
                tmp.Add(item);
            }

            foreach (OrderUpdateViewModel item in orderUpdates.Where(x => WHelper.IsAlgoOrder(x.CorrType)).ToList())
            {
                List<OrderUpdateViewModel> tmp = null;

                ClosePositionStatisticsDailyViewModleEntry tmpKey
                    = new ClosePositionStatisticsDailyViewModleEntry
                    {
                        SummaryType = ResourcesHelper.GetResource("Res_AlgoOrder"),
                        Acct = item.Acct,
                        AcctType = item.AcctType,
                        TradeSide = item.TradeSide,
                        Symbol = item.Symbol
                    };
                if (!tmpGroupsOfSummaryType.TryGetValue(tmpKey, out tmp))
                {
                    tmp = new List<OrderUpdateViewModel>();
                    tmpGroupsOfSummaryType[tmpKey] = tmp;
                }
                tmp.Add(item);
            }

            foreach (OrderUpdateViewModel item in orderUpdates.Where(x => WHelper.IsOnlineOrder(x.CorrType)).ToList())
            {
                List<OrderUpdateViewModel> tmp = null;

                ClosePositionStatisticsDailyViewModleEntry tmpKey
                    = new ClosePositionStatisticsDailyViewModleEntry
                    {
                        SummaryType = ResourcesHelper.GetResource("Res_ManualPlaceOrder"),
                        Acct = item.Acct,
                        AcctType = item.AcctType,
                        TradeSide = item.TradeSide,
                        Symbol = item.Symbol
                    };
                if (!tmpGroupsOfSummaryType.TryGetValue(tmpKey, out tmp))
                {
                    tmp = new List<OrderUpdateViewModel>();
                    tmpGroupsOfSummaryType[tmpKey] = tmp;
                }
                tmp.Add(item);
            }

            // Every group has at least one order, so the Value[0] reads below never hit an empty
            // list.
            foreach (var item in tmpGroupsOfSummaryType)
            {
                // Example: fills of 100 for 1,000 and 200 for 2,200 give Qty 300 and Amount 3,200.
                item.Key.Qty = item.Value.Sum(p => p.FilledQty);
                item.Key.Amount = item.Value.Sum(p => p.FilledAmount);

                // The first order's flag and multiplier decide the average price for the whole
                // group.
                bool isPriceForAmount = item.Value[0].IsPriceForAmount;
                double multiplier = item.Value[0].Multiplier;
                if (isPriceForAmount)
                {
                    // Turns the amount per unit back into a price via the multiplier. With the
                    // example and a multiplier of 1, this gives 3,200 / 300 ≈ 10.667. A zero Qty
                    // yields 0 instead of dividing by zero.
                    item.Key.AvgPrice = (item.Key.Qty > 0) ? ((item.Key.Amount / item.Key.Qty) / multiplier) : 0;
                }
                else
                {
                    // Quantity-weighted mean of each order's AvgPrice. Prices 10 for 100 and 11
                    // for 200 give (1,000 + 2,200) / 300 ≈ 10.667.
                    item.Key.AvgPrice = item.Key.Qty > 0 ? (item.Value.Sum(p => p.FilledQty * p.AvgPrice) / item.Key.Qty) : 0;
                }

                rslt.Add(item.Key);
            }

            return rslt;
        }

        protected string _Symbol;
        /// <summary>
        /// Used by the view filter (substring match) and by UpdateExecStatis's order filter (exact
        /// match). Setting it raises PropertyChanged, which refreshes the view through
        /// TransactionsStatisticsDaily_PropertyChanged.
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

    /// <summary>
    /// One table row. Its identity for reconciliation and grouping is the five string fields.
    /// Amount, AvgPrice, Qty, Cjje and TransactionProportion are values that get overwritten in
    /// place.
    /// </summary>
    public class ClosePositionStatisticsDailyViewModleEntry : BindableBase
    {
        protected string _SummaryType;
        protected string _Acct;
        protected string _AcctType;
        protected string _Symbol;
        protected string _TradeSide;

        protected double _Amount;
        protected double _AvgPrice;
        protected int _Qty;
        public string SummaryType
        {
            get
            {
                return _SummaryType;
            }
            set
            {
                if (_SummaryType != value)
                {
                    _SummaryType = value;
                    OnPropertyChanged("SummaryType");
                }
            }
        }
        public string Acct
        {
            get
            {
                return _Acct;
            }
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
            get
            {
                return _AcctType;
            }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }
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
        public string TradeSide
        {
            get
            {
                return _TradeSide;
            }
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
            get
            {
                return _Amount;
            }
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
            get
            {
                return _AvgPrice;
            }
            set
            {
                if (_AvgPrice != value)
                {
                    _AvgPrice = value;
                    OnPropertyChanged("AvgPrice");
                }
            }
        }

        public int Qty
        {
            get
            {
                return _Qty;
            }
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    OnPropertyChanged("Qty");
                }
            }
        }

        /// <summary>
        /// Stays NaN until UpdateExecStatis finds a snapshot with a Cjje for this row's Symbol.
        /// </summary>
        private UIPrice _TransactionProportion = new UIPrice(Double.NaN) { NAString = "--" };
        /// <summary>
        /// 成交占比
        /// </summary>
        public UIPrice TransactionProportion
        {
            get { return _TransactionProportion; }
            set { this.UpdateProperty(ref _TransactionProportion, value); }
        }

        #region - 成交金额 -

        /// <summary>
        /// Snapshot value copied from the matching BasicMDViewModel. It is the denominator of
        /// TransactionProportion.
        /// </summary>
        private UICjl _cjje;
        public UICjl Cjje
        {
            get { return _cjje; }
            set
            {
                if (_cjje != value)
                {
                    _cjje = value;
                    OnPropertyChanged("Cjje");
                }
            }
        }
        #endregion

        #region 相等比较

        /// <summary>
        /// Compares only SummaryType, Acct, AcctType, Symbol and TradeSide, with ordinal string
        /// equality where two nulls are equal. Two entries with different quantities but the same
        /// keys are equal.
        /// </summary>
        public bool Equals(ClosePositionStatisticsDailyViewModleEntry other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return
                string.Equals(this.SummaryType, other.SummaryType) &&
                string.Equals(this.Acct, other.Acct) &&
                string.Equals(this.AcctType, other.AcctType) &&
                string.Equals(this.Symbol, other.Symbol) &&
                string.Equals(this.TradeSide, other.TradeSide);
        }

        /// <summary>
        /// Requires the exact same runtime type, so an instance of a derived type is never equal to
        /// a base instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((ClosePositionStatisticsDailyViewModleEntry)obj);
        }

        /// <summary>
        /// Built from the same five fields as Equals, so equal entries hash alike. Changing any key
        /// field while the entry is held as a dictionary key would make it unfindable.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // The multiplication binds tighter than XOR, so only Acct's hash is scaled before
                // the five hashes are XORed. Null fields contribute 0.
                return
                    (this.SummaryType != null ? this.SummaryType.GetHashCode() : 0) ^
                    (this.Acct != null ? this.Acct.GetHashCode() : 0) * 0x18d ^
                    (this.AcctType != null ? this.AcctType.GetHashCode() : 0) ^
                    (this.Symbol != null ? this.Symbol.GetHashCode() : 0) ^
                    (this.TradeSide != null ? this.TradeSide.GetHashCode() : 0);
            }
        }

        #endregion
    }
}
