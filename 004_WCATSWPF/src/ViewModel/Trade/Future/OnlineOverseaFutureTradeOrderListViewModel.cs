/*
 * Works as the overseas counterpart of the futures order list: an order shows only if the base
 * filter accepts it and its account type is a futures type that WHelper classes as overseas.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Future
{
    public class OnlineOverseaFutureTradeOrderListViewModel : OnlineTradeOrderListViewModel
    {
        public OnlineOverseaFutureTradeOrderListViewModel(
            System.Func<OrderUpdateViewModel, bool> filter = null)
            : base(filter)
        {
        }

        /// <summary>
        /// 此列表过滤
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return base.OrderViewFilter(order)
                && WHelper.IsOverseaFutureAcct(order.AcctType) && CATSBizBase.IsFutureAcct(order.AcctType);
        }
    }
}
