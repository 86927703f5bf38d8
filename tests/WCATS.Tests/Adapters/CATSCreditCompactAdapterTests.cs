using WCATSWPF.CATSAdapter;

namespace WCATS.Tests.Adapters
{
    /// <summary>
    /// The paged credit-contract query behind the contract lists, the DBF writer and the local API.
    /// </summary>
    public class CATSCreditCompactAdapterTests
    {
        /// <summary>
        /// Without a login the back end refuses the page (code -1): that is a failed query, not an
        /// account without contracts.
        /// </summary>
        [Fact]
        public async Task ARefusedPageGivesNoListRatherThanAShortOne()
        {
            Assert.Null(await CATSCreditCompactAdapter.Query("T51", "A51"));
        }
    }
}
