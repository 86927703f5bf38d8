/*
 * Order list for one arbitrage instance. An order is shown only when the base filter accepts it
 * and its CorrId equals InstanceId exactly.
 */
using System;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    /// <summary>
    /// FL_ETF_Arb OrderList
    /// </summary>
    public class AutoArbGoldETFOrderListViewModel : EnhanceOrderUpdateCollectionViewModel
    {
        public string InstanceId { get; set; }=string.Empty;
        /// <summary>
        /// A null id matches only orders whose CorrId is also null.
        /// </summary>
        public AutoArbGoldETFOrderListViewModel(string insanceId,Func<OrderUpdateViewModel, bool> filter = null) : base(filter)
        {
            InstanceId = insanceId;
        }
        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return base.OrderViewFilter(order)
                && order.CorrId == this.InstanceId;
        }
    }
}
