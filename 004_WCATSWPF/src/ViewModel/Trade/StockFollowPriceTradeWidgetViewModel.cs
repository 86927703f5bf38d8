/*
 * Widget view model that binds the trade widget to a FollowPriceOrderViewModel and offers the
 * price type codes PL, AL, LP and SP for SZ, SH, HKZ and BJ, returning null for any other market.
 */
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class StockFollowPriceTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        private FollowPriceOrderViewModel _FollowPriceOrder = new FollowPriceOrderViewModel();
        public override OrderViewModel Order
        {
            get
            {
                return _FollowPriceOrder;
            }
        }

        public StockFollowPriceTradeWidgetViewModel()
        {
            DisplayName = "Res_FollowUp";
        }

        /// <summary>
        /// Decided by the Market property; the market argument is not read, and each call returns a
        /// new list.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            if (Market == "SZ" || Market == "SH" || Market == "HKZ" || Market == "BJ")
            {
                return new List<string>
                {
                    "PL",
                    "AL",
                    "LP",
                    "SP",
                };
            }
            return null;
        }
    }
}
