/*
 * Strategy category list for GYBB, set up entirely by the DataGridStrategyCategoryViewModel base.
 */
namespace WCATSWPF.ViewModel.Strategy.GYBB;
public class GYBBCategoryViewModel : DataGridStrategyCategoryViewModel
{
    #region 构造函数
    public GYBBCategoryViewModel()
        : base(StrategyType.GYBB)
    {
    }
    #endregion
}
