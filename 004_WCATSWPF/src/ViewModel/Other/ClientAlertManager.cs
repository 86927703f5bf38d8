/*
 * Collects alert notifications from any thread, filters them through per-key threshold rules, and
 * shows the ones that fire in a shared list, through a pop-up window or the main window's status
 * bar. Callers hand a ClientNotify to AppendAlert, or plain text to AppendLocalAlert. A
 * long-running background task drains that queue through ProcessSingleNotify, which matches each
 * item against SettingList via _MatchingDic and pushes fired alerts into _bufferQueue. A 200 ms
 * dispatcher timer moves up to 2000 buffered alerts per tick into AlertItems, trims the list to
 * 10000 and then updates the status bar or the alert window.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using DordeRo;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Other
{
    public class ClientAlertManager : BindableBase
    {
        /// <summary>
        /// These keys are the sKey values incoming notify items must carry; each one needs both a
        /// SettingList rule and an _AlertKeyDescDic entry, because ProcessSingleNotify indexes the
        /// description dictionary directly once a rule fires.
        /// </summary>
        public static readonly string _HQAlertKey = "rcHQTimeOutSec";
        public static readonly string _AlgoWarnInfoKey = "algoWarnInfo";
        public static readonly string _AccountFilledRateKey = "acctFilledRate";
        public static readonly string _AccountWithdrawRateKey = "acctWithdrawRate";
        public static readonly string _AccountRejectRateKey = "acctRejectRate";
        public static readonly string _LocalAlertKey = "localAlert";
        public static readonly string _SystemAlertKey = "systemAlert";
        public static readonly string _ClientSessionExitKey = "ClientSessionExit";

        private static ClientAlertManager _Singleton = null;
        private static object _Mutext = new object();

        /// <summary>
        /// Maps a compare-pattern code to the resource key of its display text for PatternToCn;
        /// lookups are case-sensitive, so "GT" falls back to the unknown text.
        /// </summary>
        private static Dictionary<string, string> dicPattern = new Dictionary<string, string>() {
            {"lt", "Res_LessThan"},//Less than
            {"le","Res_LessThanOrEqualTo"},//Less than or equal to
            {"gt","Res_GreaterThan"},//Greater than
            {"ge","Res_GreaterThanOrEqualTo"},//Greater than or equal to
            {"ne","Res_NotEqualTo"},//Not equal to
            {"eq", "Res_BeEqualTo"},//Be equal to
            {"contains", "Res_Contain"},//Contain
            {"any","Res_Whatever"},//Whatever
        };

        /// <summary>
        /// Keyed by the pair of value type and compare pattern; Tuple compares by value, so the
        /// fresh tuple built per item in ProcessSingleNotify finds the same entry, and pairs with
        /// no entry, such as numeric contains or text gt, are logged as unsupported and never fire.
        /// </summary>
        Dictionary<Tuple<ClientAlertThresholdValueType, ClientAlertComparePattern>, Func<string, string, bool>> _MatchingDic;

        /// <summary>
        /// Creation happens under _Mutext, so concurrent first access builds one instance; that
        /// first call also creates the DispatcherTimer on the calling thread's dispatcher, so it
        /// must come from the UI thread for the batch ticks to run there.
        /// </summary>
        public static ClientAlertManager Singleton
        {
            get
            {
                lock (_Mutext)
                {
                    if (_Singleton == null)
                    {
                        _Singleton = new ClientAlertManager();
                    }
                    return _Singleton;
                }
            }
        }

        /// <summary>
        /// ProcessSingleNotify takes the first rule whose Key equals an item's sKey and reads its
        /// ThresholdValueString at match time, so edited thresholds apply to later notifications.
        /// </summary>
        public IList<ClientAlertSettingItem> SettingList { get; private set; }
        public SyncNeedListCollecitonView AlertView { get; set; } = null;
        /// <summary>
        /// Changed by the timer tick under AlertView.SyncObject; the alert window template, the
        /// ShowAlertCommand check and the status bar all read this list.
        /// </summary>
        private ObservableCollectionPlus<ClientAlertItem> _AlertItems = new ObservableCollectionPlus<ClientAlertItem>();
        public ObservableCollectionPlus<ClientAlertItem> AlertItems
        {
            get
            {
                return _AlertItems;
            }
        }

        //缓存
        private ConcurrentQueue<ClientAlertItem> _bufferQueue = new ConcurrentQueue<ClientAlertItem>();
        //通知队列
        private BlockingCollection<ClientNotify> _notifyQueue = new BlockingCollection<ClientNotify>();
        //生产消费的取消令牌
        private CancellationTokenSource _cts = new CancellationTokenSource();

        //定时器
        private DispatcherTimer _batchUpdateTimer;
        //不再弹出提醒窗口
        private bool _IsNotShowWindow;
        //Key和对应的描述Resource Key
        private Dictionary<string, string> _AlertKeyDescDic;
        /// <summary>
        /// Persisted as "1" or "0"; it is read on every timer tick, so it decides whether later
        /// batches go to the status bar or to the window, and switching it on also closes an open
        /// alert window.
        /// </summary>
        public bool IsNotShowWindow { 
            get
            {
                return _IsNotShowWindow;
            }
            set 
            {
                if (_IsNotShowWindow != value)
                {
                    _IsNotShowWindow = value;
                    OnPropertyChanged("IsNotShowWindow");
                    WHelper.ModifyConfiguration(SettingConst.GUI_ClientAlert_NoPromptCheck, _IsNotShowWindow ? "1":"0", "");
                    if (IsNotShowWindow)
                    {
                        // BeginInvoke lets the setter run on any thread, because the window may
                        // only be closed on its own dispatcher.
                        Application.Current.Dispatcher.BeginInvoke(()=>
                        {
                            if (Singleton._ShowingWindow != null)
                            {
                                Singleton._ShowingWindow.Close();
                            }
                            CommandManager.InvalidateRequerySuggested();
                        });
                    }
                }
            }
        }

        //还原已经最小化的窗口   
        [DllImport("user32.dll", EntryPoint = "ShowWindow", SetLastError = true)]
        private static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        //SW_RESTORE的参数值是9，表示还原窗口
        private const int SW_RESTORE = 9;

        /// <summary>
        /// Non-null only while the alert window is open; Window_Closing resets it, so
        /// ShowAlertItems builds a new window on the next call.
        /// </summary>
        private Window _ShowingWindow;
        //显示告警消息的DataGrid
        private System.Windows.Controls.DataGrid _MessageDataGrid;

        /// <summary>
        /// Serializes creation and reset of _ShowingWindow and _MessageDataGrid between
        /// ShowAlertItems and Window_Closing.
        /// </summary>
        private object _WindowMutext = new object();

        public ClientAlertManager()
        {
            _MatchingDic = new Dictionary<Tuple<ClientAlertThresholdValueType, ClientAlertComparePattern>, Func<string, string, bool>>()
            {
                {new Tuple<ClientAlertThresholdValueType, ClientAlertComparePattern>(ClientAlertThresholdValueType.Numeric, ClientAlertComparePattern.lt), (string l, string r)=>{return l.ToDouble(-1) < r.ToDouble(-1); } },
                {new Tuple<ClientAlertThresholdValueType, ClientAlertComparePattern>(ClientAlertThresholdValueType.Numeric, ClientAlertComparePattern.le), (string l, string r)=>{return l.ToDouble(-1) <= r.ToDouble(-1); } },
                {new Tuple<ClientAlertThresholdValueType, ClientAlertComparePattern>(ClientAlertThresholdValueType.Numeric, ClientAlertComparePattern.gt), (string l, string r)=>{return l.ToDouble(-1) > r.ToDouble(-1); } },
                {new Tuple<ClientAlertThresholdValueType, ClientAlertComparePattern>(ClientAlertThresholdValueType.Numeric, ClientAlertComparePattern.ge), (string l, string r)=>{return l.ToDouble(-1) >= r.ToDouble(-1); } },
                {new Tuple<ClientAlertThresholdValueType, ClientAlertComparePattern>(ClientAlertThresholdValueType.Numeric, ClientAlertComparePattern.ne), (string l, string r)=>{return l.ToDouble(-1) != r.ToDouble(-1); } },
                {new Tuple<ClientAlertThresholdValueType, ClientAlertComparePattern>(ClientAlertThresholdValueType.Numeric, ClientAlertComparePattern.eq), (string l, string r)=>{return l.ToDouble(-1) == r.ToDouble(-1); } },

                {new Tuple<ClientAlertThresholdValueType, ClientAlertComparePattern>(ClientAlertThresholdValueType.Text, ClientAlertComparePattern.ne), (string l, string r)=>{return l != r; } },
                {new Tuple<ClientAlertThresholdValueType, ClientAlertComparePattern>(ClientAlertThresholdValueType.Text, ClientAlertComparePattern.eq), (string l, string r)=>{return l == r; } },
                {new Tuple<ClientAlertThresholdValueType, ClientAlertComparePattern>(ClientAlertThresholdValueType.Text, ClientAlertComparePattern.contains), (string l, string r)=>{return l.Contains(r); } },
                {new Tuple<ClientAlertThresholdValueType, ClientAlertComparePattern>(ClientAlertThresholdValueType.Text, ClientAlertComparePattern.any), (string l, string r)=>{return true; } },
            };

            // Default rules: rcHQTimeOutSec fires above 30, acctFilledRate below 80,
            // acctWithdrawRate above 0.2 and acctRejectRate above 20; algoWarnInfo fires for any
            // value other than empty, and the three any-rules fire for every item carrying their
            // key.
            SettingList = new List<ClientAlertSettingItem>()
            {
                new ClientAlertSettingItem(_HQAlertKey, ClientAlertThresholdValueType.Numeric, ClientAlertComparePattern.gt) { Description = ResourcesHelper.GetResource("Res_MarketOvertime_XingQingChaoShiShiJian"), ThresholdValueString = "30"},
                new ClientAlertSettingItem(_AlgoWarnInfoKey, ClientAlertThresholdValueType.Text, ClientAlertComparePattern.ne) { Description = ResourcesHelper.GetResource("Res_AlgorithmAlarmInformation"), ThresholdValueString = ""},
                new ClientAlertSettingItem(_AccountFilledRateKey, ClientAlertThresholdValueType.Numeric, ClientAlertComparePattern.lt) { Description = ResourcesHelper.GetResource("Res_TransactionDeclarationRatio"), ThresholdValueString = "80"},
                new ClientAlertSettingItem(_AccountWithdrawRateKey, ClientAlertThresholdValueType.Numeric, ClientAlertComparePattern.gt) { Description = ResourcesHelper.GetResource("Res_CancellationDeclarationRatio"), ThresholdValueString = "0.2"},
                new ClientAlertSettingItem(_AccountRejectRateKey, ClientAlertThresholdValueType.Numeric, ClientAlertComparePattern.gt) { Description = ResourcesHelper.GetResource("Res_RejectionRatio"), ThresholdValueString = "20"},
                new ClientAlertSettingItem(_LocalAlertKey, ClientAlertThresholdValueType.Text, ClientAlertComparePattern.any) { Description = ResourcesHelper.GetResource("Res_ClientPrompt"), ThresholdValueString = ""},
                new ClientAlertSettingItem(_SystemAlertKey, ClientAlertThresholdValueType.Text, ClientAlertComparePattern.any) { Description = ResourcesHelper.GetResource("Res_SystemPrompt"), ThresholdValueString = ""},
                new ClientAlertSettingItem(_ClientSessionExitKey, ClientAlertThresholdValueType.Text, ClientAlertComparePattern.any) { Description = ResourcesHelper.GetResource("Res_SystemPrompt"), ThresholdValueString = ""},    //云下客户端没有会话端强踢的概念，只能看CATS服务端处理
            };

            // Gives the resource key for each fired alert's Title, and must hold every key used in
            // SettingList.
            _AlertKeyDescDic = new Dictionary<string, string>
            {
                { _HQAlertKey, "Res_MarketOvertime" },
                { _AlgoWarnInfoKey, "Res_AlgorithmAlarm" },
                { _AccountFilledRateKey, "Res_TransactionDeclarationRatio" },
                { _AccountWithdrawRateKey, "Res_CancellationDeclarationRatio" },
                { _AccountRejectRateKey, "Res_RejectionRatio" },
                { _LocalAlertKey, "Res_ClientPrompt" },
                { _SystemAlertKey, "Res_SystemPrompt" },
                { _ClientSessionExitKey, "Res_SystemPrompt" },    //云下客户端没有会话端强踢的概念，只能看CATS服务端处理
            };

            // Written to the field rather than the property, so the setter's configuration write
            // and window closing do not run during construction.
            _IsNotShowWindow = WHelper.GetConfigByKey(SettingConst.GUI_ClientAlert_NoPromptCheck, "") == "1" ? true : false;
            // AlertView wraps AlertItems with its own sync object, and ProcessBufferQueue locks
            // that object while it changes the list.
            AlertView = SyncNeedListCollecitonView.SafeCreateView(AlertItems, new object());

            // Background priority and a 200 ms interval batch UI work, so a burst of alerts costs
            // one list insert and one window or status update per tick rather than one per alert.
            _batchUpdateTimer = new DispatcherTimer(DispatcherPriority.Background);
            _batchUpdateTimer.Interval = TimeSpan.FromMilliseconds(200);
            _batchUpdateTimer.Tick += ProcessBufferQueue;
            _batchUpdateTimer.Start();

            // The rule tables are filled before this starts. A single consumer handles
            // notifications one at a time in arrival order; GetConsumingEnumerable blocks while
            // the queue is empty and stops with an OperationCanceledException if _cts is
            // cancelled.
            Task.Factory.StartNew(() =>
            {
                foreach (var notify in _notifyQueue.GetConsumingEnumerable(_cts.Token))
                {
                    ProcessSingleNotify(notify);
                }
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Returns localized text for a pattern code, e.g. "ge" gives the Res_GreaterThanOrEqualTo
        /// resource; unknown codes give Res_Unknown, and a null pattern throws from ContainsKey.
        /// </summary>
        public static string PatternToCn(string pattern)
        {
            if (!dicPattern.ContainsKey(pattern))
            {
                return ResourcesHelper.GetResource("Res_Unknown");
            }
            return ResourcesHelper.GetResource(dicPattern[pattern]);
        }

        /// <summary>
        /// Parses a time of day, padding short input on the left with zeros: "930" becomes "0930"
        /// (09:30) and "93005" becomes "093005" (09:30:05), both on today's date because ParseExact
        /// fills in the current date; empty, unparseable or longer-than-nine-character input yields
        /// DateTime.Now.
        /// </summary>
        private DateTime StringToDateTime(string time)
        {
            if (string.IsNullOrEmpty(time))
                return DateTime.Now;

            try
            {
                // 处理格式
                if (time.Length <= 4)
                {
                    // 格式为 HHmm
                    return DateTime.ParseExact(time.PadLeft(4, '0'), "HHmm", System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (time.Length <= 6)
                {
                    // 格式为 HHmmss
                    return DateTime.ParseExact(time.PadLeft(6, '0'), "HHmmss", System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (time.Length <= 9)
                {
                    // 格式为 HHmmssfff
                    return DateTime.ParseExact(time.PadLeft(9, '0'), "HHmmssfff", System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (FormatException)
            {
                // 解析失败则返回当前时间
            }

            return DateTime.Now;
        }

        /// <summary>
        /// Can be called from any thread; it only queues, so the caller never waits for matching or
        /// UI work, and null is ignored.
        /// </summary>
        public void AppendAlert(ClientNotify notify)
        {
            if (notify == null)
                return;

            _notifyQueue.Add(notify);
        }

        /// <summary>
        /// Wraps text in an ALERT notify stamped with the current time as HHmmssfff, which
        /// StringToDateTime parses back; the localAlert rule uses any, so every non-empty message
        /// fires, in call order with server notifications.
        /// </summary>
        public void AppendLocalAlert(string message, string extraMsg = "")
        {
            if(string.IsNullOrEmpty(message))
            {
                return;
            }


            var notify = new ClientNotify
            {
                sType = "ALERT",
                sTime = DateTime.Now.ToString("HHmmssfff")
            };
            notify.items.Add(new ClientNotifyItem
            {
                sKey = ClientAlertManager._LocalAlertKey,
                sValue = message,
                sExtraParam = extraMsg
            });

            ClientAlertManager.Singleton.AppendAlert(notify);
        }

        /// <summary>
        /// Runs on the dispatcher thread on each tick; taking at most 2000 items keeps a tick short
        /// and leaves the rest for later ticks, e.g. 4500 buffered alerts drain as 2000, 2000 and
        /// 500.
        /// </summary>
        private void ProcessBufferQueue(object sender, EventArgs e)
        {
            try
            {
                var batch = new List<ClientAlertItem>();

                while (batch.Count < 2000 && _bufferQueue.TryDequeue(out var item))
                {
                    batch.Add(item);
                }

                if (batch.Count == 0)
                    return;

                lock (AlertView.SyncObject)
                {
                    AlertItems.InsertRange(batch);

                    // Drops the oldest items so at most 10000 remain, e.g. 10300 items loses the
                    // first 300; ToList fixes the removal set before the collection changes.
                    while (_AlertItems.Count > 10000)
                        AlertItems.BatchRemove(_AlertItems.Take(_AlertItems.Count - 10000).ToList());

                    // Scans the whole list, not just this batch, so once any system alert is
                    // present the status bar keeps its text until the list is cleared.
                    bool haveSystemAlert = _AlertItems.FirstOrDefault(x => x.Key == ClientAlertManager._SystemAlertKey) != null;
                    if (IsNotShowWindow)
                    {
                        //用户设置了不显示弹框，就需要在状态栏中显示最新的提示内容
                        //系统的提示信息，属于一直闪烁的类型，不需要再替换，保持原样
                        if (!haveSystemAlert)
                        {
                            // The newest alert is the last one appended, so its value is what the
                            // status bar shows.
                            MainWindowViewModel.Singleton.StatusBarText = AlertItems[_AlertItems.Count - 1].Value;
                        }
                    }
                    else
                    {
                        // ShowAlertItems only posts work to the dispatcher, so little runs under
                        // this lock; InvalidateRequerySuggested lets ShowAlertCommand re-check its
                        // CanExecute now that items exist.
                        ShowAlertItems();
                        CommandManager.InvalidateRequerySuggested();
                    }
                    if (Application.Current.MainWindow != null)
                    {
                        // The main window flashes for every non-empty batch, whichever display
                        // mode is active.
                        FlashWindowHelper.Flash(new WindowInteropHelper(Application.Current.MainWindow).Handle);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the timer keeps ticking.
                WHelper.AppendEventLog(LogLevel.Error, "ClientAlertManger ProcessBufferQueue exception:{0}", ex.Message);
            }
        }

        /// <summary>
        /// Runs on the consumer task, not the UI thread. Only ALERT notifies count, and items whose
        /// key has no rule are dropped silently; fired items only go into _bufferQueue, and the
        /// timer later moves them to the UI.
        /// </summary>
        private void ProcessSingleNotify(ClientNotify notify)
        {
            if (notify == null || notify.sType != "ALERT")
            {
                return;
            }

            bool needAlert = false;
            List<ClientAlertItem> waitToAdd = new List<ClientAlertItem>();
            foreach (var item in notify.items)
            {
                //判断是否满足告警条件
                var settingItem = SettingList.FirstOrDefault(x => x.Key == item.sKey);
                if (settingItem != null)
                {
                    var tuple = new Tuple<ClientAlertThresholdValueType, ClientAlertComparePattern>(settingItem.ValueType, settingItem.CompareType);
                    if (_MatchingDic.ContainsKey(tuple))
                    {
                        if (_MatchingDic[tuple](item.sValue, settingItem.ThresholdValueString))
                        {
                            //满足条件进行告警
                            ClientAlertItem alertItem = new ClientAlertItem();
                            alertItem.Key = item.sKey;
                            alertItem.Value = item.sValue;
                            alertItem.Title = ResourcesHelper.GetResource(_AlertKeyDescDic[item.sKey]);
                            alertItem.ExtraMessage = item.sExtraParam;
                            // Every item of one notify gets the same time, parsed from the
                            // notify's sTime.
                            alertItem.Time = StringToDateTime(notify.sTime);
                            needAlert = true;
                            waitToAdd.Add(alertItem);
                            WHelper.AppendEventLog(LogLevel.Info, "fire Alert:{0}", WHelper.DumpObjectSimple(item));

                            //被强踢，则客户端自动Exit
                            if (item.sKey == _ClientSessionExitKey && CATSBizManager.GetInstance().g_CatsToken == item.sValue)
                            {
                                // Reached only when the item's value equals the current session
                                // token; an exit notice carrying another token only produces an
                                // alert.
                                CATSBizManager.GetInstance().Fini();
                                BizManagerFactory.Cleanup();
                                // Invoke blocks this consumer thread until the message box call
                                // returns on the UI thread, then Environment.Exit ends the
                                // process, so alerts from this notify are never shown.
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_TheCurrentConnectionHasBeenTerminatedPleaseLogInAgain", WordsType.PROGRAM)), ResourcesHelper.GetResource("Res_Remind"), true);
                                });
                                Environment.Exit(0);
                            }
                        }
                    }
                    else
                    {
                        // The rule exists, but its value type and pattern pair has no comparison,
                        // so the item is logged and not alerted.
                        WHelper.AppendEventLog(LogLevel.Error, "unsupport matching rule:{0}", WHelper.DumpObjectSimple(settingItem));
                    }
                }
            }

            if (needAlert && waitToAdd.Count > 0)
            {
                foreach (var item in waitToAdd)
                {
                    _bufferQueue.Enqueue(item);
                }
            }
        }

        //将提示窗口显示出来（不阻塞调用线程）
        public void ShowAlertItems()
        {
            // Callable from any thread because all the work is posted to the dispatcher; an empty
            // list or a missing main window makes it a no-op.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (_AlertItems.Count == 0)
                    return;

                if (Application.Current.MainWindow == null)
                    return;

                lock (_WindowMutext)
                {
                    // Only one alert window exists at a time; later calls just scroll the open one
                    // to the newest item.
                    if (_ShowingWindow == null)
                    {
                        DefaultWindow window = new DefaultWindow();
                        window.Style = Application.Current.Resources["_AlertDialogWindow"] as Style;
                        window.Title = ResourcesHelper.GetResource("Res_WarningInformation");
                        window.Focusable = false;
                        window.ShowInTaskbar = false;
                        window.ResizeMode = ResizeMode.CanResizeWithGrip;
                        window.WindowStartupLocation = WindowStartupLocation.Manual;

                        window.Padding = new Thickness(0, 0, 0, 0);
                        window.Owner = Application.Current.MainWindow;
                        window.Topmost = false;

                        window.Width = 600;
                        window.Height = 314;

                        // The manager itself is the window's content, so the _alertdialog template
                        // binds to its members such as AlertItems.
                        window.Content = this;
                        window.ContentTemplate = Application.Current.Resources["_alertdialog"] as DataTemplate;
                        ExtensionWindowProperty.SetHasMinimalBtn(window, false);

                        try
                        {
                            // Places the window at the bottom right, e.g. a maximized main window
                            // 1920 by 1040 with the work area at 0,0 gives Left 1920-600-16=1304
                            // and Top 1040-314-16-24=686; when minimized, the work area's
                            // bottom-right corner is used instead of the main window's bounds.
                            if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
                            {
                                window.Left = SystemParameters.WorkArea.Left + Application.Current.MainWindow.ActualWidth - window.Width - 16;
                                window.Top = SystemParameters.WorkArea.Top + Application.Current.MainWindow.ActualHeight - window.Height - 16 - 24;
                            }
                            else if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
                            {
                                window.Left = SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width - window.Width;
                                window.Top = SystemParameters.WorkArea.Top + SystemParameters.WorkArea.Height - window.Height;
                            }
                            else
                            {
                                window.Left = Application.Current.MainWindow.Left + Application.Current.MainWindow.ActualWidth - window.Width;
                                window.Top = Application.Current.MainWindow.Top + Application.Current.MainWindow.ActualHeight - window.Height - 4 - 24;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure while reading the main window falls back to the work
                            // area's bottom-right corner and is logged.
                            window.Left = SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width - window.Width;
                            window.Top = SystemParameters.WorkArea.Top + SystemParameters.WorkArea.Height - window.Height;
                            WHelper.AppendEventLog(LogLevel.Error, "ClientAlertManger ShowAlertItems exception:{0}", ex.Message);
                        }

                        // The grid exists only after the template is applied, so it is looked up
                        // on Loaded and kept for later scrolls.
                        window.Loaded += (o, e) =>
                        {
                            try
                            {
                                _MessageDataGrid = WPFHelper.FindElement<FrameworkElement>(window, "_datagrid") as System.Windows.Controls.DataGrid;
                                if (_MessageDataGrid != null)
                                    _MessageDataGrid.ScrollIntoView(_AlertItems[_AlertItems.Count - 1]);
                            }
                            catch (Exception)
                            {
                            }
                        };
                        // Closing clears the stored references, so a closed window is never
                        // reused.
                        window.Closing += Window_Closing;
                        _ShowingWindow = window;
                        _ShowingWindow.Show();
                    } else
                    {
                        try
                        {
                            if (_MessageDataGrid != null)
                                _MessageDataGrid.ScrollIntoView(_AlertItems[_AlertItems.Count - 1]);
                        } catch(Exception)
                        {
                        }
                    }
                }
            });
        }

        static ICommand _ShowAlertCommand;
        /// <summary>
        /// Static so XAML can bind it without an instance; it clears the status bar text and opens
        /// or scrolls the window, and it is enabled only while AlertItems has entries, which is why
        /// list changes are followed by InvalidateRequerySuggested.
        /// </summary>
        public static ICommand ShowAlertCommand
        {
            get
            {
                if (_ShowAlertCommand == null)
                {
                    _ShowAlertCommand = new RelayCommand((param) =>
                    {
                        //点击按钮后清空状态栏显示的文字
                        MainWindowViewModel.Singleton.StatusBarText = string.Empty;

                        ClientAlertManager.Singleton.ShowAlertItems();
                    }, (param) =>
                    {
                        return Singleton.AlertItems.Count() > 0;
                    });
                }
                return _ShowAlertCommand;
            }
        }

        static ICommand _ClearCommand;
        /// <summary>
        /// Empties the alert list and closes the window on the UI thread, then re-queries
        /// CanExecute so ShowAlertCommand disables.
        /// </summary>
        public static ICommand ClearCommand
        {
            get
            {
                if (_ClearCommand == null)
                {
                    _ClearCommand = new RelayCommand((param) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            Singleton._AlertItems.Clear();
                            if (Singleton._ShowingWindow != null)
                            {
                                Singleton._ShowingWindow.Close();
                            }
                            CommandManager.InvalidateRequerySuggested();
                        });
                    });
                }
                return _ClearCommand;
            }
        }

        /// <summary>
        /// Takes _WindowMutext like ShowAlertItems, so creating one window and closing another
        /// cannot interleave their updates to these references.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            lock (_WindowMutext)
            {
                _ShowingWindow = null;
                _MessageDataGrid = null;
            }
        }
    }
}
