using System.Globalization;
using WCATSWPF.ViewModel.Strategy;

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

        [Fact]
        public void PortfolioParameterChecksRejectEachBadFieldAndFormulasOnlyWhenCombining()
        {
            var cultures = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture);
            LocalizationHelper.Singleton.Lang = LocalizationHelper.En;
            try { PortfolioParameterChecks(); }
            finally { (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture) = cultures; }
        }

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
    }
}
