/*
 * Grid category view model for the ETFAndFuturesHedge strategy type: the constructor passes that
 * type to the base class and calls RecoverLayoutVisible, and instance filtering is handed
 * unchanged to UIInstanceFilter.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    public class ETFAndFuturesHedgeViewModel : DataGridStrategyCategoryViewModel
    {
        #region public

        public ETFAndFuturesHedgeViewModel() : base(StrategyType.ETFAndFuturesHedge)
        {
            this.RecoverLayoutVisible();
        }
        #endregion

        #region protect

        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            return UIInstanceFilter(instance);
        }

        #endregion

    }
}
