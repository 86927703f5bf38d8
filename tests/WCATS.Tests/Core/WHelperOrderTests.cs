/*
 * Checks WHelper's order helpers: source and side codes map to resource keys, and unknown codes
 * pass through unchanged. OrderIsCompleted sorts status codes into completed and not completed.
 */
using WCATSWPF.Helper;

namespace WCATS.Tests.Core
{
    // The order grids name each order's source and side through these keys.
    public class WHelperOrderTests
    {
        [Fact]
        public void OrderSourcesAndSidesMapToTheirTextKeys()
        {
            Assert.Equal("Res_AlgoOrder", "ALGO".CorrTypeToUIKey());
            Assert.Equal("Res_ManualOrder", "CLIENT_MANUAL_ORDER".CorrTypeToUIKey());
            Assert.Equal("CLIENT_PYTHONSTRATEGY_ORDER", "CLIENT_PYTHONSTRATEGY_ORDER".CorrTypeToUIKey());
            Assert.Equal("UNKNOWN", "UNKNOWN".CorrTypeToUIKey());
            // The algorithm id is the text before "@", and null gives an empty string.
            Assert.Equal("TWAP", WHelper.GetAlgoIDByCorrType("TWAP@1a2b_HA"));
            Assert.Equal("", WHelper.GetAlgoIDByCorrType(null));
            Assert.Equal("Res_ShortSell", "B".TradesideToUIKey());
            Assert.Equal("Z", "Z".TradesideToUIKey());
            Assert.Equal("Res_PingYesterday", WHelper.FutureOCToUIKey("3"));
            Assert.False("VTE".OrderAllowCancelByTradeSide());
            // RoundQty leaves 150 unchanged for this symbol when its last argument is false.
            Assert.Equal(150, WHelper.RoundQty(150, "600000.SH", false));
        }

        // Cancel-all and the cancelable lists keep only the orders that are not completed.
        [Fact]
        public void PartCancelledOrdersAreCompletedAndWorkingOnesAreNot()
        {
            // Of the codes checked here, 3 and 4 count as completed and 1 and 201 do not.
            Assert.True(WHelper.OrderIsCompleted(3));
            Assert.True(WHelper.OrderIsCompleted(4));
            Assert.False(WHelper.OrderIsCompleted(1));
            Assert.False(WHelper.OrderIsCompleted(201));
        }
    }
}
