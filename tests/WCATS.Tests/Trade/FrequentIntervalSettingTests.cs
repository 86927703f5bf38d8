/*
 * Checks that a quick-order interval stored in the global system parameters as a "low-high" string
 * loads into FrequentIntervalSettingViewModel as two numbers, with the language set and the thread
 * cultures put back as they were.
 */
using System.Globalization;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATS.Tests.Trade
{
    /// <summary>The quick-order quantity intervals (FrequentIntervalSettingViewModel) read from the system parameters.</summary>
    [Collection("ThemesLanguage")]
    public class FrequentIntervalSettingTests
    {
        [Fact]
        public void StoredDecimalIntervalLoadsAsItsValues()
        {
            // The program sets its language at start; the item labels are looked up in it.
            var cultures = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture);
            LocalizationHelper.Singleton.Lang = LocalizationHelper.En;
            (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture) = cultures;
            var param = GlobalHelper.GetInstance().GlobalSystemParam;
            const string key = "trade.orderboxStockQuick.Interval1";
            // The numbers are formatted in the current culture; under the invariant culture this
            // stores "1.5-2500.5".
            param[key] = $"{1.5}-{2500.5}";
            try
            {
                var vm = new FrequentIntervalSettingViewModel();
                // Interval1 loads as the first item, whose Item2 and Item3 are the two ends of the
                // stored range.
                Assert.Equal((1.5, 2500.5), (vm.IntervalItems[0].Item2, vm.IntervalItems[0].Item3));
            }
            finally
            {
                // The parameters are shared through GlobalHelper's instance, so the key is removed
                // even on failure to keep it from leaking into other tests.
                param.TryRemove(key, out _);
            }
        }
    }
}
