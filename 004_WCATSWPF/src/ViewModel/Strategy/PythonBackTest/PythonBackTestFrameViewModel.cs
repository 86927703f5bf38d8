/*
 * Hosts the backtest tabs, each holding a PythonBackTestViewModel, and manages the setup they
 * share. Construction starts an asynchronous market data client setup, finds which bundled Python
 * interpreters exist and restores the saved interpreter choice. Once the client is ready,
 * OnMDClientInitDone enables backtesting, refreshes the holiday file the Python libraries read and
 * opens a sample strategy tab. Tab events keep headers and the modified and executing flags in
 * step with their view models. Static helpers find this frame through the main window to list or
 * stop runs, and instance methods route live status and results to tabs by instance ID.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DordeRo;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataService;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class PythonBackTestFrameViewModel : FrameViewModelEx
    {
        /// <summary>
        /// Stays true until OnMDClientInitDone runs, whether setup succeeded or not.
        /// </summary>
        private bool _IsIniting = true;
        private ICommand _AppendNewTestCommand;
        private CATSBizManager _ClientMDBizManager = null;
        private bool _IsBackTestEnable = false;
        private string _BackTestErrMsg = string.Empty;
        /// <summary>
        /// This and the sample folder are joined to the assembly folder to locate the sample
        /// strategy script.
        /// </summary>
        private readonly string _ZipLineDir = "CBTLib";
        private readonly string _SampleDir = @"sample\backtest_and_live";

        public static readonly string Python27 = "Python 2.7";
        public static readonly string Python35 = "Python 3.5";

        private string _SelectedPythonVersion = string.Empty;
        private IList<string> _PythonVersions = null;
        /// <summary>
        /// After InitPythonInterpreter both version labels are present, each mapped to the
        /// interpreter path found on disk or to an empty string.
        /// </summary>
        private Dictionary<string, string> PythonInterpreterMap { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// The 3.5 file is copied from this one after each refresh, so this path must be written
        /// first.
        /// </summary>
        const string _Python27HolidayDataPath = @".\CBTLib\cn_stock_holidays\data.txt";
        const string _Python35HolidayDataPath = @".\CBTLib35\cn_stock_holidays\data.txt";

        public PythonBackTestFrameViewModel()
        {
            // Init only starts the client setup; its completion arrives later on the dispatcher,
            // so the steps below run before backtesting is enabled.
            Init();
            InitPythonInterpreter();
            // Only labels with a found interpreter are offered; an empty list leaves
            // SelectedPythonVersion empty.
            PythonVersions = PythonInterpreterMap.Select(x => !string.IsNullOrEmpty(x.Value) ? x.Key : string.Empty).Where(x => !string.IsNullOrEmpty(x)).ToList();
            string interpreter = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.BackTest_Python_Interpreter) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.BackTest_Python_Interpreter] : string.Empty;
            if (!string.IsNullOrEmpty(interpreter) && PythonVersions.Contains(interpreter))
            {
                // Assigning through the property also writes the choice back to system parameters,
                // even here in the constructor.
                SelectedPythonVersion = interpreter;
            }
            else if (PythonVersions.Count > 0)
            {
                SelectedPythonVersion = PythonVersions[0];
            }
            ClearFinishHisLiveInstance();
        }

        private string _BackTestTabTitle
        {
            get { return "Res_Backtest"; }
        }
        public override string GetHeaderName()
        {
            return this._BackTestTabTitle;
        }

        public ICommand AppendNewTestCommand
        {
            get
            {
                if (_AppendNewTestCommand == null)
                {
                    // Created once and reused; the command parameter is taken as a file path, and
                    // a non-string parameter becomes null.
                    _AppendNewTestCommand = new RelayCommand(param =>
                    {
                        AppendNewTest(param as string);
                    });
                }
                return _AppendNewTestCommand;
            }
        }
        public CATSBizManager ClientMDBizManager
        {
            get
            {
                return _ClientMDBizManager;
            }
            set
            {
                if (_ClientMDBizManager != value)
                {
                    _ClientMDBizManager = value;
                    OnPropertyChanged(nameof(ClientMDBizManager));
                }
            }
        }
        public bool IsIniting
        {
            get
            {
                return _IsIniting;
            }
            set
            {
                if (_IsIniting != value)
                {
                    _IsIniting = value;
                    OnPropertyChanged(nameof(IsIniting));
                }
            }
        }
        public bool IsBackTestEnable
        {
            get
            {
                return _IsBackTestEnable;
            }
            set
            {
                if (_IsBackTestEnable != value)
                {
                    _IsBackTestEnable = value;
                    OnPropertyChanged(nameof(IsBackTestEnable));
                }
            }
        }
        public string BackTestErrMsg
        {
            get
            {
                return _BackTestErrMsg;
            }
            set
            {
                if (_BackTestErrMsg != value)
                {
                    _BackTestErrMsg = value;
                    OnPropertyChanged(nameof(BackTestErrMsg));
                }
            }
        }
        public IList<string> PythonVersions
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
                    OnPropertyChanged(nameof(PythonVersions));
                }
            }
        }
        public string SelectedPythonVersion
        {
            get
            {
                return _SelectedPythonVersion;
            }
            set
            {
                if (_SelectedPythonVersion != value)
                {
                    _SelectedPythonVersion = value;
                    OnPropertyChanged(nameof(SelectedPythonVersion));
                    // Each change is saved at once as a system parameter, so the next construction
                    // restores the same interpreter.
                    List<SystemParamValueField> lstSystemParamValueFields = new List<SystemParamValueField>();
                    WHelper.AddToSaveSystemParamValueField(lstSystemParamValueFields, SettingConst.BackTest_Python_Interpreter, _SelectedPythonVersion, string.Empty);
                    WHelper.SaveSystemParamValueField(lstSystemParamValueFields);
                }
            }
        }

        public string GetPythonInterpreter()
        {
            // Empty when nothing is selected or the label is not in the map; otherwise the path
            // stored by InitPythonInterpreter, which may itself be empty.
            if (!string.IsNullOrEmpty(SelectedPythonVersion) && PythonInterpreterMap.ContainsKey(SelectedPythonVersion))
            {
                return PythonInterpreterMap[SelectedPythonVersion];
            }
            return string.Empty;
        }

        private void InitPythonInterpreter()
        {
            string python27 = @".\python27\python.exe";
            string python27_2 = @".\python27\python27\python.exe";
            string python35 = @".\python35\python.exe";
            string python35_2 = @".\python35\python35\python.exe";
            // For each version the direct folder is checked first, then a nested folder of the
            // same name; the first file found wins.
            if (File.Exists(python35))
            {
                PythonInterpreterMap[PythonBackTestFrameViewModel.Python35] = python35;
            }
            else if (File.Exists(python35_2))
            {
                PythonInterpreterMap[PythonBackTestFrameViewModel.Python35] = python35_2;
            }
            else
            {
                PythonInterpreterMap[PythonBackTestFrameViewModel.Python35] = string.Empty;
            }
            if (File.Exists(python27))
            {
                PythonInterpreterMap[PythonBackTestFrameViewModel.Python27] = python27;
            }
            else if (File.Exists(python27_2))
            {
                PythonInterpreterMap[PythonBackTestFrameViewModel.Python27] = python27_2;
            }
            else
            {
                PythonInterpreterMap[PythonBackTestFrameViewModel.Python27] = string.Empty;
            }
        }
        private void ClearFinishHisLiveInstance()
        {
            // Removes ready and finished entries from the live instance manager when the frame is
            // built.
            BTLiveInstanceInfoMng.GetInstance().DeleteReadyAndFinishedInst();
        }

        private void AppendSample()
        {
            // Goes through the command as a user action would, then renames the first backtest tab
            // to the demo header.
            this.AppendNewTestCommand.Execute(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _ZipLineDir, _SampleDir, "dual_moving_average.py"));
            ((BackTestTabHeaderedContentViewModel)this.Tabs.FirstOrDefault(x => x is BackTestTabHeaderedContentViewModel)).Header = "Res_StrategyDemo";
        }

        public PythonBackTestViewModel AppendNewTest(string filePath, BTLiveInstance inst = null)
        {
            // At most ten tabs are allowed; a further request shows a reminder and returns null,
            // so callers must handle null.
            if (this.Tabs.Count() >= 10)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheMaximumQuantityOfBacktestInstanceCanBeAddedIs10"), ResourcesHelper.GetResource("Res_Remind"), true);
                return null;
            }
            // The generator builds the view model from a file path, or from a stored instance when
            // one is given for resuming; DoGenerate runs it so Content is set on the next line.
            BackTestTabHeaderedContentViewModel tab = new BackTestTabHeaderedContentViewModel { DisableFloat = false, Generator = () =>
            {
                PythonBackTestViewModel tmp = inst == null ? new PythonBackTestViewModel(filePath) : new PythonBackTestViewModel(inst);
                tmp.ParentFrame = this;
                return tmp;
            } };
            tab.DoGenerate();
            PythonBackTestViewModel btvm = tab.Content as PythonBackTestViewModel;
            // These handlers copy the file name, modified flag and executing flag onto the tab
            // each time the view model raises the matching event.
            btvm.PythonFileNameChangedEvent += (sender, arg) =>
               {
                   PythonBackTestViewModel instance = sender as PythonBackTestViewModel;
                   tab.Header = instance.PythonFileName;
               };
            btvm.ModifiedEvent += (sender, arg) =>
              {
                  PythonBackTestViewModel instance = sender as PythonBackTestViewModel;
                  tab.IsModified = instance.IsModified;
              };
            btvm.ExecutingEvent += (sender, arg) =>
              {
                  PythonBackTestViewModel instance = sender as PythonBackTestViewModel;
                  tab.IsExecuting = instance.IsExecuting;
              };
            // Header priority: the file name; else, for a resumed instance, the recovery prefix
            // plus the source file name without extension; else the unnamed label.
            tab.Header = string.IsNullOrEmpty(btvm.PythonFileName) ?
                (btvm.ResumeInstance != null ? ResourcesHelper.GetResource("Res_RecoveryHistoryStrategy_") + Path.GetFileNameWithoutExtension(btvm.ResumeInstance.SourceFilePath) :
                ResourcesHelper.GetResource("Res_Unnamed")) : btvm.PythonFileName;

            // Lets selection changes hide or restore the content's layout.
            tab.PropertyChanged += Tab_PropertyChanged;
            AppendTab(tab);
            return btvm;
        }
        /// <summary>
        /// 加载查询节假日数据
        /// </summary>
        private void LoadAdhocHolidays()
        {
            try
            {
                // The calendar request covers a fixed first day through today.
                DateTime start = DateTime.ParseExact("19901219", "yyyyMMdd", CultureInfo.InvariantCulture);
                DateTime end = DateTime.Today;
                // The callback runs when the calendar reply arrives, and only return code 0 goes
                // on to write the file.
                ClientMDBizManager.GetCatsMDManager().GetAShareCalendar(start, end, ret =>
                {
                    if (ret.nRetCode == 0)
                    {
                        // Uses the global manager with the reply value; a null or empty result
                        // leaves the existing file untouched.
                        var tradeDays = CATSBizManager.GetInstance().GetCatsMDManager().GetAShareHoliday(start, end, ret.retVal, false);
                        if (tradeDays != null && tradeDays.Count > 0)
                        {
                            try
                            {
                                // FileMode.Create truncates the old file, so it holds only the
                                // latest list, one number per line ended by '\n'; write or copy
                                // failures are swallowed.
                                using (FileStream fs = File.Open(_Python27HolidayDataPath, FileMode.Create, FileAccess.Write))
                                {
                                    using (StreamWriter sw = new StreamWriter(fs))
                                    {
                                        foreach (int date in tradeDays)
                                        {
                                            sw.Write(date);
                                            sw.Write('\n');
                                        }
                                    }
                                }
                                // Copied only when the Python 3.5 library folder exists, replacing
                                // any earlier copy.
                                if (Directory.Exists(Path.GetDirectoryName(_Python35HolidayDataPath)))
                                {
                                    /// 拷贝到python35的交易时间文件夹中
                                    File.Copy(_Python27HolidayDataPath, _Python35HolidayDataPath, true);
                                }
                            }
                            catch(Exception)
                            {
                            }
                        }
                    }
                });
            }
            catch(CATSBizException)
            {
            }
        }

        private void Init()
        {
            // The callback may arrive on another thread, so its work is posted to the UI
            // dispatcher.
            MDClientBizManager.Init((ret, msg) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Failure while not yet initialized starts polling once a second until HasInit
                    // turns true, and this polling has no time limit; any other outcome finishes
                    // at once.
                    if (!ret && !MDClientBizManager.HasInit)
                    {
                        var retryTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
                        retryTimer.Tick += (sender, arg) =>
                        {
                            if (MDClientBizManager.HasInit)
                            {
                                (sender as DispatcherTimer).IsEnabled = false;
                                (sender as DispatcherTimer).Stop();
                                OnMDClientInitDone();
                            }
                        };
                        retryTimer.Start();
                    }
                    else
                    {
                        OnMDClientInitDone();
                    }
                }));
            });
        }
        private void OnMDClientInitDone()
        {
            // Success means a biz instance exists; ClientMDBizManager must be set before
            // LoadAdhocHolidays because that method calls through it.
            bool isSucc = (MDClientBizManager.BizInstance != null);
            ClientMDBizManager = MDClientBizManager.BizInstance;
            if (isSucc)
            {
                DataServiceSingleton.GetInstance().InitService();
                LoadAdhocHolidays();
            }
            // Set on failure too, so the view leaves its loading state and can show the error
            // message.
            IsBackTestEnable = isSucc;
            BackTestErrMsg = MDClientBizManager.ErrorMsg;
            IsIniting = false;
            if (isSucc)
            {
                // The sample tab opens only after a successful setup.
                AppendSample();
            }
        }
        private void Tab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only selection changes matter: losing selection hides the content's layout and
            // gaining it restores it.
            if (e.PropertyName == "IsSelected")
            {              
                TabHeaderedContentViewModel tabVM = sender as TabHeaderedContentViewModel;
                if (tabVM == null || tabVM.Content == null)
                    return;
                if (tabVM.Content is BaseViewModel)
                {
                    BaseViewModel baseVM = tabVM.Content as BaseViewModel;
                    if (baseVM != null)
                    {
                        if (!tabVM.IsSelected)
                        {
                            baseVM.LayoutInvisible();
                        }
                        else
                        {
                            baseVM.RecoverLayoutVisible();
                        }
                    }
                }
            }
        }
        public void SetLayoutVisible()
        {
            // Takes the current item of the default collection view over Tabs and calls
            // LayoutInvisible on its content when that is a BaseViewModel.
            var currentTabs = CollectionViewSource.GetDefaultView(this.Tabs).CurrentItem as TabHeaderedContentViewModel;
            if (currentTabs == null || currentTabs.Content == null)
                return;
            if (currentTabs.Content is BaseViewModel)
            {
                BaseViewModel baseVM = currentTabs.Content as BaseViewModel;
                if (baseVM != null)
                {
                    baseVM.LayoutInvisible();
                }
            }
        }
        public static List<PythonBackTestViewModel> GetAllBackTest()
        {
            // Finds the frame through the main window and casts every tab's content to
            // PythonBackTestViewModel; when the frame is not open the list is empty.
            PythonBackTestFrameViewModel pythonBackTestFrameVM = MainWindowViewModel.Singleton.GetTab(typeof(PythonBackTestFrameViewModel)) as PythonBackTestFrameViewModel;
            if(pythonBackTestFrameVM != null)
            {
                return pythonBackTestFrameVM.Tabs.Select(x => (PythonBackTestViewModel)((TabHeaderedContentViewModel)x).Content).ToList();
            }
            return new List<PythonBackTestViewModel>();
        }

        public static List<PythonBackTestViewModel> GetExecutingBackTest()
        {
            // Unlike GetAllBackTest, this returns null when the frame is not open, which
            // StopExecutingBackTest accepts.
            PythonBackTestFrameViewModel pythonBackTestFrameVM = MainWindowViewModel.Singleton.GetTab(typeof(PythonBackTestFrameViewModel)) as PythonBackTestFrameViewModel;
            if (pythonBackTestFrameVM != null)
            {
                return pythonBackTestFrameVM.Tabs.Select(x => (PythonBackTestViewModel)((TabHeaderedContentViewModel)x).Content).Where(x => x.IsExecuting).ToList();
            }
            return null;
        }

        public static void StopExecutingBackTest(List<PythonBackTestViewModel> css)
        {
            if (css == null || css.Count == 0)
            {
                return;
            }
            // Live runs are paused and the others are stopped; all requests are sent before any
            // waiting starts.
            css.ForEach(x => 
            {
                if (x.IsLiveExecuting)
                {
                    x.PauseLive();
                }
                else
                {
                    x.StopBackTest();
                }
            });
            // A small modal dialog with no close button blocks the user while the runs wind down.
            DefaultWindow window = new DefaultWindow
            {
                ContentTemplate = Application.Current.Resources["_closedialog"] as DataTemplate,
                ShowInTaskbar = false,
                Icon = null,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 256,
                Height = 96,
                Padding = new Thickness(0)
            };
            ExtensionWindowProperty.SetHasCloseBtn(window, false);
            DateTime startTime = DateTime.Now;
            var timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(50);
            // Every 50 ms the timer waits on while any listed run still executes and less than 10
            // seconds have passed; otherwise it closes the dialog, so runs still busy at 10 s are
            // left and the dialog closes anyway.
            timer.Tick += (o, e) =>
            {
                if (css.Exists(x => x.IsExecuting) && (int)(DateTime.Now - startTime).TotalMilliseconds < 10000)
                    return;
                window.Close();
                timer.Stop();
            };
            // Started before ShowDialog because ShowDialog blocks, and the ticks run inside the
            // dialog's message loop.
            timer.Start();
            window.ShowDialog();
        }



        public void UpdateBTLiveStatusInfo(string instID, string status, string cause)
        {
            if (!String.IsNullOrEmpty(instID))
            {
                // Routes to the first tab whose view model has this executing instance ID; an
                // empty ID or no match does nothing.
                var tabVM = this.Tabs.FirstOrDefault(x => ((PythonBackTestViewModel)((TabHeaderedContentViewModel)x).Content).ExecutingInstID == instID) as TabHeaderedContentViewModel;
                if (tabVM == null)
                    return;
                PythonBackTestViewModel instanceVM = tabVM.Content as PythonBackTestViewModel;
                if (instanceVM != null)
                {
                    instanceVM.UpdateBTLiveStatusInfo(instID, status, cause);
                }
            }
        }
        public void UpdateBTLiveResultInfo(string instID, string resultFilePath, string frequency)
        {
            if (!String.IsNullOrEmpty(instID))
            {
                // Same routing as the status update, passing on the result file path and
                // frequency.
                var tabVM = this.Tabs.FirstOrDefault(x=> ((PythonBackTestViewModel)((TabHeaderedContentViewModel)x).Content).ExecutingInstID==instID) as TabHeaderedContentViewModel;
                if (tabVM == null)
                    return;
                PythonBackTestViewModel instanceVM = tabVM.Content as PythonBackTestViewModel;
                if (instanceVM != null)
                {
                    instanceVM.UpdateBTLiveResultInfo(instID, resultFilePath, frequency);
                }
            }
        }

    }
}
