/*
 * Category view model that shows ratio-of-futures-points grid strategy instances in a data grid,
 * calling RecoverLayoutVisible on construction and filtering instances through the base
 * UIInstanceFilter.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    public class RatioOfFuturesPointsGridCategoryViewModel : DataGridStrategyCategoryViewModel
    {
        public RatioOfFuturesPointsGridCategoryViewModel():base(WCATSWPF.ViewModel.StrategyType.RatioOfFuturesPointsGrid)
        {
            this.RecoverLayoutVisible();
        }

        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            return UIInstanceFilter(instance);
        }
    }
}
