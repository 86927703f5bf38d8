/*
 * Lists order updates tagged "CLIENT_ETFSELF_ORDER" for the current instance, and runs a
 * cancel-and-reorder flow over selected orders. CancelAndReorder cancels the open orders, and the
 * cancel callback passes those cancelled successfully to DoReorder. DoReorder subscribes to
 * order-update refresh events. On each event DoReOrderOnUpdate resubmits the unfilled remainder of
 * every order the adapter now reports completed, at the chosen price type. When nothing is pending
 * it unsubscribes. ReOrderList, IsReOrdering and ReOrderPriceType are shared across these steps,
 * and _reOrderLock guards them. ReorderEvent reports which new order number replaced each old one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFSelfTradeOrderListViewModel : OnlineTradeOrderListViewModel
    {
        /// <summary>
        /// Kept in a field so the same delegate instance is passed to both RegisterWeakRefreshEvent
        /// and UnRegisterWeakRefreshEvent.
        /// </summary>
        private EventHandler _OrderUpdateHandler;

        /// <summary>
        /// Default selection for the price-type picker; it is one of the entries in
        /// PKPriceTypeList.
        /// </summary>
        private string _SelectPKPriceType = "PK8";
        private ICommand _CancelAndReOrderCommand;

        /// <summary>
        /// Orders whose cancel succeeded and which still wait to be resubmitted; DoReOrderOnUpdate
        /// removes entries as it resubmits them.
        /// </summary>
        private List<OrderUpdateViewModel> ReOrderList { get; set; }

        /// <summary>
        /// True from the user's confirmation until the pending list empties or the cancel step
        /// fails; while set, CancelAndReorder returns early and the command is disabled.
        /// </summary>
        private bool IsReOrdering { get; set; }

        /// <summary>
        /// Set by CancelAndReorder and applied to every resubmitted order.
        /// </summary>
        private string ReOrderPriceType { get; set; } = string.Empty;

        public List<string> PKPriceTypeList { get; private set; }

        public string SelectPKPriceType
        {
            get => _SelectPKPriceType;
            set => UpdateProperty(ref _SelectPKPriceType, value);
        }

        public string InstanceID { get; set; } = string.Empty;

        /// <summary>
        /// Serializes DoReorder and DoReOrderOnUpdate, which are entered both from the cancel
        /// callback and from refresh events.
        /// </summary>
        private readonly object _reOrderLock = new object();

        public ETFSelfTradeOrderListViewModel(string instanceID, Func<OrderUpdateViewModel, bool> filter = null)
            : base(filter)
        {
            // A null ID becomes empty, which OrderViewFilter treats as matching every instance.
            InstanceID = instanceID ?? string.Empty;

            PKPriceTypeList = new List<string>
                { "PK2", "PK3", "PK4", "PK5", "PK20", "PK21", "PK19", "PK6", "PK13", "PK12", "PK11", "PK10", "PK9", "PK8", "PK14", "PK15", "PK16", "PK17", "PK18", "PK7" };

            CheckedOrderText = EnhanceOrderUpdateCollectionViewModel._OrderAllText;
            _OrderUpdateHandler = OrderUpdateHandler;

            SelectionManager.PropertyChanged += SelectionManager_PropertyChanged;

            // Deferred through the dispatcher so it runs after construction; it ends with no rows
            // selected and refreshes the editable and selection state.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                SelectionManager.EditCommand.Execute("0");

                SelectionManager.GetSelectedItems<OrderUpdateViewModel>().ToList().ForEach(x => x.IsSelected = false);

                SelectionManager.UpdateEditableAndSelectInfo(false);
            });
        }

        private void SelectionManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedCount")
            {
                // Makes WPF re-query CanExecute, since CancelAndReOrderCommand depends on
                // SelectedCount.
                Application.Current.Dispatcher.BeginInvoke(() => CommandManager.InvalidateRequerySuggested());
            }
        }

        public void SetInstanceID(string instanceID)
        {
            InstanceID = instanceID ?? string.Empty;

            // Re-applies OrderViewFilter so the view reflects the new instance.
            RefreshView();
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            // An order shows only if the base filter passes, it carries the ETF self-order tag,
            // and either no instance is set or its CorrId equals InstanceID.
            return base.OrderViewFilter(order) && order.CorrType == "CLIENT_ETFSELF_ORDER" && 
                   (string.IsNullOrEmpty(InstanceID) || order.CorrId == InstanceID);
        }

        private void DoReorder(List<OrderUpdateViewModel> orders)
        {
            lock (_reOrderLock)
            {
                // Empty input changes no state and does not subscribe to updates.
                if (orders == null || orders.Count == 0)
                {
                    return;
                }

                ReOrderList = orders;
                // From here on each order-update refresh calls DoReOrderOnUpdate until the pending
                // list is drained.
                CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateHandler);
                // Runs once at once so cancels already complete are resubmitted without waiting
                // for an update.
                DoReOrderOnUpdate();
            }
        }

        public event Action<Dictionary<string, string>> ReorderEvent;

        private void DoReOrderOnUpdate()
        {
            lock (_reOrderLock)
            {
                if (ReOrderList == null || ReOrderList.Count == 0)
                {
                    return;
                }

                // Only orders the adapter reports as completed are ready; the rest stay in
                // ReOrderList for a later update.
                var canReOrders = ReOrderList.Where(x => CATSOrderUpdateExAdapter.Singleton.OrderIsCompleted(x.OrderNo))
                    .ToList();

                // Removed before submission so a later update cannot resubmit the same order.
                ReOrderList.RemoveAll(x => canReOrders.Exists(y => y.OrderNo == x.OrderNo));
                // Each new order carries the unfilled remainder: OrderQty 1000 and FilledQty 300
                // give AmountValue 700, while a fully filled order gives 0 and is dropped.
                var orders = canReOrders.Select(x => new OrderViewModel
                    { Account = x.Acct, AcctType = x.AcctType, Symbol = x.Symbol, TradeSide = x.TradeSide, PriceType = ReOrderPriceType, IsMoneyAmount = false, AmountValue = x.OrderQty - x.FilledQty })
                    .Where(x => x.AmountValue > 0d).ToList();

                // Same remainder test as above, so oldOrderNos[i] is the order that orders[i]
                // replaces.
                var oldOrderNos = canReOrders.Where(x => x.OrderQty - x.FilledQty > 0).Select(x => x.OrderNo).ToList();

                // Read inside the lock; only the batch that emptied the list may end the reorder
                // in its callback.
                bool lastReOrder = ReOrderList.Count == 0;

                if (orders.Count > 0)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "ETF self service order cancellation");
                    CATSOrderBatchBySingleOrderAdapter.SubBatchOrder(orders,
                        (ret, no, results) =>
                        {
                            // 这个回来以后，只要任何一个非空，就认为是被接受了
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                if (ret)
                                {
                                    if (results != null)
                                    {
                                        // An empty first item marks a failed submission, and the
                                        // second item holds its message.
                                        var errResults = results.Where(x => x.Item1.IsEmpty()).ToList();
                                        if (errResults.Count > 0)
                                        {
                                            WPFMessageBox.Show(
                                                errResults.Count +
                                                ResourcesHelper.GetResource("Res_ItemDelegationFailed", WordsType.Res_ItemDelegationFailed) +
                                                Environment.NewLine + string.Join(Environment.NewLine,
                                                    errResults.Select(x => x.Item2).ToArray()),
                                                ResourcesHelper.GetResource("Res_Remind"), true);
                                            // 如果只是个别报错，那还是要继续
                                        }

                                        // Results are paired with old order numbers by position,
                                        // so the mapping is built only when the counts match, and
                                        // failed entries are skipped.
                                        if (results.Count == oldOrderNos.Count)
                                        {
                                            Dictionary<string, string> reOrderResults = new Dictionary<string, string>();
                                            for (int i = 0; i < results.Count; i++)
                                            {
                                                if (!results[i].Item1.IsEmpty())
                                                {
                                                    reOrderResults[oldOrderNos[i]] = results[i].Item1;
                                                }
                                            }

                                            if (reOrderResults.Count > 0)
                                            {
                                                // Subscribers get old order number to new order
                                                // number for each successful resubmission.
                                                ReorderEvent?.Invoke(reOrderResults);
                                            }
                                        }
                                    }
                                }
                                else if (results != null && results.Count == 1)
                                {
                                    WPFMessageBox.Show(
                                        ResourcesHelper.GetResource("Res_DelegationError", WordsType.Res_DelegationError) + results[0].Item2, true);
                                }

                                WHelper.AppendEventLog(LogLevel.Debug, lastReOrder ? "lastReOrder" : "not lastReOrder");
                                // ReOrderList is read again here because more entries may have
                                // been queued before this dispatcher call runs; listening stops
                                // only when it is empty.
                                if (lastReOrder)
                                {
                                    IsReOrdering = ReOrderList.Count != 0;
                                    if (!IsReOrdering)
                                    {
                                        CATSOrderUpdateExAdapter.UnRegisterWeakRefreshEvent(_OrderUpdateHandler);
                                    }
                                }
                            });
                        }, "CLIENT_ETFSELF_ORDER", InstanceID);
                }
                else
                {
                    // Nothing could be submitted this round: stop listening if nothing is pending,
                    // otherwise wait for the next update.
                    IsReOrdering = ReOrderList.Count != 0;
                    if (!IsReOrdering)
                    {
                        CATSOrderUpdateExAdapter.UnRegisterWeakRefreshEvent(_OrderUpdateHandler);
                    }
                }
            }
        }

        /// <summary>
        /// Called by CATSOrderUpdateExAdapter refresh events while DoReorder's subscription is
        /// active.
        /// </summary>
        private void OrderUpdateHandler(object sender, EventArgs e)
        {
            DoReOrderOnUpdate();
        }

        public void CancelAndReorder(string reorderPriceType, IEnumerable<OrderUpdateViewModel> orders)
        {
            // A new request is ignored while an earlier cancel-and-reorder is still running.
            if (IsReOrdering)
            {
                return;
            }

            var aviableOrderList = orders;
            if (!aviableOrderList.Any())
            {
                return;
            }

            // Keeps orders that are not completed and whose trade side allows cancelling; ToList
            // fixes the set that the callback later matches against.
            aviableOrderList = aviableOrderList.Where(x =>
                !WHelper.OrderIsCompleted((OrderStatus)x.Status) && WHelper.OrderAllowCancelByTradeSide(x.TradeSide)).ToList();

            if (!aviableOrderList.Any())
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThereAreNoOrdersThatCanBeCancelledAndRePlaced"),
                    ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }

            if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureToCancelTheOrderAgain"),
                    ResourcesHelper.GetResource("Res_Remind"),
                    MessageBoxButton.YesNo, true)
                != MessageBoxResult.Yes)
            {
                return;
            }

            // Each remaining order becomes a cancel request carrying its account, account type and
            // order number.
            var cancelOrderList = aviableOrderList.Where(x => !WHelper.OrderIsCompleted((OrderStatus)x.Status)).Select(x =>
                new TradeCancelItem
                    { Acct = x.Acct, AcctType = x.AcctType, OrderNoToCancel = x.OrderNo });

            // Set before the asynchronous cancel so further requests are rejected during the round
            // trip.
            IsReOrdering = true;
            ReOrderPriceType = reorderPriceType;
            WHelper.AppendEventLog(LogLevel.Info, "ETF self service order cancellation: cancellation");
            CATSOrderUpdateExAdapter.CancelOrdersEx(cancelOrderList, (ret, msg, results) =>
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (ret)
                    {
                        if (results != null)
                        {
                            // An empty second item marks a failed cancel; the first item is the
                            // order number and the third the error text.
                            List<Tuple<string, string, string>> notOkResults = results.Where(x => x.Item2.IsEmpty()).ToList();
                            if (notOkResults != null && notOkResults.Count > 0)
                            {
                                // With a single result the error is shown directly; otherwise each
                                // failed order number is listed with its message.
                                if (results.Count() == 1)
                                {
                                    WPFMessageBox.Show(notOkResults[0].Item3,
                                        ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK,
                                        MessageBoxImage.Error, true);
                                }
                                else
                                {
                                    StringBuilder sb = new StringBuilder();
                                    sb.AppendLine(
                                        ResourcesHelper.GetResource("Res_ErrorsOccurredInTheFollowingCancellations", WordsType.Res_ErrorsOccurredInTheFollowingCancellations));
                                    sb.AppendLine();
                                    foreach (var item in notOkResults)
                                    {
                                        sb.AppendLine(string.Format(ResourcesHelper.GetResource("Res_OrderNumber_DingDanHao", WordsType.Res_OrderNumber_DingDanHao) + "{0}：{1}",
                                            item.Item1,
                                            item.Item3));
                                    }

                                    WPFMessageBox.Show(sb.ToString(), ResourcesHelper.GetResource("Res_Remind"),
                                        MessageBoxButton.OK, MessageBoxImage.Error, true);
                                }
                            }

                            List<Tuple<string, string, string>> successResults = results.Where(x => !x.Item2.IsEmpty()).ToList();
                            // Only orders whose cancel succeeded, matched by order number, are
                            // queued for resubmission.
                            List<OrderUpdateViewModel> reOrderList =
                                aviableOrderList.Where(x => successResults.FirstOrDefault(y => y.Item1 == x.OrderNo) !=
                                                            null).ToList();
                            if (reOrderList.Count > 0)
                            {
                                DoReorder(reOrderList);
                            }
                            else
                            {
                                // Nothing to resubmit, so the flow ends and the command becomes
                                // available again.
                                IsReOrdering = false;
                            }
                        }
                        else
                        {
                            IsReOrdering = false;
                        }
                    }
                    else
                    {
                        WPFMessageBox.Show(msg,
                            ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK,
                            MessageBoxImage.Error, true);

                        // The whole cancel call failed, so nothing is resubmitted and the user can
                        // retry.
                        IsReOrdering = false;
                    }
                });
            });
        }

        public ICommand CancelAndReOrderCommand
        {
            get
            {
                if (_CancelAndReOrderCommand == null)
                {
                    // CanExecute needs no reorder in progress and at least one selected row.
                    _CancelAndReOrderCommand = new RelayCommand(param =>
                    {
                        // The command parameter is the price type; a missing or non-string value
                        // shows a prompt and cancels nothing.
                        var priceType = param as string;
                        if (string.IsNullOrEmpty(priceType))
                        {
                            WPFMessageBox.Show(
                                ResourcesHelper.GetResource("Res_PleaseSelectThePriceTypeUnderCancellation"),
                                ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        CancelAndReorder(priceType, SelectionManager.GetSelectedItems<OrderUpdateViewModel>());
                    }, param => !IsReOrdering && SelectionManager.SelectedCount > 0);
                }

                return _CancelAndReOrderCommand;
            }
        }
    }
}
