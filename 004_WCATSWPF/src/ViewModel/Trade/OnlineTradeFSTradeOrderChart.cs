/*
 * Trade order chart whose order collection holds only online orders for the chart's own symbol,
 * matched against Parameter.Stock.CodeWidthMarket.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Trade
{
    public class OnlineTradeFSTradeOrderChart : FSTradeOrderChart
    {

        public OnlineTradeFSTradeOrderChart(FSParameter parameter) : base(parameter)
        {
        }

        public bool OrderFilter(OrderUpdateViewModel order)
        {
            return order.Symbol == Parameter.Stock.CodeWidthMarket && WHelper.IsOnlineOrder(order.CorrType);
        }

        /// <summary>
        /// Passes OrderFilter as the filter, so the collection applies both the symbol test and the
        /// online test.
        /// </summary>
        protected override OrderUpdateCollectionViewModel CreateOrderCollection()
        {
            return new OrderUpdateCollectionViewModel(OrderFilter);
        }
    }
}
