using WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy;
using WCATSWPF.ViewModel.Strategy.ETF;
using WCATSWPF.ViewModel.Strategy.ESFutureStrategy;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using WCATSWPF.ViewModel.Strategy.Pairs3;

namespace WCATS.Tests.Strategy
{
    // Ratio of futures points grid: the add and update dialogs refuse the grid until CheckValide
    // gives 0, and the update sends the spreads as the fractions the text stands for.
    public class ArbitrageParamTests
    {
        private static RatioOfFuturesPointsGridParam ValidGrid() => new RatioOfFuturesPointsGridParam
        {
            BenchmarkRatio = "2.5", UpSpreadRatioPercent = "1.5", DownSpreadRatioPercent = "2",
            SingleTargetQty = "3", MaxNetBuyQty = "0", MaxNetSellQty = "10", MaxBuyPositionQty = "0", MaxSellPositionQty = "5",
        };

        [Fact]
        public void RatioGridCheckNamesTheFirstBadFieldAndSpreadsBecomeFractions()
        {
            var p = ValidGrid();
            Assert.Equal(0, p.CheckValide());
            Assert.Equal(0.015, p.DblUpSpreadRatioPercent, 10);
            Assert.Equal(0.02, p.DblDownSpreadRatioPercent, 10);

            p = ValidGrid(); p.BenchmarkRatio = "0";
            Assert.Equal(1, p.CheckValide());
            p = ValidGrid(); p.UpSpreadRatioPercent = "x";
            Assert.Equal(2, p.CheckValide());
            Assert.True(double.IsNaN(p.DblUpSpreadRatioPercent));
            p = ValidGrid(); p.SingleTargetQty = "1.5";   // a quantity must be a whole number
            Assert.Equal(4, p.CheckValide());
            p = ValidGrid(); p.MaxSellPositionQty = "-1"; // limits may be 0 but not negative
            Assert.Equal(8, p.CheckValide());

            // the first failing field wins: benchmark before the single quantity
            p = ValidGrid(); p.SingleTargetQty = ""; p.BenchmarkRatio = "";
            Assert.Equal(1, p.CheckValide());
            Assert.Equal(string.Empty, RatioOfFuturesPointsGridParam.GetInvalideCodeText(0));

            var copy = new RatioOfFuturesPointsGridParam();
            ValidGrid().CopyTo(copy);
            Assert.Equal(0, copy.CheckValide());
            Assert.Equal(0.015, copy.DblUpSpreadRatioPercent, 10);
        }

        // Each leg's order parameters: side, price type, replace price type and hedge flag, in
        // that order.
        [Fact]
        public void RatioLegOrderParamsNeedSidePriceTypesAndHedgeFlagInOrder()
        {
            var leg = new RatioOfFuturesPointsTradeParam { TradeSide = "1", PriceType = "2", PriceTypeBD = "2", HedgeFlag = "1" };
            Assert.Equal(0, leg.CheckValide());
            leg.HedgeFlag = "";
            Assert.Equal(4, leg.CheckValide());
            leg.PriceType = null;
            Assert.Equal(2, leg.CheckValide());
            leg.TradeSide = "";
            Assert.Equal(1, leg.CheckValide());
        }

        // Pair trading: a pair's start and end times are shown as the algorithm receives them;
        // short codes are left-padded, and what is no time comes back as it was.
        [Fact]
        public void PairTimesArePaddedAndABadTimeIsKept()
        {
            Assert.Equal("09:30", Pairs3Helpers.FormatIntegerTime("930"));
            Assert.Equal("09:30:00", Pairs3Helpers.FormatIntegerTime("93000"));
            Assert.Equal("2561", Pairs3Helpers.FormatIntegerTime("2561"));
            Assert.Equal("1234567", Pairs3Helpers.FormatIntegerTime("1234567"));
            Assert.Equal(string.Empty, Pairs3Helpers.FormatIntegerTime(null));
        }

        // Futures-against-stock basket: a component keeps weight and quantity as "weight,qty"; the
        // CSV import lists a row as invalid for a missing or unknown code, a bad weight or quantity.
        [Fact]
        public void FutureStockComponentKeepsWeightAndQtyAndBadRowsAreNamed()
        {
            var c = new FutureStockArbPortfolioComponentViewModel();
            c.ParseExtraParams("0.5, 200");
            Assert.Equal(0.5, c.Weight);
            Assert.Equal(200, c.Qty);
            Assert.Equal("0.5,200", c.BuildExtraParams());
            c.ParseExtraParams("0.5,200,1");   // not two fields: both fall to 0, which passes
            Assert.Equal((0d, 0L), (c.Weight, c.Qty));
            Assert.True(FutureStockArbPortfolioElementValidator.IsFieldValide(FutureStockArbPortfolioElementFields.Weight, c));
            Assert.True(FutureStockArbPortfolioElementValidator.IsFieldValide(FutureStockArbPortfolioElementFields.TargetQty, c));

            c.Weight = double.NaN;
            c.Qty = -1;
            Assert.Equal("Res_WeightCannotBeEmptyOrLessThan0", FutureStockArbPortfolioElementValidator.GetErrorDescription(FutureStockArbPortfolioElementFields.Weight, c));
            Assert.Equal("Res_QuantityCannotBeEmptyOrLessThan0", FutureStockArbPortfolioElementValidator.GetErrorDescription(FutureStockArbPortfolioElementFields.TargetQty, c));
            Assert.Equal("Res_StockCodeCannotBeEmpty", FutureStockArbPortfolioElementValidator.GetErrorDescription(FutureStockArbPortfolioElementFields.Symbol, c));
            c.Symbol = "NOSUCH.SH";            // no market data holds it
            Assert.Equal("Res_TheStockCodeDoesNotExist", FutureStockArbPortfolioElementValidator.GetErrorDescription(FutureStockArbPortfolioElementFields.Symbol, c));
            Assert.False(FutureStockArbPortfolioElementValidator.IsValide(c));
        }

        // Arbitrage portfolio: a parameter file the add dialog loads is the server's key list
        // (count, version 1, keys, then values); a cut file, another version or no count loads
        // nothing. (Filling the legs queries the ETF list through catsapi.dll: not run here.)
        [Fact]
        public void ArbPortfolioFileGivesItsKeysAndABrokenFileLoadsNothing()
        {
            var sep = ((char)2).ToString();
            string text = string.Join(sep, "3", "1", "aAcctType", "aAcct", "aTargetQty", "C", "9001", "300");
            var dic = ArbUtils.ParseSerializeStr(text);
            Assert.Equal(new[] { "C", "9001", "300" }, new[] { dic["aAcctType"], dic["aAcct"], dic["aTargetQty"] });

            Assert.Empty(ArbUtils.ParseSerializeStr(text.Substring(0, text.LastIndexOf((char)2))));
            Assert.Empty(ArbUtils.ParseSerializeStr(string.Join(sep, "1", "2", "a", "x")));
            Assert.Empty(ArbUtils.ParseSerializeStr(string.Join(sep, "0", "1")));
            Assert.Empty(ArbUtils.ParseSerializeStr(null));
        }

        // ETF arbitrage: a fixed fund price with four decimals is taken like one with three.
        [Fact]
        public void EtfFundPriceWithFourDecimalsIsTaken()
        {
            var p = new ETFArbParam { ETFPrice = 1.2345 };
            Assert.Equal(1.2345, p.ETFPrice);
        }
    }
}
