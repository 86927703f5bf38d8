/*
 * Hosts one Python strategy editor tab. It loads and saves strategy source, runs the code as a
 * local backtest or a live run in a child Python interpreter, streams the child's stdout and
 * stderr into Logs, and passes the result CSV to Result. Both run paths follow the same order: get
 * the interpreter from ParentFrame, write the editor text to the user's file or to a timestamped
 * temp file under the library directory, register a new or resumed instance ID with the data
 * server, and start the process with the server ports as arguments. On exit they unregister the
 * ID, delete the temp file and clear IsExecuting. IsExecuting, IsLiveExecuting, PythonProcess and
 * ExecutingInstID are the state that the run, stop, pause and close-confirm paths share, and child
 * output reaches the UI only through Dispatcher.BeginInvoke.
 */
using CATSBizManager_CSharp;
using ICSharpCode.AvalonEdit;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataService;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.ClientStrategy;
using WCATSWPF.ViewModel.MarketData;
using System.Windows.Controls;
using System.Text;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    /// <summary>
    /// Serves as the frame observer through AddedToFrame, RemovedFromeFrame and PrevRemoveConfirm.
    /// The owning frame is held in ParentFrame, which may be null; every place here that
    /// dereferences it checks for null first.
    /// </summary>
    public class PythonBackTestViewModel : FloatableViewModel, IFrameViewModelObserver
    {
        private string _PythonFileName = string.Empty;
        public event EventHandler PythonFileNameChangedEvent;
        /// <summary>
        /// Path of the file the editor is bound to; an empty value means the text has not been
        /// saved yet. A new value raises PropertyChanged and then PythonFileNameChangedEvent, while
        /// assigning the same string raises nothing. The run paths treat an empty name or a sample
        /// path as a reason to run from a temp copy rather than write into that file.
        /// </summary>
        public string PythonFileName
        {
            get { return _PythonFileName; }
            set
            {
                if (_PythonFileName != value)
                {
                    _PythonFileName = value;
                    OnPropertyChanged("PythonFileName");

                    if (PythonFileNameChangedEvent != null)
                    {
                        PythonFileNameChangedEvent(this, new EventArgs());
                    }
                }
            }
        }

        private bool _IsModified = false;
        public event EventHandler ModifiedEvent;
        /// <summary>
        /// PythonEditText sets this to true on every text change, and each load or save resets it
        /// to false. The run paths read it to decide whether the editor must be written back to
        /// PythonFileName before Python starts.
        /// </summary>
        public bool IsModified
        {
            get { return _IsModified; }
            set
            {
                if (_IsModified != value)
                {
                    _IsModified = value;
                    OnPropertyChanged("IsModified");

                    if (ModifiedEvent != null)
                    {
                        ModifiedEvent(this, new EventArgs());
                    }
                }
            }
        }

        private ICommand _FileSelectCommand;
        /// <summary>
        /// The command parameter must be the TextEditor. If this tab already holds a file or is a
        /// resumed live instance, the chosen path opens in a new tab through
        /// ParentFrame.AppendNewTest and this editor stays unchanged. Otherwise the file is loaded
        /// straight into the editor, PythonFileName takes the path and IsModified is cleared. A
        /// cancelled dialog returns an empty path and nothing happens.
        /// </summary>
        public ICommand FileSelectCommand
        {
            get
            {
                if (_FileSelectCommand == null)
                {
                    _FileSelectCommand = new RelayCommand((param) =>
                    {
                        TextEditor pythonEdit = param as TextEditor;
                        
                        string filePath = SelectOpenPythonFile(string.Empty);
                        
                        if (!string.IsNullOrEmpty(filePath))
                        {
                            if (ParentFrame != null)
                            {
                                if(!string.IsNullOrEmpty(PythonFileName) || ResumeInstance != null)
                                {
                                    ParentFrame.AppendNewTest(filePath, null);
                                    return;
                                }
                            }

                            try
                            {
                                // A path that does not exist gets a reminder box. Any exception
                                // raised while loading is caught here, and no message is shown for
                                // it.
                                if (System.IO.File.Exists(filePath))
                                {
                                    pythonEdit.Load(filePath);
                                    pythonEdit.Focus();
                                    PythonFileName = filePath;
                                    IsModified = false;
                                }
                                else
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheSpecifiedFileDoesNotExist"),
                                            ResourcesHelper.GetResource("Res_Remind"), true);
                                }
                            }
                            catch(System.Exception)
                            {
                                
                            }
                        }
                    });
                }

                return _FileSelectCommand;
            }
        }

        private ICommand _SaveToFileCommand;
        /// <summary>
        /// Delegates to SaveContent, which asks for a path only when there is no file name or when
        /// the current file is a sample.
        /// </summary>
        public ICommand SaveToFileCommand
        {
            get
            {
                if (_SaveToFileCommand == null)
                {
                    _SaveToFileCommand = new RelayCommand((param) =>
                    {
                        SaveContent();
                    });
                }

                return _SaveToFileCommand;
            }
        }

        private ICommand _CloudRunCommand;
        public ICommand CloudRunCommand
        {
            get
            {
                if (_CloudRunCommand == null)
                {
                    // Opens a modal 400 by 200 window owned by the main window, with a login view
                    // model as its content. ShowDialog blocks until the window closes, either
                    // because the login result becomes 0 or because the view model asks to close.
                    _CloudRunCommand = new RelayCommand((p) =>
                    {
                        PythonBackTestLoginViewModel loginVM = new PythonBackTestLoginViewModel();
                        DefaultWindow window = new DefaultWindow
                        {
                            Title = "云端执行",
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 400,
                            Height = 200,
                            Content = loginVM
                        };

                        loginVM.LoginResultChanged += (o, e) =>
                        {
                            // A LoginResult other than 0 keeps the window open.
                            if(loginVM.LoginResult == 0)
                            {
                                window.Close();
                            }
                        };

                        loginVM.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };

                        window.ShowDialog();
                    });
                }

                return _CloudRunCommand;
            }
        }

        /// <summary>
        /// Library directory names for the two interpreter versions, CBTLib for Python 2.7 and
        /// CBTLib35 for 3.5. Both are resolved against the directory of the running assembly. Each
        /// run uses one of them as the child's working directory and as the place where temp
        /// strategy files are written.
        /// </summary>
        private readonly string _PythonLibDir = "CBTLib";
        private readonly string _PythonLibDir35 = "CBTLib35";
        /// <summary>
        /// Result CSVs go into this directory next to the assembly, and every run creates a new
        /// file.
        /// </summary>
        private readonly string _ResultDir = "CBTResult";
        /// <summary>
        /// Subdirectory of either library directory that holds sample strategies. IsSampleFile
        /// compares against it, so runs and saves do not write into a sample file.
        /// </summary>
        private readonly string _SampleDir = @"sample\backtest_and_live";
        /// <summary>
        /// Suffix of the temp backtest file. Each run prefixes it with the start time as HHmmssfff,
        /// so a run at 14:30:15.123 writes 143015123__temp_cbt_strategy__.py. Runs started in
        /// different milliseconds therefore get different names.
        /// </summary>
        private readonly string _TemplateStrategyPythonFileName = "__temp_cbt_strategy__.py";
        /// <summary>
        /// Arguments for python -m AlgoFramework: {0} is the strategy file, {1} the result CSV, {2}
        /// the instance ID, {3} the request port and {4} the subscribe port. The 3.5 variant has
        /// the same five placeholders in the same order.
        /// </summary>
        private readonly string _PythonArgumentFormat = "-m AlgoFramework --algofile=\"{0}\" --output=\"{1}\" --instid=\"{2}\" --reqport=\"{3}\" --subport=\"{4}\"";
        private readonly string _PythonArgumentFormat35 = "-m AlgoFramework --algofile=\"{0}\" --output=\"{1}\" --instid=\"{2}\" --reqport=\"{3}\" --subport=\"{4}\"";
        /// <summary>
        /// 是否sample目录下的文件.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool IsSampleFile(string fileName)
        {
            // Compares only the directory part of fileName with the sample directory under each
            // library directory. A file in a subfolder of the sample directory is therefore not
            // counted as a sample. The comparison is an exact string match, so a different letter
            // case or a trailing separator gives false. Exceptions from the path functions, such
            // as those raised for illegal characters, also end in false.
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            try
            {
                //python2.7.
                if (Path.GetDirectoryName(fileName) == Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _PythonLibDir, _SampleDir))
                {
                    return true;
                }

                //python 3.5.
                if (Path.GetDirectoryName(fileName) == Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _PythonLibDir35, _SampleDir))
                {
                    return true;
                }
            }
            catch (System.Exception)
            {
                
            }

            return false;
        }

        /// <summary>
        /// CheckFileExists is off, so the dialog can return a path that does not exist; the callers
        /// check File.Exists themselves. A cancelled dialog gives an empty string.
        /// </summary>
        private string SelectOpenPythonFile(string tb)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "python Files|*.py|All Files (*.*)|*.*";
            dialog.CheckFileExists = false;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return dialog.FileName;
            }

            return string.Empty;
        }

        public event EventHandler ExecutingEvent;
        private bool _IsExecuting = false;
        /// <summary>
        /// True from the moment a backtest or live run starts until its exit handler, not-found
        /// branch or exception path clears it. Each change calls
        /// CommandManager.InvalidateRequerySuggested, so WPF re-evaluates CanExecute of the run,
        /// stop and pause commands at once; after that ExecutingEvent is raised.
        /// </summary>
        public bool IsExecuting
        {
            get { return _IsExecuting; }
            set
            {
                if (_IsExecuting != value)
                {
                    _IsExecuting = value;
                    OnPropertyChanged("IsExecuting");
                    CommandManager.InvalidateRequerySuggested();
                    if (ExecutingEvent != null)
                    {
                        ExecutingEvent(this, new EventArgs());
                    }
                }
            }
        }

        private ICommand _ExecuteBackTestCommand;
        /// <summary>
        /// Runs the editor text as a local backtest, in this order: log the click, get the
        /// interpreter, save or copy the code to a file, clear the old result and log, build and
        /// register an instance ID, start Python with redirected streams, then read its output on
        /// background tasks. CanExecute needs the backtest privilege, a non-empty editor, no run in
        /// progress, and the candle manager neither initialising nor filling.
        /// </summary>
        public ICommand ExecuteBackTestCommand
        {
            get
            {
                if (_ExecuteBackTestCommand == null)
                {
                    _ExecuteBackTestCommand = new RelayCommand((param) =>
                    {
                        //用来记录按钮的点击次数
                        bool pyver = ParentFrame != null && ParentFrame.SelectedPythonVersion == CSFrameViewModel.Python35;
                        // Recorded on every click, before any other check, with Python35 or
                        // Python27 in the extra field.
                        ClientUsageLog.GetInstance().AppendLog(ClientUsageLogKey.Statis_BackTestExec, "", "", pyver ? ",,Python35,,," : ",,Python27,,,");
                        TextEditor pythonEdit = param as TextEditor;
                        if (pythonEdit == null || string.IsNullOrEmpty(pythonEdit.Text) && !IsExecuting)
                        {
                            return;
                        }

                        try
                        {
                            // An empty interpreter path, which is also what a missing frame gives,
                            // ends the run here. This happens before IsExecuting is set, so no
                            // state has to be undone.
                            string pythonExePath = ParentFrame != null ? ParentFrame.GetPythonInterpreter() : string.Empty;
                            if (string.IsNullOrEmpty(pythonExePath))
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_HavenTInstallPythonEnvironmentPleaseDownloadTheSoftwareOnCats"), ResourcesHelper.GetResource("Res_Remind"), true);
                                return;
                            }

                            //执行python脚本.
                            IsExecuting = true;
                            string currentDir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

                            string pythonLibDir = pyver ? _PythonLibDir35 : _PythonLibDir;

                            //生成Python源码文件.
                            string pythonFileName = string.Empty;
                            // The temp name is built on every run, even when the user's own file
                            // is used. The exit handler deletes it only if such a file exists.
                            string templateStrategyFilename = DateTime.Now.ToString("HHmmssfff") + _TemplateStrategyPythonFileName;
                            // A user file that is not a sample is run in place, after any unsaved
                            // edits are written to it. Otherwise the text goes into the
                            // timestamped temp file in the library directory, which is also the
                            // child's working directory.
                            if (!string.IsNullOrEmpty(PythonFileName) && !IsSampleFile(PythonFileName))
                            {
                                if (IsModified)
                                {
                                    pythonEdit.Save(PythonFileName);
                                    IsModified = false;
                                }

                                pythonFileName = PythonFileName;
                            }
                            else
                            {
                                //生成临时文件.
                                pythonFileName = Path.Combine(currentDir, pythonLibDir, templateStrategyFilename);
                                pythonEdit.Save(pythonFileName);
                            }

                            // The new run starts only if the chosen file exists after saving. The
                            // else branch below resets the state that was set above.
                            if (File.Exists(pythonFileName))
                            {
                                // Passing two empty strings to SetResult clears the previous
                                // result view before the new run. The log is then emptied, and the
                                // tab switches to the log (index 0).
                                Result.SetResult(string.Empty, string.Empty);
                                ClearLog();
                                LogAndResultSelectedIndex = 0;
                                IsEditExpanded = false;

                                //生成实例ID.
                                string instID = Path.GetFileNameWithoutExtension(pythonFileName) + "@"
                                                + CSExecuteInfoMng.GenerateGuid() + "@"
                                                + DateTime.Now.ToString("HHmmss");
                                // For strategy file mystrat.py the ID takes the form
                                // mystrat@GUID@143015: the file name without extension, a GUID
                                // from CSExecuteInfoMng, and the start time as HHmmss. The ID is
                                // registered with the data server before the process starts. The
                                // exit handler and the exception path both unregister it again, so
                                // it stays registered for the life of the run.
                                ExecutingInstID = instID;

                                //注册合法的InstID用于获取数据.
                                DataServiceSingleton.GetInstance().Server.RegisterLegalInstID(ExecutingInstID);

                                //生成结果ID.
                                WHelper.EnsureDirectory(Path.Combine(currentDir, _ResultDir));
                                // The name is BTResult_ followed by the current time as
                                // yyyyMMddHHmmssffff, an 18-digit stamp. The result directory is
                                // created first, so the child can write the file there.
                                string resultFileName = Path.Combine(currentDir, _ResultDir, "BTResult_" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".csv");

                                //开启Python进程.
                                string formatStr = pyver ? _PythonArgumentFormat35 : _PythonArgumentFormat;
                                // The ports of the data service's request server and publishing
                                // server become the reqport and subport arguments.
                                string pythonArguments = string.Format(formatStr, pythonFileName, resultFileName,
                                                                    instID, DataServiceSingleton.GetInstance().Server.Port,
                                                                    DataServiceSingleton.GetInstance().PubServer.Port);
                                WHelper.AppendEventLog(LogLevel.Info, $"run back test by {pythonExePath} with args: {pythonArguments}");
                                // Stdout and stderr are redirected and decoded as GBK for Python
                                // 3.5 and as UTF-8 for 2.7. CreateNoWindow means no console
                                // appears. Stdin is redirected too, and it gets one empty line
                                // right after the start.
                                PythonProcess = Process.Start(new ProcessStartInfo(pythonExePath, pythonArguments)
                                {
                                    UseShellExecute = false,
                                    RedirectStandardOutput = true,
                                    RedirectStandardError = true,
                                    RedirectStandardInput = true,
                                    StandardOutputEncoding = pyver ? Encoding.GetEncoding("gbk") : Encoding.UTF8,
                                    StandardErrorEncoding = pyver ? Encoding.GetEncoding("gbk") : Encoding.UTF8,
                                    CreateNoWindow = true,
                                    WorkingDirectory = Path.Combine(currentDir, pythonLibDir)
                                });

                                //获取Python的输出.
                                AppendLog(ResourcesHelper.GetResource("Res_StartBackTesting"));
                                // The half-second scroll timer runs only while a run is active;
                                // the exit handler stops it.
                                StartLogScrollTimer();
                                PythonProcess.StandardInput.WriteLine("");

                                // Two background tasks read stdout and stderr line by line until
                                // each stream ends, which ReadLine signals by returning null.
                                // Every line is posted to the UI thread because Logs is bound to
                                // the view. Reading both pipes at once keeps either pipe from
                                // filling up and stalling the child.
                                Task.Factory.StartNew(() =>
                                {
                                    while (true)
                                    {
                                        string output = PythonProcess.StandardOutput.ReadLine();
                                        if (output == null)
                                        {
                                            break;
                                        }

                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            AppendLog(output);
                                        }));
                                    }
                                });

                                Task.Factory.StartNew(() =>
                                {
                                    while (true)
                                    {
                                        string error = PythonProcess.StandardError.ReadLine();
                                        if (error == null)
                                        {
                                            break;
                                        }

                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            AppendLog(error);
                                        }));
                                    }
                                });

                                // A third task blocks on WaitForExit. It then sleeps one second so
                                // the reader tasks can post their last lines before the end
                                // message and cleanup run on the UI thread.
                                Task.Factory.StartNew(() =>
                                {
                                    PythonProcess.WaitForExit();
                                    System.Threading.Thread.Sleep(1000);
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        AppendLog($"{ResourcesHelper.GetResource("Res_EndOfBackTest")}({PythonProcess.ExitCode})！");
                                        StopLogScrollTimer();
                                        // Exit code 0 switches to the result tab and, 200 ms
                                        // later, loads the CSV with the frequency parsed from the
                                        // log. Process.Kill ends the child with exit code -1, so a
                                        // stop or pause from the user shows no box. Any other
                                        // nonzero code shows the failure reminder.
                                        if (PythonProcess.ExitCode == 0)
                                        {
                                            LogAndResultSelectedIndex = 1;
                                            Task.Delay(200).ContinueWith((x) =>
                                            {
                                                //执行完结果文件没有生成.
                                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                {
                                                    Result.SetResult(resultFileName, GetFrequencyFromLogs());
                                                }));
                                            });
                                        }
                                        else if (PythonProcess.ExitCode != -1)
                                        {
                                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToExecuteThePolicyPleaseCheckTheLogInformation"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        }
                                        
                                        //最后删除文件.
                                        try
                                        {
                                            // Only the temp file is deleted, so a run from the
                                            // user's own file leaves that file in place.
                                            // Exceptions during the delete are caught and ignored.
                                            if (File.Exists(Path.Combine(currentDir, pythonLibDir, templateStrategyFilename)))
                                            {
                                                File.Delete(Path.Combine(currentDir, pythonLibDir, templateStrategyFilename));
                                            }
                                        }
                                        catch (System.Exception)
                                        {

                                        }

                                        // Clearing PythonProcess and IsExecuting here, on the UI
                                        // thread, enables the run commands again and disables
                                        // Stop. The ID is unregistered next and then cleared.
                                        PythonProcess = null;
                                        IsExecuting = false;

                                        //删除合法的InstID.
                                        DataServiceSingleton.GetInstance().Server.UnRegisterLegalInstID(ExecutingInstID);
                                        ExecutingInstID = string.Empty;
                                    }));
                                });
                            }
                            else
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_StrategyCodeIsWorng"), ResourcesHelper.GetResource("Res_Remind"), true);
                                PythonProcess = null;
                                ExecutingInstID = string.Empty;
                                IsExecuting = false;
                            }
                        }
                        catch (System.Exception exp)
                        {
                            // Handles any exception in the steps above, including a failed
                            // Process.Start. It shows the message, unregisters whatever
                            // ExecutingInstID holds and resets the run state, so the run commands
                            // become usable again.
                            WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_ExecutionPolicyException", WordsType.Colon | WordsType.Space) + "{0}！", exp.Message), ResourcesHelper.GetResource("Res_Remind"), true);
                            PythonProcess = null;

                            //删除合法的InstID.
                            DataServiceSingleton.GetInstance().Server.UnRegisterLegalInstID(ExecutingInstID);
                            ExecutingInstID = string.Empty;
                            IsExecuting = false;
                        }
                    },
                    (param) =>
                    {
                        //可用条件：1) 未在执行 2）编辑器中有内容
                        TextEditor pythonEdit = param as TextEditor;
                        return IsBackTestEnable && pythonEdit != null && !string.IsNullOrEmpty(pythonEdit.Text)
                            && !IsExecuting && !CandlesManage.IsInitialing &&
                            !CandlesManage.IsFilling;
                    });
                }

                return _ExecuteBackTestCommand;
            }
        }

        #region Python Backtest Live
        /// <summary>
        /// Temp file suffix for live runs. It gets the same HHmmssfff prefix as backtest files, so
        /// the two kinds never share a name.
        /// </summary>
        private readonly string _TemplateLiveStrategyPythonFileName = "__temp_cbt_livestrategy__.py";
        /// <summary>
        /// Live runs use AlgoFrameworkLive and add {3}, the recover flag. The flag is "true" only
        /// when a stored instance is being resumed; the ports move to {4} and {5}. The 3.5 variant
        /// has the same placeholders.
        /// </summary>
        private readonly string _LivePythonArgumentFormat = "-m AlgoFrameworkLive --algofile=\"{0}\"  --output=\"{1}\" --instid=\"{2}\" --recover=\"{3}\" --reqport=\"{4}\" --subport=\"{5}\"";
        private readonly string _LivePythonArgumentFormat35 = "-m AlgoFrameworkLive --algofile=\"{0}\"  --output=\"{1}\" --instid=\"{2}\" --recover=\"{3}\" --reqport=\"{4}\" --subport=\"{5}\"";


        private bool _IsLiveExecuting = false;
        /// <summary>
        /// Set together with IsExecuting, and only for live runs. StopCommand reads it to choose
        /// between StopLive and StopBackTest, and PauseLiveCommand needs both flags. Unlike
        /// IsExecuting it raises no extra event.
        /// </summary>
        public bool IsLiveExecuting
        {
            get { return _IsLiveExecuting; }
            set
            {
                if (_IsLiveExecuting != value)
                {
                    _IsLiveExecuting = value;
                    OnPropertyChanged("IsLiveExecuting");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private BTLiveInstance _ResumeInstance = null;
        /// <summary>
        /// Set only by the BTLiveInstance constructor. When present, a live run reuses its InstID
        /// and passes recover as true. The run is refused if the editor text no longer hashes to
        /// the stored MD5.
        /// </summary>
        public BTLiveInstance ResumeInstance
        {
            get { return _ResumeInstance; }
            private set
            {
                if (_ResumeInstance != value)
                {
                    _ResumeInstance = value;
                    OnPropertyChanged("ResumeInstance");
                }
            }
        }

        private Process _PythonProcess = null;
        /// <summary>
        /// Child process of the current run, or null when idle. The exit handlers, the not-found
        /// branches and the exception paths all set it back to null, and the stop and pause methods
        /// check it before calling Kill.
        /// </summary>
        public Process PythonProcess
        {
            get { return _PythonProcess; }
            private set
            {
                if (_PythonProcess != value)
                {
                    _PythonProcess = value;
                    OnPropertyChanged("PythonProcess");
                }
            }
        }

        private string _ExecutingInstID = string.Empty;
        /// <summary>
        /// ID registered with the data server for the current run, and empty when idle.
        /// UpdateBTLiveStatusInfo and UpdateBTLiveResultInfo ignore messages that carry any other
        /// ID.
        /// </summary>
        public string ExecutingInstID
        {
            get
            {
                return _ExecutingInstID;
            }
            private set
            {
                if (_ExecutingInstID != value)
                {
                    _ExecutingInstID = value;
                    OnPropertyChanged("ExecutingInstID");
                }
            }
        }
        
        private ICommand _ExecuteLiveCommand;
        /// <summary>
        /// For a resumed instance, the MD5 of the editor's UTF-8 text must equal the stored hash.
        /// Any edit, even to whitespace, blocks the resume with a warning. CanExecute needs the
        /// live privilege, a non-empty editor and no run in progress; unlike the backtest command,
        /// it does not look at the candle manager.
        /// </summary>
        public ICommand ExecuteLiveCommand
        {
            get
            {
                if (_ExecuteLiveCommand == null)
                {
                    _ExecuteLiveCommand = new RelayCommand((param) =>
                    {
                        //用来记录按钮的点击次数
                        bool pyver = ParentFrame != null && ParentFrame.SelectedPythonVersion == CSFrameViewModel.Python35;
                        ClientUsageLog.GetInstance().AppendLog(ClientUsageLogKey.Statis_BackTestExecLive, "", "", pyver ? ",,Python35,,," : ",,Python27,,,");
                        var pythonEdit = param as TextEditor;
                        if (ResumeInstance != null &&
                            WHelper.GetMD5Hash(Encoding.UTF8.GetBytes(pythonEdit.Text)) != ResumeInstance.MD5)
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheSourceCodeContentOfThePolicyHasBeenModifiedWhichIs"),
                                ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                        ExecuteLive(param as TextEditor);
                    },
                    (param) =>
                    {
                        //可用条件：1) 未在执行 2）编辑器中有内容
                        var pythonEdit = param as TextEditor;
                        return IsLiveEnable && pythonEdit != null && !string.IsNullOrEmpty(pythonEdit.Text)
                        && !IsExecuting;
                    });
                }

                return _ExecuteLiveCommand;
            }
        }

        private ICommand _StopCommand;
        /// <summary>
        /// Enabled while any run is active. A live run goes through StopLive, which also marks the
        /// stored instance finished; a backtest only has its process killed.
        /// </summary>
        public ICommand StopCommand
        {
            get
            {
                if (_StopCommand == null)
                {
                    _StopCommand = new RelayCommand((param) =>
                    {
                        
                        if (IsLiveExecuting)
                        {
                            StopLive();
                        }
                        else
                        {
                            StopBackTest();
                        }
                    },
                    (param) =>
                    {
                        return IsExecuting;
                    });
                }

                return _StopCommand;
            }
        }

        private ICommand _PauseLiveCommand;
        /// <summary>
        /// Enabled only during a live run. It kills the process and leaves the stored instance
        /// status as it was, unlike StopLive, which marks it finished.
        /// </summary>
        public ICommand PauseLiveCommand
        {
            get
            {
                if (_PauseLiveCommand == null)
                {
                    _PauseLiveCommand = new RelayCommand((param) =>
                    {
                        PauseLive();
                    },
                    (param) =>
                    {
                        return IsLiveExecuting && IsExecuting;
                    });
                }

                return _PauseLiveCommand;
            }
        }

        // ReSharper disable once FunctionComplexityOverflow
        private void ExecuteLive(TextEditor pythonEdit)
        {
            // Follows the backtest path with three differences. When resuming, the instance ID
            // comes from ResumeInstance. The instance is recorded in BTLiveInstanceInfoMng before
            // launch: appended when new, or its last-run time updated when resumed. Results are
            // set through UpdateBTLiveResultInfo rather than read from the result file at exit.
            if (pythonEdit == null || string.IsNullOrEmpty(pythonEdit.Text) && !IsExecuting)
            {
                return;
            }

            try
            {
                string pythonExePath = ParentFrame != null ? ParentFrame.GetPythonInterpreter() : string.Empty;
                if (string.IsNullOrEmpty(pythonExePath))
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_HavenTInstallPythonEnvironmentPleaseDownloadTheSoftwareOnCats"), ResourcesHelper.GetResource("Res_Remind"), true);
                    return;
                }

                //执行python脚本.
                IsExecuting = true;
                // Both flags are set before any file work, so the not-found branch and the catch
                // below clear both of them.
                IsLiveExecuting = true;

                string currentDir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

                bool pyver = ParentFrame != null && ParentFrame.SelectedPythonVersion == CSFrameViewModel.Python35;
                string pythonLibDir = pyver ? _PythonLibDir35 : _PythonLibDir;

                //生成Python源码文件.
                string pythonFileName = string.Empty;
                // Temp live file name, for example 143015123__temp_cbt_livestrategy__.py for a run
                // at 14:30:15.123. It is written only when there is no user file or the file is a
                // sample.
                string templateLiveFileName = DateTime.Now.ToString("HHmmssfff") + _TemplateLiveStrategyPythonFileName;
                if (!string.IsNullOrEmpty(PythonFileName) && !IsSampleFile(PythonFileName))
                {
                    if (IsModified)
                    {
                        pythonEdit.Save(PythonFileName);
                        IsModified = false;
                    }

                    pythonFileName = PythonFileName;
                }
                else
                {
                    //生成Live执行临时文件.
                    pythonFileName = Path.Combine(currentDir, pythonLibDir, templateLiveFileName);
                    pythonEdit.Save(pythonFileName);
                }

                if (File.Exists(pythonFileName))
                {
                    ClearLog();
                    LogAndResultSelectedIndex = 0;
                    IsEditExpanded = false;

                    //生成实例ID.
                    string instID = (ResumeInstance == null)
                        ? Path.GetFileNameWithoutExtension(pythonFileName) + "@"
                                + CSExecuteInfoMng.GenerateGuid() + "@" + DateTime.Now.ToString("HHmmss")
                                : ResumeInstance.InstID;
                    // A resumed run keeps its stored ID, so status updates go to the existing
                    // record. A new run builds name@GUID@HHmmss in the same way as a backtest.
                    ExecutingInstID = instID;

                    //注册合法的InstID用于获取数据.
                    DataServiceSingleton.GetInstance().Server.RegisterLegalInstID(ExecutingInstID);

                    //生成结果ID.
                    WHelper.EnsureDirectory(Path.Combine(currentDir, _ResultDir));
                    // Live results use the prefix BTLiveResult_ with the same 18-digit
                    // yyyyMMddHHmmssffff stamp.
                    string resultFileName = Path.Combine(currentDir, _ResultDir,
                        "BTLiveResult_" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".csv");

                    if (ResumeInstance == null)
                    {
                        // A new instance is stored with status Ready, the source text, the MD5 of
                        // its UTF-8 bytes, the file path, and the current time as yyyyMMdd HHmmss
                        // in both time fields. That MD5 is the value a later resume compares
                        // against.
                        BTLiveInstanceInfoMng.GetInstance().AppendInst(instID, BTLiveInstanceInfoMng.Status_Ready,
                            pythonEdit.Text, WHelper.GetMD5Hash(Encoding.UTF8.GetBytes(pythonEdit.Text)), pythonFileName,
                            DateTime.Now.ToString("yyyyMMdd HHmmss"), 
                            DateTime.Now.ToString("yyyyMMdd HHmmss"));
                    }
                    else
                    {
                        BTLiveInstanceInfoMng.GetInstance().UpdateLastRunTime(ResumeInstance.InstID,
                            DateTime.Now.ToString("yyyyMMdd HHmmss"));
                    }
                    
                    // The recover flag is passed to Python as the literal text true or false.
                    string resumeArgs = (ResumeInstance != null) ? "true" : "false";
                    string formatStr = pyver ? _LivePythonArgumentFormat35 : _LivePythonArgumentFormat;
                    string pythonArguments = string.Format(formatStr, pythonFileName, resultFileName,
                         instID, resumeArgs, DataServiceSingleton.GetInstance().Server.Port, 
                         DataServiceSingleton.GetInstance().PubServer.Port);

                    //开启Python进程.
                    WHelper.AppendEventLog(LogLevel.Info, $"run back test live by {pythonExePath} width args: {pythonArguments}");
                    // Same process settings as the backtest: redirected streams, GBK or UTF-8
                    // decoding by version, no window, and the library directory as working
                    // directory.
                    PythonProcess = Process.Start(new ProcessStartInfo(pythonExePath, pythonArguments)
                    {
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        RedirectStandardInput = true,
                        StandardOutputEncoding = pyver ? Encoding.GetEncoding("gbk") : Encoding.UTF8,
                        StandardErrorEncoding = pyver ? Encoding.GetEncoding("gbk") : Encoding.UTF8,
                        CreateNoWindow = true,
                        WorkingDirectory = Path.Combine(currentDir, pythonLibDir)
                    });

                    //获取Python的输出.
                    AppendLog(ResourcesHelper.GetResource("Res_StartMakingFirmOffer"));
                    StartLogScrollTimer();
                    PythonProcess.StandardInput.WriteLine("");

                    Task.Factory.StartNew(() =>
                    {
                        while (true)
                        {
                            string output = PythonProcess.StandardOutput.ReadLine();
                            if (output == null)
                            {
                                break;
                            }

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AppendLog(output);
                            }));
                        }
                    });

                    Task.Factory.StartNew(() =>
                    {
                        while (true)
                        {
                            string error = PythonProcess.StandardError.ReadLine();
                            if (error == null)
                            {
                                break;
                            }

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AppendLog(error);
                            }));
                        }
                    });

                    // Waits for the live process to exit and posts the cleanup to the UI thread.
                    // This handler leaves the stored instance status as it is; status changes come
                    // from StopLive and UpdateBTLiveStatusInfo.
                    Task.Factory.StartNew(() =>
                    {
                        PythonProcess.WaitForExit();
                        System.Threading.Thread.Sleep(1000);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AppendLog($"{ResourcesHelper.GetResource("Res_EndOfFirmOffer")}({PythonProcess.ExitCode})！");
                            StopLogScrollTimer();
                            // As with backtests, a kill from Stop or Pause gives exit code -1 and
                            // shows no failure box. Code 0 only switches to the result tab.
                            if (PythonProcess.ExitCode == 0)
                            {
                                LogAndResultSelectedIndex = 1;
                                Task.Delay(200).ContinueWith((x) =>
                                {
                                    //执行完结果文件没有生成.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                    }));
                                });
                            }
                            else if (PythonProcess.ExitCode != -1)
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToExecuteThePolicyPleaseCheckTheLogInformation"), ResourcesHelper.GetResource("Res_Remind"), true);
                            }
                            
                            //最后删除文件.
                            try
                            {
                                if (File.Exists(Path.Combine(currentDir, pythonLibDir, templateLiveFileName)))
                                {
                                    File.Delete(Path.Combine(currentDir, pythonLibDir, templateLiveFileName));
                                }
                            }
                            catch (System.Exception)
                            {

                            }

                            // Cleanup matches the backtest exit handler and also clears
                            // IsLiveExecuting, which turns the pause command off.
                            PythonProcess = null;

                            //删除合法的InstID.
                            DataServiceSingleton.GetInstance().Server.UnRegisterLegalInstID(ExecutingInstID);
                            ExecutingInstID = string.Empty;
                            IsExecuting = false;
                            IsLiveExecuting = false;
                        }));
                    });
                }
                else
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_StrategyFileCanTBeFound"), ResourcesHelper.GetResource("Res_Remind"), true);
                    PythonProcess = null;
                    ExecutingInstID = string.Empty;
                    IsExecuting = false;
                    IsLiveExecuting = false;
                }
            }
            catch (System.Exception exp)
            {
                // Any exception before or during Process.Start shows the message and clears both
                // execution flags along with the process and the ID.
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_ExecutionPolicyException", WordsType.Colon | WordsType.Space) + "{0}！", exp.Message), ResourcesHelper.GetResource("Res_Remind"), true);
                PythonProcess = null;

                //删除合法的InstID.
                DataServiceSingleton.GetInstance().Server.UnRegisterLegalInstID(ExecutingInstID);
                ExecutingInstID = string.Empty;
                IsExecuting = false;
                IsLiveExecuting = false;
            }
        }

        public void PauseLive()
        {
            // Does nothing unless a live run has a process. Exceptions from Kill, such as the one
            // raised when the process has already exited, are caught, and the exit task does the
            // usual cleanup.
            if (IsLiveExecuting && PythonProcess != null)
            {
                try
                {
                    PythonProcess.Kill();
                }
                catch (System.Exception)
                {
                }
            }
        }

        public void StopLive()
        {
            // The instance is marked Finished before the kill, so the status is written even if
            // Kill throws. The exit task then does the normal cleanup.
            if (IsLiveExecuting && PythonProcess != null)
            {
                BTLiveInstanceInfoMng.GetInstance().UpdateStatus(ExecutingInstID, BTLiveInstanceInfoMng.Status_Finished);
                try
                {
                    PythonProcess.Kill();
                }
                catch (System.Exception)
                {
                }
            }
        }


        #endregion

        #region other
        public void StopBackTest()
        {
            // Kills whichever process is running, live or backtest, and does not touch instance
            // records. The resulting exit code -1 means no failure box follows.
            if (PythonProcess != null)
            {
                try
                {
                    PythonProcess.Kill();
                }
                catch (System.Exception)
                {
                }
            }
        }

        private ICommand _ShowHisLiveInstanceCommand;
        public ICommand ShowHisLiveInstanceCommand
        {
            get
            {
                if (_ShowHisLiveInstanceCommand == null)
                {
                    _ShowHisLiveInstanceCommand = new RelayCommand((param) =>
                    {
                        ShowHisLiveInstances();
                    });
                }

                return _ShowHisLiveInstanceCommand;
            }
        }

        /// <summary>
        /// Opens the instance history as a modal 800 by 600 window and gives its view model this
        /// tab's ParentFrame. The window closes when the view model raises RequestClosing.
        /// </summary>
        private void ShowHisLiveInstances()
        {
            BTLiveInstancesViewModel vm = new BTLiveInstancesViewModel();
            vm.ParentFrame = ParentFrame;
            DefaultWindow window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_HistoryOfStrategyDemo"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.CanResizeWithGrip,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Content = vm,
                Padding = new Thickness(0, 0, 0, 8),
                Width = 800,
                Height = 600
            };

            vm.RequestClosing += (o, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Stores "0" for the PythonBackTest_HQDownloadPrompt system parameter, using WHelper's two
        /// steps of adding to a list and then saving the list.
        /// </summary>
        private void SaveParam()
        {
            List<SystemParamValueField> ls = new List<SystemParamValueField>();

            WHelper.AddToSaveSystemParamValueField(ls, SettingConst.PythonBackTest_HQDownloadPrompt, "0");

            WHelper.SaveSystemParamValueField(ls);
        }

        /// <summary>
        /// Looks a key up in the global system parameters and returns defaultValue when the key is
        /// missing.
        /// </summary>
        private static string GetParam(string key, string defaultValue = "")
        {
            ConcurrentDictionary<string, string> dic = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!dic.ContainsKey(key))
            {
                return defaultValue;
            }

            return dic[key];
        }

        private void StartLogScrollTimer()
        {
            // Creates the half-second timer on first use and afterwards only re-enables it, so the
            // Tick handler is attached once. A DispatcherTimer ticks on the UI thread, so the
            // handler can use the DataGrid directly.
            if (_LogScrollTimer == null)
            {
                _LogScrollTimer = new DispatcherTimer();
                _LogScrollTimer.Tick += _LogScrollTimer_Tick;
                _LogScrollTimer.Interval = TimeSpan.FromSeconds(0.5);
                _LogScrollTimer.IsEnabled = true;
                _LogScrollTimer.Start();
            }
            else
            {
                _LogScrollTimer.IsEnabled = true;
            }
        }

        private void StopLogScrollTimer()
        {
            // Only disables the timer; the same instance is reused by the next run.
            if (_LogScrollTimer != null)
            {
                _LogScrollTimer.IsEnabled = false;
            }
        }

        private DispatcherTimer _LogScrollTimer;
        private DataGrid _LogDataGrid;
        /// <summary>
        /// On each tick while enabled, scrolls the grid to the item equal to LastestLog.
        /// _LogDataGrid is set only after AddingNewLogCommand has run, so before that the tick does
        /// nothing. Exceptions from ScrollIntoView are caught, so a failed scroll does not stop
        /// later ticks.
        /// </summary>
        private void _LogScrollTimer_Tick(object sender, EventArgs e)
        {
            if (_LogDataGrid != null && !string.IsNullOrEmpty(LastestLog))
            {
                try
                {
                    _LogDataGrid.ScrollIntoView(LastestLog);
                    LogNeedScroll = false;
                }
                catch(System.Exception)
                {
                    
                }
            }
        }

        private bool LogNeedScroll
        {
            get;
            set;
        }

        private ICommand _AddingNewLogCommand;
        /// <summary>
        /// The view passes its log DataGrid as the parameter, and this is how the scroll timer gets
        /// hold of the grid.
        /// </summary>
        public ICommand AddingNewLogCommand
        {
            get
            {
                if (_AddingNewLogCommand == null)
                {
                    _AddingNewLogCommand = new RelayCommand((param) =>
                    {
                        _LogDataGrid = param as DataGrid;
                        LogNeedScroll = true;
                    });
                }

                return _AddingNewLogCommand;
            }
        }

        /// <summary>
        /// Checks at most the first 100 log lines for the summary line and returns the value of its
        /// frequency field, or an empty string if no line matches. For example, the line CATS
        /// backtest: [frequency:daily] [universe size:10] [bm_symbol:X] [start:s] [end:e] gives
        /// daily.
        /// </summary>
        private string GetFrequencyFromLogs()
        {
            string frequency = string.Empty;
            for (int index = 0; index < Math.Min(Logs.Count, 100); index++ )
            {
                string param = FindStrategyParam(Logs[index]);
                frequency = ParseStrategyParam(param, "frequency");
                if (!string.IsNullOrEmpty(frequency))
                {
                    break;
                }
            }

            WHelper.AppendEventLog(LogLevel.Info, "backtest result frequency: " + frequency);
            return frequency;
        }

        /// <summary>
        /// Bound to the log grid. It changes only on the UI thread: directly from command handlers,
        /// and through the dispatcher from the reader tasks.
        /// </summary>
        public ObservableCollection<string> Logs
        {
            get;
            private set;
        } = new ObservableCollection<string>();

        /// <summary>
        /// Joins the lines with newlines and adds no trailing newline; an empty log gives an empty
        /// string. AppendLog never stores an empty line, so the Length check is enough to skip the
        /// first separator.
        /// </summary>
        private string GetLogString()
        {
            StringBuilder strAllLogs = new StringBuilder();

            foreach (string log in Logs)
            {
                if (strAllLogs.Length > 0)
                {
                    strAllLogs.AppendLine();
                }

                strAllLogs.Append(log);
            }

            return strAllLogs.ToString();
        }

        private ICommand _CopyLogToClipCommand;
        /// <summary>
        /// Clipboard.SetText can throw when another process holds the clipboard. The error is shown
        /// in a box rather than passed on.
        /// </summary>
        public ICommand CopyLogToClipCommand
        {
            get
            {
                if (_CopyLogToClipCommand == null)
                {
                    _CopyLogToClipCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            Clipboard.SetText(GetLogString(), TextDataFormat.UnicodeText);
                        }
                        catch(System.Exception exp)
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToCopyLog", WordsType.Colon | WordsType.Space) + exp.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    });
                }

                return _CopyLogToClipCommand;
            }
        }

        private string _LastestLog = string.Empty;
        /// <summary>
        /// The most recently appended line, used by the scroll timer as the item to bring into
        /// view. ClearLog resets it to empty, which makes the timer skip scrolling.
        /// </summary>
        public string LastestLog
        {
            get
            {
                return _LastestLog;
            }
            set
            {
                if (_LastestLog != value)
                {
                    _LastestLog = value;
                    OnPropertyChanged("LastestLog");

                }
            }
        }

        /// <summary>
        /// Null or empty lines are dropped, so blank lines printed by Python never reach the log.
        /// </summary>
        private void AppendLog(string log)
        {
            if (!string.IsNullOrEmpty(log))
            {
                Logs.Add(log);
                LastestLog = log;
            }
        }

        /// <summary>
        /// Called at the start of every run, so each run's log holds only its own output.
        /// </summary>
        private void ClearLog()
        {
            Logs.Clear();
            LastestLog = string.Empty;
        }

        /// <summary>
        /// Returns the matched substring, or an empty string when nothing matches. The five
        /// bracketed labels must appear in this order, separated by single whitespace characters.
        /// Each .+ is greedy, so a field value may reach across later brackets on the same line.
        /// </summary>
        private string FindStrategyParam(string log)
        {
            if (string.IsNullOrEmpty(log))
            {
                return string.Empty;
            }
            
            Regex logContent = new Regex(@"CATS\sbacktest:\s\[frequency:.+\]\s\[universe size:.+\]\s\[bm_symbol:.+\]\s\[start:.+\]\s\[end:.+\]");
            return logContent.Match(log).Value;
        }

        /// <summary>
        /// For key frequency and param [frequency:daily] [start:x], the pattern matches
        /// [frequency:daily], which is 17 characters. The prefix [frequency: is 11 characters, so
        /// Substring(11, 17 - 11 - 1) returns daily. An empty value such as [frequency:] does not
        /// match, because [^\]]+ needs at least one character. The key goes into the pattern
        /// without escaping, and the callers here use plain words.
        /// </summary>
        private string ParseStrategyParam(string param, string key)
        {
            Regex logContent = new Regex(string.Format(@"\[{0}:[^\]]+\]", key));
            Match m = logContent.Match(param);
            if (m != null && !string.IsNullOrEmpty(m.Value))
            {
                string value = string.Format("[{0}:", key);
                return m.Value.Substring(value.Length, m.Value.Length - value.Length - 1);
            }

            return string.Empty;
        }

        /// <summary>
        /// Text of the editor. Every change marks the document modified, so a load that assigns it
        /// has to reset IsModified afterwards, as LoadInitFile does.
        /// </summary>
        public string PythonEditText
        {
            get { return _PythonEditText; }
            set
            {
                if (_PythonEditText != value)
                {
                    _PythonEditText = value;
                    OnPropertyChanged("PythonEditText");

                    IsModified = true;
                }
            }
        }

        /// <summary>
        /// The localized hint text is assigned to the field directly, so it does not set
        /// IsModified.
        /// </summary>
        private string _PythonEditText = ResourcesHelper.GetResource("Res_PleaseEditYourPolicyHereOrClickTheButtonAboveToLoadThePolicyFile_QingZaiCiBianJiNinDeCeLueHuoZheDianJiShangMianDeAnNiuJiaZaiCeLueWenJianKuaiJieJianJianYunXingCeLueSuFangCeLueBianJiKuang");

        #endregion

        #region 统计分析
        /// <summary>
        /// Same dialog settings as the Python file picker, filtered to CSV. It can return a path
        /// that does not exist, which OpenCSVFileResult checks.
        /// </summary>
        private string SelectResultCSVFile()
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "csv Files|*.csv|All Files (*.*)|*.*";
            dialog.CheckFileExists = false;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return dialog.FileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Opens an earlier result CSV. The frequency comes from the command that was used, daily
        /// or minute, and not from the file; a cancelled or missing file changes nothing.
        /// </summary>
        private void OpenCSVFileResult(string frequency)
        {
            string resultFileName = SelectResultCSVFile();

            //打开统计结果.
            if (!string.IsNullOrEmpty(resultFileName) && File.Exists(resultFileName))
            {
                LogAndResultSelectedIndex = 1;
                Result.SetResult(resultFileName, frequency);
            }
        }

        private ICommand _LoadDayResultCommand = null;
        public ICommand LoadDayResultCommand
        {
            get
            {
                if (_LoadDayResultCommand == null)
                {
                    _LoadDayResultCommand = new RelayCommand((param) =>
                        {
                            OpenCSVFileResult("daily");
                        });
                }

                return _LoadDayResultCommand;
            }
        }

        private ICommand _LoadMinuteResultCommand = null;
        public ICommand LoadMinuteResultCommand
        {
            get
            {
                if (_LoadMinuteResultCommand == null)
                {
                    _LoadMinuteResultCommand = new RelayCommand((param) =>
                    {
                        OpenCSVFileResult("minute");
                    });
                }

                return _LoadMinuteResultCommand;
            }
        }

        private ResultViewModel _Result = null;
        /// <summary>
        /// Created in both constructors before anything else, so SetResult always has a target. Two
        /// empty strings are passed at the start of a run to clear it.
        /// </summary>
        public ResultViewModel Result
        {
            get { return _Result; }
            set
            {
                if (_Result != value)
                {
                    _Result = value;
                    OnPropertyChanged("Result");
                }
            }
        }
        #endregion

        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }

        private int _LogAndResultSelectedIndex = 0;
        /// <summary>
        /// Selected tab of the log and result area. It is set to 0 (log) at the start of a run and
        /// to 1 (result) on a zero exit code, on a live result message, or when a CSV is loaded by
        /// hand.
        /// </summary>
        public int LogAndResultSelectedIndex
        {
            get { return _LogAndResultSelectedIndex; }
            set
            {
                if (_LogAndResultSelectedIndex != value)
                {
                    _LogAndResultSelectedIndex = value;
                    OnPropertyChanged("LogAndResultSelectedIndex");
                }
            }
        }

        private bool _IsEditExpanded = true;
        /// <summary>
        /// Starts expanded. Both run paths collapse it at launch, and ExpandEditCommand flips it.
        /// </summary>
        public bool IsEditExpanded
        {
            get { return _IsEditExpanded; }
            set
            {
                if (_IsEditExpanded != value)
                {
                    _IsEditExpanded = value;
                    OnPropertyChanged("IsEditExpanded");
                }
            }
        }

        private ICommand _ExpandEditCommand;
        public ICommand ExpandEditCommand
        {
            get
            {
                if (_ExpandEditCommand == null)
                {
                    _ExpandEditCommand = new RelayCommand((param) =>
                    {
                        this.IsEditExpanded = !this.IsEditExpanded;
                    });
                }

                return _ExpandEditCommand;
            }
        }

        private ICommand _MDManageCommand;
        public ICommand MDManageCommand
        {
            get
            {
                if (_MDManageCommand == null)
                {
                    // Shows the shared candle manager in a modal 800 by 600 window. The handler is
                    // removed before it is added, so opening the window repeatedly leaves one
                    // subscription on the shared instance. BuildTabs runs before every show.
                    _MDManageCommand = new RelayCommand((param) =>
                    {
                        DefaultWindow window = new DefaultWindow();
                        window.Title = ResourcesHelper.GetResource("Res_QuotationManagement");
                        window.ShowInTaskbar = false;
                        window.ResizeMode = ResizeMode.NoResize;
                        window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        window.Owner = Application.Current.MainWindow;
                        window.Width = 800;
                        window.Height = 600;
                        window.Content = CandlesManage;
                        window.Padding = new Thickness();
                        CandlesManage.RequestClose -= CandlesManage_RequestClose;
                        CandlesManage.RequestClose += CandlesManage_RequestClose;
                        CandlesManage.BuildTabs();
                        window.ShowDialog();
                    });
                }

                return _MDManageCommand;
            }
        }

        private void CandlesManage_RequestClose(object sender, EventArgs e)
        {
            // Closes the sender only when it is a Window; a RequestClose raised with any other
            // sender leaves the window open.
            Window hostWindow = sender as Window;
            if (hostWindow != null)
            {
                hostWindow.Close();
            }
        }

        /// <summary>
        /// Taken from CandlesManageCollectionViewModel.GetInstance in both constructors. Its
        /// IsInitialing and IsFilling flags disable the backtest command.
        /// </summary>
        public CandlesManageCollectionViewModel CandlesManage
        {
            get;
            private set;
        }

        public void LoadInitFile(string filePath)
        {
            // An empty path returns at once and leaves the hint text. Otherwise the whole file is
            // read into PythonEditText, and then IsModified, which that setter has just turned on,
            // is cleared. A missing file or a read error leaves the previous text.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            try
            {
                if (File.Exists(filePath))
                {
                    using (StreamReader sr = File.OpenText(filePath))
                    {
                        this.PythonEditText = sr.ReadToEnd();
                        IsModified = false;
                        PythonFileName = filePath;
                    }
                }
            }
            catch (System.Exception)
            {

            }
        }

        public PythonBackTestFrameViewModel ParentFrame { get; set; }

        private bool _CanCancelUserConfirmOrder = true;
        public bool CanCancelUserConfirmOrder
        {
            get { return _CanCancelUserConfirmOrder; }
            set
            {
                if (_CanCancelUserConfirmOrder != value)
                {
                    _CanCancelUserConfirmOrder = value;
                    OnPropertyChanged("CanCancelUserConfirmOrder");
                }
            }
        }

        private bool _IsUserConfirmOrder;
        /// <summary>
        /// Each change is pushed to DataServiceRIndexs. The field starts false, so when the first
        /// constructor seeds it with a stored true, that value is pushed back once.
        /// </summary>
        public bool IsUserConfirmOrder
        {
            get { return _IsUserConfirmOrder; }
            set
            {
                if (_IsUserConfirmOrder != value)
                {
                    _IsUserConfirmOrder = value;
                    OnPropertyChanged("IsUserConfirmOrder");
                    DataServiceRIndexs.GetInstance().SetIsUserConfirmOrder(value);
                }
            }
        }

        /// <summary>
        /// Plain auto-properties without change notification, filled by InitPrivilege. The two
        /// Enable flags are part of the CanExecute checks of the run commands.
        /// </summary>
        public bool IsBackTestVisible { get; set; }
        public bool IsBackTestEnable { get; set; }
        public bool IsLiveVisible { get; set; }
        public bool IsLiveEnable {get; private set;}

        /// <summary>
        /// Opens a tab for a file path, or for the hint text when the path is empty.
        /// CanCancelUserConfirmOrder is false when DataServiceRIndexs says that user confirmation
        /// of orders is mandatory.
        /// </summary>
        public PythonBackTestViewModel(string filePath)
        {
            Result = new ResultViewModel();
            base.LayoutInvisible();
            InitPrivilege();
            CandlesManage = CandlesManageCollectionViewModel.GetInstance();
            LoadInitFile(filePath);
            
            //初始化用户确认下单属性.
            CanCancelUserConfirmOrder = !DataServiceRIndexs.GetInstance().IsMustUserConfirmOrder;
            IsUserConfirmOrder = DataServiceRIndexs.GetInstance().IsUserConfirmOrder;
        }

        /// <summary>
        /// Restores a stored live instance. Its code goes through PythonEditText, which marks the
        /// tab modified. PythonFileName stays empty, so a live run writes the code to a temp file,
        /// and the file-open command opens new files in a separate tab.
        /// </summary>
        public PythonBackTestViewModel(BTLiveInstance inst)
        {
            Result = new ResultViewModel();
            base.LayoutInvisible();
            InitPrivilege();
            CandlesManage = CandlesManageCollectionViewModel.GetInstance();
            ResumeInstance = inst;
            this.PythonEditText = inst.Code;
        }

        /// <summary>
        /// Reads the local backtest and live function privileges once. The Enable values are used
        /// by the run commands, and the Visible values are stored for binding.
        /// </summary>
        private void InitPrivilege()
        {
            IsBackTestEnable = FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_LOCAL_BACKTEST);
            IsBackTestVisible = FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_LOCAL_BACKTEST);

            IsLiveEnable = FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_LOCAL_BACKTESTLIVE);
            IsLiveVisible = FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_LOCAL_BACKTESTLIVE);
        }

        public void UpdateBTLiveStatusInfo(string instID, string status, string cause)
        {
            // Writes a status only when instID is non-empty and matches the running instance.
            // Messages for other instances, or arriving after cleanup has cleared the ID, are
            // ignored.
            if (!string.IsNullOrEmpty(instID) &&
                this.ExecutingInstID == instID)
            {
                BTLiveInstanceInfoMng.GetInstance().UpdateStatus(instID, status);
            }
        }

        public void UpdateBTLiveResultInfo(string instID, string resultFilePath, string frequency)
        {
            // Shows a live result only for the running instance, switching to the result tab and
            // loading the given file with its frequency.
            if (!string.IsNullOrEmpty(instID) &&
                this.ExecutingInstID == instID)
            {
                LogAndResultSelectedIndex = 1;
                Result.SetResult(resultFilePath, frequency);
            }
        }

        public void SaveContent()
        {
            // With no file name, or with a sample file, the user picks a new path, which then
            // becomes PythonFileName; cancelling the dialog changes nothing. Otherwise the text is
            // written over the current file. A write error is shown and IsModified stays true.
            if (string.IsNullOrEmpty(PythonFileName) || IsSampleFile(PythonFileName))
            {
                System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
                dialog.Filter = "python Files|*.py|All Files (*.*)|*.*";
                dialog.DefaultExt = ".py";
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        WHelper.SaveToFile(dialog.FileName, PythonEditText);
                        PythonFileName = dialog.FileName;
                        IsModified = false;
                    }
                    catch (System.Exception exp)
                    {
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileSaveFailed", WordsType.Colon) + exp.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                    }
                }
            }
            else
            {
                try
                {
                    WHelper.SaveToFile(PythonFileName, PythonEditText);
                    IsModified = false;
                }
                catch (System.Exception exp)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileSaveFailed", WordsType.Colon) + exp.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
        }

        public virtual void AddedToFrame()
        {
            //do nothing.
        }

        public virtual void RemovedFromeFrame()
        {
            //do nothing.
        }

        public virtual bool PrevRemoveConfirm()
        {
            // Returns false only when a live run is active and the user answers No. A running
            // backtest is stopped without asking, and an idle tab may close at once. Stopping goes
            // through the frame's static StopExecutingBackTest with a list that holds only this
            // tab.
            if (IsExecuting)
            {
                if (IsLiveExecuting)
                {
                    if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThePolicyIsRunningAreYouSureYouWantToCloseAndStopTheRunning"),
                        ResourcesHelper.GetResource("Res_Remind"),
                        MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        PythonBackTestFrameViewModel.StopExecutingBackTest(new List<PythonBackTestViewModel>(){this});
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    PythonBackTestFrameViewModel.StopExecutingBackTest(new List<PythonBackTestViewModel>() { this });
                }
            }

            return true;
        }
    }
}
