/*
 * Two SPViewModel subclasses fix the strategy type: SPMC to Sell_ScanOrder, SPMR to Buy_ScanOrder.
 */
namespace WCATSWPF.ViewModel.Strategy
{
    public class SPMCViewModel : SPViewModel
    {
        public SPMCViewModel():base(StrategyType.Sell_ScanOrder) { }
    }

    public class SPMRViewModel : SPViewModel
    {
        public SPMRViewModel() : base(StrategyType.Buy_ScanOrder) {}
    }
}
