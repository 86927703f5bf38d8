/*
 * Hosts the tab frame for local tick backtests, cloud tick backtests, local live trading runs and
 * one shared backtest-history tab. Construction loads the data service and datasource parameters,
 * probes the PATH for a Python interpreter of at least LocalPythonMinVersion, and then clears
 * ready and finished live-instance records. Each new run tab gets its content from a generator
 * whose view model raises LoginChanged, and the frame stores that account so later tabs can switch
 * to it. The static helpers locate this frame through the main window, stop every executing run
 * and block behind a small modal dialog until the runs finish or ten seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataService;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using MessageBoxUtils;
using DordeRo;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using System.Net.Sockets;
using CATSUpdateDll;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class LocalTickTestFrameViewModel : FrameViewModelEx
    {
        /// <summary>
        /// Lower bound parsed with System.Version, so components compare numerically: 3.10.0 counts
        /// as newer than 3.8.0.
        /// </summary>
        public static readonly string LocalPythonMinVersion = "3.8.0";

        /// <summary>
        /// Holds the last account reported by a run tab's LoginChanged event, or a fixed
        /// placeholder set in OnFirstLoad; new tabs switch to this account.
        /// </summary>
        public string LoginAccount = string.Empty;

        private ICommand _AppendLocalTickTestCommand;
        private ICommand _AppendCloudTickCommand;
        private ICommand _AppendRealTickCommand;

        private ICommand _BTHistoryCommand;//历史记录
        private CATSBizManager _ClientMDBizManager;

        private bool _IsBackTestEnable;

        /// <summary>
        /// Starts true and is cleared at the end of Init, which the constructor calls first.
        /// </summary>
        private bool _IsIniting = true;
        /// <summary>
        /// Stays empty unless the version probe finds a qualifying interpreter, in which case it is
        /// set to "python".
        /// </summary>
        public string LocalPythonInterpreter = string.Empty;

        //历史回测记录
        private LocalTickTestTabHeaderedContentViewModel bthistoryTab;

        /// <summary>
        /// Filled by LoadTickTestSystemParam during Init.
        /// </summary>
        private string paramToken = string.Empty;
        private string paramUrl = string.Empty;

        public LocalTickTestFrameViewModel()
        {
            // Init runs before the interpreter probe, so IsIniting is already false while the
            // probe's child process runs.
            Init();
            InitLocalPythonInterpreter();

            //清理回测V2未完成的实例
            ClearFinishHisLiveInstance();
        }

        private void ClearFinishHisLiveInstance()
        {
            // Clears the stored live-instance records that are in the ready or finished state.
            BTLiveInstanceInfoMng.GetInstance().DeleteReadyAndFinishedInst();
        }
                      

        #region Commands

        /// <summary>
        ///     添加Tab
        /// </summary>
        public ICommand AppendLocalTickTestCommand
        {
            get
            {
                // Each command is created on first access and cached, so bindings always get the
                // same instance.
                if (_AppendLocalTickTestCommand == null)
                    _AppendLocalTickTestCommand = new RelayCommand(param =>
                    {
                        // Plain local backtest: isCloud and isReal are both false.
                        AppendLocalTickNewTest(false);
                    });
                return _AppendLocalTickTestCommand;
            }
        }
        public ICommand AppendCloudTickCommand
        {
            get
            {
                if (_AppendCloudTickCommand == null)
                    _AppendCloudTickCommand = new RelayCommand(param =>
                    {
                        AppendLocalTickNewTest(true);
                    });
                return _AppendCloudTickCommand;
            }
        }
        public ICommand AppendRealTickCommand
        {
            get
            {
                if (_AppendRealTickCommand == null)
                    _AppendRealTickCommand = new RelayCommand(param =>
                    {
                        // Local live trading: isCloud is false and isReal is true.
                        AppendLocalTickNewTest(false, true);
                    });
                return _AppendRealTickCommand;
            }
        }

        /// <summary>
        ///     历史记录
        /// </summary>
        public ICommand BTHistoryCommand
        {
            get
            {
                if (_BTHistoryCommand == null)
                    _BTHistoryCommand = new RelayCommand(param =>
                    {
                        BTHistoryTab();
                    });
                return _BTHistoryCommand;
            }
        }
        public CATSBizManager ClientMDBizManager
        {
            get { return _ClientMDBizManager; }
            set
            {
                // The setter raises PropertyChanged only when the value actually changes; the two
                // setters below follow the same pattern.
                if (_ClientMDBizManager != value)
                {
                    _ClientMDBizManager = value;
                    OnPropertyChanged("ClientMDBizManager");
                }
            }
        }

        public bool IsIniting
        {
            get { return _IsIniting; }
            set
            {
                if (_IsIniting != value)
                {
                    _IsIniting = value;
                    OnPropertyChanged("IsIniting");
                }
            }
        }

        public bool IsBackTestEnable
        {
            get { return _IsBackTestEnable; }
            set
            {
                if (_IsBackTestEnable != value)
                {
                    _IsBackTestEnable = value;
                    OnPropertyChanged("IsBackTestEnable");
                }
            }
        }

        #endregion Commands

        #region Private

        /// <summary>
        /// Any failure here leaves LocalPythonInterpreter empty, because every exception is caught
        /// and ignored: no "python" on the PATH, a failed start, or an unparsable version.
        /// </summary>
        private void InitLocalPythonInterpreter()
        {
            //需求： 回测前先检测python环境  检测python对应解释程序是否存在  以及 版本的效验   其实是查看用户设置的泉windows环境变量的Path
            try
            {
                using (Process process = new Process())
                {
                    ProcessStartInfo processStartInfo = new ProcessStartInfo
                    {
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        CreateNoWindow = true,
                        FileName = "python",
                        Arguments = "--version"
                    };

                    process.StartInfo = processStartInfo;

                    process.Start();
                    // Only standard output is redirected and read, so version text written only to
                    // standard error is never seen. Reading to the end before WaitForExit keeps
                    // the child from blocking on a full output pipe.
                    string consoleMsg = process.StandardOutput.ReadToEnd();

                    if (consoleMsg.ToLower().Contains("python"))
                    {
                        // Takes the text from the first digit onward, so "Python 3.10.4\r\n"
                        // becomes "3.10.4\r\n". When no digit matches, Index is 0 and the whole
                        // string is kept, which then fails to parse as a Version and is caught.
                        Regex pattern = new Regex(@"\d");
                        Match match = pattern.Match(consoleMsg);
                        string consoleMsg2 = consoleMsg.Substring(match.Index);

                        // The line breaks are stripped before parsing. "3.10.4" passes the 3.8.0
                        // check and "3.7.9" does not. Suffixes such as "3.12.0rc1" make the
                        // Version constructor throw, which the outer catch swallows.
                        if (!consoleMsg2.IsNullOrEmptyOrWhiteSpace() && new Version(Regex.Replace(consoleMsg2, @"[\r\n]", "")) >= new Version(LocalPythonMinVersion))
                        {
                            // 解释器可以正确执行
                            this.LocalPythonInterpreter = "python";
                        }
                    }
                    process.WaitForExit();
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        ///     添加新测试
        /// </summary>
        public void AppendLocalTickNewTest(bool isCloud, bool isReal = false)
        {
            //检测
            if (Tabs.Count() >= 10)
            {
                // The count covers every open tab, including the history tab, so the history tab
                // uses up one of the ten slots.
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheMaximumQuantityOfBacktestInstanceCanBeAddedIs10"), ResourcesHelper.GetResource("Res_Remind"));
                return;
            }

            LocalTickTestTabHeaderedContentViewModel newTab = new LocalTickTestTabHeaderedContentViewModel
            {
                DisableFloat = false,
                Generator = new ContentGenerator(() => {
                    var viewmodel = new LocalTickTestViewModel {ParentFrame = this};
                    viewmodel.LoginChanged += this.LoginOnSuccessed;
                    return viewmodel;
                })
            };
            // DoGenerate runs the generator, which creates the run view model, sets ParentFrame
            // and subscribes LoginOnSuccessed. Content is read and cast only after this call.
            newTab.DoGenerate();

            LocalTickTestViewModel tickTestVm = newTab.Content as LocalTickTestViewModel;

            //设置Tab头显示的Content和Header
            tickTestVm.IsCloud = isCloud;
            tickTestVm.IsReal = isReal;
            // isCloud takes precedence for the header. RunText below depends only on isReal, so a
            // cloud tab always gets the backtest run text.
            newTab.Header =isCloud ? Ui.Res_CloudTickBacktesting : (isReal ? Ui.Res_LocalTickLiveTrading : Ui.Res_LocalTickBacktesting);

            tickTestVm.RunText = isReal ? Ui.Res_RunProduction : Ui.Res_RunBacktest;

            // 绑定事件用于修改选中项时更新整体布局为可见
            newTab.PropertyChanged += Tab_PropertyChanged;

            // 设置config
            var cfgFile = System.Environment.CurrentDirectory + "\\CBTTick\\catsbtconfig.json";
            // The configuration check runs after the tab is built and hooked up. When the file is
            // missing, the message is shown and the method returns before AppendTab, so the tab is
            // never added.
            if (!File.Exists(cfgFile))
            {
                var BacktestLogUrl = "http://cats-support.example:22000/supportsite/downloadwcats/614.jhtml";
                Clipboard.SetText(BacktestLogUrl);
                WPFMessageBox.Show("缺省配置文件不存在，请确认是否已经安装回测V2模块。V2模块需要手动下载工具包，地址如下（已经复制进剪贴板）：" + BacktestLogUrl, ResourcesHelper.GetResource("Res_Remind"));
                return;
            }
            // Passes the account recorded from the most recent login, which may still be empty or
            // the placeholder.
            tickTestVm.SwitchToItem(this.LoginAccount);  //更新切换到指定账户

            AppendTab(newTab);
        }

        /// <summary>
        ///     显示回测历史记录Tab
        /// </summary>
        public void BTHistoryTab()
        {
            // Exactly one history tab is ever created. Later calls pass the same instance to
            // AppendTab again.
            if (bthistoryTab == null)
            {
                bthistoryTab = new LocalTickTestTabHeaderedContentViewModel
                {
                    DisableFloat = false,
                    Generator = new ContentGenerator(() =>
                    {
                        return new LocalTickTestHistoryViewModel { ParentFrame = this };
                    })
                };
                bthistoryTab.DoGenerate();
                bthistoryTab.Header = Ui.Res_MyHistoryBacktesting;
            }

            AppendTab(bthistoryTab);
        }

        private void LoginOnSuccessed(object sender, EventArgs e)
        {
            // Copies the account from whichever run tab raised the event, so the next new tab
            // starts on that account.
            this.LoginAccount = (sender as LocalTickTestViewModel).LoginAccount;
        }

        private void Init()
        {
            

           
            // Initialises the shared data service, then loads the datasource parameters before
            // enabling the backtest commands.
            DataServiceSingleton.GetInstance().InitService();
            LoadTickTestSystemParam();
            IsBackTestEnable = true;
            IsIniting = false;
        }

        protected override void OnFirstLoad(object param)
        {
            //检测config
            var cfgFile = System.Environment.CurrentDirectory + "\\CBTTick\\catsbtconfig.json";
            // When the file is present, LoginAccount becomes the placeholder. When it is missing
            // and the clipboard copy succeeds, LoginAccount keeps its current value. Only a failed
            // copy or message sets the placeholder in the missing-file branch.
            if (!File.Exists(cfgFile))
            {
                try
                {
                    var BacktestLogUrl = "http://cats-support.example:22000/cats/download.html#active=3";
                    Clipboard.SetText(BacktestLogUrl);
                    WPFMessageBox.Show("缺省配置文件不存在，请确认是否已经安装回测V2模块。V2模块需要手动下载工具包，地址如下（已经复制进剪贴板）：" + BacktestLogUrl, ResourcesHelper.GetResource("Res_Remind"));                    
                }
                catch (Exception ex)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToCopyLog") + ex.Message, ResourcesHelper.GetResource("Res_Remind"));
                    this.LoginAccount = "需要登录";
                }
                
            }
            else
                this.LoginAccount = "需要登录";
        }

        private void LoadTickTestSystemParam()
        {
            paramToken = AICloudManager.loadDatasourceToken();
            paramUrl = AICloudManager.loadDatasourceOuterUrl();
        }

        #endregion 

        /// <summary>
        /// Returns null when the main window has no frame of this type open; otherwise it returns a
        /// possibly empty list of the run tabs whose IsExecuting is true. The history tab is
        /// skipped by the type check.
        /// </summary>
        public static List<LocalTickTestViewModel> GetExecutingBackTest()
        {
            LocalTickTestFrameViewModel tickFrame = MainWindowViewModel.Singleton.GetTab(typeof(LocalTickTestFrameViewModel)) as LocalTickTestFrameViewModel;
            if (tickFrame != null)
            {
                List<LocalTickTestViewModel> driversing = new List<LocalTickTestViewModel>();
                foreach (TabHeaderedContentViewModel tab in tickFrame.Tabs)
                {
                    if (tab.Content is LocalTickTestViewModel)
                    {
                        LocalTickTestViewModel localTickTestViewMode = tab.Content as LocalTickTestViewModel;
                        if (localTickTestViewMode.IsExecuting)
                        {
                            driversing.Add(localTickTestViewMode);
                        }
                    }
                }
                return driversing;
            }
            return null;
        }
        /// <summary>
        /// 选中状态变化时切换布局可见性
        /// </summary>
        private void Tab_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only selection changes matter. A deselected tab hides its layout and a reselected
            // one restores it.
            if (e.PropertyName == "IsSelected")
            {
                TabHeaderedContentViewModel tabContentViewModel = sender as TabHeaderedContentViewModel;
                if (tabContentViewModel == null || tabContentViewModel.Content == null)
                    return;

                if (tabContentViewModel.Content is BaseViewModel)
                {
                    BaseViewModel viewModel = tabContentViewModel.Content as BaseViewModel;
                    if (viewModel != null)
                    {
                        if (!tabContentViewModel.IsSelected)
                            viewModel.LayoutInvisible();
                        else
                            viewModel.RecoverLayoutVisible();
                    }
                }
            }
        }

        /// <summary>
        /// Live runs are paused rather than stopped. Every other run in the list gets StopBackTest.
        /// </summary>
        public static void StopExecutingBackTest(List<LocalTickTestViewModel> css)
        {
            if (css == null || css.Count == 0)
                return;
            css.ForEach(x => 
            {
                if (x.IsLiveExecuting)//暂停回测V2
                    x.PauseLive();
                else
                    x.StopBackTest();
            });

            //StopBackTest完成异步  需要等待
            DefaultWindow window = new DefaultWindow
            {
                ContentTemplate = (DataTemplate)Application.Current.Resources["_closedialog"],
                ShowInTaskbar = false,
                Icon = null,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 256,
                Height = 96,
                Padding = new Thickness(0),
            };
            // The dialog has no close button, so the user cannot dismiss it; only the timer below
            // closes it.
            DordeRo.ExtensionWindowProperty.SetHasCloseBtn(window, false);
            DateTime startTime = DateTime.Now;
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(50);
            // ShowDialog blocks the caller but keeps the dispatcher running, so this tick fires
            // every 50 ms during the wait. It closes the dialog once no run in the list reports
            // IsExecuting, or after 10000 ms at most.
            timer.Tick += (o, e) =>
            {
                if (!css.Exists(x=>x.IsExecuting) || (DateTime.Now - startTime).TotalMilliseconds >= 10000)
                {
                    window.Close();
                    timer.Stop();
                }
            };
            // The timer must start before ShowDialog, because ShowDialog does not return until the
            // timer closes the window.
            timer.Start();
            window.ShowDialog();
        }

        /// <summary>
        /// 检测是否刷新历史记录Tab
        /// </summary>
        public void updateTickTestHistoryViewModel()
        {
            // Does nothing until the history tab has been opened at least once.
            if(bthistoryTab!=null)
            {
                (bthistoryTab.Content as LocalTickTestHistoryViewModel).updateHistoryList();
            }
        }
    }
}
