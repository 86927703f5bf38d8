/*
 * Holds the shared account info and ETF monitor objects so that FloatMonitorToWindow can show them
 * in a separate floating window.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFViewModelMonitorFloatViewModel : CloseFloatableViewModel
    {
        #region 属性
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        public ETFMonitorViewModel ETFMonitor { get; private set; }


        public ETFViewModelMonitorFloatViewModel(AccountComprehensiveInfoViewModel account, ETFMonitorViewModel monitor)
        {
            AccountComprehensiveInfo = account;
            ETFMonitor = monitor;
            // Resource key that the floating window's title binds to.
            DisplayName = "Res_ProfitMonitoringList";
        }
    }
    #endregion
}
