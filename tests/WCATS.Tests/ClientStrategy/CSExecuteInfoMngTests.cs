using System.Collections.Generic;
using System.Linq;
using WCATSWPF.ViewModel.ClientStrategy;

namespace WCATS.Tests.ClientStrategy
{
    // A started strategy's instance ID (CSViewModel: "file@id@HHmmss") goes on its command line;
    // the screens take the strategy name back with Split('@')[0] and match orders on the whole ID.
    public class CSExecuteInfoMngTests
    {
        [Fact]
        public void InstanceIdsAreDistinctHexWithoutTheSeparator()
        {
            var ids = Enumerable.Range(0, 2000).Select(_ => CSExecuteInfoMng.GenerateGuid()).ToList();
            Assert.Equal(ids.Count, new HashSet<string>(ids).Count);
            Assert.All(ids, id => Assert.Matches("^[0-9a-f]+$", id));
        }
    }
}
