/*
 * Tracks execution statistics and locally submitted orders for the set of orders that
 * CATSOrderUpdateExAdapter returns through a filter. Refresh events from the adapter go to a
 * DelayProcessor whose callback marks the cached statistics dirty and prunes local orders the
 * adapter now knows by number. The next query under SyncObject then rebuilds ExecDStatisDatasDic
 * from the filtered sub orders. Queries combine both sources: local orders give on-load quantities
 * and amounts, and the grouped statistics give filled and pending figures, remaining quantity and
 * profit and loss. Start sets the filter and registers for refreshes, so queries before it pass a
 * null filter.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy;

namespace WCATSWPF.ViewModel.Trade
{
    public class OrderUpdateMng : BindableBase
    {
        /// <summary>
        /// Cached statistics keyed by (account type, account, symbol). Each list holds one entry
        /// per distinct trade side string seen for that key. A rebuild clears and refills this same
        /// dictionary, so read it only while holding SyncObject.
        /// </summary>
        public Dictionary<Tuple<string, string, string>, List<CATSBizExecStatisDatasEx>> ExecDStatisDatasDic { get; } = new Dictionary<Tuple<string, string, string>, List<CATSBizExecStatisDatasEx>>();
        /// <summary>
        /// Order numbers taken from successful server results in Add. Key and value are both the
        /// result's Msg, and TryAdd ignores repeats.
        /// </summary>
        public readonly ConcurrentDictionary<string, string> OrderNoDic = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Takes adapter refresh events. Its callback marks the statistics dirty and prunes
        /// OnloadOrders.
        /// </summary>
        private readonly DelayProcessor messageDelayProcessor;
        /// <summary>
        /// Held so that Dispose passes UnRegisterWeakRefreshEvent the same delegate instance that
        /// Start registered.
        /// </summary>
        private EventHandler _OrderUpdateEventHandler;
        /// <summary>
        /// Passed to SubOrders on every rebuild to choose which adapter orders feed the statistics.
        /// It is null until Start runs.
        /// </summary>
        private Func<OrderUpdateViewModel, bool> OrderFilter;
        /// <summary>
        /// Guards OnloadOrders and ExecDStatisDatasDic. Nested calls such as GetPnl calling the
        /// side getters re-enter the lock, which Monitor allows on the same thread.
        /// </summary>
        public readonly object SyncObject = new object();
        /// <summary>
        /// Starts true, so Start or the first query builds the statistics. Each refresh callback
        /// sets it again, and it is cleared just before a rebuild.
        /// </summary>
        private bool IsDirty { get; set; } = true;
        /// <summary>
        /// Orders added through AppendNewOrder that still count as on-load. They leave when
        /// FailOrder removes them or when the refresh callback finds their order number in the
        /// adapter. The same order may appear more than once.
        /// </summary>
        private List<BaseOrderViewModelEx> OnloadOrders { get; set; } = new List<BaseOrderViewModelEx>();
        private bool disposed;


        public OrderUpdateMng()
        {
            // Refresh callback. It sets the flag before locking, so the next query rebuilds. It
            // then drops local orders whose number is the literal "Faild", or is non-empty and
            // returned by GetOrderByOrderNo. Orders with an empty number stay until FailOrder
            // removes them.
            messageDelayProcessor = new DelayProcessor(() =>
            {
                this.IsDirty = true;
                lock (SyncObject)
                {
                    this.OnloadOrders.RemoveAll(x => "Faild".Equals(x.OrderNo) ||
                                                     string.IsNullOrEmpty(x.OrderNo) == false && CATSOrderUpdateExAdapter.Singleton.GetOrderByOrderNo(x.OrderNo) != null);
                }
            });
        }

        /// <summary>
        /// Stores the filter and registers the stored handler for adapter refreshes. It then builds
        /// the statistics at once, because IsDirty starts true.
        /// </summary>
        public void Start(Func<OrderUpdateViewModel, bool> filter)
        {
            this.OrderFilter = filter;
            _OrderUpdateEventHandler = OrderUpdateEventHandler;
            CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateEventHandler);
            this.HandleDirty();
        }

        /// <summary>
        /// Only the first call does any work, because the disposed flag makes later calls return at
        /// once. Only when disposing is true does it unregister the handler and dispose the delay
        /// processor. The base Dispose runs on that first call either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                CATSOrderUpdateExAdapter.UnRegisterWeakRefreshEvent(_OrderUpdateEventHandler);
                messageDelayProcessor.Dispose();
            }

            disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each refresh event only posts to the delay processor with the argument 20; no rebuild
        /// happens here. Any exception from Post is caught and dropped.
        /// </summary>
        private void OrderUpdateEventHandler(object sender, EventArgs e)
        {
            try
            {
                messageDelayProcessor.Post(20);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Rebuilds only when isHandleDirty is true and a refresh has been seen since the last
        /// rebuild. The flag is cleared before the rebuild, so a refresh arriving during the
        /// rebuild sets it again and causes another rebuild on the next query.
        /// </summary>
        private void HandleDirty(bool isHandleDirty = true)
        {
            if (!isHandleDirty)
            {
                return;
            }
            if (this.IsDirty)
            {
                this.IsDirty = false;
                UpdateExecStatis();
            }
        }
        /// <summary>
        /// SubOrders is read before taking the lock, and the dictionary is then regrouped under
        /// SyncObject. When a query already holding the lock calls this, Monitor re-entry lets it
        /// continue on the same thread.
        /// </summary>
        private void UpdateExecStatis()
        {
            var subOrders = CATSOrderUpdateExAdapter.Singleton.SubOrders(this.OrderFilter);
            lock (this.SyncObject)
            {
                BuildExecStatisDic(CalExecStatisDatas(subOrders), ExecDStatisDatasDic);
            }
        }

        /// <summary>
        /// Adds one local order to the on-load set. Null is ignored, and adding the same order
        /// twice counts it twice.
        /// </summary>
        public virtual void AppendNewOrder(BaseOrderViewModelEx order)
        {
            if (order == null)
            {
                return;
            }
            lock (this.SyncObject)
            {
                this.OnloadOrders.Add(order);
            }
        }

        /// <summary>
        /// Removes the first occurrence of the order. Null, or an order not in the set, changes
        /// nothing.
        /// </summary>
        public virtual void FailOrder(BaseOrderViewModelEx order)
        {
            if (order == null)
            {
                return;
            }
            lock (this.SyncObject)
            {
                this.OnloadOrders.Remove(order);
            }
        }

        /// <summary>
        /// Bulk version of AppendNewOrder. An empty sequence returns without locking, and items are
        /// added as given, null items included.
        /// </summary>
        public virtual void AppendNewOrder(IEnumerable<BaseOrderViewModelEx> orders)
        {
            if (orders.Any() == false)
            {
                return;
            }
            lock (this.SyncObject)
            {
                foreach (var o in orders)
                {
                    this.OnloadOrders.Add(o);
                }
            }
        }

        /// <summary>
        /// Bulk removal, where each item removes at most one matching entry. An order added twice
        /// is still counted once after a single failure.
        /// </summary>
        public virtual void FailOrder(IEnumerable<BaseOrderViewModelEx> orders)
        {
            if (orders.Any() == false)
            {
                return;
            }
            lock (this.SyncObject)
            {
                foreach (var o in orders)
                {
                    if (this.OnloadOrders.Contains(o))
                    {
                        this.OnloadOrders.Remove(o);
                    }
                }
            }
        }


        /// <summary>
        /// Sell-side on-load amount for one account. These overloads only build the filter that
        /// reaches GetOnloadAmount.
        /// </summary>
        public double GetSellSideOnloadAmount(string acctType, string acct)
        {
            return GetSellSideOnloadAmount(x => x.AcctType == acctType && x.Account == acct);
        }

        public double GetSellSideOnloadAmount(string acctType, string acct, string symbol)
        {
            return GetSellSideOnloadAmount(x => x.AcctType == acctType && x.Account == acct && x.Symbol == symbol);
        }

        /// <summary>
        /// With a null filter, every sell-side on-load order is counted.
        /// </summary>
        public double GetSellSideOnloadAmount()
        {
            return GetSellSideOnloadAmount(func: null);
        }

        public double GetSellSideOnloadAmount(Func<BaseOrderViewModelEx, bool> func)
        {
            return GetOnloadAmount(false, func);
        }

        public double GetBuySideOnloadAmount(string acctType, string acct)
        {
            return GetBuySideOnloadAmount(x => x.AcctType == acctType && x.Account == acct);
        }

        public double GetBuySideOnloadAmount(string acctType, string acct, string symbol)
        {
            return GetBuySideOnloadAmount(x => x.AcctType == acctType && x.Account == acct && x.Symbol == symbol);
        }

        public double GetBuySideOnloadAmount()
        {
            return GetBuySideOnloadAmount(func: null);
        }

        public double GetBuySideOnloadAmount(Func<BaseOrderViewModelEx, bool> func)
        {
            return GetOnloadAmount(true, func);
        }

        /// <summary>
        /// Sums on-load orders of the chosen side that pass func; a null func passes all.
        /// Money-amount orders add AmountValue as it is. Quantity orders add AmountValue times
        /// PriceValue, so 100 at 10.5 adds 1050. No matching orders gives 0.
        /// </summary>
        public double GetOnloadAmount(bool isBuy, Func<BaseOrderViewModelEx, bool> func)
        {
            lock (this.SyncObject)
            {
                var orders = this.OnloadOrders.Where(x =>
                                 (isBuy ? x.TradeSide.IsBuyTradeSide() : !x.TradeSide.IsBuyTradeSide()) && (func == null || func(x))
                                 ).ToList();
                if (orders.Count > 0)
                {
                    return orders.Sum(x => x.IsMoneyAmount ? x.AmountValue : x.AmountValue * x.PriceValue);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Sell-side on-load quantity. These overloads build the filter for GetOnloadQty the same
        /// way the amount overloads do for GetOnloadAmount.
        /// </summary>
        public long GetSellSideOnloadQty(string acctType, string acct)
        {
            return GetSellSideOnloadQty(x => x.AcctType == acctType && x.Account == acct);
        }

        public long GetSellSideOnloadQty(string acctType, string acct, string symbol)
        {
            return GetSellSideOnloadQty(x => x.AcctType == acctType && x.Account == acct && x.Symbol == symbol);
        }

        public long GetSellSideOnloadQty()
        {
            return GetSellSideOnloadQty(func: null);
        }

        public long GetSellSideOnloadQty(Func<BaseOrderViewModelEx, bool> func)
        {
            return GetOnloadQty(false, func);
        }


        public long GetBuySideOnloadQty(string acctType, string acct)
        {
            return GetBuySideOnloadQty(x => x.AcctType == acctType && x.Account == acct);
        }

        public long GetBuySideOnloadQty(string acctType, string acct, string symbol)
        {
            return GetBuySideOnloadQty(x => x.AcctType == acctType && x.Account == acct && x.Symbol == symbol);
        }

        public long GetBuySideOnloadQty()
        {
            return GetBuySideOnloadQty(func: null);
        }

        public long GetBuySideOnloadQty(Func<BaseOrderViewModelEx, bool> func)
        {
            return GetOnloadQty(true, func);
        }

        /// <summary>
        /// Remaining quantity for one symbol and side across all accounts: qty minus on-load
        /// quantity, minus filled and pending quantity from the statistics. With qty 1000, on-load
        /// 200, filled 300 and pending 100 it returns 400. Without statistics, only the on-load
        /// part is taken off. The result is not clamped and can be negative.
        /// </summary>
        public long GetRemainingQty(long qty, bool isBuy, string symbol)
        {
            lock (this.SyncObject)
            {
                // Rebuilds once here, then passes isHandleDirty false below, so the statistics
                // read are the ones just rebuilt under this same lock.
                this.HandleDirty();
                var onloadQty = GetOnloadQty(isBuy, p => p.Symbol == symbol);
                // Matches entries for the symbol in every account, and merges them when more than
                // one falls on this side.
                var usedQty = GetExecStatisData(x => SildeFilter(x.m_strTradeSide, isBuy) && x.m_strSymbol == symbol, isHandleDirty: false);
                if (usedQty == null)
                {
                    return qty - onloadQty;
                }
                return qty - onloadQty - usedQty.m_nFilledQty - usedQty.m_nPendingQty;
            }
        }

        /// <summary>
        /// Only quantity orders count, since money-amount orders add 0. AmountValue is cast to
        /// long, so 150.7 adds 150.
        /// </summary>
        public long GetOnloadQty(bool isBuy, Func<BaseOrderViewModelEx, bool> func)
        {
            lock (this.SyncObject)
            {
                var orders = this.OnloadOrders.Where(x => SildeFilter(x.TradeSide, isBuy) && (func == null || func(x))
                                 ).ToList();
                if (orders.Count > 0)
                {
                    return orders.Sum(x => x.IsMoneyAmount == false ? (long)x.AmountValue : 0);
                }
                else
                {
                    return 0L;
                }
            }
        }

        /// <summary>
        /// Side test shared by the quantity queries: buy means IsBuyTradeSide is true, and sell
        /// means everything else.
        /// </summary>
        private static bool SildeFilter(string tradeSide, bool isBuy)
        {
            return isBuy ? tradeSide.IsBuyTradeSide() : !tradeSide.IsBuyTradeSide();
        }

        /// <summary>
        /// Looks up one (account type, account, symbol) key and keeps the entries whose trade side
        /// passes the predicate. It returns null when the key is absent or nothing matches. One
        /// match goes through DeepCloneEx instead of being handed out as the cached entry. Several
        /// matches occur when different trade side strings fall on the same side, and they are
        /// merged into a new object.
        /// </summary>
        private CATSBizExecStatisDatasEx GetExecStatisData(string acctType, string acct, string symbol, Predicate<string> tradeSidePredicate, bool isHandleDirty = true)
        {
            lock (this.SyncObject)
            {
                this.HandleDirty(isHandleDirty);
                var dicKey = new Tuple<string, string, string>(acctType, acct, symbol);
                if (ExecDStatisDatasDic.TryGetValue(dicKey, out var arr))
                {
                    arr = arr.Where(x => tradeSidePredicate(x.m_strTradeSide)).ToList();
                    if (arr.Count == 0)
                    {
                        return null;
                    }
                    else if (arr.Count == 1)
                    {
                        return arr[0].DeepCloneEx();
                    }
                    return MergeExecStatisData(arr);
                }
                return null;
            }
        }

        /// <summary>
        /// Same selection over every key: it flattens all entries matching the predicate. It then
        /// returns null, the DeepCloneEx of the single match, or a merge whose identity fields come
        /// from the first match.
        /// </summary>
        public CATSBizExecStatisDatasEx GetExecStatisData(Predicate<CATSBizExecStatisDatasEx> predicate, bool isHandleDirty = true)
        {
            lock (this.SyncObject)
            {
                var arr = this.GetStatisDatas(predicate, isHandleDirty);

                if (arr.Count == 0)
                {
                    return null;
                }
                else if (arr.Count == 1)
                {
                    return arr[0].DeepCloneEx();
                }
                return MergeExecStatisData(arr);
            }
        }

        /// <summary>
        /// Returns a new list, but its items are the cached entries themselves. Changes to them
        /// show up in later queries until the next rebuild replaces them. A null predicate returns
        /// all entries.
        /// </summary>
        public List<CATSBizExecStatisDatasEx> GetStatisDatas(Predicate<CATSBizExecStatisDatasEx> predicate, bool isHandleDirty = true)
        {
            lock (this.SyncObject)
            {
                this.HandleDirty(isHandleDirty);
                return ExecDStatisDatasDic.Values.SelectMany(p => p).Where(p => predicate == null || predicate(p)).Select(p => p).ToList();
            }
        }

        /// <summary>
        /// Buy-side statistics for one key. Pass isHandleDirty false when the caller has already
        /// rebuilt under the lock.
        /// </summary>
        public CATSBizExecStatisDatasEx GetBuySideExecStatisData(string acctType, string acct, string symbol, bool isHandleDirty = true)
        {
            return GetExecStatisData(acctType, acct, symbol, tradeSide => tradeSide.IsBuyTradeSide(), isHandleDirty);
        }
        /// <summary>
        /// Buy-side statistics across every key, merged into one result.
        /// </summary>
        public CATSBizExecStatisDatasEx GetBuySideExecStatisData(bool isHandleDirty = true)
        {
            return GetExecStatisData(p => p.m_strTradeSide.IsBuyTradeSide(), isHandleDirty);
        }

        /// <summary>
        /// Sell side for one key, where sell means any trade side that is not a buy.
        /// </summary>
        public CATSBizExecStatisDatasEx GetSellSideExecStatisData(string acctType, string acct, string symbol, bool isHandleDirty = true)
        {
            return GetExecStatisData(acctType, acct, symbol, tradeSide => !tradeSide.IsBuyTradeSide(), isHandleDirty);
        }

        /// <summary>
        /// Sell-side statistics across every key, merged into one result.
        /// </summary>
        public CATSBizExecStatisDatasEx GetSellSideExecStatisData(bool isHandleDirty = true)
        {
            return GetExecStatisData(p => !p.m_strTradeSide.IsBuyTradeSide(), isHandleDirty);
        }

        /// <summary>
        /// Profit and loss over every key. The realized part is sell filled amount minus buy filled
        /// amount, and any open quantity is valued at the last price. Buying 100 for 1000 and
        /// selling 60 for 660 gives -340; the open 40 at price 11 with multiplier 1 adds 440, for a
        /// total of 100.
        /// </summary>
        public double GetPnl(SnapshotMDMng snapshotMDMng)
        {
            lock (this.SyncObject)
            {
                HandleDirty();
                double sumPnL = 0;

                // Keys are copied first, and the side getters run with isHandleDirty false. This
                // way the dictionary is not rebuilt while the loop walks it.
                var arr = ExecDStatisDatasDic.Keys.ToList();
                foreach (var sym in arr)
                {
                    var acctType = sym.Item1;
                    var acct = sym.Item2;
                    var symbol = sym.Item3;
                    var strat = GetBuySideExecStatisData(acctType, acct, symbol, false);
                    var sell = GetSellSideExecStatisData(acctType, acct, symbol, false);

                    var buyAmt = strat?.m_dblFilledAmt ?? 0;
                    var sellAmt = sell?.m_dblFilledAmt ?? 0;
                    var buyQty = strat?.m_nFilledQty ?? 0;
                    var sellQty = sell?.m_nFilledQty ?? 0;
                    sumPnL += (sellAmt - buyAmt);
                    // A key whose buy and sell filled quantities are equal has no open position
                    // and adds only its realized part.
                    if (buyQty != sellQty)
                    {
                        var price = snapshotMDMng.TryGetLastPrice(symbol);
                        // A price that fails IsNatural skips the open part for this key and only
                        // logs a warning.
                        if (price.IsNatural())
                        {
                            var sym2 = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
                            var multiplier = CATSBizBase.GetCommodityMultiplier(sym2, acctType);
                            // For this bond subtype, each open unit adds 100 whatever the price.
                            // CalExecStatisDatas values its amounts the same way.
                            if (sym2 != null && sym2.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && sym2.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                            {
                                sumPnL += (100 * (buyQty - sellQty));
                            }
                            else
                            {
                                sumPnL += (buyQty - sellQty) * price * multiplier;
                            }
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Warn, $"{symbol},price:{price}");
                        }
                    }
                }
                // Post is called on the snapshot manager once per calculation, after all keys are
                // done.
                snapshotMDMng.Post();
                return sumPnL;
            }
        }

        /// <summary>
        /// Builds one statistics entry from all orders of one account type, account, symbol and
        /// trade side; null or empty input gives null. Pending quantity per order is zero for
        /// rejected orders. Otherwise it is OrderQty minus FilledQty minus CancelQty, floored at 0,
        /// so 100 ordered, 30 filled and 20 canceled leaves 50.
        /// </summary>
        private static CATSBizExecStatisDatasEx CalExecStatisDatas(string acctType, string acct, string symbol, string tradeSide, List<OrderUpdateViewModel> ous)
        {
            if (ous == null || ous.Count == 0)
            {
                return null;
            }
            var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            var dblMultiplier = CATSBizBase.GetCommodityMultiplier(comm, acctType);
            var datas = new CATSBizExecStatisDatasEx();
            datas.m_strAcctType = acctType;
            datas.m_strAcct = acct;
            datas.m_strSymbol = symbol;
            datas.m_strTradeSide = tradeSide;
            datas.m_nTargetQty = 0;
            datas.m_nOrderQty = ous.Sum(x => x.OrderQty);
            datas.m_nFilledQty = ous.Sum(x => x.FilledQty);
            datas.m_nCancelQty = ous.Sum(x => x.CancelQty);
            datas.m_nPendingQty = ous.Sum(x => x.Status == (int)OrderStatus.Reject ? 0 : Math.Max(0, x.OrderQty - x.FilledQty - x.CancelQty));
            datas.m_nRejectQty = ous.Sum(x => x.Status == (int)OrderStatus.Reject ? x.OrderQty : 0);
            datas.m_nOrderCnt = ous.Count;
            datas.m_nCancelCnt = ous.Sum(x => x.Status == (int)OrderStatus.PendingCancel || x.Status == (int)OrderStatus.Canceled ? 1 : 0);
            // The filled count counts only orders whose status is PartialFilled.
            datas.m_nFilledCnt = ous.Sum(x => x.Status == (int)OrderStatus.PartialFilled ? 1 : 0);
            datas.m_nPendingCnt = ous.Sum(x => x.Status == (int)OrderStatus.PendingNew || x.Status == (int)OrderStatus.New ? 1 : 0);
            datas.m_nRejectCnt = ous.Sum(x => x.Status == (int)OrderStatus.Reject ? 1 : 0);
            // Order price and average price are quantity-weighted, so 100 at 10 and 300 at 12
            // average 11.5. Zero total quantity gives 0 instead of dividing by zero.
            datas.m_dblOrderPrice = datas.m_nOrderQty > 0 ? ous.Sum(x => x.OrderQty * x.OrderPrice) / datas.m_nOrderQty : 0;
            datas.m_dblAvgPrice = datas.m_nFilledQty > 0 ? ous.Sum(x => x.FilledQty * x.AvgPrice) / datas.m_nFilledQty : 0;
            // For this bond subtype, amounts are 100 per unit of quantity. Other commodities use
            // quantity times price times the commodity multiplier for the account type.
            if (comm != null && comm.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && comm.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
            {
                datas.m_dblOrderAmt = ous.Sum(x => x.OrderQty * 100);
                datas.m_dblFilledAmt = ous.Sum(x => x.FilledQty * 100);
                datas.m_dblPendingAmt = ous.Sum(x => { return (x.Status == (int)OrderStatus.Reject ? 0 : Math.Max(0, x.OrderQty - x.FilledQty - x.CancelQty)) * 100; });
            }
            else
            {
                datas.m_dblOrderAmt = ous.Sum(x => x.OrderQty * x.OrderPrice * dblMultiplier);
                datas.m_dblFilledAmt = ous.Sum(x => x.FilledQty * x.AvgPrice * dblMultiplier);
                datas.m_dblPendingAmt = ous.Sum(x => { return (x.Status == (int)OrderStatus.Reject ? 0 : Math.Max(0, x.OrderQty - x.FilledQty - x.CancelQty)) * x.OrderPrice * dblMultiplier; });
            }
            datas.m_strRemark = string.Empty;
            // Last-order fields come from the final order in the group, which is that group's last
            // order in the sequence SubOrders returned.
            datas.m_strLastOrderNo = ous[ous.Count - 1].OrderNo;
            datas.m_nLastOrderStatus = ous[ous.Count - 1].Status;
            datas.m_strLastOrderType = ous[ous.Count - 1].OrderType;
            datas.m_dblLastOrderPrice = ous[ous.Count - 1].OrderPrice;
            datas.m_strLastError = string.Empty;
            return datas;
        }

        /// <summary>
        /// Groups order updates by account, account type, symbol and trade side joined with "~",
        /// then builds one entry per group. Null fields become empty strings in the key.
        /// </summary>
        private static List<CATSBizExecStatisDatasEx> CalExecStatisDatas(List<OrderUpdateViewModel> orderUpdates)
        {
            var list = new List<CATSBizExecStatisDatasEx>();
            var dic = new Dictionary<string, List<OrderUpdateViewModel>>();
            var c = "~";
            foreach (var o in orderUpdates)
            {
                List<OrderUpdateViewModel> item = null;
                var key = $"{o.Acct}{c}{o.AcctType}{c}{o.Symbol}{c}{o.TradeSide}";
                if (dic.TryGetValue(key, out item) == false)
                {
                    item = new List<OrderUpdateViewModel>();
                    dic[key] = item;
                }

                item.Add(o);
            }
            foreach (var key in dic.Keys)
            {
                // Parts come back in the order the key was built, so arr[1] is the account type
                // and arr[0] the account. This relies on none of the four values containing "~".
                var arr = key.Split(c.ToArray());
                var data = CalExecStatisDatas(arr[1], arr[0], arr[2], arr[3], dic[key]);
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// Regroups entries by (account type, account, symbol) in the given dictionary. The
        /// dictionary is cleared first, so null or empty input leaves it empty. A null dictionary
        /// does nothing.
        /// </summary>
        private static void BuildExecStatisDic(List<CATSBizExecStatisDatasEx> statisDatas, Dictionary<Tuple<string, string, string>, List<CATSBizExecStatisDatasEx>> dic)
        {
            if (dic == null)
            {
                return;
            }
            dic.Clear();

            if (statisDatas == null || statisDatas.Count == 0)
            {
                return;
            }

            foreach (var r in statisDatas)
            {
                var dicKey = new Tuple<string, string, string>(r.m_strAcctType, r.m_strAcct, r.m_strSymbol);
                List<CATSBizExecStatisDatasEx> arr = null;
                if (dic.TryGetValue(dicKey, out arr) == false)
                {
                    arr = new List<CATSBizExecStatisDatasEx>();
                    dic[dicKey] = arr;
                }
                arr.Add(r);
            }
        }

        /// <summary>
        /// Combines entries into a new one. Identity fields come from the first entry, and counts,
        /// quantities and amounts are summed. Order and average prices are recomputed as
        /// quantity-weighted means. Remark, error and the last-order fields come from the final
        /// entry. Null or empty input gives null.
        /// </summary>
        public static CATSBizExecStatisDatasEx MergeExecStatisData(IList<CATSBizExecStatisDatasEx> execStatisList)
        {
            if (execStatisList == null || execStatisList.Count == 0)
            {
                return null;
            }
            CATSBizExecStatisDatasEx tmpexec = new CATSBizExecStatisDatasEx();
            tmpexec.m_strAcctType = execStatisList[0].m_strAcctType;
            tmpexec.m_strAcct = execStatisList[0].m_strAcct;
            tmpexec.m_strSymbol = execStatisList[0].m_strSymbol;
            tmpexec.m_strTradeSide = execStatisList[0].m_strTradeSide;
            tmpexec.m_nTargetQty = execStatisList.Sum(x => x.m_nTargetQty);
            tmpexec.m_nOrderQty = execStatisList.Sum(x => x.m_nOrderQty);
            tmpexec.m_nOrderCnt = execStatisList.Sum(x => x.m_nOrderCnt);
            tmpexec.m_nFilledQty = execStatisList.Sum(x => x.m_nFilledQty);
            tmpexec.m_nFilledCnt = execStatisList.Sum(x => x.m_nFilledCnt);
            tmpexec.m_nCancelQty = execStatisList.Sum(x => x.m_nCancelQty);
            tmpexec.m_nCancelCnt = execStatisList.Sum(x => x.m_nCancelCnt);
            tmpexec.m_nPendingQty = execStatisList.Sum(x => x.m_nPendingQty);
            tmpexec.m_nPendingCnt = execStatisList.Sum(x => x.m_nPendingCnt);
            tmpexec.m_nRejectQty = execStatisList.Sum(x => x.m_nRejectQty);
            tmpexec.m_nRejectCnt = execStatisList.Sum(x => x.m_nRejectCnt);
            tmpexec.m_dblOrderPrice = (tmpexec.m_nOrderQty > 0) ? (execStatisList.Sum(x => x.m_nOrderQty * x.m_dblOrderPrice) / tmpexec.m_nOrderQty) : 0;
            tmpexec.m_dblOrderAmt = execStatisList.Sum(x => x.m_dblOrderAmt);
            tmpexec.m_dblAvgPrice = (tmpexec.m_nFilledQty > 0) ? (execStatisList.Sum(x => x.m_nFilledQty * x.m_dblAvgPrice) / tmpexec.m_nFilledQty) : 0;
            tmpexec.m_dblFilledAmt = execStatisList.Sum(x => x.m_dblFilledAmt);
            tmpexec.m_dblPendingAmt = execStatisList.Sum(x => x.m_dblPendingAmt);
            tmpexec.m_strRemark = execStatisList[execStatisList.Count - 1].m_strRemark;
            tmpexec.m_strLastOrderNo = execStatisList[execStatisList.Count - 1].m_strLastOrderNo;
            tmpexec.m_nLastOrderStatus = execStatisList[execStatisList.Count - 1].m_nLastOrderStatus;
            tmpexec.m_strLastOrderType = execStatisList[execStatisList.Count - 1].m_strLastOrderType;
            tmpexec.m_dblLastOrderPrice = execStatisList[execStatisList.Count - 1].m_dblLastOrderPrice;
            tmpexec.m_strLastError = execStatisList[execStatisList.Count - 1].m_strLastError;
            return tmpexec;
        }

        /// <summary>
        /// Records the order numbers of successful results and skips failed ones.
        /// </summary>
        public void Add(IList<ServerResult> results)
        {
            foreach(var r in results)
            {
                if (r.IsSuccess)
                {
                    OrderNoDic.TryAdd(r.Msg, r.Msg);
                }
            }
        }
    }
}
