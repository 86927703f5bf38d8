/*
 * Polls one folder on a timer and raises an event with the instructions found there. The
 * constructor builds a CSVFileInstructoinInput for the folder. StartAutoScan creates a
 * DispatcherTimer on first use, and each tick asks that input for instructions and passes any
 * non-empty batch to InstructionReadEvent subscribers. Later enable calls only switch the existing
 * timer on or off. StopAutoScan stops and drops the timer, then closes and drops the input.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.CSVClientTrade
{   
    /// <summary>
    /// Scan for CSV files in a folder
    /// </summary>
    public class CSVFileAutoScanner
    {
        
        /// <summary>
        /// Created only on the first enable; null means scanning has not started yet or has been
        /// stopped.
        /// </summary>
        private DispatcherTimer _ScanTimer;

        /// <summary>
        /// Timer period in milliseconds, copied from the constructor's scannerInterval.
        /// </summary>
        private long InstructionScanInterval { get; set; }

        private CSVFileInstructoinInput Input { get; set; }
               
        /// <summary>
        /// Instructions read event
        /// </summary>
        public event Action<IEnumerable<ClientInstruction>> InstructionReadEvent;

        public CSVFileAutoScanner(string fileDir, int scannerInterval)
        {            
            Input = new CSVFileInstructoinInput(fileDir, scannerInterval);
            InstructionScanInterval = scannerInterval;
        }

        /// <summary>
        /// With no timer, true builds and starts one and false does nothing. With a timer, the flag
        /// only sets IsEnabled, so repeated starts never attach a second Tick handler.
        /// </summary>
        private void EnableScan(bool bEnable)
        {
            if (_ScanTimer == null)
            {
                if (bEnable)
                {
                    _ScanTimer = new System.Windows.Threading.DispatcherTimer();
                    _ScanTimer.Interval = TimeSpan.FromMilliseconds(this.InstructionScanInterval);
                    // Ticks run on the dispatcher thread that created the timer, so subscribers
                    // are called on that thread. Exceptions are logged here so that one failed
                    // scan does not stop later ticks.
                    _ScanTimer.Tick += (sender, arg) =>
                    {
                        try
                        {
                            var insts = Input.ReadInstructions();
                            // An empty read raises no event.
                            if (insts.Count > 0 && InstructionReadEvent != null)
                            {
                                InstructionReadEvent(insts);
                            }
                        }                        
                        catch (Exception ex)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, string.Format("Exception in reading single instruction flow:{0}", ex.Message));
                        }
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
        /// Close all resources, stop scanning, and close all open file handles (treat this instance as invalid)
        /// </summary>
        public void StopAutoScan()
        {
            this.EnableScan(false);
            if (_ScanTimer != null)
            {
                _ScanTimer.Stop();
                _ScanTimer = null;
            }
            if (this.Input != null)
            {
                this.Input.Close();
            }
            Input = null;
        }

        /// <summary>
        /// Start scanning
        /// </summary>
        public void StartAutoScan()
        {
            this.EnableScan(true);
        }       

    }
}
