/*
 * Order list that keeps only orders whose status is not completed, taking all other list logic
 * from T0TSTradeOrderListViewModel. It refreshes command state when the selected count changes and
 * resets the selection filter once construction is done.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    class T0TSCancelableTradeOrderListViewModel : T0TSTradeOrderListViewModel
    {
        public T0TSCancelableTradeOrderListViewModel(Dispatcher dispatcher, Func<OrderUpdateViewModel, bool> filter)
            : base(dispatcher, filter)
        {
            // The filter reset below is queued on the application dispatcher, so it runs after
            // this constructor and the base setup have finished.
            base.SelectionManager.PropertyChanged += SelectionManager_PropertyChanged;

            //重新设置过滤条件
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                //idx = 0表示清除过滤条件
                base.SelectionManager.EditCommand.Execute("0");
            });
        }

        private void SelectionManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedCount")
            {
                // InvalidateRequerySuggested makes WPF re-query CanExecute, so commands that
                // depend on the selection enable or disable.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                });
            }
        }

        /// <summary>
        /// Complement of the filled list: an order stays here until its status counts as completed.
        /// </summary>
        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return ((OrderStatus)order.Status).OrderIsCompleted() == false;
        }
    }
}
