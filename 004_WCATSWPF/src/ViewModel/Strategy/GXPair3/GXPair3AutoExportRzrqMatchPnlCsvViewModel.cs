/*
 * Reuses the GYT0 automatic P&L CSV export view model unchanged; the class adds no members, and
 * its constructor only calls the base one.
 */
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.GYT0;

namespace WCATSWPF.ViewModel.Strategy.GXPair3
{
    public class GXPair3AutoExportRzrqMatchPnlCsvViewModel : WCATSWPF.ViewModel.Strategy.GYT0.GYT0AutoExportDTradePnlCsvViewModel
    {
        public GXPair3AutoExportRzrqMatchPnlCsvViewModel() : base()
        {
        }
    }
}
