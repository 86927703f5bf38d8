using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy;

namespace WCATS.Tests.Strategy
{
    // Comprehensive (buy-low-sell-high) strategy: the rules its buy and sell sessions apply to each
    // quote before they order (ComprehensiveSetting.CanBuy/CanSell and the deviations of the frame).
    public class ComprehensiveStrategyTests
    {
        // The day's change limits are percents: no buying above +2 %, no selling below -4 % (the
        // limits themselves still trade). The buy trigger reads how far the average stands above
        // the price, the sell trigger how far the price stands above the average.
        [Fact]
        public void BuyAndSellStopAtTheDayChangeLimitsAndTriggersReadTheDeviations()
        {
            var setting = new ComprehensiveSetting();
            Assert.True(setting.CanBuy(0.02, out var msg));
            Assert.Null(msg);
            Assert.False(setting.CanBuy(0.0201, out msg));
            Assert.NotNull(msg);
            Assert.True(setting.CanSell(-0.04, null, null));
            Assert.False(setting.CanSell(-0.0401, null, null));
            setting.IncreaseNotBuy = 5;
            Assert.True(setting.CanBuy(0.05, out _));

            var frame = new MDataFrame("600000.SH") { Price = 10, Average = 10.5 };
            Assert.Equal(0.05, frame.AveragePriceDeviation, 10);
            Assert.Equal(-0.5 / 10.5, frame.PriceAverageDeviation, 10);
        }
    }
}
