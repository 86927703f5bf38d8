/*
 * Takes a batch of client instructions, splits it into cancels and new orders, checks each one
 * against the logged-in account list and a global client-id registry, and submits the ones that
 * pass through the CATS adapters. Within a batch, cancels are handled before orders. Each item
 * carries its outcome in ErrorMsg: the checks write it and the submit callbacks overwrite it. When
 * a ClientOrderUpdateProcess is given, it is sent confirms and errors tagged with CorrType and
 * CorrId. Events report the whole batch after submission, and then each submit or cancel result
 * from the adapters.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.CATSAdapter;
using System.Threading;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    /// <summary>
    /// Instruction engine that requires each client id to be new to the DBF registry held by
    /// DBFUniqueIdGolbalHelper before an order or cancel is sent.
    /// </summary>
    public class DBFUniqueIdClientInstructionProcess : ClientInstructionInputEngine
    {
        /// <summary>
        /// Optional sink for confirm and error entries; every use is guarded by a null check, so
        /// passing null only turns reporting off.
        /// </summary>
        protected ClientOrderUpdateProcess OrderUpdateProcess { get; set; }

        private ICollectionView ValideAccountsView { get; set; }

        /// <summary>
        /// Snapshot of the view that the PreProcess checks read; it is replaced as a whole on each
        /// view change rather than edited in place.
        /// </summary>
        private List<ModelAccount> ValideAccounts { get; set; }

        public string CorrType { get; set; }

        public string CorrId { get; set; }

        public DBFUniqueIdClientInstructionProcess(string corrType, string corrId, IClientInstructionInput instructionInput, ClientOrderUpdateProcess orderUpdateProcess = null) : base(instructionInput)
        {
            this.CorrType = corrType;
            this.CorrId = corrId;
            this.OrderUpdateProcess = orderUpdateProcess;
            // Invoke is synchronous, so the view, its handler and the first snapshot all exist
            // before the constructor returns.
            App.Current.Dispatcher.Invoke(() =>
            {
                ValideAccountsView = CATSAccountInfoAdapter.CreateValideAccountView();
                ValideAccountsView.CollectionChanged += LoginedAccountsView_CollectionChanged;
                ValideAccounts = ValideAccountsView.Cast<ModelAccount>().ToList();
            });
        }

        /// <summary>
        /// Rebuilds the snapshot from the view's current contents, whatever kind of change was
        /// raised.
        /// </summary>
        private void LoginedAccountsView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ValideAccounts = ValideAccountsView.Cast<ModelAccount>().ToList();
        }

        public event Action<IEnumerable<IClientOrder>> ProcessedOrdersEvent;

        protected void NotifyProcessedOrders(IEnumerable<IClientOrder> orders)
        {
            if (orders != null)
            {
                ProcessedOrdersEvent?.Invoke(orders);
            }
        }

        public override void OnProcessInstruction(List<ClientInstruction> instructions)
        {
            // Cancels go first, so their client ids are registered before any order in the same
            // batch is checked.
            ProcessCancels(GetCancels(instructions));
            ProcessOrders(GetOrders(instructions));
        }

        protected List<ClientCancel> GetCancels(IEnumerable<ClientInstruction> instructions)
        {
            if (instructions == null)
            {
                return new List<ClientCancel>();
            }
            // The deferred query is enumerated twice, once by Count for the log and once by Select
            // for the translation.
            var cancels = instructions.Where(x => ClientInstructionUtils.IsCancelInstruction(x));
            WHelper.AppendEventLog(LogLevel.Info, "DBFUniqueId GetCancels valid count:{0}", cancels.Count());
            return cancels.Select(x => ClientInstructionUtils.TranslateToCancel(x)).ToList();
        }

        protected List<ClientOrder> GetOrders(IEnumerable<ClientInstruction> instructions)
        {
            if (instructions == null)
            {
                return new List<ClientOrder>();
            }
            var orders = instructions.Where(x => ClientInstructionUtils.IsOrderInstruction(x));
            WHelper.AppendEventLog(LogLevel.Info, "DBFUniqueId GetOrders valid count:{0}", orders.Count());
            return orders.Select(x => ClientInstructionUtils.TranslateToOrder(x)).ToList();
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure, which sets ErrorMsg and returns
        /// false. The client id is added to both caches only after every check passes, so a
        /// rejected order never reserves its id.
        /// </summary>
        protected virtual bool PreProcessOrders(ClientOrder order)
        {
            // An account passes only if one logged-in entry matches both Account and AcctType. On
            // a miss, the message depends on which field is empty: Account "" gives the
            // empty-account text even when AcctType is also empty.
            if (!ValideAccounts.Exists(x => (x.Account == order.Account) && (x.AcctType == order.AcctType)))
            {
                if (string.IsNullOrEmpty(order.Account))
                {
                    order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNumberCannotBeEmpty");
                }
                else if (string.IsNullOrEmpty(order.AcctType))
                {
                    order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountTypeCannotBeEmpty");
                }
                else
                {
                    order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNo") + order.Account + "(" + order.AcctType + ")" + ResourcesHelper.GetResource("Res_NotLoggedInOrNotAuthorized");
                }
                return false;
            }
            // client id is empty
            if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(order.ClientId))
            {
                order.ErrorMsg = ResourcesHelper.GetResource("Res_ClientIDCannotBeEmpty");
                return false;
            }
            if (!DBFUniqueIdGolbalHelper.IsInHistPubDoneAcct(order.AcctType, order.Account))
            {
                //获取持仓成功订单数据后才开始维护客户ID 的唯一性
                order.ErrorMsg = ResourcesHelper.GetResource("Res_TheOrderUpdateHasNotBeenLoadedCompletelyPleaseTryAgainLater");
                return false;
            }
            // Rejects any id the registry already holds, including one added earlier in this same
            // batch by a cancel.
            if (DBFUniqueIdGolbalHelper.ContainsDBFClientId(order.ClientId))
            {
                order.ErrorMsg = ResourcesHelper.GetResource("Res_ClientIDCannotBeDuplicate");
                return false;
            }
            //添加ClientId缓存
            DBFUniqueIdGolbalHelper.AddDBFCacheCleintId(order.ClientId);
            DBFUniqueIdGolbalHelper.AddWriteDBFClientId(order.ClientId);
            return true;
        }

        protected void ProcessOrders(IEnumerable<ClientOrder> tradeorders)
        {
            // An empty batch returns before logging, so no ProcessedOrdersEvent is raised for it.
            if (tradeorders == null || tradeorders.Count() == 0)
            {
                return;
            }
            foreach (var order in tradeorders)
            {
                PreProcessOrders(order);
            }
            // Selection is by empty ErrorMsg, not by the PreProcessOrders result, so an order that
            // already arrives with ErrorMsg set is skipped as well.
            var isolateOrders = tradeorders.Where(order => string.IsNullOrEmpty(order.ErrorMsg)).ToList();
            for (int i = 0; i < isolateOrders.Count; i++)
            {
                SubSingleOrder(isolateOrders[i]);
                // Pauses 2 ms after every 50th submission; a batch of 120 orders pauses after the
                // 50th and the 100th.
                if ((i + 1) % 50 == 0)
                {
                    Thread.Sleep(2);
                }
            }
            // Only check failures are reported here; submit failures are reported in the
            // SubSingleOrder callback.
            if (OrderUpdateProcess != null)
            {
                tradeorders.Where(order => !string.IsNullOrEmpty(order.ErrorMsg)).ToList().ForEach(order =>
                {
                    OrderUpdateProcess.EnqueueOrderError(order.AcctType, order.Account, order.ErrorMsg, order.ClientId, this.CorrType, this.CorrId);
                });
            }
            WHelper.AppendEventLog(LogLevel.Info, "DBFUniqueIdClientInstructionProcess processed {0} orders", tradeorders.Count());
            int index = 1;
            // Every order in the batch is logged and time-stamped, including rejected ones.
            foreach (var order in tradeorders)
            {
                WHelper.AppendEventLog(LogLevel.Verbose, $"{index++}. {order.ToString()}");
                order.Time = DateTime.Now;
            }
            // Raised with the whole batch, so subscribers tell accepted orders from rejected ones
            // by ErrorMsg.
            ProcessedOrdersEvent?.Invoke(tradeorders);
        }

        /// <summary>
        /// Same checks as PreProcessOrders, but without the position-load check. A cancel's
        /// ClientId must also be new to the registry, and it is registered the same way.
        /// </summary>
        protected virtual bool PreProcessCancels(ClientCancel cancel)
        {
            if (!ValideAccounts.Exists(x => (x.Account == cancel.Acct) && (x.AcctType == cancel.AcctType)))
            {
                if (string.IsNullOrEmpty(cancel.Acct))
                {
                    cancel.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNumberCannotBeEmpty");
                }
                else if (string.IsNullOrEmpty(cancel.AcctType))
                {
                    cancel.ErrorMsg = ResourcesHelper.GetResource("Res_AccountTypeCannotBeEmpty");
                }
                else
                {
                    cancel.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNo") + cancel.Acct + "(" + cancel.AcctType + ")" + ResourcesHelper.GetResource("Res_NotLoggedInOrNotAuthorized");
                }
                return false;
            }
            // client id is empty
            if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(cancel.ClientId))
            {
                cancel.ErrorMsg = ResourcesHelper.GetResource("Res_ClientIDCannotBeEmpty");
                return false;
            }
            if (DBFUniqueIdGolbalHelper.ContainsDBFClientId(cancel.ClientId))
            {
                cancel.ErrorMsg = ResourcesHelper.GetResource("Res_ClientIDCannotBeDuplicate");
                return false;
            }
            //更新ClientId缓存
            DBFUniqueIdGolbalHelper.AddDBFCacheCleintId(cancel.ClientId);
            DBFUniqueIdGolbalHelper.AddWriteDBFClientId(cancel.ClientId);
            return true;
        }

        protected void ProcessCancels(IEnumerable<ClientCancel> cancels)
        {
            if (cancels == null || cancels.Count() == 0)
            {
                return;
            }
            foreach (var order in cancels)
            {
                PreProcessCancels(order);
            }
            // As with orders, only cancels whose ErrorMsg is still empty are sent.
            var isolateCancels = cancels.Where(x => string.IsNullOrEmpty(x.ErrorMsg)).ToList();
            for (int i = 0; i < isolateCancels.Count; i++)
            {
                // Each cancel is sent on its own in a one-element list, so its result is always
                // matched at index 0 in SubCancelOrder.
                SubCancelOrder(new List<ClientCancel> { isolateCancels[i] });
                if ((i + 1) % 50 == 0)
                {
                    Thread.Sleep(2);
                }
            }
            if (OrderUpdateProcess != null)
            {
                cancels.Where(x => !string.IsNullOrEmpty(x.ErrorMsg)).ToList().ForEach(cancel =>
                {
                    OrderUpdateProcess.EnqueueOrderError(cancel.AcctType, cancel.Acct, cancel.ErrorMsg, cancel.ClientId, this.CorrType, this.CorrId);
                });
            }
            WHelper.AppendEventLog(LogLevel.Info, "DBFUniqueIdClientInstructionProcess processed {0} cancel orders", cancels.Count());
            int index = 1;
            foreach (var order in cancels)
            {
                WHelper.AppendEventLog(LogLevel.Verbose, $"{index++}. {order.ToString()}");
                order.Time = DateTime.Now;
            }
            // A sequence of ClientCancel is passed where IClientOrder items are expected, which
            // relies on interface covariance of IEnumerable.
            ProcessedOrdersEvent?.Invoke(cancels);
        }


        public event System.Action<bool, ClientOrder> OrderCBEvent;

        private void SubSingleOrder(ClientOrder order)
        {
            if (order == null)
            {
                return;
            }
            // On success the callback's msg is the new order number and ErrorMsg is cleared; on
            // failure msg is the error text. The tag joins CorrId and ClientId: CorrId "X1" and
            // ClientId "C9" give "X1@C9".
            CATSOrderSingleAdapter.SubSingleOrder(order, (ret, msg) =>
            {
                if (ret)
                {
                    string orderNo = msg;
                    order.OrderNo = orderNo;
                    order.ErrorMsg = string.Empty;
                    if (OrderUpdateProcess != null)
                    {
                        OrderUpdateProcess.EnqueueOrderConfirm(order.AcctType, order.Account, orderNo, order.ClientId, this.CorrType, this.CorrId, ClientOrderUpdateProcess._OrderText);
                    }
                    OrderCBEvent?.Invoke(true, order);
                }
                else
                {
                    order.ErrorMsg = msg;
                    if (OrderUpdateProcess != null)
                    {
                        OrderUpdateProcess.EnqueueOrderError(order.AcctType, order.Account, msg, order.ClientId, this.CorrType, this.CorrId);
                    }
                    OrderCBEvent?.Invoke(false, order);
                }
            }, this.CorrType, this.CorrId + "@" + order.ClientId);
        }


        public event System.Action<bool, ClientCancel> CancelCBEvent;

        private void SubCancelOrder(IList<ClientCancel> cancelOrders)
        {
            if (cancelOrders == null || cancelOrders.Count == 0)
            {
                return;
            }
            // ret reports whether the call as a whole worked, and results holds one entry per
            // cancel, in the same order as cancelOrders.
            CATSOrderUpdateExAdapter.CancelOrdersEx(cancelOrders, (ret, msg, results) =>
            {
                if (ret)
                {
                    // Results are matched to cancels by position. If the call worked but results
                    // is null or its count differs, nothing is reported for these cancels: no
                    // error is queued and CancelCBEvent is not raised.
                    if (results != null && results.Count == cancelOrders.Count())
                    {
                        for (int i = 0; i < results.Count; i++)
                        {
                            var cancelOrder = cancelOrders[i];
                            var orderNo = results[i].Item2;
                            var logMsg = results[i].Item3;
                            cancelOrder.OrderNo = orderNo;
                            // An empty order number in a result means that cancel failed, so Item3
                            // becomes its ErrorMsg. For example, ("", msg) yields an error entry
                            // and CancelCBEvent(false).
                            cancelOrder.ErrorMsg = orderNo.IsEmpty() ? logMsg : string.Empty;
                            if (OrderUpdateProcess != null)
                            {
                                if (!orderNo.IsEmpty())
                                {
                                    OrderUpdateProcess.EnqueueOrderConfirm(cancelOrder.AcctType, cancelOrder.Acct, orderNo, cancelOrder.ClientId, this.CorrType, this.CorrId, ClientOrderUpdateProcess._CancelText);
                                }
                                else
                                {
                                    OrderUpdateProcess.EnqueueOrderError(cancelOrder.AcctType, cancelOrder.Acct, logMsg, cancelOrder.ClientId, this.CorrType, this.CorrId);
                                }
                            }
                            CancelCBEvent?.Invoke(!string.IsNullOrEmpty(orderNo), cancelOrder);
                        }
                        return;
                    }
                }
                else
                {
                    // A failed call applies the same message to every cancel in the list and
                    // reports each one as an error.
                    foreach (var cancel in cancelOrders)
                    {
                        cancel.ErrorMsg = msg;
                        if (OrderUpdateProcess != null)
                        {
                            OrderUpdateProcess.EnqueueOrderError(cancel.AcctType, cancel.Acct, msg, cancel.ClientId, this.CorrType, this.CorrId);
                        }
                        CancelCBEvent?.Invoke(false, cancel);
                    }
                }
            });
        }
    }
}
