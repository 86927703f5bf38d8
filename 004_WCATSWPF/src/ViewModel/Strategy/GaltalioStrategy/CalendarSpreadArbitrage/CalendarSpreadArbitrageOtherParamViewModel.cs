/*
 * Other calendar-spread parameters, reusing the future-stock arbitrage version. The only change is
 * that the order sequence choices are limited to "1" and "2".
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage
{
    public class CalendarSpreadArbitrageOtherParamViewModel : Strategy.FutureStockArb.FutureStockArbZQOtherParamViewModel
    {
        protected override IEnumerable<string> GetOrderSequenceList()
        {
            return new List<string> { "1", "2" };
        }

        public CalendarSpreadArbitrageOtherParamViewModel()
        { }
    }
}
