/*
 * Adds MaxReplaceNum, defaulting to 10, to the futures parameter view model.
 */
namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
	public class FutureStockArbFutureParamViewModelEx : FutureStockArbFutureParamViewModel
	{
		public int MaxReplaceNum { get; set; } = 10;
	}
}
