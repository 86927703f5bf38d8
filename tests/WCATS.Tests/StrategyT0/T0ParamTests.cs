using System.Globalization;
using WCATSWPF.ViewModel.Strategy.GYBB;
using WCATSWPF.ViewModel.Strategy.QUADAVIK;
using WCATSWPF.ViewModel.Strategy.TTrade;

namespace WCATS.Tests.StrategyT0
{
    // The T0 parameter rules the add screens rest on (GYT0 and T+0 share GYT0Param; GYBB's
    // buy-back grid is previewed before the instance starts). The preview's words are looked up
    // in the program's language (process-wide): run with the language tests.
    [Collection("ThemesLanguage")]
    public class T0ParamTests
    {
        // With the second buy side on, the two buy sides stay "A" and "1" in either order, and the
        // interest-rate fields show while either active side is "A".
        [Fact]
        public void SecondBuySideStaysTheOtherCodeAndInterestShowsForA()
        {
            var p = new TTradeParam();
            Assert.Equal("1", p.BuyTradeSide);
            Assert.False(p.IsShowInterestRate);

            p.IsCheckedBuyTradeSide2 = true;
            Assert.Equal("A", p.BuyTradeSide2);
            Assert.True(p.IsShowInterestRate);

            p.BuyTradeSide = "A";
            Assert.Equal("1", p.BuyTradeSide2);
            p.BuyTradeSide2 = "A";
            Assert.Equal("1", p.BuyTradeSide);
            Assert.True(p.IsShowInterestRate);

            // Turned off, the second side keeps its code and no longer counts.
            p.IsCheckedBuyTradeSide2 = false;
            Assert.Equal("A", p.BuyTradeSide2);
            Assert.False(p.IsShowInterestRate);
            p.BuyTradeSide = "A";
            Assert.Equal("A", p.BuyTradeSide2);
            Assert.True(p.IsShowInterestRate);
        }

        // Equal grid: prices step down from the stop price to the full-speed price by
        // (high - low) / count, shown with the tick's decimals; the quantity is split over
        // count + 1 orders.
        [Fact]
        public void EqualGridPreviewStepsThePricesAndSplitsTheQuantity() => InEnglish(() =>
        {
            var p = new GYBBParam { Style = GYBBParam._Equal, GridHigh = 11, GridLow = 10, GridNum = 4, BuyBackQty = 5000, CurrentSymbolTickSize = 0.01 };
            var vm = new GYBBPreViewViewModel(p);
            var prices = Prices(vm.GridContend);
            Assert.Equal(new[] { "11.00", "10.75", "10.50", "10.25", "10.00" }, prices);
            Assert.Contains("1000", vm.AttachContend);
        });

        // Unequal grid: the inner price nodes and the per-order quantities are typed as text,
        // full-width digits and commas included; the nodes are shown in price order.
        [Fact]
        public void UnequalGridPreviewReadsFullWidthNodesAndQuantities() => InEnglish(() =>
        {
            var p = new GYBBParam { Style = GYBBParam._Unequal, GridHigh = 11, GridLow = 10, GridNum = 3, CurrentSymbolTickSize = 0.001 };
            p.OtherPriceNode = "１０．２，10.8";
            p.AlgoQty = "１００，200,300,400,";
            Assert.Equal("10.2,10.8", p.OtherPriceNode);

            var vm = new GYBBPreViewViewModel(p);
            Assert.Equal(new[] { "11.000", "10.800", "10.200", "10.000" }, Prices(vm.GridContend));
            Assert.Equal("100,200,300,400", p.AlgoQty);
            Assert.Contains("400", vm.AttachContend);
        });

        private static void InEnglish(System.Action test)
        {
            var cultures = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture);
            LocalizationHelper.Singleton.Lang = LocalizationHelper.En;
            try { test(); }
            finally { (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture) = cultures; }
        }

        private static string[] Prices(string grid) => grid.Split("\r\n")
            .Where(l => l.Contains("-----"))
            .Select(l => l.Substring(0, l.IndexOf('-')))
            .ToArray();
    }
}
