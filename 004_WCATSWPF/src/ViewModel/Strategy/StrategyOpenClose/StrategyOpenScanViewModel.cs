/*
 * Runs a timed directory scan that turns instruction files into per-account orders sized from a
 * share of available funds. The start/stop command opens a parameter dialog whose confirm calls
 * DoStartRunning, which checks the percent and directory and then keeps a one-second timer calling
 * TryStart until the configured time of day. TryStart builds the scanner. Its read event groups
 * instructions by an account parsed from each file name, alerts on bad or unsupported accounts,
 * and sizes each group through AllocateAmountToInstructions before executing it. Its cancel event
 * stops matching strategy instances. Clear stops whichever of timer and scanner exists.
 */
using CATSBizManager_CSharp;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.Future;
using WCATSWPF.ViewModel.Trade.Option;

namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    /// <summary>
    /// Scaner and StartTimer are the shared state: the timer exists only while waiting for the
    /// start time, the scanner only once running, and Clear stops whichever is set.
    /// </summary>
    public class StrategyOpenScanViewModel : BindableBase
    {
        public StrategyOpenScanViewModel(string sourceChannel)
        {
            this.SourceChannel = sourceChannel;
            // Persisted parameters are loaded at construction, and DoStartRunning loads them again
            // before validating, so a start uses the latest stored values.
            this.Param.LoadUIParam();
        }

        private StrategyOpenParam _Param = new StrategyOpenParam();
        public StrategyOpenParam Param { get { return this._Param; } set { if (this._Param != value) { this._Param = value; this.OnPropertyChanged(nameof(this.Param)); } } }

        private UniversalInstructionScanner Scaner { get; set; }

        /// <summary>
        /// IsWaiting lasts from a successful start request until TryStart launches the scanner, and
        /// IsRunning from then until stop; the commands treat either flag as an active scan.
        /// </summary>
        private bool _IsRunning;
        public bool IsRunning { get { return this._IsRunning; } set { if (this._IsRunning != value) { this._IsRunning = value; this.OnPropertyChanged(nameof(this.IsRunning)); } } }

        private bool _IsWaiting;
        public bool IsWaiting { get { return this._IsWaiting; } set { if (this._IsWaiting != value) { this._IsWaiting = value; this.OnPropertyChanged(nameof(this.IsWaiting)); } } }

        private ICommand _StartStopCommand;
        public ICommand StartStopCommand
        {
            get
            {
                if (this._StartStopCommand == null)
                {
                    this._StartStopCommand = new RelayCommand(a =>
                    {
                        // With neither flag set the command starts; otherwise the same command
                        // stops, whether the scan is still waiting or already running.
                        if (!this.IsRunning && !this.IsWaiting)
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "start account strategy auto scan");
                            // The continuation may run off the UI thread, so the dialog is created
                            // through the application dispatcher.
                            Task.Delay(50).ContinueWith(_ =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    StrategyOpenParamSettingViewModel paramSetter = new StrategyOpenParamSettingViewModel();
                                    paramSetter.ConfirmText = ResourcesHelper.GetResource("Res_Running");
                                    Window window = new DefaultWindow()
                                    {
                                        Title = ResourcesHelper.GetResource("Res_StartFileScan"),
                                        ShowInTaskbar = false,
                                        ResizeMode = ResizeMode.NoResize,
                                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                        Owner = Application.Current.MainWindow,
                                        Width = LocalizationHelper.Singleton.IsEn ? 520 : 500,
                                        Height = 280,
                                        Content = paramSetter,
                                    };
                                    paramSetter.RequestClose += (_, __) => window.Close();
                                    // Only a confirm in this dialog reaches DoStartRunning;
                                    // closing it without confirming leaves both flags unchanged.
                                    paramSetter.ConfirmEvent += (_, __) => DoStartRunning();
                                    window.ShowDialog();
                                });
                            });
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "stop account strategy auto scan");
                            // Clear handles both states at once, stopping a pending start timer as
                            // well as a running scanner.
                            Clear();
                            this.IsRunning = false;
                            this.IsWaiting = false;
                        }
                    });
                }
                return this._StartStopCommand;
            }
        }

        private ICommand _SetParamCommand;
        public ICommand SetParamCommand
        {
            get
            {
                if (this._SetParamCommand == null)
                {
                    this._SetParamCommand = new RelayCommand(a =>
                    {
                        StrategyOpenParamSettingViewModel paramSetter = new StrategyOpenParamSettingViewModel();
                        // While a scan is waiting or running, the dialog is read-only and titled
                        // for viewing; no confirm handler is attached, so it never starts a scan.
                        paramSetter.IsManipulationEnable = !this.IsRunning && !this.IsWaiting;
                        Window window = new DefaultWindow()
                        {
                            Title = paramSetter.IsManipulationEnable ? ResourcesHelper.GetResource("Res_SetFileScanParameters") : ResourcesHelper.GetResource("Res_ViewFileScanParameters"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsEn ? 520 : 500,
                            Height = 280,
                            Content = paramSetter,
                        };
                        paramSetter.RequestClose += (_, __) => window.Close();
                        window.ShowDialog();
                    });
                }
                return this._SetParamCommand;
            }
        }

        /// <summary>
        /// Creates the input directory if needed and requires an execute time other than
        /// DateTime.MinValue; each failure shows an error box and returns false, so DoStartRunning
        /// starts nothing.
        /// </summary>
        private bool PrepareFiles()
        {
            try
            {
                WHelper.EnsureDirectory(this.Param.InstructionInputDir);
            }
            catch (Exception e)
            {
                MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_ScanDirectoryInitializationFailed", WordsType.Colon | WordsType.SpaceAfter)}{e.Message}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                return false;
            }
            if (this.Param.ExecuteTime == DateTime.MinValue)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputValidRunningTime"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                return false;
            }
            return true;
        }

        private void DoStartRunning()
        {
            this.Param.LoadUIParam();
            // The percent must lie in (0, 100]; for example, 0 or 150 only shows a message, and no
            // timer or scanner is created.
            if (!(this.Param.Percent > 0 && this.Param.Percent <= 100))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_RatioOfFundUsingShouldBeGreaterThan0AndLessThan100"), ResourcesHelper.GetResource("Res_Remind"));
                return;
            }
            try
            {
                // Clearing first keeps an earlier scanner or timer from running alongside the new
                // one.
                this.Clear();
                if (this.PrepareFiles())
                {
                    this.StartTimer = new DispatcherTimer();
                    this.StartTimer.Interval = TimeSpan.FromSeconds(1);
                    this.StartTimer.Tick += StartTimer_Tick;
                    // TryStart is also called at once, so a start time already reached launches
                    // the scanner without waiting for a tick; IsWaiting is set before that call
                    // because TryStart resets it on success.
                    this.StartTimer.Start();
                    this.IsWaiting = true;
                    this.TryStart();
                    // Parameters are saved only after the directory and time checks pass.
                    this.Param.SaveUIParam();
                }
            }
            catch (Exception e)
            {
                MessageBoxUtils.WPFMessageBox.Show(e.Message, ResourcesHelper.GetResource("Res_Remind"));
                // Any failure during start-up is shown, and the timer or scanner created so far is
                // stopped.
                this.Clear();
                this.IsWaiting = false;
            }
        }

        private DispatcherTimer StartTimer { get; set; }

        /// <summary>
        /// Each tick only queues a TryStart check on the application dispatcher.
        /// </summary>
        private void StartTimer_Tick(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                this.TryStart();
            });
        }

        private void TryStart()
        {
            // Only the time of day is compared, as HHmmss integers, so the date part of
            // ExecuteTime is ignored; for example, 09:30:00 becomes 93000, and the scan starts at
            // the first check at or after that clock time.
            int currentTime = Int32.Parse(DateTime.Now.ToString("HHmmss"));
            int startTime = Int32.Parse(this.Param.ExecuteTime.ToString("HHmmss"));
            if (currentTime >= startTime)
            {
                // The scanner reads files with the open-strategy reader, so only one- or
                // three-column lines become instructions.
                this.Scaner = new UniversalInstructionScanner(this.Param.InstructionInputDir, 500, new StrategyOpenUniversalInstructionReader(), false);
                this.Scaner.InstructionReadEvent += (x) =>
                {
                    // Each batch is grouped under an "account_type" key. Instructions whose file
                    // name doesn't parse, or whose account is neither stock nor credit, are
                    // collected for one alert per name and never executed.
                    Dictionary<string, List<UniversalInstruction>> acctMap = new Dictionary<string, List<UniversalInstruction>>();
                    HashSet<string> invalidAcct = new HashSet<string>();
                    HashSet<string> unsupportedAcct = new HashSet<string>();
                    foreach (var item in x)
                    {
                        item.SourceChannel = this.SourceChannel;
                        var acctTuple = this.ParseAccountFromFileName(item.SourceGroup);
                        if (acctTuple != null)
                        {
                            item.Account = acctTuple[0];
                            item.AcctType = acctTuple[1];
                            if (CATSBizBase.IsStockAcct(item.AcctType) || CATSBizBase.IsCreditAcct(item.AcctType))
                            {
                                var key = $"{item.Account}_{item.AcctType}";
                                if (!acctMap.ContainsKey(key)) acctMap[key] = new List<UniversalInstruction>();
                                acctMap[key].Add(item);
                            }
                            else
                            {
                                unsupportedAcct.Add($"{item.Account}({item.AcctType})");
                            }
                        }
                        else
                        {
                            invalidAcct.Add(item.SourceGroup);
                        }
                        // Every instruction gets trade side "1", including those left out of the
                        // account groups.
                        item.TradeSide = "1";
                    }
                    if (invalidAcct.Count > 0)
                    {
                        foreach (var acct in invalidAcct)
                        {
                            ClientAlertManager.Singleton.AppendLocalAlert($"{ResourcesHelper.GetResource("Res_ImportedFileName")}\"{acct}\"{ResourcesHelper.GetResource("Res_WrongFormat")}", "");
                        }
                    }
                    if (unsupportedAcct.Count > 0)
                    {
                        foreach (var acct in unsupportedAcct)
                        {
                            ClientAlertManager.Singleton.AppendLocalAlert(
                                ResourcesHelper.GetResource("Res_AccountForImportingFiles", WordsType.SpaceAfter) +
                                acct + ResourcesHelper.GetResource("Res_NoOnlyStockAccount", WordsType.SpaceBefore), "");
                        }
                    }
                    foreach (var pair in acctMap)
                    {
                        // The split is exact because both parts came from an underscore split of
                        // the file name and so contain no '_'.
                        var list = pair.Key.Split('_');
                        string account = list[0];
                        string acctType = list[1];
                        // Each group is sized asynchronously and run in sequence only when sizing
                        // reports success; a failed group is dropped without an alert.
                        this.AllocateAmountToInstructions(pair.Value, acctType, account, (ret) =>
                        {
                            if (ret)
                            {
                                UniversalAPI.SequenceExecuteInstructions(pair.Value);
                            }
                        });
                    }
                };
                this.Scaner.CancelInstructionReadEvent += (x) =>
                {
                    // Each non-empty cancelled source ID stops the first strategy instance with
                    // that SourceID, iterating the shared collection under the manager's lock.
                    var manager = StrategyViewModelFactory.GetInstance().CreateFullInstancesView();
                    foreach (var item in x)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            lock (manager.SyncObject)
                            {
                                foreach (StrategyInstanceViewModel vm in manager.SourceCollection)
                                {
                                    if (vm.SourceID == item)
                                    {
                                        vm.DoOperation(StrategyOperationType.Stop, null);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                };
                this.Scaner.StartAutoScan();
                this.IsRunning = true;
                this.IsWaiting = false;
                // The start timer is stopped and dropped once the scanner is live, so later ticks
                // cannot build a second scanner.
                if (this.StartTimer != null)
                {
                    this.StartTimer.Stop();
                    this.StartTimer = null;
                }
            }
        }

        /// <summary>
        /// Parse account info from file name.
        /// </summary>
        /// <param name="fileName">imported file name</param>
        /// <returns>
        /// returned account String array, array element: 0: account id, 1: account type
        /// return null if failed
        /// </returns>
        private string[] ParseAccountFromFileName(string fileName)
        {
            // For example, "A_B_rest" gives {"A", "B"} and extra parts are ignored; a name without
            // '_' returns null.
            if (!string.IsNullOrEmpty(fileName))
            {
                var splits = fileName.Split('_');
                if (splits.Length >= 2)
                {
                    return new string[] { splits[0], splits[1] };
                }
            }
            return null;
        }

        /// <summary>
        /// The callback parameter: true if success, false if failed.
        /// </summary>
        private void AllocateAmountToInstructions(
            IEnumerable<UniversalInstruction> instructions,
            string acctType,
            string account,
            Action<bool> callback)
        {
            // A null or empty group reports false, so nothing from it is executed.
            if (instructions == null || instructions.Count() == 0)
            {
                callback?.Invoke(false);
                return;
            }

            TargetQtyCalculate calculator = new TargetQtyCalculate(
                instructions.Select(x => x.SymbolFull),
                acctType,
                account);
            // Param.Percent is passed unchanged; the calculator scales the account's enabled
            // balance by it and replies through the lambda, possibly later from a timer.
            calculator.Calculate(this.Param.Percent, dict =>
            {
                if (dict == null)
                {
                    callback?.Invoke(false);
                    return;
                }
                foreach (var item in dict)
                {
                    // Each quantity is stored as text on the first instruction with that symbol,
                    // so with a repeated symbol only the first one is set here.
                    instructions.FirstOrDefault(x => x.SymbolFull == item.Key).TargetQty = item.Value.ToString();
                }
                callback?.Invoke(true);
            });
        }

        private void Clear()
        {
            // Either field may be null, so Clear works in any state and leaves both null.
            if (this.Scaner != null)
            {
                this.Scaner.StopAutoScan();
                this.Scaner = null;
            }
            if (this.StartTimer != null)
            {
                this.StartTimer.Stop();
                this.StartTimer = null;
            }
        }

        /// <summary>
        /// Stamped on every instruction read by the scanner.
        /// </summary>
        public string SourceChannel { get; private set; }
    }
}
