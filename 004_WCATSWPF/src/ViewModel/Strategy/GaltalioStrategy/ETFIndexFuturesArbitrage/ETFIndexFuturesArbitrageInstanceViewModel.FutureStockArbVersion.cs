/*
 * Adds this strategy's opening-parameter objects to FutureStockArbInstanceViewModel: the current
 * other parameters and the view model used to change them. Their private setters mean only this
 * class assigns them.
 */
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.ETFIndexFuturesArbitrage
{
    public class ETFIndexFuturesArbitrageInstanceViewModel : FutureStockArbInstanceViewModel
    {
        #region 开仓参数修改

        public ETFIndexFuturesArbOtherParamViewModel OtherParam
        {
            get;
            private set; 
        }

        public ETFIndexFuturesArbitrageOtherParamChangeViewModel OtherParamChange
        {
            get;
            private set;
        }

        #endregion
    }
}
