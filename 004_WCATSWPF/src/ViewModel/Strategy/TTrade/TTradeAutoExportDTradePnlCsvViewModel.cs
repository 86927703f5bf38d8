/*
 * Reuses the GYT0 auto-export settings view model for TTrade with no changes.
 */
using WCATSWPF.ViewModel.Strategy.GYT0;

namespace WCATSWPF.ViewModel.Strategy.TTrade
{
    public class TTradeAutoExportDTradePnlCsvViewModel : GYT0AutoExportDTradePnlCsvViewModel
    {
    }
}
