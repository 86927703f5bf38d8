/*
 * Runs a tabbed frame of client strategy editors, where each tab holds a CSViewModel built from a
 * script path, and routes server callbacks to the tab whose executing instance ID matches. On
 * construction it starts market-data client initialisation and probes bundled and system Python
 * interpreters into PythonInterpreterMap. It then derives the selectable versions, restores the
 * saved choice, and subscribes strategy instances for the permitted strategy types. When
 * initialisation finishes it sets the enable flags, and on success it starts the data service and
 * opens saved or sample scripts as tabs. Static helpers collect strategy tabs from this frame and
 * its Java subclass so that running strategies can be stopped together. The Java subclass replaces
 * the interpreter map with a single Java entry and opens one blank tab.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Data;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.CATSAdapter;
using DordeRo;
using System.Windows.Input;
using WCATSWPF.Common;
using System.Windows;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.DataService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using WCATSWPF.Helper;
using System.Diagnostics;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;
using System.Windows.Shell;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Strategy;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.ClientStrategy
{
    /// <summary>
    /// 算法系统视图模型
    /// </summary>
    public class CSFrameViewModel : FrameViewModelEx
    {
        /// <summary>
        /// Version labels used as keys in PythonInterpreterMap and as the value stored in settings.
        /// A system interpreter found on the path gets a key of the same form, "Python " plus the
        /// version it reports.
        /// </summary>
        public static readonly string Python27 = "Python 2.7";
        public static readonly string Python35 = "Python 3.5";
        public static readonly string Python38 = "Python 3.8";
        public static readonly string Python310 = "Python 3.10";
        public static readonly string Python312 = "Python 3.12";
        public static readonly string Python313 = "Python 3.13";
        public static readonly string Python314 = "Python 3.14";
        /// <summary>
        /// A system python must report at least this version to be added. It is compared with
        /// System.Version, so 3.11.4 passes and 3.7.9 does not.
        /// </summary>
        public static readonly string LocalPythonMinVersion = "3.8.0";
        #region 基本命令
        /// <summary>
        /// Created lazily on the first get, and the same RelayCommand is returned afterwards.
        /// </summary>
        private ICommand _AppendNewCSCommand;
        /// <summary>
        /// 添加新策略实例
        /// </summary>
        public ICommand AppendNewCSCommand
        {
            get { 
                if (_AppendNewCSCommand == null)
                {
                    _AppendNewCSCommand = new RelayCommand(
                        (param) =>
                        {
                            // The parameter is the script path. A non-string parameter becomes
                            // null, and an empty string gives an unnamed tab; the Java subclass
                            // passes "".
                            string filePath = param as string;                            
                            // Tabs are capped at 50. Any further attempt shows a message and adds
                            // nothing, so opening 60 scripts from a folder yields 50 tabs and 10
                            // messages.
                            if (Tabs.Count() >= 50)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheMaximumQuantityOfStrategyInstanceCanBeAddedIs50"), ResourcesHelper.GetResource("Res_Remind"));
                                return;
                            }
                            // 创建一个新页签
                            var csContext = new CSTabHeaderedContentViewModel
                             {
                                 DisableFloat = false,
                                 Generator = new ContentGenerator(() =>
                                 {
                                     // The unqualified DisplayName binds to the frame's member,
                                     // because names inside the generator lambda resolve in the
                                     // enclosing class and not on the tab being initialised.
                                     var cs = new CSViewModel(filePath, this);
                                     DisplayName = string.IsNullOrEmpty(cs.PythonFileName) ? ResourcesHelper.GetResource("Res_Unnamed") : cs.PythonFileName;
                                     return cs;
                                 })
                             };
                            // Generating right away makes Content exist, so it can be cast to
                            // CSViewModel and its events hooked. The three handlers below keep the
                            // tab's header, modified mark and executing flag in step with the view
                            // model.
                            csContext.DoGenerate();
                            var cv = (csContext.Content as CSViewModel);
                            EventHandler pythonFileNameChangHandler = new EventHandler((sender,arg) =>
                            {
                                var cs = sender as CSViewModel;
                                // The header follows renames of the script, for example after an
                                // unnamed script is first saved.
                                csContext.Header = cs.PythonFileName;
                            });
                            cv.PythonFileNameChangedEvent+= pythonFileNameChangHandler;

                            EventHandler modifiedHandler = new EventHandler((sender, arg) =>
                            {
                                var cs = sender as CSViewModel;
                                csContext.IsModified = cs.IsModified;
                            });
                            cv.ModifiedEvent += modifiedHandler;

                            EventHandler executingHandler = new EventHandler((sender, arg) =>
                            {
                                var cs = sender as CSViewModel;
                                csContext.IsExecuting = cs.IsExecuting;
                            });
                            cv.ExecutingEvent += executingHandler;
                            // The initial header uses the same "unnamed" fallback as the generator
                            // when the script has no file name.
                            csContext.Header = string.IsNullOrEmpty(cv.PythonFileName) ? ResourcesHelper.GetResource("Res_Unnamed") : cv.PythonFileName;
                            // This lets the frame hide or restore the content's layout whenever
                            // the tab's selection changes.
                            csContext.PropertyChanged += Tab_PropertyChanged;
                            this.AppendTab(csContext);
                        }
                    );
                }
                return _AppendNewCSCommand; 
            }
        }
        /// <summary>
        /// 查看策略框架风控参数
        /// </summary>
        private ICommand _ViewAcctParamCommand;
        public ICommand ViewAcctParamCommand
        {
            get
            {
                if (_ViewAcctParamCommand == null)
                {
                    _ViewAcctParamCommand = new RelayCommand(
                        (param) =>
                        {
                            // Shows the framework risk-control parameters in a fixed-size modal
                            // window centred on the main window. The model's RequestClose event is
                            // the way the window gets closed from inside.
                            var model = new CSAcctParamViewModel();
                            var windows = new DefaultWindow()
                            {
                                Title = ResourcesHelper.GetResource("Res_StrategyFrameworkRiskControl"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = 600,
                                Height = 650,
                                Content = model
                            };
                            windows.Loaded += (o, e) => { };
                            model.RequestClose += delegate (object o, EventArgs e)
                            {
                                windows.Close();
                            };
                            // ShowDialog blocks until the model requests close or the user closes
                            // the window.
                            windows.ShowDialog();
                        }
                    );
                }
                return _ViewAcctParamCommand;
            }
        }
        #endregion
        #region 视图模式属性

        /// <summary>
        /// Combined with the assembly's directory to locate the bundled sample script opened by
        /// AppendSample.
        /// </summary>
        private readonly string _PythonLibDir = "CBTLib";
        private readonly string _SampleDir = @"sample\strategy_framework";

        /// <summary>
        /// Starts true and is cleared once market-data initialisation completes, whether it
        /// succeeded or failed.
        /// </summary>
        private bool _IsIniting = true;
        /// <summary>
        /// 是否在初始化
        /// </summary>
        public bool IsIniting
        {
            get {
                return _IsIniting; 
            }
            set
            {
                if (_IsIniting != value)
                {
                    _IsIniting = value;
                    OnPropertyChanged("IsIniting");
                }
            }
        }

        /// <summary>
        /// Set to true only when initialisation leaves MDClientBizManager.BizInstance non-null.
        /// </summary>
        private bool _IsCSEnable = false;
        /// <summary>
        /// 是否可以打开CS
        /// </summary>
        public bool IsCSEnable
        {
            get
            {
                return _IsCSEnable;
            }
            set
            {
                if (_IsCSEnable != value)
                {
                    _IsCSEnable = value;
                    OnPropertyChanged("IsCSEnable");
                }
            }
        }

        /// <summary>
        /// Copied from MDClientBizManager.ErrorMsg after initialisation.
        /// </summary>
        private string _CSErrMsg = string.Empty;
        /// <summary>
        /// CS失效错误信息
        /// </summary>
        public string CSErrMsg
        {
            get
            {
                return _CSErrMsg;
            }
            set
            {
                if (_CSErrMsg != value)
                {
                    _CSErrMsg = value;
                    OnPropertyChanged("CSErrMsg");
                }
            }
        }

        /// <summary>
        /// Labels of interpreters whose path is non-empty in PythonInterpreterMap; labels mapped to
        /// an empty path are left out.
        /// </summary>
        private IList<string> _PythonVersions;
        /// <summary>
        /// 可用的Python版本
        /// </summary>
        public IList<string> PythonVersions
        {
            get { return _PythonVersions; }
            set
            {
                if (_PythonVersions != value)
                {
                    _PythonVersions = value;
                    OnPropertyChanged("PythonVersions");
                }
            }
        }
                
        public event EventHandler PythonVersionChangedEvent;
        /// <summary>
        /// Assigning a different value persists it under ClientStrategy_Python_Interpreter and
        /// raises PythonVersionChangedEvent. Assigning the same value does neither, and the
        /// constructor's own assignment also triggers a save.
        /// </summary>
        private string _SelectedPythonVersion = string.Empty;
        /// <summary>
        /// 选定的Python版本
        /// </summary>
        public string SelectedPythonVersion
        {
            get { return _SelectedPythonVersion; }
            set
            {
                if (_SelectedPythonVersion != value)
                {
                    _SelectedPythonVersion = value;
                    OnPropertyChanged("SelectedPythonVersion");
                    var sysParamDict = new List<SystemParamValueField>();
                    WHelper.AddToSaveSystemParamValueField(sysParamDict, SettingConst.ClientStrategy_Python_Interpreter, _SelectedPythonVersion, "", "WCATS");
                    WHelper.SaveSystemParamValueField(sysParamDict);
                    PythonVersionChangedEvent?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 支持的策略类型
        /// </summary>
        private List<StrategyType> AllTypeList { get; set; } = new List<StrategyType>
        {
            StrategyType.Alog,
            StrategyType.SingleOrder,
            StrategyType.Buy_ScanOrder, 
            StrategyType.Sell_ScanOrder
        };

        /// <summary>
        /// Maps a version label to an interpreter path, where an empty path means it was not found.
        /// It is filled by InitPythonInterpreter, which the base constructor calls and the Java
        /// subclass overrides.
        /// </summary>
        protected Dictionary<string, string> PythonInterpreterMap { get; set; } = new Dictionary<string, string>();
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public CSFrameViewModel()
        {
            // 初始化
            Init();
            //初始化python解释器            
            InitPythonInterpreter();
            //获取存在的python版本
            PythonVersions = PythonInterpreterMap.Select(x => string.IsNullOrEmpty(x.Value) ? string.Empty : x.Key).Where(x => !string.IsNullOrEmpty(x)).ToList();
            //从系统设置中获取上次使用的python版本
            string versionSettings =GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ClientStrategy_Python_Interpreter) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ClientStrategy_Python_Interpreter] : string.Empty;
            //判断设置中的版本是否存在，为存在取默认第一个
            if (!string.IsNullOrEmpty(versionSettings) && PythonVersions.Contains(versionSettings))
            {
                // The saved version is used only if it is still among the detected interpreters.
                SelectedPythonVersion = versionSettings;
            }
            else if (PythonVersions.Count>0)
            {
                // Otherwise the first detected version is used and written back to settings. If
                // nothing was detected, SelectedPythonVersion stays empty and GetPythonInterpreter
                // returns an empty string.
                SelectedPythonVersion = PythonVersions[0];
            }
            // Guarded by HasSubStrategyInstance, so each frame object subscribes only once.
            SubStrategyInstance();
            // Subscribes to order updates, which the order views of the strategy tabs display.
            CATSOrderUpdateExAdapter.DoSubOrderUpdate();
        }

        /// <summary>
        /// Returns a resource key, not display text.
        /// </summary>
        private string _ClientStrategyTabTitle
        {
            get { return "Res_StrategicFramework"; }
        }

        /// <summary>
        /// 获取策略类型分类标识名
        /// </summary>
        public override string GetHeaderName()
        {
            return _ClientStrategyTabTitle;
        }

        /// <summary>
        /// Subscribes instances only for the strategy types in AllTypeList whose privileges are
        /// both visible and enabled. The flag is set before subscribing, so a second call returns
        /// at once.
        /// </summary>
        private void SubStrategyInstance()
        {
            if (HasSubStrategyInstance)
            {
                return;
            }

            HasSubStrategyInstance = true;
            var isEnableTypeList = new List<StrategyType>();
            foreach (var item in AllTypeList)
            {
                var pg = new StrategyPrivileges(item);
                if (pg.IsVisible && pg.IsEnable)
                {
                    isEnableTypeList.Add(item);
                }
            }
            isEnableTypeList.ForEach(x =>
            {
                StrategyViewModelFactory.GetInstance().SubInstance(x);
            });
        }

        private bool HasSubStrategyInstance;

        #endregion
        /// <summary>
        /// 获取当前的解释器
        /// </summary>
        /// <returns></returns>
        public string GetPythonInterpreter()
        {
            // Returns the path for the selected label, or an empty string when nothing is selected
            // or the label is absent from the map. The path is relative, such as
            // ".\\python38\\python.exe", or the bare "python.exe" for a system interpreter.
            if (!string.IsNullOrEmpty(SelectedPythonVersion)&& PythonInterpreterMap.ContainsKey(SelectedPythonVersion))
            {
                return PythonInterpreterMap[SelectedPythonVersion];
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 初始化python解释器
        /// </summary>
        protected virtual void InitPythonInterpreter()
        {
            //代码中用双反斜杠，因为单反斜杠表示转义字符
            string Python27Path = ".\\python27\\python.exe";
            // Each version is probed in two layouts: the interpreter directly in its folder, or in
            // a nested folder of the same name; the first one that exists wins. Relative paths are
            // resolved by File.Exists against the current working directory.
            string Python27Path_other = ".\\python27\\python27\\python.exe";
            //=============python3.5==================================
            string Python35Path = ".\\python35\\python.exe";
            string Python35Path_other = ".\\python35\\python35\\python.exe";
            //=============python3.8==================================
            string Python38Path = ".\\python38\\python.exe";
            string Python38Path_other = ".\\python38\\python38\\python.exe";
            //=============python3.10==================================
            string Python310Path = ".\\python310\\python.exe";
            string Python310Path_other = ".\\python310\\python310\\python.exe";
            //=============python3.12==================================
            string Python312Path = ".\\python312\\python.exe";
            string Python312Path_other = ".\\python312\\python312\\python.exe";
            //=============python3.13==================================
            string Python313Path = ".\\python313\\python.exe";
            string Python313Path_other = ".\\python313\\python313\\python.exe";
            //=============python3.14==================================
            string Python314Path = ".\\python314\\python.exe";
            string Python314Path_other = ".\\python314\\python314\\python.exe";

            #region python2.7

            if (File.Exists(Python27Path))
            {
                PythonInterpreterMap[Python27] = Python27Path;
            }
            else if (File.Exists(Python27Path_other))
            {
                PythonInterpreterMap[Python27] = Python27Path_other;
            }
            else
            {
                // An empty path keeps the key in the map but leaves it out of PythonVersions. The
                // same pattern repeats for every version below.
                PythonInterpreterMap[Python27] = string.Empty;
            }
            #endregion
            #region

            if (File.Exists(Python35Path))
            {
                PythonInterpreterMap[Python35] = Python35Path;
            }
            else if (File.Exists(Python35Path_other))
            {
                PythonInterpreterMap[Python35] = Python35Path_other;
            }
            else
            {
                PythonInterpreterMap[Python35] = string.Empty;
            }
            #endregion

            #region

            if (File.Exists(Python38Path))
            {
                PythonInterpreterMap[Python38] = Python38Path;
            }
            else if (File.Exists(Python38Path_other))
            {
                PythonInterpreterMap[Python38] = Python38Path_other;
            }
            else
            {
                PythonInterpreterMap[Python38] = string.Empty;
            }
            #endregion

            #region 补充添加的3.10，3.12，3.13，3.14

            if (File.Exists(Python310Path))
            {
                PythonInterpreterMap[Python310] = Python310Path;
            }
            else if (File.Exists(Python310Path_other))
            {
                PythonInterpreterMap[Python310] = Python310Path_other;
            }
            else
            {
                PythonInterpreterMap[Python310] = string.Empty;
            }

            if (File.Exists(Python312Path))
            {
                PythonInterpreterMap[Python312] = Python312Path;
            }
            else if (File.Exists(Python312Path_other))
            {
                PythonInterpreterMap[Python312] = Python312Path_other;
            }
            else
            {
                PythonInterpreterMap[Python312] = string.Empty;
            }

            if (File.Exists(Python313Path))
            {
                PythonInterpreterMap[Python313] = Python313Path;
            }
            else if (File.Exists(Python313Path_other))
            {
                PythonInterpreterMap[Python313] = Python313Path_other;
            }
            else
            {
                PythonInterpreterMap[Python313] = string.Empty;
            }

            if (File.Exists(Python314Path))
            {
                PythonInterpreterMap[Python314] = Python314Path;
            }
            else if (File.Exists(Python314Path_other))
            {
                PythonInterpreterMap[Python314] = Python314Path_other;
            }
            else
            {
                PythonInterpreterMap[Python314] = string.Empty;
            }
            #endregion            
            // The system interpreter is probed last, so it is added after all bundled labels.
            InitLocalPythonInterpreter();
        }

        private void InitLocalPythonInterpreter()
        {
            //判断系统中是否已安装
            try
            {
                // Runs "python --version" without a window and captures standard output. Any
                // exception, such as python not being on the path, is swallowed, and the map then
                // keeps only the bundled entries.
                using (Process p = new Process())
                {
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.FileName = "python";
                    p.StartInfo.Arguments = "--version";
                    p.Start();
                    // All output is read before WaitForExit, so the child cannot block on a full
                    // pipe. A version printed only to standard error leaves this empty, and
                    // nothing is added.
                    string value = p.StandardOutput.ReadToEnd();
                    WHelper.AppendEventLog(LogLevel.Info, "local python version:" + value);
                    if (value.ToLower().Contains("python"))
                    {
                        // Takes the text from the first digit onward and strips CR and LF. For
                        // example, "Python 3.11.4\r\n" becomes "3.11.4", which is at least 3.8.0,
                        // so the key "Python 3.11.4" maps to "python.exe".
                        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("\\d");
                        int index = reg.Match(value).Index;
                        string reValue = value.Substring(index);
                        if (!string.IsNullOrWhiteSpace(reValue))
                        {
                            string verValue = System.Text.RegularExpressions.Regex.Replace(reValue, @"[\r\n]", "");
                            // If the text cannot be parsed by Version, such as a release-candidate
                            // suffix, the exception is caught by the outer handler and no entry is
                            // added.
                            if (new Version(verValue) >= new Version(LocalPythonMinVersion))
                            {
                                // A three-part version such as 3.8.10 gives a key separate from
                                // the bundled "Python 3.8", so both can be offered.
                                PythonInterpreterMap["Python "+ verValue]
                                    = "python.exe";
                            }
                        }
                    }
                    p.WaitForExit();
                }
            }
            catch(Exception)
            {
                
            }
            
        }
        #region 加载示例
        /// <summary>
        /// The folder whose scripts are opened at start-up, read from configuration in
        /// AppendSample.
        /// </summary>
        public string DefaultDirectory { get; set; }
        /// <summary>
        /// 添加示例策略
        /// </summary>
        protected virtual void AppendSample()
        {
            // The default is an empty string.
            DefaultDirectory = WHelper.GetConfigByKey(DefaultLoadPathViewModel.SaveConfigKey, ""); ;
            // Directory.Exists is false for an empty or missing setting, so the bundled sample is
            // opened instead and its tab is relabelled with a resource key.
            if (!Directory.Exists(DefaultDirectory)) 
            {
                AppendNewCSCommand.Execute(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _PythonLibDir, _SampleDir, "strategy_subrealmd_and_order.py"));
                (Tabs.FirstOrDefault(x => x is CSTabHeaderedContentViewModel) as CSTabHeaderedContentViewModel).Header = "Res_StrategyDemo";
                return;
            }
            // Only the top level of the folder is scanned, and the extension is checked without
            // regard to case. The 50-tab cap still applies to each file opened.
            if (Directory.GetFiles(DefaultDirectory, "*.py").Length > 0)
            {
                foreach (var file in Directory.GetFiles(DefaultDirectory))
                {
                    if (Path.GetExtension(file).ToUpper() == ".PY")
                        AppendNewCSCommand.Execute(file);
                }
            }
            else 
            {
                // The folder exists but holds no scripts, so the same bundled-sample fallback is
                // used.
                AppendNewCSCommand.Execute(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _PythonLibDir, _SampleDir, "strategy_subrealmd_and_order.py"));
                (Tabs.FirstOrDefault(x => x is CSTabHeaderedContentViewModel) as CSTabHeaderedContentViewModel).Header = "Res_StrategyDemo";                
            }            
        }
        #endregion
        #region 回调

        /// <summary>
        /// The initialisation callback is marshalled to the UI dispatcher because it sets bindable
        /// properties and opens tabs.
        /// </summary>
        private void Init()
        {
            MDClientBizManager.Init(
                (ret, msg) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(
                        () =>
                        {
                            // When the callback reports failure and the client has not yet
                            // initialised, a one-second timer polls HasInit and completes only
                            // after it becomes true. Until then the frame stays in its
                            // initialising state.
                            if(!ret && !MDClientBizManager.HasInit)
                            {
                                var _timer = new DispatcherTimer
                                {
                                    Interval = TimeSpan.FromSeconds(1)
                                };
                                _timer.Tick += (sender,arg) =>
                                {
                                    if (MDClientBizManager.HasInit)
                                    {
                                        (sender as DispatcherTimer).IsEnabled = false;
                                        (sender as DispatcherTimer).Stop();
                                        // The timer is stopped before completing, so
                                        // OnMDClientInitDone runs once from this path.
                                        OnMDClientInitDone();
                                    }
                                };
                                _timer.Start();
                            }
                            else
                            {
                                // Reached when the callback reports success, or reports failure
                                // while HasInit is already true.
                                OnMDClientInitDone();
                            }
                        }
                    ));
                }
                );           
        }

        private void OnMDClientInitDone()
        {
            // Success is judged by BizInstance being non-null, not by the callback's result flag.
            bool isSuccess = MDClientBizManager.BizInstance != null;
            if (isSuccess)
            {
                // 初始化数据服务
                DataServiceSingleton.GetInstance().InitService();
            }
            IsCSEnable = MDClientBizManager.BizInstance != null;
            CSErrMsg = MDClientBizManager.ErrorMsg;
            // Cleared after the enable flag and error message are set, so the view sees the final
            // state when initialisation ends.
            IsIniting = false;
            if (isSuccess)
            {
                // Tabs are opened only on success. A failed frame shows CSErrMsg and has no tabs.
                AppendSample();
            }

        }
        #endregion

        #region 处理回调信息
        /// <summary>
        /// 处理客户端策略[订阅]注册回复
        /// </summary>
        public void SetStrategyRegisterInfo(string instID, string startTime, string endTime)
        {
            // The callback is routed to the first tab whose CSViewModel has a matching
            // ExecutingInstID, and every tab's content is cast to CSViewModel. An empty ID or no
            // matching tab drops the message.
            if (string.IsNullOrEmpty(instID))
            {
                return;
            }
            var tab = Tabs.FirstOrDefault(x => ((CSViewModel)(x as TabHeaderedContentViewModel).Content).ExecutingInstID == instID) as TabHeaderedContentViewModel;
            if (tab == null)
            {
                return;
            }
            var cs = tab.Content as CSViewModel;
            if (cs != null)
            {
                cs.SetStrategyRegisterInfo(instID, startTime, endTime);
            }
        }

        /// <summary>
        /// 处理客户端策略状态信息
        /// </summary>
        public void UpdateClientStrategyStatusInfo(string instID, string status, string cause)
        {
            // Routed by executing instance ID in the same way as SetStrategyRegisterInfo.
            if (string.IsNullOrEmpty(instID))
            {
                return;
            }
            var tab = Tabs.FirstOrDefault(x => ((CSViewModel)(x as TabHeaderedContentViewModel).Content).ExecutingInstID == instID) as TabHeaderedContentViewModel;
            if(tab == null)
            {
                return;
            }
            var cs = tab.Content as CSViewModel;
            if (cs != null)
            {
                cs.UpdateClientStrategyStatusInfo(instID, status, cause);
            }
        }

        /// <summary>
        /// 设置客户端策略参数
        /// </summary>
        public void SetClientStrategyArguments(string instID, string uuid,List<CSArgument> args)
        {
            // Routed by executing instance ID in the same way as SetStrategyRegisterInfo.
            if (string.IsNullOrEmpty(instID))
            {
                return;
            }
            var tab = Tabs.FirstOrDefault(x => ((CSViewModel)(x as TabHeaderedContentViewModel).Content).ExecutingInstID == instID) as TabHeaderedContentViewModel;
            if (tab == null)
            {
                return;
            }
            var cs = tab.Content as CSViewModel;
            if (cs != null)
            {
                cs.SetClientStrategyArguments(instID, uuid, args);
            }
        }   
        #endregion
        /// <summary>
        /// 当Tab的IsSelected属性变化的时候，通知容器隐藏或者恢复.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to IsSelected matter. A deselected tab hides its content's layout, and
            // a selected tab restores it.
            if (e.PropertyName == "IsSelected")
            {
                var tabCV = sender as TabHeaderedContentViewModel;
                if (tabCV == null || tabCV.Content == null)
                {
                    return;
                }

                if (tabCV.Content is BaseViewModel)
                {
                    var viewModel = tabCV.Content as BaseViewModel;
                    if (viewModel != null)
                    {
                        if (!tabCV.IsSelected)
                        {
                            viewModel.LayoutInvisible();
                        }
                        else
                        {
                            viewModel.RecoverLayoutVisible();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 隐藏当前页签的布局
        /// </summary>
        public void SetLayoutVisible()
        {
            // The current tab is taken from the default collection view of Tabs, and only its
            // layout is hidden.
            var currentTab = CollectionViewSource.GetDefaultView(Tabs).CurrentItem as TabHeaderedContentViewModel;
            if (currentTab == null || currentTab.Content == null)
            {
                return;
            }

            if (currentTab.Content is BaseViewModel)
            {
                var viewModel = currentTab.Content as BaseViewModel;
                if (viewModel != null)
                {
                    viewModel.LayoutInvisible();
                }
            }
        }

        #region 静态方法
        /// <summary>
        /// 获取所有CS的tab
        /// </summary>
        public static List<CSViewModel> GetAllCS()
        {
            // Static, so it works from anywhere. It collects the content of every tab in whichever
            // Python and Java strategy frames the main window has open.
            var ret = new List<CSViewModel>();
            //这么写是为了同时关掉策略类型和java策略类型
            var pythonStrategyVM = MainWindowViewModel.Singleton.GetTab(typeof(CSFrameViewModel)) as CSFrameViewModel;
            var javaStrategyVM = MainWindowViewModel.Singleton.GetTab(typeof(CSJavaFrameViewModel)) as CSJavaFrameViewModel;
            if (pythonStrategyVM != null)
            {
                ret.AddRange(pythonStrategyVM.Tabs.Select(x => (CSViewModel)(x as TabHeaderedContentViewModel).Content).ToList());
            }
            if (javaStrategyVM != null)
            {
                ret.AddRange(javaStrategyVM.Tabs.Select(x => (CSViewModel)(x as TabHeaderedContentViewModel).Content).ToList());
            }
            return ret;
        }
        /// <summary>
        /// 获取运行中的CS的tab
        /// </summary>
        public static List<CSViewModel> GetExecutingCS()
        {
            // Filters GetAllCS to tabs whose strategy is running.
            return GetAllCS().Where(x => x.IsExecuting).ToList();
        }
        /// <summary>
        /// 停止指定的CSViewModel
        /// </summary>
        /// <param name="css"></param>
        public static void StopExecutingCS(List<CSViewModel> css)
        {
            // A null or empty list does nothing, and no dialog is shown.
            if (css == null || css.Count == 0)
            {
                return;
            }
            css.ForEach(x =>
            {
                // A stop request is sent only for strategies not already stopping, so calling this
                // twice does not resend.
                if (!x.IsStoppingCS)
                {
                    DataServiceSingleton.GetInstance().Server.SendStopClientStrategyRequest(x.ExecutingInstID);
                }
            });
            // A small modal wait dialog with its close button hidden, so it closes only through
            // the timer below.
            var window = new DefaultWindow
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
            // Polls every 50 ms. Once no listed strategy is executing, or 10 000 ms have passed,
            // it kills every remaining PythonProcess, ignores any errors, then closes the dialog
            // and stops.
            var timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(50);
            timer.Tick += (o, e) =>
            {
                bool isTimeOut = (DateTime.Now - startTime).TotalMilliseconds >= 10000;
                if (!css.Exists(x => x.IsExecuting) || isTimeOut)
                {
                    css.ForEach(x =>
                    {

                        if (x.PythonProcess != null)
                        {
                            try{
                                //remark: while waiting for the pattern to close automatically, if the user manually closes the task manager
                                //then_Process will be empty. The thread gets stuck
                                x.PythonProcess.Kill();
                            }
                            catch (Exception) { }
                        }
                    });
                    window.Close();
                    timer.Stop();
                }

            };
            timer.Start();
            // ShowDialog blocks the caller until the timer closes the dialog, so this method
            // returns only after the strategies have stopped or the timeout is reached.
            window.ShowDialog();
        }
        #endregion
    }

    /// <summary>
    /// Reuses the whole Python frame. Its interpreter map holds only "Java" mapped to "java.exe",
    /// so PythonVersions is just "Java", and selecting it writes the same setting key the Python
    /// frame uses.
    /// </summary>
    public class CSJavaFrameViewModel : CSFrameViewModel
    {
        public static readonly string Java = "Java";
        protected override void InitPythonInterpreter()
        {
            // Runs from the base constructor before this class's constructor body. The map already
            // exists because property initialisers run first, and no local interpreter probe is
            // made.
            PythonInterpreterMap[Java] = "java.exe";
        }

        private string _JavaClientStrategyTabTitle
        {
            get { return "Res_JAVAFramework"; }
        }

        /// <summary>
        /// 获取策略类型分类标识名
        /// </summary>
        public override string GetHeaderName()
        {
            return _JavaClientStrategyTabTitle;
        }
        /// <summary>
        /// 添加空白页
        /// </summary>
        protected override void AppendSample()
        {
            // An empty path gives an unnamed tab, whose header is then set to the resolved
            // blank-page text.
            AppendNewCSCommand.Execute("");
            (Tabs.FirstOrDefault(x => x is CSTabHeaderedContentViewModel) as CSTabHeaderedContentViewModel).Header = ResourcesHelper.GetResource("Res_BlankPage");
        }
    }    
}
