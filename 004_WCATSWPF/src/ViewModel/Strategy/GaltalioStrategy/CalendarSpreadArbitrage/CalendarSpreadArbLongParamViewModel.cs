/*
 * A calendar-spread leg parameter view model that reuses the future-stock arbitrage future
 * parameters. It replaces the values returned by GetZQPriceList and GetZQTradeSideList with fixed
 * lists.
 */
using System.Collections.Generic;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage
{
 public class CalendarSpreadArbLongParamViewModel : Strategy.FutureStockArb.FutureStockArbFutureParamViewModel
    {
     protected override List<string> GetZQPriceList()
        {
            return new List<string> { "20", "14", "9", "8" };
        }

     protected override IList<string> GetZQTradeSideList()
        {
            return new List<string> { "FA", "FC" };
        }

     public CalendarSpreadArbLongParamViewModel()
     { }
    }
}
