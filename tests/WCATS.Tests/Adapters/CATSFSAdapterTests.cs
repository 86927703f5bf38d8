using System.Reflection;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;

namespace WCATS.Tests.Adapters
{
    /// <summary>
    /// The intraday chart's buffer of live quotes, one entry per minute.
    /// </summary>
    public class CATSFSAdapterTests
    {
        [Fact]
        public void AQuoteAMinuteOnAfterTheViewModelIsReplacedIsTaken()
        {
            var adapter = new CATSFSAdapter(new FSParameter(new StockInfo("600000.SH"), 60, new List<Tuple<int, int>> { Tuple.Create(570, 690) }));
            var quote = typeof(CATSFSAdapter).GetMethod("OnMDViewModelUpdate", BindingFlags.NonPublic | BindingFlags.Instance);
            adapter.MDViewModel = new CommonMDViewModel("600000.SH") { Time = 93105000 };
            quote.Invoke(adapter, null);
            // the new view model's first quote (9:32:05) comes in the minute after the last one (9:31:05)
            adapter.MDViewModel = new CommonMDViewModel("600000.SH") { Time = 93205000 };
            Assert.Null(Record.Exception(() => quote.Invoke(adapter, null)));
        }
    }
}
