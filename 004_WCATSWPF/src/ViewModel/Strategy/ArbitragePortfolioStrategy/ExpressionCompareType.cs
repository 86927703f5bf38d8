/*
 * Comparison operators for arbitrage expressions, explicitly numbered 0 to 3.
 */
namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    public enum ExpressionCompareType
    {
        GT = 0,
        GE = 1,
        LS = 2,
        LE = 3
    }
}
