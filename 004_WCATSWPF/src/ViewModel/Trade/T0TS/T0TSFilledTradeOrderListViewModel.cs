/*
 * Order list that keeps only orders whose status counts as completed, the complement of the
 * cancelable list. The extra filter is optional and is passed through to the base.
 */
using System;
using System.Windows.Threading;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    class T0TSFilledTradeOrderListViewModel : T0TSTradeOrderListViewModel
    {
        public T0TSFilledTradeOrderListViewModel(Dispatcher dispatcher,  Func<OrderUpdateViewModel, bool> filter = null)
            : base(dispatcher, filter)
        {
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return ((OrderStatus)order.Status).OrderIsCompleted();
        }
    }
}
