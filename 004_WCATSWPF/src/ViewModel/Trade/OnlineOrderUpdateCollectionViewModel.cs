/*
 * Order collection that keeps only online orders, decided from each order's CorrType by
 * WHelper.IsOnlineOrder; the optional filter is passed on to the base.
 */
using System;
using WCATSWPF.Helper;
namespace WCATSWPF.ViewModel.Trade
{
    public class OnlineOrderUpdateCollectionViewModel : OrderUpdateCollectionViewModel
    {
        public OnlineOrderUpdateCollectionViewModel(Func<OrderUpdateViewModel, bool> filter = null) : base(filter)
        {
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return WHelper.IsOnlineOrder(order.CorrType);
        }
    }
}
