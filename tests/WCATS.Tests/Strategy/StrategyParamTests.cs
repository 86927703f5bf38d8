using System.Linq;
using System.Globalization;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy;
using WCATSWPF.ViewModel.Strategy.ToPriceOrder;

namespace WCATS.Tests.Strategy
{
    // The order-pricing checks of a portfolio side, as the parameter save screen uses them:
    // IsValid gates Save, CombiningOrdersError gates combining orders (it also wants formulas).
    // Messages are looked up in the program's language (process-wide): run with the language tests.
    [Collection("ThemesLanguage")]
    public class StrategyParamTests
    {
        private static PortfolioParameterViewModel Valid() => new PortfolioParameterViewModel
        {
            AutoCancelSec = 10, NumReplace = 5, PriceTypeIndex = 0, ReplacePriceTypeIndex = 0,
        };

        private static void InEnglish(System.Action test)
        {
            var cultures = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture);
            LocalizationHelper.Singleton.Lang = LocalizationHelper.En;
            try { test(); }
            finally { (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture) = cultures; }
        }

        [Fact]
        public void PortfolioParameterChecksRejectEachBadFieldAndFormulasOnlyWhenCombining() => InEnglish(PortfolioParameterChecks);

        // Account portfolio buy: the adapter fills each type-2 parameter group from the instance's
        // parameters ("seconds after 09:30:interval:count") and sends ToDic back on start.
        [Fact]
        public void AccountPortfolioBuyType2GroupParsesItsSettingsAndSendsOnlyTheSetOnes() => InEnglish(() =>
        {
            var p = new APBType2ParamEx();
            p.FillParam(new Dictionary<string, string> { ["min_ratio"] = "0.1", ["max_ratio"] = "0.5", ["param1"] = "600:30:0", ["param2"] = "60:10:3", ["param3"] = "600:x:0" });
            Assert.Equal(new System.DateTime(1, 1, 1, 9, 40, 0).TimeOfDay, p.Param1Ex.Time.TimeOfDay);
            Assert.Equal(30, p.Param1Ex.Inverval);
            Assert.NotEqual("0", p.Param1Ex.CountText);
            Assert.Equal("3", p.Param2Ex.CountText);
            Assert.Null(p.Param3Ex);

            p.Param2 = "";
            Assert.Null(p.Param2Ex);
            var sent = p.ToDic();
            Assert.Equal(new[] { "max_ratio", "min_ratio", "param1", "param3" }, sent.Keys.OrderBy(k => k));
        });

        private static void PortfolioParameterChecks()
        {
            Assert.True(Valid().IsValid);
            Assert.Null(Valid().CombiningOrdersError);

            var p = Valid(); p.AutoCancelSec = 0;
            Assert.False(p.IsValid);
            p = Valid(); p.NumReplace = 6;
            Assert.False(p.IsValid);
            Assert.EndsWith("5", p.Error);
            p = Valid(); p.PriceTypeIndex = -1;
            Assert.False(p.IsValid);
            p = Valid(); p.ReplacePriceTypeIndex = -1;
            Assert.NotNull(p.CombiningOrdersError);

            // the first failing field in the list is reported: auto-cancel before price type
            p = Valid(); p.PriceTypeIndex = -1;
            string priceTypeError = p.Error;
            p.AutoCancelSec = 0;
            Assert.NotEqual(priceTypeError, p.Error);

            // index 15 is the formula price type: a blank formula passes IsValid but not combining
            p = Valid(); p.PriceTypeIndex = 15; p.PriceFormula = "   ";
            Assert.True(p.IsValid);
            Assert.NotNull(p.CombiningOrdersError);
            p.PriceFormula = "LAST*1.01";
            Assert.Null(p.CombiningOrdersError);
            p = Valid(); p.ReplacePriceTypeIndex = 15;
            Assert.NotNull(p.CombiningOrdersError);
        }

        // Algo time parameters (HHmm and HHmmss text) left blank stay blank on screen and when
        // their value is written back, instead of turning into midnight; a set one shows its time.
        [Fact]
        public void BlankAlgoTimeParametersAreShownAndSavedBlank()
        {
            var hm = new WCATSWPF.DataModel.Strategy.DateTimeHMAlgoParam { StringValue = "" };
            Assert.Equal("", hm.DisplayValue);
            hm.Value = hm.Value;
            Assert.Equal("", hm.StringValue);
            hm.StringValue = "930";
            Assert.Equal("09:30", hm.DisplayValue);

            var p = new WCATSWPF.DataModel.Strategy.DateTimeHMSAlgoParam { StringValue = "" };
            Assert.Equal("", p.DisplayValue);
            p.Value = p.Value;
            Assert.Equal("", p.StringValue);
            p.StringValue = "93000";
            Assert.Equal("09:30:00", p.DisplayValue);
        }

        // To-price orders: the price-difference kind the screen shows (text), the code a parameter
        // file holds and the code sent ("1" absolute, "2" ratio) follow each other.
        [Fact]
        public void ToPriceDifferenceKindFollowsTheFileCodeAndTheScreenText()
        {
            var p = new EstimatedTotalAmountExceededParamViewModel { MonitorPrice2DiffType = "1" };
            Assert.Equal(TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS, p.MonitorDiffPriceType);
            p = new EstimatedTotalAmountExceededParamViewModel { MonitorPrice2DiffType = "9" };
            Assert.Equal(TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO, p.MonitorDiffPriceType);
            p = new EstimatedTotalAmountExceededParamViewModel { MonitorDiffPriceTypeText = "Res_OffsetScale" };
            Assert.Equal("2", p.MonitorPrice2DiffType);
            p = new EstimatedTotalAmountExceededParamViewModel { MonitorDiffPriceTypeText = "Res_AbsoluteValue" };
            Assert.Equal("1", p.MonitorPrice2DiffType);
        }

        // A fresh estimated-amount parameter (no kind chosen yet) reads as a ratio, as its siblings do.
        [Fact]
        public void FreshEstimatedAmountParameterReadsItsDifferenceKindAsRatio()
        {
            var p = new EstimatedTotalAmountExceededParamViewModel();
            Assert.Equal(TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO, p.MonitorDiffPriceType);
            Assert.Equal("2", p.MonitorPrice2DiffType);
        }
    }
}
