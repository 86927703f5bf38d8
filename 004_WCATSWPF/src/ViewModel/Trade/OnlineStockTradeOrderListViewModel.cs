/*
 * Online order list limited to stock and credit accounts: an order must pass the base online
 * filter and have an AcctType that CATSBizBase classifies as stock or credit.
 */
using CATSBizManager_CSharp;
using System;

namespace WCATSWPF.ViewModel.Trade
{
    public class OnlineStockTradeOrderListViewModel : OnlineTradeOrderListViewModel
    {
        public OnlineStockTradeOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null) : base(filter)
        {
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return base.OrderViewFilter(order) && (CATSBizBase.IsStockAcct(order.AcctType) || CATSBizBase.IsCreditAcct(order.AcctType));
        }
    }
}
