/*
 * Limits the inherited online order list to orders on EQD or SWAP accounts and shows future orders
 * from the start.
 */
using System;
using System.Linq.Expressions;
using System.Reactive.Linq;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Const;
using PaaSLib;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.OTC
{
    public class OnlineOTCTradeOrderListViewModel : OnlineTradeOrderListViewModel
    {
        public OnlineOTCTradeOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null)
            : base(filter)
        {
            this.IsShowingFutureOrders = true;
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            // A manual batch order is kept even when the base filter rejects it, but only if it is
            // on an EQD or SWAP account.
            return (base.OrderViewFilter(order) || order.CorrType == "CORRTYPE_MANUALBATCH_ORDER")
            && (CATSBizBase.IsEQDAcct(order.AcctType) || CATSBizBase.IsSWAPAcct(order.AcctType));
        }
    }
}
