/*
 * Supplies, through overrides of FutureStockArbFutureParamViewModel, the fixed price-type codes
 * and trade-side codes this leg offers. Each call builds a new list, so a caller may change what
 * it gets without affecting later calls.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage
{
    public class CalendarSpreadArbEmptyParamViewModel : FutureStockArbFutureParamViewModel
    {
        protected override List<String> GetZQPriceList()
        {
            return new List<string>() { "20", "14", "9", "8" };
        }

        protected override IList<string> GetZQTradeSideList()
        {
            return new List<string>() { "FB", "FD" };
        }
    }
}
