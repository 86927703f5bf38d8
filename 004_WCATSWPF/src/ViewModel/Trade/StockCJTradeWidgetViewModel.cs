/*
 * Widget view model that binds the trade widget to a CJOrderViewModel and offers only the limit
 * price type for SZ, SH, HKZ and BJ, returning null for any other market.
 */
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class StockCJTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        /// <summary>
        /// Created with the instance, so Order returns the same object every time.
        /// </summary>
        private CJOrderViewModel _CJOrder = new CJOrderViewModel();
        public override OrderViewModel Order
        {
            get
            {
                return _CJOrder;
            }
        }

        public StockCJTradeWidgetViewModel()
        {
            DisplayName = "Res_PriceSplitting";
        }
        /// <summary>
        /// Decided by the Market property; the market argument is not read.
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
