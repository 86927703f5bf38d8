/*
 * Supplies the order-sequence choices for the basket arbitrage's other parameters, the codes "0"
 * and "1"; the add view model defaults to the first when no value was saved.
 */
using System.Collections.Generic;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.BasketFutturesIndexArb
{
    public class BasketFuturesIndexArbOtherParamViewModel : FutureStockArbZQOtherParamViewModel
    {
        protected override IEnumerable<string> GetOrderSequenceList()
        {
            return new List<string>() 
            { 
                "0",
                "1"
            };
        }
    }
}
