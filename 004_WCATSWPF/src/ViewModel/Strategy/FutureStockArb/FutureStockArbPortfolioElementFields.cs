/*
 * Field positions of a portfolio element: Symbol 0, Weight 1, TargetQty 2.
 */
namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public enum FutureStockArbPortfolioElementFields
    {
        Symbol = 0,
        Weight = 1,
        TargetQty = 2,
    }
}
