/*
 * Turns a caller-supplied predicate into the adapter's Filter override, so order filters can be
 * written as lambdas.
 */
using System;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Mine
{
    public class TradeOrderFilter : CATSOrderUpdateFilterAdapter 
    {
        #region public method

        public Predicate<OrderUpdateViewModel> FilterDelegate { get; set; }
        public TradeOrderFilter(Predicate<OrderUpdateViewModel> filter)
        {
            FilterDelegate = filter;
        }

        public override bool Filter(OrderUpdateViewModel order)
        {
            // The delegate is called directly, so a null FilterDelegate makes Filter throw.
            return FilterDelegate(order);
        }

        #endregion
    }
}
