/*
 * Checks how the account risk groups parse and rebuild their "Key:Value|..." strings. Spaces are
 * trimmed and empty segments skipped, a bad pair or a repeated key empties the group, and the
 * trade-side group updates only items it already holds.
 */
using System.Linq;
using WCATSWPF.ViewModel.Mine;

namespace WCATS.Tests.Mine
{
    // The account risk settings (AccountRiskSetViewModel) store each group as one "Key:Value|..."
    // string and read it back through the group's SetRiskItems.
    public class AccountRiskTests
    {
        [Fact]
        public void BuyQuantityRiskReadsTheStoredStringAndWritesItBackInOrder()
        {
            var risk = new AccountBuyQuantityRisk();
            // Spaces around keys and values and the empty segments after "|" are dropped, and the
            // output keeps the input order.
            risk.SetRiskItems("600000.SH:100| 000001.SZ : 200 ||");

            Assert.Equal(new[] { "600000.SH", "000001.SZ" }, risk.RiskItems.Select(x => x.Key));
            Assert.Equal("600000.SH:100|000001.SZ:200", risk.GetRiskItemsString());
            Assert.Equal(AccountRiskConsts._BuyQuantityRisk, risk.GroupKey);
        }

        [Fact]
        public void ABadPairOrARepeatedKeyDiscardsTheWholeString()
        {
            var risk = new AccountBuyQuantityRisk();
            risk.SetRiskItems("600000.SH:100");
            // The valid item from the earlier call is cleared too, because a pair without ":"
            // discards the whole string.
            risk.SetRiskItems("600000.SH:100|000001.SZ");
            Assert.Empty(risk.RiskItems);

            risk.SetRiskItems("600000.SH:100|600000.SH:300");
            Assert.Empty(risk.RiskItems);
            Assert.Equal(string.Empty, risk.GetRiskItemsString());
        }

        [Fact]
        public void TradeSideRiskOnlyUpdatesTheItemsItAlreadyHolds()
        {
            var risk = new AccountTradeSideRisk();
            risk.RiskItems.Add(new AccountRiskItem("BUY") { Value = "1" });
            risk.SetRiskItems("BUY:0|SELL:0");

            Assert.Equal("BUY:0", risk.GetRiskItemsString());
        }
    }
}
