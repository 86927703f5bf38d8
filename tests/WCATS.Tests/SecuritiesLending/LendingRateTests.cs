using System.Linq;
using WCATSWPF.ViewModel.SecuritiesLending;

namespace WCATS.Tests.SecuritiesLending
{
    /// <summary>
    /// The target-source apply import (ImportAgreeMarginTargetApplyViewModel) fixes each voucher's
    /// fee rate through KeepTwoDecimals: a third decimal of 1 to 4, or a 0 with digits after it,
    /// rounds up; 5 to 9 rounds as usual.
    /// </summary>
    public class LendingRateTests
    {
        [Fact]
        public void RatesKeepTwoDecimalsRoundingSmallRemaindersUp()
        {
            Assert.Equal(new[] { "1.24", "1.23", "1.24", "1.24", "5.00", "4.50", "12.30", "12.34", "12.35", "10.25" },
                new[] { 1.2301m, 1.2300m, 1.234m, 1.236m, 5m, 4.5m, 12.3m, 12.34m, 12.341m, 10.25m }
                    .Select(SecuritiesLendingHelper.KeepTwoDecimals));
        }
    }
}
