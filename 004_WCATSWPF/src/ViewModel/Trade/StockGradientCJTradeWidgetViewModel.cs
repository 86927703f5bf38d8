/*
 * Widget view model whose Order is a GradientCJOrderViewModel created with the instance, offering
 * only the limit price type for SZ, SH, HKZ and BJ and returning null for any other market.
 */
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class StockGradientCJTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        private GradientCJOrderViewModel _v = new GradientCJOrderViewModel();
        public override OrderViewModel Order
        {
            get
            {
                return _v;
            }
        }

        public StockGradientCJTradeWidgetViewModel()
        {
            DisplayName = "Res_PricePercentageSplitting";
        }
        /// <summary>
        /// Decided by the Market property; the market argument is not read, and a new list is built
        /// each call.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> renewedPriceTypeList = null;

            if (Market == "SZ" || Market == "SH" || Market == "HKZ" || Market == "BJ")
            {
                renewedPriceTypeList = new List<string>
                {
                    "0"//限价
                };
            }

            return renewedPriceTypeList;
        }
    }
}
