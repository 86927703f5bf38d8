/*
 * Holds the state of one tick or minute back-test and live-trading page, and turns it into runs.
 * Readjson loads a JSON config into `rootobject`, keeps a deep copy in `_TempRootobject`, and
 * fills the bound fields. SwitchToItem then keeps only the matcher section that fits the chosen
 * mode in `rootobject`, and Writejson copies the fields back and writes the file each runner
 * reads. ExecuteLocalTickCommand starts a run in one of three ways: RunLocalBT or RunLocalLive
 * launch a runner process and stream its output into Logs, and RunCloudBTHTTP zips the strategy,
 * submits it over HTTP and follows its log over a WebSocket. Every run creates its own
 * `instancePath` folder, which AppendLog, writeBTMetaInfo and the evaluation.csv loader all use.
 * `IsExecuting` and `BackTestProcess` tie the run, stop and exit-handling code together.
 */
using ICSharpCode.AvalonEdit.Editing;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PaaSLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Serialization;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataService;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    /// <summary>
    /// Page view model for one strategy test. The hosting frame reaches it through the observer
    /// hooks at the end of the class, and it reaches the frame back through ParentFrame.
    /// </summary>
    public class LocalTickTestViewModel : BaseViewModel, IFrameViewModelObserver
    {
        /// <summary>
        /// Instance ID of the live run now in progress, or empty when none is running. RunLocalLive
        /// sets it after the process starts and clears it on exit, but only if that process is
        /// still the current one.
        /// </summary>
        public string ExecutingInstID { get { return _ExecutingInstID; }
            set
            {
                if (_ExecutingInstID != value)
                {
                    _ExecutingInstID = value;
                    OnPropertyChanged(nameof(ExecutingInstID));
                }
            }
        }
        /// <summary>
        /// Fully qualified class name passed to the Java runner as --className. Picking a new file
        /// clears it. A .class file sets it to the file name, and a .jar fills it through
        /// SelectJavaClass when the user closes the picker.
        /// </summary>
        private string _javaClassName = string.Empty;
        private string _ExecutingInstID = string.Empty;

        /// <summary>
        /// A new collection is built for every live run by RefreshOrderCollection, so bindings must
        /// follow the property rather than keep the old instance.
        /// </summary>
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
                    OnPropertyChanged(nameof(OrderCollection));
                }
            }
        }

        private EnhanceOrderUpdateCollectionViewModel _OrderCollection;
        /// <summary>
        /// Upload-mode values compared in RunCloudBTHTTP: "dir" zips the whole strategy folder,
        /// "file" zips only the strategy file and the config.
        /// </summary>
        public static string _StrategyUpload_File = "file";
        public static string _StrategyUpload_Dir = "dir";

        /// <summary>
        /// Starts in file mode. The setter below refuses an empty string, so the mode can never
        /// become blank.
        /// </summary>
        public string _StrategyUploadText = _StrategyUpload_File;
        /// <summary>
        /// An empty value is ignored and the previous mode stays selected.
        /// </summary>
        public string StrategyUploadText
        {
            get
            {
                return _StrategyUploadText;
            }
            set
            {
                if (_StrategyUploadText != value)
                {
                    if (value == "")
                    {
                        return;
                    }
                    _StrategyUploadText = value;
                    OnPropertyChanged(nameof(BackTestModeText));
                }
            }
        }

        /// <summary>
        /// Back-test mode values. Writejson stores the chosen one in replayer.backtest_type, and
        /// Readjson reads it back through BackTestModeText.
        /// </summary>
        public static string _BackTestMode_Tick = "tick";
        public static string _BackTestMode_Minute = "minute";

        public string _BackTestModeText = _BackTestMode_Tick;
        /// <summary>
        /// Changing the mode recomputes the match-type visibility and then reruns SwitchToItem with
        /// the current login, so the config's matcher section follows the mode. For example,
        /// switching to "minute" hides the match choice and sets mockers.type to
        /// LocalSimpleMockerMatchedByMinbar, as long as a config is loaded.
        /// </summary>
        public string BackTestModeText
        {
            get
            {
                return _BackTestModeText;
            }
            set
            {
                if (_BackTestModeText != value)
                {
                    if (value == "")
                    {
                        return;
                    }
                    _BackTestModeText = value;
                    // Match-type choice is shown only for non-live runs in tick mode. Minute mode
                    // has a single matcher, and live trading uses LocalRealTrading.
                    IsMatchTypeVisible = (!IsReal && BackTestModeText == _BackTestMode_Tick);
                    OnPropertyChanged(nameof(BackTestModeText));
                    // SwitchToItem reads BackTestModeText, so it must run after the new value is
                    // stored above.
                    SwitchToItem(LoginAccount);
                }
            }
        }

        public bool _IsMatchTypeVisible = false;

        /// <summary>
        /// The getter recomputes the value from IsReal and the mode on every read. The backing
        /// field only caches the last result, so a binding always gets the current combination.
        /// </summary>
        public bool IsMatchTypeVisible
        {
            get
            {
                _IsMatchTypeVisible = (!IsReal && BackTestModeText == _BackTestMode_Tick);
                return _IsMatchTypeVisible;
            }
            private set
            {
                if (_IsMatchTypeVisible != value)
                {
                    _IsMatchTypeVisible = value;
                    OnPropertyChanged(nameof(IsMatchTypeVisible));
                }
            }
        }

        /// <summary>
        /// Labels for the three match modes. SwitchToItem compares CheckedOrderText against them by
        /// exact string, so the bound choices must use these same strings.
        /// </summary>
        public static string _LocalMarketMatch = "本地快照行情撮合";
        public static string _LocalTradeByTradeMatch = "本地逐笔撮合";
        public static string _CloudMatch = "云端撮合";

        /// <summary>
        /// Starts on the local snapshot-market matcher, which selects
        /// LocalSimpleMockerMatchedByTick in tick mode.
        /// </summary>
        private string _CheckedOrderText = _LocalMarketMatch;
        /// <summary>
        /// Setting a new match mode stores it at once. SwitchToItem runs about 100 ms later, posted
        /// back to the dispatcher of the thread that set the value, because the Task.Delay
        /// continuation itself runs on a pool thread.
        /// </summary>
        public string CheckedOrderText
        {
            get
            {
                return _CheckedOrderText;
            }
            set
            {
                if (_CheckedOrderText != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        return;
                    }
                    _CheckedOrderText = value;
                    OnPropertyChanged(nameof(CheckedOrderText));
                    Dispatcher current = Dispatcher.CurrentDispatcher;
                    Task.Delay(100).ContinueWith(x => { current.BeginInvoke(new Action(() => { SwitchToItem(LoginAccount); })); });
                }
            }
        }

        /// <summary>
        /// Decides which matcher section stays in `rootobject`. The selected section is restored
        /// from the untouched copy in `_TempRootobject`, and the others are set to null so
        /// Writejson's NullValueHandling.Ignore drops them from the file. For example, tick mode
        /// with LocalTradeByTradeMatch keeps LocalSimpleMockerMatchedByTrans. If IsReal is also
        /// set, the final block switches type to LocalRealTrading and nulls the Trans section
        /// again. Every local branch returns early when no config or copy is loaded, and that early
        /// return also skips the live block.
        /// </summary>
        public void SwitchToItem(string loginaccount)
        {
            // Cloud runs cannot run live from here, and the file filter widens to include .so
            // libraries, which SwitchLanguageItem only offers in cloud mode.
            if (IsCloud)
            {
                IsLiveVisible = false;
                _FileFilter = "文件|*.so;*.dll;*.py;*.pyc;*.pyo;*.jar";
            }
            // LoginAccount is stored before the branches, so it changes even when a branch returns
            // early.
            LoginAccount = loginaccount;
            if (BackTestModeText == _BackTestMode_Tick)
            {
                if (CheckedOrderText == _CloudMatch)
                {
                    // IsShowCloudParam is set to true only in this branch; every other branch
                    // turns it off. The cloud matcher needs nothing from `_TempRootobject`, so
                    // this branch only checks `rootobject` before clearing all four local
                    // sections.
                    IsShowCloudParam = true;
                    // The cloud branch checks for null here. The other branches return early when
                    // no config has been loaded.
                    if (rootobject != null && rootobject.mockers != null)
                    {
                        rootobject.mockers.type = "CloudServerMocker";
                        rootobject.LocalSimpleMockerMatchedByTick = null;
                        rootobject.LocalSimpleMockerMatchedByTrans = null;
                        rootobject.LocalSimpleMockerMatchedByMinbar = null;
                        rootobject.LocalRealTrading = null;
                    }
                }
                else if (CheckedOrderText == _LocalMarketMatch)
                {
                    IsShowCloudParam = false;
                    if (rootobject == null || rootobject.mockers == null || _TempRootobject == null) return;
                    rootobject.mockers.type = "LocalSimpleMockerMatchedByTick";
                    // Restores the tick matcher's settings as they were loaded, so settings
                    // changed in other modes are not carried over.
                    rootobject.LocalSimpleMockerMatchedByTick = _TempRootobject.LocalSimpleMockerMatchedByTick;
                    rootobject.LocalSimpleMockerMatchedByTrans = null;
                    rootobject.LocalSimpleMockerMatchedByMinbar = null;
                    rootobject.LocalRealTrading = null;
                }
                else if (CheckedOrderText == _LocalTradeByTradeMatch)
                {
                    IsShowCloudParam = false;
                    if (rootobject == null || rootobject.mockers == null || _TempRootobject == null) return;
                    rootobject.mockers.type = "LocalSimpleMockerMatchedByTrans";
                    rootobject.LocalSimpleMockerMatchedByTrans = _TempRootobject.LocalSimpleMockerMatchedByTrans;
                    rootobject.LocalSimpleMockerMatchedByTick = null;
                    rootobject.LocalSimpleMockerMatchedByMinbar = null;
                    rootobject.LocalRealTrading = null;
                }
            }
            else if (BackTestModeText == _BackTestMode_Minute)
            {
                IsShowCloudParam = false;
                if (rootobject == null || rootobject.mockers == null || _TempRootobject == null) return;
                rootobject.mockers.type = "LocalSimpleMockerMatchedByMinbar";
                rootobject.LocalSimpleMockerMatchedByMinbar = _TempRootobject.LocalSimpleMockerMatchedByMinbar;
                rootobject.LocalSimpleMockerMatchedByTrans = null;
                rootobject.LocalSimpleMockerMatchedByTick = null;
                rootobject.LocalRealTrading = null;
            }
            // Runs after the mode branch whatever mode is chosen, so in live mode LocalRealTrading
            // always wins over the section chosen above.
            if (IsReal)
            {
                IsShowCloudParam = false;
                if (rootobject == null || rootobject.mockers == null || _TempRootobject == null) return;
                rootobject.mockers.type = "LocalRealTrading";
                rootobject.LocalRealTrading = _TempRootobject.LocalRealTrading;
                rootobject.LocalSimpleMockerMatchedByTick = null;
                rootobject.LocalSimpleMockerMatchedByTrans = null;
                rootobject.LocalSimpleMockerMatchedByMinbar = null;
            }
        }

        /// <summary>
        /// Cloud account used by RunCloudBTHTTP for task submission and result download. It starts
        /// from AICloudManager's stored value, set in the field initialisers at the end of the
        /// class.
        /// </summary>
        public string CloudUserId
        {
            get
            {
                return cloudUserId;
            }
            set
            {
                if (cloudUserId != value)
                {
                    cloudUserId = value;
                    OnPropertyChanged(nameof(CloudUserId));
                }
            }
        }

        /// <summary>
        /// Sent together with CloudUserId. RunCloudBTHTTP refuses to start while either one is an
        /// empty string.
        /// </summary>
        public string CloudUserPwd
        {
            get
            {
                return cloudUserPwd;
            }
            set
            {
                if (cloudUserPwd != value)
                {
                    cloudUserPwd = value;
                    OnPropertyChanged(nameof(CloudUserPwd));
                }
            }
        }

        /// <summary>
        /// Namespace sent to the cloud only when UseNs is true. Otherwise an empty string is passed
        /// to taskSave and setHttpAPIUser.
        /// </summary>
        public string CloudUserNs
        {
            get
            {
                return cloudUserNs;
            }
            set
            {
                if (cloudUserNs != value)
                {
                    cloudUserNs = value;
                    OnPropertyChanged(nameof(CloudUserNs));
                }
            }
        }

        public bool UseNs
        {
            get
            {
                return useNs;
            }
            set
            {
                if (useNs != value)
                {
                    useNs = value;
                    OnPropertyChanged(nameof(UseNs));
                }
            }
        }

        /// <summary>
        /// Language labels. SwitchLanguageItem, the run methods and AppendLog compare
        /// CheckedLanguageText against these exact strings. FileSelectCommand sets them from the
        /// file extension.
        /// </summary>
        public static string _LanguageCplusplus = "C++";
        public static string _LanguageCSharp = "C#";
        public static string _LanguageCSharpNETCore = "C# NETCore";
        public static string _LanguagePython = "Python";
        public static string _LanguageJava = "Java";

        private string _CheckedLanguageText;
        /// <summary>
        /// Has no initial value, so it stays null until a language is picked. The execute command
        /// checks for that before a local or live run.
        /// </summary>
        public string CheckedLanguageText
        {
            get
            {
                return _CheckedLanguageText;
            }
            set
            {
                if (_CheckedLanguageText != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        return;
                    }
                    _CheckedLanguageText = value;
                    OnPropertyChanged(nameof(CheckedLanguageText));
                    // Same deferred pattern as CheckedOrderText: the filter update runs about 100
                    // ms later on the dispatcher that was current when the value was set.
                    Dispatcher current = Dispatcher.CurrentDispatcher;
                    Task.Delay(100).ContinueWith(x => { current.BeginInvoke(new Action(() => { SwitchLanguageItem(); })); });
                }
            }
        }

        /// <summary>
        /// Sets the open-file filter used the next time FileSelectCommand runs. C++ offers .so
        /// files in cloud mode and .dll files locally. Both C# choices offer .dll files. A label
        /// that matches none of the five leaves the filter as it was.
        /// </summary>
        public void SwitchLanguageItem()
        {
            if (CheckedLanguageText == _LanguageCplusplus)
            {
                if (IsCloud)
                {
                    _FileFilter = "so文件(*.so)|*.so";
                }
                else
                {
                    _FileFilter = "dll文件(*.dll)|*.dll";
                }
            }
            else if (CheckedLanguageText == _LanguageCSharp || CheckedLanguageText == _LanguageCSharpNETCore)
            {
                _FileFilter = "dll文件(*.dll)|*.dll";
            }
            else if (CheckedLanguageText == _LanguagePython)
            {
                _FileFilter = "py，pyc，pyo文件(*.py,*.pyc,*.pyo)|*.py;*.pyc;*.pyo";
            }
            else if (CheckedLanguageText == _LanguageJava)
            {
                _FileFilter = "jar文件(*.jar)|*.jar";
            }
        }

        /// <summary>
        /// Tells the view whether to show the cloud credential inputs. SwitchToItem turns it on
        /// only for the cloud match mode in non-live tick mode.
        /// </summary>
        private bool isShowCloudParam = false;
        public bool IsShowCloudParam
        {
            get
            {
                return isShowCloudParam;
            }
            set
            {
                if (isShowCloudParam != value)
                {
                    isShowCloudParam = value;
                    OnPropertyChanged(nameof(IsShowCloudParam));
                }
            }
        }

        /// <summary>
        /// Start date of the replay. Readjson parses it from the config's eight-digit
        /// replayer.stime, and Writejson writes it back in the same yyyyMMdd form. The run methods
        /// refuse to start when etime is earlier than this.
        /// </summary>
        DateTime _stime;
        public DateTime stime
        {
            get
            {
                return _stime;
            }
            set
            {
                if (_stime != value)
                {
                    _stime = value;
                    OnPropertyChanged(nameof(stime));
                }
            }
        }

        /// <summary>
        /// End date of the replay, stored and validated the same way as stime. Equal start and end
        /// dates give a span of zero days, which every run method accepts.
        /// </summary>
        DateTime _etime;
        public DateTime etime
        {
            get { return _etime; }
            set
            {
                if (_etime != value)
                {
                    _etime = value;
                    OnPropertyChanged(nameof(etime));
                }
            }
        }

        string _serverIp;
        /// <summary>
        /// The address is stored and notified before it is validated, so a bad address stays in the
        /// field. Unlike the numeric fields below, the user only gets a message.
        /// </summary>
        public string serverIp
        {
            get
            {
                return _serverIp;
            }
            set
            {
                if (_serverIp != value)
                {
                    _serverIp = value;
                    OnPropertyChanged(nameof(serverIp));
                    // Checks the value that was just stored. A blank value stops at the first
                    // message, so IsRightIP never runs on it.
                    if (string.IsNullOrWhiteSpace(serverIp))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("IP不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    else if (!IsRightIP(serverIp))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("IP地址格式不正确，请重新检查输入!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                }
            }
        }

        string _serverPort;
        /// <summary>
        /// Port text as typed. A value that fails IsIntergerNonZero is replaced with an empty
        /// string. That assignment re-enters this setter, which then also shows the "empty"
        /// message. For example, "0" shows the positive-integer message, then the empty-value
        /// message, and leaves "".
        /// </summary>
        public string serverPort
        {
            get
            {
                return _serverPort;
            }
            set
            {
                if (_serverPort != value)
                {
                    _serverPort = value;
                    OnPropertyChanged(nameof(serverPort));
                    if (string.IsNullOrWhiteSpace(serverPort))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("端口不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    else if (!IsIntergerNonZero(serverPort))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("端口必须为正整数!", ResourcesHelper.GetResource("Res_Remind"), true);
                        serverPort = string.Empty;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Connect timeout text, validated like serverPort: blank gives a message, and a
        /// non-positive or non-integer value gives a message and is cleared.
        /// </summary>
        string _connectTimeout;
        public string connectTimeout
        {
            get
            {
                return _connectTimeout;
            }
            set
            {
                if (_connectTimeout != value)
                {
                    _connectTimeout = value;
                    OnPropertyChanged(nameof(connectTimeout));
                    if (string.IsNullOrWhiteSpace(connectTimeout))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("连接超时不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    else if (!IsIntergerNonZero(connectTimeout))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("连接超时必须为正整数!", ResourcesHelper.GetResource("Res_Remind"), true);
                        connectTimeout = string.Empty;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Order-query interval text, with the same validate-and-clear behaviour as serverPort.
        /// </summary>
        string _queryOrderInterval;
        public string queryOrderInterval
        {
            get
            {
                return _queryOrderInterval;
            }
            set
            {
                if (_queryOrderInterval != value)
                {
                    _queryOrderInterval = value;
                    OnPropertyChanged(nameof(queryOrderInterval));
                    if (string.IsNullOrWhiteSpace(queryOrderInterval))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("订单查询间隔不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    else if (!IsIntergerNonZero(queryOrderInterval))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("订单查询间隔必须为正整数!", ResourcesHelper.GetResource("Res_Remind"), true);
                        queryOrderInterval = string.Empty;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts only a non-empty string of digits that does not start with 0. For example,
        /// "8080" passes, while "0", "012", "-5", "1.5" and " 9" fail. There is no upper bound, so
        /// a 20-digit number passes.
        /// </summary>
        public static bool IsIntergerNonZero(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return false;
            }
            else
            {
                return Regex.IsMatch(str, @"^[1-9]\d*$");
            }
        }

        /// <summary>
        /// Buy commission text. A value that is not a non-negative number, such as "abc" or "-0.1",
        /// is replaced with an empty string after a message. The re-entered setter then also
        /// reports it as empty.
        /// </summary>
        string _open_commission;
        public string open_commission
        {
            get
            {
                return _open_commission;
            }
            set
            {
                if (_open_commission != value)
                {
                    _open_commission = value;
                    OnPropertyChanged(nameof(open_commission));
                    if (string.IsNullOrWhiteSpace(open_commission))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("买入佣金不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    else if (!IsNumericAndNotNegative(open_commission))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("买入佣金必须为数值!", ResourcesHelper.GetResource("Res_Remind"), true);
                        open_commission = string.Empty;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Initial balance text. Zero passes here because IsNumericAndNotNegative accepts it. The
        /// account checks in acct_type, acct and IsInputCompleted need a positive balance, so a
        /// balance of "0" skips them.
        /// </summary>
        string _init_balance;
        public string init_balance
        {
            get
            {
                return _init_balance;
            }
            set
            {
                if (_init_balance != value)
                {
                    _init_balance = value;
                    OnPropertyChanged(nameof(init_balance));
                    if (string.IsNullOrWhiteSpace(init_balance))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("初始资金不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    else if (!IsNumericAndNotNegative(init_balance))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("初始资金必须为数值!", ResourcesHelper.GetResource("Res_Remind"), true);
                        init_balance = string.Empty;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Account type is checked only after OnFirstLoad has run, so loading a config in the
        /// constructor raises no messages. Even then it is checked only while init_balance is a
        /// positive number. When checked, it must not be blank and must end in '0', 'A' or 'B':
        /// "X1A" passes, "X1C" shows a message. An invalid value is kept in the field; it is not
        /// cleared.
        /// </summary>
        string _acct_type;
        public string acct_type
        {
            get
            {
                return _acct_type;
            }
            set
            {
                if (_acct_type != value)
                {
                    _acct_type = value;
                    OnPropertyChanged(nameof(acct_type));
                    if (_firstLoad)
                    {
                        if (IsNumericAndPositive(init_balance) && string.IsNullOrWhiteSpace(acct_type))
                        {
                            MessageBoxUtils.WPFMessageBox.Show("账户类型不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        else if (IsNumericAndPositive(init_balance) && !acct_type.EndsWith("0") && !acct_type.EndsWith("A") && !acct_type.EndsWith("B"))
                        {
                            MessageBoxUtils.WPFMessageBox.Show("账户类型只能以'0'，‘A'，'B' 结尾!", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Account is checked under the same conditions as acct_type: only after first load and
        /// only with a positive init_balance. An empty account gives a message but stays stored.
        /// </summary>
        string _acct;
        public string acct
        {
            get
            {
                return _acct;
            }
            set
            {
                if (_acct != value)
                {
                    _acct = value;
                    OnPropertyChanged(nameof(acct));
                    if ((_firstLoad))
                    {
                        if (IsNumericAndPositive(init_balance) && string.IsNullOrWhiteSpace(acct))
                        {
                            MessageBoxUtils.WPFMessageBox.Show("账户不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sell commission text, validated and cleared on bad input like open_commission.
        /// </summary>
        string _sell_commission;
        public string sell_commission
        {
            get
            {
                return _sell_commission;
            }
            set
            {
                if (_sell_commission != value)
                {
                    _sell_commission = value;
                    OnPropertyChanged(nameof(sell_commission));
                    if (string.IsNullOrWhiteSpace(sell_commission))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("卖出佣金不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    else if (!IsNumericAndNotNegative(sell_commission))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("卖出佣金必须为数值!", ResourcesHelper.GetResource("Res_Remind"), true);
                        sell_commission = string.Empty;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Minimum commission text, validated and cleared on bad input like open_commission.
        /// </summary>
        string _min_commission;
        public string min_commission
        {
            get
            {
                return _min_commission;
            }
            set
            {
                if (_min_commission != value)
                {
                    _min_commission = value;
                    OnPropertyChanged(nameof(min_commission));
                    if (string.IsNullOrWhiteSpace(min_commission))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("最小佣金不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    else if (!IsNumericAndNotNegative(min_commission))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("最小佣金必须为数值!", ResourcesHelper.GetResource("Res_Remind"), true);
                        min_commission = string.Empty;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Buy tax text, validated and cleared on bad input like open_commission.
        /// </summary>
        string _open_tax;
        public string open_tax
        {
            get
            {
                return _open_tax;
            }
            set
            {
                if (_open_tax != value)
                {
                    _open_tax = value;
                    OnPropertyChanged(nameof(open_tax));
                    if (string.IsNullOrWhiteSpace(open_tax))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("买入税收不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    else if (!IsNumericAndNotNegative(open_tax))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("买入税收必须为数值!", ResourcesHelper.GetResource("Res_Remind"), true);
                        open_tax = string.Empty;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sell tax text, validated and cleared on bad input like open_commission.
        /// </summary>
        string _sell_tax;
        public string sell_tax
        {
            get
            {
                return _sell_tax;
            }
            set
            {
                if (_sell_tax != value)
                {
                    _sell_tax = value;
                    OnPropertyChanged(nameof(sell_tax));
                    if (string.IsNullOrWhiteSpace(sell_tax))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("卖出税收不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    else if (!IsNumericAndNotNegative(sell_tax))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("卖出税收必须为数值!", ResourcesHelper.GetResource("Res_Remind"), true);
                        sell_tax = string.Empty;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Parses with the current culture's number format, so the decimal separator follows the
        /// system settings. "0" and "12.5" return true, "-0.1" returns false, and null or
        /// non-numeric text fails the parse and returns false.
        /// </summary>
        bool IsNumericAndNotNegative(string strNumber)
        {
            double dNumber = 0;
            if (double.TryParse(strNumber, out dNumber))
            {
                if (dNumber < 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same parse as IsNumericAndNotNegative, but zero also returns false. The account checks
        /// use it to decide whether an account is required at all.
        /// </summary>
        bool IsNumericAndPositive(string strNumber)
        {
            double dNumber = 0;
            if (double.TryParse(strNumber, out dNumber))
            {
                if (dNumber <= 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        string _benchmark;
        public string benchmark
        {
            get
            {
                return _benchmark;
            }
            set
            {
                if (_benchmark != value)
                {
                    _benchmark = value;
                    OnPropertyChanged(nameof(benchmark));
                }
            }
        }

        string _rf;
        /// <summary>
        /// Risk-free rate text, validated and cleared on bad input like open_commission. Writejson
        /// stores it in pms.rf.
        /// </summary>
        public string rf
        {
            get { return _rf; }
            set
            {
                if (_rf != value)
                {
                    _rf = value;
                    OnPropertyChanged(nameof(rf));
                    if (string.IsNullOrWhiteSpace(rf))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("无风险利率不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    else if (!IsNumericAndNotNegative(rf))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("无风险利率必须为数值!", ResourcesHelper.GetResource("Res_Remind"), true);
                        rf = string.Empty;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// True while a run is in progress. ExecuteLocalTickCommand can execute only while this is
        /// false and StopCommand only while it is true. Every end path of a run sets it back to
        /// false.
        /// </summary>
        bool _IsExecuting = false;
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
                    OnPropertyChanged(nameof(IsExecuting));
                }
            }
        }

        /// <summary>
        /// Chooses the cloud or the local path for running and stopping, and also changes file
        /// filters, extension detection and log filtering.
        /// </summary>
        bool _IsCloud = false;
        public bool IsCloud
        {
            get
            {
                return _IsCloud;
            }
            set
            {
                if (_IsCloud != value)
                {
                    _IsCloud = value;
                    OnPropertyChanged(nameof(IsCloud));
                }
            }
        }

        /// <summary>
        /// Live-trading mode. When set, IsInputCompleted skips the back-test fields and initial
        /// positions, SwitchToItem selects LocalRealTrading, and the execute command takes the
        /// RunLocalLive path.
        /// </summary>
        bool _IsReal = false;
        public bool IsReal
        {
            get
            {
                return _IsReal;
            }
            set
            {
                if (_IsReal != value)
                {
                    _IsReal = value;
                    OnPropertyChanged(nameof(IsReal));
                }
            }
        }

        /// <summary>
        /// Evaluation display. Each run clears it with two empty strings at the start and loads
        /// evaluation.csv from the run folder at the end, passing "tick" as the second argument.
        /// </summary>
        ResultViewModel _Result;
        public ResultViewModel Result
        {
            get { return _Result; }
            set
            {
                if (_Result != value)
                {
                    _Result = value;
                    OnPropertyChanged(nameof(Result));
                }
            }
        }

        /// <summary>
        /// Set to 0 when a run starts, and to 1 after a local run that ended with exit code 0 or
        /// left an evaluation.csv.
        /// </summary>
        int _LogAndResultSelectedIndex = 0;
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
                    OnPropertyChanged(nameof(LogAndResultSelectedIndex));
                }
            }
        }

        /// <summary>
        /// Besides notifying, asks WPF to query every command's CanExecute again, so buttons update
        /// even when this is changed off the usual input events. While it is true, AppendLog does
        /// not write frontOutput.log.
        /// </summary>
        bool _IsLiveExecuting = false;
        public bool IsLiveExecuting
        {
            get
            {
                return _IsLiveExecuting;
            }
            set
            {
                if (_IsLiveExecuting != value)
                {
                    _IsLiveExecuting = value;
                    OnPropertyChanged(nameof(IsLiveExecuting));
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        bool _IsLocalExecuting = false;
        public bool IsLocalExecuting
        {
            get
            {
                return _IsLocalExecuting;
            }
            set
            {
                if (_IsLocalExecuting != value)
                {
                    _IsLocalExecuting = value;
                    OnPropertyChanged(nameof(IsLocalExecuting));
                }
            }
        }

        /// <summary>
        /// The four privilege flags are set once in InitPrivilege. SwitchToItem later hides live
        /// trading in cloud mode.
        /// </summary>
        public bool IsBackTestVisible { get; set; }
        public bool IsBackTestEnable { get; set; }

        public bool IsLiveVisible { get; set; }
        public bool IsLiveEnable { get; private set; }

        /// <summary>
        /// Reads back-test and live-trading privileges from FuncPrivilegeConst. Back-test and
        /// live-trading features each have their own enable and visible flags.
        /// </summary>
        void InitPrivilege()
        {
            IsBackTestEnable = FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TICK_BACKTEST);
            IsBackTestVisible = FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_TICK_BACKTEST);
            IsLiveEnable = FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TICK_BACKTESTLIVE);
            IsLiveVisible = FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_TICK_BACKTESTLIVE);


        }


        bool IsRightIP(string strLocalIP)//验证IP合法性
        {
            bool bResult = true;

            Regex rx = new Regex(@"^[0-9]{1,3}.[0-9]{1,3}.[0-9]{1,3}.[0-9]{1,3}$");
            if (rx.IsMatch(strLocalIP))
            {
                string[] strArr = strLocalIP.Split(new char[] { '.' });
                // The part count minus one must equal 3, so exactly four parts pass.
                int a = strArr.Length - 1;
                if (a == 3)
                {
                    for (int i = 0; i < strArr.Length; i++)
                    {
                        if (Convert.ToInt32(strArr[i]) > 255) bResult = false;
                    }
                }
                else
                {
                    bResult = false;
                }
            }
            else
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// The collections and Order must exist before Readjson, which clears both collections and
        /// sets Order.Symbol. `_firstLoad` is still false here, so the account setters stay silent
        /// while the default config loads.
        /// </summary>
        public LocalTickTestViewModel()
        {
            LocalTickParamMods = new ObservableCollection<LocalTickParamViewModel>();
            LocalTickUserParamMods = new ObservableCollection<LocalTickUserParamViewModel>();
            Order = new OrderViewModel();
            InitPrivilege();
            Result = new ResultViewModel();

            LayoutInvisible();
            CandlesManage = CandlesManageCollectionViewModel.GetInstance();
            // Users may turn off order confirmation only when the data service does not require
            // it.
            CanCancelUserConfirmOrder = !DataServiceRIndexs.GetInstance().IsMustUserConfirmOrder;
            IsUserConfirmOrder = DataServiceRIndexs.GetInstance().IsUserConfirmOrder;

            Order.SymbolChanged += Order_SymbolChanged;

            // The default config path is built from the process's current directory, while run
            // folders and runner files use the application base directory. A different working
            // directory can therefore skip this load.
            string tickTestFilePath = Environment.CurrentDirectory + "\\CBTTick\\catsbtconfig.json";
            if (System.IO.File.Exists(tickTestFilePath))
            {
                Readjson(tickTestFilePath);
            }
        }

        /// <summary>
        /// A benchmark symbol cleared to blank shows a reminder through the application dispatcher.
        /// The value itself is not restored.
        /// </summary>
        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Order.Symbol))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(()=>
                {
                    MessageBoxUtils.WPFMessageBox.Show("基准标的不能为空,请重新输入!", true);
                }));
                return;
            }
        }

        /// <summary>
        /// Lists the classes in a .jar and lets the user pick one in a modal window. Zip entry
        /// names have '/' turned into '.', so "com/x/Main.class" is listed as "com.x.Main.class".
        /// Only entries ending in "Main.class" are offered because isSampleJar is true. The choice
        /// reaches `_javaClassName` only when the picker raises RequestClose. Any exception, for
        /// example a file that is not a zip, is swallowed and the method returns an empty string.
        /// </summary>
        string SelectJavaClass(string jarFile)
        {
            string selectedClass = string.Empty;
            if (string.IsNullOrEmpty(jarFile))
            {
                return string.Empty;
            }

            try
            {
                bool isSampleJar = true;

                // Picker rows are the converted entry names. The lambda reads isSampleJar, which
                // is set to true just above, so all other classes are filtered out.
                ItemPickViewModel itemPickViewModel = new ItemPickViewModel(ZipFile.Open(jarFile, ZipArchiveMode.Read).Entries.Select(x => x.FullName.Replace('/', '.')).Where(x => isSampleJar ? x.EndsWith("Main.class") : x.EndsWith(".class")), ResourcesHelper.GetResource("Res_ClassList"));
                itemPickViewModel.ShowFilter = true;
                itemPickViewModel.SelectEvent += (x) =>
                {
                    selectedClass = x as string;
                };
                Window itemPickWindow = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_PleaseSelectClass"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.CanResizeWithGrip,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Padding = new Thickness(0, 0, 0, 0),
                    Width = 600,
                    Height = 600,
                    Content = itemPickViewModel,
                };
                // The picker's close request copies the selection into `_javaClassName`. The
                // callers check `_javaClassName`, not the return value, to see whether the user
                // cancelled.
                itemPickViewModel.RequestClose += (o, e) =>
                {
                    _javaClassName = selectedClass;
                    itemPickWindow.Close();
                };
                itemPickWindow.ShowDialog();
            }
            catch (Exception ex)
            {

            }


            return selectedClass;
        }

        /// <summary>
        /// An order belongs to the current live run when its CorrType equals the fixed live
        /// back-test type and its CorrId starts with FilterCorrID. An empty FilterCorrID matches
        /// every CorrId, because IndexOf of an empty string returns 0.
        /// </summary>
        private bool CurrentCSOrderFilter(OrderUpdateViewModel order)
        {
            return order.CorrType == "CLIENT_BACKTESTV2LIVE_ORDER" && order.CorrId.IndexOf(FilterCorrID) == 0;
        }

        /// <summary>
        /// The prefix must be stored before the collection is built, because the filter delegate
        /// reads FilterCorrID when it runs. The new collection shows all orders.
        /// </summary>
        private void RefreshOrderCollection(string filterCorrID)
        {
            FilterCorrID = filterCorrID;
            OrderCollection = new EnhanceOrderUpdateCollectionViewModel(CurrentCSOrderFilter);
            OrderCollection.CheckedOrderText = EnhanceOrderUpdateCollectionViewModel._OrderAllText;
        }

        /// <summary>
        /// Checks only that the required fields are present, in this order: dates, balance, account
        /// type and account, the five fees, the benchmark, the rate, initial positions, then user
        /// parameters. The first gap shows a message and returns false. Number formats are left to
        /// the setters, which clear bad numbers, so a bad number shows up here as a blank field.
        /// Live runs skip everything except user parameters.
        /// </summary>
        bool IsInputCompleted()
        {
            if (string.IsNullOrWhiteSpace(stime.ToString()) && !IsReal)
            {
                MessageBoxUtils.WPFMessageBox.Show("开始时间不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(etime.ToString()) && !IsReal)
            {
                MessageBoxUtils.WPFMessageBox.Show("结束时间不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(init_balance) && !IsReal)
            {
                MessageBoxUtils.WPFMessageBox.Show("初始资金(元)不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            else if (IsNumericAndPositive(init_balance) && string.IsNullOrWhiteSpace(acct_type) && !IsReal)
            {
                MessageBoxUtils.WPFMessageBox.Show("账户类型不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            else if (!IsReal && IsNumericAndPositive(init_balance) && !acct_type.EndsWith("0") && !acct_type.EndsWith("A") && !acct_type.EndsWith("B"))
            {
                MessageBoxUtils.WPFMessageBox.Show("账户类型只能以'0'，‘A'，'B' 结尾!", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            else if (IsNumericAndPositive(init_balance) && string.IsNullOrWhiteSpace(acct) && !IsReal)
            {
                MessageBoxUtils.WPFMessageBox.Show("账户不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(open_commission) && !IsReal)
            {
                MessageBoxUtils.WPFMessageBox.Show("费用-买入佣金不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(sell_commission) && !IsReal)
            {
                MessageBoxUtils.WPFMessageBox.Show("费用-卖出佣金不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(min_commission) && !IsReal)
            {
                MessageBoxUtils.WPFMessageBox.Show("费用-最小佣金(元)不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(open_tax) && !IsReal)
            {
                MessageBoxUtils.WPFMessageBox.Show("费用-买入税收不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(sell_tax) && !IsReal)
            {
                MessageBoxUtils.WPFMessageBox.Show("费用-卖出税收不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(Order.Symbol) && !IsReal)
            {
                MessageBoxUtils.WPFMessageBox.Show("策略评价-基准标的不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(rf) && !IsReal)
            {
                MessageBoxUtils.WPFMessageBox.Show("策略评价-无风险利率不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            // Each initial-position row needs a symbol, a quantity and a cost price. Writejson
            // later parses them with Int32.Parse and float.Parse.
            if (LocalTickParamMods != null && LocalTickParamMods.Count > 0 && !IsReal)
            {
                foreach (LocalTickParamViewModel vm in LocalTickParamMods)
                {
                    if (string.IsNullOrWhiteSpace(vm.Order.Symbol))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("初始持仓-标的不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                    else if (string.IsNullOrWhiteSpace(vm.num))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("初始持仓-数量(股)不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                    else if (string.IsNullOrWhiteSpace(vm.costPrice))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("初始持仓-成本(元)不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                }
            }

            // User parameters are checked in both back-test and live mode. Every row needs a name
            // and a value.
            if (LocalTickUserParamMods != null && LocalTickUserParamMods.Count > 0)
            {
                foreach (LocalTickUserParamViewModel vm in LocalTickUserParamMods)
                {
                    if (string.IsNullOrWhiteSpace(vm.name))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("用户参数-参数名不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                    else if (string.IsNullOrWhiteSpace(vm.value))
                    {
                        MessageBoxUtils.WPFMessageBox.Show("用户参数-参数值不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return false;
                    }
                }
            }
            return true;
        }

        public CandlesManageCollectionViewModel CandlesManage
        {
            get;
            private set;
        }

        private bool _CanCancelUserConfirmOrder = true;
        public bool CanCancelUserConfirmOrder
        {
            get
            {
                return _CanCancelUserConfirmOrder;
            }
            set
            {
                if (_CanCancelUserConfirmOrder != value)
                {
                    _CanCancelUserConfirmOrder = value;
                    OnPropertyChanged(nameof(CanCancelUserConfirmOrder));
                }
            }
        }

        private string _LoginAccount = string.Empty;
        public string LoginAccount
        {
            get
            {
                return _LoginAccount;
            }
            set
            {
                if (_LoginAccount != value)
                {
                    _LoginAccount = value;
                    OnPropertyChanged(nameof(LoginAccount));
                }
            }
        }

        private string _RunText = string.Empty;
        public string RunText
        {
            get
            {
                return _RunText;
            }
            set
            {
                if (_RunText != value)
                {
                    _RunText = value;
                    OnPropertyChanged(nameof(RunText));
                }
            }
        }

        /// <summary>
        /// A change is also saved into the DataServiceRIndexs singleton. The constructor's initial
        /// assignment of the stored value therefore writes it back only when it differs from the
        /// default false.
        /// </summary>
        private bool _IsUserConfirmOrder = false;
        public bool IsUserConfirmOrder
        {
            get
            {
                return _IsUserConfirmOrder;
            }
            set
            {
                if (_IsUserConfirmOrder != value)
                {
                    _IsUserConfirmOrder = value;
                    OnPropertyChanged(nameof(IsUserConfirmOrder));
                    DataServiceRIndexs.GetInstance().SetIsUserConfirmOrder(value);
                }
            }
        }

        /// <summary>
        /// Public stop entry point. It routes to the cloud or local stop the same way StopCommand
        /// does.
        /// </summary>
        public void StopBackTest()
        {
            if (IsCloud)
            {
                StopBackTestCloud();
            }
            else
            {
                StopBackTestLocal();
            }
        }

        /// <summary>
        /// Kills the runner if one exists and clears IsExecuting whether or not the kill succeeds.
        /// The exit handler in RunLocalBT or RunLocalLive still runs afterwards, and it nulls
        /// BackTestProcess if that process is still current. On Windows, Process.Kill ends the
        /// process with exit code -1, which those handlers treat specially.
        /// </summary>
        public void StopBackTestLocal()
        {
            if (BackTestProcess != null)
            {
                try
                {
                    BackTestProcess.Kill();
                }
                catch (Exception ex)
                {
                    string runKind = "回测";
                    // The error text names either the back test or live trading, chosen by
                    // IsLiveExecuting.
                    if (IsLiveExecuting)
                    {
                        runKind = "实盘";
                    }
                    AppendLog("停止" + runKind + "时出现异常：" + ex.Message);
                    WHelper.AppendEventLog(LogLevel.Error, "停止" + runKind + "时出现异常：" + ex.Message);
                    MessageBoxUtils.WPFMessageBox.Show("停止" + runKind + "时出现异常，请检查", ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
            IsExecuting = false;
        }

        /// <summary>
        /// Closing the log WebSocket fires its OnClose handler, which ends the waiting loop in
        /// RunCloudBTHTTP's submit task; that task then fetches result files. The waiting task sees
        /// IsExecuting already false and returns without loading the evaluation.
        /// </summary>
        public void StopBackTestCloud()
        {
            if (IsExecuting && ws != null && ws.IsAlive)
            {
                ws.Close();
            }
            IsExecuting = false;
        }

        /// <summary>
        /// Runner process of the current local run, or null. The exit handlers compare it with the
        /// process they captured, so a late exit of an older run cannot clear the state of a newer
        /// one.
        /// </summary>
        private Process _backTestProcess = null;
        public Process BackTestProcess
        {
            get { return _backTestProcess; }
            private set { if (_backTestProcess != value) { _backTestProcess = value; OnPropertyChanged(nameof(BackTestProcess)); } }
        }

        /// <summary>
        /// Initial-position rows. Readjson fills them from pms.init_positions, and Writejson turns
        /// them back into that list.
        /// </summary>
        private ObservableCollection<LocalTickParamViewModel> _LocalTickParamMods;
        public ObservableCollection<LocalTickParamViewModel> LocalTickParamMods
        {
            get { return _LocalTickParamMods; }
            set { if (_LocalTickParamMods != value) { _LocalTickParamMods = value; OnPropertyChanged(nameof(LocalTickParamMods)); } }
        }

        /// <summary>
        /// User parameter rows, loaded from and saved to the config's userparams list.
        /// </summary>
        private ObservableCollection<LocalTickUserParamViewModel> _LocalTickUserParamMods;
        public ObservableCollection<LocalTickUserParamViewModel> LocalTickUserParamMods
        {
            get { return _LocalTickUserParamMods; }
            set { if (_LocalTickUserParamMods != value) { _LocalTickUserParamMods = value; OnPropertyChanged(nameof(LocalTickUserParamMods)); } }
        }

        /// <summary>
        /// Holds the benchmark symbol. Readjson sets it from replayer.benchmark, and Writejson
        /// writes it back.
        /// </summary>
        private OrderViewModel _order = null;
        public OrderViewModel Order
        {
            get { return _order; }
            private set { if (_order != value) { _order = value; OnPropertyChanged(nameof(Order)); } }
        }

        /// <summary>
        /// Log lines bound to the view. AppendLog adds to it only through the application
        /// dispatcher, and ClearLog empties it directly, so ClearLog is meant for the UI thread.
        /// </summary>
        public ObservableCollection<string> Logs { get; private set; } = new ObservableCollection<string>();
        /// <summary>
        /// Last line added by AppendLog. The scroll timer scrolls the log grid to the item that
        /// equals this string.
        /// </summary>
        private string _LastestLog = string.Empty;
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
                    OnPropertyChanged(nameof(LastestLog));
                }
            }
        }

        /// <summary>
        /// CorrId prefix for the live order filter. RefreshOrderCollection sets it to the live
        /// run's instance ID.
        /// </summary>
        private string FilterCorrID { get; set; } = string.Empty;
        private TradeOrderFilter CATSFilter { get; set; }


        /// <summary>
        /// The execute command compares StrategyPathText with this exact default text to detect
        /// that no file has been chosen, so both must change together.
        /// </summary>
        private string _StrategyPathText = "未选择策略文件";
        /// <summary>
        /// Set by the hosting frame. Python runs read LocalPythonInterpreter from it as a fallback,
        /// and run end paths call updateTickTestHistoryViewModel on it.
        /// </summary>
        public LocalTickTestFrameViewModel ParentFrame { get; set; }

        public string StrategyPathText
        {
            get
            {
                return _StrategyPathText;
            }
            set
            {
                if (_StrategyPathText != value)
                {
                    _StrategyPathText = value;
                    OnPropertyChanged(nameof(StrategyPathText));
                }
            }
        }

        /// <summary>
        /// `strategyPath` is the chosen file's full path. `strategyName` is its file name without
        /// the last extension, and it goes into instance IDs and the cloud zip name.
        /// </summary>
        string strategyPath;
        string strategyName = string.Empty;

        /// <summary>
        /// Filter for the next strategy file dialog. SwitchToItem and SwitchLanguageItem replace it
        /// as the mode and language change.
        /// </summary>
        string _FileFilter = "文件|*.dll;*.py;*.pyc;*.pyo;*.jar";

        private ICommand _FileSelectCommand;
        /// <summary>
        /// Opens a single-file dialog with the current filter. On OK it resets the Java class,
        /// stores the path and derives the strategy name, then picks the language from the
        /// extension. For example, "D:\s\alpha.v2.py" gives strategyName "alpha.v2" and the Python
        /// language. A cancelled dialog leaves fileExt empty, so nothing else changes.
        /// </summary>
        public ICommand FileSelectCommand
        {
            get
            {
                if (_FileSelectCommand == null)
                {
                    _FileSelectCommand = new RelayCommand((param) =>
                    {
                        System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                        ofd.Multiselect = false;
                        ofd.Title = "请选择策略文件";
                        ofd.Filter = _FileFilter;

                        string fileExt = string.Empty;
                        if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            _javaClassName = string.Empty;
                            strategyPath = ofd.FileName;
                            StrategyPathText = strategyPath;
                            fileExt = System.IO.Path.GetExtension(strategyPath);
                            string fileName = System.IO.Path.GetFileName(strategyPath);
                            // Cuts at the last dot, so only the final extension is removed.
                            if (fileName != null) strategyName = fileName.Substring(0, fileName.LastIndexOf("."));
                        }

                        if (!string.IsNullOrWhiteSpace(fileExt))
                        {
                            // .dll and .so set a language only in cloud mode, as .NET Core C# and
                            // C++. Locally, a .dll leaves the current language choice, since it
                            // could be C++ or either C# runner.
                            if (IsCloud && string.Equals(fileExt, ".dll", StringComparison.CurrentCultureIgnoreCase))
                            {
                                CheckedLanguageText = _LanguageCSharpNETCore;
                            }
                            else if (IsCloud && string.Equals(fileExt, ".so", StringComparison.CurrentCultureIgnoreCase))
                            {
                                CheckedLanguageText = _LanguageCplusplus;
                            }
                            else if (string.Equals(fileExt, ".py", StringComparison.CurrentCultureIgnoreCase) || string.Equals(fileExt, ".pyc", StringComparison.CurrentCultureIgnoreCase) || string.Equals(fileExt, ".pyo", StringComparison.CurrentCultureIgnoreCase))
                            {
                                CheckedLanguageText = _LanguagePython;
                            }
                            else if (string.Equals(fileExt, ".class", StringComparison.CurrentCultureIgnoreCase))
                            {
                                CheckedLanguageText = _LanguageJava;
                                // The stored class name is the file name with its ".class" suffix,
                                // for example "Main.class".
                                _javaClassName = System.IO.Path.GetFileName(strategyPath);
                            }
                            else if (string.Equals(fileExt, ".jar", StringComparison.CurrentCultureIgnoreCase))
                            {
                                CheckedLanguageText = _LanguageJava;
                                // A .jar opens the class picker at once. If the user cancels, the
                                // execute command opens it again before running.
                                SelectJavaClass(strategyPath);
                            }
                        }
                    });
                }
                return _FileSelectCommand;
            }
        }

        private ICommand _StopCommand;
        /// <summary>
        /// Kills the live runner without touching any flags. The exit handler in RunLocalLive
        /// resets ExecutingInstID, BackTestProcess and IsExecuting once the process has ended.
        /// </summary>
        public void PauseLive()
        {
            try
            {
                BackTestProcess.Kill();
            }
            catch (Exception ex)
            {
                AppendLog("停止实盘时出现异常：" + ex.Message);
                WHelper.AppendEventLog(LogLevel.Error, "停止实盘时出现异常：" + ex.Message);
                MessageBoxUtils.WPFMessageBox.Show("停止实盘时出现异常，请检查", ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }
        /// <summary>
        /// Stops the current run. It can execute only while IsExecuting is true.
        /// </summary>
        public ICommand StopCommand
        {
            get
            {
                if (_StopCommand == null)
                {
                    _StopCommand = new RelayCommand((param) =>
                    {
                        if (IsCloud)
                        {
                            StopBackTestCloud();
                        }
                        else
                        {
                            StopBackTestLocal();
                        }
                    }, (param) => { return IsExecuting; });
                }
                return _StopCommand;
            }
        }

        private ICommand _ReLoadFileCommand;
        /// <summary>
        /// Loads another config through Readjson, which replaces `rootobject`, its copy and all
        /// bound fields, and clears both row collections.
        /// </summary>
        public ICommand ReLoadFileCommand
        {
            get
            {
                if (_ReLoadFileCommand == null)
                {
                    _ReLoadFileCommand = new RelayCommand((param) =>
                    {
                        System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                        ofd.Multiselect = false;
                        ofd.Title = "请选择Json文件";
                        ofd.Filter = "json文件(*.json)|*.json";

                        if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            Readjson(ofd.FileName);
                        }


                    });
                }
                return _ReLoadFileCommand;
            }
        }

        private ICommand _FileSaveAsCommand;
        /// <summary>
        /// Saves the current field values as a config through Writejson. Writejson also updates
        /// `rootobject` in memory before writing.
        /// </summary>
        public ICommand FileSaveAsCommand
        {
            get
            {
                if (_FileSaveAsCommand == null)
                {
                    _FileSaveAsCommand = new RelayCommand((param) =>
                    {
                        Microsoft.Win32.SaveFileDialog savefile = new Microsoft.Win32.SaveFileDialog()
                        {
                            Title = "Json文件-另存为",
                            DefaultExt = "json",
                            Filter = "json文件(*.json)|*.json"
                        };

                        if (savefile.ShowDialog() == true)
                        {
                            Writejson(savefile.FileName);
                        }


                    });
                }
                return _FileSaveAsCommand;
            }
        }

        /// <summary>
        /// PaaS client created on first use by RunCloudBT and kept for later runs. Its message
        /// event is subscribed only when the client is created, so log lines are not doubled.
        /// </summary>
        PaaSClient paaSClient = null;

        private ICommand _ExecuteLocalTickCommand;
        /// <summary>
        /// Main run command, enabled only while nothing is executing. Live mode resolves the
        /// language, the Python interpreter and the Java class, asks for confirmation, validates
        /// input, and then runs only when local. Back-test mode validates first and then either
        /// resolves the same local needs and calls RunLocalBT, or calls RunCloudBTHTTP for cloud.
        /// </summary>
        public ICommand ExecuteLocalTickCommand
        {
            get
            {
                if (_ExecuteLocalTickCommand == null)
                {
                    _ExecuteLocalTickCommand = new RelayCommand((param) =>
                    {
                        if (StrategyPathText == "未选择策略文件")
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请选择策略文件，再运行回测！", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        if (IsReal)
                        {
                            if (String.IsNullOrWhiteSpace(CheckedLanguageText))
                            {
                                MessageBoxUtils.WPFMessageBox.Show("请选择语言，再运行回测！", ResourcesHelper.GetResource("Res_Remind"), true);
                                return;
                            }
                            if (CheckedLanguageText == _LanguagePython)
                            {
                                // Prefers the Python38 interpreter bundled under the application
                                // base directory and falls back to the frame's configured
                                // interpreter. With neither, the run stops before anything is
                                // started.
                                pythonExector = AppDomain.CurrentDomain.BaseDirectory + "Python38\\python.exe";
                                if (!File.Exists(pythonExector))
                                {
                                    pythonExector = ParentFrame != null ? ParentFrame.LocalPythonInterpreter : string.Empty;
                                    if (pythonExector == string.Empty)
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show("没有检测到适合的Python解释器", ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                            }
                            if (CheckedLanguageText == _LanguageJava && String.IsNullOrWhiteSpace(_javaClassName))
                            {
                                SelectJavaClass(strategyPath);
                                if (string.IsNullOrWhiteSpace(_javaClassName))
                                {
                                    return;//用户可能点击了取消按钮
                                }
                            }
                            // Live trading asks for confirmation before input validation, so a
                            // declined confirmation skips validation entirely.
                            if (MessageBoxUtils.WPFMessageBox.Show(string.Format("确认要运行实盘吗?"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes)
                            {
                                return;
                            }
                            if (!IsInputCompleted())
                            {
                                return;
                            }
                            // In cloud mode nothing runs after the confirmation; live trading here
                            // has only a local path.
                            if (!IsCloud)
                            {
                                LogAndResultSelectedIndex = 0;
                                ClientUsageLog.GetInstance().AppendLog(ClientUsageLogKey.Statis_BackTestV2ExecLive, "", "", ",," + CheckedLanguageText + ",,,");
                                RunLocalLive();
                            }
                        }
                        else
                        {
                            if (!IsInputCompleted())
                            {
                                return;
                            }

                            // The execution-kind flags are set before the local checks below, so
                            // they change even if a check then stops the run.
                            IsLiveExecuting = false;
                            IsLocalExecuting = true;
                            if (!IsCloud)
                            {
                                if (string.IsNullOrWhiteSpace(CheckedLanguageText))
                                {
                                    MessageBoxUtils.WPFMessageBox.Show("请选择语言，再运行回测！", ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }

                                if (CheckedLanguageText == _LanguagePython)
                                {
                                    pythonExector = AppDomain.CurrentDomain.BaseDirectory + "Python38\\python.exe";
                                    if (!File.Exists(pythonExector))
                                    {
                                        pythonExector = ParentFrame != null ? ParentFrame.LocalPythonInterpreter : string.Empty;
                                        if (pythonExector == string.Empty)
                                        {
                                            MessageBoxUtils.WPFMessageBox.Show("没有检测到适合的Python解释器", ResourcesHelper.GetResource("Res_Remind"), true);
                                            return;
                                        }
                                    }
                                }

                                if (CheckedLanguageText == _LanguageJava && String.IsNullOrWhiteSpace(_javaClassName))
                                {
                                    SelectJavaClass(strategyPath);
                                    if (string.IsNullOrWhiteSpace(_javaClassName))
                                    {
                                        return;//用户可能点击了取消按钮
                                    }
                                }

                                LogAndResultSelectedIndex = 0;
                                ClientUsageLog.GetInstance().AppendLog(ClientUsageLogKey.Statis_BackTestV2Exec, "", "", ",," + CheckedLanguageText + ",,,");
                                // RunLocalBT uses pythonExector and `_javaClassName` as resolved
                                // just above.
                                RunLocalBT();
                            }
                            else
                            {
                                LogAndResultSelectedIndex = 0;
                                ClientUsageLog.GetInstance().AppendLog(ClientUsageLogKey.Statis_BackTestV2ExecCloud, "", "", ",," + CheckedLanguageText + ",,,");
                                // Cloud back tests skip the local language checks. RunCloudBTHTTP
                                // builds the runner command from CheckedLanguageText itself.
                                RunCloudBTHTTP();
                            }
                        }
                    }, (param) => { return !IsExecuting; });
                }
                return _ExecuteLocalTickCommand;
            }
        }

        private ICommand _AddCommand;
        public ICommand AddCommand
        {
            get
            {
                if (_AddCommand == null)
                {
                    // Adds an empty initial-position row. IsInputCompleted rejects it until
                    // symbol, quantity and cost are filled.
                    _AddCommand = new RelayCommand((param) =>
                    {
                        LocalTickParamViewModel vm = new LocalTickParamViewModel();
                        LocalTickParamMods.Add(vm);
                    });
                }
                return _AddCommand;
            }
        }

        private ICommand _RemoveCommand;
        public ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                {
                    // The command parameter must be the ContentPresenter of the row, and the row
                    // is its Content. Remove does nothing when the row is not in the collection.
                    _RemoveCommand = new RelayCommand((param) =>
                    {
                        LocalTickParamViewModel vm = (param as ContentPresenter).Content as LocalTickParamViewModel;
                        LocalTickParamMods.Remove(vm);
                    });
                }
                return _RemoveCommand;
            }
        }

        private ICommand _AddUserParamCommand;
        public ICommand AddUserParamCommand
        {
            get
            {
                if (_AddUserParamCommand == null)
                {
                    // Adds an empty user parameter row, which needs a name and a value before a
                    // run.
                    _AddUserParamCommand = new RelayCommand((param) =>
                    {
                        LocalTickUserParamViewModel vm = new LocalTickUserParamViewModel();
                        LocalTickUserParamMods.Add(vm);
                    });
                }
                return _AddUserParamCommand;
            }
        }

        private ICommand _RemoveUserParamCommand;
        public ICommand RemoveUserParamCommand
        {
            get
            {
                if (_RemoveUserParamCommand == null)
                {
                    // Same ContentPresenter convention as RemoveCommand, applied to user parameter
                    // rows.
                    _RemoveUserParamCommand = new RelayCommand((param) =>
                    {
                        LocalTickUserParamViewModel vm = (param as ContentPresenter).Content as LocalTickUserParamViewModel;
                        LocalTickUserParamMods.Remove(vm);
                    });
                }
                return _RemoveUserParamCommand;
            }
        }

        /// <summary>
        /// Joins the log lines with a line break between lines and none at the end. For example,
        /// ["a", "b"] gives "a" + NewLine + "b", and an empty log gives "".
        /// </summary>
        string GetLogString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string item in Logs)
            {
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }

                sb.Append(item.ToString());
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
                    // Copies the whole log as Unicode text. A clipboard failure is shown to the
                    // user together with the exception message.
                    _CopyLogToClipCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            Clipboard.SetText(GetLogString(), System.Windows.TextDataFormat.UnicodeText);
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToCopyLog", WordsType.PLAIN) + ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    });
                }
                return _CopyLogToClipCommand;
            }
        }

        /// <summary>
        /// Log grid captured from the AddingNewLogCommand parameter. The scroll timer does nothing
        /// until it has been set.
        /// </summary>
        private DataGrid _LogDataGrid = null;
        private bool LogNeedScroll { get; set; }

        private ICommand _AddingNewLogCommand;
        public ICommand AddingNewLogCommand
        {
            get
            {
                if (_AddingNewLogCommand == null)
                {
                    // The view passes its log DataGrid as the parameter when a row is added, so
                    // the timer knows what to scroll.
                    _AddingNewLogCommand = new RelayCommand((param) =>
                    {
                        _LogDataGrid = (param as DataGrid);
                        LogNeedScroll = true;
                    });
                }
                return _AddingNewLogCommand;
            }
        }

        /// <summary>
        /// Raised after every login attempt from DoAddInstance, whether it succeeded or failed.
        /// </summary>
        public EventHandler LoginChanged;

        private void LoginOnSuccessed(object sender, EventArgs e)
        {
            if (LoginChanged != null) LoginChanged(this, e);
        }

        private ICommand _LoginCommand;
        public ICommand LoginCommand
        {
            get
            {
                if (_LoginCommand == null)
                {
                    _LoginCommand = new RelayCommand((p) =>
                    {
                        DoAddInstance();
                    });
                }
                return _LoginCommand;
            }
        }

        /// <summary>
        /// Shows the cloud login dialog modally. When LoginResult is 0, the account name is stored,
        /// listeners are told and the window closes. Any other result tells listeners first, then
        /// sets the login text to the prompt, and the window stays open for another try.
        /// </summary>
        public void DoAddInstance()
        {
            PythonBackTestLoginViewModel vm = new PythonBackTestLoginViewModel();
            Window window = new DefaultWindow
            {
                Title = "云端执行",
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Padding = new Thickness(0, 0, 0, 0),
                Width = 340,
                Height = 210,
                Content = vm
            };

            vm.LoginResultChanged += (o, e) =>
            {
                if (vm.LoginResult == 0)
                {
                    LoginAccount = vm.UserName;
                    LoginOnSuccessed(o, e);
                    window.Close();
                }
                else
                {
                    LoginOnSuccessed(o, e);
                    LoginAccount = "需要登录";
                }
            };

            vm.RequestClose += (o, e) =>
            {
                window.Close();
            };

            window.ShowDialog();
        }

        private DispatcherTimer _LogScrollTimer = null;
        /// <summary>
        /// The timer is created once and then only re-enabled. It ticks every 0.5 s until
        /// StopLogScrollTimer disables it. RunLocalLive drops the reference first, so it gets a new
        /// timer.
        /// </summary>
        private void StartLogScrollTimer()
        {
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
        
        /// <summary>
        /// Scrolls the grid to the item equal to the latest line. Exceptions from ScrollIntoView
        /// are ignored, so a failed tick just waits for the next one.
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
                catch (Exception ex)
                {

                }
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
        /// Copies by XML serialisation into memory and back, so T needs a public parameterless
        /// constructor, and only public read/write members are copied. Readjson uses it to keep
        /// `_TempRootobject` apart from the `rootobject` that SwitchToItem and Writejson change.
        /// </summary>
        public T DeepCopy<T>(T obj)
        {
            object retval;
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer xml = new XmlSerializer(typeof(T));
                xml.Serialize(ms, obj);
                ms.Seek(0, SeekOrigin.Begin);
                retval = xml.Deserialize(ms);
                ms.Close();
            }
            return (T)retval;
        }

        /// <summary>
        /// Folder of the current back-test run. Set by RunCloudBT, RunCloudBTHTTP and RunLocalBT,
        /// and read by AppendLog and the evaluation loaders. RunLocalLive uses its own local
        /// variable instead.
        /// </summary>
        private string instancePath = @"";

        /// <summary>
        /// `rootobject` is the config being edited and written. `_TempRootobject` is the copy taken
        /// right after loading, from which SwitchToItem restores matcher sections.
        /// </summary>
        private Rootobject rootobject;
        private Rootobject _TempRootobject;
        /// <summary>
        /// Completion flag shared between a cloud run's worker task and its waiting task. The
        /// waiter polls it once per second.
        /// </summary>
        private bool isAIRunEnd = false;

        /// <summary>
        /// WebSocket of the cloud log stream in progress, kept so StopBackTestCloud can close it.
        /// </summary>
        private WebSocketSharp.WebSocket ws = null;

        /// <summary>
        /// Clears the rows, parses the file to a JObject and deserialises that into Rootobject,
        /// then copies it. The fields are filled afterwards through their setters. The copy must
        /// exist before BackTestModeText is set, because that setter calls SwitchToItem, which
        /// reads `_TempRootobject`. If backtest_type equals the current mode, the setter does
        /// nothing and no pruning happens.
        /// </summary>
        public void Readjson(string jsonfilepath)
        {
            LocalTickParamMods.Clear();
            LocalTickUserParamMods.Clear();
            using (StreamReader reader = System.IO.File.OpenText(jsonfilepath))
            {
                using (JsonTextReader reader1 = new JsonTextReader(reader))
                {
                    JObject obj2 = (JObject)JToken.ReadFrom(reader1);
                    rootobject = JsonConvert.DeserializeObject<Rootobject>(obj2.ToString());
                    _TempRootobject = DeepCopy(rootobject);
                }
            }
            if (rootobject != null)
            {
                if (rootobject.replayer != null)
                {
                    // stime and etime must be eight-digit yyyyMMdd values. ParseExact throws on
                    // anything else, and the exception leaves Readjson before any positions or
                    // fees are loaded.
                    stime = DateTime.ParseExact(rootobject.replayer.stime.ToString(), "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture);
                    etime = DateTime.ParseExact(rootobject.replayer.etime.ToString(), "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture);

                    if (rootobject.replayer.backtest_type != null)
                    {
                        BackTestModeText = rootobject.replayer.backtest_type;
                    }
                }

                if (rootobject.pms != null && rootobject.pms.init_positions != null && rootobject.pms.init_positions.Count > 0)
                {
                    // One row is added for each saved position, with its symbol, quantity and
                    // cost copied into it.
                    foreach (init_Positions pos in rootobject.pms.init_positions)
                    {
                        LocalTickParamViewModel sMTickParamViewModel = new LocalTickParamViewModel();
                        sMTickParamViewModel.Order.Symbol = pos.symbol;
                        // Numbers become text here. Writejson parses num with Int32.Parse and
                        // costPrice with float.Parse.
                        sMTickParamViewModel.num = pos.num.ToString();
                        sMTickParamViewModel.costPrice = pos.costPrice.ToString();
                        LocalTickParamMods.Add(sMTickParamViewModel);
                    }

                }

                if (rootobject.userparams != null && rootobject.userparams.Count > 0)
                {
                    foreach (userParams item in rootobject.userparams)
                    {
                        LocalTickUserParamViewModel sMTickUserParamViewModel = new LocalTickUserParamViewModel();
                        sMTickUserParamViewModel.name = item.name;
                        sMTickUserParamViewModel.value = item.value.ToString();
                        LocalTickUserParamMods.Add(sMTickUserParamViewModel);
                    }
                }

                if (rootobject.pms != null)
                {
                    // Account type and account are assigned before init_balance, so their checks,
                    // when active, see the balance from before this load.
                    acct_type = rootobject.pms.acct_type;
                    acct = rootobject.pms.acct;
                    init_balance = rootobject.pms.init_balance.ToString();
                    open_commission = rootobject.pms.open_commission.ToString();
                    sell_commission = rootobject.pms.sell_commission.ToString();
                    min_commission = rootobject.pms.min_commission.ToString();
                    open_tax = rootobject.pms.open_tax.ToString();
                    sell_tax = rootobject.pms.sell_tax.ToString();
                    rf = rootobject.pms.rf.ToString();
                }

                if (rootobject.replayer != null)
                {
                    Order.Symbol = rootobject.replayer.benchmark;
                }
            }
        }

        /// <summary>
        /// Copies the page state into `rootobject`, then writes it as indented JSON. Dates become
        /// yyyyMMdd integers, and the strategy file name goes into libName of whichever matcher
        /// section SwitchToItem left. Rows replace the saved positions and parameters, and fees are
        /// parsed from their text. Null members such as pruned sections are left out of the file.
        /// </summary>
        public void Writejson(String path)
        {
            if (rootobject != null && rootobject.replayer != null)
            {
                rootobject.replayer.stime = Int32.Parse(stime.ToString("yyyyMMdd"));
                rootobject.replayer.etime = Int32.Parse(etime.ToString("yyyyMMdd"));
                rootobject.replayer.backtest_type = BackTestModeText;
            }

            if (rootobject != null && rootobject.LocalSimpleMockerMatchedByTick != null)
            {
                // Only the file name is stored, for example "alpha.dll" from "D:\s\alpha.dll"; the
                // runner is told the folder through its working directory.
                rootobject.LocalSimpleMockerMatchedByTick.libName = Path.GetFileName(StrategyPathText);
            }

            if (rootobject != null && rootobject.LocalSimpleMockerMatchedByTrans != null)
            {
                rootobject.LocalSimpleMockerMatchedByTrans.libName = Path.GetFileName(StrategyPathText);
            }

            if (rootobject != null && rootobject.LocalSimpleMockerMatchedByMinbar != null)
            {
                rootobject.LocalSimpleMockerMatchedByMinbar.libName = Path.GetFileName(StrategyPathText);
            }

            if (rootobject != null && rootobject.LocalRealTrading != null)
            {
                rootobject.LocalRealTrading.libName = Path.GetFileName(StrategyPathText);
            }

            if (rootobject != null && rootobject.pms != null && rootobject.pms.init_positions != null && LocalTickParamMods != null)
            {
                rootobject.pms.init_positions.Clear();
                foreach (LocalTickParamViewModel vm in LocalTickParamMods)
                {
                    init_Positions init_Positions = new init_Positions();
                    init_Positions.symbol = vm.Order.Symbol;
                    // A quantity that is not an integer, such as "100.5", makes Int32.Parse throw.
                    // That exception is not caught here, so it leaves Writejson before the file is
                    // written.
                    init_Positions.num = Int32.Parse(vm.num);
                    init_Positions.costPrice = float.Parse(vm.costPrice);
                    rootobject.pms.init_positions.Add(init_Positions);
                }
            }

            if (rootobject != null && rootobject.userparams != null && LocalTickUserParamMods != null)
            {
                rootobject.userparams.Clear();
                foreach (LocalTickUserParamViewModel vm in LocalTickUserParamMods)
                {
                    userParams userParams = new userParams();
                    userParams.name = vm.name;
                    userParams.value = vm.value;
                    rootobject.userparams.Add(userParams);
                }
            }

            if (rootobject != null && rootobject.pms != null)
            {
                rootobject.pms.acct_type = acct_type;
                rootobject.pms.acct = acct;
                // The fees are parsed one by one. If one fails, for example an empty
                // sell_commission, the fields before it are updated, the rest keep their old
                // values, a message is shown, and the file is still written.
                try
                {
                    rootobject.pms.init_balance = Double.Parse(init_balance);
                    rootobject.pms.open_commission = (float)Double.Parse(open_commission);
                    rootobject.pms.sell_commission = (float)Double.Parse(sell_commission);
                    rootobject.pms.min_commission = (float)Double.Parse(min_commission);
                    rootobject.pms.open_tax = (float)Double.Parse(open_tax);
                    rootobject.pms.sell_tax = (float)Double.Parse(sell_tax);
                    rootobject.pms.rf = (float)Double.Parse(rf);
                }
                catch (Exception ex)
                {
                    MessageBoxUtils.WPFMessageBox.Show("数据转换出错：" + ex.Message, true);
                }

            }

            if (rootobject != null && rootobject.replayer != null)
            {
                rootobject.replayer.benchmark = Order.Symbol;
            }

            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,  //忽略 null
                StringEscapeHandling = StringEscapeHandling.EscapeHtml
            };

            string text = JsonConvert.SerializeObject(rootobject, Formatting.Indented, settings);
            // 创建文件目录
            if (!System.IO.Directory.Exists(Path.GetDirectoryName(path)))
            {
                System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
            }
            using (FileStream fs = new FileStream(path, FileMode.Create, System.IO.FileAccess.ReadWrite))
            {
                byte[] data = System.Text.Encoding.UTF8.GetBytes(text);
                fs.Write(data, 0, data.Length);
                fs.Flush();
                fs.Close();
            }
        }

        /// <summary>
        /// Handler for the PaaS client's message event; it forwards each message to AppendLog.
        /// </summary>
        public void reviceMessage(object sender, EventArgs e, string msg)
        {
            AppendLog(msg);
        }

        /// <summary>
        /// Returns the largest numeric subfolder name under the given path. Non-numeric names are
        /// ignored. For example, folders "3", "12" and "tmp" give "12", no numeric folder gives
        /// "0", and an error such as a missing folder gives null.
        /// </summary>
        public string getTickBTResultFile(string instancePath)
        {
            DirectoryInfo direction = new DirectoryInfo(instancePath);
            try
            {
                DirectoryInfo[] dir = direction.GetDirectories();
                int id = 0;
                foreach (DirectoryInfo d in dir)
                {
                    int tmpid = 0;
                    if (Int32.TryParse(d.Name, out tmpid))
                    {
                        if (tmpid > id)
                        {
                            id = tmpid;
                        }
                    }
                }
                return id.ToString();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds strategy_execType_ followed by yyyyMMdd_HHmmssfff and a random number from 1000
        /// to 9999, since the upper bound is exclusive. The timestamp and random suffix keep
        /// folders under cbtlog\cbttick apart across runs.
        /// </summary>
        public string genInstID(string strategy, DateTime date, string execType)
        {
            Random random = new Random();
            return strategy + "_" + execType + "_" + date.ToString("yyyyMMdd_HHmmssfff") + "_" + random.Next(1000, 10000);
        }

        /// <summary>
        /// Uses "hh", a 12-hour clock, in the timestamp, then adds a four-digit random suffix.
        /// </summary>
        public string genPodName(string strategy, DateTime date)
        {
            Random random = new Random();
            return "backtest" + date.ToString("yyyyMMddhhmmssfff") + random.Next(1000, 10000);
        }

        /// <summary>
        /// Cloud run through the PaaS client. It writes the config and a runbt.sh into a new run
        /// folder, then has aiRun execute a command that runs the script, zips the results and
        /// deletes everything except result.zip and evaluation.csv. One task blocks in aiRun, which
        /// sets isAIRunEnd through ref. A second task polls that flag and then loads evaluation.csv
        /// on the UI thread.
        /// </summary>
        public void RunCloudBT()
        {
            // A span below zero days means the end date is before the start date. Equal dates are
            // allowed.
            TimeSpan ts3 = new TimeSpan(etime.Ticks - stime.Ticks);
            if (ts3.TotalDays < 0)
            {
                MessageBoxUtils.WPFMessageBox.Show($"结束日期 {etime.ToString("yyyyMMdd")} 不能早于开始日期 {stime.ToString("yyyyMMdd")}！", true);
                return;
            }
            IsExecuting = true;
            Result.SetResult(string.Empty, string.Empty);
            ClearLog();
            if (paaSClient == null)
            {
                // A failed login clears IsExecuting again before returning, so the run command
                // becomes available at once.
                paaSClient = AICloudManager.login();
                if (paaSClient == null)
                {
                    MessageBoxUtils.WPFMessageBox.Show("云端登录错误，请手动登录。", ResourcesHelper.GetResource("Res_Remind"), true);
                    IsExecuting = false;
                    return;
                }
                paaSClient.MessageSender += reviceMessage;
            }
            if (paaSClient != null)
            {
                String curDir = AppDomain.CurrentDomain.BaseDirectory;
                DateTime date = DateTime.Now;
                String instid = genInstID(strategyName, date, "cloud");
                podName = genPodName(strategyName, date);
                instancePath = AppDomain.CurrentDomain.BaseDirectory + @"cbtlog\cbttick\" + instid;
                if (!Directory.Exists(instancePath + @"/"))
                {
                    Directory.CreateDirectory(instancePath + @"/");
                }
                Writejson(instancePath + @"/catsbtconfig.json");
                string workPath = Path.GetDirectoryName(strategyPath);
                // The remote side sees Windows paths converted by WinFilePathToLinux, so the
                // strategy folder must be reachable there under that converted path.
                string command = "export PATH=/zalveto/catsbt:$PATH;export LD_LIBRARY_PATH=/zalveto/catsbt:\"" + WinFilePathToLinux(workPath) + "\":$LD_LIBRARY_PATH";
                if (CheckedLanguageText == _LanguageCplusplus)
                {
                    command += ";catsbtrunner";
                }
                else if (CheckedLanguageText == _LanguageCSharpNETCore)
                {
                    command += ";/zalveto/.dotnet/dotnet /zalveto/catsbt/CATSBTCSharpNet6Runner.dll --dll=\"" + WinFilePathToLinux(strategyPath) + "\"";
                }
                else if (CheckedLanguageText == _LanguageJava)
                {
                    command += ";java -jar /zalveto/catsbt/CatsBtJavaRunner.jar --file=\"" + WinFilePathToLinux(strategyPath) + "\" --className=\"" + _javaClassName + "\"";
                }
                else if (CheckedLanguageText == _LanguagePython)
                {
                    command += ";python3 /zalveto/catsbt/CatsBtPyRunner.py --file=\"" + WinFilePathToLinux(strategyPath) + "\"";
                }
                // All runners get the instance ID, a log file inside the run folder, the config
                // folder and fixed request and subscribe ports 21000 and 22000.
                command += " --instid=" + instid + " --logfilename=\"" + WinFilePathToLinux(instancePath) + "/log/backtest.log\" --cfgfilepath=\"" + WinFilePathToLinux(instancePath) + "\" --reqport=21000 --subport=22000";
                
                if (FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TICK_BACKTESTAI))
                {
                    command += " --needaieval=1";
                }
                String shFilePath = instancePath + @"/runbt.sh";
                using (StreamWriter sw3 = new StreamWriter(shFilePath))
                {
                    sw3.Write(command);
                }

                // Wrapped in double quotes for aiRun: change to the strategy folder, run the
                // script, and if that succeeds, zip the run folder and delete everything except
                // the zip and the evaluation.
                command = "\"cd '" + WinFilePathToLinux(workPath) + "';bash '" + WinFilePathToLinux(instancePath) + "/runbt.sh'";
                command += " && cd '" + WinFilePathToLinux(instancePath) + "'";
                command += " && zip -q -r result.zip *";
                command += " && find ./ ! -name 'result.zip'  ! -name 'evaluation.csv' -exec rm -rf {} \\;\"";
                AppendLog("Start Back Testing...");
                StartLogScrollTimer();
                isAIRunEnd = false;
                Task.Factory.StartNew(() =>
                {
                    string podCPU = AICloudManager.loadPaaSDefaultCPUs();
                    string podMemory = AICloudManager.loadPaaSDefaultMems();
                    int cpu = 2; int.TryParse(podCPU, out cpu);
                    int memory = 32; int.TryParse(podMemory, out memory);
                    paaSClient.aiRun(command, podName, workPath, instancePath, AICloudManager.loadBaseImage(), cpu, memory, ref isAIRunEnd);
                });
                Task.Factory.StartNew(() =>
                {
                    //等待k8s上回测完成
                    while (!isAIRunEnd)
                    {
                        Thread.Sleep(1000);
                    };
                    // After the flag is seen, the task waits one more second before logging the
                    // end and loading results on the dispatcher.
                    Thread.Sleep(1000);
                    AppendLog("End of Back Testing.");
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        StopLogScrollTimer();
                        Task.Delay(200).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (File.Exists(Path.Combine(instancePath, @"evaluation.csv")))
                            {
                                try
                                {
                                    Result.SetResult(Path.Combine(instancePath, @"evaluation.csv"), "tick");
                                }
                                catch (Exception ex)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show("回测结果解释失败，未能生成策略评价！", true);
                                    WHelper.AppendEventLog(LogLevel.Error, "回测结果解释失败： " + ex.Message);
                                }
                            }
                            else
                            {
                                MessageBoxUtils.WPFMessageBox.Show("回测结果文件不存在，未能生成策略评价！", true);
                            }
                        })));

                        IsExecuting = false;
                    }));
                });
            }
        }

        /// <summary>
        /// Prefixes "/", removes every ':' and turns backslashes into '/', so "D:\work\s" becomes
        /// "/D/work/s". Colons elsewhere in the path are removed too.
        /// </summary>
        public string WinFilePathToLinux(string filePath)
        {
            string tmpFilePath = @"/" + filePath;
            return tmpFilePath.Replace(":", "").Replace(@"\", "/");
        }

        /// <summary>
        /// Wraps the value in single quotes and writes each inner quote as '\'' so the shell reads
        /// it literally. For example, it's becomes 'it'\''s'.
        /// </summary>
        private static string QuoteForShell(string value)
        {
            return "'" + value.Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// Encodes the text with the source encoding, converts the bytes to the target encoding and
        /// decodes them with it. Characters the target cannot represent come back as replacements.
        /// </summary>
        private string convEncode(string write, string fromEncode, string toEncode)
        {
            Encoding from = Encoding.GetEncoding(fromEncode);
            Encoding to = Encoding.GetEncoding(toEncode);
            byte[] from_byts = from.GetBytes(write);
            byte[] to_bytes = Encoding.Convert(from, to, from_byts);
            return to.GetString(to_bytes);
        }

        /// <summary>
        /// Pod name of the latest cloud run, from genPodName.
        /// </summary>
        string podName = string.Empty;

        /// <summary>
        /// Cloud back test over the HTTP API. It zips the strategy with the config and submits a
        /// shell command, then streams the task log over a WebSocket until it closes and downloads
        /// evaluation.csv and result.zip into the run folder. writeBTMetaInfo records running,
        /// completed or exception along the way. A separate task waits for the worker, then loads
        /// the evaluation and refreshes the frame's history, unless the run was stopped.
        /// </summary>
        public void RunCloudBTHTTP()
        {
            if (CloudUserId == string.Empty || CloudUserPwd == string.Empty)
            {
                MessageBoxUtils.WPFMessageBox.Show("云端用户名和密码不能为空,用户名：" + CloudUserId + "，密码：" + CloudUserPwd, true);
                return;
            }
            TimeSpan ts3 = new TimeSpan(etime.Ticks - stime.Ticks);
            if (ts3.TotalDays < 0)
            {
                MessageBoxUtils.WPFMessageBox.Show($"结束日期 {etime.ToString("yyyyMMdd")} 不能早于开始日期 {stime.ToString("yyyyMMdd")}！", true);
                return;
            }
            IsExecuting = true;
            Result.SetResult(string.Empty, string.Empty);
            ClearLog();
            // Unlike `strategyName`, this keeps the extension. For "alpha.py", the zip is
            // "alpha.zip" and the runner file argument is "./alpha.py".
            string strategyname = Path.GetFileName(strategyPath);
            string workPath = Path.GetDirectoryName(strategyPath);
            DateTime date = DateTime.Now;
            String instid = genInstID(strategyName, date, "cloud");
            podName = genPodName(strategyName, date);
            instancePath = AppDomain.CurrentDomain.BaseDirectory + @"cbtlog\cbttick\" + instid;
            String strategyZip = instancePath + @"/" + strategyName + ".zip";
            // In dir mode, the config is written into the strategy's own folder for a moment so it
            // ends up in the zip, then it is deleted, or the user's own config there is put back.
            // In file mode, only the strategy file and the
            // config are zipped from a temporary folder.
            if (StrategyUploadText == _StrategyUpload_Dir)
            {
                // The user's own catsbtconfig.json in the strategy folder is read first, so the
                // finally block can restore it after the temporary one has been zipped.
                byte[] userConfig = File.Exists(workPath + @"/catsbtconfig.json") ? File.ReadAllBytes(workPath + @"/catsbtconfig.json") : null;
                try
                {
                    Writejson(workPath + @"/catsbtconfig.json");
                    AICloudManager.CompressDirectoryZip(workPath, strategyZip);
                }
                finally
                {
                    if (userConfig != null)
                    {
                        File.WriteAllBytes(workPath + @"/catsbtconfig.json", userConfig);
                    }
                    else if (File.Exists(workPath + @"/catsbtconfig.json"))
                    {
                        File.Delete(workPath + @"/catsbtconfig.json");
                    }
                }
            }
            else if (StrategyUploadText == _StrategyUpload_File)
            {
                // File mode uses a fresh _temp folder inside the run folder. It holds only the
                // strategy file and the config, and it is deleted once the zip exists.
                string tempDir = instancePath + @"/_temp/";
                if (!Directory.Exists(tempDir))
                {
                    Directory.CreateDirectory(tempDir);
                }
                File.Copy(strategyPath, tempDir + strategyname);
                Writejson(tempDir + @"catsbtconfig.json");
                AICloudManager.CompressDirectoryZip(tempDir, strategyZip);
                DirectoryInfo tempDirInfo = new DirectoryInfo(tempDir);
                if (tempDirInfo.Exists)
                {
                    // The folder's attributes are reset before the recursive delete, so a
                    // read-only flag on the folder itself does not block it.
                    tempDirInfo.Attributes = FileAttributes.Normal;
                    tempDirInfo.Delete(true); //这个方法表示递归的删除子级
                }
            }
            // The command expects the uploaded config at /home/aipaas. It moves the config into
            // instance001, which the runner then gets as its config folder and log location.
            string command = "export PATH=/zalveto/catsbt:$PATH;export LD_LIBRARY_PATH=/zalveto/catsbt:/home/aipaas:$LD_LIBRARY_PATH;mkdir /home/aipaas/instance001;mv /home/aipaas/catsbtconfig.json /home/aipaas/instance001";
            if (CheckedLanguageText == _LanguageCplusplus)
            {
                command += ";catsbtrunner";
            }
            else if (CheckedLanguageText == _LanguageCSharpNETCore)
            {
                // .NET Core gets an absolute path under /home/aipaas, while Java and Python get
                // paths relative to the working directory. The C++ runner gets no file argument;
                // in this code, the file name reaches it only through libName in the config.
                command += ";/zalveto/.dotnet/dotnet /zalveto/catsbt/CATSBTCSharpNet6Runner.dll --dll=" + QuoteForShell("/home/aipaas/" + strategyname);
            }
            else if (CheckedLanguageText == _LanguageJava)
            {
                command += ";java -jar /zalveto/catsbt/CatsBtJavaRunner.jar --file=" + QuoteForShell("./" + strategyname) + " --className=\"" + _javaClassName + "\"";
            }
            else if (CheckedLanguageText == _LanguagePython)
            {
                command += ";python3 /zalveto/catsbt/CatsBtPyRunner.py --file=" + QuoteForShell("./" + strategyname);
            }
            command += " --instid=" + instid + " --logfilename=/home/aipaas/instance001/log/backtest.log --cfgfilepath=/home/aipaas/instance001 --reqport=21000 --subport=22000";
            if (FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TICK_BACKTESTAI))
            {
                command += " --needaieval=1";
            }
            AppendLog("Start Back Testing...");
            StartLogScrollTimer();
            isAIRunEnd = false;
            Task.Factory.StartNew(() =>
            {
                string taskId = "";
                try
                {
                    string nsVal = UseNs ? CloudUserNs : "";
                    // taskSave returns a JSON string with a code and, on success, data holding the
                    // task ID.
                    HttpResponseJson<HttpResponseDataSaveTask> response1 = JsonConvert.DeserializeObject<HttpResponseJson<HttpResponseDataSaveTask>>(AICloudManager.taskSave(CloudUserId, CloudUserPwd, nsVal, command, strategyZip));
                    if (response1 != null)
                    {
                        if (response1.code == "200") // "成功"
                        {
                            if (response1.data != null)
                            {
                                // The API user is stored before the signed log URL below is built.
                                AICloudManager.setHttpAPIUser(CloudUserId, CloudUserPwd, nsVal);
                                taskId = response1.data.taskId;
                                writeBTMetaInfo(date.ToString("yyyy-MM-dd HH:mm:ss"), "cloud", strategyPath, "running", instancePath, taskId);
                                string timestamp = AICloudManager.getTimeStamp();
                                string signature = AICloudManager.signatureEncode(timestamp, taskId);
                                string url123 = AICloudManager.loadHttpAPIUrl("TaskLog");
                                String paramLog = "?taskId=" + taskId + "&signature=" + signature + "&appId=" + AICloudManager.httpAPIAppId + "&timestamp=" + timestamp + "&nonce=" + AICloudManager.httpAPINonce;
                                url123 += paramLog;
                                bool synchronizingLogEnd = false;
                                // The socket is also kept in `this.ws` so StopBackTestCloud can
                                // close it. This task polls every 10 ms until OnClose has run,
                                // then the using block disposes the socket.
                                using (WebSocketSharp.WebSocket ws = new WebSocketSharp.WebSocket(url123))
                                {
                                    this.ws = ws;
                                    ws.EmitOnPing = true;
                                    ws.OnOpen += (sender, e) =>
                                    {
                                        AppendLog("start to synchronize log");
                                    };
                                    ws.OnClose += (sender, e) =>
                                    {
                                        synchronizingLogEnd = true;
                                        AppendLog("synchronizing log closed");
                                    };
                                    ws.OnError += (sender, e) =>
                                    {
                                        AppendLog(e.Message);
                                    };
                                    ws.OnMessage += (sender, e) =>
                                    {
                                        // Only text frames are logged. Lines starting with the two
                                        // fixed prefixes are skipped, the first of which matches
                                        // text ending in the start of the command built above.
                                        if (e.IsText && !e.Data.StartsWith("执行命令:export PATH=") && !e.Data.StartsWith("执行完成!"))
                                        {
                                            AppendLog(e.Data);
                                        }
                                    };
                                    ws.Connect();
                                    while (!synchronizingLogEnd)
                                    {
                                        Thread.Sleep(10);
                                    }
                                }
                                writeBTMetaInfo(date.ToString("yyyy-MM-dd HH:mm:ss"), "cloud", strategyPath, "completed", instancePath, taskId);
                                AppendLog("start to synchronize result");
                                // Result files are downloaded after the log stream ends, whether
                                // it ended because the task finished or because StopBackTestCloud
                                // closed it.
                                SimpleResponse result = AICloudManager.fetchResultFile(instancePath + @"\evaluation.csv", CloudUserId, CloudUserPwd, taskId, true);
                                if (result.errorCode == "0")
                                {
                                    AppendLog("synchronize evaluation completed");
                                }
                                else
                                {
                                    AppendLog(result.errorMsg);
                                }
                                result = AICloudManager.fetchResultFile(instancePath + @"\result.zip", CloudUserId, CloudUserPwd, taskId, false);
                                if (result.errorCode == "0")
                                {
                                    AppendLog("synchronize result files completed");
                                }
                                else
                                {
                                    AppendLog(result.errorMsg);
                                }
                            }
                        }
                        else
                        { // "错误"
                            writeBTMetaInfo(date.ToString("yyyy-MM-dd HH:mm:ss"), "cloud", strategyPath, "exception", instancePath, "");
                            AppendLog(response1.toString());
                        }
                        // Every path through this task sets isAIRunEnd: success, an error code, a
                        // null response and exceptions. The waiting task therefore always gets
                        // past its loop.
                        isAIRunEnd = true;
                    }
                    else
                    {
                        isAIRunEnd = true;
                    }
                }
                catch (Exception ex)
                {
                    AppendLog(ex.Message);
                    isAIRunEnd = true;
                    writeBTMetaInfo(date.ToString("yyyy-MM-dd HH:mm:ss"), "cloud", strategyPath, "exception", instancePath, taskId);
                }

            });
            Task.Factory.StartNew(() =>
            {
                //等待k8s上回测完成
                while (!isAIRunEnd)
                {
                    Thread.Sleep(1000);
                };
                // A run stopped by the user has already cleared IsExecuting. The waiter then
                // leaves without loading the evaluation or refreshing the history.
                if (!IsExecuting) return;
                AppendLog("End of Back Testing. Go to evaluation.");
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    StopLogScrollTimer();
                    Task.Delay(200).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (File.Exists(Path.Combine(instancePath, @"evaluation.csv")))
                        {
                            try
                            {
                                Result.SetResult(Path.Combine(instancePath, @"evaluation.csv"), "tick");
                            }
                            catch (Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.Show("回测结果解释失败，未能生成策略评价！", true);
                                WHelper.AppendEventLog(LogLevel.Error, "回测结果解释失败： " + ex.Message);
                            }
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show("回测结果文件不存在，未能生成策略评价！", true);
                        }
                    })));

                    IsExecuting = false;
                    ParentFrame.updateTickTestHistoryViewModel();

                }));

            });
        }

        /// <summary>
        /// Overwrites BTInstanceMetaInfo.txt in the run folder with one comma-separated line:
        /// submit time, execution type, strategy path, status, task ID and pod name. Local runs
        /// leave the last two empty, so a local line ends in ",,".
        /// </summary>
        public void writeBTMetaInfo(String submitTime, string executeType, string file, string status, string instancePath, string taskId = "", string podName = "")
        {
            //提交回测时间，执行类型,策略文件,回测状态:created,running,paused,completed,exception
            string content = $"{submitTime},{executeType},{file},{status},{taskId},{podName}";
            File.WriteAllText(instancePath + @"/BTInstanceMetaInfo.txt", content);
        }

        /// <summary>
        /// Credential defaults are read from AICloudManager once, when the view model is
        /// constructed.
        /// </summary>
        private string cloudUserId = AICloudManager.CloudUserId;
        private string cloudUserPwd = AICloudManager.CloudUserPwd;
        private string cloudUserNs = AICloudManager.CloudUserNs;
        private bool useNs = false;

        /// <summary>
        /// Local back test. It checks the date span against the configured day limit, writes the
        /// config into a new run folder and starts the runner for the chosen language with
        /// redirected input and output. Output lines go to AppendLog. An exit handler marks the run
        /// completed or failed, loads evaluation.csv and refreshes the frame's history.
        /// writeBTMetaInfo records created, running, then completed or exception.
        /// </summary>
        public void RunLocalBT()
        {
            TimeSpan ts3 = new TimeSpan(etime.Ticks - stime.Ticks);
            if (ts3.TotalDays < 0)
            {
                MessageBoxUtils.WPFMessageBox.Show($"结束日期 {etime.ToString("yyyyMMdd")} 不能早于开始日期 {stime.ToString("yyyyMMdd")}！", true);
                return;
            }
            int maxDays = 31;
            int.TryParse(AICloudManager.loadLocalRunDataLimit(), out maxDays);
            // The limit comes from loadLocalRunDataLimit. For example, a 40-day span with a limit
            // of 31 is rejected before anything is written.
            if (ts3.TotalDays > maxDays)
            {
                MessageBoxUtils.WPFMessageBox.Show($"回测期间共{ts3.TotalDays}天，不能超过{maxDays}天！", true);
                return;
            }

            IsExecuting = true;
            Result.SetResult(string.Empty, string.Empty);
            ClearLog();
            string curDir = AppDomain.CurrentDomain.BaseDirectory;
            string PATH = Environment.GetEnvironmentVariable("PATH");
            // The CBTTick folder and the strategy folder are put in front of this process's PATH.
            // The child process started below inherits that environment.
            PATH = curDir + @"CBTTick" + ";" + Path.GetDirectoryName(strategyPath) + "; " + PATH;
            Environment.SetEnvironmentVariable("PATH", PATH, EnvironmentVariableTarget.Process);
            DateTime date = DateTime.Now;
            string instid = genInstID(strategyName, date, "local");
            instancePath = AppDomain.CurrentDomain.BaseDirectory + @"cbtlog\cbttick\" + instid;
            if (!Directory.Exists(instancePath + @"/"))
            {
                Directory.CreateDirectory(instancePath + @"/");
            }
            // The runner reads the config from this folder through --cfgfilepath.
            Writejson(instancePath + @"/catsbtconfig.json");
            string btFile = String.Empty;
            string btParam = String.Empty;
            // One runner per language: native catsbtrunner.exe, the C# runner exe, dotnet with the
            // .NET 6 runner dll, the Python interpreter with the .pyc runner, or java -jar with
            // the Java runner. All of them get the instance ID, a log file in the run folder and
            // fixed ports 21000 and 22000.
            if (CheckedLanguageText == _LanguageCplusplus)
            {
                btFile = curDir + @"CBTTick\" + "catsbtrunner.exe";
                btParam = "--instid=" + instid + " --logfilename=\"" + instancePath + "\\log\\backTest.log\"" + " --cfgfilepath=\"" + instancePath + "\"" + " --reqport=21000" + " --subport=22000";
            }
            else if (CheckedLanguageText == _LanguageCSharp)
            {
                btFile = curDir + @"CBTTick\" + "CATSBTCSharpRunner.exe";
                btParam = "--dll=\"" + strategyPath + "\" --instid=" + instid + " --logfilename=\"" + instancePath + "\\log\\backTest.log\"" + " --cfgfilepath=\"" + instancePath + "\"" + " --reqport=21000" + " --subport=22000";
            }
            else if (CheckedLanguageText == _LanguageCSharpNETCore)
            {
                btFile = "dotnet";
                btParam = "\"" + curDir + @"CBTTick\" + "CATSBTCSharpNet6Runner.dll\"";
                btParam += " --dll=\"" + strategyPath + "\" --instid=" + instid + " --logfilename=\"" + instancePath + "\\log\\backTest.log\"" + " --cfgfilepath=\"" + instancePath + "\"" + " --reqport=21000" + " --subport=22000";
            }
            else if (CheckedLanguageText == _LanguagePython)
            {
                btFile = pythonExector;
                btParam = "\"" + curDir + @"CBTTick\" + "CatsBtPyRunner.pyc\"";
                btParam += " --file=\"" + strategyPath + "\" --instid=" + instid + " --logfilename=\"" + instancePath + "\\log\\backTest.log\"" + " --cfgfilepath=\"" + instancePath + "\"" + " --reqport=21000" + " --subport=22000";
            }
            else if (CheckedLanguageText == _LanguageJava)
            {
                btFile = "java";
                btParam = "-jar \"" + curDir + @"CBTTick\" + "CatsBtJavaRunner.jar\"";
                btParam += " --file=\"" + strategyPath + "\" --className=\"" + _javaClassName + "\"" + " --instid=" + instid + " --logfilename=\"" + instancePath + "\\log\\backTest.log\"" + " --cfgfilepath=\"" + instancePath + "\"" + " --reqport=21000" + " --subport=22000";
            }

            if (FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TICK_BACKTESTAI))
            {
                btParam += " --needaieval=1";
            }
            BackTestProcess = new Process();
            BackTestProcess.StartInfo.FileName = btFile;
            BackTestProcess.StartInfo.Arguments = btParam;
            BackTestProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(strategyPath);
            // Redirection requires UseShellExecute to be false. Standard output and error are each
            // read by their own task below, so neither pipe can fill up and block the child.
            BackTestProcess.StartInfo.UseShellExecute = false;
            BackTestProcess.StartInfo.RedirectStandardInput = true;
            BackTestProcess.StartInfo.CreateNoWindow = true;
            BackTestProcess.StartInfo.RedirectStandardOutput = true;
            BackTestProcess.StartInfo.RedirectStandardError = true;
            writeBTMetaInfo(date.ToString("yyyy-MM-dd HH:mm:ss"), "local", strategyPath, "created", instancePath);
            AppendLog("Start Back Testing...");
            // The instance ID is registered with the data server before the process starts.
            DataServiceSingleton.GetInstance().Server.RegisterLegalInstID(instid);
            StartLogScrollTimer();
            try
            {

                BackTestProcess.Start();
                writeBTMetaInfo(date.ToString("yyyy-MM-dd HH:mm:ss"), "local", strategyPath, "running", instancePath);
                // One empty line is written to the runner's standard input right after it starts.
                BackTestProcess.StandardInput.WriteLine("");
                Task.Factory.StartNew(() =>
                {
                    while (true)
                    {
                        // ReadLine returns null at end of stream, which ends the loop once the
                        // runner closes its output. AppendLog is called from this pool thread and
                        // posts the UI update itself.
                        string output = BackTestProcess.StandardOutput.ReadLine();
                        if (output == null)
                        {
                            break;
                        }
                        AppendLog(output);
                    }
                });
                Task.Factory.StartNew(() =>
                {
                    while (true)
                    {
                        string error = BackTestProcess.StandardError.ReadLine();
                        if (error == null)
                        {
                            break;
                        }
                        AppendLog(error);
                    }
                });
                // The exit handler works on this captured process, so it still refers to this run
                // even if BackTestProcess changes later.
                Process process = BackTestProcess;
                Task.Factory.StartNew(() =>
                {
                    process.WaitForExit();
                    Thread.Sleep(1000);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        AppendLog($"End of Back Testing. ({process.ExitCode})！");
                        StopLogScrollTimer();
                        // The run counts as completed when the exit code is 0 or an evaluation.csv
                        // exists. For example, exit code 3 with a CSV present still loads the
                        // evaluation.
                        if (process.ExitCode == 0 || File.Exists(Path.Combine(instancePath, @"evaluation.csv")))
                        {
                            writeBTMetaInfo(date.ToString("yyyy-MM-dd HH:mm:ss"), "local", strategyPath, "completed", instancePath);
                            LogAndResultSelectedIndex = 1;

                            // The evaluation is loaded 200 ms later, in a second dispatcher call.
                            Task.Delay(200).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (File.Exists(Path.Combine(instancePath, @"evaluation.csv")))
                                {
                                    try
                                    {
                                        Result.SetResult(Path.Combine(instancePath, @"evaluation.csv"), "tick");
                                    }
                                    catch (Exception ex)
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show("回测结果解释失败，未能生成策略评价！", true);
                                        WHelper.AppendEventLog(LogLevel.Error, "Biz EQDFetchContractList " + ex.Message);
                                    }
                                }
                                else
                                {
                                    MessageBoxUtils.WPFMessageBox.Show("回测结果文件不存在，未能生成策略评价！", true);
                                }
                            })));
                        }
                        else
                        {
                            writeBTMetaInfo(date.ToString("yyyy-MM-dd HH:mm:ss"), "local", strategyPath, "exception", instancePath);
                            // Exit code -1 is left out here, so that case stays executing until
                            // the line below. IsExecuting is set to false again a few lines
                            // further on when this run is still the current one.
                            if (process.ExitCode != -1 && BackTestProcess == process)
                            {
                                IsExecuting = false;
                            }
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToExecuteThePolicyPleaseCheckTheLogInformation"), ResourcesHelper.GetResource("Res_Remind"), true);
                        }

                        // Clears the shared process and IsExecuting only if no newer run has
                        // replaced this one.
                        if (BackTestProcess == process)
                        {
                            BackTestProcess = null;
                            IsExecuting = false;
                        }
                        ParentFrame.updateTickTestHistoryViewModel();

                    }));


                });
            }
            catch (Exception ex)
            {
                BackTestProcess = null;
                IsExecuting = false;
                ParentFrame.updateTickTestHistoryViewModel();
                AppendLog(ex.Message);
                writeBTMetaInfo(date.ToString("yyyy-MM-dd HH:mm:ss"), "local", strategyPath, "exception", instancePath);
            }
        }

        /// <summary>
        /// Interpreter path resolved by the execute command just before a Python run.
        /// </summary>
        private string pythonExector = string.Empty;
        /// <summary>
        /// Live trading with the same runners as RunLocalBT plus --isrealtrading=1. It has no date
        /// checks, no AI evaluation flag and no meta file. The run folder is a local variable, and
        /// AppendLog writes no file while IsLiveExecuting is true. It sets ExecutingInstID and a
        /// filtered order collection, and its exit handler unregisters the instance ID.
        /// </summary>
        public void RunLocalLive()
        {
            // Dropping the timer reference makes StartLogScrollTimer below create a new timer for
            // this run.
            _LogScrollTimer = null;
            IsExecuting = true;
            IsLocalExecuting = false;
            IsLiveExecuting = true;
            Result.SetResult(string.Empty, string.Empty);
            ClearLog();
            BackTestProcess = new Process();
            string curDir = AppDomain.CurrentDomain.BaseDirectory;
            string PATH = Environment.GetEnvironmentVariable("PATH");
            PATH = curDir + @"CBTTick" + ";" + Path.GetDirectoryName(strategyPath) + "; " + PATH;
            Environment.SetEnvironmentVariable("PATH", PATH, EnvironmentVariableTarget.Process);
            DateTime date = DateTime.Now;
            String instid = genInstID(strategyName, date, "local");
            String instancePath = AppDomain.CurrentDomain.BaseDirectory + @"cbtlog\cbttick\" + instid;
            if (!Directory.Exists(instancePath + @"/"))
            {
                Directory.CreateDirectory(instancePath + @"/");
            }
            Writejson(instancePath + @"/catsbtconfig.json");
            string btFile = string.Empty;
            string btParam = string.Empty;
            if (CheckedLanguageText == _LanguageCplusplus)
            {
                btFile = curDir + @"CBTTick\" + "catsbtrunner.exe";
                btParam = "--instid=" + instid + " --logfilename=\"" + instancePath + "\\log\\backTest.log\"" + " --cfgfilepath=\"" + instancePath + "\"" + " --reqport=21000" + " --subport=22000 --isrealtrading=1";
            }
            else if (CheckedLanguageText == _LanguageCSharp)
            {
                btFile = curDir + @"CBTTick\" + "CATSBTCSharpRunner.exe";
                btParam = "--dll=\"" + strategyPath + "\" --instid=" + instid + " --logfilename=\"" + instancePath + "\\log\\backTest.log\"" + " --cfgfilepath=\"" + instancePath + "\"" + " --reqport=21000" + " --subport=22000 --isrealtrading=1";
            }
            else if (CheckedLanguageText == _LanguageCSharpNETCore)
            {
                btFile = "dotnet";
                btParam = "\"" + curDir + @"CBTTick\" + "CATSBTCSharpNet6Runner.dll\"";
                btParam += " --dll=\"" + strategyPath + "\" --instid=" + instid + " --logfilename=\"" + instancePath + "\\log\\backTest.log\"" + " --cfgfilepath=\"" + instancePath + "\"" + " --reqport=21000" + " --subport=22000 --isrealtrading=1";
            }
            else if (CheckedLanguageText == _LanguagePython)
            {
                btFile = pythonExector;
                btParam = "\"" + curDir + @"CBTTick\" + "CatsBtPyRunner.pyc\"";
                btParam += " --file=\"" + strategyPath + "\" --instid=" + instid + " --logfilename=\"" + instancePath + "\\log\\backTest.log\"" + " --cfgfilepath=\"" + instancePath + "\"" + " --reqport=21000" + " --subport=22000 --isrealtrading=1";
            }
            else if (CheckedLanguageText == _LanguageJava)
            {
                btFile = "java";
                btParam = "-jar \"" + curDir + @"CBTTick\" + "CatsBtJavaRunner.jar\"";
                btParam += " --file=\"" + strategyPath + "\" --className=\"" + _javaClassName + "\"" + " --instid=" + instid + " --logfilename=\"" + instancePath + "\\log\\backTest.log\"" + " --cfgfilepath=\"" + instancePath + "\"" + " --reqport=21000" + " --subport=22000 --isrealtrading=1";
            }

            BackTestProcess.StartInfo.FileName = btFile;
            BackTestProcess.StartInfo.Arguments = btParam;
            BackTestProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(strategyPath);
            BackTestProcess.StartInfo.UseShellExecute = false;
            BackTestProcess.StartInfo.RedirectStandardInput = true;
            BackTestProcess.StartInfo.CreateNoWindow = true;
            BackTestProcess.StartInfo.RedirectStandardOutput = true;
            BackTestProcess.StartInfo.RedirectStandardError = true;
            DataServiceSingleton.GetInstance().Server.RegisterLegalInstID(instid);
            AppendLog("Start Live Trading...");
            StartLogScrollTimer();
            try
            {
                BackTestProcess.Start();
                BackTestProcess.StandardInput.WriteLine("");
                // Set only after the process has started, so the order filter prefix matches a
                // running instance.
                ExecutingInstID = instid;
                RefreshOrderCollection(ExecutingInstID);
                Task.Factory.StartNew(() =>
                {
                    while (true)
                    {
                        string output = BackTestProcess.StandardOutput.ReadLine();
                        if (output == null)
                        {
                            break;
                        }
                        // Each line is posted to the dispatcher before AppendLog runs, so live
                        // output reaches AppendLog in arrival order on the UI thread.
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
                        string error = BackTestProcess.StandardError.ReadLine();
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
                Process process = BackTestProcess;
                Task.Factory.StartNew(() =>
                {
                    process.WaitForExit();
                    Thread.Sleep(1000);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        AppendLog($"Ended of Live Trading.({process.ExitCode})！");
                        StopLogScrollTimer();
                        // Exit code 0 moves to index 1, and -1, the code Process.Kill uses on
                        // Windows, ends silently. Any other code shows a failure message.
                        if (process.ExitCode == 0)
                        {
                            LogAndResultSelectedIndex = 1;
                        }
                        else if (process.ExitCode != -1)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThePolicyExecutionProcessDidNotExitNormallyPleaseCheckTheLog"), ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                        // Unregistered whatever the exit code, undoing the registration made
                        // before start.
                        DataServiceSingleton.GetInstance().Server.UnRegisterLegalInstID(instid);
                        if (BackTestProcess == process)
                        {
                            BackTestProcess = null;
                            ExecutingInstID = string.Empty;
                            IsExecuting = false;
                        }
                    }));
                });
            }
            catch (Exception ex)
            {
                // A start failure resets the live flags and the process so the run command becomes
                // available again.
                AppendLog(ex.Message);
                WHelper.AppendEventLog(LogLevel.Error, "启动实盘时出现异常：" + ex.Message);
                BackTestProcess = null;
                IsLiveExecuting = false;
                IsExecuting = false;
            }
        }

        /// <summary>
        /// Serialises appends to frontOutput.log, because the standard output and standard error
        /// tasks call AppendLog at the same time.
        /// </summary>
        private readonly object _logFileLock = new object();

        /// <summary>
        /// Round-trips the text through UTF-8 bytes and Encoding.Default. When Encoding.Default is
        /// UTF-8 the text comes back unchanged; otherwise characters the default code page cannot
        /// hold are replaced.
        /// </summary>
        private string utf8ToDefault(string str)
        {
            byte[] oldbytes = System.Text.Encoding.UTF8.GetBytes(str);
            // 旧编码转换为新编码：
            oldbytes = System.Text.Encoding.Convert(System.Text.Encoding.UTF8, System.Text.Encoding.Default, oldbytes);
            return System.Text.Encoding.Default.GetString(oldbytes);
        }

        /// <summary>
        /// Drops empty lines and recodes Python and Java output; a cloud line that is also Python
        /// or Java is recoded twice. It filters a Java thread-detach warning and the rm and find
        /// messages from cloud cleanup. Outside live trading it appends the line to frontOutput.log
        /// in the current run folder, then posts the line to Logs and LastestLog on the application
        /// dispatcher.
        /// </summary>
        private void AppendLog(string log)
        {
            if (string.IsNullOrEmpty(log)) return;

            if (CheckedLanguageText == _LanguagePython || CheckedLanguageText == _LanguageJava)
            {
                log = utf8ToDefault(log);
                if (CheckedLanguageText == _LanguageJava && log.Contains("JNA: could not detach thread"))
                {
                    return;
                }
            }

            if (IsCloud)
            {
                log = utf8ToDefault(log);
                if (log.Contains("rm:") && log.Contains("refusing to remove"))
                {
                    return;
                }
                if (log.Contains("find:") && log.Contains("No such file or directory"))
                {
                    return;
                }
            }

            if (!IsLiveExecuting)
            {
                lock (_logFileLock)
                {
                    // Goes to the run folder set by the most recent back-test start, so lines from
                    // an older run that is still ending would land in the newer folder.
                    System.IO.File.AppendAllText(instancePath + @"/frontOutput.log", log + Environment.NewLine);
                }
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logs.Add(log);
                LastestLog = log;
            }));
        }

        /// <summary>
        /// Called by the run methods right before a run starts, on the thread that runs the
        /// command.
        /// </summary>
        private void ClearLog()
        {
            Logs.Clear();
            LastestLog = string.Empty;
        }

        public virtual void AddedToFrame() { }

        public virtual void RemovedFromeFrame() { }

        /// <summary>
        /// Stops a running test through the frame before the page is removed, and always allows the
        /// removal.
        /// </summary>
        public virtual bool PrevRemoveConfirm()
        {
            if (IsExecuting)
            {
                LocalTickTestFrameViewModel.StopExecutingBackTest(new List<LocalTickTestViewModel> { this });
            }
            return true;
        }

        /// <summary>
        /// Stays false until the page first loads. Until then acct_type and acct skip their
        /// validation messages, so the constructor's Readjson stays silent for them.
        /// </summary>
        bool _firstLoad = false;
        protected override void OnFirstLoad(object param)
        {
            _firstLoad = true;
        }
    }
}
