/*
 * Resting order price level for arbitrage portfolios: MID at 0, then NT1 to NT5, each valued by
 * its number.
 */
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    /// <summary>
    /// 挂单价位
    /// </summary>
    public enum ArbBeforeHandOrderPriceLevel
    {
        MID = 0,
        NT1 = 1,
        NT2 = 2,
        NT3 = 3,
        NT4 = 4,
        NT5 = 5,
    }
}
