/*
 * Runs the arbitrage-portfolio strategy page: it loads strategy files into add dialogs, groups and
 * filters the instance grid, writes instance logs to disk and speaks order and fill updates. A
 * two-second UI timer finds instances whose NeedToWriteLog flag is set, has each one queue its log
 * lines, and wakes a long-running background task that drains those queues into text files.
 * Turning IsVoiceBroadcast on starts a background thread with its own dispatcher and subscribes to
 * order updates. Matching updates become spoken sentences that are queued on that thread. The
 * three check-box properties write their state back to configuration, and OnFirstLoad restores
 * them.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Speech.Synthesis;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Utils;

namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    /// <summary>
    /// Grid view model for arbitrage-portfolio instances; InstanceView rows are cast to
    /// ArbInstanceViewModel, so every row in the source collection is expected to be of that type.
    /// </summary>
    public class ArbCategoryViewModel : DataGridStrategyCategoryViewModel
    {
        public ArbCategoryViewModel() : base(WCATSWPF.ViewModel.StrategyType.ArbitragePortfolio)
        {
            // The timer below is a DispatcherTimer, so its Tick runs on the thread that builds
            // this view model, normally the UI thread.
            ArbUtils.QueryETFSymbol();
            //初始化定时器
            WriteLogTimer = new DispatcherTimer();
            WriteLogTimer.Interval = TimeSpan.FromMilliseconds(2000);
            WriteLogTimer.Tick += WriteLogTimer_Tick;
            WriteLogTimer.Start();
            // The signal starts unset, so the log task blocks until the first timer tick has
            // queued something.
            _LogWriteSignal = new AutoResetEvent(false);
            StartLogWriteThread();
            PropertyChanged += ArbCategoryViewModel_PropertyChanged;
            // The complete-status voice setting is read once here; it decides whether partial
            // fills are spoken in Singleton_OrderUpdated.
            _IsVoiceBroadcastCompleteStatus = BasicSettingViewModel.GetIsVoiceBroadcastCompleteStatus();
        }
        private ICommand _LoadFromFileCommand;
        public ICommand LoadFromFileCommand
        {
            get
            {
                if (_LoadFromFileCommand == null)
                {
                    // The command is built lazily on first access and reused; the parameter is
                    // ignored.
                    _LoadFromFileCommand = new RelayCommand((param) => { this.LoadFromFile(); });
                }
                return _LoadFromFileCommand;
            }
        }

        private bool _IsVoiceBroadcastCompleteStatus;

        private bool _IsStrategyNameGroup;
        public bool IsStrategyNameGroup
        {
            get
            {
                return _IsStrategyNameGroup;
            }
            set
            {
                if (_IsStrategyNameGroup != value)
                {
                    _IsStrategyNameGroup = value;
                    OnPropertyChanged("IsStrategyNameGroup");
                    //延迟50毫秒
                    Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (IsStrategyNameGroup)
                            {
                                SetGroupDescrition("SourceGroup");
                            }
                            else
                            {
                                SetGroupDescrition(string.Empty);
                            }
                        }));
                    });
                    // The setting is stored as "1" or "0"; OnFirstLoad reads it back and treats
                    // anything other than "0" as true.
                    WHelper.ModifyConfiguration(SettingConst.GUI_ArbitrategyPortfolioStrategy_NameGroup_Check, _IsStrategyNameGroup ? "1" : "0");
                }
            }
        }

        private bool _IsShowTime;
        public bool IsShowTime
        {
            get
            {
                return _IsShowTime;
            }
            set
            {
                if (_IsShowTime != value)
                {
                    _IsShowTime = value;
                    OnPropertyChanged("IsShowTime");
                    // Stored as "1"/"0"; on load any value other than "0" turns it on.
                    WHelper.ModifyConfiguration(SettingConst.GUI_ArbitrategyPortfolioStrategy_ShowTime_Check, _IsShowTime ? "1" : "0");
                }
            }
        }

        private bool _IsVoiceBroadcast;
        public bool IsVoiceBroadcast
        {
            get
            {
                return _IsVoiceBroadcast;
            }
            set
            {
                if (_IsVoiceBroadcast != value)
                {
                    _IsVoiceBroadcast = value;
                    OnPropertyChanged("IsVoiceBroadcast");
                    // Stored as "1"/"0"; on load only an exact "1" turns it on. Changing this
                    // property also raises PropertyChanged, which starts or stops the voice
                    // thread.
                    WHelper.ModifyConfiguration(SettingConst.GUI_ArbitrategyPortfolioStrategy_PlayVoice_Check, _IsVoiceBroadcast ? "1" : "0");
                }
            }
        }
        private DispatcherTimer WriteLogTimer { get; set; }
        /// <summary>
        /// Static, so this lock is shared by every instance of this class; it guards only the
        /// checks and resets of the task and token source.
        /// </summary>
        private static readonly object _LogWriteLock = new object();
        private CancellationTokenSource _LogWriteCts = new CancellationTokenSource();
        private Task _LogWriteTask;
        private AutoResetEvent _LogWriteSignal;
        /// <summary>
        /// Last order update seen for each order number, used to work out fill differences between
        /// updates; cleared when voice broadcast stops.
        /// </summary>
        private ConcurrentDictionary<string, CATSBizOrderUpdate> OrderUpdateCache { get; set; } = new ConcurrentDictionary<string, CATSBizOrderUpdate>();
        private void StartLogWriteThread()
        {
            // If a log task is already running, the method returns without replacing it. Otherwise
            // a new token source is created before the task is started.
            lock (_LogWriteLock)
            {
                if (_LogWriteTask != null && _LogWriteTask.Status == TaskStatus.Running)
                {
                    return;
                }
                _LogWriteCts = new CancellationTokenSource();
            }
            // LongRunning asks the scheduler for a dedicated thread, because this loop spends most
            // of its time blocked on the signal.
            _LogWriteTask = Task.Factory.StartNew(() =>
            {
                while (!_LogWriteCts.IsCancellationRequested)
                {
                    // Waits until the timer tick or StopLogWriteThread sets the signal; the signal
                    // resets itself after releasing one wait.
                    _LogWriteSignal.WaitOne();
                    List<ArbInstanceViewModel> instanceList = null;
                    lock (InstanceView.SyncObject)
                    {
                        // A copy of the rows is taken under the view's sync lock so that the
                        // queues can be drained after the lock is released.
                        instanceList = InstanceView.SourceCollection.Cast<ArbInstanceViewModel>().ToList();
                    }
                    if (instanceList != null)
                    {
                        foreach (var arbInstance in instanceList)
                        {
                            //读取队列中的日志，并追加
                            while (arbInstance.PendingLogWrites.TryDequeue(out KeyValuePair<string, string> kvp))
                            {
                                // Each line is written separately, so one failed write is logged
                                // and the remaining queued lines are still written.
                                try
                                {
                                    AppendLogToFile(kvp.Key, kvp.Value);
                                }
                                catch (Exception ex)
                                {
                                    WHelper.AppendEventLog(LogLevel.Error, "write arblog exception: " + ex.Message);
                                }
                            }
                        }
                    }
                }
                // The loop ends only when cancellation is requested and the signal has been set
                // again, which is what StopLogWriteThread does.
                WHelper.AppendEventLog(LogLevel.Info, "arb log write thread exited");
            }, TaskCreationOptions.LongRunning);
        }
        private void StopLogWriteThread()
        {
            lock (_LogWriteLock)
            {
                if (_LogWriteCts != null)
                {
                    // Setting the signal after cancelling wakes the blocked WaitOne, so the loop
                    // can see the cancellation and exit.
                    _LogWriteCts.Cancel();
                }
                if (_LogWriteSignal != null)
                {
                    _LogWriteSignal.Set();
                }
                _LogWriteTask = null;
            }
        }
        /// <summary>
        /// Opens the file for each call, appending to it or creating it, and lets other readers
        /// open it while it is being written. The text is written as UTF-8 exactly as given: no
        /// byte order mark is written and no line break is added.
        /// </summary>
        private static void AppendLogToFile(string filePath, string line)
        {
            // Makes sure the target directory exists before FileMode.Append tries to create the
            // file.
            WHelper.EnsureDirectory(filePath);
            using (var fs = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.Read))
            {
                var bytes = Encoding.UTF8.GetBytes(line);
                fs.Write(bytes, 0, bytes.Length);
            }
        }

        private void ArbCategoryViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the voice switch is handled here; every change to it starts or stops
            // broadcasting.
            if (e.PropertyName == nameof(IsVoiceBroadcast))
            {
                if (IsVoiceBroadcast)
                    StartVoiceBroadcast();
                else
                    StopVoiceBroadcast();
            }
        }

        private DateTime VoiceBeginTime { get; set; }
        private Thread VoicePlayThread { get; set; }
        /// <summary>
        /// Creates a background thread whose only job is to run a dispatcher loop, so speech is
        /// queued there and kept off the UI thread.
        /// </summary>
        private void StartVoiceBroadcast()
        {
            if (!IsVoiceBroadcast)
                return;
            // Order updates stamped at or before this moment are ignored, so orders from before
            // broadcasting started are not spoken.
            VoiceBeginTime = DateTime.Now;

            VoicePlayThread = new Thread(() =>
            {
                // Dispatcher.Run creates the dispatcher for this thread and then processes its
                // queue until the dispatcher is shut down.
                Dispatcher.Run();
            });
            VoicePlayThread.IsBackground = true;

            VoicePlayThread.Start();

            // Polls every 100 ms until the new thread has created its dispatcher; PlayVoice and
            // StopVoiceBroadcast look that dispatcher up through Dispatcher.FromThread.
            while (Dispatcher.FromThread(VoicePlayThread) is null)
                Thread.Sleep(100);

            // The handler is attached before the order-update subscription is requested, so
            // updates that arrive right after subscribing are not missed.
            CATSAsyncCallbackHandler.Singleton.OrderUpdated += Singleton_OrderUpdated;

            CATSOrderUpdateExAdapter.DoSubOrderUpdate();

            // Announces the start through the same PlayVoice path as the order sentences.
            PlayVoice(ResourcesHelper.GetResource("Res_StartSoundBroadcast"));
        }
        private void StopVoiceBroadcast()
        {
            if (IsVoiceBroadcast)
                return;
            IsVoiceBroadcast = false;
            // Detaches the handler and clears the cache, so the next start treats every order as
            // newly seen.
            CATSAsyncCallbackHandler.Singleton.OrderUpdated -= Singleton_OrderUpdated;
            OrderUpdateCache.Clear();

            // Shuts down the voice thread's dispatcher, which ends Dispatcher.Run; since the
            // thread is a background thread, it also does not keep the process alive.
            Dispatcher.FromThread(VoicePlayThread).BeginInvokeShutdown(DispatcherPriority.Normal);
            VoicePlayThread = null;
        }
        /// <summary>
        /// Builds a fill sentence from a TradeUpdate using the trade's own price and quantity;
        /// unlike the order overloads, it does not format the price with GetPriceString.
        /// </summary>
        private string GetVoiceString(TradeUpdate trade)
        {
            //{品种}成交{价格}元{买入/卖出}开仓|平仓{数量}股
            var text = WHelper.GetCommodityName(trade.symbol) +
                  ResourcesHelper.GetResource("Res_With", WordsType.SpaceBefore | WordsType.SpaceAfter) + trade.price + ResourcesHelper.GetResource("Res_Element", WordsType.SpaceBefore | WordsType.SpaceAfter) +
                  ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(trade.tradeSide, trade.acctType)) +
                  ResourcesHelper.GetResource("Res_Deal", WordsType.SpaceBefore | WordsType.SpaceAfter) +
                  trade.quantity.ToString() + ResourcesHelper.GetResource("Res_Shares", WordsType.SpaceAfter);
            return text;
        }
        /// <summary>
        /// Speaks only the quantity filled since the cached update, together with the average price
        /// of that portion. Example: before, 100 filled at an average of 10.00; now, 300 filled at
        /// an average of 10.20. That gives count = 200 and price = (3060 - 1000) / 200 = 10.30.
        /// </summary>
        private string GetVoiceString(CATSBizOrderUpdate preOrder, CATSBizOrderUpdate order)
        {
            //{品种}成交{价格}元{买入/卖出}开仓|平仓{数量}股
            var count = order.m_nFilledQty - preOrder.m_nFilledQty;
            // If the filled quantity has not changed, the result is empty and PlayVoice says
            // nothing. This check also keeps the price formula from dividing by zero.
            if (count == 0)
                return string.Empty;
            var price = (order.m_dblAvgPrice * order.m_nFilledQty
                - preOrder.m_dblAvgPrice * preOrder.m_nFilledQty) / count;

            var text = WHelper.GetCommodityName(order.m_strSymbol) +
                  ResourcesHelper.GetResource("Res_With", WordsType.SpaceBefore | WordsType.SpaceAfter) + WHelper.GetPriceString(price, order.m_strSymbol) + ResourcesHelper.GetResource("Res_Element", WordsType.SpaceBefore | WordsType.SpaceAfter) +
                  ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(order.m_strTradeSide, order.strAcctType)) +
                  ResourcesHelper.GetResource("Res_Deal", WordsType.SpaceBefore | WordsType.SpaceAfter) +
                  count.ToString() + ResourcesHelper.GetResource("Res_Shares", WordsType.SpaceAfter);
            return text;
        }

        /// <summary>
        /// Used for the first update seen for an order; it produces a placement sentence only while
        /// the order status is New, and an empty string otherwise.
        /// </summary>
        private string GetVoiceString(CATSBizOrderUpdate order)
        {
            //{品种}{下单价格}元{买入/卖出}开仓|平仓{下单数量}股报单
            if (order.m_nStatus != (int)OrderStatus.New)
                return string.Empty;
            var text = WHelper.GetCommodityName(order.m_strSymbol) +
                  ResourcesHelper.GetResource("Res_With", WordsType.SpaceBefore | WordsType.SpaceAfter) + order.m_dblOrderPrice + ResourcesHelper.GetResource("Res_Element", WordsType.SpaceBefore | WordsType.SpaceAfter) +
                  ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(order.m_strTradeSide, order.strAcctType)) +
                  ResourcesHelper.GetResource("Res_DeclarationForm", WordsType.SpaceBefore | WordsType.SpaceAfter) +
                  order.m_nOrderQty.ToString() + ResourcesHelper.GetResource("Res_Shares", WordsType.SpaceAfter);
            return text;
        }
        /// <summary>
        /// Receives batches of order updates and speaks those that belong to this strategy's
        /// algorithm and were stamped after broadcasting started.
        /// </summary>
        private void Singleton_OrderUpdated(IList<CATSBizOrderUpdate> orderUpdates)
        {
            if (IsVoiceBroadcast)
            {
                foreach (var orderUpdate in orderUpdates)
                {
                    //只需要监控套利组合策略的委托、成交
                    if (orderUpdate.m_strCorrType == "ALGO"
                        && WHelper.GetAlgoIDByCorrType(orderUpdate.m_strCorrId) == CATSArbitragePortfolioStrategyAdapter.ArbitragePortfolioStrategy_AlgoID
                        && WHelper.ToDateTime(orderUpdate.m_strLastTime, orderUpdate.m_strOrderDate) > VoiceBeginTime)
                    {
                        if (OrderUpdateCache.ContainsKey(orderUpdate.m_strOrderNo))
                        {
                            // When this setting is on, partial fills are not spoken and the
                            // cached update is kept, so the difference at completion covers every
                            // fill since the last update spoken.
                            if (_IsVoiceBroadcastCompleteStatus)
                            {
                                //语音播报完结状态
                                if (WHelper.OrderIsCompleted(orderUpdate.m_nStatus))
                                {
                                    //完结状态才进行语音播报
                                    PlayVoice(GetVoiceString(OrderUpdateCache[orderUpdate.m_strOrderNo], orderUpdate));
                                }
                                else
                                {
                                    // Skips the cache refresh below, so the cached update keeps
                                    // marking the point from which the next spoken difference is
                                    // measured.
                                    continue;
                                }
                            }
                            else
                            {
                                PlayVoice(GetVoiceString(OrderUpdateCache[orderUpdate.m_strOrderNo], orderUpdate));
                            }
                        }
                        else
                        {
                            // First sighting of this order number: spoken only if it is a new
                            // order (see the single-argument GetVoiceString).
                            PlayVoice(GetVoiceString(orderUpdate));
                        }
                        // Apart from partial fills held back above, the cache is refreshed even
                        // when nothing was spoken, so the next fill difference is measured from
                        // this update and not from an older one.
                        OrderUpdateCache[orderUpdate.m_strOrderNo] = orderUpdate;
                    }
                }
            }
        }
        private void PlayVoice(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            // Returns quietly when there is no voice thread or its dispatcher has gone, for
            // example after broadcasting was stopped.
            var dispatcher = Dispatcher.FromThread(VoicePlayThread);
            if (dispatcher == null)
                return;
            // BeginInvoke queues sentences on the voice thread, so they are spoken one after
            // another in the order they were queued.
            dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // Exceptions thrown while speaking are caught and ignored, so a speech error
                    // does not escape into the voice thread's dispatcher loop.
                    Speecher.Singleton.Speak(text, true, 0, false);
                    //每组报单延迟1000ms播放，防止一直播放
                    Thread.Sleep(1000);
                }
                catch (Exception) { }
            }));
        }
        /// <summary>
        /// Runs on the UI dispatcher every two seconds. It only queues log lines, leaving the file
        /// writing to the background task.
        /// </summary>
        private void WriteLogTimer_Tick(object sender, EventArgs e)
        {
            List<ArbInstanceViewModel> instanceList = null;

            // Takes the row snapshot under the same lock as the log task and SetGroupDescrition.
            lock (InstanceView.SyncObject)
            {
                instanceList = InstanceView.SourceCollection.Cast<ArbInstanceViewModel>().ToList();
            }

            if (instanceList != null)
            {
                foreach (var item in instanceList)
                {
                    if (item.NeedToWriteLog)
                    {
                        //日志写入文件路径，如果组有值则放入组目录下
                        var filePath = $@"arbLog\{(!string.IsNullOrEmpty(item.SourceGroup) ? item.SourceGroup : "")}_{item.InstanceID}.txt";
                        //加入到日志队列
                        item.EnqueuePendingLogLines(filePath);
                        //清除标录，表示这次已经入到队列中了
                        item.NeedToWriteLog = false;
                        // The signal is set once for each flagged instance. Because an
                        // AutoResetEvent does not count, several sets before one wait release that
                        // wait only once, and a single pass drains all queues.
                        _LogWriteSignal?.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Case-insensitive substring match of the filter text against the instance's SourceGroup;
        /// a blank filter lets every instance through.
        /// </summary>
        protected override bool SearchStringFilter(StrategyInstanceViewModel instance)
        {
            //使用此过滤条件
            if (!string.IsNullOrWhiteSpace(FilterString))
            {
                if (!instance.SourceGroup.ToLower().Contains(FilterString.ToLower()))
                {
                    return false;
                }
            }
            return true;
        }
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            // An instance is shown only when both the base UI filter and the group-name search
            // accept it.
            return UIInstanceFilter(instance) && SearchStringFilter(instance);
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            // Each assignment goes through the setter, so it also writes the value back to
            // configuration. Setting IsVoiceBroadcast to true here starts the voice thread through
            // PropertyChanged.
            this.IsStrategyNameGroup = WHelper.GetConfigByKey(SettingConst.GUI_ArbitrategyPortfolioStrategy_NameGroup_Check) != "0";
            this.IsShowTime = WHelper.GetConfigByKey(SettingConst.GUI_ArbitrategyPortfolioStrategy_ShowTime_Check) != "0";
            this.IsVoiceBroadcast = WHelper.GetConfigByKey(SettingConst.GUI_ArbitrategyPortfolioStrategy_PlayVoice_Check) == "1";
        }
        /// <summary>
        /// Opens a multi-select file dialog. One chosen file opens the single-instance add dialog;
        /// several open the batch dialog with one parameter set per readable file.
        /// </summary>
        private void LoadFromFile()
        {
            //选择文件
            var openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "Strategy Files|*.sty|All Files (*.*)|*.*";
            openFileDialog.Multiselect = true;
            // Because the dialog does not check that files exist, each name is checked with
            // File.Exists below; a single missing file results in no dialog at all.
            openFileDialog.CheckFileExists = false; //原值为true时，选择多个文件会报文件不存在
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (openFileDialog.FileNames.Count() == 1)
                {
                    //只有一个文件，单实例
                    if (File.Exists(openFileDialog.FileName))
                    {
                        //1、读取文件内容
                        string content = string.Empty;
                        // FileShare.None means the read fails if another process has the file
                        // open.
                        using (var fileStream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read, FileShare.None))
                        using (var streamReader = new StreamReader(fileStream))
                        {
                            content = streamReader.ReadToEnd();
                        }

                        //2、判断文件内容是否正确
                        var dic = ArbUtils.ParseSerializeStr(content);

                        // A file whose parsed dictionary is empty is ignored without any message.
                        if (dic.Count > 0)
                        {
                            //解析成参数值
                            var param = new ArbParam();
                            CATSArbitragePortfolioStrategyAdapter.FillParamFromDic(dic, param);
                            // The file name without its extension is passed on as the strategy
                            // file name.
                            ShowAddDialog(param, Path.GetFileNameWithoutExtension(openFileDialog.FileName));
                        }
                    }
                }
                else
                {
                    //有多个配置文件（组装多实例）
                    List<Dictionary<string, ArbParam>> listparms = new List<Dictionary<string, ArbParam>>();
                    foreach (var fileName in openFileDialog.FileNames)
                    {
                        if (File.Exists(fileName))
                        {
                            //多结果
                            //1、读取文件内容
                            string content = string.Empty;
                            using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
                            using (var streamReader = new StreamReader(fileStream))
                            {
                                content = streamReader.ReadToEnd();
                            }

                            //2、判断文件内容是否正确
                            var dic = ArbUtils.ParseSerializeStr(content);
                            Dictionary<string, ArbParam> ss = null;
                            if (dic.Count > 0)
                            {
                                //解析成参数值
                                var param = new ArbParam();
                                CATSArbitragePortfolioStrategyAdapter.FillParamFromDic(dic, param);
                                ss = new Dictionary<string, ArbParam>()
                                {
                                    {Path.GetFileNameWithoutExtension(fileName), param }
                                };
                            }
                            if (ss != null)
                            {
                                listparms.Add(ss);
                            }
                        }
                    }
                    // The batch dialog opens only when at least one file produced parameters.
                    if (listparms != null && listparms.Count > 0)
                    {
                        ShowAddBatchDialog(listparms);
                    }
                }
            }
        }
        /// <summary>
        /// Shows the batch dialog modally; the view model's RequestClose closes the window.
        /// </summary>
        private void ShowAddBatchDialog(List<Dictionary<string, ArbParam>> listparms)
        {
            var viewmodel = new ArbBatchAddViewModel(listparms);
            var window = new DefaultWindow
            {
                Title = "批量启动多品种套利实例",
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 400,
                Height = 247,
                Content = viewmodel
            };
            viewmodel.RequestClose += (o, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }
        /// <summary>
        /// Fills an add dialog from the given parameters, or leaves it with the defaults of a new
        /// ArbAddViewModel when arbParam is null, then shows it modally.
        /// </summary>
        private void ShowAddDialog(ArbParam arbParam, string strategyFileName)
        {
            var viewmodel = new ArbAddViewModel();
            //设置配置文件名称
            viewmodel.StrategyFileName = strategyFileName;

            if (arbParam != null)
            {
                viewmodel.CopyFromParam(arbParam);
                // After CopyFromParam, each of legs C to H that is null in the parameters is set
                // to null in the view model as well, so the dialog shows only the legs the file
                // defines.
                if (arbParam.TargetC == null && viewmodel.TargetC != null)
                {
                    viewmodel.TargetC = null;
                }
                if (arbParam.TargetD == null && viewmodel.TargetD != null)
                {
                    viewmodel.TargetD = null;
                }
                if (arbParam.TargetE == null && viewmodel.TargetE != null)
                {
                    viewmodel.TargetE = null;
                }
                if (arbParam.TargetF == null && viewmodel.TargetF != null)
                {
                    viewmodel.TargetF = null;
                }
                if (arbParam.TargetG == null && viewmodel.TargetG != null)
                {
                    viewmodel.TargetG = null;
                }
                if (arbParam.TargetH == null && viewmodel.TargetH != null)
                {
                    viewmodel.TargetH = null;
                }
            }

            var window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_Add") + Helpers.GetStrategyResource(this.StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = LocalizationHelper.Singleton.IsZh ? 925 : 1260,
                Height = 700,
                Content = viewmodel
            };
            // Once the window has loaded, focus moves to the element named "_symbol", if one is
            // found.
            window.Loaded += (o, e) =>
            {
                var element = WCATSWPF.Common.WPFHelper.FindElement<FrameworkElement>(window, "_symbol");
                if (element != null)
                {
                    element.Focus();
                }
            };
            //关闭窗口
            viewmodel.RequestClose += (o, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Replaces the grid's grouping with live grouping on one property, or removes grouping
        /// when propertyName is null or empty. DeferRefresh makes the view refresh only once, after
        /// all the changes.
        /// </summary>
        protected void SetGroupDescrition(string propertyName, IValueConverter converter = null)
        {
            if (this.InstanceView != null)
            {
                lock (this.InstanceView.SyncObject)
                {
                    using (this.InstanceView.DeferRefresh())
                    {
                        //分组清除重设
                        this.InstanceView.IsLiveGrouping = true;
                        this.InstanceView.GroupDescriptions.Clear();
                        this.InstanceView.LiveGroupingProperties.Clear();
                        if (!string.IsNullOrEmpty(propertyName))
                        {
                            this.InstanceView.LiveGroupingProperties.Add(propertyName);
                            PropertyGroupDescription groupDescription = converter != null ? new PropertyGroupDescription(propertyName, converter) : new PropertyGroupDescription(propertyName);
                            this.InstanceView.GroupDescriptions.Add(groupDescription);
                        }
                    }
                }
            }
        }

        private ICommand _AddSingleTagCommand;
        public ICommand AddSingleTagCommand
        {
            get
            {
                if (_AddSingleTagCommand == null)
                {
                    _AddSingleTagCommand = new RelayCommand((param) =>
                    {
                        // The command acts only on a StrategyInstanceViewModel with a non-blank
                        // InstanceID; any other parameter does nothing.
                        if (param != null && param is StrategyInstanceViewModel)
                        {
                            var target = param as StrategyInstanceViewModel;
                            if (target != null)
                            {
                                if (!target.InstanceID.IsNullOrEmptyOrWhiteSpace())
                                {
                                    // The tag dialog is opened for the single selected instance,
                                    // with type "ALGO"; an existing non-blank tag is filled in
                                    // beforehand.
                                    var viewModel = new AddTagViewModel("ALGO");
                                    viewModel.ItemList.Add(target.InstanceID);
                                    if (!target.Tag.IsNullOrEmptyOrWhiteSpace())
                                    {
                                        viewModel.Tag = target.Tag;
                                    }
                                    var window = new DefaultWindow
                                    {
                                        Title = ResourcesHelper.GetResource("Res_AddTag"),
                                        ShowInTaskbar = false,
                                        ResizeMode = ResizeMode.NoResize,
                                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                        Owner = Application.Current.MainWindow,
                                        Padding = new Thickness(0, 0, 0, 0),
                                        Width = 283,
                                        Height = 160,
                                        Content = viewModel
                                    };
                                    window.Loaded += (sender, arg) =>
                                    {
                                        var element = WCATSWPF.Common.WPFHelper.FindElement<TextBox>(window, "_tagname");
                                        if (element != null)
                                        {
                                            // Puts the caret after any tag text already filled in,
                                            // so typing continues at the end of it.
                                            element.SelectionStart = element.Text.Length;
                                        }
                                    };
                                    //关闭窗口
                                    viewModel.RequestClose += (o, e) =>
                                    {
                                        window.Close();
                                    };
                                    window.ShowDialog();
                                }
                            }
                        }
                    });
                }
                return _AddSingleTagCommand;
            }
        }
    }
}
