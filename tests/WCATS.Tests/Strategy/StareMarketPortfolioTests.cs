using WCATSWPF.ViewModel.Strategy.PortfolioService;
using WCATSWPF.ViewModel.Strategy.StareMarket;

namespace WCATS.Tests.Strategy
{
    // Rules the stare-market buy and the portfolio service rest on, through the classes the
    // screens use. The check's message is looked up in the program's language: run with the
    // language tests.
    [Collection("ThemesLanguage")]
    public class StareMarketPortfolioTests
    {
        // Stare-market buy: the position-balance limit is checked only when it is ticked, and then
        // must lie in [2, 4].
        [Fact]
        public void PositionBalanceLimitIsCheckedOnlyWhenTickedAndOnlyInsideTwoToFour()
        {
            var config = new PositionBalanceControlConfig();
            config.Param.Value = 9;
            config.Check();

            config.Param.IsChecked = true;
            foreach (var ok in new[] { 2, 3.5, 4 })
            {
                config.Param.Value = ok;
                config.Check();
            }
            foreach (var bad in new[] { 1.9, 4.5, 0 })
            {
                config.Param.Value = bad;
                Assert.ThrowsAny<System.Exception>(() => config.Check());
            }
        }

        // Portfolio service: a component's full symbol is its code plus the exchange suffix of its
        // market code; connect codes and unknown codes are kept as they are.
        [Fact]
        public void PortfolioComponentMarketCodesGiveTheExchangeSuffix()
        {
            Assert.Equal("SH", EExchgeType.GetExchgeTypeText(EExchgeType.sh));
            Assert.Equal("SZ", EExchgeType.GetExchgeTypeText(EExchgeType.sz));
            Assert.Equal("BJ", EExchgeType.GetExchgeTypeText(EExchgeType.bj));
            Assert.Equal("G", EExchgeType.GetExchgeTypeText(EExchgeType.hgt));
            Assert.Null(EExchgeType.GetExchgeTypeText(null));
        }
    }
}
