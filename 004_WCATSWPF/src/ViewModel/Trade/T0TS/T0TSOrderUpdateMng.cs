/*
 * Keeps a per-process record of the current trader's speedy orders: it totals fills, pending
 * quantity and fees per account, symbol and trade side from the order-update adapter, tracks
 * orders submitted here that the adapter does not yet know, and sends cancel requests. Order
 * updates and init events only set a dirty flag; a one-second dispatcher timer, or any fill query,
 * rebuilds the statistics dictionary when the flag is set. Submitted orders go into two lists
 * guarded by SyncObject: one holds every submission, for cancel lookups, and one holds submissions
 * still waiting for an update; the second is pruned whenever an update arrives. Cancel requests
 * check each order's live status through the adapter, and failures are shown in message boxes
 * queued through T0TSUtils.BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    /// <summary>
    /// T0TS 下单回报管理类
    /// </summary>
    class T0TSOrderUpdateMng : BindableBase
    {
        /// <summary>
        /// Lock shared by GetInstance and DisposeInstance, so creating and tearing down the single
        /// instance cannot overlap.
        /// </summary>
        static readonly object _mutext = new object();
        /// <summary>
        /// Created on first GetInstance call; DisposeInstance sets it back to null, so a later
        /// GetInstance builds a new instance that subscribes to events and starts its timer again.
        /// </summary>
        static private T0TSOrderUpdateMng _instance = null;
        /// <summary>
        /// The handler is stored in a field, so the instance keeps a reference to the same delegate
        /// object it passed to RegisterWeakRefreshEvent.
        /// </summary>
        private EventHandler _OrderUpdateEventHandler = null;
        /// <summary>
        /// Makes Dispose idempotent: the timer stop and the base dispose run only on the first
        /// call.
        /// </summary>
        bool disposed = false;
        /// <summary>
        /// Takes the lock on every call, not only on first creation.
        /// </summary>
        public static T0TSOrderUpdateMng GetInstance()
        {
            lock (_mutext)
            {
                if (null == _instance)
                {
                    _instance = new T0TSOrderUpdateMng();
                }
                return _instance;
            }
        }
        public static void DisposeInstance()
        {
            lock (_mutext)
            {
                if (_instance != null)
                {
                    _instance.Dispose();
                    _instance = null;
                }
            }
        }

        /// <summary>
        /// Starts as true, so the first timer tick or fill query builds statistics even if no event
        /// has fired yet. Event handlers set it; HandleDirty clears it.
        /// </summary>
        private bool IsDirty
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Chooses which adapter orders count: non-null, CorrType equal to the speedy-order tag,
        /// account equal to the current CATS account, and CorrId equal to the limit manager's
        /// trader ID. The account and trader ID are read again for each order at every rebuild. It
        /// is a public field, so a replacement delegate takes effect at the next rebuild.
        /// </summary>
        public Func<OrderUpdateViewModel, bool> OrderUpdateFilter = order => order != null
                                                                && order.CorrType != null
                                                                && order.CorrType == "CLIENT_SPEEDY_ORDER"
                                                                && order.CatsAcct == CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount
                                                                && order.CorrId == T0TSLimitInfoMng.GetInstance().TraderID;

        /// <summary>
        /// Key is (acctType, acct, symbol). Each list holds one statistics record for each distinct
        /// TradeSide string seen for that key. BuildExecStatisDic clears and refills it in place.
        /// </summary>
        private Dictionary<Tuple<string, string, string>, List<T0TSBizExecStatisDatas>> ExecDStatisDatasDic
        {
            get;
            set;
        } = new Dictionary<Tuple<string, string, string>, List<T0TSBizExecStatisDatas>>();

        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher of the thread that created it, which is
        /// the thread that first called GetInstance.
        /// </summary>
        System.Windows.Threading.DispatcherTimer _Timer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Guards T0TSAllOrders and OnloadOrders only. The statistics dictionary is not locked.
        /// </summary>
        object SyncObject = new object();
        /// <summary>
        /// Every order passed to AppendNewOrder that FailOrder has not removed. Nothing else prunes
        /// it. Cancel lookups therefore filter it by live adapter status.
        /// </summary>
        List<T0TSSimpleOrderInfo> T0TSAllOrders
        {
            get;
            set;
        } = new List<T0TSSimpleOrderInfo>();

        /// <summary>
        /// Submitted orders the adapter has not yet reported. The Get...Onload... methods sum their
        /// quantities and amounts. An order leaves this list once the adapter knows its order
        /// number, or when FailOrder removes it.
        /// </summary>
        List<T0TSSimpleOrderInfo> OnloadOrders
        {
            get;
            set;
        } = new List<T0TSSimpleOrderInfo>();

        /// <summary>
        /// Subscribes to the limit manager's position and account init events and to the adapter's
        /// refresh event, then starts the one-second rebuild timer.
        /// </summary>
        private T0TSOrderUpdateMng()
        {
            
            T0TSLimitInfoMng.GetInstance().PositionInitedEvent += T0TSOrderUpdateMng_InitedEvent;
           
            T0TSLimitInfoMng.GetInstance().AccountInitedEvent += T0TSOrderUpdateMng_AccountInitedEvent;
            _OrderUpdateEventHandler = new EventHandler(OrderUpdateEventHandler);
            CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateEventHandler);

            _Timer.Interval = TimeSpan.FromMilliseconds(1000D);
            _Timer.Tick += _Timer_Tick;
            _Timer.Start();
        }
        /// <summary>
        /// Stops the timer only on an explicit dispose, then marks the instance disposed and passes
        /// the call to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;
            if (disposing)
            {
                _Timer.Stop();
            }
            disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Position data has finished loading. Marking dirty makes the next tick rebuild statistics
        /// with the newly loaded data that the filter and the fee calculation read.
        /// </summary>
        private void T0TSOrderUpdateMng_InitedEvent(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Account data has finished loading. Same effect as the position handler: the next tick
        /// rebuilds.
        /// </summary>
        private void T0TSOrderUpdateMng_AccountInitedEvent(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            HandleDirty();
        }
        /// <summary>
        /// Marks dirty without rebuilding here; the rebuild waits for the timer tick or the next
        /// query. Under the lock it then drops every pending submission whose non-empty order
        /// number the adapter now returns. A submission with an empty order number stays until
        /// FailOrder removes it.
        /// </summary>
        private void OrderUpdateEventHandler(object sender, EventArgs e)
        {
            IsDirty = true;
            lock (SyncObject)
            {
                OnloadOrders.RemoveAll(x => !string.IsNullOrEmpty(x.OrderNo) && CATSOrderUpdateExAdapter.Singleton.GetOrderByOrderNo(x.OrderNo) != null);
            }
        }

        private void HandleDirty()
        {
            // Clears the flag before rebuilding. An update that arrives during the rebuild sets it
            // again, so another rebuild follows on the next tick instead of being lost.
            if (IsDirty)
            {
                IsDirty = false;
                UpdateExecStatis();
            }
        }
        private void UpdateExecStatis()
        {
            // Pipeline: adapter sub-orders passing OrderUpdateFilter, grouped into one record for
            // each account, symbol and side, then regrouped into the dictionary by account and
            // symbol.
            BuildExecStatisDic(CalExecStatisDatas(CATSOrderUpdateExAdapter.Singleton.SubOrders(OrderUpdateFilter)),this.ExecDStatisDatasDic);
        }

        public T0TSFillInfo GetBuySideFillInfo(string acctType, string acct, string symbol)
        {
            return GetFillInfo(acctType, acct, symbol, tradeSide => WHelper.IsBuyTradeSide(tradeSide));
        }

        public T0TSFillInfo GetSellSideFillInfo(string acctType, string acct, string symbol)
        {
            return GetFillInfo(acctType, acct, symbol, tradeSide => !WHelper.IsBuyTradeSide(tradeSide));
        }

        /// <summary>
        /// Runs HandleDirty first, so a query between ticks still sees current figures. Returns
        /// null when the key is absent or no record matches the side predicate. Records on the
        /// chosen side are summed. Example: fills of 100 at 10 and 300 at 12 give FilledAmount 4600
        /// and AvgPrice 4600 / 400 = 11.5. AvgPrice is NaN when nothing has filled.
        /// </summary>
        private T0TSFillInfo GetFillInfo(string acctType, string acct, string symbol, Predicate<string> tradeSidePredicate)
        {
            HandleDirty();
            Tuple<string, string, string> key = new Tuple<string, string, string>(acctType, acct, symbol);
            if (ExecDStatisDatasDic.TryGetValue(key, out var values))
            {
                values = values.Where(x => tradeSidePredicate(x.m_strTradeSide)).ToList();
                if (values.Count == 0)
                {
                    return null;
                }
                else
                {
                    T0TSFillInfo retFillInfo = new T0TSFillInfo();
                    retFillInfo.AcctType = acctType;
                    retFillInfo.Acct = acct;
                    retFillInfo.Symbol = symbol;

                    retFillInfo.FilledQty = values.Sum(x => x.m_nFilledQty);
                    retFillInfo.FilledAmount = values.Sum(x => x.m_nFilledQty * x.m_dblAvgPrice);
                    retFillInfo.AvgPrice = retFillInfo.FilledQty > 0 ? retFillInfo.FilledAmount / retFillInfo.FilledQty : double.NaN;

                    retFillInfo.PendingQty = values.Sum(x => x.m_nPendingQty);
                    retFillInfo.PendingAmount = values.Sum(x => x.PendingAmount);

                    // Per-order snapshots are deep-cloned, so the caller can change the result
                    // without changing the cached statistics.
                    values.ForEach(x => retFillInfo.SimpleOrderUpdates.AddRange(
                        x.m_SimpleOrderUpdates.Select(y => y.DeepClone())));

                    return retFillInfo;
                }
            }
            return null;
        }
        /// <summary>
        /// Builds one record for a group that shares account type, account, symbol and trade side.
        /// Returns null for a null or empty group. Each order becomes a snapshot, and its fees come
        /// from FeeInfoMng using that order's filled quantity and amount.
        /// </summary>
        private static T0TSBizExecStatisDatas CalExecStatisDatas(string acctType, string acct, string symbol, string tradeSide, List<OrderUpdateViewModel> ous)
        {
            if (ous == null || ous.Count == 0)
                return null;
            bool buySide = WHelper.IsBuyTradeSide(tradeSide);
            T0TSBizExecStatisDatas execDatas = new T0TSBizExecStatisDatas();
            execDatas.m_SimpleOrderUpdates = ous.Select(x =>
             {
                 T0TSSimpleOrderUpdate execData = new T0TSSimpleOrderUpdate();
                 execData.m_nOrderQty = x.OrderQty;
                 execData.m_strOrderNo = x.OrderNo;
                 execData.m_nFilledQty = x.FilledQty;
                 execData.m_dblFilledAmount = x.FilledAmount;
                 execData.m_OrderTime = x.OrderTime;
                 execData.m_LastTime = x.LastTime;


                 var Fee = T0TSLimitInfoMng.GetInstance().FeeInfoMng.CalcFee(acctType, acct, symbol, tradeSide, execData.m_nFilledQty, execData.m_dblFilledAmount);
                 execData.Fee_GHF = Fee.Fee_GHF;
                 execData.Fee_YHS = Fee.Fee_YHS;
                 execData.Fee_YJ = Fee.Fee_YJ;

                 return execData;
             }).ToList();

            execDatas.m_strAcctType = acctType;
            execDatas.m_strAcct = acct;
            execDatas.m_strSymbol = symbol;
            execDatas.m_strTradeSide = tradeSide;
            // Target quantity is not tracked here and is always zero.
            execDatas.m_nTargetQty = 0;
            execDatas.m_nOrderQty = ous.Sum(x => x.OrderQty);
            execDatas.m_nFilledQty = ous.Sum(x => x.FilledQty);
            execDatas.m_nCancelQty = ous.Sum(x => x.CancelQty);
            // Pending quantity is what is left after fills and cancels, floored at zero. A
            // rejected order counts as zero pending. Example: 1000 ordered, 300 filled, 200
            // cancelled gives 500 pending.
            execDatas.m_nPendingQty = ous.Sum(x => x.Status == (int)OrderStatus.Reject ? 0 : Math.Max(0, x.OrderQty - x.FilledQty - x.CancelQty));
            // Pending quantity, computed the same way, times each order's own price. Example: 500
            // pending at 8.5 adds 4250.
            execDatas.PendingAmount = ous.Sum(x => (x.Status == (int)OrderStatus.Reject ? 0 : Math.Max(0, x.OrderQty - x.FilledQty - x.CancelQty)) * x.OrderPrice);
            // Counts one for each order in CancelReject status, not a quantity; it equals
            // m_nRejectCnt below.
            execDatas.m_nRejectQty = ous.Sum(x => x.Status == (int)OrderStatus.CancelReject ? 1 : 0);
            execDatas.m_nOrderCnt = ous.Count;
            // Orders waiting to be cancelled and orders already cancelled both count as cancelled.
            execDatas.m_nCancelCnt = ous.Sum(x => x.Status == (int)OrderStatus.PendingCancel || x.Status == (int)OrderStatus.Canceled ? 1 : 0);
            execDatas.m_nFilledCnt = ous.Sum(x => x.Status == (int)OrderStatus.Filled ? 1 : 0);
            // Only PendingNew and New statuses count here, although other statuses can still carry
            // pending quantity above.
            execDatas.m_nPendingCnt = ous.Sum(x => x.Status == (int)OrderStatus.PendingNew || x.Status == (int)OrderStatus.New ? 1 : 0);
            execDatas.m_nRejectCnt = ous.Sum(x => x.Status == (int)OrderStatus.CancelReject ? 1 : 0);

            // Quantity-weighted order price. Example: 100 at 10 and 300 at 12 give 4600 / 400 =
            // 11.5. It is 0 when the total quantity is zero.
            double orderAmount = ous.Sum(x => x.OrderQty * x.OrderPrice);
            execDatas.m_dblOrderPrice = execDatas.m_nOrderQty > 0 ? orderAmount / execDatas.m_nOrderQty : 0;
            double filledAmount = ous.Sum(x => x.FilledAmount);
            // Average fill price from reported fill amounts. It is 0 when nothing has filled,
            // whereas GetFillInfo uses NaN in that case.
            execDatas.m_dblAvgPrice = execDatas.m_nFilledQty > 0 ? filledAmount / execDatas.m_nFilledQty : 0;

            execDatas.m_strRemark = string.Empty;

            // The "last" fields come from the group's final element. Grouping keeps the adapter's
            // order, so this is the last order the adapter returned for the group.
            execDatas.m_strLastOrderNo = ous[ous.Count - 1].OrderNo;
            execDatas.m_nLastOrderStatus = ous[ous.Count - 1].Status;
            execDatas.m_strLastOrderType = ous[ous.Count - 1].OrderType;
            execDatas.m_dblLastOrderPrice = ous[ous.Count - 1].OrderPrice;
            execDatas.m_strLastError = string.Empty;

            return execDatas;
        }
        /// <summary>
        /// Groups updates by a string key in the form acct~acctType~symbol~side, keeping arrival
        /// order inside each group, then builds one record per group. The fields are recovered by
        /// position after splitting, so this depends on none of them containing "~".
        /// </summary>
        private static List<T0TSBizExecStatisDatas> CalExecStatisDatas(List<OrderUpdateViewModel> orderUpdates)
        {
            List<T0TSBizExecStatisDatas> execDatasList = new List<T0TSBizExecStatisDatas>();

            Dictionary<string, List<OrderUpdateViewModel>> q_Key_Orders = new Dictionary<string, List<OrderUpdateViewModel>>();
            const string KeySep = "~";
            foreach (OrderUpdateViewModel orderUpdate in orderUpdates)
            {
                List<OrderUpdateViewModel> ous = null;
                var key = $"{orderUpdate.Acct}{KeySep}{orderUpdate.AcctType}{KeySep}{orderUpdate.Symbol}{KeySep}{orderUpdate.TradeSide}";
                if (!q_Key_Orders.TryGetValue(key, out ous))
                {
                    ous = new List<OrderUpdateViewModel>();
                    q_Key_Orders[key] = ous;
                }
                ous.Add(orderUpdate);
            }
            foreach (var key in q_Key_Orders.Keys)
            {
                string[] splits = key.Split(KeySep.ToCharArray());
                // The split puts the account at index 0 and the account type at index 1. They are
                // passed here in the callee's order: account type, account, symbol, side.
                T0TSBizExecStatisDatas execitem = CalExecStatisDatas(splits[1], splits[0], splits[2], splits[3], q_Key_Orders[key]);
                execDatasList.Add(execitem);
            }
            return execDatasList;
        }

        /// <summary>
        /// A null dictionary is left alone. Otherwise it is cleared even when there are no records,
        /// so statistics for orders that no longer pass the filter disappear. Records for different
        /// sides of the same account and symbol share one list.
        /// </summary>
        private static void BuildExecStatisDic(List<T0TSBizExecStatisDatas> statisDatas, Dictionary<Tuple<string, string, string>, List<T0TSBizExecStatisDatas>> dic)
        {
            if (dic == null)
                return;
            dic.Clear();
            if (statisDatas == null || statisDatas.Count == 0)
                return;
            foreach (T0TSBizExecStatisDatas execDatas in statisDatas)
            {
                Tuple<string, string, string> key = new Tuple<string, string, string>(execDatas.m_strAcctType, execDatas.m_strAcct, execDatas.m_strSymbol);
                List<T0TSBizExecStatisDatas> list = null;
                if (!dic.TryGetValue(key, out list))
                {
                    list = new List<T0TSBizExecStatisDatas>();
                    dic[key] = list;
                }
                list.Add(execDatas);
            }
        }

        /// <summary>
        /// Null is ignored. The order goes into both lists: into the full list for later cancels,
        /// and into the pending list until the adapter reports it.
        /// </summary>
        public void AppendNewOrder(T0TSSimpleOrderInfo order)
        {
            if (order == null)
                return;
            lock (SyncObject)
            {
                T0TSAllOrders.Add(order);
                OnloadOrders.Add(order);
            }
        }

        /// <summary>
        /// Removes the order from both lists. List.Remove matches by Equals and removes only the
        /// first match.
        /// </summary>
        public void FailOrder(T0TSSimpleOrderInfo order)
        {
            if (order == null)
                return;
            lock (SyncObject)
            {
                OnloadOrders.Remove(order);
                T0TSAllOrders.Remove(order);
            }
        }

        /// <summary>
        /// Sums quantities of pending buy-side submissions for this exact account type, account and
        /// symbol. Returns 0 when there are none.
        /// </summary>
        public int GetBuySideOnloadQty(string acctType, string acct, string symbol)
        {
            lock (SyncObject)
            {
                var x_orders = OnloadOrders.Where(x => WHelper.IsBuyTradeSide(x.TradeSide) && x.AcctType == acctType && x.Acct == acct && x.Symbol == symbol).ToList();
                if (x_orders.Count > 0)
                {
                    return x_orders.Sum(x => x.OrderQty);
                }
                return 0;
            }
        }

        /// <summary>
        /// Sell-side counterpart of GetBuySideOnloadQty. Any side that WHelper does not treat as
        /// buy counts as sell.
        /// </summary>
        public int GetSellSideOnloadQty(string acctType, string acct, string symbol)
        {
            lock (SyncObject)
            {
                var x_orders = OnloadOrders.Where(x => !WHelper.IsBuyTradeSide(x.TradeSide) && x.AcctType == acctType && x.Acct == acct && x.Symbol == symbol).ToList();
                if (x_orders.Count > 0)
                {
                    return x_orders.Sum(x => x.OrderQty);
                }
                return 0;
            }
        }
        /// <summary>
        /// Sums quantity times price of pending buy submissions across every symbol of the account.
        /// Example: 200 at 5 plus 100 at 10 gives 2000.
        /// </summary>
        public double GetBuySideOnloadAmount(string acctType, string acct)
        {
            lock (SyncObject)
            {
                var x_orders = OnloadOrders.Where(x => WHelper.IsBuyTradeSide(x.TradeSide) && x.AcctType == acctType && x.Acct == acct).ToList();
                if (x_orders.Count > 0)
                {
                    return x_orders.Sum(x => x.OrderQty * x.OrderPrice);
                }
                return 0;
            }
        }


        /// <summary>
        /// Handles a cancel result through T0TSUtils.BeginInvoke. If ret is false, msg is shown. If
        /// ret is true, entries whose Item2 is empty are errors: Item1 is used as the order number
        /// and Item3 as the message.
        /// </summary>
        private void CancelOrderCallback(bool ret, string msg, IList<Tuple<string, string, string>> results)
        {
            T0TSUtils.BeginInvoke(() =>
            {
                if (ret)
                {
                    if (results != null)
                    {
                        var errors = results.Where(x => x.Item2.IsEmpty()).ToList();
                        if (errors != null && errors.Count > 0)
                        {
                            // This tests the total number of results, not the number of errors. A
                            // single-item request shows its error message alone; a larger request
                            // lists each failed order number with its message.
                            if (results.Count() == 1)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(errors[0].Item3,
                                                           ResourcesHelper.GetResource("Res_Remind"),
                                                           MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                            }
                            else
                            {
                                StringBuilder msb = new StringBuilder();
                                msb.AppendLine(ResourcesHelper.GetResource("Res_ErrorsOccurredInTheFollowingCancellations", WordsType.Msg));
                                msb.AppendLine();
                                foreach (var p in errors)
                                {
                                    msb.AppendLine(string.Format(ResourcesHelper.GetResource("Res_OrderNumber_DingDanHao", WordsType.Full) + "{0}：{1}", p.Item1, p.Item3));
                                }
                                MessageBoxUtils.WPFMessageBox.Show(msb.ToString(),
                                                          ResourcesHelper.GetResource("Res_Remind"),
                                                          MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                            }
                        }
                    }
                }
                else
                {
                    MessageBoxUtils.WPFMessageBox.Show(msg
                                           , ResourcesHelper.GetResource("Res_Remind"),
                                                       MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                }
            });
        }

        /// <summary>
        /// Cancels every tracked order across accounts and symbols whose adapter status is not
        /// completed. Orders the adapter does not yet know are skipped. The list is built under the
        /// lock, but the cancel request is sent after the lock is released.
        /// </summary>
        public void CancelAll()
        {
            List<TradeCancelItem> cancelItems = null;
            lock (SyncObject)
            {
                cancelItems = T0TSAllOrders.Where(x =>
                {
                    var ouv = CATSOrderUpdateExAdapter.Singleton.GetOrderByOrderNo(x.OrderNo);
                    return ouv != null && !WHelper.OrderIsCompleted((OrderStatus)ouv.Status);
                }).Select(x => new TradeCancelItem() { AcctType = x.AcctType, Acct = x.Acct, OrderNoToCancel = x.OrderNo }).ToList();
            }
            if (cancelItems != null && cancelItems.Count > 0)
            {
                CATSOrderUpdateExAdapter.CancelOrdersEx(cancelItems, CancelOrderCallback);
            }
        }

        /// <summary>
        /// All matches both sides. Any trade side that is not buy counts as Sell.
        /// </summary>
        enum OrderSideFilter
        {
            Buy,
            Sell,
            All,
        }
        /// <summary>
        /// Returns open tracked orders that match account type, account, symbol and the host view
        /// model (compared with !=), and match the side unless the filter is All. Orders unknown to
        /// the adapter or already completed are left out. ToList never returns null, so the result
        /// is always a list.
        /// </summary>
        private List<T0TSSimpleOrderInfo> FindOrders(string acctType, string acct, string symbol, T0TSOrderViewModel hostOrderViewModel, OrderSideFilter sideFilter)
        {
            lock (SyncObject)
            {
                var x_orders = T0TSAllOrders.Where(x => {
                    OrderSideFilter xSide = WHelper.IsBuyTradeSide(x.TradeSide) ? OrderSideFilter.Buy : OrderSideFilter.Sell;
                    if (x.AcctType != acctType || x.Acct != acct || x.Symbol != symbol || x.HostOrderViewModel != hostOrderViewModel || (xSide != sideFilter && sideFilter != OrderSideFilter.All))
                    {
                        return false;
                    }

                    var ouv = CATSOrderUpdateExAdapter.Singleton.GetOrderByOrderNo(x.OrderNo);
                    return ouv != null && !WHelper.OrderIsCompleted((OrderStatus)ouv.Status);
                }).ToList();
                return x_orders ?? new List<T0TSSimpleOrderInfo>();
            }
        }


        private void CancelLast(string acctType, string acct, string symbol, T0TSOrderViewModel hostOrderViewModel, OrderSideFilter sideFilter)
        {
            var x_orders = FindOrders(acctType, acct, symbol, hostOrderViewModel, sideFilter);            
            if (x_orders != null && x_orders.Count > 0)
            {
                // Sorts newest SubmitTime first, so only the most recently submitted open order is
                // cancelled.
                x_orders = x_orders.OrderByDescending(x => x.SubmitTime).ToList();
                TradeCancelItem cancelItem = new TradeCancelItem() { AcctType = x_orders[0].AcctType, Acct = x_orders[0].Acct, OrderNoToCancel = x_orders[0].OrderNo };
                CATSOrderUpdateExAdapter.CancelOrdersEx(new List<ITradeCancelItem>() { cancelItem }, CancelOrderCallback);
            }
        }

        /// <summary>
        /// Sends a single cancel request that covers every matching open order.
        /// </summary>
        private void CancelAll(string acctType, string acct, string symbol, T0TSOrderViewModel hostOrderViewModel, OrderSideFilter sideFilter)
        {
            var x_orders = FindOrders(acctType, acct, symbol, hostOrderViewModel, sideFilter);
            if (x_orders != null && x_orders.Count > 0)
            {
                CATSOrderUpdateExAdapter.CancelOrdersEx(x_orders.Select(x => new TradeCancelItem() { AcctType = x.AcctType, Acct = x.Acct, OrderNoToCancel = x.OrderNo }).ToList(),
                    CancelOrderCallback);
            }
        }
        /// <summary>
        /// 撤最近下单的买单
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="symbol"></param>
        /// <param name="hostOrderViewModel"></param>
        public void CancelBuyLast(string acctType, string acct, string symbol, T0TSOrderViewModel hostOrderViewModel)
        {
            // Only orders recorded with this same host view model are candidates.
            CancelLast(acctType, acct, symbol, hostOrderViewModel, OrderSideFilter.Buy);
        }
        /// <summary>
        /// 撤买单
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="symbol"></param>
        /// <param name="hostOrderViewModel"></param>
        public void CancelBuyAll(string acctType, string acct, string symbol, T0TSOrderViewModel hostOrderViewModel)
        {
            CancelAll(acctType, acct, symbol, hostOrderViewModel, OrderSideFilter.Buy);
        }
        /// <summary>
        /// 撤最近下单的卖单
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="symbol"></param>
        /// <param name="hostOrderViewModel"></param>
        public void CancelSellLast(string acctType, string acct, string symbol, T0TSOrderViewModel hostOrderViewModel)
        {
            CancelLast(acctType, acct, symbol, hostOrderViewModel, OrderSideFilter.Sell);
        }
        /// <summary>
        /// 撤卖单
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="symbol"></param>
        /// <param name="hostOrderViewModel"></param>
        public void CancelSellAll(string acctType, string acct, string symbol, T0TSOrderViewModel hostOrderViewModel)
        {
            CancelAll(acctType, acct, symbol, hostOrderViewModel, OrderSideFilter.Sell);
        }

        /// <summary>
        /// 撤最近下单的单
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="symbol"></param>
        /// <param name="hostOrderViewModel"></param>
        public void CancelLast(string acctType, string acct, string symbol, T0TSOrderViewModel hostOrderViewModel)
        {
            // Takes the newest open order whichever side it is on.
            CancelLast(acctType, acct, symbol, hostOrderViewModel, OrderSideFilter.All);
        }
        /// <summary>
        /// 全撤
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="symbol"></param>
        /// <param name="hostOrderViewModel"></param>
        public void CancelAll(string acctType, string acct, string symbol, T0TSOrderViewModel hostOrderViewModel)
        {
            // Cancels open orders on both sides, limited to this account, symbol and host view
            // model.
            CancelAll(acctType, acct, symbol, hostOrderViewModel, OrderSideFilter.All);
        }
    }
}
