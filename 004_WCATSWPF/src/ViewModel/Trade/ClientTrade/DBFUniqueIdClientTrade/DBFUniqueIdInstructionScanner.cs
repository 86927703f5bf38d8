/*
 * Polls one instruction DBF file on a WPF DispatcherTimer and raises InstructionReadEvent with
 * each non-empty batch of new instructions. The constructor opens the file through
 * DBFUniqueIdInstructionInput, and StartAutoScan creates and starts the timer. Each tick calls
 * ReadInstructions on the dispatcher thread. StopAutoScan discards both the timer and the input,
 * so the same scanner cannot start scanning again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade
{
    public class DBFUniqueIdInstructionScanner
    {
        private DispatcherTimer _ScanTimer;
        /// <summary>
        /// Tick period in milliseconds, taken from the constructor argument.
        /// </summary>
        private int InstructionScanInterval { get; set; }

        private DBFUniqueIdInstructionInput Input { get; set; }

        public event Action<IEnumerable<ClientInstruction>> InstructionReadEvent;

        public DBFUniqueIdInstructionScanner(string instructionFile, int scannerInterval)
        {
            Input = new DBFUniqueIdInstructionInput(instructionFile, scannerInterval);
            InstructionScanInterval = scannerInterval;
        }

        /// <summary>
        /// The first enable creates and starts the timer, and later calls only toggle IsEnabled. A
        /// disable before any timer exists does nothing.
        /// </summary>
        private void EnableScan(bool bEnable)
        {
            // After StopAutoScan, Input is null, so enabling returns here and no timer is created.
            if (bEnable && Input == null)
            {
                return;
            }

            if (_ScanTimer == null)
            {
                if (bEnable)
                {
                    _ScanTimer = new DispatcherTimer();
                    _ScanTimer.Interval = new TimeSpan(0, 0, 0, 0, InstructionScanInterval);
                    _ScanTimer.Tick += (sender, arg) =>
                    {
                        IList<ClientInstruction> instructions = Input.ReadInstructions();
                        // Empty batches are not raised. Subscribers run on the dispatcher thread
                        // that owns the timer.
                        if (instructions.Count > 0 && InstructionReadEvent != null)
                        {
                            InstructionReadEvent(instructions);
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

        public void StopAutoScan()
        {
            // Disables the timer first, then stops and drops it. After that it closes the input's
            // file handle and drops the input.
            EnableScan(false);
            if (_ScanTimer != null)
            {
                _ScanTimer.Stop();
                _ScanTimer = null;
            }

            if (Input != null)
            {
                Input.Close();
            }
            Input = null;
        }

        public void StartAutoScan()
        {
            EnableScan(true);
        }
    }
}
