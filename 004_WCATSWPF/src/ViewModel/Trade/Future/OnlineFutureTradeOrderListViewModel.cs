/*
 * Lists online orders for domestic futures only: an order shows if the base filter accepts it, its
 * account type is a futures type and WHelper does not class that type as overseas. The constructor
 * also marks the list as showing future orders.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Future
{
    public class OnlineFutureTradeOrderListViewModel : OnlineTradeOrderListViewModel
    {
        public OnlineFutureTradeOrderListViewModel( 
            System.Func<OrderUpdateViewModel, bool> filter = null)
            : base(filter)
        {
            IsShowingFutureOrders = true;
        }

        /// <summary>
        /// 此列表过滤
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return base.OrderViewFilter(order)
                && !WHelper.IsOverseaFutureAcct(order.AcctType) && CATSBizBase.IsFutureAcct(order.AcctType);
        }
    }
}
