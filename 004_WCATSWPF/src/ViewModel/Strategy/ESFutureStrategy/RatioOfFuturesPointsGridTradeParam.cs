using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    /// <summary>
    /// Trade step of the ratio-of-futures-points grid dialogs: the buy leg and the sell leg, each
    /// copied into the instance's BuyTradeParam/SellTradeParam.
    /// </summary>
    public class RatioOfFuturesPointsGridTradeParam : BindableBase
    {
        public RatioOfFuturesPointsTradeParamViewModel BuyTradeParam { get; } = new RatioOfFuturesPointsTradeParamViewModel(true);

        public RatioOfFuturesPointsTradeParamViewModel SellTradeParam { get; } = new RatioOfFuturesPointsTradeParamViewModel(false);
    }
}
