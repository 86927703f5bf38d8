/*
 * Category view model that shows ratio-of-futures-points strategy instances in a data grid,
 * calling RecoverLayoutVisible on construction and filtering instances through the base
 * UIInstanceFilter.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    public class RatioOfFuturesPointsCategoryViewModel : DataGridStrategyCategoryViewModel
    {
        public RatioOfFuturesPointsCategoryViewModel():base(WCATSWPF.ViewModel.StrategyType.RatioOfFuturesPoints)
        {
            this.RecoverLayoutVisible();
        }

        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            return UIInstanceFilter(instance);
        }
    }
}
