/*
 * Strategy category view model for the futures market-making type; its constructor passes
 * StrategyType.FutureMarketMake to the base, then restores the saved layout visibility.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.FutureMarketMake
{
    public class FutureMarketMakeCategoryViewModel : DataGridStrategyCategoryViewModel
    {
        #region 构造

        public FutureMarketMakeCategoryViewModel()
            : base(StrategyType.FutureMarketMake)
        {
            //恢复布局可视化
            this.RecoverLayoutVisible();
        }

        #endregion
    }
}
