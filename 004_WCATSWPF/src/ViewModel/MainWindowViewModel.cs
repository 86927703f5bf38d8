/*
 * Drives the main trading window. A lazily created singleton builds the top-level tabs, filters
 * them by function privileges and account types, and keeps the server texts, index quotes and
 * status bar text bound to the view. Connection events from GlobalHelper are queued on the
 * dispatcher. While the quote or trade link is down and at least two hosts are configured, a
 * one-second timer moves to the next host after a randomised delay. The Switch* methods and the
 * navigation commands select a tab, generate its content and then act on it, often 200 ms later on
 * the dispatcher, while SelectedTab records back/forward history in GlobalNavigate. Server push
 * subscriptions start in the constructor and in OnFirstLoad, and a ten-second timer forces garbage
 * collection when the heap passes a rising threshold.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.ClientStrategy;
using WCATSWPF.ViewModel.TCA;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.OTC;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.SecuritiesLending;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;
using WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy;
using WCATSWPF.ViewModel.Trade;
using System.Text;
using Task = System.Threading.Tasks.Task;
using UniversalStrategyAPI = WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;


namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// The main-window view model. The constructor is private, so Singleton is the only way to
    /// create it, and the first read of Singleton starts every subscription and timer set up there.
    /// </summary>
    public class MainWindowViewModel : CloseableViewModel
    {
        #region Data Definition

        /// <summary>
        /// Base delay in milliseconds before the next host is tried. OnConnectionStatusChanged adds
        /// 0 to 9 whole seconds to it, so the delay in use is between 10000 and 19000 ms.
        /// </summary>
        private static readonly double ConstantDisconnectIntervalMS = 10000;
        /// <summary>
        /// Serves as the tab header and as the value TabTitleFilter compares against the TCA
        /// privilege. Unlike the other titles it is a literal, not a resource key.
        /// </summary>
        private static readonly string _TCATabTitle = "TCA";
        
        #region Member

        /// <summary>
        /// Index symbols that the constructor subscribes once, one CommonMDViewModel each and in
        /// this order, to fill IndexMDs.
        /// </summary>
        private readonly List<string> _Indexes = new List<string>() { "000001.SH", "399001.SZ", "399300.SZ", "399006.SZ", "000688.SH" };
        
        public IEnumerable<CommonMDViewModel> IndexMDs { get; private set; }
        /// <summary>
        /// Overlay pages opened by SwitchToUrl, keyed by URL. Opening the same URL again reuses the
        /// page while TabFrame still holds it.
        /// </summary>
        private Dictionary<string, BaseViewModel> _URLToViewModel = new Dictionary<string, BaseViewModel>();

        /// <summary>
        /// Starts true, so the first disconnect event counts as a transition and OnHQDisconnected
        /// records its time.
        /// </summary>
        bool _IsHQConnected = true;
        /// <summary>
        /// Bound status flag. It is written only on the dispatcher, through the handlers the
        /// constructor attaches to GlobalHelper.
        /// </summary>
        public bool IsHQConnected
        {
            get { return _IsHQConnected; }
            set
            {
                if (_IsHQConnected != value)
                {
                    _IsHQConnected = value;
                    OnPropertyChanged("IsHQConnected");
                }
            }
        }

        
        /// <summary>
        /// Starts true for the same reason as _IsHQConnected: the first trade disconnect must be
        /// seen as a change.
        /// </summary>
        bool _IsTradeConnected = true;
        public bool IsTradeConnected
        {
            get { return _IsTradeConnected; }
            set
            {
                if (_IsTradeConnected != value)
                {
                    _IsTradeConnected = value;
                    OnPropertyChanged("IsTradeConnected");
                }
            }
        }

        /// <summary>
        /// Headers in this set are hidden by TabTitleFilter and make each Switch* method return
        /// before it touches its tab.
        /// </summary>
        readonly ISet<string> JustExcludeTabHeaders = new HashSet<string>();

        string _HQServerText = string.Empty;
        /// <summary>
        /// Shows the localized quote label with address:port. The constructor sets it first and
        /// ConnectCatsserver rewrites it on each host change.
        /// </summary>
        public string HQServerText
        {
            get
            {
                return _HQServerText;
            }
            set
            {
                if (_HQServerText != value)
                {
                    _HQServerText = value;
                    OnPropertyChanged("HQServerText");
                }
            }
        }

        string _TradeServerText = string.Empty;
        public string TradeServerText
        {
            get
            {
                return _TradeServerText;
            }
            set
            {
                if (_TradeServerText != value)
                {
                    _TradeServerText = value;
                    OnPropertyChanged("TradeServerText");
                }
            }
        }

        /// <summary>
        /// Candidate server pairs. The chooser does nothing when this is null or empty, and
        /// automatic failover needs at least two entries.
        /// </summary>
        public List<CATSServerHostInfo> HostInfos { get; set; }
        
        ICommand _ChoiseServerCommand;
        /// <summary>
        /// Opens a modal server chooser. The entry whose trade and quote addresses and ports all
        /// equal the current GlobalHelper values is preselected, or null when no entry matches.
        /// </summary>
        public ICommand ChoiseServerCommand
        {
            get
            {
                if (_ChoiseServerCommand == null)
                {
                    _ChoiseServerCommand = new RelayCommand((param) =>
                    {
                        #region 代码

                        // Without configured hosts there is nothing to choose, so no dialog is
                        // shown.
                        if (HostInfos == null || HostInfos.Count == 0)
                            return;

                        var vm = new ChoiseServerViewModel(HostInfos, HostInfos.FirstOrDefault(x => x.TradeServer == GlobalHelper.GetInstance().TradeServerAddr
                            && x.TradePort == GlobalHelper.GetInstance().TradeServerPort
                            && x.HQServer == GlobalHelper.GetInstance().HQServerAddr
                            && x.HQPort == GlobalHelper.GetInstance().HQServerPort), true);

                        var window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_ChooseServer"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = 500,
                            Height = 332,
                            Content = vm
                        };

                        // Each new selection reconnects at once on a worker thread. A selection
                        // made while an earlier connect is still running is turned away by the
                        // gate in ConnectCatsserver.
                        vm.SelectionChangedEvent += new Action<CATSServerHostInfo, CATSServerHostInfo>((prevHost, newHost) =>
                        {
                            if (newHost != null)
                            {
                                Task.Run(async () =>
                                {
                                    await ConnectCatsserver(newHost);
                                });
                            }
                        });

                        vm.RequestClose += (o, e) =>
                            {
                                window.Close();
                            };

                        // Blocks until RequestClose closes the window. Connects started by a
                        // selection keep running after the dialog is gone.
                        window.ShowDialog();

                        #endregion
                    });
                }

                return _ChoiseServerCommand;
            }
        }

        /// <summary>
        /// 连接catsserver的事件和锁
        /// </summary>
        private AutoResetEvent ConnectCatsserverEvent = new AutoResetEvent(true);
        /// <summary>
        /// Points the global server addresses at hostInfo and reconnects. It returns the adapter's
        /// code and message, or -1 when another connect is running or hostInfo is null. The
        /// AutoResetEvent starts signalled, so the first caller takes it through WaitOne(0) without
        /// blocking, and no other caller gets through until Set runs.
        /// </summary>
        private async Task<CRetVal<int>> ConnectCatsserver(CATSServerHostInfo hostInfo)
        {
            var ret = new CRetVal<int>();

            // A zero timeout never waits. If another connect holds the gate, this call fails at
            // once with -1 instead of queueing behind it.
            if (!ConnectCatsserverEvent.WaitOne(0))
            {
                ret.nRetCode = -1;
                ret.sErrorMsg = "already in connecting";
                WHelper.AppendEventLog(LogLevel.Debug, ret.sErrorMsg);

                return ret;
            }

            // The gate was already taken above, so this early return must Set it again, or every
            // later connect would be refused.
            if (hostInfo == null)
            {
                ret.nRetCode = -1;
                ret.sErrorMsg = "服务连接地址为空";
                ConnectCatsserverEvent.Set();
                return ret;
            }

            var hqServerAddr = hostInfo.HQServer;
            var hqServerPort = hostInfo.HQPort;
            var tradeServerAddr = hostInfo.TradeServer;
            var tradeServerPort = hostInfo.TradePort;

            // The globals and status texts change before the connect is tried, so they show the
            // new host even if the connect then fails. CheckConnectionStatus and the chooser find
            // the current host through these values.
            GlobalHelper.GetInstance().HQServerAddr = hqServerAddr;
            GlobalHelper.GetInstance().HQServerPort = hqServerPort;
            GlobalHelper.GetInstance().TradeServerAddr = tradeServerAddr;
            GlobalHelper.GetInstance().TradeServerPort = tradeServerPort;

            HQServerText = string.Format(ResourcesHelper.GetResource("Res_Quotation") + " {0}:{1}",
                    GlobalHelper.GetInstance().HQServerAddr,
                    GlobalHelper.GetInstance().HQServerPort);
            TradeServerText = string.Format(ResourcesHelper.GetResource("Res_Trade") + " {0}:{1}",
            GlobalHelper.GetInstance().TradeServerAddr,
            GlobalHelper.GetInstance().TradeServerPort);

            try
            {
                // No catch here: an exception from CatsConnect faults the returned task after the
                // finally block has reopened the gate.
                var updateRet = await CATSAwaitAdapter.CatsConnect(hqServerAddr, hqServerPort, tradeServerAddr, tradeServerPort);

                ret.nRetCode = updateRet.nRetCode;
                ret.sErrorMsg = updateRet.sErrorMsg;
            }
            finally
            {
                // Set runs after the awaited connect returns or throws, so the gate always
                // reopens.
                ConnectCatsserverEvent.Set();
            }

            return ret;
        }
        
        /// <summary>
        /// Runs on the dispatcher from the HQDisconnected handler. Only the first disconnect of an
        /// outage stamps the time and re-evaluates the failover timer. Later disconnect events keep
        /// the original stamp, so the measured outage keeps growing.
        /// </summary>
        void OnHQDisconnected()
        {
            var bIsConnected = this.IsHQConnected;
            this.IsHQConnected = false;
            if (bIsConnected)
            {
                // This stamp is what CheckConnectionStatus compares against DisconnectIntervalMS.
                this.HQDisconnectedTime = DateTime.Now;
                OnConnectionStatusChanged();
            }
        }

        /// <summary>
        /// Clears the stamp on every reconnect event, but re-evaluates the timer only when the flag
        /// actually flips from false to true.
        /// </summary>
        void OnHQReconnected()
        {
            var bIsConnected = this.IsHQConnected;
            this.IsHQConnected = true;
            this.HQDisconnectedTime = DateTime.MinValue;
            if (!bIsConnected)
            {
                OnConnectionStatusChanged();
            }
        }

        /// <summary>
        /// Trade-side twin of OnHQDisconnected, with the same first-transition rule for stamping
        /// the time.
        /// </summary>
        void OnTradeDisconnected()
        {
            var bIsConnected = this.IsTradeConnected;
            this.IsTradeConnected = false;
            if (bIsConnected)
            {
                this.TradeDisconnectedTime = DateTime.Now;
                OnConnectionStatusChanged();
            }
        }

        /// <summary>
        /// Trade-side twin of OnHQReconnected.
        /// </summary>
        void OnTradeReconnected()
        {
            var bIsConnected = this.IsTradeConnected;
            this.IsTradeConnected = true;
            this.TradeDisconnectedTime = DateTime.MinValue;
            if (!bIsConnected)
            {
                OnConnectionStatusChanged();
            }
        }

        /// <summary>
        /// Recomputes failover timing after a connection state change. With fewer than two hosts
        /// there is nowhere to fail over to, so the timer is left as it is.
        /// </summary>
        void OnConnectionStatusChanged()
        {
            if (HostInfos == null || HostInfos.Count < 2)
                return;

            // The timer should run while at least one of the two links is down.
            bool bEnableTimer = !IsHQConnected || !IsTradeConnected;
            
            if(bEnableTimer)
            {
                // Next(0, 10) returns 0 to 9, so nRandom is a whole number of seconds from 0 to
                // 9000 ms. For example, 4 gives a 14000 ms limit.
                int nRandom = new Random().Next(0, 10) * 1000;
                this.DisconnectIntervalMS = ConstantDisconnectIntervalMS + nRandom;
            }

            // Starts or resumes the one-second monitor while a link is down and pauses it once
            // both links are back.
            OperateConnectionStatusMonitorTimer(bEnableTimer);
        }

        /// <summary>
        /// DateTime.MinValue while the quote link is up. It is set to DateTime.Now when the link
        /// drops and again after each failover attempt.
        /// </summary>
        DateTime HQDisconnectedTime
        {
            get;
            set;
        } = DateTime.MinValue;

        /// <summary>
        /// Trade-side counterpart of HQDisconnectedTime, with the same MinValue and reset rules.
        /// </summary>
        DateTime TradeDisconnectedTime
        {
            get;
            set;
        } = DateTime.MinValue;

        /// <summary>
        /// Milliseconds a link may stay down before CheckConnectionStatus moves on. It gets a new
        /// random offset each time a disconnect enables the timer.
        /// </summary>
        double DisconnectIntervalMS
        {
            get;
            set;
        } = 10000;
        
        /// <summary>
        /// Runs on each monitor tick. It first pauses the timer if both links are up, then measures
        /// how long each down link has been down and fails over when either passes
        /// DisconnectIntervalMS. Example: HQ has been down since 10:00:00 with a 14000 ms limit; at
        /// the 10:00:15 tick 15000 ms have passed, so the next host is tried.
        /// </summary>
        void CheckConnectionStatus()
        {
            bool bEnableTimer = !IsHQConnected || !IsTradeConnected;
            this.OperateConnectionStatusMonitorTimer(bEnableTimer);

            if (bEnableTimer)
            {
                // A connected link keeps 0 here, so only a down link can trigger the switch.
                double hqConnectInterval = 0, tradeConnectInterval = 0;
                if (!IsHQConnected)
                {
                    hqConnectInterval = (DateTime.Now - HQDisconnectedTime).TotalMilliseconds;
                }

                if (!IsTradeConnected)
                {
                    tradeConnectInterval = (DateTime.Now - TradeDisconnectedTime).TotalMilliseconds;
                }

                // The test is strictly greater than, so an outage exactly at the limit waits one
                // more tick.
                if (hqConnectInterval > DisconnectIntervalMS ||
                    tradeConnectInterval > DisconnectIntervalMS)
                {
                    // 1. bad situation
                    if (HostInfos == null || HostInfos.Count < 2)
                        return;

                    CATSServerHostInfo nextHost;
                    // Looks for the host entry whose four addresses and ports all match the
                    // current globals.
                    var hostInfoNow = HostInfos.FirstOrDefault(x => x.TradeServer == GlobalHelper.GetInstance().TradeServerAddr
                            && x.TradePort == GlobalHelper.GetInstance().TradeServerPort
                            && x.HQServer == GlobalHelper.GetInstance().HQServerAddr
                            && x.HQPort == GlobalHelper.GetInstance().HQServerPort);

                    // If the current addresses match no entry, failover starts over at the first
                    // host.
                    if (hostInfoNow == null)
                    {
                        nextHost = HostInfos[0];
                    }
                    else
                    {
                        // Rotates in a circle. With three hosts and the current one at index 2, (2
                        // + 1) % 3 gives index 0.
                        nextHost = HostInfos[(HostInfos.IndexOf(hostInfoNow) + 1) % HostInfos.Count];
                    }


                    // Not awaited, so the dispatcher tick is not blocked. An overlapping attempt
                    // is refused by the ConnectCatsserver gate.
                    Task.Run(async () =>
                    {
                        await ConnectCatsserver(nextHost);
                    });

                    // Restarting both clocks makes the next failover wait a full interval after
                    // this attempt instead of firing on the next tick.
                    HQDisconnectedTime = DateTime.Now;
                    TradeDisconnectedTime = DateTime.Now;
                }
            }
        }
        
        /// <summary>
        /// Created on the first enable and only toggled after that, so its Tick handler is attached
        /// exactly once.
        /// </summary>
        DispatcherTimer _ConnectionStatusMonitorTimer = null;
        /// <summary>
        /// Since the timer is created only when bEnable is true, a disable request before any
        /// disconnect does nothing.
        /// </summary>
        void OperateConnectionStatusMonitorTimer(bool bEnable)
        {
            if (_ConnectionStatusMonitorTimer == null)
            {
                if (bEnable)
                {
                    _ConnectionStatusMonitorTimer = new DispatcherTimer();
                    _ConnectionStatusMonitorTimer.Interval = TimeSpan.FromSeconds(1);
                    _ConnectionStatusMonitorTimer.Tick += (sender, arg) =>
                    {
                        CheckConnectionStatus();
                    };

                    _ConnectionStatusMonitorTimer.Start();
                }
                return;
            }

            // Setting IsEnabled starts or stops the DispatcherTimer and keeps its interval and
            // handler.
            _ConnectionStatusMonitorTimer.IsEnabled = bEnable;
        }
        
        /// <summary>
        /// Seconds a non-empty status text stays visible before the tick handler clears it.
        /// </summary>
        readonly int _StatusBarTextShowSeconds = 10;
        DateTime _StatusBarTextSetTime = DateTime.MinValue;
        System.Windows.Threading.DispatcherTimer _StatusBarTextTimer = null;
        string _StatusBarText = string.Empty;
        /// <summary>
        /// Any non-empty value, even the current one, restamps the set time and restarts the
        /// one-second timer, so the ten-second window starts over. Null or empty stops the timer.
        /// PropertyChanged is raised only when the value actually changes.
        /// </summary>
        public string StatusBarText
        {
            get
            {
                return _StatusBarText;
            }
            set
            {
                if (this._StatusBarText != value)
                {
                    this._StatusBarText = value;
                    this.OnPropertyChanged("StatusBarText");
                }

                // This block sits outside the change check, so re-posting the same message still
                // extends how long it is shown.
                if (!string.IsNullOrEmpty(this._StatusBarText))
                {
                    this._StatusBarTextSetTime = DateTime.Now;
                    this.StartStatusBarTextTimer();
                }
                else
                {
                    this._StatusBarTextSetTime = DateTime.MinValue;
                    this.StopStatusBarTextTimer();
                }
            }
        }

        /// <summary>
        /// Builds the one-second timer on first use and afterwards just re-enables it.
        /// </summary>
        private void StartStatusBarTextTimer()
        {
            if (this._StatusBarTextTimer == null)
            {
                this._StatusBarTextTimer = new System.Windows.Threading.DispatcherTimer();
                this._StatusBarTextTimer.Tick += this._StatusBarTextTimer_Tick;
                this._StatusBarTextTimer.Interval = TimeSpan.FromSeconds(1);
                this._StatusBarTextTimer.IsEnabled = true;
                this._StatusBarTextTimer.Start();
            }
            else
                this._StatusBarTextTimer.IsEnabled = true;
        }

        private void StopStatusBarTextTimer()
        {
            if (this._StatusBarTextTimer != null)
                this._StatusBarTextTimer.IsEnabled = false;
        }

        /// <summary>
        /// Clears the text once it is ten or more seconds old. The StatusBarText setter then stops
        /// this timer because the value is empty. Example: text set at 10:00:00 is still shown at
        /// the 10:00:09 tick and is cleared at the first tick at or after 10:00:10.
        /// </summary>
        private void _StatusBarTextTimer_Tick(object sender, EventArgs e)
        {
            if ((DateTime.Now - this._StatusBarTextSetTime).TotalSeconds >= this._StatusBarTextShowSeconds)
                this.StatusBarText = string.Empty;
        }
        
        /// <summary>
        /// The ten top-level tabs built in the constructor. The view shows them through the default
        /// collection view, which filters with TabFilter and whose current item is the selected
        /// tab.
        /// </summary>
        public IEnumerable<HeaderedContentViewModel> Tabs { get; private set; }
        
        private static MainWindowViewModel _Singleton;
        /// <summary>
        /// Creates the instance on first access. Every static command below reaches the view model
        /// through this property.
        /// </summary>
        public static MainWindowViewModel Singleton
        {
            get
            {
                try
                {
                    if (_Singleton == null)
                    {
                        _Singleton = new MainWindowViewModel();
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                return _Singleton;
            }
        }

        bool _IsShowingExtend;
        /// <summary>
        /// True while TabFrame.ExtendView has a current item, that is, while an overlay page from
        /// SwitchToUrl sits over the tabs. The CurrentChanged handler set up in the constructor
        /// keeps it in step.
        /// </summary>
        public bool IsShowingExtend
        {
            get
            {
                return _IsShowingExtend;
            }
            set
            {
                if (_IsShowingExtend != value)
                {
                    _IsShowingExtend = value;
                    OnPropertyChanged("IsShowingExtend");
                }
            }
        }

        ICommand _TabClickCommand;
        public ICommand TabClickCommand
        {
            get
            {
                if (_TabClickCommand == null)
                {
                    // Clearing the ExtendView selection (position -1) hides the overlay page
                    // opened by SwitchToUrl. The Switch* methods run this command so the menu
                    // state matches the tab they select. A click on a tab header passes that tab:
                    // the click binding marks the click handled, so the tab strip does not select
                    // it and it is selected here.
                    _TabClickCommand = new RelayCommand((o) =>
                    {
                        if (o is HeaderedContentViewModel tab)
                        {
                            CollectionViewSource.GetDefaultView(this.Tabs).MoveCurrentTo(tab);
                        }

                        if (IsShowingExtend)
                        {
                            TabFrame.ExtendView.MoveCurrentToPosition(-1);
                        }
                    });
                }

                return _TabClickCommand;
            }
        }
        
        /// <summary>
        /// Holds the overlay pages that SwitchToUrl adds to its ExtendView collection.
        /// </summary>
        public FrameViewModel TabFrame { get; private set; }

        #endregion

        #region TestCommand Some 测试内容

        static ICommand _TestCommand;
        /// <summary>
        /// 测试命令。
        /// </summary>
        public static ICommand TestCommand
        {
            get
            {
                if (_TestCommand == null)
                {
                    _TestCommand = new RelayCommand(
                        (param) =>
                        {
                        });

                }

                return _TestCommand;
            }
        }

        private async static void DoTest()
        {
            #region
            if (!Singleton.IsDebugVersion)
            {
                return;
            }
            await Task.Delay(500).ContinueWith((d) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var list = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity().Where(x =>
                     {
                         if (x.m_strCommodityCode.Substring(0, 3) == "600" || x.m_strCommodityCode.Substring(0, 3) == "601" || x.m_strCommodityCode.Substring(0, 3) == "300" || x.m_strCommodityCode.Substring(0, 3) == "000" || x.m_strCommodityCode.Substring(0, 3) == "002")
                         {
                             if (x.m_strCommodityType == CATSBizBase.COM_TYPE_STOCK)
                             {
                                 return x.m_strExchange == "SH" || x.m_strExchange == "SZ";
                             }
                         }
                         return false;
                     }).Skip(0).Take(1000).ToList();

                    int id = 0;
                    UniversalStrategyAPI.UniversalAPI.SequenceExecuteInstructions(list.Select(x => new UniversalStrategyAPI.UniversalInstruction
                    {
                        AcctType = "S0",
                        Account = "s000001",
                        SymbolFull = x.m_strCommodityCode,
                        TradeSide = "1",
                        TargetQty = "5000",
                        StrategyType = UniversalStrategyAPI.UniversalUtils._Algo_TypeKey,
                        SourceID = "id" + (++id).ToString().PadLeft(6, '0'),
                        SourceChannel = UniversalStrategyAPI.UniversalUtils._AutoScanSourceChannel,
                        SourceGroup = "",
                        Param = "AlgoType=TWAP3;beginTime=93000;endTime=143000;limitPrice=0;participateRate=0;tradingStyle=2;openCallPct=0;closeCallPct=0;iWouldPrice=0;iWouldMax=0;beginDate=20220519;endDate=20220519;maxCancelCnt=-1"
                    }).ToList());

                }));
            });
            #endregion
        }

        static ICommand _GCCommand;
        /// <summary>
        /// Lets the view run the same full collection that the memory timer uses.
        /// </summary>
        public static ICommand GCCommand
        {
            get
            {
                if(_GCCommand == null)
                {
                    _GCCommand = new RelayCommand((param) => 
                    {
                        ForceGC();
                    });
                }

                return _GCCommand;
            }
        }

        /// <summary>
        /// The second Collect reclaims objects whose finalizers ran during
        /// WaitForPendingFinalizers; the first pass could only queue them for finalization.
        /// </summary>
        private static void ForceGC()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        static ICommand _SwitchToSymbolCommand;
        /// <summary>
        /// Static, so bindings anywhere can use it. The parameter is taken as a symbol string and
        /// passed to Singleton.SwitchToSymbol, which ignores null or empty values.
        /// </summary>
        public static ICommand SwitchToSymbolCommand
        {
            get
            {
                if (_SwitchToSymbolCommand == null)
                {
                    _SwitchToSymbolCommand = new RelayCommand((param) =>
                    {
                        var symbol = param as string;
                        Singleton.SwitchToSymbol(symbol);
                    });
                }

                return _SwitchToSymbolCommand;
            }
        }

        static ICommand _OpenUrlCommand;
        /// <summary>
        /// Opens the commodity's information page in the default browser. An unknown symbol does
        /// nothing, and any exception is shown in an error box.
        /// </summary>
        public static ICommand OpenUrlCommand
        {
            get
            {
                if (_OpenUrlCommand == null)
                {
                    _OpenUrlCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            var symbol = param as string;
                            var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
                            if (commodity == null)
                            {
                                return;
                            }

                            // Only SH and SZ map to a market number, 1 and 0 respectively. Every
                            // other exchange yields null and ends with a notice.
                            int? market = commodity.m_strExchange switch
                            {
                                "SH" => 1,
                                "SZ" => 0,
                                _ => null
                            };

                            if (!market.HasValue)
                            {
                                // The notice is queued on the dispatcher so that it appears on the
                                // UI thread.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    WPFMessageBox.Show("目前只支持查看上交所和深交所股票的全景资讯", ShowColse: true);
                                }));
                                return;
                            }

                            // UseShellExecute lets the shell open the address in the default
                            // browser. The code goes in without its exchange part, via
                            // WHelper.RipExchange, and the name is escaped with
                            // Uri.EscapeDataString.
                            System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo()
                            {
                                FileName = $"https://stockinfo.example/pages/stockIndex/stockIndex.html?stockCode={WHelper.RipExchange(commodity.m_strCommodityCode)}&stockName={Uri.EscapeDataString(commodity.m_strCommodityName)}&market={market}",
                                UseShellExecute = true
                            };
                            System.Diagnostics.Process.Start(processStartInfo);
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex);
                        }
                    }, (param) => true);
                }

                return _OpenUrlCommand;
            }
        }

        static ICommand _SwitchToAlgoCommand;
        /// <summary>
        /// Passes a strategy instance ID, taken as a string, to Singleton.SwitchToAlgo.
        /// </summary>
        public static ICommand SwitchToAlgoCommand
        {
            get
            {
                if (_SwitchToAlgoCommand == null)
                {
                    _SwitchToAlgoCommand = new RelayCommand((param) =>
                    {
                        Singleton.SwitchToAlgo(param as string);
                    });
                }

                return _SwitchToAlgoCommand;
            }
        }

        

        /// <summary>
        /// Opens the Strategy tab, then the sub-page and instance for instanceID.
        /// CorrIDToSourceIDConverter turns the ID into an algo ID, the algo ID gives the strategy
        /// type and its localized name, NavigateSubPage opens that page, and the current category
        /// then switches to the instance. Exceptions in either branch are swallowed, so a bad ID
        /// leaves only the tab selected.
        /// </summary>
        public void SwitchToAlgo(string instanceID)
        {
            if(JustExcludeTabHeaders.Contains(_StrategyTabTitle))
            {
                return;
            }
            var tab = this.Tabs.FirstOrDefault(x => (string)x.Header == _StrategyTabTitle);
            if (tab == null)
            {
                return;
            }

            // DoGenerate runs before Content is read, so the tab's view model exists even if the
            // tab was never shown.
            tab.DoGenerate();
            var strategy = tab.Content as StrategyViewModel;

            CorrIDToSourceIDConverter converter = new CorrIDToSourceIDConverter();
            // Only the value argument is used; target type, parameter and culture are passed as
            // null.
            string algoID = converter.Convert(instanceID, null, null, null) as string;

            // If the tab is not current yet, it is selected and the rest runs 200 ms later on the
            // dispatcher, after the tab change has been handled. If it is already current, the
            // instance switch runs at once.
            if (CollectionViewSource.GetDefaultView(this.Tabs).CurrentItem != tab)
            {
                CollectionViewSource.GetDefaultView(this.Tabs).MoveCurrentTo(tab);

                // ContinueWith runs on a pool thread, so the UI work goes back through
                // Dispatcher.BeginInvoke.
                Task.Delay(200).ContinueWith(x =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            var text = StrategyInstanceViewModel.GetStrategyName(CATSAdapterHelper.GetStrategyTypeByAlgoID(algoID));
                            this.NavigateSubPage(ResourcesHelper.GetResource(text));

                            // Reads the strategy frame's current sub-tab after NavigateSubPage has
                            // been asked to select the strategy page.
                            var funcTab = CollectionViewSource.GetDefaultView(strategy.Tabs).CurrentItem as HeaderedContentViewModel;
                            if (funcTab != null)
                            {
                                var category = funcTab.Content as StrategyCategoryViewModel;
                                if (category != null)
                                {
                                    var item = StrategyViewModelFactoryEx.GetInstance().GetInstanceByID(instanceID);

                                    category.SwitchToInstance(item);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }));
                });
            }
            else
            {
                try
                {
                    // Casts without checks: a missing current sub-tab throws and is caught below.
                    var category = (CollectionViewSource.GetDefaultView(strategy.Tabs).CurrentItem as HeaderedContentViewModel).Content as StrategyCategoryViewModel;
                    if (category != null)
                    {
                        var item = StrategyViewModelFactory.GetInstance().GetInstanceByID(instanceID);
                        category.SwitchToInstance(item);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Opens the portfolio tab and its trade-order sub-tab and, when instanceID is non-empty,
        /// selects that group in the order view. Each lookup along the way returns quietly if its
        /// tab or view model is missing or of another type.
        /// </summary>
        public void SwitchToOrder(string instanceID)
        {
            if (JustExcludeTabHeaders.Contains(_PersonTabTitle))
            {
                return;
            }

            var tab = this.Tabs.FirstOrDefault(x => (string)x.Header == _PersonTabTitle);
            if (tab == null)
            {
                return;
            }

            // Generates the portfolio tab's content so that its sub-tabs can be searched.
            tab.DoGenerate();
            var person = tab.Content as PersonalViewModelEx;
            if (person == null)
            {
                return;
            }


            // Finds the sub-tab by the header that the personal view model exposes in
            // _TradeOrderTitle.
            var orderTab = (person.Tabs.FirstOrDefault(x => (string)((HeaderedContentViewModel)x).Header == person._TradeOrderTitle) as HeaderedContentViewModel);
            if (orderTab == null)
            {
                return;
            }

            // Generates the order sub-tab's content so that GroupItemSelectedCommand exists to
            // execute.
            orderTab.DoGenerate();
            var order = orderTab.Content as TradeOrderViewModelEx;
            if (order == null)
            {
                return;
            }

            // 需要通过命令设置菜单的状态
            TabClickCommand.Execute(null);

            // Same pattern as SwitchToAlgo: after a fresh tab switch the sub-tab selection waits
            // 200 ms on the dispatcher; otherwise it runs immediately.
            if (CollectionViewSource.GetDefaultView(this.Tabs).CurrentItem != tab)
            {
                CollectionViewSource.GetDefaultView(this.Tabs).MoveCurrentTo(tab);
                Task.Delay(200).ContinueWith(x =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        person.SelectedTab = orderTab;

                        if (!string.IsNullOrEmpty(instanceID))
                        {
                            order.GroupItemSelectedCommand.Execute(instanceID);
                        }
                    }));
                });
            }
            else
            {
                person.SelectedTab = orderTab;

                if (!string.IsNullOrEmpty(instanceID))
                {
                    order.GroupItemSelectedCommand.Execute(instanceID);
                }
            }
        }

        /// <summary>
        /// Shows url as an overlay page in TabFrame with the given title. A cached page that
        /// TabFrame still holds is added again instead of opening a new browser. A cached page that
        /// TabFrame no longer holds is dropped from the cache and replaced. Null or empty URLs are
        /// ignored.
        /// </summary>
        public void SwitchToUrl(string url, string title)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            BaseViewModel vm;
            if (this._URLToViewModel.ContainsKey(url))
            {
                vm = this._URLToViewModel[url];
                // 判断是否还存在
                if (this.TabFrame.Contains(vm))
                {
                    this.TabFrame.AddExtendModel(vm);
                    return;
                }
                else
                {
                    this._URLToViewModel.Remove(url);
                }
            }

            // WHelper.IsExistCefSharePath picks the browser: when it returns true a
            // ChromiumBrowserViewModel is used, otherwise a WebBrowserViewModel. Either way the
            // new page is cached under url.
            if (WHelper.IsExistCefSharePath())
            {
                var t = new ChromiumBrowserViewModel(url, title);
                this.TabFrame.AddExtendModel(t);
                this._URLToViewModel[url] = t;
            }
            else
            {
                var t = new WebBrowserViewModel(url, title);
                this.TabFrame.AddExtendModel(t);
                this._URLToViewModel[url] = t;
            }
        }

        /// <summary>
        /// Sends a symbol to a tab. A commodity of type COM_TYPE_IF, COM_TYPE_CF or COM_TYPE_TF on
        /// an exchange that WHelper.IsOverseaFutureExchange accepts opens in Trade; every other
        /// known commodity opens in HQ. Empty or unknown symbols do nothing.
        /// </summary>
        public void SwitchToSymbol(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return;
            }

            var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (commodity is null)
            {
                return;
            }

            if (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_IF
                || commodity.m_strCommodityType == CATSBizBase.COM_TYPE_CF
                || commodity.m_strCommodityType == CATSBizBase.COM_TYPE_TF)
            {
                //海外标的
                if (WHelper.IsOverseaFutureExchange(commodity.m_strExchange))
                {
                    this.SwitchToTrade(symbol);
                }
                else
                {
                    this.SwitchToHQ(symbol);
                }
            }
            else
            {
                this.SwitchToHQ(symbol);
            }
        }

        /// <summary>
        /// Selects the Trade tab and passes the symbol to TradeViewModelEx.TradeSymbol, waiting 200
        /// ms after a fresh tab switch.
        /// </summary>
        private void SwitchToTrade(string symbol)
        {
            if (JustExcludeTabHeaders.Contains(_TradeTabTitle))
            {
                return;
            }

            var tab = this.Tabs.FirstOrDefault(x => (string)x.Header == _TradeTabTitle);
            if (tab == null)
            {
                return;
            }

            tab.DoGenerate();
            var trade = tab.Content as TradeViewModelEx;
            if (trade == null)
            {
                return;
            }

            // 需要通过命令设置菜单的状态
            TabClickCommand.Execute(null);

            if (CollectionViewSource.GetDefaultView(this.Tabs).CurrentItem != tab)
            {
                CollectionViewSource.GetDefaultView(this.Tabs).MoveCurrentTo(tab);
                Task.Delay(200).ContinueWith(x =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        trade.TradeSymbol(symbol);
                    }));
                });
            }
            else
            {
                trade.TradeSymbol(symbol);
            }
        }

        /// <summary>
        /// Selects the HQ tab and shows the symbol through HQPageViewModel.ViewSymbolHQ, with the
        /// same 200 ms delay after a fresh tab switch.
        /// </summary>
        private void SwitchToHQ(string symbol)
        {
            if (JustExcludeTabHeaders.Contains(_HQTabTitle))
            {
                return;
            }

            var tab = this.Tabs.FirstOrDefault(x => (string)x.Header == _HQTabTitle);
            if (tab == null)
            {
                return;
            }

            tab.DoGenerate();
            var hq = tab.Content as HQPageViewModel;
            if (hq == null)
            {
                return;
            }

            // 需要通过命令设置菜单的状态
            TabClickCommand.Execute(null);

            if (CollectionViewSource.GetDefaultView(this.Tabs).CurrentItem != tab)
            {
                CollectionViewSource.GetDefaultView(this.Tabs).MoveCurrentTo(tab);
                Task.Delay(200).ContinueWith(x =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        hq.ViewSymbolHQ(symbol);
                    }));
                });
            }
            else
            {
                hq.ViewSymbolHQ(symbol);
            }
        }

        /// <summary>
        /// Moves to the securities-lending tab. Only when this is a real tab change does it show a
        /// tip that closes itself after 8000 ms.
        /// </summary>
        public void FromMarginTabToSecuritiesLending()
        {
            if (JustExcludeTabHeaders.Contains(_SecuritiesLending))
            {
                return;
            }

            var tab = this.Tabs.FirstOrDefault(x => (string)x.Header == _SecuritiesLending);
            if (tab == null)
            {
                return;
            }

            tab.DoGenerate();
            var sl = tab.Content as SecuritiesLendViewModelEx;
            if (sl == null)
            {
                return;
            }

            // 需要通过命令设置菜单的状态
            TabClickCommand.Execute(null);

            if (CollectionViewSource.GetDefaultView(this.Tabs).CurrentItem != tab)
            {
                CollectionViewSource.GetDefaultView(this.Tabs).MoveCurrentTo(tab);
                // The tip is queued on the dispatcher, so it appears after the tab change has been
                // processed.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    WPFMessageBox.ShowTimeout(null, ResourcesHelper.GetResource("Res_FromMarginTabToSecuritiesLendingTipInfo"), ResourcesHelper.GetResource("Res_Remind"), 8000, true, false);
                }));
            }
        }

        /// <summary>
        /// Selects the client strategy framework tab after generating its CSFrameViewModel; nothing
        /// else on the page is changed.
        /// </summary>
        public void SwitchToPythonStrategy()
        {
            if (JustExcludeTabHeaders.Contains(_TradeTabTitle))
            {
                return;
            }

            var tab = this.Tabs.FirstOrDefault(x => (string)x.Header == _ClientStrategyTabTitle);
            if (tab == null)
            {
                return;
            }

            tab.DoGenerate();
            var vm = tab.Content as CSFrameViewModel;
            if (vm == null)
            {
                return;
            }

            // 需要通过命令设置菜单的状态
            TabClickCommand.Execute(null);

            if (CollectionViewSource.GetDefaultView(this.Tabs).CurrentItem != tab)
            {
                CollectionViewSource.GetDefaultView(this.Tabs).MoveCurrentTo(tab);
            }
        }

        static ICommand _SwitchToOrderCommand;
        /// <summary>
        /// Copies the instance ID to the clipboard, then opens the order view for it through
        /// Singleton.SwitchToOrder.
        /// </summary>
        public static ICommand SwitchToOrderCommand
        {
            get
            {
                if (_SwitchToOrderCommand == null)
                {
                    _SwitchToOrderCommand = new RelayCommand((param) =>
                    {
                        var instanceID = param as string;
                        System.Windows.Forms.Clipboard.SetDataObject(instanceID);
                        Singleton.SwitchToOrder(instanceID);
                    });
                }

                return _SwitchToOrderCommand;
            }
        }

        #endregion

        /// <summary>
        /// Subscribes to server system notices. A type whose first character is '0' shows a
        /// maintenance notice, then closes and shuts down the app; type "11" reloads commodity
        /// data. If subscribing throws CATSBizException, the user is told to log in again and the
        /// process exits with code 0.
        /// </summary>
        private void SubSystemNotify()
        {
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().SubSystemNotifyEvent(
                    pubNotify: new T_CatsPubNotify<SystemNotifyEvent>(async x =>
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "Receive system notify:type[{0}], msg[{1}], extraParam[{2}]", x.sType, x.sMsg, x.sExtraParam);

                        // FirstOrDefault on an empty type string returns the null character, so an
                        // empty type matches neither branch.
                        if (x.sType.FirstOrDefault() == '0')//正常退出，提示申请最新代码
                        {
                            WHelper.AppendEventLog(LogLevel.Warn, LogShowType.ConsoleEvent, "Server", "System notification",
                                "Due to system maintenance, you need to log out of the system. Please log in again later. Click OK to exit the system. Details:" + Environment.NewLine + "{0}", x.sMsg);

                            // The await completes once the queued dialog, close and shutdown have
                            // run on the UI thread.
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DueToSystemMaintenanceYouNeedToLogOutOfTheSystemPleaseLogInAgain") +
                                    Environment.NewLine + x.sMsg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, ShowColse: true);

                                // DoCloseApp runs first; Shutdown then ends the WPF application.
                                App.DoCloseApp(true);
                                Application.Current.Shutdown();
                            }));
                        }
                        else if (x.sType == "11")
                        {
                            // A blank extra parameter means a full reload. Otherwise it is a
                            // comma-separated exchange list: "SH,SZ" becomes ["SH", "SZ"], and
                            // only those exchanges are updated.
                            if (string.IsNullOrWhiteSpace(x.sExtraParam))
                            {
                                ComUpdateMng.HandleCommodityReload();
                            }
                            else
                            {
                                //根据指特定交易所逐个处理
                                var exchanges = x.sExtraParam.Split(',').ToList();
                                ComUpdateMng.HandleCommodityUpdateByExchange(exchanges);
                            }
                            
                            // After either reload, the price difference cache is queried again
                            // with its argument set to true.
                            await WHelper.QueryPriceDiffAndUpdateCache(true);
                        }
                    }),
                    pAnsCB: new T_CatsBizNotify<int>(y =>
                    {
                        // The subscription answer is only logged; a non-zero code does not stop
                        // the app.
                        WHelper.AppendEventLog(LogLevel.Debug, "SubSystemNotify:{0}", y.nRetCode);
                    }), pAnsArg: 0
                );
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventMsgBox, "", "Failed to subscribe to system message",
                    "Failed to subscribe to system message. Please log in system again:{0}", ex.ErrorMsg);
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToSubscribeToSystemMessagePleaseLogInAgainDetailed")+ "\r\n{0}", ex.ErrorMsg), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, ShowColse: true);
                // Exits right after the blocking message box, without going through
                // App.DoCloseApp.
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Subscribes to risk control events. Each event is logged and passed to APIRiskControlMng
        /// on the dispatcher. A failed subscription is only logged, unlike SubSystemNotify, which
        /// exits.
        /// </summary>
        private void SubRiskControlEvent()
        {
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().SubRiskControlEvent(
                    pubNotify: new T_CatsPubNotify<RiskControlEvent>(x =>
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "risk control event: " + WHelper.DumpObjectSimple(x));

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            APIRiskControlMng.Singleton.NotifyRCEvent(x);
                        }));

                    })
                );
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "sub risk control event exception: " + ex.ToString());
            }
        }

        #region Command

        ICommand _ShowAboutCommand;
        /// <summary>
        /// Shows the About dialog modally over the main window, using the full-cover window style
        /// and a fixed size.
        /// </summary>
        public ICommand ShowAboutCommand
        {
            get
            {
                if (_ShowAboutCommand == null)
                {
                    _ShowAboutCommand = new RelayCommand((param) =>
                    {
                        #region 代码

                        var vm = new AboutViewModel();

                        var window = new DefaultWindow
                        {
                            WindowStartupLocation = WindowStartupLocation.CenterScreen,
                            ShowInTaskbar = false,
                            Owner = Application.Current.MainWindow,
                            Style = Application.Current.Resources["_FullCoverWindowStyle"] as System.Windows.Style,
                            Width = 320,
                            Height = 420,
                            Content = vm,
                            ResizeMode = ResizeMode.NoResize,

                        };
                        window.ShowDialog();

                        #endregion
                    });
                }

                return _ShowAboutCommand;
            }
        }

        ICommand _SettingCommand;
        /// <summary>
        /// Opens settings in a topmost modal window with no owner.
        /// </summary>
        public ICommand SettingCommand
        {
            get
            {
                if (_SettingCommand == null)
                {
                    _SettingCommand = new RelayCommand((param) =>
                    {
                        var vm = new SettingViewModel();

                        var window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_Setting"),
                            WindowStartupLocation = WindowStartupLocation.CenterScreen,
                            ShowInTaskbar = false,
                            Owner = null,
                            Topmost = true,
                            Width = 692,
                            Height = 660,
                            Content = vm,
                            ResizeMode = ResizeMode.NoResize,
                        };

                        // Every close that did not set BasicSetting.isOk calls BasicSetting.Cancel
                        // before the window closes.
                        vm.RequestClose += (o, e) =>
                        {
                            if (!vm.BasicSetting.isOk)
                            {
                                vm.BasicSetting.Cancel();
                            }

                            window.Close();
                        };

                        window.ShowDialog();
                    });
                }

                return _SettingCommand;
            }
        }

        #endregion

        #region SubClientNotify

        /// <summary>
        /// Subscribes to client push notices and appends each one to ClientAlertManager on the
        /// dispatcher. The subscription answer is only logged, and a CATSBizException while
        /// subscribing is ignored.
        /// </summary>
        private void SubClientNotify()
        {
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().SubClientNotify(sType: "", pubNotify: new T_CatsPubNotify<ClientNotify>((pubNofity) =>
                {
                    WHelper.AppendEventLog(LogLevel.Info, "SubClientNotify_pub:{0}", WHelper.DumpObjectSimple(pubNofity));

                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        ClientAlertManager.Singleton.AppendAlert(pubNofity);
                    });
                }), pAnsCB: new T_CatsBizNotify<int>((cb) =>
                {
                    WHelper.AppendEventLog(LogLevel.Info, "SubClientNotifyCB:{0},{1}", cb.nRetCode, cb.sErrorMsg);
                }), pAnsArg: 0);
            }
            catch (CATSBizException)
            {
                // 订阅客户推送出错 
            }
        }

        

        /// <summary>
        /// Queries notifications for the account's service station, passing DateTime.Now as both
        /// dates. The results are turned into CATSNotificationItem objects on the dispatcher and
        /// shown when there are any. A CATSBizException while querying is ignored.
        /// </summary>
        private void QueryCATSNotify()
        {
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager()
                        .QueryCATSNotification(DateTime.Now, DateTime.Now, "", CATSAccountInfoAdapter.GetCATSAccountInfo().ServiceStation,
                            pAnsCB: new T_CatsBizNotify<List<CATSNotification>>((pubNofity) =>
                            {
                                WHelper.AppendEventLog(LogLevel.Info, "QueryCATSNotification count : {0}", pubNofity.retVal.Count);

                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    var list = pubNofity.retVal.Select(x =>
                                    {
                                        var item = new CATSNotificationItem
                                        {
                                            Title = x.Title,
                                            Content = x.Content,
                                            Level = x.Level,
                                            Type = x.sType,
                                            Node = x.Node,
                                            StartDate = x.StartDate,
                                            EndDate = x.EndDate,
                                        };

                                        try
                                        {
                                            // Rewrites color tags as font tags:
                                            // <color=red>x</color> becomes <font
                                            // color=red>x</font>. A null Content throws here and
                                            // is ignored, leaving the item unchanged.
                                            item.Content = item.Content.Replace("<color", "<font color").Replace("</color>", "</font>");
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        return item;
                                    }).ToList();

                                    // The list replaces the manager's items even when empty, but
                                    // only a non-empty list selects its first entry and shows the
                                    // alert view.
                                    CATSNotificationManager.Singleton.AlertItems = list;

                                    if (list.Count > 0)
                                    {
                                        CATSNotificationManager.Singleton.SelectedItem = list[0];

                                        CATSNotificationManager.Singleton.ShowAlertItems();
                                    }


                                });

                            }));
            }
            catch (CATSBizException)
            {
                // 查询客户通知出错 
            }
        }

        #endregion

        #region Override

        /// <summary>
        /// Runs once when the main view first loads. It checks for updates, then after 500 ms on
        /// the dispatcher runs the login prompts in order: unlogged accounts, remind text, unusual
        /// device, forced password change and clock skew. It then starts the client notice
        /// subscription and notification query, hooks the OTC contract prompt and applies the
        /// commodity loading mode.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            Updater.CheckUpdate();

            // The delay and BeginInvoke move this work past the first load and back onto the UI
            // thread.
            Task.Delay(500).ContinueWith((d) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The unlogged-accounts prompt opens only when at least one account is not
                    // logged in.
                    if (CATSAccountInfoAdapter.GetUnloginedAccounts().Count != 0)
                        ShowUnloginedPromptWindow();
                    #region 检查是否需要弹出提醒
                    var info = CATSAccountInfoAdapter.GetCATSAccountInfo();
                    // The remind text is shown only when it is non-empty.
                    if (!string.IsNullOrEmpty(info.Remind))
                        WPFMessageBox.ShowTimeout(info.Remind, 0, true, true);

                    #region 检查账号异常登录提醒

                    //本次的登录信息
                    var tempLocaInfo = WHelper.GetLocalIPAndMac("_");
                    // Item2 is split on '_' below, the same separator that is passed to
                    // GetLocalIPAndMac. A null tuple gives an empty string.
                    var localPhyAddr = tempLocaInfo?.Item2 ?? string.Empty;

                    //上次的登录信息
                    var lastLoginPhyAddr = info.LastLoginPhyAddr;

                    // Empty strings become empty arrays, which the next test then skips.
                    var lastLoginMacs = !string.IsNullOrEmpty(lastLoginPhyAddr) ? lastLoginPhyAddr.Split('_') : new string[] { };
                    var localMacs = !string.IsNullOrEmpty(localPhyAddr) ? localPhyAddr.Split('_') : new string[] { };

                    // A device counts as unusual only when the two lists share no MAC. Last "A_B"
                    // against local "B_C" shares B and passes; "A_B" against "C_D" shares nothing
                    // and shows the prompt with the last login time.
                    if (lastLoginMacs is null || lastLoginMacs.Length <= 0 || localMacs is null || localMacs.Length <= 0)
                    {
                        //有一个为空都跳过
                    }
                    //需要保证Mac地址一样
                    else if (lastLoginMacs.Intersect(localMacs).Count() == 0)
                    {
                        //异常登录提醒
                        ShowUnusualLoginDevicePromptWindow(lastLoginMacs.ToList(), localMacs.ToList(), info.LastLoginTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    }

                    #endregion
                    // Forced password change loop. The dialog repeats while the stored password is
                    // unchanged and the user answers Yes to the warning. No runs CloseCommand and
                    // then leaves the loop. Any change to CatsPassword leaves the loop at once.
                    if (info.MustModifyPassword)
                    {
                        while (true)
                        {
                            // The password is read before the dialog so that the check afterwards
                            // can tell whether it changed.
                            string currPwd = GlobalHelper.GetInstance().CatsPassword;
                            AccountViewModel.ShowChangePwdDialog();
                            if (currPwd == GlobalHelper.GetInstance().CatsPassword)
                            {
                                if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ForTheSecurityOfYourCatsAccountPleaseMakeSureToChangeTheLogin"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                {
                                    continue;
                                }
                                else
                                {
                                    CloseCommand.Execute(null);
                                }
                            }
                            break;
                        }
                    }
                    #endregion

                    // Warns when the server and local times from the account info differ by more
                    // than five seconds.
                    ShowTimeDifferenceBetweenLocalAndServerIfNeed(serverTime: CATSAccountInfoAdapter.GetCATSAccountInfo().ServerTime, localTime: CATSAccountInfoAdapter.GetCATSAccountInfo().LocalTime);

                    // The client notice subscription and the notification query start after the
                    // prompts above, in the same dispatcher callback.
                    SubClientNotify();

                    QueryCATSNotify();

                    #region OTC

                    // If the EQD PB login has not succeeded yet, the OTC contract window waits for
                    // the GetEqdPbTradeSucceed event; otherwise it opens now.
                    if (!CATSAccountInfoAdapter.IsGetEqdPbTradeSucceed)
                    {
                        CATSAccountInfoAdapter.GetEqdPbTradeSucceed += GetEqdPbTradeSucceed;
                    }
                    else
                    {
                        ShowOTCContractWindow();
                    }

                    // A later manual EQD login also opens the OTC contract window, through the
                    // same handler.
                    EQDUserLoginViewModel.ManualLoginEqdPbTradeSucceed += GetEqdPbTradeSucceed;

                    #endregion

                    // Applies the current commodity loading mode. SettingChangedHandler calls the
                    // same method when settings change.
                    ComUpdateMng.HandleCommodityLoadingModeChange();
                }));
            });
        }

        private void GetEqdPbTradeSucceed(object sender, EventArgs e)
        {
            ShowOTCContractWindow();
        }

        /// <summary>
        /// The prompts below share one pattern. The view model is built first; if its
        /// IsPromptChecked is already true, no window opens. Otherwise a modeless window over the
        /// main window opens and closes on RequestClose.
        /// </summary>
        void ShowUnloginedPromptWindow()
        {
            // The prompt is given the number of accounts that are not logged in.
            var vm = new AccountUnloginedPromptViewModel(CATSAccountInfoAdapter.GetUnloginedAccounts().Count);
            if (!vm.IsPromptChecked)
            {
                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_Remind"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 420,
                    Height = 200,
                    Content = vm
                };

                vm.RequestClose += (o, e) =>
                {
                    window.Close();
                };

                window.Show();
            }
        }

        /// <summary>
        /// Same modeless prompt pattern, with its own view model and a shorter window.
        /// </summary>
        void ShowCYMERELLoginPromptWindow()
        {
            var vm = new CYMERELLoginPromptViewModel();
            if (!vm.IsPromptChecked)
            {
                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_Remind"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 420,
                    Height = 160,
                    Content = vm
                };

                vm.RequestClose += (o, e) =>
                {
                    window.Close();
                };

                window.Show();
            }
        }

        /// <summary>
        /// Same modeless prompt pattern, given the previous and current MAC lists and the formatted
        /// last login time.
        /// </summary>
        void ShowUnusualLoginDevicePromptWindow(List<string> lastLoginMacs, List<string> localMacs, string lastLoginTimes)
        {
            var vm = new UnusualLoginDevicePromptViewModel(lastLoginMacs, localMacs, lastLoginTimes);
            if (!vm.IsPromptChecked)
            {
                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_Remind"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 420,
                    Height = 320,
                    Content = vm
                };

                vm.RequestClose += (o, e) =>
                {
                    window.Close();
                };

                window.Show();
            }
        }

        /// <summary>
        /// If either time is DateTime.MinValue, nothing is shown. Example: server 10:00:07 and
        /// local 10:00:00 differ by 7 seconds, more than the 5-second limit, so a notice with 7.00
        /// seconds stays up to 30000 ms.
        /// </summary>
        void ShowTimeDifferenceBetweenLocalAndServerIfNeed(DateTime serverTime, DateTime localTime)
        {
            WHelper.AppendEventLog(LogLevel.Info, "server time " + serverTime.ToString("HH:mm:ss") + ",local time " + localTime.ToString("HH:mm:ss"));

            if (serverTime == DateTime.MinValue || localTime == DateTime.MinValue)
                return;

            // Absolute value, so a local clock that is ahead triggers the warning just like one
            // that is behind.
            double seconds = Math.Abs((serverTime - localTime).TotalSeconds);

            if (seconds > 5)
            {
                WPFMessageBox.ShowTimeout("CATS" + ResourcesHelper.GetResource("Res_TimeDeviationBetweenTransactionServerAndLocalComputerExceeds") + seconds.ToString("f2") + ResourcesHelper.GetResource("Res_SecondItIsRecommendedToCheckTheLocalComputerTime"), 30000, false, false);
            }
        }
        #endregion

        #region


        /// <summary>
        /// Tab headers are resource keys. NavigateSubPage and the Get*Pages lists compare the
        /// localized text returned by ResourcesHelper.GetResource for these keys.
        /// </summary>
        static string _PersonTabTitle
        {
            get
            {
                return "Res_MyPortfolio";
            }
        }
        static string _StrategyTabTitle
        {
            get
            {
                return "Res_Strategy";
            }
        }
        static string _HQTabTitle
        {
            get
            {
                return "Res_Quotation";
            }
        }
        static string _TradeTabTitle
        {
            get
            {
                return "Res_Trade";
            }
        }

        static string _SecuritiesLending
        {
            get
            {
                return "Res_StockBorrowing";
            }
        }

        static string _BackTestTabTitle
        {
            get
            {
                return "Res_Backtest";
            }
        }

        static string _TickBackTestTabTitle
        {
            get
            {
                return "Res_BacktestV2";
            }
        }

        static string _ClientStrategyTabTitle
        {
            get
            {
                return "Res_StrategicFramework";
            }
        }

        static string _JavaClientStrategyTabTitle
        {
            get
            {
                return "Res_JAVAFramework";
            }
        }

        static string _OTCTabTitle
        {
            get
            {
                return "Res_OverTheCounter";
            }
        }
        /// <summary>
        /// Filter for the default view of Tabs. Only TabHeaderedContentViewModel items go on to the
        /// title check; anything else is hidden.
        /// </summary>
        private bool TabFilter(object tab)
        {
            var vm = tab as TabHeaderedContentViewModel;
            if (vm == null)
            {
                return false;
            }

            return this.TabTitleFilter(vm.Header as string);
        }

        /// <summary>
        /// Decides whether a tab title is shown. Null, empty or excluded titles are hidden. The
        /// listed titles need their function privilege to be both visible and enabled, or for some
        /// of them a matching account. Titles not listed, such as the portfolio, strategy and quote
        /// tabs, are always shown. Example: Trade shows with a stock account even when
        /// FUNC_TRADEPANEL is hidden.
        /// </summary>
        private bool TabTitleFilter(string title)
        {
            if (string.IsNullOrEmpty(title) || JustExcludeTabHeaders.Contains(title))
            {
                return false;
            }

            // Back test shows if either the local back test function or the back test live
            // function is both visible and enabled.
            if (title == _BackTestTabTitle)
            {
                return
                    (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_LOCAL_BACKTEST) && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_LOCAL_BACKTEST))
                    || (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_LOCAL_BACKTESTLIVE) && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_LOCAL_BACKTESTLIVE));
            }
            else if (title == _TradeTabTitle)
            {
                // Trade shows when any trade-panel account exists or when the trade-panel
                // privilege is visible and enabled.
                return this.ExistTradePanelAcct()
                    || (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_TRADEPANEL) && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEPANEL));
            }
            else if (title == _SecuritiesLending)
            {
                // Any credit account, or the RQ function being visible and enabled, shows
                // securities lending.
                return (CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x => CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(x.AcctType)) != null)
                    || (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_RQ) && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_RQ));
            }
            else if (title == _ClientStrategyTabTitle)
            {
                return FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_CLIENTSTRATEGY) && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_CLIENTSTRATEGY);
            }
            else if (title == _JavaClientStrategyTabTitle)
            {
                // The Java framework uses the same privilege as the client strategy framework.
                return FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_CLIENTSTRATEGY) && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_CLIENTSTRATEGY);
            }
            else if (title == _TCATabTitle)
            {
                return FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_TCA) && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TCA);
            }
            else if (title == _TickBackTestTabTitle)
            {
                return FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_TICK_BACKTEST) && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TICK_BACKTEST);
            }
            else if (title == _OTCTabTitle)
            {
                // OTC depends only on accounts: any EQD or SWAP account shows it.
                return (CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x=>CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(x.AcctType) || CATSBizManager_CSharp.CATSBizBase.IsSWAPAcct(x.AcctType)) != null);
            }
            return true;
        }

        /// <summary>
        /// True when the copied account list holds at least one stock, credit, future, option, EQD
        /// or YLGESS account. A null list gives false.
        /// </summary>
        public bool ExistTradePanelAcct()
        {
            var accts = CATSAccountInfoAdapter.GetAccountListCopy();
            if (accts is null)
            {
                return false;
            }

            return accts.Any(x => CATSBizManager_CSharp.CATSBizBase.IsStockAcct(x.AcctType)
                || CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(x.AcctType)
                || CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(x.AcctType)
                || CATSBizManager_CSharp.CATSBizBase.IsOptionAcct(x.AcctType)
                || CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(x.AcctType)
                || CATSBizManager_CSharp.CATSBizBase.IsYLGESSAcct(x.AcctType));
        }

        /// <summary>
        /// Reacts to IsSelected changes on each top-level tab. Deselecting a generated trade,
        /// personal, strategy, HQ, securities-lending or OTC page calls its SetLayoutVisible. Only
        /// the securities-lending page also reacts to being selected, through
        /// SetRecoverLayoutVisible. Tabs without content are skipped.
        /// </summary>
        private void Tab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                TabHeaderedContentViewModel vm = sender as TabHeaderedContentViewModel;
                if (vm == null || vm.Content == null)
                {
                    return;
                }

                if (vm.Content is TradeViewModelEx)
                {
                    var view = vm.Content as TradeViewModelEx;
                    if (view != null && vm.IsSelected == false)
                    {
                        view.SetLayoutVisible();
                    }
                }
                else if (vm.Content is PersonalViewModelEx)
                {
                    var view = vm.Content as PersonalViewModelEx;
                    if (view != null && vm.IsSelected == false)
                    {
                        view.SetLayoutVisible();
                    }
                }
                else if (vm.Content is StrategyViewModel)
                {
                    var view = vm.Content as StrategyViewModel;
                    if (view != null && vm.IsSelected == false)
                    {
                        view.SetLayoutVisible();
                    }
                }
                else if (vm.Content is HQPageViewModel)
                {
                    var view = vm.Content as HQPageViewModel;
                    if (view != null && vm.IsSelected == false)
                    {
                        view.SetLayoutVisible();
                    }
                }
                else if (vm.Content is SecuritiesLendViewModelEx)
                {
                    var view = vm.Content as SecuritiesLendViewModelEx;
                    if (view != null)
                    {
                        if (vm.IsSelected == false)
                        {
                            view.SetLayoutVisible();
                        }
                        else
                        {
                            view.SetRecoverLayoutVisible();
                        }
                    }
                }
                else if (vm.Content is OTCFrameViewModel)
                {
                    var view = vm.Content as OTCFrameViewModel;
                    if (view != null && vm.IsSelected == false)
                    {
                        view.SetLayoutVisible();
                    }
                }
            }
        }

        /// <summary>
        /// Update launcher created in the constructor and checked from OnFirstLoad.
        /// </summary>
        public UpdaterLauncher Updater { get; private set; }

        string _CurrentContentTitle = string.Empty;
        public string CurrentContentTitle
        {
            get
            {
                return _CurrentContentTitle;
            }
            set
            {
                if (_CurrentContentTitle != value)
                {
                    _CurrentContentTitle = value;
                    OnPropertyChanged("CurrentContentTitle");
                }
            }
        }

        BaseViewModel _SelectedTab = null;
        /// <summary>
        /// Bound selected top-level tab. A change updates CurrentContentTitle and raises the global
        /// tab-changed event. Unless Back or Forward is replaying history, it also appends a
        /// history entry for the tab's frame and its current sub-tab and moves
        /// CurrentNavigatePosition to that entry.
        /// </summary>
        public BaseViewModel SelectedTab
        {
            get
            {
                return this._SelectedTab;
            }
            set
            {
                if (this._SelectedTab != value)
                {
                    this._SelectedTab = value;
                    this.OnPropertyChanged("SelectedTab");

                    if (this._SelectedTab != null)
                    {
                        var vm = this._SelectedTab as HeaderedContentViewModel;
                        if (vm != null)
                        {
                            this.CurrentContentTitle = vm.Header as string;
                            // Other parts of the app learn about tab changes through this
                            // GlobalHelper event, which carries the header key.
                            GlobalHelper.GetInstance().RaiseMainWindowTabChangedEvent(this.CurrentContentTitle);
                        }


                        if (IsNavigating == false)
                        {
                            // The lock guards GlobalNavigate.HistoryTabs, which Back and Forward
                            // also change under it.
                            lock (GlobalNavigate.SyncHistory)
                            {
                                // GetTabByHeaderText returns the content, so only frame pages of
                                // type FrameViewModelEx are recorded.
                                var parentTab = GetTabByHeaderText(CurrentContentTitle) as FrameViewModelEx;
                                if (parentTab != null)
                                {
                                    if (GlobalNavigate.HistoryTabs.Count > 0)
                                    {
                                        NavigateTab lastTab = GlobalNavigate.HistoryTabs.LastOrDefault();
                                        // An entry equal to the last one is skipped, so selecting
                                        // the same frame and sub-tab twice adds nothing.
                                        if (lastTab != null && parentTab != null && lastTab.ParentTab == parentTab && lastTab.SubTab == parentTab.SelectedTab)
                                        {
                                            //前进或后退访问到此处循环，排除
                                            return;
                                        }
                                    }

                                    // Entries are always appended at the end and the position
                                    // moves to the last index; entries ahead of the old position
                                    // stay in the list.
                                    GlobalNavigate.HistoryTabs.Add(new NavigateTab() { ParentTab = parentTab, SubTab = parentTab.SelectedTab });
                                    MainWindowViewModel.Singleton.CurrentNavigatePosition = GlobalNavigate.HistoryTabs.Count - 1;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Set in the constructor from the account info.
        /// </summary>
        public bool IsDebugVersion { get; set; }

        #endregion

        
        /// <summary>
        /// Handles commodity reloads for system notices and the loading-mode changes from
        /// OnFirstLoad and settings.
        /// </summary>
        private CommodityUpdateMng ComUpdateMng { get; set; } = new CommodityUpdateMng();

        #region 风控通知消息
        /// <summary>
        /// Share of submitted plus canceled orders in the total count that triggers an
        /// order-statistics alert. The constructor keeps it at 60 or above.
        /// </summary>
        double _WarnOrderCountPercent = 60.0;
        public double WarnOrderCountPercent
        {
            get
            {
                return this._WarnOrderCountPercent;
            }
            set
            {
                this.UpdateProperty(ref this._WarnOrderCountPercent, value, "WarnOrderCountPercent");
            }
        }
        #endregion

        /// <summary>
        /// Asked before each order-statistics alert; the constructor builds it with 9.9 and 1.
        /// </summary>
        readonly WCATSWPF.Common.RccExecStaticsWarnInfoFilter _rccWarnInfoFilter;

        /// <summary>
        /// Ten-second memory check timer, started at the end of the constructor.
        /// </summary>
        DispatcherTimer _Timer = new DispatcherTimer();
        /// <summary>
        /// Heap size in bytes that triggers a forced collection. After each forced collection it is
        /// raised in steps of _MemoryStep.
        /// </summary>
        long _MemoryThreshold = 800000000;
        long _MemoryStep = 500000000;

        /// <summary>
        /// Builds everything once, in this order: warning percentage and order-statistics
        /// subscriptions, the tab list and its filter, the overlay frame, index quotes, connection
        /// handlers, server push subscriptions, the memory timer, navigation pages and account
        /// event hooks.
        /// </summary>
        private MainWindowViewModel()
        {
            #region Code
            this.Updater = new UpdaterLauncher();

            _rccWarnInfoFilter = new WCATSWPF.Common.RccExecStaticsWarnInfoFilter(9.9, 1);

            #region 风控通知
            ConcurrentDictionary<string, string> sysParams = GlobalHelper.GetInstance().GlobalSystemParam;
            // Any value below 60 after conversion is raised to 60 on the next lines, so 45 becomes
            // 60 while 80 is kept.
            this.WarnOrderCountPercent = sysParams.ContainsKey(SettingConst.Trade_WarnCount_Percent) ? sysParams[SettingConst.Trade_WarnCount_Percent].ToDouble(-1) : 60;
            if (this.WarnOrderCountPercent < 60)
            {
                this.WarnOrderCountPercent = 60;
            }

            var accts = CATSAccountInfoAdapter.GetAccountList();
            if (accts != null)
            {
                // Only valid, logged-in accounts are subscribed now. Later accounts are added
                // through the AccountVerified, AccountAdded and AccountAuthorized handlers below.
                accts.ToList().ForEach(x =>
                {
                    if (x.IsAccountValide && x.IsLogined)
                    {
                        this.SubRccSubscribeSubAcctOrderStat(x.AcctType, x.Account);
                    }
                });
            }

            #endregion

            #region Tab
            // The order here is the display order. Each tab's content is built only when
            // DoGenerate runs its ContentGenerator.
            var tempTabs = new ObservableCollection<HeaderedContentViewModel>
            {
                new TabHeaderedContentViewModel
                    {
                        Header = _PersonTabTitle,
                        IconSource = "/WCATSWPF;component/Image/personicon.png",
                        AccentIconSource = "/WCATSWPF;component/Image/personiconaccent.png",
                        MouseOverIconSource = "/WCATSWPF;component/Image/personiconmouseover.png",
                        Generator = new ContentGenerator(() => new PersonalViewModelEx()),
                    },
                new TabHeaderedContentViewModel
                    {
                        Header = _StrategyTabTitle,
                        IconSource = "/WCATSWPF;component/Image/strategyicon.png",
                        AccentIconSource = "/WCATSWPF;component/Image/strategyiconaccent.png",
                        MouseOverIconSource = "/WCATSWPF;component/Image/strategyiconmouseover.png",
                        Generator = new ContentGenerator(() =>
                        {
                            // When the strategy page is generated, it is also stored in
                            // GlobalTabReference.StrategyPage.
                            var vm = new StrategyViewModel();
                            GlobalTabReference.StrategyPage = vm;
                            return vm;
                        }),
                    },
                new TabHeaderedContentViewModel
                    {
                        Header = _HQTabTitle,
                        IconSource = "/WCATSWPF;component/Image/hqicon.png",
                        AccentIconSource = "/WCATSWPF;component/Image/hqiconaccent.png",
                        MouseOverIconSource = "/WCATSWPF;component/Image/hqiconmouseover.png",
                        Generator = new ContentGenerator(() => new HQPageViewModel()),
                    },
                new TabHeaderedContentViewModel
                    {
                        Header = _TradeTabTitle,
                        IconSource = "/WCATSWPF;component/Image/transaction.png",
                        AccentIconSource = "/WCATSWPF;component/Image/transactionaccent.png",
                        MouseOverIconSource = "/WCATSWPF;component/Image/transactionmouseover.png",
                        Generator = new ContentGenerator(() => new TradeViewModelEx()),
                    },
                new TabHeaderedContentViewModel
                    {
                        Header = _OTCTabTitle,
                        IconSource = "/WCATSWPF;component/Image/otc.png",
                        AccentIconSource = "/WCATSWPF;component/Image/otcaccent.png",
                        MouseOverIconSource = "/WCATSWPF;component/Image/otcmouseover.png",
                        Generator = new ContentGenerator(() => new OTCFrameViewModel()),
                    },
                new TabHeaderedContentViewModel
                    {
                        Header = _SecuritiesLending,
                        IconSource = "/WCATSWPF;component/Image/securitieslending.png",
                        AccentIconSource = "/WCATSWPF;component/Image/SecuritiesLendingaccent.png",
                        MouseOverIconSource = "/WCATSWPF;component/Image/securitieslendingmouseover.png",
                        Generator = new ContentGenerator(() => new SecuritiesLendViewModelEx()),
                    },
                new TabHeaderedContentViewModel
                    {
                        Header = _BackTestTabTitle,
                        IconSource = "/WCATSWPF;component/Image/backtesticon.png",
                        AccentIconSource = "/WCATSWPF;component/Image/backtesticonaccent.png",
                        MouseOverIconSource = "/WCATSWPF;component/Image/backtesticonmouseover.png",
                        Generator = new ContentGenerator(() => new PythonBackTestFrameViewModel()),
                    },
                new TabHeaderedContentViewModel
                    {
                        Header = _ClientStrategyTabTitle,
                        IconSource = "/WCATSWPF;component/Image/edit.png",
                        AccentIconSource = "/WCATSWPF;component/Image/editaccent.png",
                        MouseOverIconSource = "/WCATSWPF;component/Image/editmouseover.png",
                        Generator = new ContentGenerator(() => new CSFrameViewModel()),
                    },
                new TabHeaderedContentViewModel
                    {
                        Header = _JavaClientStrategyTabTitle,
                        IconSource = "/WCATSWPF;component/Image/java.png",
                        AccentIconSource = "/WCATSWPF;component/Image/javaaccent.png",
                        MouseOverIconSource = "/WCATSWPF;component/Image/javamouseover.png",
                        Generator = new ContentGenerator(() => new CSJavaFrameViewModel()),
                    },
                new TabHeaderedContentViewModel
                    {
                        Header = _TCATabTitle,
                        IconSource = "/WCATSWPF;component/Image/tca.png",
                        AccentIconSource = "/WCATSWPF;component/Image/tcaaccent.png",
                        MouseOverIconSource = "/WCATSWPF;component/Image/tcamouseover.png",
                        Generator = new ContentGenerator(() => new TCAFrameViewModel()),
                    },
            };

            Tabs = tempTabs;

            foreach (TabHeaderedContentViewModel t in Tabs)
            {
                // Each tab reports IsSelected changes to Tab_PropertyChanged for layout updates.
                t.PropertyChanged += this.Tab_PropertyChanged;
            }

            this.TabFrame = new FrameViewModel();
            // Keeps IsShowingExtend true exactly while an overlay page is current.
            this.TabFrame.ExtendView.CurrentChanged += (o, e) =>
            {
                if (TabFrame.ExtendView.CurrentItem != null)
                {
                    this.IsShowingExtend = true;
                }
                else
                {
                    this.IsShowingExtend = false;
                }
            };

            var defaultView = CollectionViewSource.GetDefaultView(Tabs);
            // The filter is applied to the default view. Tabs itself keeps all ten entries, which
            // is what the header lookups search.
            defaultView.Filter = new Predicate<object>(this.TabFilter);
            // Selects position 0 of the filtered view, that is, the first tab that passes
            // TabFilter.
            defaultView.MoveCurrentToPosition(0);
            #endregion

            #region 通用指数
            var list = new ObservableCollection<CommonMDViewModel>();
            foreach (var s in _Indexes)
            {
                // One quote subscription per index code, kept in the order of _Indexes.
                var item = CATSCommonMDAdapter.SubCommonMD(s);
                list.Add(item);
            }

            this.IndexMDs = list;
            #endregion

            // Connection events may arrive off the UI thread, so each handler queues its work on
            // the dispatcher, where the status properties and the DispatcherTimer are used.
            GlobalHelper.GetInstance().HQReconnected += new EventHandler((sender, e) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.OnHQReconnected();
                }));
            });

            GlobalHelper.GetInstance().HQDisconnected += new EventHandler((sender, e) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.OnHQDisconnected();
                }));
            });

            GlobalHelper.GetInstance().TradeReconnected += new EventHandler((sender, e) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.OnTradeReconnected();
                }));
            });

            GlobalHelper.GetInstance().TradeDisconnected += new EventHandler((sender, e) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.OnTradeDisconnected();
                }));
            });

            // Initial server texts from the current globals. ConnectCatsserver rewrites them on
            // each host change.
            this.HQServerText = string.Format(ResourcesHelper.GetResource("Res_Quotation") + " {0}:{1}",
                    GlobalHelper.GetInstance().HQServerAddr,
                    GlobalHelper.GetInstance().HQServerPort);
            this.TradeServerText = string.Format(ResourcesHelper.GetResource("Res_Trade") + " {0}:{1}",
            GlobalHelper.GetInstance().TradeServerAddr,
            GlobalHelper.GetInstance().TradeServerPort);

            //订阅系统消息（强退）
            this.SubSystemNotify();

            //订阅风险阻断提示事件
            this.SubRiskControlEvent();

            //获取是否为测试版
            this.IsDebugVersion = CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();

            // Every ten seconds the managed heap is compared with the threshold. Above it, a full
            // collection is forced and the threshold is raised. Example: 900,000,000 bytes against
            // 800,000,000 forces a collection; if 600,000,000 remain, 800,000,000 is below
            // 1,100,000,000, so the threshold becomes 1,300,000,000.
            _Timer.Interval = TimeSpan.FromMilliseconds(10000);
            _Timer.Tick += (s, o) =>
            {
                // GetTotalMemory(false) reads the current size without forcing a collection first.
                var memSize = GC.GetTotalMemory(false);
                if (memSize >= _MemoryThreshold)
                {
                    WHelper.AppendEventLog(LogLevel.Warn, $"GC collection at {memSize} heap bytes,memoryThreshold is {_MemoryThreshold}");
                    ForceGC();
                    var newMemSize = GC.GetTotalMemory(false);

                    // The loop stops once the threshold is at least the remaining heap plus one
                    // step, so the threshold only ever grows.
                    while (_MemoryThreshold < newMemSize + _MemoryStep)
                    {
                        _MemoryThreshold += _MemoryStep;
                    }

                    WHelper.AppendEventLog(LogLevel.Warn, $"{memSize - newMemSize} bytes collected,memoryThreshold is {_MemoryThreshold}");
                }
            };
            _Timer.Start();
            #endregion

            // Builds the navigation list, then hands it to NavigatePageIndexer.
            InitNavigatePages();
            NavigatePageIndexer.GetInstance().CreateIndex(NavigatePages);
            // The dummy call runs only when dummy response-time logging is enabled.
            if (ResponseTimeStatisLogHelper.GetInstance().IsDummyStatisLogEnable)
            {
                DummyTest();
            }

            // Registered with GlobalEventCenter; each setting change reapplies the commodity
            // loading mode.
            _SettingChangedHandler = new EventHandler(this.SettingChangedHandler);
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);

            //策略模型预加载

            if (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.STRATEGY_PortfolioService))
            {
                // Each preload runs on the thread pool, and only when its strategy privilege is
                // visible.
                Task.Run(() =>
                {
                    WHelper.GetOpStation();
                });
            }

            if (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.STRATEGY_ARBITRAGEPORTFOLIO))
            {
                Task.Run(() =>
                {
                    ArbUtils.QueryETFSymbol();
                });
            }

            // Each account event carries one account, which gets the same order-statistics
            // subscription as the accounts found at start-up.
            GlobalHelper.GetInstance().AccountVerified += new EventHandler((sender, e) =>
            {
                List<CATSSubAcct> accts = new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account };
                if (accts != null)
                {
                    accts.ForEach(x =>
                    {
                        this.SubRccSubscribeSubAcctOrderStat(x.acctType, x.acct);
                    });
                }
            });

            GlobalHelper.GetInstance().AccountAdded += new EventHandler((sender, e) =>
            {
                List<CATSSubAcct> accts = new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account };
                if (accts != null)
                {
                    accts.ForEach(x =>
                    {
                        this.SubRccSubscribeSubAcctOrderStat(x.acctType, x.acct);
                    });
                }
            });

            GlobalHelper.GetInstance().AccountAuthorized += new EventHandler((sender, e) =>
            {
                List<CATSSubAcct> accts = new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account };
                if (accts != null)
                {
                    accts.ForEach(x =>
                    {
                        this.SubRccSubscribeSubAcctOrderStat(x.acctType, x.acct);
                    });
                }
            });
        }

        /// <summary>
        /// Subscribes acct to order-statistics pushes once for each matching entry in
        /// WHelper.RccRiskCheck13Params that has no "exclude" key. Each push is checked per market,
        /// and an alert is raised when submitted plus canceled orders reach WarnOrderCountPercent
        /// of the total. Example: at 60 percent, a total of 100 with 35 submitted and 30 canceled
        /// gives 65 &gt;= 60, so an alert is appended.
        /// </summary>
        private void SubRccSubscribeSubAcctOrderStat(string acctType, string acct)
        {
            #region 代码
            WHelper.RccRiskCheck13Params.ForEach(riskItem =>
            {
                if (!this.IsMatch(acctType, acct, riskItem))
                {
                    return;
                }

                // An entry with an "exclude" key stops the subscription for that entry even when
                // the account matches.
                if (riskItem.rccParamsDic.ContainsKey("exclude"))
                {
                    return;
                }

                CATSBizManager.GetInstance().GetCatsAcctManager().SubRccSubscribeSubAcctOrderStat(acctType, acct,
                    pubNotify: new T_CatsPubNotify<List<RccSubAcctOrderStat>>(rccSubAcctOrderStats =>
                    {
                        if (rccSubAcctOrderStats != null)
                        {
                            rccSubAcctOrderStats.ForEach(orderStatsItem =>
                            {
                                // Accounts that _rccWarnInfoFilter rejects produce no alerts.
                                if (!_rccWarnInfoFilter.ShouldAdd(orderStatsItem.acctType, orderStatsItem.acct))
                                {
                                    return;
                                }

                                // A total of zero or less never alerts, which also keeps the
                                // percentage comparison meaningful.
                                if (orderStatsItem.szCanceledOrderCnt + orderStatsItem.szSubmitedOrderCnt + orderStatsItem.szTotalSubmitAndCancelCnt != 0
                                    && orderStatsItem.szTotalSubmitAndCancelCnt > 0
                                    && orderStatsItem.szCanceledOrderCnt + orderStatsItem.szSubmitedOrderCnt >= orderStatsItem.szTotalSubmitAndCancelCnt * WarnOrderCountPercent / 100)
                                {
                                    // The key combines the account and all three counts. A key
                                    // identical to the last SZ alert means the same numbers, so no
                                    // duplicate alert is appended. Only the latest key per market
                                    // is kept, and it is shared by all accounts.
                                    var szKey = $"SZ_{orderStatsItem.acctType}{orderStatsItem.acct}{orderStatsItem.szCanceledOrderCnt}{orderStatsItem.szSubmitedOrderCnt}{orderStatsItem.szTotalSubmitAndCancelCnt}";
                                    if (!string.Equals(SZLastRccSubKey, szKey))
                                    {
                                        SZLastRccSubKey = szKey;
                                        ClientAlertManager.Singleton.AppendLocalAlert($"{orderStatsItem.acctType}_{orderStatsItem.acct}" +
                                            $"{ResourcesHelper.GetResource("Res_szMarketOrder")}{orderStatsItem.szSubmitedOrderCnt}，{ResourcesHelper.GetResource("Res_szMarketCancelOrder")}{orderStatsItem.szCanceledOrderCnt}，{ResourcesHelper.GetResource("Res_szMarketTotalOrder")}{orderStatsItem.szTotalSubmitAndCancelCnt}", "");
                                    }

                                }

                                // SH counters, checked by the same rule as SZ above, with their
                                // own last key.
                                if (orderStatsItem.shCanceledOrderCnt + orderStatsItem.shSubmitedOrderCnt + orderStatsItem.shTotalSubmitAndCancelCnt != 0
                                    && orderStatsItem.shTotalSubmitAndCancelCnt > 0
                                    && orderStatsItem.shCanceledOrderCnt + orderStatsItem.shSubmitedOrderCnt >= orderStatsItem.shTotalSubmitAndCancelCnt * WarnOrderCountPercent / 100)
                                {
                                    var shKey = $"SH_{orderStatsItem.acctType}{orderStatsItem.acct}{orderStatsItem.shCanceledOrderCnt}{orderStatsItem.shSubmitedOrderCnt}{orderStatsItem.shTotalSubmitAndCancelCnt}";
                                    if (!string.Equals(SHLastRccSubKey, shKey))
                                    {
                                        SHLastRccSubKey = shKey;
                                        ClientAlertManager.Singleton.AppendLocalAlert($"{orderStatsItem.acctType}_{orderStatsItem.acct}" +
                                            $"{ResourcesHelper.GetResource("Res_shMarketOrder")}{orderStatsItem.shSubmitedOrderCnt}，{ResourcesHelper.GetResource("Res_shMarketCancelOrder")}{orderStatsItem.shCanceledOrderCnt}，{ResourcesHelper.GetResource("Res_shMarketTotalOrder")}{orderStatsItem.shTotalSubmitAndCancelCnt}", "");
                                    }

                                }
                            });
                        }
                    }),
                    pAnsCB: new T_CatsBizNotify<int>(cb =>
                    {
                        // The subscription answer is only logged, with the account and return
                        // code.
                        WHelper.AppendEventLog(LogLevel.Debug, "Biz SubRccSubscribeSubAcctOrderStat:{0}_{1}_{2}_{3}", acctType, acct, cb.nRetCode, cb.sErrorMsg);
                    }), pAnsArg: 0
                );
            });
            #endregion
        }

        /// <summary>
        /// Matches a risk parameter entry against an account; "*" in either field matches anything.
        /// Example: an entry with acctType "*" and acct "A1" matches A1 under any account type.
        /// </summary>
        private bool IsMatch(string acctType, string acct, RccRiskCheck13Params item)
        {
            if (item.acctType == "*" && item.acct == "*")
            {
                return true;
            }

            if (item.acctType == "*")
            {
                return acct == item.acct;
            }

            if (item.acct == "*")
            {
                return acctType == item.acctType;
            }

            return item.acctType == acctType && item.acct == acct;
        }

        /// <summary>
        /// Last SZ alert key; see the duplicate check in SubRccSubscribeSubAcctOrderStat.
        /// </summary>
        private string SZLastRccSubKey = "";

        /// <summary>
        /// Last SH alert key, used the same way as SZLastRccSubKey.
        /// </summary>
        private string SHLastRccSubKey = "";

        private void DummyTest()
        {
            CATSUtilityAdapter.Dummy();
        }

        /// <summary>
        /// Returns the Content of the tab with the given header key as it stands, without calling
        /// DoGenerate, or null when no tab has that header.
        /// </summary>
        private object GetTabByHeaderText(string header)
        {
            var tab = Tabs.FirstOrDefault(x => (string)x.Header == header);
            if (tab != null)
            {
                return tab.Content;
            }

            return null;
        }

        /// <summary>
        /// Maps a page type to its tab header and returns that tab's content. Types not listed
        /// leave the header empty; no tab built in the constructor has an empty header, so the
        /// result is then null.
        /// </summary>
        public object GetTab(Type type)
        {
            var header = string.Empty;
            if (type == typeof(PersonalViewModelEx))
            {
                header = _PersonTabTitle;
            }
            else if (type == typeof(StrategyViewModel))
            {
                header = _StrategyTabTitle;
            }
            else if (type == typeof(HQPageViewModel))
            {
                header = _HQTabTitle;
            }
            else if (type == typeof(TradeViewModelEx))
            {
                header = _TradeTabTitle;
            }
            else if (type == typeof(SecuritiesLendViewModelEx))
            {
                header = _SecuritiesLending;
            }
            else if (type == typeof(PythonBackTestFrameViewModel))
            {
                header = _BackTestTabTitle;
            }
            else if (type == typeof(CSFrameViewModel))
            {
                header = _ClientStrategyTabTitle;
            }
            else if (type == typeof(CSJavaFrameViewModel))
            {
                header = _JavaClientStrategyTabTitle;
            }
            else if (type == typeof(TCAFrameViewModel))
            {
                header = _TCATabTitle;
            }
            return GetTabByHeaderText(header);
        }


        /// <summary>
        /// Returns the tab wrapper itself rather than its content; NavigateToTab uses it to set
        /// SelectedTab.
        /// </summary>
        private HeaderedContentViewModel GetHeaderedContentByHeaderText(string header)
        {
            var tab = Tabs.FirstOrDefault(x => (string)x.Header == header);
            return tab;
        }

        /// <summary>
        /// Depth-first search for content whose runtime type is exactly T; subclasses do not match.
        /// It descends into FrameViewModelEx pages through their HeaderedContentViewModel sub-tabs,
        /// skips tabs without content, and returns null when nothing matches.
        /// </summary>
        private T FindContent<T>(IEnumerable<HeaderedContentViewModel> headerContens)
            where T : class
        {
            if (headerContens == null || headerContens.Count() == 0)
            {
                return null;
            }

            foreach (var s in headerContens)
            {
                if (s == null || s.Content == null)
                {
                    continue;
                }

                if (s.Content.GetType() == typeof(T))
                {
                    return s.Content as T;
                }
                else if (s.Content is FrameViewModelEx)
                {
                    var fe = s.Content as FrameViewModelEx;
                    var item = FindContent<T>(fe?.Tabs.Where(x => x is HeaderedContentViewModel).Select(x => x as HeaderedContentViewModel));
                    if (item != null)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Searches every top-level tab, including ones hidden by the view filter, because Tabs
        /// itself is unfiltered.
        /// </summary>
        public T FindPage<T>() 
            where T : class
        {
            return this.FindContent<T>(Tabs);
        }

        #region 设置变更事件
        private EventHandler _SettingChangedHandler; 
        private void SettingChangedHandler(object sender, EventArgs e)
        {
            ComUpdateMng.HandleCommodityLoadingModeChange();
        }


        #endregion
        /// <summary>
        /// Set by Back and Forward while they replay history, so the SelectedTab setter does not
        /// record a new entry.
        /// </summary>
        public bool IsNavigating = false;

        /// <summary>
        /// Index into GlobalNavigate.HistoryTabs of the entry shown now; -1 before the first
        /// recorded selection.
        /// </summary>
        public int CurrentNavigatePosition = -1;


        #region Navigate
        static ICommand _BackCommand;
        /// <summary>
        /// Moves one history entry back and replays it. The position change and replay happen under
        /// the history lock while IsNavigating is true.
        /// </summary>
        public static ICommand BackCommand
        {
            get
            {
                if (_BackCommand == null)
                {
                    _BackCommand = new RelayCommand((o) =>
                    {
                        if (CanBack)
                        {
                            Singleton.IsNavigating = true;
                            lock (GlobalNavigate.SyncHistory)
                            {
                                Singleton.CurrentNavigatePosition--;

                                // NavigateToTab sets SelectedTab, which skips recording because
                                // IsNavigating is true.
                                MainWindowViewModel.NavigateToTab(GlobalNavigate.HistoryTabs[Singleton.CurrentNavigatePosition]);
                            }

                            Singleton.IsNavigating = false;
                        }
                    },
                    (param) =>
                    {
                        return CanBack;
                    });
                }

                return _BackCommand;
            }
        }

        static ICommand _ForwardCommand;
        /// <summary>
        /// Moves one entry forward, mirroring BackCommand.
        /// </summary>
        public static ICommand ForwardCommand
        {
            get
            {
                if (_ForwardCommand == null)
                {
                    _ForwardCommand = new RelayCommand(
                        (o) =>
                    {
                        if (CanForward)
                        {
                            Singleton.IsNavigating = true;

                            lock (GlobalNavigate.SyncHistory)
                            {
                                MainWindowViewModel.Singleton.CurrentNavigatePosition++;

                                MainWindowViewModel.NavigateToTab(GlobalNavigate.HistoryTabs[Singleton.CurrentNavigatePosition]);
                            }

                            Singleton.IsNavigating = false;
                        }
                    },

                        (param) =>
                        {
                            return CanForward;
                        }
                    );
                }

                return _ForwardCommand;
            }
        }

        /// <summary>
        /// True when entries exist after the current position. Example: with three entries,
        /// position 1 gives 1 &lt; 2, so Forward is possible; at position 2 it is not.
        /// </summary>
        public static bool CanForward
        {
            get
            {
                return Singleton.CurrentNavigatePosition < GlobalNavigate.HistoryTabs.Count() - 1;
            }
        }

        /// <summary>
        /// Back needs an entry before the current one, so position 0 or -1 disables it.
        /// </summary>
        public static bool CanBack
        {
            get
            {
                return Singleton.CurrentNavigatePosition > 0;
            }
        }

        /// <summary>
        /// Selects the stored frame's top-level tab by its header name, then restores the stored
        /// sub-tab on that frame. A null entry, a null frame or an unmatched header does nothing.
        /// </summary>
        public static void NavigateToTab(NavigateTab destTab)
        {
            if (destTab != null && destTab.ParentTab != null)
            {
                var parentTab = Singleton.GetHeaderedContentByHeaderText(destTab.ParentTab.GetHeaderName());
                if (parentTab != null)
                {
                    Singleton.SelectedTab = parentTab;

                    if (destTab.SubTab != null)
                    {
                        destTab.ParentTab.SelectedTab = destTab.SubTab;
                    }
                }
            }
        }

        /// <summary>
        /// 测试导航command
        /// </summary>
        static ICommand _TestNavigateCommand;
        
        public static ICommand TestNavigateCommand
        {
            get
            {
                if (_TestNavigateCommand == null)
                {
                    _TestNavigateCommand = new RelayCommand((param) =>
                    {
                        param = new NavigatePageInfo()
                        {
                            ParentPageName = _TradeTabTitle,
                            SubPageName = "Res_OptionsTrading",
                        };
                    });
                }

                return _TestNavigateCommand;
            }
        }

        /// <summary>
        /// Opens a page by its localized name. It generates and selects the parent tab, yields for
        /// 5 ms, then selects the sub-tab whose localized header matches. The strategy frame
        /// instead opens the page through OpenStrategyBySpell and stops there. Unknown names,
        /// missing tabs or sub-tabs and any exception end quietly. Because it is async void,
        /// callers do not wait for it.
        /// </summary>
        public async void NavigateSubPage(string subPageName)
        {
            try
            {
                if (subPageName.IsNullOrEmptyOrWhiteSpace())
                {
                    return;
                }

                // Matches on the localized sub-page name, so the input must already be display
                // text.
                var page = this.NavigatePages.FirstOrDefault(x => ResourcesHelper.GetResource(x.SubPageName) == subPageName);
                if (page != null && !page.ParentPageName.IsNullOrEmptyOrWhiteSpace())
                {
                    // The parent is matched on localized header text, because the Get*Pages
                    // methods stored ParentPageName in localized form.
                    var parentTab = MainWindowViewModel.Singleton.Tabs.FirstOrDefault(x => ResourcesHelper.GetResource(x.Header as string) == page.ParentPageName);
                    if (parentTab is null)
                    {
                        return;
                    }

                    parentTab.DoGenerate();
                    this.SelectedTab = parentTab;

                    // Yields so that the tab selection is processed before the sub-tab is chosen.
                    await Task.Delay(5);

                    if (page.SubPageName.IsNullOrEmptyOrWhiteSpace())
                    {
                        return;
                    }

                    if (parentTab.Content is null)
                    {
                        return;
                    }

                    FrameViewModelEx subTab = null;
                    HeaderedContentViewModel subSubTab = null;

                    if (parentTab.Content is FrameViewModelEx)
                    {
                        var frame = parentTab.Content as FrameViewModelEx;
                        if (frame is null)
                        {
                            return;
                        }

                        // strategy is special, need to do some extra works
                        if (frame is StrategyViewModel)
                        {
                            var s = frame as StrategyViewModel;
                            if (s != null)
                            {
                                s.OpenStrategyBySpell(page.SubPageSpell);
                            }
                        }
                        else
                        {
                            subTab = frame;
                            subSubTab = frame.Tabs.FirstOrDefault(x => ResourcesHelper.GetResource((x as HeaderedContentViewModel).Header as string) == page.SubPageName) as HeaderedContentViewModel;
                        }
                    }



                    // subTab stays null for the strategy frame and for content that is not a
                    // frame, so both end here.
                    if (subTab is null)
                    {
                        return;
                    }

                    if (subSubTab is null)
                    {
                        return;
                    }

                    // The sub-tab's content is generated before it is selected.
                    subSubTab.DoGenerate();
                    subTab.SelectedTab = subSubTab;
                }
            }
            catch (Exception)
            {

            }
        }

        string _SelectedNavigatePageName = string.Empty;
        /// <summary>
        /// Bound selection of the navigation search. Each set navigates to the chosen name, then
        /// resets the field to empty without notifying, so choosing the same name again still
        /// counts as a change.
        /// </summary>
        public string SelectedNavigatePageName
        {
            get
            {
                return this._SelectedNavigatePageName;
            }
            set
            {
                if (this._SelectedNavigatePageName != null)
                {
                    this._SelectedNavigatePageName = value;
                    this.OnPropertyChanged("SelectedNavigatePageName");

                    this.NavigateSubPage(this.SelectedNavigatePageName);

                    this._SelectedNavigatePageName = string.Empty;
                }
            }
        }
        /// <summary>
        /// Entries for search and NavigateSubPage. Each has a localized SubPageName and
        /// ParentPageName, a short spell code and the type of its parent page.
        /// </summary>
        public List<NavigatePageInfo> NavigatePages { get; set; } = new();
        /// <summary>
        /// 初始化导航页面
        /// </summary>
        public void InitNavigatePages()
        {
            #region 去除掉没有权限的选项
            // Personal, strategy, HQ, trade and securities-lending pages are always added. The
            // remaining groups follow the same TabTitleFilter checks as their tabs.
            this.NavigatePages.AddRange(GetPersonalPages());
            this.NavigatePages.AddRange(GetStrategygPages());
            this.NavigatePages.AddRange(GetHqPages());
            this.NavigatePages.AddRange(GetTradePages());

            this.NavigatePages.AddRange(GetSecuritiesLendPages());
            if (this.TabTitleFilter(_OTCTabTitle))
            {
                this.NavigatePages.AddRange(GetOTCStrategyPages());
            }
            if (this.TabTitleFilter(_BackTestTabTitle))
            {
                this.NavigatePages.AddRange(GetBackTestPages());
            }
            if (this.TabTitleFilter(_ClientStrategyTabTitle))
            {
                this.NavigatePages.AddRange(GetClientStrategyPages());
            }
            if (this.TabTitleFilter(_JavaClientStrategyTabTitle))
            {
                this.NavigatePages.AddRange(GetJAVAClientStrategyPages());
            }
            #endregion
        }

        /// <summary>
        /// Exact match on the stored, already localized SubPageName; null for blank input or no
        /// match.
        /// </summary>
        public NavigatePageInfo GetNavigatePage(string subPageName)
        {
            if (subPageName.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }

            return this.NavigatePages.FirstOrDefault(x => x.SubPageName == subPageName);
        }

        /// <summary>
        /// The tab's own entry comes first. The products page is added only for managers, and the
        /// instructions page for managers or consultants.
        /// </summary>
        public List<NavigatePageInfo> GetPersonalPages()
        {
            List<NavigatePageInfo> navigatePages = new List<NavigatePageInfo>()
            {
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource(_PersonTabTitle),
                    SubPageSpell = "WD",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_MyAccount"),
                    SubPageSpell = "WDZH",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_MyAsset"),
                    SubPageSpell = "WDZC",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_MyOrder"),
                    SubPageSpell = "WDDD",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_TradeSummary"),
                    SubPageSpell = "CJHZ",
                },
            };
            if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager)
            {
                navigatePages.Add(new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_MyProducts"),
                    SubPageSpell = "WDCP",
                });
            }
            if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManagerOrConsultant)
            {
                navigatePages.Add(new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_MyInstructions"),
                    SubPageSpell = "WDZL",
                });
            }
            // Every entry points at the personal tab through its localized title and gets the
            // Personal page type.
            navigatePages.ForEach(x => x.ParentPageName = ResourcesHelper.GetResource(_PersonTabTitle));
            navigatePages.ForEach(x => x.PageType = NavigateParentPageType.Personal);
            return navigatePages;
        }

        /// <summary>
        /// Fixed list of quote pages under the HQ tab.
        /// </summary>
        public List<NavigatePageInfo> GetHqPages()
        {
            List<NavigatePageInfo> navigatePages = new List<NavigatePageInfo>()
            {
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource(_HQTabTitle),
                    SubPageSpell = "HQ",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_StockAndFundsQuotation"),
                    SubPageSpell = "GPJJHQ",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_FuturesQuotation"),
                    SubPageSpell = "QHHQ",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_OptionsQuotation"),
                    SubPageSpell = "QQHQ",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_OptionsTTypeQuotation"),
                    SubPageSpell = "QQTXBJ",
                },
            };
            navigatePages.ForEach(x => x.ParentPageName = ResourcesHelper.GetResource(_HQTabTitle));
            navigatePages.ForEach(x => x.PageType = NavigateParentPageType.HQ);
            return navigatePages;
        }

        /// <summary>
        /// Base trade pages, plus pages added for each account type or privilege present when the
        /// list is built.
        /// </summary>
        public List<NavigatePageInfo> GetTradePages()
        {
            List<NavigatePageInfo> navigatePages = new List<NavigatePageInfo>()
            {
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource(_TradeTabTitle),
                    SubPageSpell = "JY",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_EquityTrading"),
                    SubPageSpell = "GPJY",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_CreditTrading"),
                    SubPageSpell = "XXYJ",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_BondBusiness"),
                    SubPageSpell = "ZQYW",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_FuturesTrading"),
                    SubPageSpell = "QHJY",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_OptionsTrading"),
                    SubPageSpell = "QQJY",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_ConvertibleLendingBusiness"),
                    SubPageSpell = "ZRTCJYW",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_OptionsTrading"),
                    SubPageSpell = "QQJY",
                },
            };
            if (CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x => CATSBizManager_CSharp.CATSBizBase.IsESFutureAcct(x.AcctType)) != null)
            {
                navigatePages.Add(new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_GlobalFuturesTrading"),
                    SubPageSpell = "JWQHJY",
                });
            }

            if (CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x => CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(x.AcctType)) != null)
            {
                navigatePages.Add(new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_EqdTransaction"),
                    SubPageSpell = "EQDJY",
                });
            }


            // This entry uses a literal name and spell code instead of a resource lookup.
            if (CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x => CATSBizManager_CSharp.CATSBizBase.IsYLGESSAcct(x.AcctType)) != null)
            {
                navigatePages.Add(new NavigatePageInfo()
                {
                    SubPageName = "YLGESS",
                    SubPageSpell = "YLGESS",
                });
            }

            // Quick trade needs its function to be both visible and enabled.
            if (FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_T0TS) && FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_T0TS))
            {
                navigatePages.Add(new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_QuickTrade"),
                    SubPageSpell = "KJJY",
                });
            }


            if (CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x => WHelper.IsSELREVEXStockAcct(x.AcctType) || WHelper.IsATPStockAcct(x.AcctType) || WHelper.IsATPCreditAcct(x.AcctType)) != null)
            {
                navigatePages.Add(new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_OtherBusiness"),
                    SubPageSpell = "QTYW",
                });
            }
            navigatePages.ForEach(x => x.ParentPageName = ResourcesHelper.GetResource(_TradeTabTitle));
            navigatePages.ForEach(x => x.PageType = NavigateParentPageType.Trade);
            return navigatePages;
        }

        /// <summary>
        /// Strategy pages come first from StrategyKeyToTypeMap, for visible keys not in
        /// StrategyNoAlgoId, then from StrategyNoAlgoId, for visible keys. Entries with a blank
        /// name or spell code are left out.
        /// </summary>
        public List<NavigatePageInfo> GetStrategygPages()
        {
            List<NavigatePageInfo> navigatePages = new List<NavigatePageInfo>()
            {
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource(_StrategyTabTitle),
                    SubPageSpell = "CL",
                },
            };
            foreach (var s in StrategyViewModel.StrategyKeyToTypeMap)
            {
                if (StrategyViewModel.IsFuncVisible(s.Key) && !StrategyViewModel.StrategyNoAlgoId.Contains(s.Key))
                {
                    var name = ResourcesHelper.GetResource(StrategyInstanceViewModel.GetStrategyName(s.Value));
                    var spell = StrategyInstanceViewModel.GetStrategySimpleSpell(s.Value);
                    if (!name.IsNullOrEmptyOrWhiteSpace() && !spell.IsNullOrEmptyOrWhiteSpace())
                    {
                        navigatePages.Add(new NavigatePageInfo()
                        {
                            SubPageName = name,
                            SubPageSpell = spell,
                        });
                    }
                }
            }

            foreach (var s in StrategyViewModel.StrategyNoAlgoId)
            {
                if(StrategyViewModel.IsFuncVisible(s))
                {
                    var name = ResourcesHelper.GetResource(StrategyViewModel.GetStrategyNameEx(s));
                    var spell = StrategyViewModel.GetStrategySpellEx(s);
                    if (!name.IsNullOrEmptyOrWhiteSpace() && !spell.IsNullOrEmptyOrWhiteSpace())
                    {
                        navigatePages.Add(new NavigatePageInfo()
                        {
                            SubPageName = name,
                            SubPageSpell = spell,
                        });
                    }
                }
            }

            navigatePages.ForEach(x => x.ParentPageName = ResourcesHelper.GetResource(_StrategyTabTitle));
            navigatePages.ForEach(x => x.PageType = NavigateParentPageType.Strategy);
            return navigatePages;
        }

        /// <summary>
        /// Single entry for the OTC tab, added by InitNavigatePages only when that tab passes
        /// TabTitleFilter.
        /// </summary>
        public List<NavigatePageInfo> GetOTCStrategyPages()
        {
            List<NavigatePageInfo> navigatePages = new List<NavigatePageInfo>()
            {
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource(_OTCTabTitle),
                    SubPageSpell = "CW",
                },
            };
            navigatePages.ForEach(x => x.ParentPageName = ResourcesHelper.GetResource(_OTCTabTitle));
            navigatePages.ForEach(x => x.PageType = NavigateParentPageType.OTC);
            return navigatePages;
        }

        /// <summary>
        /// Securities-lending pages, added by InitNavigatePages without a tab filter check.
        /// </summary>
        public List<NavigatePageInfo> GetSecuritiesLendPages()
        {
            List<NavigatePageInfo> navigatePages = new List<NavigatePageInfo>()
            {
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource(_SecuritiesLending),
                    SubPageSpell = "RQ",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_ContractVoucher"),
                    SubPageSpell = "YQ",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_MaturityManagement"),
                    SubPageSpell = "DQGL",
                },
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource("Res_Auction"),
                    SubPageSpell = "JP",
                },
            };
            navigatePages.ForEach(x => x.ParentPageName = ResourcesHelper.GetResource(_SecuritiesLending));
            navigatePages.ForEach(x => x.PageType = NavigateParentPageType.SecuritiesLend);
            return navigatePages;
        }

        /// <summary>
        /// Single entry for the client strategy framework tab.
        /// </summary>
        public List<NavigatePageInfo> GetClientStrategyPages()
        {
            List<NavigatePageInfo> navigatePages = new List<NavigatePageInfo>()
            {
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource(_ClientStrategyTabTitle),
                    SubPageSpell = "CLKJ",
                },
            };
            navigatePages.ForEach(x => x.ParentPageName = ResourcesHelper.GetResource(_ClientStrategyTabTitle));
            navigatePages.ForEach(x => x.PageType = NavigateParentPageType.CSFrame);
            return navigatePages;
        }

        /// <summary>
        /// Single entry for the Java framework tab.
        /// </summary>
        public List<NavigatePageInfo> GetJAVAClientStrategyPages()
        {
            List<NavigatePageInfo> navigatePages = new List<NavigatePageInfo>()
            {
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource(_JavaClientStrategyTabTitle),
                    SubPageSpell = "JAVACLKJ",
                },
            };
            navigatePages.ForEach(x => x.ParentPageName = ResourcesHelper.GetResource(_JavaClientStrategyTabTitle));
            navigatePages.ForEach(x => x.PageType = NavigateParentPageType.CSJavaFrame);
            return navigatePages;
        }

        /// <summary>
        /// Single entry for the back test tab.
        /// </summary>
        public List<NavigatePageInfo> GetBackTestPages()
        {
            List<NavigatePageInfo> navigatePages = new List<NavigatePageInfo>()
            {
                new NavigatePageInfo()
                {
                    SubPageName = ResourcesHelper.GetResource(_BackTestTabTitle),
                    SubPageSpell = "HC",
                },
            };
            navigatePages.ForEach(x => x.ParentPageName = ResourcesHelper.GetResource(_BackTestTabTitle));
            navigatePages.ForEach(x => x.PageType = NavigateParentPageType.PythonBackTest);
            return navigatePages;
        }
        #endregion

        #region 一站通

        /// <summary>
        /// Shows the OTC contract confirmation window when at least one signed EQD PB account is
        /// not logged in. Closing without a confirm asks first. Declining keeps the window open.
        /// Accepting clears each signed account's password, marks it logged out and, for each
        /// update that returns 0, refreshes account info and raises the unlogged event.
        /// </summary>
        private void ShowOTCContractWindow()
        {
            if (OTCServiceUtils.EqdPbSignAccts.Count > 0)
            {
                if (OTCServiceUtils.EqdPbSignAccts.Find(p => !p.IsLogined) != null)
                {
                    var vm = new OTCPostGetQuotaLocateListViewModel();
                    var window = new DefaultWindow
                    {
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Title = "一站通指令确认",
                        Padding = new Thickness(0, 0, 0, 0),
                        Width = 770,
                        Height = 480,
                        Content = vm
                    };

                    vm.RequestClose += (o, e) =>
                    {
                        window.Close();
                    };

                    // A close through RequestClose also passes through this handler, so after a
                    // confirm click the question is skipped.
                    window.Closing += (o, e) =>
                    {
                        if (vm.IsConfirmClick)
                        {
                            return;
                        }

                        if (WPFMessageBox.Show("是否放弃确认一站通指令？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            // Cancel keeps the window open when the answer is not Yes.
                            e.Cancel = true;
                            return;
                        }

                        // 清除OTC合约登录密码,把账号的EQD token清空
                        foreach (var item in OTCServiceUtils.EqdPbSignAccts)
                        {
                            // Runs for every signed account, not only those still logged out.
                            CATSBizManager.GetInstance().GetCatsAcctManager().ClearSubAccPwd(CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount, item.AcctType, item.Account);

                            var ret = CATSBizManager.GetInstance().GetCatsAcctManager().UpdateTradeAcctLoginStatus(item.AcctType, item.Account, false, item.SPCashStatus);
                            // Only a return code of 0 refreshes the account info and notifies
                            // listeners for that account.
                            if (ret == 0)
                            {
                                CATSAccountInfoAdapter.Refresh();
                                GlobalHelper.GetInstance().RaiseAccountUnloginedEvent(item);
                            }
                        }
                    };

                    window.Show();
                }
            }
        }

        #endregion
    }
}
