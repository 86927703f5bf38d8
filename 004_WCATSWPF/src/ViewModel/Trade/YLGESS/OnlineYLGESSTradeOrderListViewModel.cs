/*
 * An online order list restricted to YLGESS accounts, which also admits manual batch orders.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;

namespace WCATSWPF.ViewModel.Trade.YLGESS
{
    /// <summary>
    /// 金银现货网上交易，挂单与执行列表
    /// </summary>
    public class OnlineYLGESSTradeOrderListViewModel : OnlineTradeOrderListViewModel
    {
        public OnlineYLGESSTradeOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null) : base(filter)
        {
            // The future-orders display is switched on after the base constructor has taken the
            // given filter.
            IsShowingFutureOrders = true;
        }

        /// <summary>
        /// 判断挂单列表的订单，是否能在当前挂单列表中显示
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            // An order passes if the base filter accepts it or its CorrType is
            // CORRTYPE_MANUALBATCH_ORDER, and in either case its account type must be YLGESS.
            return (base.OrderViewFilter(order) || order.CorrType == "CORRTYPE_MANUALBATCH_ORDER") && CATSBizBase.IsYLGESSAcct(order.AcctType);
        }
    }
}
