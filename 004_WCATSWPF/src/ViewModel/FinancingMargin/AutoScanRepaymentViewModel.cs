/*
 * Drives the auto-scan repayment screen: it starts and stops a pipeline that reads payment
 * instruction CSV files from a directory, processes them and lists the resulting orders. Start
 * opens the settings dialog, and confirming it calls DoStartRunning. That method reloads
 * parameters, prepares files, builds the input and the processor, wires their events, offers the
 * files already present for review and runs the processor. Processor events are marshalled through
 * the dispatcher before they touch Orders or WaitingInstructionCount. Clear tears down the
 * processor and then the input, and it runs before every start and on every stop, so at most one
 * pipeline is held. RefreshView filters and sorts OrderView over Orders on demand.
 */
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using DordeRo;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.IO;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AutoScanRepaymentViewModel : BaseViewModel
    {
        private PaymentInstructionProcess _InstructionProcess;
        private bool _JustShowErrorOrder = false;
        private ICommand _ClearShowOrdersCommand;
        private bool _IsRunning;
        /// <summary>
        /// Set from the processor's WaitingEvent; a non-zero value makes the Stop command ask for
        /// confirmation.
        /// </summary>
        private int _WaitingInstructionCount;
        private ICommand _StartStopCommand;
        private ICommand _SetParamCommand;
        private ICommand _ClearAllFileCommand;

        /// <summary>
        /// A separate instance from the settings dialog's Param. It is reloaded from config at
        /// start, so values saved in the dialog reach it only through the config store.
        /// </summary>
        private AutoScanRepaymentParam _Param = new AutoScanRepaymentParam();

        public ListCollectionView RepaymentView { get; private set; }

        public AutoScanRepaymentParam Param
        {
            get
            {
                return _Param;
            }

            set
            {
                if (!ReferenceEquals(_Param, value))
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }

        public string Title
        {
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// Scanner for the instruction directory; DoStartRunning creates it and Clear closes it and
        /// sets it to null.
        /// </summary>
        PaymentCSVFileInstructionInput InstructionInput { get; set; }

        /// <summary>
        /// Change-notified so bindings see the current processor; it is null whenever no pipeline
        /// is running.
        /// </summary>
        public PaymentInstructionProcess InstructionProcess
        {
            get
            {
                return _InstructionProcess;
            }
            set
            {
                if (!ReferenceEquals(_InstructionProcess, value))
                {
                    _InstructionProcess = value;
                    OnPropertyChanged(nameof(InstructionProcess));
                }
            }
        }

        public bool JustShowErrorOrder
        {
            get { return _JustShowErrorOrder; }
            set
            {
                if (_JustShowErrorOrder != value)
                {
                    _JustShowErrorOrder = value;
                    OnPropertyChanged(nameof(JustShowErrorOrder));

                    // The refresh is posted to the UI thread about 100 ms later instead of running
                    // inside this setter.
                    Task.Delay(100).ContinueWith(x =>
                    {
                        App.Current.Dispatcher.BeginInvoke(() => this.RefreshView());
                    });
                }
            }
        }

        private bool _IsAscendingSort = true;
        public bool IsAscendingSort
        {
            get
            {
                return this._IsAscendingSort;
            }
            set
            {
                if (this._IsAscendingSort != value)
                {
                    this._IsAscendingSort = value;
                    OnPropertyChanged(nameof(this.IsAscendingSort));
                    Task.Delay(100).ContinueWith(x =>
                    {
                        App.Current.Dispatcher.BeginInvoke(() => this.RefreshView());
                    });
                }
            }
        }

        public ICommand ClearShowOrdersCommand
        {
            get
            {
                if (_ClearShowOrdersCommand == null)
                {
                    _ClearShowOrdersCommand = new RelayCommand(param =>
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            // Only clears the displayed list; a running pipeline is untouched and
                            // keeps appending orders.
                            this.Orders.Clear();
                        });
                    });
                }

                return _ClearShowOrdersCommand;
            }
        }

        public ListCollectionView OrderView { get; private set; }

        /// <summary>
        /// Becomes true only after a successful start, and false on stop, on force stop and on a
        /// failed start.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return this._IsRunning;
            }
            set
            {
                if (this._IsRunning != value)
                {
                    this._IsRunning = value;
                    this.OnPropertyChanged(nameof(this.IsRunning));
                }
            }
        }

        public int WaitingInstructionCount
        {
            get
            {
                return this._WaitingInstructionCount;
            }
            set
            {
                if (this._WaitingInstructionCount != value)
                {
                    this._WaitingInstructionCount = value;
                    this.OnPropertyChanged(nameof(this.WaitingInstructionCount));
                }
            }
        }

        /// <summary>
        /// Bound through OrderView; it is changed only inside dispatcher callbacks or commands, so
        /// every change happens on the UI thread.
        /// </summary>
        ObservableCollection<IPaymentOrder> _Orders = new ObservableCollection<IPaymentOrder>();
        public ObservableCollection<IPaymentOrder> Orders => this._Orders;

        /// <summary>
        /// Loads saved parameters so bound fields show the stored configuration before any run.
        /// OrderView is the view whose filter and sort RefreshView changes.
        /// </summary>
        public AutoScanRepaymentViewModel(string title)
        {
            this.Title = title;
            Param.LoadUIParam();

            this.OrderView = new ListCollectionViewEx(Orders);
        }

        /// <summary>
        /// Stops and releases any pipeline without the waiting-instruction confirmation that the
        /// Stop command asks for.
        /// </summary>
        public void ForceStop()
        {
            WHelper.AppendEventLog(LogLevel.Debug, $"payment csv stop auto scan if running");

            this.Clear();
            this.IsRunning = false;
        }

        private void RefreshView()
        {
            // DeferRefresh batches the filter and sort changes below into a single refresh when
            // the using block ends.
            using (this.OrderView.DeferRefresh())
            {
                if (JustShowErrorOrder)
                {
                    // The filter is installed only once. Live filtering on ErrorMsg lets the view
                    // re-evaluate an order when its error text changes after the order was added.
                    if (this.OrderView.Filter == null)
                    {
                        this.OrderView.IsLiveFiltering = true;
                        this.OrderView.LiveFilteringProperties.Add(nameof(IPaymentOrder.ErrorMsg));
                        this.OrderView.Filter = (item) =>
                        {
                            return item is IPaymentOrder order && !string.IsNullOrEmpty(order.ErrorMsg);
                        };
                    }
                }
                else
                {
                    this.OrderView.IsLiveFiltering = false;
                    this.OrderView.LiveFilteringProperties.Clear();
                    this.OrderView.Filter = null;
                }

                // Descending puts the newest Time first. Ascending uses no sort at all, so orders
                // keep insertion order, which matches Time order only if they arrive in time
                // sequence.
                if (!IsAscendingSort && this.OrderView.SortDescriptions.Count == 0)
                {
                    this.OrderView.SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(IPaymentOrder.Time), System.ComponentModel.ListSortDirection.Descending));
                }
                else if (IsAscendingSort && this.OrderView.SortDescriptions.Count > 0)
                {
                    this.OrderView.SortDescriptions.Clear();
                }
            }
        }

        /// <summary>
        /// Returns true when stopping may proceed: at once if nothing is waiting, otherwise only if
        /// the user answers Yes.
        /// </summary>
        private bool QueryWaitingInstruction()
        {
            if (WaitingInstructionCount > 0)
            {
                var result = WPFMessageBox.Show(
                    ResourcesHelper.GetResource("Res_ThereIsSpeedLimitCommandBeingSentDoYouWantToStopIt"),
                    ResourcesHelper.GetResource("Res_Remind"),
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Information);

                if (result == MessageBoxResult.Yes)
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        private void DoStartRunning()
        {
            // Reloads parameters because the settings dialog saved them to config through its own
            // Param instance.
            Param.LoadUIParam();

            try
            {
                // Any previous pipeline is stopped first, so a second start does not leave two
                // processors scanning.
                this.Clear();

                try
                {
                    if (!CheckDBFFileExtension())
                    {
                        return;
                    }
                }
                catch (Exception exc)
                {
                    WPFMessageBox.ShowError(exc);
                    return;
                }

                if (PrepareFiles())
                {
                    // The interval is clamped to at least 5, so a stored 0 becomes 5 and 500 stays
                    // 500. A long above int.MaxValue wraps on the cast, and a negative result is
                    // raised to 5.
                    this.InstructionInput = new PaymentCSVFileInstructionInput(Param.InstructionFileDir, Math.Max((int)Param.InstructionScanInterval, 5));
                    // Invalid instructions go to a writer on the configured result DBF; the
                    // StopedEvent handler below closes that writer.
                    this.InstructionProcess = new PaymentInstructionComprehensiveProcessEx(this.InstructionInput, new PaymentInvalidInstructionWriter(Param.ProcessingResultFile));

                    this.InstructionProcess.ProcessedOrdersEvent += (orders) =>
                    {
                        // Each batch is appended on the UI thread because Orders backs the bound
                        // OrderView.
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            foreach (var item in orders)
                            {
                                this.Orders.Add(item);
                            }
                        });
                    };

                    ((PaymentInstructionComprehensiveProcessEx)this.InstructionProcess).WaitingEvent += (count) =>
                    {
                        // WaitingEvent exists only on the Ex subclass, hence the cast; the count
                        // drives a bound property, so it is set on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            this.WaitingInstructionCount = count;
                        });
                    };

                    // Closes the result writer whenever this processor raises StopedEvent.
                    this.InstructionProcess.StopedEvent += (sender, arg) =>
                    {
                        (sender as PaymentInstructionProcess).CloseWriter();
                    };

                    // Files already in the directory are offered for review before the processor
                    // runs, so the user can ignore them instead of processing them.
                    ReadAndEnqueueInstructions(true);

                    this.InstructionProcess.RunProcess();

                    // IsRunning is set and parameters are saved only after RunProcess returns. An
                    // exception anywhere above goes to the outer catch, which tears everything
                    // down and leaves IsRunning false.
                    this.IsRunning = true;
                    Param.SaveUIParam();
                }
            }
            catch (Exception exc)
            {
                WPFMessageBox.Show(exc.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                this.Clear();
                this.IsRunning = false;
            }
        }


        public ICommand StartStopCommand
        {
            get
            {
                if (_StartStopCommand == null)
                {
                    _StartStopCommand = new RelayCommand(param =>
                    {
                        // start
                        if (this.IsRunning == false)
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "start csv payment auto scan");
                            // The dialog is opened from a dispatcher callback about 50 ms later,
                            // so the command returns before the modal window is shown.
                            Task.Delay(50).ContinueWith(action => 
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    var settingDialogModel = new AutoScanRepaymentSettingViewModel();
                                    // Replaces the default Res_Save key, so this dialog's confirm
                                    // text differs from the plain settings dialog opened by
                                    // SetParamCommand.
                                    settingDialogModel.ConfirmText = "Res_Running";
                                    // Width is 800 when LocalizationHelper.Singleton.IsZh is true
                                    // and 900 otherwise; Invoke on the UI thread runs the lambda
                                    // inline.
                                    var dialogHost = new DefaultWindow
                                    {
                                        Title = ResourcesHelper.GetResource("Res_StartAutoScan"),
                                        ShowInTaskbar = false,
                                        ResizeMode = ResizeMode.NoResize,
                                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                        Owner = Application.Current.MainWindow,
                                        Width = App.Current.Dispatcher.Invoke(() => { return LocalizationHelper.Singleton.IsZh ? 800 : 900; }),
                                        Height = 300,
                                        Content = settingDialogModel,
                                    };

                                    settingDialogModel.RequestClose += (a, b) =>
                                    {
                                        dialogHost.Close();
                                    };

                                    // Scanning starts only through ConfirmEvent, so closing the
                                    // dialog any other way leaves the pipeline stopped.
                                    settingDialogModel.ConfirmEvent += (a, b) => 
                                    {
                                        this.DoStartRunning();
                                    };

                                    dialogHost.ShowDialog();
                                });
                            });
                        }
                        else // stop
                        {
                            // Stop performs the same teardown as ForceStop, but asks first when
                            // instructions are still waiting.
                            if (this.QueryWaitingInstruction())
                            {
                                WHelper.AppendEventLog(LogLevel.Debug, "stop csv payment auto scan");
                                this.Clear();
                                this.IsRunning = false;
                            }
                        }
                    });
                }

                return _StartStopCommand;
            }
        }

        /// <summary>
        /// Does nothing when no pipeline exists or no files are found. With needConfirm true it
        /// shows a modal review dialog: files the user ignores are marked done and nothing is
        /// enqueued, and otherwise every listed file is read and enqueued.
        /// </summary>
        private void ReadAndEnqueueInstructions(bool needConfirm)
        {
            if (InstructionInput == null || InstructionProcess == null)
            {
                return;
            }

            var files = InstructionInput.GetInstructionFiles();
            if (files != null && files.Count > 0)
            {
                if (needConfirm)
                {
                    var igonre = false;
                    var dialog = new PaymentFileHandleDialog(files);
                    var dialogHost = new DefaultWindow
                    {
                        Title = "扫单还款还息指令文件处理",
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Width = 720,
                        Height = 640,
                        Content = dialog,
                    };
                    ExtensionWindowProperty.SetHasCloseBtn(dialogHost, false);

                    dialog.RequestClose += (o, e) =>
                    {
                        dialogHost.Close();
                    };

                    // Ignored files are marked done. The logged count is the files found minus
                    // those that failed to mark, e.g. 5 found with 1 failure logs 4.
                    dialog.IgnoreFilesEvent += (list) =>
                    {
                        var errorFiles = this.MakeFileDone(list);

                        WHelper.AppendEventLog(LogLevel.Debug, $"payment ignore instruction file count : {files.Count - (errorFiles?.Count() ?? 0)}");

                        // Set even when some files failed, so after an ignore none of the found
                        // files are enqueued.
                        igonre = true;
                        if (errorFiles.Count > 0)
                        {
                            WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_ExceptionOccurredInTheProcessOfIgnoringTheFollowingFilesPlease", WordsType.Label)}\r\n{string.Join("\r\n", errorFiles)}",
                               ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    };

                    dialogHost.ShowDialog();

                    // Runs once ShowDialog returns; closing the dialog without ignoring enqueues
                    // every file found.
                    if (!igonre)
                    {
                        this.InstructionProcess.EnqueueInstruction(this.InstructionInput.ReadInstructions(files));
                    }
                }
                else
                {
                    this.InstructionProcess.EnqueueInstruction(this.InstructionInput.ReadInstructions(files));
                }
            }
        }

        /// <summary>
        /// Marks each file done and collects the files whose marking threw. A null list gives an
        /// empty result, so the caller never receives null.
        /// </summary>
        private IList<string> MakeFileDone(IList<string> fileList)
        {
            List<string> errorFiles = new List<string>();

            if (fileList != null)
            {
                foreach (var file in fileList)
                {
                    try
                    {
                        PaymentCSVFileInstructionInput.MarkFileDone(file, false);
                    }
                    catch (Exception exc)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"Processing payment instruction file {Path.GetFileName(file)} There is an exception:{exc.Message}");
                        errorFiles.Add(file);
                    }
                }

                return errorFiles;
            }

            return new List<string>();
        }

        public ICommand SetParamCommand
        {
            get
            {
                if (_SetParamCommand == null)
                {
                    _SetParamCommand = new RelayCommand(param =>
                    {
                        var settingDialogModel = new AutoScanRepaymentSettingViewModel();
                        // While running, the dialog opens with IsManipulationEnable false and a
                        // view-only title key; saved changes reach the pipeline only at the next
                        // start, when DoStartRunning reloads them.
                        settingDialogModel.IsManipulationEnable = !this.IsRunning;
                        var dialogHost = new DefaultWindow
                        {
                            Title = settingDialogModel.IsManipulationEnable ? "Res_ParametersSetting" : "Res_ViewParameters",
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = App.Current.Dispatcher.Invoke(() => { return LocalizationHelper.Singleton.IsZh ? 800 : 900; }),
                            Height = 300,
                            Content = settingDialogModel,
                        };

                        settingDialogModel.RequestClose += (a, b) =>
                        {
                            dialogHost.Close();
                        };

                        dialogHost.ShowDialog();
                    });
                }

                return _SetParamCommand;
            }
        }

        /// <summary>
        /// A path with an extension is treated as a file and its parent directory is ensured;
        /// otherwise the path itself is ensured. E.g. "out\r.dbf" ensures "out" and "in" ensures
        /// "in". Creation errors are swallowed, and the result is whether the directory exists
        /// afterwards.
        /// </summary>
        public static bool EnsureDirectory(string fileName)
        {
            string tempDirName = fileName;
            if (!string.IsNullOrEmpty(Path.GetExtension(fileName)))
            {
                tempDirName = Path.GetDirectoryName(fileName);
            }

            try
            {
                if (!Directory.Exists(tempDirName))
                {
                    Directory.CreateDirectory(tempDirName);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception) { }

            return Directory.Exists(tempDirName);
        }

        /// <summary>
        /// Creates the result DBF from a bundled empty template when it is missing, then ensures
        /// the instruction directory. Only an exception, e.g. from the copy, makes this return
        /// false and shows an error.
        /// </summary>
        private bool PrepareFiles()
        {
            try
            {
                if (!File.Exists(this.Param.ProcessingResultFile))
                {
                    EnsureDirectory(this.Param.ProcessingResultFile);
                    // The template path is relative to the working directory, and the copy
                    // overwrites any file already at the target.
                    System.IO.File.Copy(@"CSVPaymentAutoScan\empty_files\payment_result_file.dbf", this.Param.ProcessingResultFile, true);
                }

                EnsureDirectory(this.Param.InstructionFileDir);
            }
            catch (Exception exc)
            {
                WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_DataFileInitializationFailed", WordsType.UIMessage)}{exc.Message}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        private bool CheckDBFFileExtension()
        {
            return true;
        }

        /// <summary>
        /// Stops the processor before closing the input it reads from. Both are set to null, so
        /// ReadAndEnqueueInstructions and any later Clear find no pipeline.
        /// </summary>
        private void Clear()
        {
            if (this.InstructionProcess != null)
            {
                this.InstructionProcess.StopProcess();
                this.InstructionProcess = null;
            }

            this.WaitingInstructionCount = 0;

            if (this.InstructionInput != null)
            {
                this.InstructionInput.Close();
                this.InstructionInput = null;
            }
        }

        public ICommand ClearAllFileCommand
        {
            get
            {
                if (_ClearAllFileCommand == null)
                {
                    _ClearAllFileCommand = new RelayCommand(param =>
                    {
                    });
                }

                return _ClearAllFileCommand;
            }
        }

        private ICommand _DescriptionCommand;

        public ICommand DescriptionCommand
        {
            get
            {
                if (_DescriptionCommand == null)
                {
                    _DescriptionCommand = new RelayCommand(param =>
                    {
                        // The document name is built from resource text looked up with
                        // LocalizationHelper.Chs rather than the default lookup.
                        this.OpenFile(@"doc\CSV" + ResourcesHelper.GetResource("Res_InstructionsForUsingDocumentScanningAndRepayment", LocalizationHelper.Chs) + ".docx");
                    });
                }

                return _DescriptionCommand;
            }
        }

        private ICommand _OpenCSVFormatCommand;

        public ICommand OpenCSVFormatCommand
        {
            get
            {
                if (_OpenCSVFormatCommand == null)
                {
                    _OpenCSVFormatCommand = new RelayCommand(param =>
                    {
                        this.OpenFile(@"doc\" + ResourcesHelper.GetResource("Res_CSVFileScanningRepaymentFormatInstructionsXls", LocalizationHelper.Chs));
                    });
                }

                return _OpenCSVFormatCommand;
            }
        }
        /// <summary>
        /// Opens the file with its associated application through the shell. A missing file is
        /// skipped without notice, and a launch failure is shown as an error.
        /// </summary>
        private void OpenFile(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return;
            }

            if (File.Exists(file))
            {
                try
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(file) { UseShellExecute = true });
                }
                catch (Exception exc)
                {
                    WPFMessageBox.Show(exc.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK, MessageBoxImage.Error); return;
                }
            }
        }

        private ICommand _OpenCSVSampleCommand;

        public ICommand OpenCSVSampleCommand
        {
            get
            {
                if (_OpenCSVSampleCommand == null)
                {
                    _OpenCSVSampleCommand = new RelayCommand(param =>
                    {
                        this.OpenFile(@"doc\CSV" + ResourcesHelper.GetResource("Res_DocumentScanningAndRepayment", LocalizationHelper.Chs) + ".csv");
                    });
                }

                return _OpenCSVSampleCommand;
            }
        }
    }
}
