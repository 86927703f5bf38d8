/*
 * Runs one client strategy tab: it holds either Python source text or a Java jar with a class
 * name, starts that strategy as a child process, streams the process output into a log, and tracks
 * the run's orders, status and arguments. A run starts from ExecuteCSCommand or
 * ExecuteCSJavaCommand. Each builds a run ID, registers it with the data-service server and starts
 * the process with redirected streams. Background tasks then read stdout and stderr and wait for
 * the exit, posting their results back through the UI dispatcher. IsExecuting, ExecutingInstID and
 * PythonProcess are the shared run state: they are set at launch and cleared together, either by
 * the exit task or by the failure paths. Server callbacks such as UpdateClientStrategyStatusInfo
 * act only when their instance ID equals ExecutingInstID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit;
using Microsoft.Win32;
using MessageBoxUtils;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataService;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using WCATSWPF.ViewModel.Trade;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using System.Net.Sockets;

namespace WCATSWPF.ViewModel.ClientStrategy
{
    /// <summary>
    /// One editor inside a CSFrameViewModel. The frame supplies the interpreter path, the selected
    /// Python version and AppendNewCSCommand, which takes further files the user opens. IsJavaMode
    /// follows whether that frame is a CSJavaFrameViewModel, and most commands below branch on it.
    /// </summary>
    public class CSViewModel : FloatableViewModel, IFrameViewModelObserver
    {
        private EventHandler _SettingChangedHandler;

        #region java strategy
        /// <summary>
        /// Set by the constructor and by the frame's version-changed event. It switches the file
        /// pickers, save behaviour, order filtering and duplicate-run checks between the Python
        /// path and the Java path.
        /// </summary>
        private bool _IsJavaMode = false;
        public bool IsJavaMode
        {
            get
            {
                return this._IsJavaMode;
            }
            set
            {
                if (this._IsJavaMode != value)
                {
                    this._IsJavaMode = value;
                    base.OnPropertyChanged("IsJavaMode");
                }
            }
        }

        private string _JavaClassName = string.Empty;
        /// <summary>
        /// Compared against the end of a jar path to recognise the bundled sample. For the sample,
        /// the class list is narrowed to entries ending in Main.class. SelectJavaSampleCommand
        /// looks the sample up under the jsf\sample folder next to the executable.
        /// </summary>
        private readonly string _JavaSampleJar = @"jstrategyframeworksample.jar";
        private readonly string _JavaLibDir = @"jsf";
        private readonly string _JavaLibJar = @"jstrategyframework.jar";
        /// <summary>
        /// Placeholders: {0} is the framework jar and {1} is the strategy jar, joined with ';' as
        /// the class path. {2} is the market-data bus flag "1" or "0", {3} is the run ID and {4} is
        /// the jar path again. {5} and {6} are the server request and publish ports, {7} is the
        /// class name without ".class", and {8} is the IO limit setting.
        /// </summary>
        private readonly string _JavaArgumentFormat = @"-Dfile.encoding=UTF-8 -cp ""{0}"";""{1}"" com.zalveto.cats.jsfenter.StrategyPlatformMain --mode client --needmdbus {2} --instid {3} --jarname ""{4}"" --reqport {5} --subport {6} --addr 127.0.0.1 --classname ""{7}"" --stoponio ""{8}""";

        /// <summary>
        /// Returns the chosen path, or an empty string on cancel. CheckFileExists is off, so a
        /// typed name of a missing file is returned as well; ExecuteCSJavaCommand tests File.Exists
        /// before it launches anything.
        /// </summary>
        private string SelectOpenJavaFile()
        {
            OpenFileDialog openfile = new OpenFileDialog();
            openfile.Filter = @"Java Files|*.jar|All Files (*.*)|*.*";
            openfile.CheckFileExists = false;
            if (openfile.ShowDialog() == DialogResult.OK)
            {
                return openfile.FileName;
            }
            return string.Empty;
        }

        public string JavaClassName
        {
            get
            {
                return _JavaClassName;
            }
            set
            {
                if (this._JavaClassName != value)
                {
                    this._JavaClassName = value;
                    base.OnPropertyChanged("JavaClassName");
                }
            }
        }

        /// <summary>
        /// Lists the jar's class entries in a modal picker window and returns the entry the user
        /// selected, still in dotted form with its ".class" suffix. The result is empty for an
        /// empty path, for a cancelled picker, and for a file that cannot be opened as a zip,
        /// because that exception is swallowed.
        /// </summary>
        private string SelectJavaClass(string jarFile)
        {
            string selectedClass = string.Empty;
            if (string.IsNullOrEmpty(jarFile))
            {
                return string.Empty;
            }

            try
            {
                // A jar is a zip archive, so its entries are read with ZipFile. Only the sample
                // jar gets the narrower Main.class filter.
                bool isSampleJar = jarFile.EndsWith(_JavaSampleJar);
                var zip = ZipFile.Open(jarFile, ZipArchiveMode.Read);
                // Entry paths use '/' separators. For example, "com/demo/MyStrategy.class" becomes
                // "com.demo.MyStrategy.class". Directory entries such as "com/demo/" become
                // "com.demo.", which the ".class" filter then drops.
                var entries = from x in zip.Entries select x.FullName.Replace('/', '.');
                var classes = from x in entries where (isSampleJar ? x.EndsWith("Main.class") : x.EndsWith(".class")) select x;
                var vm = new ItemPickViewModel(classes, ResourcesHelper.GetResource("Res_ClassList"));
                vm.ShowFilter = true;
                // The picker reports its choice through this event into the captured local.
                // Because ShowDialog below blocks until the window closes, selectedClass is final
                // when it is returned.
                vm.SelectEvent += (x) =>
                    {
                        selectedClass = x as string;
                    };
                Window window = new DefaultWindow { Title = ResourcesHelper.GetResource("Res_PleaseSelectClass"), ShowInTaskbar = false, ResizeMode = ResizeMode.CanResizeWithGrip, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow, Width = 600, Height = 600, Content = vm };
                vm.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                window.ShowDialog();
            }
            catch (Exception)
            {
            }

            // Stays empty unless SelectEvent fired with a string before the window closed.
            return selectedClass;
        }

        private ICommand _SelectJavaClassCommand;
        public ICommand SelectJavaClassCommand
        {
            get
            {
                if (_SelectJavaClassCommand == null)
                {
                    // Makes sure a jar is chosen, then opens the class picker. A non-empty pick
                    // replaces JavaClassName, and an empty pick leaves the previous class name in
                    // place.
                    _SelectJavaClassCommand = new RelayCommand(
                                param =>
                                {
                                    // With no .jar loaded, the file picker runs first. If this tab
                                    // already had a non-jar file and a frame exists,
                                    // FileSelectCommand passes the chosen file to the frame
                                    // instead of storing it here. PythonFileName then stays
                                    // unchanged, and SelectJavaClass gets that non-jar path, which
                                    // fails to open as a zip and returns empty.
                                    if (string.IsNullOrEmpty(PythonFileName) || !PythonFileName.EndsWith(".jar"))
                                    {
                                        FileSelectCommand.Execute(null);
                                    }

                                    string selectedClass = SelectJavaClass(PythonFileName);
                                    if (!string.IsNullOrEmpty(selectedClass))
                                    {
                                        JavaClassName = selectedClass;
                                    }
                                },
                                param => !IsExecuting);
                }
                return _SelectJavaClassCommand;
            }
        }

        private ICommand _ExecuteCSJavaCommand;
        public ICommand ExecuteCSJavaCommand
        {
            get
            {
                if (_ExecuteCSJavaCommand == null)
                {
                    // Launches the selected Java class. The can-execute delegate requires a jar
                    // path and a class name and no run in progress.
                    _ExecuteCSJavaCommand = new RelayCommand(
                                param =>
                                {
                                    // Repeats the can-execute conditions, because Execute can also
                                    // be invoked directly (for example from a key binding) without
                                    // consulting CanExecute.
                                    if (!IsJavaMode || IsExecuting)
                                    {
                                        return;
                                    }

                                    // Stops here when another running tab has the same jar file
                                    // name and class, and the user declines to run a second copy.
                                    if (!CheckExistSameExecutingCS())
                                    {
                                        return;
                                    }

                                    ClientUsageLog.GetInstance().AppendLog(ClientUsageLogKey.Statis_ClientStrategyExec, "", "", ",,Java,,,");
                                    try
                                    {
                                        // The frame's interpreter path is the executable started
                                        // below, with the Java arguments. An empty path, or a
                                        // missing frame, means no runtime is available.
                                        string pythonPath = ParentFrame != null ? ParentFrame.GetPythonInterpreter() : string.Empty;
                                        
                                        if (string.IsNullOrEmpty(pythonPath))
                                        {
                                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NotInstalledJavaYet"), ResourcesHelper.GetResource("Res_Remind"), true);
                                            return;
                                        }

                                        // Set before the file check so the UI disables launch
                                        // commands at once. Because of this, the missing-file
                                        // branch and the catch block both have to reset it.
                                        IsExecuting = true;
                                        string currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                        string execFile = PythonFileName;
                                        if(File.Exists(execFile))
                                        {
                                            ClearLog();
                                            LogAndResultSelectedIndex = 0;
                                            IsEditExpanded = false;
                                            // The run ID is the jar name without extension, a
                                            // generated GUID and the launch time, joined by '@',
                                            // for example "mystrategy@<guid>@093015". Later code
                                            // takes Split('@')[0] to recover the file part.
                                            string execID = Path.GetFileNameWithoutExtension(execFile) + "@" + CSExecuteInfoMng.GenerateGuid() + "@" + DateTime.Now.ToString("HHmmss");
                                            ExecutingInstID = execID;
                                            // Registered before the process starts, and
                                            // unregistered by the exit task or the catch block, so
                                            // the server knows this ID for the whole lifetime of
                                            // the process.
                                            DataServiceSingleton.GetInstance().Server.RegisterLegalInstID(ExecutingInstID);

                                            // The setting turns on only for the exact value "1".
                                            // An empty value or any other text yields false, which
                                            // is passed as "0".
                                            bool needmdbus = AcctParamHelper.GetInstance().GetParam<bool>(x => { return !string.IsNullOrEmpty(x) ? x == "1" : false; }, SettingConst.Other_ClientStrategy_UseMDBus, "", "");

                                            var argFormat = _JavaArgumentFormat;
                                            // Class names lose their ".class" suffix:
                                            // "com.demo.Main.class" (length 19) becomes
                                            // Substring(0, 13), which is "com.demo.Main". Math.Max
                                            // keeps a name shorter than the suffix from producing
                                            // a negative length; "abc" gives 3 - 6 = -3, clamped
                                            // to 0, so the name becomes empty.
                                            var args = new object[] {
                                            Path.Combine(currentDir, _JavaLibDir, _JavaLibJar),
                                            execFile,
                                            needmdbus ? "1" : "0",
                                            execID,
                                            execFile,
                                            DataServiceSingleton.GetInstance().Server.Port,
                                            DataServiceSingleton.GetInstance().PubServer.Port,
                                            JavaClassName.Substring(0, Math.Max(0, JavaClassName.Length - ".class".Length)),
                                            AcctParamHelper.GetInstance().GetParam(SettingConst.Other_ClientStrategy_IOLimit, "", "") };
                                            string execParams = string.Format(argFormat, args);

                                            WHelper.AppendEventLog(LogLevel.Info, "Execute Client Strategy by " + pythonPath + " with args: " + execParams);
                                            // All three standard streams are redirected, which
                                            // requires UseShellExecute to be false. The working
                                            // directory is the executable's folder, and output is
                                            // decoded as UTF-8 to match -Dfile.encoding=UTF-8 in
                                            // the arguments.
                                            PythonProcess = Process.Start(new ProcessStartInfo(pythonPath, execParams)
                                            {
                                                UseShellExecute = false,
                                                RedirectStandardOutput = true,
                                                RedirectStandardError = true,
                                                RedirectStandardInput = true,
                                                StandardOutputEncoding = Encoding.UTF8,
                                                StandardErrorEncoding = Encoding.UTF8,
                                                CreateNoWindow = true,
                                                WorkingDirectory = currentDir,
                                            });
                                            AppendLog(ResourcesHelper.GetResource("Res_StartRunningStrategy"));
                                            StartLogScrollTimer();
                                            PythonProcess.StandardInput.WriteLine("");

                                            #region fetch standard output
                                            // The order and category views are rebuilt for the new
                                            // run ID before any output arrives, so they filter on
                                            // this run from the start.
                                            RefreshOrderCollection(ExecutingInstID);
                                            RefreshStrategyCategory(ExecutingInstID);

                                            // ReadLine returns null only once the child closes
                                            // stdout, which ends the loop. Each line is posted to
                                            // the UI thread because Logs is bound to the grid.
                                            // Stdout and stderr are drained on separate tasks so
                                            // neither pipe fills up and stalls the child.
                                            Task.Factory.StartNew(() =>
                                            {
                                                while (true)
                                                {
                                                    string output = PythonProcess.StandardOutput.ReadLine();
                                                    if (output == null)
                                                    {
                                                        break;
                                                    }

                                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                                    {
                                                        AppendLog(output);
                                                    });
                                                }
                                            });

                                            // Same loop for stderr. Error lines go into the same
                                            // log in whatever order the dispatcher receives them,
                                            // so they can interleave with stdout lines.
                                            Task.Factory.StartNew(() =>
                                            {
                                                while (true)
                                                {
                                                    string error = PythonProcess.StandardError.ReadLine();
                                                    if (error == null)
                                                    {
                                                        break;
                                                    }

                                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                                    {
                                                        AppendLog(error);
                                                    });
                                                }
                                            });

                                            // Waits off the UI thread for the process to end, then
                                            // performs all end-of-run cleanup on the dispatcher so
                                            // bindings update on the UI thread.
                                            Task.Factory.StartNew(() =>
                                            {
                                                PythonProcess.WaitForExit();
                                                Thread.Sleep(10);
                                                Application.Current.Dispatcher.BeginInvoke(() =>
                                                {
                                                    AppendLog(ResourcesHelper.GetResource("Res_EndOfStrategy"));
                                                    StopLogScrollTimer();
                                                    // Exit code 0 switches the log/result panel to index
                                                    // 1. Any other code except -1 shows a warning
                                                    // telling the user to check the log; -1 ends the run
                                                    // without a dialog.
                                                    if (PythonProcess.ExitCode == 0)
                                                    {
                                                        LogAndResultSelectedIndex = 1;
                                                    }
                                                    else if (PythonProcess.ExitCode != -1)
                                                    {
                                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThePolicyExecutionProcessDidNotExitNormallyPleaseCheckTheLog"), ResourcesHelper.GetResource("Res_Remind"), true);
                                                    }
                                                    // The run state is cleared in this order: the
                                                    // process reference, then the server registration,
                                                    // then the ID, and finally IsExecuting. Clearing
                                                    // IsExecuting re-enables the commands and resets the
                                                    // status fields. IsStoppingCS is cleared last so a
                                                    // later run can be stopped again.
                                                    PythonProcess = null;
                                                    DataServiceSingleton.GetInstance().Server.UnRegisterLegalInstID(ExecutingInstID);
                                                    ExecutingInstID = string.Empty;
                                                    IsExecuting = false;
                                                    IsStoppingCS = false;
                                                });
                                            });
                                            #endregion
                                        }
                                        else
                                        {
                                            // The ID was never registered on this branch, so only
                                            // the local run state is rolled back.
                                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_StrategyFileCanTBeFound"), ResourcesHelper.GetResource("Res_Remind"), true);
                                            PythonProcess = null;
                                            ExecutingInstID = string.Empty;
                                            IsExecuting = false;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any exception from the launch steps lands here. It
                                        // unregisters whatever ExecutingInstID holds at that
                                        // moment and drops IsExecuting so the user can retry.
                                        WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_ExecutionPolicyException") + "{0}！", ex.Message), ResourcesHelper.GetResource("Res_Remind"), true);
                                        PythonProcess = null;
                                        DataServiceSingleton.GetInstance().Server.UnRegisterLegalInstID(ExecutingInstID);
                                        ExecutingInstID = string.Empty;
                                        IsExecuting = false;
                                    }
                                },
                                param => !IsExecuting && !string.IsNullOrEmpty(PythonFileName) && !string.IsNullOrEmpty(JavaClassName));
                }
                return _ExecuteCSJavaCommand;
            }
        }

        private ICommand _SelectJavaSampleCommand;
        public ICommand SelectJavaSampleCommand
        {
            get
            {
                if (_SelectJavaSampleCommand == null)
                {
                    // Points this tab at the bundled sample jar, if it exists, and opens the class
                    // picker on it straight away.
                    _SelectJavaSampleCommand = new RelayCommand(
                                param =>
                                {
                                    string currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                    string execFile = Path.Combine(currentDir, _JavaLibDir, "sample", _JavaSampleJar);
                                    if (File.Exists(execFile))
                                    {
                                        PythonFileName = execFile;
                                        string selectedClass = SelectJavaClass(PythonFileName);
                                        if (!string.IsNullOrEmpty(selectedClass))
                                        {
                                            JavaClassName = selectedClass;
                                        }
                                    }
                                    else
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExampleDoesNotExist"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    }
                                },
                                param => !IsExecuting);
                }
                return _SelectJavaSampleCommand;
            }
        }

        #endregion

        #region python editor
        /// <summary>
        /// Raised after the property-changed notification, and only when the name actually changes.
        /// </summary>
        public event EventHandler PythonFileNameChangedEvent;
        private string _PythonFileName = string.Empty;
        /// <summary>
        /// In Python mode this is the script on disk. In Java mode it holds the jar path. Empty
        /// means the editor text is not tied to a user file, for example the loaded template.
        /// </summary>
        public string PythonFileName
        { 
            get
            {
                return _PythonFileName;
            }
            set
            {
                if (_PythonFileName != value)
                {
                    _PythonFileName = value;
                    OnPropertyChanged("PythonFileName");
                    if (null != PythonFileNameChangedEvent)
                    {
                        PythonFileNameChangedEvent(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Raised only on a real change of IsModified. The PythonEditText setter sets it to true,
        /// and loads and saves set it back to false.
        /// </summary>
        public event EventHandler ModifiedEvent;
        private bool _IsModified = false;
        public bool IsModified 
        { 
            get
            {
                return _IsModified;
            }
            set
            {
                if (_IsModified != value)
                {
                    _IsModified = value;
                    OnPropertyChanged("IsModified");
                    if (null != ModifiedEvent)
                    {
                        ModifiedEvent(this, new EventArgs());
                    }
                }
            }
         }

        /// <summary>
        /// Initial placeholder: two '#'-prefixed lines, which are Python comments, built from
        /// localised resources. The constructor's LoadInitFile normally replaces this text with the
        /// template file.
        /// </summary>
        private string _PythonEditText = "#" + ResourcesHelper.GetResource("Res_PleaseEditYourPolicyHereOrClickTheButtonAboveToLoadThePolicyFile")
            + "\r\n" + "#" + ResourcesHelper.GetResource("Res_ShortcutKeyCtrlEnterToRunThePolicyF11ZoomPolicyEditBox")
            + "\r\n";
        /// <summary>
        /// Any change, including one from loading a file, marks the tab as modified. Loaders
        /// therefore set IsModified = false after assigning the text.
        /// </summary>
        public string PythonEditText
        { 
            get
            {
                return _PythonEditText;
            }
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

        private readonly string _PythonDemoDir = "PythonSample";
        /// <summary>
        /// Library folders, one per interpreter line. ExecuteCSCommand picks one from the frame's
        /// selected version, and that folder becomes the process working directory and the home of
        /// temporary strategy files. LoadInitFile picks one to locate the template.
        /// </summary>
        private readonly string _PythonLibDir = "CBTLib";
        private readonly string _PythonLibDir35 = "CBTLib35";
        private readonly string _PythonLibDir38 = "CBTLib38";
        private readonly string _PythonLibDir310 = "CBTLib310";
        private readonly string _PythonLibDir312 = "CBTLib312";
        private readonly string _PythonLibDir313 = "CBTLib313";
        private readonly string _PythonLibDir314 = "CBTLib314";
        /// <summary>
        /// Folder under a library directory that holds the template and samples. IsSampleFile
        /// compares a file's directory against lib folder + this path.
        /// </summary>
        private readonly string _SampleDir = @"sample\strategy_framework";
        /// <summary>
        /// Prefixed with a time stamp to give each unsaved-text run its own file name in the
        /// library folder.
        /// </summary>
        private readonly string _TemplateStrategyPythonFileName = "__temp_client_strategy__.py";
        /// <summary>
        /// Placeholders: {0} is the script directory and {1} the script file name. {2} is the run
        /// ID, {3} and {4} are the server request and publish ports, and {5} is the IO limit. Every
        /// version uses the same text; ExecuteCSCommand picks one of these fields per version.
        /// </summary>
        private readonly string _PythonArgumentFormat = "-m strategy_platform_main --dir=\"{0}\" --file=\"{1}\" --instid=\"{2}\" --reqport=\"{3}\" --subport=\"{4}\" --stop-on-io=\"{5}\"";
        private readonly string _PythonArgumentFormat35 = "-m strategy_platform_main --dir=\"{0}\" --file=\"{1}\" --instid=\"{2}\" --reqport=\"{3}\" --subport=\"{4}\" --stop-on-io=\"{5}\"";
        private readonly string _PythonArgumentFormat38 = "-m strategy_platform_main --dir=\"{0}\" --file=\"{1}\" --instid=\"{2}\" --reqport=\"{3}\" --subport=\"{4}\" --stop-on-io=\"{5}\"";
        private readonly string _PythonArgumentFormat310 = "-m strategy_platform_main --dir=\"{0}\" --file=\"{1}\" --instid=\"{2}\" --reqport=\"{3}\" --subport=\"{4}\" --stop-on-io=\"{5}\"";
        private readonly string _PythonArgumentFormat312 = "-m strategy_platform_main --dir=\"{0}\" --file=\"{1}\" --instid=\"{2}\" --reqport=\"{3}\" --subport=\"{4}\" --stop-on-io=\"{5}\"";
        private readonly string _PythonArgumentFormat313 = "-m strategy_platform_main --dir=\"{0}\" --file=\"{1}\" --instid=\"{2}\" --reqport=\"{3}\" --subport=\"{4}\" --stop-on-io=\"{5}\"";
        private readonly string _PythonArgumentFormat314 = "-m strategy_platform_main --dir=\"{0}\" --file=\"{1}\" --instid=\"{2}\" --reqport=\"{3}\" --subport=\"{4}\" --stop-on-io=\"{5}\"";

        /// <summary>
        /// select local python file to edit
        /// </summary>
        private ICommand _FileSelectCommand;
        public ICommand FileSelectCommand
        {
            get
            {
                if (_FileSelectCommand == null)
                {
                    // Opens a strategy file through a picker. The parameter is the AvalonEdit
                    // TextEditor, which receives the Python text.
                    _FileSelectCommand = new RelayCommand(
                                param =>
                                {
                                    TextEditor textEditor = param as TextEditor;
                                    string openFile = IsJavaMode ? SelectOpenJavaFile() : SelectOpenPythonFile(string.Empty);
                                    if (!string.IsNullOrEmpty(openFile))
                                    {
                                        // A tab that already has a file keeps it; the new file is
                                        // passed to the frame's AppendNewCSCommand instead. Only
                                        // an untitled tab, or one without a frame, loads the file
                                        // in place.
                                        if (ParentFrame != null && !string.IsNullOrEmpty(PythonFileName))
                                        {
                                            ParentFrame.AppendNewCSCommand.Execute(openFile);
                                        }
                                        else
                                        {
                                            if(!IsJavaMode)
                                            {
                                                try
                                                {
                                                    if (File.Exists(openFile))
                                                    {
                                                        // Loading through the editor fires its text binding,
                                                        // which marks the tab modified; IsModified is
                                                        // therefore reset after PythonFileName is set. A
                                                        // null parameter makes this call throw, and the
                                                        // empty catch absorbs it.
                                                        textEditor.Load(openFile);
                                                        textEditor.Focus();
                                                        PythonFileName = openFile;
                                                        IsModified = false;
                                                    }
                                                    else
                                                    {
                                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheSpecifiedFileDoesNotExist"), ResourcesHelper.GetResource("Res_Remind"), true);
                                                    }
                                                }
                                                catch (Exception)
                                                {
                                                }
                                            }
                                            else
                                            {
                                                // In Java mode only the jar path is stored. The
                                                // class is chosen separately through
                                                // SelectJavaClassCommand.
                                                PythonFileName = openFile;
                                            }
                                        }
                                    }
                                });
                }
                return _FileSelectCommand;
            }
        }

        /// <summary>
        /// Returns the picked path, or an empty string on cancel. A nonexistent typed name can come
        /// back because CheckFileExists is off, so FileSelectCommand checks File.Exists itself.
        /// </summary>
        private string SelectOpenPythonFile(string tb)
        {
            OpenFileDialog openfile = new OpenFileDialog();
            openfile.Filter = @"python Files|*.py|All Files (*.*)|*.*";
            openfile.CheckFileExists = false;
            if (openfile.ShowDialog() == DialogResult.OK)
            {
                return openfile.FileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// select demo python file to edit
        /// </summary>
        private ICommand _DemoFileSelectCommand;
        public ICommand DemoFileSelectCommand
        {
            get
            {
                if (_DemoFileSelectCommand == null)
                {
                    // Same hand-off and load logic as FileSelectCommand, except that the picker
                    // opens in the demo folder and the Java branch does not apply.
                    _DemoFileSelectCommand = new RelayCommand(
                                param =>
                                {
                                    TextEditor textEditor = param as TextEditor;
                                    string openFile = SelectOpenDemoPythonFile(string.Empty);
                                    if (!string.IsNullOrEmpty(openFile))
                                    {
                                        if (ParentFrame != null && !string.IsNullOrEmpty(PythonFileName))
                                        {
                                            ParentFrame.AppendNewCSCommand.Execute(openFile);
                                        }
                                        else
                                        {
                                            try
                                            {
                                                if (File.Exists(openFile))
                                                {
                                                    textEditor.Load(openFile);
                                                    textEditor.Focus();
                                                    PythonFileName = openFile;
                                                    IsModified = false;
                                                }
                                                else
                                                {
                                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheSpecifiedFileDoesNotExist"), ResourcesHelper.GetResource("Res_Remind"), true);
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                });
                }
                return _DemoFileSelectCommand;
            }
        }

        /// <summary>
        /// save content to file
        /// </summary>
        private ICommand _SaveToFileCommand;
        public ICommand SaveToFileCommand
        {
            get
            {
                if (_SaveToFileCommand == null)
                {
                    // Saving applies to Python text only. In Java mode the tab holds a jar path,
                    // so the command does nothing.
                    _SaveToFileCommand = new RelayCommand(
                                param =>
                                {
                                    if(!IsJavaMode)
                                    {
                                        SaveContent();
                                    }
                                });
                }
                return _SaveToFileCommand;
            }
        }

        /// <summary>
        /// True when the file sits directly in the sample folder of CBTLib or CBTLib35. The
        /// comparison is an exact, case-sensitive string match against paths built from the
        /// executable's location. Callers treat a sample as untitled: saving asks for a new path,
        /// and running copies the text to a temporary file instead of overwriting the sample.
        /// </summary>
        public bool IsSampleFile(string fileName)
        {
            if(string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            try
            {
                if (Path.GetDirectoryName(fileName) == Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _PythonLibDir, _SampleDir))
                {
                    return true;
                }
                if (Path.GetDirectoryName(fileName) == Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _PythonLibDir35, _SampleDir))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Opens the picker in the PythonSample folder under the application base directory. If
        /// that folder does not exist, no dialog appears and the result is empty.
        /// </summary>
        private string SelectOpenDemoPythonFile(string tb)
        {
            try 
            {
                string demoDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _PythonDemoDir);
                if (Directory.Exists(demoDir))
                {
                    OpenFileDialog openfile = new OpenFileDialog()
                    {
                        Filter = @"python Files|*.py|All Files (*.*)|*.*",
                        CheckFileExists = false,
                        InitialDirectory = demoDir
                    };
                    if (openfile.ShowDialog() == DialogResult.OK)
                    {
                        return openfile.FileName;
                    }
                }
            }
            catch(Exception)
            {
            }
            return string.Empty;
        }

        public event EventHandler ExecutingEvent;
        private bool _IsExecuting = false;
        /// <summary>
        /// The central run flag. A change refreshes command availability, clears the status, cause
        /// and times, and notifies ExecutingEvent listeners. The clearing therefore happens both
        /// when a run starts and when it ends.
        /// </summary>
        public bool IsExecuting
        { 
            get
            {
                return _IsExecuting;
            }
            set
            {
                if (_IsExecuting != value)
                {
                    _IsExecuting = value;
                    OnPropertyChanged("IsExecuting");
                    // RelayCommand can-execute delegates read IsExecuting, so WPF is asked to
                    // re-query them at once instead of waiting for the next input event.
                    CommandManager.InvalidateRequerySuggested();
                    ResetStrategyExecuteInfo();

                    ExecutingEvent?.Invoke(this, new EventArgs());
                }
            }
         }

        /// <summary>
        /// Reference to the running child process, or null between runs. The reader tasks and the
        /// exit task read this property, not a local copy.
        /// </summary>
        private Process _PythonProcess = null;
        public Process PythonProcess
        { 
            get
            {
                return _PythonProcess;
            }
            private set
            {
                if (_PythonProcess != value)
                {
                    _PythonProcess = value;
                    OnPropertyChanged("PythonProcess");
                }
            }
        }

        /// <summary>
        /// The current run's ID, or empty between runs. Server callbacks compare against it to
        /// ignore messages for other tabs or finished runs.
        /// </summary>
        private string _ExecutingInstID = string.Empty;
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

        /// <summary>
        /// execute python
        /// </summary>
        private ICommand _ExecuteCSCommand;
        public ICommand ExecuteCSCommand
        {
            get
            {
                if (_ExecuteCSCommand == null)
                {
                    // Runs the editor's Python text through the interpreter. The can-execute
                    // delegate needs a TextEditor with non-empty text and no run in progress.
                    _ExecuteCSCommand = new RelayCommand(
                                param =>
                                {
                                    if (!CheckExistSameExecutingCS())
                                    {
                                        return;
                                    }

                                    string logDesc = string.Empty;
                                    string textEditorLibDir;
                                    string textEditorArgFormat;
                                    Encoding execFileEncoding;
                                    // Python27 and Python35 get fixed settings. Every other
                                    // version is parsed and mapped to a library folder. Output is
                                    // decoded as UTF-8 for 2.7 and as GBK for all later versions.
                                    if(ParentFrame.SelectedPythonVersion == CSFrameViewModel.Python27)
                                    {
                                        logDesc = ",,Python27,,,";
                                        textEditorLibDir = _PythonLibDir;
                                        textEditorArgFormat = _PythonArgumentFormat;
                                        execFileEncoding = Encoding.UTF8;
                                    }
                                    else if(ParentFrame.SelectedPythonVersion == CSFrameViewModel.Python35)
                                    {
                                        logDesc = ",,Python35,,,";
                                        textEditorLibDir = _PythonLibDir35;
                                        textEditorArgFormat = _PythonArgumentFormat35;
                                        execFileEncoding = Encoding.GetEncoding("gbk");
                                    }
                                    else
                                    {
                                        // "Python 3.12" becomes "python 3.12", then " 3.12" after
                                        // the replace, then "3.12" after the trim. A string that
                                        // System.Version cannot parse keeps the 3.8 default.
                                        string version = ParentFrame.SelectedPythonVersion.ToLower().Replace("python", "").Trim();
                                        System.Version pythonVersion = new System.Version("3.8");
                                        try
                                        {
                                            pythonVersion = new System.Version(version);
                                        }
                                        catch
                                        {
                                        }

                                        // Matches on the formatted version text. "3.12.1" goes to
                                        // CBTLib312, while "3.11" and "3.9" fall through to the
                                        // CBTLib38 branch. Version("3.1").ToString() is "3.1", so
                                        // it does not match "3.10".
                                        if (pythonVersion.ToString().StartsWith("3.10"))
                                        {
                                            logDesc = ",," + ParentFrame.SelectedPythonVersion + ",,,";
                                            textEditorLibDir = _PythonLibDir310;
                                            textEditorArgFormat = _PythonArgumentFormat310;
                                            execFileEncoding = Encoding.GetEncoding("gbk");
                                        }
                                        else if (pythonVersion.ToString().StartsWith("3.12"))
                                        {
                                            logDesc = ",," + ParentFrame.SelectedPythonVersion + ",,,";
                                            textEditorLibDir = _PythonLibDir312;
                                            textEditorArgFormat = _PythonArgumentFormat312;
                                            execFileEncoding = Encoding.GetEncoding("gbk");
                                        }
                                        else if (pythonVersion.ToString().StartsWith("3.13"))
                                        {
                                            logDesc = ",," + ParentFrame.SelectedPythonVersion + ",,,";
                                            textEditorLibDir = _PythonLibDir313;
                                            textEditorArgFormat = _PythonArgumentFormat313;
                                            execFileEncoding = Encoding.GetEncoding("gbk");
                                        }
                                        else if (pythonVersion.ToString().StartsWith("3.14"))
                                        {
                                            logDesc = ",," + ParentFrame.SelectedPythonVersion + ",,,";
                                            textEditorLibDir = _PythonLibDir314;
                                            textEditorArgFormat = _PythonArgumentFormat314;
                                            execFileEncoding = Encoding.GetEncoding("gbk");
                                        }
                                        else
                                        {
                                            logDesc = ",," + ParentFrame.SelectedPythonVersion + ",,,";
                                            textEditorLibDir = _PythonLibDir38;
                                            textEditorArgFormat = _PythonArgumentFormat38;
                                            execFileEncoding = Encoding.GetEncoding("gbk");
                                        }
                                    }

                                    // The usage record is written before the editor check below,
                                    // so it is logged even when the command then returns without
                                    // running.
                                    ClientUsageLog.GetInstance().AppendLog(ClientUsageLogKey.Statis_ClientStrategyExec, "", "", logDesc);

                                    TextEditor textEditor = param as TextEditor;
                                    // && binds tighter than ||, so this returns when there is no
                                    // editor, or when the text is empty while nothing is running.
                                    if (textEditor == null || string.IsNullOrEmpty(textEditor.Text) && !IsExecuting)
                                    {
                                        return;
                                    }


                                    try
                                    {
                                        string pythonPath = ParentFrame != null ? ParentFrame.GetPythonInterpreter() : string.Empty;
                                        if (string.IsNullOrEmpty(pythonPath))
                                        {
                                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_HavenTInstallPythonEnvironmentPleaseDownloadTheSoftwareOnCats"), ResourcesHelper.GetResource("Res_Remind"), true);
                                            return;
                                        }

                                        // Set before the file is written, so the UI locks launch
                                        // commands during the save. The missing-file branch and
                                        // the catch block reset it.
                                        IsExecuting = true;
                                        string currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                        string pythonLibDir = textEditorLibDir;
                                        string execFileDir = string.Empty;
                                        string execFile = string.Empty;
                                        string execFileFullName = string.Empty;

                                        // For example, "093015123__temp_client_strategy__.py" at
                                        // 09:30:15.123. The name is computed even when the script
                                        // runs in place, so the exit task can test for and delete
                                        // it unconditionally.
                                        string templateStrategyFilename = DateTime.Now.ToString("HHmmssfff") + _TemplateStrategyPythonFileName;
                                        // A real user file is saved, if modified, and run where it
                                        // lives. Untitled text and samples are written to the
                                        // temporary file in the library folder instead, so samples
                                        // are never overwritten.
                                        if (!string.IsNullOrEmpty(PythonFileName) && !IsSampleFile(PythonFileName))
                                        {
                                            if(IsModified)
                                            {
                                                textEditor.Save(PythonFileName);
                                                IsModified = false;
                                            }
                                            execFileDir = Path.GetDirectoryName(PythonFileName);
                                            execFile = Path.GetFileName(PythonFileName);
                                            execFileFullName = PythonFileName;
                                        }
                                        else
                                        {
                                            // Both file-name fields are needed: the directory and
                                            // file name feed the --dir and --file arguments, and
                                            // the full path is checked for existence below.
                                            execFileDir = Path.Combine(currentDir, pythonLibDir);
                                            execFile = templateStrategyFilename;
                                            execFileFullName = Path.Combine(currentDir, pythonLibDir, templateStrategyFilename);
                                            textEditor.Save(execFileFullName);
                                        }

                                        if(File.Exists(execFileFullName))
                                        {
                                            ClearLog();
                                            LogAndResultSelectedIndex = 0;
                                            IsEditExpanded = false;
                                            // The run ID is the script name without extension, a
                                            // GUID and HHmmss, joined by '@'. For a temporary run,
                                            // the first part is the time-stamped temporary name.
                                            string execID = Path.GetFileNameWithoutExtension(execFile) + "@" + CSExecuteInfoMng.GenerateGuid() + "@" + DateTime.Now.ToString("HHmmss");
                                            ExecutingInstID = execID;
                                            DataServiceSingleton.GetInstance().Server.RegisterLegalInstID(ExecutingInstID);

                                            // Under the usual Windows argument parsing, a trailing
                                            // backslash just before the closing quote of
                                            // --dir="..." would escape that quote. "C:\\work\\"
                                            // therefore becomes "C:\\work". A one-character value
                                            // such as "\\" is left as it is.
                                            if(!string.IsNullOrEmpty(execFileDir) && execFileDir.Length>1 && execFileDir[execFileDir.Length-1]=='\\')
                                            { 
                                                execFileDir = execFileDir.Substring(0, execFileDir.Length - 1);
                                            }

                                            var argFormat = textEditorArgFormat;
                                            // The ports come from the in-process request and
                                            // publish servers, so the script connects back to this
                                            // client. The IO limit setting is passed through as
                                            // stored.
                                            var args = new object[] { execFileDir /* dir */, 
                                                                      execFile    /* file */, 
                                                                      execID      /* instid */,
                                                                      DataServiceSingleton.GetInstance().Server.Port /* reqport */,
                                                                      DataServiceSingleton.GetInstance().PubServer.Port /* subport */,
                                                                      AcctParamHelper.GetInstance().GetParam(SettingConst.Other_ClientStrategy_IOLimit, "", "") /* iolimit */};
                                            string execParams = string.Format(argFormat, args);

                                            WHelper.AppendEventLog(LogLevel.Info, "Execute Client Strategy by " + pythonPath + " with args: " + execParams);
                                            
                                            // The working directory is the chosen library folder;
                                            // with -m, Python puts the current directory on its
                                            // module path, which is how strategy_platform_main is
                                            // found there. The stream encodings follow the version
                                            // choice made above.
                                            PythonProcess = Process.Start(new ProcessStartInfo(pythonPath, execParams)
                                            {
                                                UseShellExecute = false,
                                                RedirectStandardOutput = true,
                                                RedirectStandardError = true,
                                                RedirectStandardInput = true,
                                                StandardOutputEncoding = execFileEncoding,
                                                StandardErrorEncoding = execFileEncoding,
                                                CreateNoWindow = true,
                                                WorkingDirectory = Path.Combine(currentDir, pythonLibDir),
                                            });
                                            AppendLog(ResourcesHelper.GetResource("Res_StartRunningStrategy"));
                                            StartLogScrollTimer();
                                            PythonProcess.StandardInput.WriteLine("");

                                            #region fetch standard output
                                            RefreshOrderCollection(ExecutingInstID);
                                            RefreshStrategyCategory(ExecutingInstID);

                                            // Drains stdout until end of stream and posts each
                                            // line to the UI thread. It reads concurrently with
                                            // the stderr task so neither pipe fills up and blocks
                                            // the script.
                                            Task.Factory.StartNew(() =>
                                            {
                                                while (true)
                                                {
                                                    string output = PythonProcess.StandardOutput.ReadLine();
                                                    if (output == null)
                                                    {
                                                        break;
                                                    }

                                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                                    {
                                                        AppendLog(output);
                                                    });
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

                                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                                    {
                                                        AppendLog(error);
                                                    });
                                                }
                                            });

                                            // After exit, on the UI thread, this marks the log,
                                            // handles the exit code, removes the temporary script
                                            // and clears all run state in the same order as the
                                            // Java path.
                                            Task.Factory.StartNew(() =>
                                            {
                                                PythonProcess.WaitForExit();
                                                Thread.Sleep(10);
                                                Application.Current.Dispatcher.BeginInvoke(() =>
                                                {
                                                    AppendLog(ResourcesHelper.GetResource("Res_EndOfStrategy"));
                                                    StopLogScrollTimer();
                                                    if (PythonProcess.ExitCode == 0)
                                                    {
                                                        LogAndResultSelectedIndex = 1;
                                                    }
                                                    else if(PythonProcess.ExitCode != -1)
                                                    {
                                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThePolicyExecutionProcessDidNotExitNormallyPleaseCheckTheLog"), ResourcesHelper.GetResource("Res_Remind"), true);
                                                    }
                                                    // This deletes only this run's time-stamped
                                                    // temporary name. For in-place runs that file does
                                                    // not exist, so the user's script is left alone.
                                                    // Delete failures are ignored.
                                                    try
                                                    {
                                                        if(File.Exists(Path.Combine(currentDir, pythonLibDir, templateStrategyFilename)))
                                                        {
                                                            File.Delete(Path.Combine(currentDir, pythonLibDir, templateStrategyFilename));
                                                        }
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    PythonProcess = null;
                                                    DataServiceSingleton.GetInstance().Server.UnRegisterLegalInstID(ExecutingInstID);
                                                    ExecutingInstID = string.Empty;
                                                    IsExecuting = false;
                                                    IsStoppingCS = false;
                                                });
                                            });
                                            #endregion
                                        }
                                        else
                                        {
                                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_StrategyFileCanTBeFound"), ResourcesHelper.GetResource("Res_Remind"), true);
                                            PythonProcess = null;
                                            ExecutingInstID = string.Empty;
                                            IsExecuting = false;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_ExecutionPolicyException") + "{0}！", e.Message), ResourcesHelper.GetResource("Res_Remind"), true);
                                        PythonProcess = null;
                                        DataServiceSingleton.GetInstance().Server.UnRegisterLegalInstID(ExecutingInstID);
                                        ExecutingInstID = string.Empty;
                                        IsExecuting = false;
                                    }
                                },
                                param =>
                                {
                                    // Disabled while running or when the editor is missing or
                                    // empty; the parameter must be the TextEditor itself.
                                    var editor = param as TextEditor;
                                    return editor != null && !string.IsNullOrEmpty(editor.Text) && !IsExecuting;
                                });
                }
                return _ExecuteCSCommand;
            }
        }

        /// <summary>
        /// Runs "python" from the PATH with --version and returns the version text, or an empty
        /// string when the process cannot start or prints nothing containing "python". LoadInitFile
        /// uses the result to pick a template folder.
        /// </summary>
        private string GetLocalPythonVersion()
        {
            try
            {
                using (Process verProcess = new Process())
                {
                    Process process = new Process();
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.FileName = "python";
                    process.StartInfo.Arguments = "--version";
                    process.Start();
                    string output = process.StandardOutput.ReadToEnd();
                    if (output.ToLower().Contains("python"))
                    {
                        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"\d");
                        // The text is cut from the first digit onward, and line breaks are then
                        // removed. For example, "Python 3.8.10\r\n" becomes "3.8.10". A failed
                        // match reports index 0, so the whole output is kept.
                        string ver = output.Substring(reg.Match(output).Index);
                        if (!string.IsNullOrWhiteSpace(ver))
                        {
                            return System.Text.RegularExpressions.Regex.Replace(ver, @"[\r\n]", "");
                        }
                    }
                    process.WaitForExit();
                }
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }


        /// <summary>
        /// Set when a stop request is sent and cleared by the exit task, so repeated clicks send
        /// only one stop request per run.
        /// </summary>
        public bool IsStoppingCS { get; private set; }
        /// <summary>
        /// stop python execution
        /// </summary>
        private ICommand _StopCSCommand;
        public ICommand StopCSCommand
        {
            get
            {
                if (_StopCSCommand == null)
                {
                    // Stopping is a request to the server for this run ID; the process is not
                    // killed here. The command is enabled only once a status has arrived, that is,
                    // when StrategyStatus is non-empty.
                    _StopCSCommand = new RelayCommand(
                                param =>
                                {
                                    if(IsExecuting && !IsStoppingCS)
                                    {
                                        IsStoppingCS = true;
                                        DataServiceSingleton.GetInstance().Server.SendStopClientStrategyRequest(ExecutingInstID);
                                    }
                                },
                                param => IsExecuting && !string.IsNullOrEmpty(StrategyStatus));
                }
                return _StopCSCommand;
            }
        }

        /// <summary>
        /// change execute argument
        /// </summary>
        private ICommand _ChangeExecuteParamCommand;
        public ICommand ChangeExecuteParamCommand
        {
            get
            {
                if (_ChangeExecuteParamCommand == null)
                {
                    // Asks the server for the running strategy's current arguments. The reply is
                    // handled by SetClientStrategyArguments, which treats a uuid equal to
                    // ZMQService._ClientStrategyQueryArgs_FuncID as a change rather than an
                    // initial setting.
                    _ChangeExecuteParamCommand = new RelayCommand(
                                param =>
                                {
                                    DataServiceSingleton.GetInstance().Server.SendQueryExecuteArgumentsClientStrategyRequest(ExecutingInstID);
                                },
                                param => IsExecuting && !string.IsNullOrEmpty(StrategyStatus));
                }
                return _ChangeExecuteParamCommand;
            }
        }
        #endregion

        #region python log
        /// <summary>
        /// Bound to the log grid. It is changed only on the UI thread: AppendLog runs through
        /// dispatcher posts, and ClearLog runs inside the launch commands.
        /// </summary>
        public ObservableCollection<string> Logs { get; private set; } = new ObservableCollection<string>();
        private DispatcherTimer _LogScrollTimer;
        private DataGrid _LogDataGrid = null;
        /// <summary>
        /// The first call creates a 500 ms timer. Later calls just re-enable it, so only one Tick
        /// handler is ever attached.
        /// </summary>
        private void StartLogScrollTimer()
        {
            if (_LogScrollTimer == null)
            {
                _LogScrollTimer = new DispatcherTimer();
                _LogScrollTimer.Tick += _LogScrollTimer_Tick;
                _LogScrollTimer.Interval = TimeSpan.FromMilliseconds(500);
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
            if (_LogScrollTimer != null)
            {
                _LogScrollTimer.IsEnabled = false;
            }
        }

        /// <summary>
        /// Retries a scroll that TryScrollLog skipped because of its 100 ms throttle. It acts only
        /// after AddingNewLogCommand has supplied the grid and there is a latest line.
        /// </summary>
        private void _LogScrollTimer_Tick(object sender, EventArgs e)
        {
            if(_LogDataGrid != null && LogNeedScroll && !string.IsNullOrEmpty(LastestLog))
            {
                TryScrollLog();
            }
        }

        /// <summary>
        /// Scrolls at most once per 100 ms. For example, rows added at 0 ms and 50 ms: the first
        /// scrolls, and the second is skipped with LogNeedScroll still true, so the next timer tick
        /// completes it. Scroll errors are ignored, leaving the flag set for another try.
        /// </summary>
        private void TryScrollLog()
        {
            TimeSpan ts = DateTime.Now - LastLogScrollTime;
            if (ts.TotalMilliseconds > 100)
            {
                try
                {
                    _LogDataGrid.ScrollIntoView(LastestLog);
                    LogNeedScroll = false;
                    LastLogScrollTime = DateTime.Now;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Starts at DateTime.MinValue, so the first TryScrollLog call always passes the throttle.
        /// </summary>
        private DateTime LastLogScrollTime { get; set; }


        private bool LogNeedScroll { get; set; }
        private ICommand _AddingNewLogCommand;
        public ICommand AddingNewLogCommand
        {
            get
            {
                if (_AddingNewLogCommand == null)
                {
                    // Invoked by the view as rows are added. It records the grid to scroll and
                    // requests a scroll to LastestLog.
                    _AddingNewLogCommand = new RelayCommand(
                                param =>
                                {
                                    _LogDataGrid = param as DataGrid;
                                    LogNeedScroll = true;
                                    TryScrollLog();
                                });
                }
                return _AddingNewLogCommand;
            }
        }

        /// <summary>
        /// Joins the lines with a line break between entries and none at the end. For example,
        /// ["a", "b"] becomes "a\r\nb", and an empty log gives "".
        /// </summary>
        private string GetLogString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string log in Logs)
            {
                if(sb.Length > 0)
                {
                    sb.AppendLine();
                }
                sb.Append(log);
            }
            return sb.ToString();
        }

        private ICommand _CopyLogToClipCommand;
        public ICommand CopyLogToClipCommand
        {
            get
            {
                if (_CopyLogToClipCommand == null)
                {
                    _CopyLogToClipCommand = new RelayCommand(
                                param =>
                                {
                                    try
                                    {
                                        // Clipboard access can fail, for example when another
                                        // process holds the clipboard; the message box reports the
                                        // reason instead of throwing.
                                        Clipboard.SetText(GetLogString(), TextDataFormat.UnicodeText);
                                    }
                                    catch(Exception ex)
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToCopyLog") + ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                                    }
                                });
                }
                return _CopyLogToClipCommand;
            }
        }


        private string _LastestLog = string.Empty;
        /// <summary>
        /// The scroll target for the log grid. ScrollIntoView receives this string item.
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
        /// Null or empty lines are dropped, so blank output lines from the child never reach the
        /// log.
        /// </summary>
        private void AppendLog(string log)
        {
            if(!string.IsNullOrEmpty(log))
            {
                Logs.Add(log);
                LastestLog = log;
            }
        }

        /// <summary>
        /// Called before each launch so the log shows only the new run.
        /// </summary>
        private void ClearLog()
        {
            Logs.Clear();
            LastestLog = string.Empty;
        }

        #endregion

        #region python orders
        private EnhanceOrderUpdateCollectionViewModel _OrderCollection;
        public EnhanceOrderUpdateCollectionViewModel OrderCollection
        {
            get
            { 
                return _OrderCollection; 
            }
            private set
            {
                if (_OrderCollection != value)
                {
                    _OrderCollection = value;
                    OnPropertyChanged("OrderCollection");
                }
            }
        }

        private string FilterCorrID { get; set; } = string.Empty;
        private bool CurrentCSOrderFilter(OrderUpdateViewModel order)
        {
            return ((order.CorrType == "CLIENT_PYTHONSTRATEGY_ORDER" && !IsJavaMode)
                || (order.CorrType == "CLIENT_JAVASTRATEGY_ORDER" && IsJavaMode))
                && order.CorrId.IndexOf(FilterCorrID) == 0;
        }
        private TradeOrderFilter CATSFilter { get; set; } = null;
        /// <summary>
        /// FilterCorrID must be set before the collection is built, because the filter delegate
        /// reads it when orders are evaluated.
        /// </summary>
        private void RefreshOrderCollection(string filterCorrID)
        {
            FilterCorrID = filterCorrID;
            OrderCollection = new EnhanceOrderUpdateCollectionViewModel(CurrentCSOrderFilter);
            OrderCollection.CheckedOrderText = EnhanceOrderUpdateCollectionViewModel._OrderAllText;
        }

        /// <summary>
        /// Static, so the "current file only" choice carries over between dialogs and across every
        /// tab.
        /// </summary>
        private static bool JustShowCurrentFileOrdersFlag { get; set; } = false;
        private ICommand _ShowAllCSOrdersCommand;
        public ICommand ShowAllCSOrdersCommand
        {
            get
            {
                if (_ShowAllCSOrdersCommand == null)
                {
                    _ShowAllCSOrdersCommand = new RelayCommand(param =>
                    {
                        // During a run, the name is the part of the run ID before the first '@';
                        // otherwise it is the file name without extension. For example,
                        // "demo@<guid>@093015" gives "demo".
                        string sorID = string.IsNullOrEmpty(ExecutingInstID) ? Path.GetFileNameWithoutExtension(PythonFileName) : ExecutingInstID.Split('@')[0];
                        var vm = new CSOrdersViewModel(sorID, IsJavaMode);
                        vm.JustShowCurrentFileOrders = JustShowCurrentFileOrdersFlag;
                        Window window = new DefaultWindow { Title = ResourcesHelper.GetResource("Res_ViewPolicyOrder"), ShowInTaskbar = false, ResizeMode = ResizeMode.CanResizeWithGrip, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow, Content = vm, Padding = new Thickness(0, 0, 0, 8), Width = 800, Height = 700 };
                        vm.RequestClosing += (o, e) =>
                        {
                            window.Close();
                        };
                        window.ShowDialog();
                        JustShowCurrentFileOrdersFlag = vm.JustShowCurrentFileOrders;
                    });
                }
                return _ShowAllCSOrdersCommand;
            }
        }

        private static bool JustShowCurrentFileStrategyFlag { get; set; } = false;
        private CSStrategyCategoryViewModel _StrategyCategory = null;
        public CSStrategyCategoryViewModel StrategyCategory
        {
            get
            {
                return _StrategyCategory;
            }
            set
            {
                if (_StrategyCategory != value)
                {
                    _StrategyCategory = value;
                    OnPropertyChanged("StrategyCategory");
                }
            }
        }
        /// <summary>
        /// Bound to the given run ID with no name filter. The constructor calls it with a
        /// placeholder ID until a real run starts.
        /// </summary>
        private void RefreshStrategyCategory(string csInstID)
        {
            StrategyCategory = new CSStrategyCategoryViewModel(UniversalUtils._ClientServiceChannel, csInstID, string.Empty);
            StrategyCategory.JustShowCurrentFileStrategys = false;
        }
        private ICommand _ShowAllCSStrategysCommand;
        public ICommand ShowAllCSStrategysCommand
        {
            get
            {
                if (_ShowAllCSStrategysCommand == null)
                {
                    _ShowAllCSStrategysCommand = new RelayCommand(param =>
                    {
                        // The name is derived the same way as sorID, but here it is passed as the
                        // strategy-name filter with an empty instance ID, so the dialog spans all
                        // runs of that name.
                        string strategyName = string.IsNullOrEmpty(ExecutingInstID) ? Path.GetFileNameWithoutExtension(PythonFileName) : ExecutingInstID.Split('@')[0];

                        var vm = new CSStrategyCategoryViewModel(UniversalUtils._ClientServiceChannel, string.Empty, strategyName);
                        vm.JustShowCurrentFileStrategys = JustShowCurrentFileStrategyFlag;
                        Window window = new DefaultWindow { Title = ResourcesHelper.GetResource("Res_ViewStrategicTransactions"), ShowInTaskbar = false, ResizeMode = ResizeMode.CanResizeWithGrip, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow, Content = vm, Padding = new Thickness(0, 0, 0, 8), Width = 1000, Height = 700 };
                        vm.RequestClosing += (o, e) =>
                        {
                            window.Close();
                        };
                        window.ShowDialog();
                        JustShowCurrentFileStrategyFlag = vm.JustShowCurrentFileStrategys;
                    });
                }
                return _ShowAllCSStrategysCommand;
            }
        }

        #endregion
        #region editor panel
        /// <summary>
        /// Selected index of the log/result panel: each launch sets 0, and an exit with code 0 sets
        /// 1.
        /// </summary>
        public int LogAndResultSelectedIndex
        {
            get
            {
                return _LogAndResultSelectedIndex;
            }
            set
            {
                if (_LogAndResultSelectedIndex != value)
                {
                    _LogAndResultSelectedIndex = value;
                    OnPropertyChanged("LogAndResultSelectedIndex");
                }
            }
        }

        private int _LogAndResultSelectedIndex = 0;
        #endregion
        #region FloatableViewModel

        /// <summary>
        /// This view exposes two layout regions to the floatable base class.
        /// </summary>
        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }
        #endregion

        #region ipy editor
        /// <summary>
        /// Collapsed at each launch so the log gets the room, and toggled back by
        /// ExpandEditCommand.
        /// </summary>
        private bool _IsEditExpanded = true;
        public bool IsEditExpanded
        {
            get
            {
                return _IsEditExpanded;
            }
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
                    _ExpandEditCommand = new RelayCommand(
                                param =>
                                {
                                    IsEditExpanded = !IsEditExpanded;
                                },
                                param => true);
                }
                return _ExpandEditCommand;
            }
        }

        private ICommand _SetDefaultLoadPath;
        public ICommand SetDefaultLoadPath
        {
            get
            {
                if (null == _SetDefaultLoadPath)
                {
                    // Opens the default-load-path dialog. On close, if the stored path changed and
                    // the new folder contains .py files, every file in it with a .py extension,
                    // compared case-insensitively, is passed to the frame to open.
                    _SetDefaultLoadPath = new RelayCommand(param =>
                    {
                        var vm = new DefaultLoadPathViewModel();
                        string oldPath = WHelper.GetConfigByKey(DefaultLoadPathViewModel.SaveConfigKey, "");
                        Window window = new DefaultWindow { ShowInTaskbar = false, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow, Title = ResourcesHelper.GetResource("Res_Selectpath"), Width = 460, Height = 160, Content = vm };
                        vm.RequestClosing += (o, e) =>
                        {
                            //保证在修改路径成功的情况下，且所修改路径下有py文件
                            if (string.Equals(oldPath, WHelper.GetConfigByKey(DefaultLoadPathViewModel.SaveConfigKey, "")) == false && Directory.GetFiles(WHelper.GetConfigByKey(DefaultLoadPathViewModel.SaveConfigKey, ""), "*.py").Length != 0)
                            {
                                // GetFiles without a pattern lists every file in the folder, so
                                // the extension check below picks out the scripts.
                                foreach (string fileName in Directory.GetFiles(WHelper.GetConfigByKey(DefaultLoadPathViewModel.SaveConfigKey, "")))
                                {
                                    if (Path.GetExtension(fileName).ToUpper() == ".PY")
                                    {
                                        ParentFrame?.AppendNewCSCommand.Execute(fileName);
                                    }
                                }
                            }
                            window.Close();
                        };
                        window.ShowDialog();
                    });
                }
                return _SetDefaultLoadPath;
            }
        }
        #endregion

        #region strategy execute info
        private static readonly string _StrategyStatus_Init = "init";
        private static readonly string _StrategyStatus_Pending = "waiting to start";
        private static readonly string _StrategyStatus_Starting = "starting";
        private static readonly string _StrategyStatus_Started = "started";
        private static readonly string _StrategyStatus_Stopped = "stopped";
        private DateTime _StrategyStartTime = DateTime.MinValue;
        public DateTime StrategyStartTime
        {
            get
            {
                return _StrategyStartTime;
            }
            private set
            {
                if (this._StrategyStartTime != value)
                {
                    this._StrategyStartTime = value;
                    this.OnPropertyChanged("StrategyStartTime");
                }
            }
        }

        private DateTime _StrategyEndTime = DateTime.MinValue;
        public DateTime StrategyEndTime
        {
            get
            {
                return _StrategyEndTime;
            }
            private set
            {
                if (this._StrategyEndTime != value)
                {
                    this._StrategyEndTime = value;
                    this.OnPropertyChanged("StrategyEndTime");
                }
            }
        }

        private string _StrategyStatus = string.Empty;
        public string StrategyStatus
        {
            get
            {
                return _StrategyStatus;
            }
            // The stop and change-argument commands depend on this value. The requery is queued on
            // the UI dispatcher, which lets server callbacks set the value from another thread.
            set
            {
                if (this._StrategyStatus != value)
                {
                    this._StrategyStatus = value;
                    this.OnPropertyChanged("StrategyStatus");
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
            }
        }

        private string _StrategyCause = string.Empty;
        public string StrategyCause
        {
            get
            {
                return _StrategyCause;
            }
            set
            {
                if (this._StrategyCause != value)
                {
                    this._StrategyCause = value;
                    this.OnPropertyChanged("StrategyCause");
                }
            }
        }

        /// <summary>
        /// Called from the IsExecuting setter, so status, cause and times are blank at the start
        /// and end of every run.
        /// </summary>
        private void ResetStrategyExecuteInfo()
        {
            StrategyStatus = string.Empty;
            StrategyCause =  string.Empty;
            StrategyStartTime = DateTime.MinValue;
            StrategyEndTime = DateTime.MinValue;
        }

        /// <summary>
        /// Applies only to the current run. Both times are parsed as "HH:mm:ss", with
        /// DateTime.MinValue passed as the fallback value.
        /// </summary>
        public void SetStrategyRegisterInfo(string instID, string startTime, string endTime)
        {
            if (!string.IsNullOrEmpty(instID) && ExecutingInstID == instID)
            {
                StrategyStartTime = startTime.ToDateTime("HH:mm:ss", DateTime.MinValue);
                StrategyEndTime = endTime.ToDateTime("HH:mm:ss", DateTime.MinValue);
            }
        }

        /// <summary>
        /// Updates from other IDs, or arriving after ExecutingInstID was cleared, are ignored.
        /// </summary>
        public void UpdateClientStrategyStatusInfo(string instID, string status, string cause)
        {
            if (!string.IsNullOrEmpty(instID) && ExecutingInstID == instID)
            {
                StrategyStatus = status;
                StrategyCause = cause;
            }
        }

        /// <summary>
        /// Shows the argument dialog for the current run and sends the answer back through the
        /// server. Messages for other IDs, or with a null list, are ignored.
        /// </summary>
        public void SetClientStrategyArguments(string instID, string uuid, List<CSArgument> args)
        {
            if (!string.IsNullOrEmpty(instID) && ExecutingInstID == instID && args != null)
            {
                // A uuid equal to the query function ID marks a user-requested change. Any other
                // uuid is treated as the initial argument request from the starting strategy,
                // which must always get an update reply.
                bool bInitSet = uuid != ZMQService._ClientStrategyQueryArgs_FuncID;
                if (args.Count > 0)
                {
                    // One focus box is shared by every argument, so the editors in the dialog
                    // coordinate focus through a single object.
                    FocusManagerLogicBox focus = new FocusManagerLogicBox();
                    args.ForEach(x =>
                    {
                        x.FocusLogicBox = focus;
                    });
                    bool bConfirmed = false;
                    bool bExit = false;
                    var vm = new CSArgumentSettingViewModel(PythonFileName, args, bInitSet);
                    // On confirm, an initial request gets an update with "0" and a change request
                    // gets a change message. Both send vm.Args, the dialog's edited list.
                    vm.SetArgsEvent += (List<CSArgument> setargs) =>
                    {
                        bConfirmed = true;
                        if (bInitSet)
                        {
                            DataServiceSingleton.GetInstance().Server.SendUpdateArgumentsClientStrategyRequest(instID, uuid, "0", vm.Args);
                        }
                        else
                        {
                            DataServiceSingleton.GetInstance().Server.SendChangeArgumentsClientStrategyRequest(instID, uuid, vm.Args);
                        }
                    };
                    vm.ExitEvent += (object sender, EventArgs arg) =>
                    {
                        bExit = true;
                    };
                    Window window = new DefaultWindow { Title = ResourcesHelper.GetResource("Res_SetPolicyOperationParameters"), ShowInTaskbar = false, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow, Content = vm, Width = 500, Height = 600 };
                    window.Loaded += (object sender, RoutedEventArgs arg) =>
                    {
                    };
                    vm.RequestClose += (o, e) =>
                    {
                        window.Close();
                    };
                    window.ShowDialog();
                    // Cases: closed without confirming on an initial request sends an update with
                    // "0" and the original args. Exiting sends "1", even after a confirm, so a
                    // confirmed-then-exited initial request sends two updates. An unconfirmed
                    // change request sends nothing.
                    if (!bConfirmed || bExit)
                    {
                        if (bInitSet)
                        {
                            DataServiceSingleton.GetInstance().Server.SendUpdateArgumentsClientStrategyRequest(instID, uuid, bExit ? "1" : "0", args);
                        }
                    }
                }
                else if (!bInitSet)
                {
                    // Only a user-requested change with an empty list shows this message. An empty
                    // initial request is silently ignored.
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThereAreNoParametersToModify"), ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
        }


        private bool _CanCancelUserConfirmOrder = true;
        public bool CanCancelUserConfirmOrder
        {
            get
            {
                return this._CanCancelUserConfirmOrder;
            }
            set
            {
                if (this._CanCancelUserConfirmOrder != value)
                {
                    this._CanCancelUserConfirmOrder = value;
                    base.OnPropertyChanged("CanCancelUserConfirmOrder");
                }
            }
        }

        /// <summary>
        /// Besides notifying the view, a change is pushed into DataServiceRIndexs, so order
        /// confirmation follows this checkbox.
        /// </summary>
        private bool _IsUserConfirmOrder = false;
        public bool IsUserConfirmOrder
        {
            get
            {
                return this._IsUserConfirmOrder;
            }
            set
            {
                if (this._IsUserConfirmOrder != value)
                {
                    this._IsUserConfirmOrder = value;
                    base.OnPropertyChanged("IsUserConfirmOrder");
                    DataServiceRIndexs.GetInstance().SetIsUserConfirmOrder(value);
                }
            }
        }
        #endregion

        #region candles management
        private ICommand _MDManageCommand;
        public ICommand MDManageCommand
        {
            get
            {
                if (_MDManageCommand == null)
                {
                    // Shows the shared candles manager in a modal window. The instance comes from
                    // a singleton, so every tab edits the same data.
                    _MDManageCommand = new RelayCommand(
                                param =>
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
                                    // Removing before adding leaves exactly one subscription,
                                    // however many times the dialog is opened.
                                    CandlesManage.RequestClose -= new EventHandler(this.CandlesManage_RequestClose);
                                    CandlesManage.RequestClose += new EventHandler(this.CandlesManage_RequestClose);
                                    CandlesManage.BuildTabs();

                                    window.ShowDialog();
                                });
                }
                return _MDManageCommand;
            }
        }

        /// <summary>
        /// Closes only when the sender is itself a Window; any other sender is ignored.
        /// </summary>
        private void CandlesManage_RequestClose(object sender, EventArgs e)
        {
            Window window = sender as Window;
            if (window != null)
            {
                window.Close();
            }
        }

        public CandlesManageCollectionViewModel CandlesManage { get; private set; }
        #endregion


        #region python version
        private IEnumerable<string> _PythonVersions;
        public IEnumerable<string> PythonVersions
        {
            get
            {
                return _PythonVersions;
            }
            set
            {
                if (_PythonVersions != value)
                {
                    _PythonVersions = value;
                    OnPropertyChanged("PythonVersions");
                }
            }
        }
        #endregion

        #region ctrl of python editor

        /// <summary>
        /// ParentFrame and IsJavaMode must be set before LoadInitFile, because loading reads both:
        /// the frame's Python version picks the template folder, and Java mode skips the text load.
        /// </summary>
        public CSViewModel(string filePath, CSFrameViewModel parentFrame)
        {
            ParentFrame = parentFrame;
            if (ParentFrame != null)
            {
                // The version-changed handler is attached to the frame here and is not removed
                // anywhere in this class.
                IsJavaMode = parentFrame is CSJavaFrameViewModel;
                ParentFrame.PythonVersionChangedEvent += ParentFrame_PythonVersionChangedEvent;
            }
            CandlesManage = CandlesManageCollectionViewModel.GetInstance();
            LoadInitFile(filePath);

            OrderCollection = new EnhanceOrderUpdateCollectionViewModel(null);
            OrderCollection.CheckedOrderText = EnhanceOrderUpdateCollectionViewModel._OrderAllText;

            // Users may opt out of confirming orders only when confirmation is not mandatory.
            CanCancelUserConfirmOrder = !DataServiceRIndexs.GetInstance().IsMustUserConfirmOrder;
            IsUserConfirmOrder = DataServiceRIndexs.GetInstance().IsUserConfirmOrder;

            RefreshStrategyCategory("xxx");
        }

        /// <summary>
        /// Java mode resets the tab to an empty jar and class. Python mode reloads the template
        /// only when the configured default load folder does not exist, so tabs filled from that
        /// folder keep their files.
        /// </summary>
        private void ParentFrame_PythonVersionChangedEvent(object sender, EventArgs e)
        {
            IsJavaMode = ParentFrame is CSJavaFrameViewModel;
            if(IsJavaMode)
            {
                LoadInitFile(string.Empty);
            }
            else
            {
                if(!Directory.Exists(WHelper.GetConfigByKey(DefaultLoadPathViewModel.SaveConfigKey, "")))
                {
                    LoadInitFile(string.Empty);
                }
            }
        }
        
        public CSFrameViewModel ParentFrame { get; private set; }
        /// <summary>
        /// An empty path loads the new-strategy template for the current interpreter, with
        /// PythonFileName left empty so the text counts as untitled. A given path loads that file.
        /// In Java mode only a path to an existing .jar is kept, and the class name is always
        /// cleared. Every exception is swallowed, leaving the previous state.
        /// </summary>
        public void LoadInitFile(string filePath)
        {
            try
            {
                if (!IsJavaMode)
                {
                    bool isSample = false;
                    if (string.IsNullOrEmpty(filePath))
                    {
                        string pythonLibDir = _PythonLibDir;
                        if (ParentFrame != null)
                        {
                            if (ParentFrame.SelectedPythonVersion == CSFrameViewModel.Python35)
                            {
                                pythonLibDir = _PythonLibDir35;
                            }
                            else
                            {
                                // For versions other than Python35 the local "python" on PATH
                                // decides the folder, not the frame's selection. The folder stays
                                // at CBTLib when no version is detected or there is no frame.
                                string localPythonVersion = GetLocalPythonVersion();
                                if (!string.IsNullOrWhiteSpace(localPythonVersion))
                                {
                                    // For example, "3.11.4" is at least 3.10 and maps to
                                    // CBTLib310, while "3.8.10" maps to CBTLib38. A string
                                    // System.Version cannot parse throws here, and the outer catch
                                    // then skips loading.
                                    if (new System.Version(localPythonVersion) >= new System.Version("3.10"))
                                    {
                                        pythonLibDir = _PythonLibDir310;
                                    }
                                    else
                                    {
                                        pythonLibDir = _PythonLibDir38;
                                    }
                                }
                            }
                        }
                        // Template location: executable folder, then the chosen library folder,
                        // then sample\strategy_framework, then strategy_new_sample.py.
                        filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), pythonLibDir, _SampleDir, _NewStrategyTemplateCodeFileName);
                        isSample = true;
                    }

                    if (File.Exists(filePath))
                    {
                        using (StreamReader sr = File.OpenText(filePath))
                        {
                            // Setting the text marks the tab modified, so IsModified is cleared
                            // afterwards. For the template, the path is dropped so a save asks for
                            // a new location.
                            PythonEditText = sr.ReadToEnd();
                            IsModified = false;
                            PythonFileName = isSample ? string.Empty : filePath;
                        }
                    }
                }
                else
                {
                    // Any other file type, or a missing jar, leaves the tab without a jar.
                    if (!string.IsNullOrEmpty(filePath) && filePath.EndsWith(".jar") && File.Exists(filePath))
                    {
                        PythonFileName = filePath;
                    }
                    else
                    {
                        PythonFileName = string.Empty;
                    }
                    JavaClassName = string.Empty;
                    IsModified = false;
                }
            }
            catch (Exception)
            {
            }
        }

        private static readonly string _NewStrategyTemplateCodeFileName = "strategy_new_sample.py";

        public virtual void AddedToFrame()
        {

        }

        public virtual void RemovedFromeFrame()
        {
        }

        /// <summary>
        /// Untitled and sample files go through a save dialog and then take the chosen path. Other
        /// files are overwritten in place. Either way, a failed write shows the error and leaves
        /// IsModified set.
        /// </summary>
        public void SaveContent()
        {
            if (string.IsNullOrEmpty(PythonFileName) || IsSampleFile(PythonFileName))
            {
                SaveFileDialog saveFile = new SaveFileDialog();
                saveFile.Filter = @"python Files|*.py|All Files (*.*)|*.*";
                saveFile.DefaultExt = ".py";
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        WHelper.SaveToFile(saveFile.FileName, PythonEditText);
                        PythonFileName = saveFile.FileName;
                        IsModified = false;
                    }
                    catch (Exception e)
                    {
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileSaveFailed") + e.Message, ResourcesHelper.GetResource("Res_Remind"), true);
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
                catch (Exception e)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileSaveFailed") + e.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
        }

        /// <summary>
        /// A running tab may close only after the user agrees to stop it, in which case the frame's
        /// stop routine is called for this tab first.
        /// </summary>
        public virtual bool PrevRemoveConfirm()
        {
            if (IsExecuting)
            {
                if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThePolicyIsRunningAreYouSureYouWantToCloseAndStopTheRunning"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                {
                    CSFrameViewModel.StopExecutingCS(new List<CSViewModel> { this });
                    return true;
                }
                return false;
            }

            return true;
        }
        /// <summary>
        /// Compares file names only, not full paths, so C:\a\s.py and D:\b\s.py count as the same
        /// strategy; Java mode also requires the same class name. Returns false only when a match
        /// exists and the user answers anything but Yes.
        /// </summary>
        private bool CheckExistSameExecutingCS()
        {
            if (IsJavaMode)
            {
                if (CSFrameViewModel.GetExecutingCS().Exists(x => { return Path.GetFileName(x.PythonFileName) == Path.GetFileName(PythonFileName) && x.JavaClassName==JavaClassName; }))
                {
                    if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_APolicyWithTheSameNameIsAlreadyRunningWhetherToContinueRunning"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (CSFrameViewModel.GetExecutingCS().Exists(x => { return Path.GetFileName(x.PythonFileName) == Path.GetFileName(PythonFileName); }))
                {
                    if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_APolicyWithTheSameNameIsAlreadyRunningWhetherToContinueRunning"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion
    }
}
