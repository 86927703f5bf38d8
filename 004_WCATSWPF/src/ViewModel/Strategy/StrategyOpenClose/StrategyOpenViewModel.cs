/*
 * Hosts an open-strategy screen whose own StrategyOpenScanViewModel runs the file scan, and shuts
 * that scan down when the screen is removed from its frame.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    public class StrategyOpenViewModel : UniversalStrategyViewModel
    {
        public StrategyOpenViewModel(string sourceChannel) : base(sourceChannel, false, false)
        {
            this.Scanner = new StrategyOpenScanViewModel(sourceChannel);
        }

        public StrategyOpenScanViewModel Scanner { get; private set; }

        public override void RemovedFromeFrame()
        {
            base.RemovedFromeFrame();
            if (this.Scanner != null)
            {
                this.Scanner.Param.SaveUIParam();
                // Executing the start/stop command while a scan is active or waiting takes its
                // stop branch, and the user is then told scanning stopped; parameters are saved
                // first in every case.
                if (this.Scanner.IsRunning || this.Scanner.IsWaiting)
                {
                    this.Scanner.StartStopCommand.Execute(null);
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_StoppedFileScanning"), ResourcesHelper.GetResource("Res_Remind"));
                }
            }
        }
    }
}
