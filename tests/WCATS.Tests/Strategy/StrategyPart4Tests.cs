using System.Collections.Generic;
using System.Reflection;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.GPDX;
using WCATSWPF.ViewModel.Strategy.MultiStrategy;
using WCATSWPF.ViewModel.Strategy.PortfolioService;
using WCATSWPF.ViewModel.Strategy.StareMarket;
using WCATSWPF.ViewModel.Strategy.ZTBGM;

namespace WCATS.Tests.Strategy
{
    // Rules the stare-market buy, the portfolio service and ZTBGM rest on, through the classes the
    // screens use. The check's message is looked up in the program's language: run with the
    // language tests.
    [Collection("ThemesLanguage")]
    public class StrategyPart4Tests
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

        // Stare-market sell: an enabled quantity of one lot or less (an odd-lot remainder) is sold
        // whole; above one lot the ratio's share is rounded down to whole lots.
        [Fact]
        public void StareMarketSellQuantitySellsAnOddLotWhole()
        {
            var md = CATSBizManager.GetInstance().GetCatsMDManager();
            var field = (string name) => typeof(CCatsMDManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(md);
            lock (field("_CommodityMutex"))
                ((Dictionary<string, Commodity>)field("_CommodityMap"))["688990.SH"] = new Commodity { m_strCommodityCode = "688990.SH", m_dblLotSize = 100 };
            Assert.Equal(80, SellViewModel.GetQty(80, 0.5, "688990.SH"));
            Assert.Equal(200, SellViewModel.GetQty(550, 0.5, "688990.SH"));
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

        // ZTBGM common parameters: the percent fields of the setting window and the ratios the
        // instances use follow each other both ways, and an unset (NaN) ratio ends the exchange.
        [Fact]
        public void ZtbgmPercentFieldsAndRatiosFollowEachOther()
        {
            var p = new ZTBGMParamEx();
            p.HundredNotifyRatio = 80;
            Assert.Equal(0.8, p.NotifyRatio, 10);
            p.CancelRatio = 0.5;
            Assert.Equal(50, p.HundredCancelRatio, 10);
            p.NotifyRatio = double.NaN;
            Assert.True(double.IsNaN(p.HundredNotifyRatio));
            p.HundredNotifyRatio = 20;
            Assert.Equal(0.2, p.NotifyRatio, 10);
        }

        // GPDX parameters: a copy from a fresh set carries the unset (NaN) trend-reverse ratio,
        // which must end the exchange with its percent field; set values still follow both ways.
        [Fact]
        public void GpdxUnsetTrendReverseRatioCopiesAndPercentFieldsFollowEachOther()
        {
            var p = new GPDXParam();
            new GPDXParam().CopyTo(p);
            Assert.True(double.IsNaN(p.TrendReverseThreshold));
            Assert.True(double.IsNaN(p.HundredTrendReverseThreshold));
            p.HundredTrendReverseThreshold = 2;
            Assert.Equal(0.02, p.TrendReverseThreshold, 10);
            p.TrendReverseThreshold = double.NaN;
            Assert.True(double.IsNaN(p.HundredTrendReverseThreshold));
        }

        // Multi-strategy basket: a row's trade side must be one of the known sides; other text
        // is the wrong-direction error. (The row's constructor builds WPF prices: left unbuilt.)
        [Fact]
        public void MultiStrategyRowWithAnUnknownTradeSideIsAWrongDirection()
        {
            var row = (PortfolioExtendComponetViewModel)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(PortfolioExtendComponetViewModel));
            row.TradeSide = "FA";
            Assert.True(MultiStrategyPortfolioElementValidator.IsFieldValide(MultiStrategyPortfolioElementFields.TradeSide, row));
            row.TradeSide = "buy";
            Assert.False(MultiStrategyPortfolioElementValidator.IsFieldValide(MultiStrategyPortfolioElementFields.TradeSide, row));
            Assert.Equal("Res_WrongDirection", MultiStrategyPortfolioElementValidator.GetErrorDescription(MultiStrategyPortfolioElementFields.TradeSide, row));
        }

        // A strategy notification line is "timestamp,level,message"; the message may hold commas.
        [Fact]
        public void NotificationMessageKeepsItsCommas()
        {
            var n = new StrategyNotification("_NOTI_1");
            n.ParseParam("20230621 084418402,2,order 1, 2 and 3 rejected");
            Assert.Equal(new System.DateTime(2023, 6, 21, 8, 44, 18, 402), n.Time);
            Assert.Equal("2", n.Level);
            Assert.Equal("order 1, 2 and 3 rejected", n.Message);
        }
    }
}
