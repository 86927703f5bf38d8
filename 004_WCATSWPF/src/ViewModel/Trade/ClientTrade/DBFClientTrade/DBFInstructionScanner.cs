/*
 * Drives DBFInstructionInput from a WPF DispatcherTimer, so each poll and each
 * InstructionReadEvent call runs on the dispatcher thread. Each tick reads the records added since
 * the last tick. The event fires only when at least one was found.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ScanOrder;


namespace WCATSWPF.ViewModel.Trade.ClientTrade.DBFClientTrade
{
    public class DBFInstructionScanner
    {
        private int InstructionScanInterval { get; set; }

        private DBFInstructionInput Input { get; set; }

        #region 委托命令
        public DBFInstructionScanner(string instructionFile, int scannerInterval)
        {
            Input = new DBFInstructionInput(instructionFile, scannerInterval);
            InstructionScanInterval = scannerInterval;
        }

        public event Action<IEnumerable<ClientInstruction>> InstructionReadEvent;

        #endregion

        private DispatcherTimer _ScanTimer;

        /// <summary>
        /// The timer is created on the first enable; after that, calls only toggle IsEnabled.
        /// Disabling before any enable does nothing.
        /// </summary>
        private void EnableScan(bool bEnable)
        {
            if (bEnable && Input == null) return;
            if (_ScanTimer == null)
            {
                if (bEnable)
                {
                    _ScanTimer = new DispatcherTimer();
                    _ScanTimer.Interval = TimeSpan.FromMilliseconds(InstructionScanInterval);
                    _ScanTimer.Tick += (sender, arg) =>
                    {
                        var insts = Input.ReadInstructions();
                        if (insts.Count > 0 && InstructionReadEvent != null)
                            InstructionReadEvent(insts);
                    };
                    _ScanTimer.Start();
                }
            }
            else
            {
                _ScanTimer.IsEnabled = bEnable;
            }
        }

        /// <summary>
        /// Also closes and drops the input, so a later StartAutoScan returns at once. Scanning
        /// again needs a new scanner.
        /// </summary>
        public void StopAutoScan()
        {

            //关闭Timer
            EnableScan(false);
            //销毁Timer
            if (_ScanTimer != null)
            {
                _ScanTimer.Stop();
                _ScanTimer = null;
            }

            if (Input != null)
                Input.Close();

            Input = null;
        }

        public void StartAutoScan()
        {
            EnableScan(true);
        }
    }
}
