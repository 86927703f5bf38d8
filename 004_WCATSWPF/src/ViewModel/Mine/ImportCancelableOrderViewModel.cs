/*
 * Shows only the not-yet-completed orders whose numbers appear in the cancel list passed in. The
 * constructor copies that list, builds the order collection with FilterEx as its filter, then
 * queues a call to the selection manager's edit command with "0" on the current dispatcher.
 * Whenever the selected count changes, WPF is asked to requery command availability.
 */
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Mine;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Mine
{
    public class ImportCancelableOrderViewModel : CloseableViewModel
    {
        /// <summary>
        /// Holds its own copy of the caller's list; a null or empty argument leaves it empty, so
        /// FilterEx rejects every order.
        /// </summary>
        private List<BatchCancelByOrderNosField> _CancelOrders = new List<BatchCancelByOrderNosField>();
        private OrderUpdateCollectionViewModel _CancelableTradeOrderList;

        public OrderUpdateCollectionViewModel CancelableTradeOrderList
        {
            get { return _CancelableTradeOrderList; }
            set
            {
                if (_CancelableTradeOrderList != value)
                {
                    _CancelableTradeOrderList = value;
                    OnPropertyChanged(nameof(CancelableTradeOrderList));
                }
            }
        }

        private TradeOrderFilter CATSFilter
        {
            get; set;
        }

        public ImportCancelableOrderViewModel(List<BatchCancelByOrderNosField> cancelOrders)
        {
            if (cancelOrders != null && cancelOrders.Count > 0)
            {
                _CancelOrders.AddRange(cancelOrders);
            }

            CancelableTradeOrderList = new OrderUpdateCollectionViewModel(FilterEx);

            CancelableTradeOrderList.SelectionManager.PropertyChanged += SelectionManager_PropertyChanged;

            // Queued through BeginInvoke, so the command runs after construction has finished
            // rather than inside the constructor.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                CancelableTradeOrderList.SelectionManager.EditCommand.Execute("0");
            }));
        }

        private void SelectionManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CancelableTradeOrderList.SelectionManager.SelectedCount))
            {
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                {
                    // Makes WPF re-evaluate CanExecute, so commands that depend on how many orders
                    // are selected update their enabled state.
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }));
            }
        }

        private bool FilterEx(OrderUpdateViewModel order)
        {
            // A listed number containing "_" must equal the whole order number; any other is
            // compared with the third part, so listed "123" matches order "A_B_123".
            return !WHelper.OrderIsCompleted(order.Status) &&
                _CancelOrders.Exists(x => IsCompleteOrderNo(x.orderNo) ? x.orderNo == order.OrderNo : x.orderNo == GetOrderNoByCatsFormat(order.OrderNo));
        }

        private string GetOrderNoByCatsFormat(string orderNo)
        {
            if (orderNo != null)
            {
                string[] splits = orderNo.Split('_');
                // Only numbers that split into exactly three parts give a value to compare.
                if (splits != null && splits.Count() == 3)
                {
                    return splits[2];
                }
            }
            return string.Empty;
        }

        private bool IsCompleteOrderNo(string orderNo)
        {
            return orderNo != null && orderNo.Contains("_");
        }
    }
}
