/*
 * Online order list restricted to EQD accounts that shows future orders and also admits manual
 * batch orders the base filter would reject.
 */
using System;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Trade.EQD
{
    public class OnlineEQDTradeOrderListViewModel:OnlineTradeOrderListViewModel
    {
        public OnlineEQDTradeOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null):base(filter)
        {
            IsShowingFutureOrders = true;
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return (base.OrderViewFilter(order) || order.CorrType == "CORRTYPE_MANUALBATCH_ORDER") && CATSBizBase.IsEQDAcct(order.AcctType);
        }
    }    
}
