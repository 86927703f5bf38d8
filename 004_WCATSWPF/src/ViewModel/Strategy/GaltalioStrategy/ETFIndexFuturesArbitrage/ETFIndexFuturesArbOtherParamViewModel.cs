/*
 * Overrides the order-sequence choices of the inherited other-parameter view model with two fixed
 * codes, "0" and "1", returned as a new list on each call.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.ETFIndexFuturesArbitrage
{
   public class ETFIndexFuturesArbOtherParamViewModel : FutureStockArbZQOtherParamViewModel
    {
        protected override IEnumerable<string> GetOrderSequenceList()
        {
            return new List<string>() { "0", "1"};
        }
    }
}
