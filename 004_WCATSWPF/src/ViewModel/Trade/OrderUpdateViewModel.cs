/*
 * One order update is held as a bindable row with account, price, quantity, status and tag data,
 * plus static helpers that cancel orders and format prices. Setting Status raises PropertyChanged
 * and then StatusChangedEvent. The row's own handler asks WPF, on the UI thread, to re-query
 * commands, so CancelOrderCommand's enabled state follows the status. Both cancel helpers skip
 * completed orders and orders whose trade side cannot be cancelled, and ask for confirmation when
 * the setting requires it. They send requests through CATSOrderUpdateExAdapter and show any errors
 * on the UI thread once the adapter calls back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class OrderUpdateViewModel : BindableBase, ISelectableItem, IDisposable, IEquatable<OrderUpdateViewModel>
    {
        private bool _IsSelected;
        private int _Status;
        private string _Tag = String.Empty;
        private bool _IsCurrentEditable = true;
        public ICommand _CancelOrderCommand;
        private bool _disposed;

        public string Acct { get; set; }

        public string AcctType { get; set; }

        public string Symbol { get; set; }

        public string OrderNo { get; set; }

        public string TradeSide { get; set; }

        public double AvgPrice { get; set; }

        public double OrderPrice { get; set; }

        public int CancelQty { get; set; }

        public int FilledQty { get; set; }

        public double FilledAmount { get; set; }

        public int OrderQty { get; set; }

        public int OrderRemainQty { get; set; }

        public string CatsAcct { get; set; }

        public string OrderParam { get; set; }

        public string OrderType { get; set; }

        public DateTime OrderTime { get; set; }

        public DateTime LastTime { get; set; }

        public string Text { get; set; }

        public string CorrId { get; set; }

        public string CorrType { get; set; }

        public string PortfolioId { get; set; }

        public string OrderDate { get; set; }

        public string ExtAcct { get; set; }

        public string StockAcct { get; set; }

        /// <summary>
        /// PropertyChanged is raised only when the text differs, so a row refreshes when its tag is
        /// edited and not on identical writes.
        /// </summary>
        public string Tag
        {
            get
            {
                return this._Tag;
            }
            set
            {
                if (this._Tag != value)
                {
                    this._Tag = value;
                    this.OnPropertyChanged("Tag");
                }
            }
        }

        public string Payload { get; set; }

        public string ClOrderNo { get; set; }

        public string AcctName { get; set; }

        public int PricePrecision { get; set; }

        public double Multiplier { get; set; }

        public bool IsPriceForAmount { get; set; }

        public string Remark { get; set; }

        public string OperatorId { get; set; }

        #region UI
        public ArcProgressViewModel ArcProgressViewModel { get; set; }
        public bool IsSelected
        {
            get { return this._IsSelected; }
            set { this.UpdateProperty(ref this._IsSelected, value); }
        }
        public bool IsCurrentEditable
        {
            get { return this._IsCurrentEditable; }
            set { this.UpdateProperty(ref this._IsCurrentEditable, value); }
        }
        #endregion

        #region StatusChangedEvent
        /// <summary>
        /// Both notifications fire only when the value differs, so repeated updates with the same
        /// status trigger no command re-query.
        /// </summary>
        public int Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if (this._Status != value)
                {
                    this._Status = value;
                    this.OnPropertyChanged("Status");

                    this.StatusChangedEvent?.Invoke(this, new EventArgs());
                }
            }
        }

        public event EventHandler StatusChangedEvent;
        #endregion

        /// <summary>
        /// The command is created lazily and cached. It can execute only while the status is not
        /// completed and the trade side is not a vote. WPF re-checks this when
        /// InvalidateRequerySuggested fires after a status change.
        /// </summary>
        public ICommand CancelOrderCommand
        {
            get
            {
                if (this._CancelOrderCommand == null)
                {
                    this._CancelOrderCommand = new RelayCommand(param =>
                    {
                        CancelOrderUpdate(this);
                    }, param =>
                    {
                        return !((OrderStatus)Status).OrderIsCompleted() && !TradeSide.OrderIsVote();
                    });
                }

                return this._CancelOrderCommand;
            }
        }

        /// <summary>
        /// The row subscribes to its own status event, and Dispose removes that subscription.
        /// </summary>
        public OrderUpdateViewModel()
        {
            this.StatusChangedEvent += this.OrderUpdateViewModel_StatusChangedEvent;

            this.ArcProgressViewModel = new ArcProgressViewModel(8, 10);
        }

        /// <summary>
        /// This runs on whichever thread set Status, so the re-query is posted to the application
        /// dispatcher rather than called directly.
        /// </summary>
        private void OrderUpdateViewModel_StatusChangedEvent(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        public static void CancelOrderUpdate(OrderUpdateViewModel ou)
        {
            // A null or completed order returns with no message. Only the trade-side check tells
            // the user why nothing happened.
            if (ou == null || ((OrderStatus)ou.Status).OrderIsCompleted())
            {
                return;
            }

            if (!ou.TradeSide.OrderAllowCancelByTradeSide())
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThisOrderCanTBeCancelled"), ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }

            // Confirmation is asked only when the setting is on, and any answer other than Yes
            // stops the cancel.
            if (BasicSettingViewModel.ConfirmBeforeTradeCancel() && MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureToCancelTheOrder"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true, false) != MessageBoxResult.Yes)
            {
                return;
            }

            var trade = new TradeCancelItem
            {
                Acct = ou.Acct,
                AcctType = ou.AcctType,
                OrderNoToCancel = ou.OrderNo
            };
            // The request is a list of one item. All message boxes in the adapter's callback are
            // posted to the dispatcher rather than shown from the callback's thread.
            CATSOrderUpdateExAdapter.CancelOrdersEx(new List<TradeCancelItem>() { trade }, (ret, msg, results) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (ret)
                    {
                        if (results != null)
                        {
                            // When ret is true, individual results can still fail. An entry whose
                            // second item is empty counts as a failure: its third item is the
                            // message shown, and its first item is printed as the order number.
                            var fails = results.Where(x => x.Item2.IsEmpty()).ToList();
                            if (fails != null && fails.Count > 0)
                            {
                                // With exactly one result in total, its message is shown alone.
                                // Otherwise the failures are listed one per line under a heading.
                                if (results.Count() == 1)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(fails[0].Item3, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                                }
                                else
                                {
                                    var sb = new StringBuilder();
                                    sb.AppendLine(ResourcesHelper.GetResource("Res_ErrorsOccurredInTheFollowingCancellations", WordsType.Colon));
                                    foreach (var f in fails)
                                    {
                                        sb.AppendLine(String.Format(ResourcesHelper.GetResource("Res_OrderNumber_DingDanHao", WordsType.Space) + "{0}：{1}", f.Item1, f.Item3));
                                    }

                                    MessageBoxUtils.WPFMessageBox.Show(sb.ToString(), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                    }
                }));
            });
        }

        public static void CancelOrderUpdate(IEnumerable<OrderUpdateViewModel> orders)
        {
            // A null or empty sequence returns silently. allow is a deferred query, so Any and the
            // request builder below each read Status and TradeSide again. An order that completed
            // while the confirmation box was open is therefore left out of the request.
            if (orders == null || !orders.Any())
            {
                return;
            }

            var allow = orders.Where(x => !((OrderStatus)x.Status).OrderIsCompleted() && x.TradeSide.OrderAllowCancelByTradeSide());
            if (!allow.Any())
            {
                // When no order qualifies, the user is told and no request is sent.
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NoOutstandingOrdersCanBeCancelled"), ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }

            if (BasicSettingViewModel.ConfirmBeforeTradeCancel() && MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureToCancelTheOrder"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true, false) != MessageBoxResult.Yes)
            {
                return;
            }

            CATSOrderUpdateExAdapter.CancelOrdersEx(allow.Where(x => !((OrderStatus)x.Status).OrderIsCompleted()).Select(x => new TradeCancelItem
            {
                Acct = x.Acct,
                AcctType = x.AcctType,
                OrderNoToCancel = x.OrderNo
            }), (ret, msg, results) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (ret)
                    {
                        if (results != null)
                        {
                            var fails = results.Where(x => x.Item2.IsEmpty()).ToList();
                            if (fails != null && fails.Count > 0)
                            {
                                if (results.Count() == 1)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(fails[0].Item3, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                                }
                                else
                                {
                                    // Failures are reported the same way as in the single-order
                                    // version, with a blank line after the heading.
                                    var sb = new StringBuilder();
                                    sb.AppendLine(ResourcesHelper.GetResource("Res_ErrorsOccurredInTheFollowingCancellations", WordsType.Colon));
                                    sb.AppendLine();
                                    foreach (var f in fails)
                                    {
                                        sb.AppendLine(String.Format(ResourcesHelper.GetResource("Res_OrderNumber_DingDanHao", WordsType.Space) + "{0}：{1}", f.Item1, f.Item3));
                                    }

                                    MessageBoxUtils.WPFMessageBox.Show(sb.ToString(), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                    }
                }));
            });
        }

        /// <summary>
        /// A zero price prints as "--". Any other price is fixed-point with PricePrecision
        /// decimals, so 10.5 with precision 2 gives "10.50".
        /// </summary>
        public static string OrderPriceText(OrderUpdateViewModel orderUpdate)
        {
            if (orderUpdate == null)
                return String.Empty;

            if (orderUpdate.OrderPrice != 0)
            {
                return orderUpdate.OrderPrice.ToString("f" + orderUpdate.PricePrecision);
            }

            return "--";
        }

        public static string OrderPriceTextEx(OrderUpdateViewModel orderUpdate)
        {
            if (orderUpdate == null)
                return String.Empty;

            // Order types that need no price value show their localized type name; all others fall
            // back to OrderPriceText.
            if (!orderUpdate.OrderType.IsNeedPriceValue())
            {
                return ResourcesHelper.GetResource(orderUpdate.OrderType.OrderTypeToUIKey());
            }
            else
                return OrderPriceText(orderUpdate);
        }

        /// <summary>
        /// The average price gets two more decimals than PricePrecision, but at least four.
        /// Precision 2 gives Max(4, 4) = 4 decimals, so 10.123456 prints as "10.1235". Precision 3
        /// gives 5 decimals.
        /// </summary>
        public static string AvgPriceText(OrderUpdateViewModel orderUpdate)
        {
            if (orderUpdate == null)
                return String.Empty;
            if (orderUpdate.AvgPrice != 0)
            {
                return orderUpdate.AvgPrice.ToString("f" + Math.Max(orderUpdate.PricePrecision + 2, 4));
            }
            else
                return "--";
        }

        public bool Equals(OrderUpdateViewModel other)
        {
            return false;
        }

        /// <summary>
        /// Checks null, then the same reference, then the exact runtime type, before deferring to
        /// the typed Equals. Because that returns false, two distinct instances never compare equal
        /// even with the same OrderNo.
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

            return Equals((OrderUpdateViewModel)obj);
        }

        public static bool operator ==(OrderUpdateViewModel left, OrderUpdateViewModel right)
        {
            // Within this class, Equals(left, right) is the static object.Equals: true when both
            // are null, false when only one is, and otherwise left.Equals(right). Using it means
            // the operator never calls itself.
            return Equals(left, right);
        }

        public static bool operator !=(OrderUpdateViewModel left, OrderUpdateViewModel right)
        {
            return !Equals(left, right);
        }

        public override int GetHashCode()
        {
            // Hashes by OrderNo, or 0 when OrderNo is null.
            return OrderNo?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Repeated calls return at once. Dispose detaches the status handler, disposes the
        /// progress model, and suppresses finalization because the cleanup is already done.
        /// </summary>
        public void Dispose()
        {
            if (this._disposed)
                return;

            this.StatusChangedEvent -= this.OrderUpdateViewModel_StatusChangedEvent;
            this.ArcProgressViewModel?.Dispose();

            this._disposed = true;

            GC.SuppressFinalize(this);
        }

        ~OrderUpdateViewModel()
        {
            Dispose();
        }
    }
}
