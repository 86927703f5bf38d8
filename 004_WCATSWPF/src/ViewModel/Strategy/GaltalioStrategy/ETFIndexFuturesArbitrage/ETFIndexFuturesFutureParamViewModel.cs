/*
 * Supplies the futures leg of the ETF/index-futures arbitrage with its own fixed price-type and
 * trade-side codes through overrides of FutureStockArbFutureParamViewModel. Each override returns
 * a new list on every call.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.ETFIndexFuturesArbitrage
{
    public class ETFIndexFuturesFutureParamViewModel : FutureStockArbFutureParamViewModel
    {
        protected override List<String> GetZQPriceList()
        {
            return new List<string>() { "14", "9", "8"};
        }

        protected override IList<string> GetZQTradeSideList()
        {
            return new List<string>() { "FB", "FC" };
        }
    }
}
