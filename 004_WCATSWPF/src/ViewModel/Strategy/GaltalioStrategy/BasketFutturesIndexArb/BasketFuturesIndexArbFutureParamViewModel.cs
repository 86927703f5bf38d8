/*
 * Restricts the base future parameter editor to three price type codes and the two trade sides FB
 * and FC. The add view model's basis display handles exactly these two sides and shows NaN for
 * anything else.
 */
using System.Collections.Generic;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.BasketFutturesIndexArb
{
    public class BasketFuturesIndexArbFutureParamViewModel : FutureStockArbFutureParamViewModel
    {
        protected override List<string> GetZQPriceList()
        {
            return new List<string>() { 
                    "14",
                    "9",
                    "8"
            };
        }

        protected override IList<string> GetZQTradeSideList()
        {
            return new List<string>() { 
                    "FB",
                    "FC"
            };
        }
    }
}
