/*
 * Exercises the account manager of the CATSBizManager singleton and PMSPortfolioPnl cloning.
 * Re-adding a known sub-account must replace its details without dropping its cached positions,
 * and a deep clone must own its position entries.
 */
using System.Text;
using CATSBizManager_CSharp;

namespace WCATS.Tests.BizManager
{
    // The cached account lists and profit-and-loss snapshots handed to the screens.
    public class AccountCacheTests
    {
        /// <summary>
        /// CodePagesEncodingProvider makes the code-page encodings available through
        /// Encoding.GetEncoding, which .NET Core does not offer by default.
        /// </summary>
        static AccountCacheTests() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        [Fact]
        public void ReAddedSubAccountTakesTheNewDetailsAndKeepsItsPositions()
        {
            var stored = new CATSBizTradeAcctInfo { m_strAcctType = "S0", m_strAcct = "A1", m_strName = "old" };
            stored.m_mPositionInfo["600000.SH"] = new CATSBizTradeAcctPosition();
            var info = new CATSBizCatsAcctInfo();
            info.vSubAccts.Add(stored);
            var manager = CATSBizManager.GetInstance().GetCatsAcctManager();
            // The manager is checked through the same info object it was given, so its vSubAccts
            // list is inspected directly after AddSubAcct.
            manager.InitCatsAcctInfo(info);

            // The new entry has the same type and account, "S0" and "A1", so it matches the stored
            // one and must not become a second entry.
            manager.AddSubAcct(new CATSBizTradeAcctInfo { m_strAcctType = "S0", m_strAcct = "A1", m_strName = "new" });

            var entry = Assert.Single(info.vSubAccts);
            Assert.Equal("new", entry.m_strName);
            Assert.True(entry.m_mPositionInfo.ContainsKey("600000.SH"));
        }

        [Fact]
        public void PortfolioPnlCloneDoesNotShareItsPositions()
        {
            var pnl = new PMSPortfolioPnl();
            pnl.pnlMap["600000.SH"] = new PMSPositionPnl { sSymbol = "600000.SH", dblPnl = 1 };

            var clone = pnl.DeepClone();
            clone.pnlMap["600000.SH"].dblPnl = 5;

            Assert.Equal(1, pnl.pnlMap["600000.SH"].dblPnl);
        }
    }
}
