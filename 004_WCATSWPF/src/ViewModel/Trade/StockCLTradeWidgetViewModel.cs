/*
 * Widget view model that binds the trade widget to a CLOrderViewModel and offers only the limit
 * price type for SZ, SH, HKZ and BJ, returning null for any other market.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class StockCLTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        private CLOrderViewModel _CLOrder;

        public override OrderViewModel Order
        {
            get
            {
                // The order is created on the first read of Order and reused on every read after
                // that.
                if (_CLOrder == null)
                {
                    _CLOrder = new CLOrderViewModel();
                }
                return _CLOrder;
            }
        }

        public StockCLTradeWidgetViewModel()
        {
            DisplayName = "Res_DismantlingQuantity";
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
