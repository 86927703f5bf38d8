/*
 * Binds the data-grid strategy category base to StrategyType.AccountPortfolioBuy and adds no
 * members of its own.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy
{
    public class APBCategoryViewModel : DataGridStrategyCategoryViewModel
    {
        public APBCategoryViewModel() : base(StrategyType.AccountPortfolioBuy)
        {
        }
    }
}
