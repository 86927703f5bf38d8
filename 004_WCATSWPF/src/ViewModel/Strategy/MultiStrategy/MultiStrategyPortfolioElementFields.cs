/*
 * Field positions for a multi-strategy portfolio element, from Account at 0 to SellPrice at 5.
 */
namespace WCATSWPF.ViewModel.Strategy.MultiStrategy
{
	public enum MultiStrategyPortfolioElementFields
	{
		Account = 0,
		Symbol,
		TradeSide,
		TargetQty,
        BuyPrice,
        SellPrice
	}
}
