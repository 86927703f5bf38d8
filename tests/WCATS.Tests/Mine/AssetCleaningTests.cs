using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Mine;

namespace WCATS.Tests.Mine
{
    // Assets: the fund rows of a reply carry -99999999999.99 where the server has no value;
    // AssetUtils turns it into NaN before the asset collections show and sum the rows.
    public class AssetCleaningTests
    {
        [Fact]
        public void FundSentinelsBecomeNaNAndRealValuesStay()
        {
            var fund = new CATSBizTradeAcctFund { m_dblEnabledBalance = -99999999999.99, m_dblFrozenBalance = -99999999999.99, m_dblFetchBalance = 100, m_dblCurrentBalance = -99999999999.99 };
            AssetUtils.AdjustInvalideValue(fund);

            Assert.Equal((double.NaN, double.NaN, 100d, double.NaN), (fund.m_dblEnabledBalance, fund.m_dblFrozenBalance, fund.m_dblFetchBalance, fund.m_dblCurrentBalance));
            AssetUtils.AdjustInvalideValue(null);
        }
    }
}
