/*
 * A stock trade widget for one algorithm. It replaces the base Order with a ZjAlgoOrderViewModel
 * set up from the algorithm key, which also becomes the display name. It also narrows the price
 * types to a single choice.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Trade
{
    public class StockZjAlgoTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        public override OrderViewModel Order
        {
            get { return _AlgoOrder; }
        }
        private ZjAlgoOrderViewModel _AlgoOrder = new ZjAlgoOrderViewModel();

        public StockZjAlgoTradeWidgetViewModel(string algokey) : base()
        {
            DisplayName = algokey;

            _AlgoOrder.SetAlgoTypeParam(algokey);
        }

        /// <summary>
        /// The choice is made on the widget's Market value. SZ, SH and HKZ each get the one-item
        /// list "0", and any other market gets null.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> pricetypelist = null;
            if (Market == "SZ")
            {
                pricetypelist = new List<string> { "0" };
            }
            else if (Market == "SH")
            {
                pricetypelist = new List<string> { "0" };
            }
            else if (Market == "HKZ")
            {
                pricetypelist = new List<string> { "0" };
            }
            else
            {
                pricetypelist = null;
            }

            return pricetypelist;
        }
    }
}
