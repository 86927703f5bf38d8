/*
 * Backs an ETF self-service commission screen. It loads the list of ETFs, follows the chosen ETF,
 * subscribes its quotes, and every half second estimates discount and premium P&L from the ETF's
 * own quotes and the component quotes held by the basket trade view model. Choosing an ETF resets
 * the basket trade, picks the expected-earning row, sets the create/redeem flag, queries the fund
 * company fee rate and switches the market-data subscriptions. Instances join a static registry
 * when added to a frame. On application exit each registered instance records its ID, account and
 * ETF into a static dictionary, which is written to a file as XML fragments and read back, for the
 * current day only, when the type first initializes. A fee rate change on one instance is pushed
 * to running arbitrage instances and to other screens that have the same ETF.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using ResourcesHelper = System.ResourcesHelper;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    /// <summary>
    /// ETF自服务佣金界面
    /// </summary>
    public class ETFSelfTradeViewModel : CloseFloatableViewModel, IFrameViewModelObserver
    {
        #region UI 设置相关

        /// <summary>
        /// 计算溢价折价时是否要将 CASH DIFF 考虑进去。
        /// </summary>
        private bool _IsAddDynamicCashDiffToPNL = false;
        /// <summary>
        /// 是否要考虑 CASH DIFF 后的 PNL
        /// </summary>
        public bool IsAddDynamicCashDiffToPNL
        {
            // GetEstimatePnl reads this on every timer tick, so a change shows within half a
            // second. The constructor and ETFMonitorViewModel_UISettingChanged keep it in step
            // with ETFUIShowSettings.
            get => _IsAddDynamicCashDiffToPNL;
            set => UpdateProperty(ref _IsAddDynamicCashDiffToPNL, value, nameof(IsAddDynamicCashDiffToPNL));
        }
        #endregion

        #region BasketTrade
        /// <summary>
        /// 篮子交易
        /// </summary>
        public ETFBasketTradeViewModel BasketTrade
        {
            // Created once in the constructor with BasketTradeParam and InstanceID. Its ETFInfo,
            // BidAskBooks and CommonMDs supply the ETF definition and component prices used by
            // GetEstimatePnl.
            get;
            private set;
        }

        /// <summary>
        /// 篮子交易参数
        /// </summary>
        public ETFBasketTradeParam BasketTradeParam
        {
            // The same object is passed to BasketTrade, so OnSelectedETFChanged can reset
            // BasketCount here and the basket trade sees it.
            get;
            private set;
        }
        #endregion

        #region ETF List
        /// <summary>
        /// ETF列表
        /// </summary>
        private List<ETFInfoViewModel> _ETFList = null;
        /// <summary>
        /// ETF列表
        /// </summary>
        public List<ETFInfoViewModel> ETFList
        {
            get
            {
                return _ETFList;
            }
            private set
            {
                // Assigned only on the dispatcher inside the QueryETFList callback. The reference
                // check skips the change notification when the same list is assigned again.
                if (_ETFList != value)
                {
                    _ETFList = value;
                    OnPropertyChanged("ETFList");
                }
            }
        }
        /// <summary>
        /// 当前选中的ETF
        /// </summary>
        private ETFInfoViewModel _SelectedETF = null;
        /// <summary>
        /// 当前选中的ETF
        /// </summary>
        public ETFInfoViewModel SelectedETF
        {
            get
            {
                return _SelectedETF;
            }
            set
            {
                // Each real change runs OnSelectedETFChanged. That method is async void, so the
                // setter returns before the fee-rate query and the market-data switch finish.
                if (_SelectedETF != value)
                {
                    _SelectedETF = value;
                    OnPropertyChanged("SelectedETF");
                    OnSelectedETFChanged();
                }
            }
        }

        /// <summary>
        /// 是否支持申赎
        /// </summary>
        private bool _IsETFSupportCreateRedeem = true;
        public bool IsETFSupportCreateRedeem
        {
            // Computed in OnSelectedETFChanged from the ETFList entry that matches the selected
            // symbol; it is false when nothing is selected.
            get => _IsETFSupportCreateRedeem;
            set => UpdateProperty(ref _IsETFSupportCreateRedeem, value, nameof(IsETFSupportCreateRedeem));
        }

        /// <summary>
        /// ETF预计收益列表
        /// </summary>
        private ObservableCollection<ETFExpectEarningItemViewModel> expectEarnings;
        /// <summary>
        /// ETF预计收益列表
        /// </summary>
        public ObservableCollection<ETFExpectEarningItemViewModel> ExpectEarnings
        {
            get
            {
                // Filled once in the constructor from CATSETFExpectEarningAdapter. The same
                // collection is searched by OnSelectedETFChanged and shown by ShowETFListCommand.
                return expectEarnings;
            }
            set
            {
                if (expectEarnings != value)
                {
                    expectEarnings = value;
                    OnPropertyChanged("ExpectEarnings");
                }
            }
        }
        /// <summary>
        /// 上次刷新持仓的时间
        /// </summary>
        private DateTime _LatestRefreshPosTime = DateTime.MinValue;

        /// <summary>
        /// 当前选中的ETF预计收益
        /// </summary>
        private ETFExpectEarningItemViewModel _SelectedETFEarning = null;
        /// <summary>
        /// 当前选中的ETF预计收益
        /// </summary>
        public ETFExpectEarningItemViewModel SelectedETFEarning
        {
            get
            {
                return _SelectedETFEarning;
            }
            set
            {
                if (_SelectedETFEarning != value)
                {
                    _SelectedETFEarning = value;
                    OnPropertyChanged("SelectedETFEarning");
                }
            }
        }

        #endregion

        #region 现货合约交易栏
        /// <summary>
        /// 当前选中的现货合约
        /// </summary>
        private ETFComponentTradeInfoEx _SelelctedComponent = null;

        /// <summary>
        /// 当前选中的现货合约
        /// </summary>
        public ETFComponentTradeInfoEx SelelctedComponent
        {
            get
            {
                return _SelelctedComponent;
            }
            set
            {
                if (_SelelctedComponent != value)
                {
                    _SelelctedComponent = value;
                    OnPropertyChanged("SelelctedComponent");

                    // Clearing the selection does not notify TradeComprehensive. Only a non-null
                    // component pushes its full symbol to the trade panel.
                    if (_SelelctedComponent != null)
                    {
                        TradeComprehensive.NotifyCenterComponentSymolChanged(_SelelctedComponent.SymbolFull);
                    }
                }
            }
        }

        /// <summary>
        /// 交易综合信息视图模型
        /// </summary>
        private ETFSelfTradeComprehensiveViewModel _TradeComprehensive = null;

        /// <summary>
        /// 交易综合信息视图模型
        /// </summary>
        public ETFSelfTradeComprehensiveViewModel TradeComprehensive
        {
            get
            {
                // Created lazily on first access, with InstanceID passed in only at that moment,
                // and its LoadCommand run once. The constructor sets InstanceID before the first
                // access, so that order must be kept.
                if (_TradeComprehensive == null)
                {
                    _TradeComprehensive = new ETFSelfTradeComprehensiveViewModel(InstanceID);
                    _TradeComprehensive.LoadCommand.Execute(null);
                }

                return _TradeComprehensive;
            }
        }
        #endregion

        #region 掘金行情相关

        /// <summary>
        /// Subscribed by symbol in OnSelectedETFChanged and reset to null when no ETF is selected.
        /// GetEstimatePnl uses its Zjcj, then its Zrsp, when the order book has no usable
        /// first-level price.
        /// </summary>
        private CommonMDViewModel _CommonMD = null;
        public CommonMDViewModel CommonMD
        {
            get { return _CommonMD; }
            set
            {
                if (_CommonMD != value)
                {
                    _CommonMD = value;
                    OnPropertyChanged("CommonMD");
                }
            }
        }
        /// <summary>
        /// The order book of the selected ETF; it is subscribed and released together with
        /// CommonMD. GetEstimatePnl reads only its first ask or bid level.
        /// </summary>
        private BidAskBookViewModel _bbViewModel = null;
        public BidAskBookViewModel BBViewModel
        {
            get { return _bbViewModel; }
            set
            {
                if (_bbViewModel != value)
                {
                    _bbViewModel = value;
                    OnPropertyChanged("BBViewModel");
                }
            }
        }
        #endregion

        #region 明细下载

        private ICommand showDetailCommand;
        public ICommand ShowDetailCommand
        {
            get
            {
                if (showDetailCommand == null)
                {
                    showDetailCommand = new RelayCommand((o) =>
                    {
                        // Opens the detail view only for a selected ETF with a non-empty symbol;
                        // otherwise it shows a prompt to pick an ETF.
                        if (SelectedETF != null && !string.IsNullOrEmpty(SelectedETF.ETFSymbol))
                        {
                            ETFExpectEarningItemViewModel.ShowETFDetail(SelectedETF.ETFSymbol);
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectETF"), true);
                        }
                    });
                }
                return showDetailCommand;
            }
        }

        #endregion

        #region ETF List command

        ICommand _ShowETFListCommand = null;
        public ICommand ShowETFListCommand
        {
            get
            {
                if (_ShowETFListCommand == null)
                {
                    _ShowETFListCommand = new RelayCommand((param) =>
                    {
                        // The dialog view model wraps the same ExpectEarnings collection, so it
                        // shows the live rows rather than a snapshot.
                        ETFExpectEarningItemCollectionViewModel vm = new ETFExpectEarningItemCollectionViewModel(ExpectEarnings);
                        DefaultWindow win = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_ListOfETFCanBeSubscribedAndRedeemed"),
                            ShowInTaskbar = false,
                            WindowState = System.Windows.WindowState.Normal,
                            ResizeMode = System.Windows.ResizeMode.CanResize,
                            Width = 480,
                            Height = 600,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Content = vm
                        };
                        // The dialog closes itself through the view model's RequestClose, so the
                        // content needs no reference to the window.
                        vm.RequestClose += (sender, e) =>
                        {
                            win.Close();
                        };

                        // Modal: the command does not return until the list window is closed.
                        win.ShowDialog();
                    });


                }
                return _ShowETFListCommand;
            }
        }

        #endregion

        #region Refresh Position
        private ICommand _RefreshPositionCommand = null;

        public ICommand RefreshPositionCommand
        {
            get
            {
                if (_RefreshPositionCommand == null)
                {
                    _RefreshPositionCommand = new RelayCommand(async (param) =>
                    {
                        DateTime now = DateTime.Now;
                        var span = now - _LatestRefreshPosTime;
                        double sec = span.TotalSeconds;
                        // Refreshes run at most once per two seconds. For example, a click at t=0
                        // refreshes, a click at t=1.5 s is ignored (1.5 < 2), and a click at t=2.1
                        // s refreshes again.
                        if (_LatestRefreshPosTime == DateTime.MinValue || sec >= 2.0)
                        {
                            // The timestamp is stored before the account check and the await. A
                            // click with no current account therefore still starts the two-second
                            // window, and overlapping clicks cannot both pass.
                            _LatestRefreshPosTime = now;
                            if (TradeComprehensive.AccountComprehensiveInfo.CurrentAccount != null)
                            {
                                await CATSUtilityAdapter.RefreshPosition(TradeComprehensive.AccountComprehensiveInfo.CurrentAccount.AcctType, TradeComprehensive.AccountComprehensiveInfo.CurrentAccount.Account);
                            }
                        }
                    });
                }
                return _RefreshPositionCommand;
            }
        }
        #endregion

        public override int LayoutRegionCount => 2;

        #region 画面Init方法
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="param"></param>
        protected override void OnLoad(object param)
        {
            FrameworkElement frameworkElement = param as FrameworkElement;
            // Looks up the ETF combo box by element name "_EtfSelect" in the loaded view and
            // focuses it. A missing element just leaves the focus unchanged.
            _ETFSelectBox = WPFHelper.FindElement<FrameworkElement>(frameworkElement, "_EtfSelect") as ComboBox;
            if (_ETFSelectBox != null)
            {
                _ETFSelectBox.Focus();
            }
            base.OnLoad(param);
        }
        #endregion

        #region Private Member

        ComboBox _ETFSelectBox = null;

        public string InstanceID { get; set; }

        #endregion

        /// <summary>
        /// The same delegate instances are passed to RegisterWeakRefreshEvent and
        /// UnRegisterWeakRefreshEvent, so unregistration matches the earlier registration.
        /// </summary>
        EventHandler _MDViewModelUpdatedHandler = null;
        EventHandler _BidAskBookUpdateHandler = null;

        public double DiscountEstimatePnl
        {
            get => _DiscountEstimatePnl;
            set
            {
                UpdateProperty(ref _DiscountEstimatePnl, value, nameof(DiscountEstimatePnl));
            }
        }
        /// <summary>
        /// Stays NaN until the first timer tick and whenever GetEstimatePnl cannot produce an
        /// estimate; the premium estimate below follows the same rule.
        /// </summary>
        double _DiscountEstimatePnl = double.NaN;

        public double PremiumEstimatePnl
        {
            get => _PremiumEstimatePnl;
            set
            {
                UpdateProperty(ref _PremiumEstimatePnl, value, nameof(PremiumEstimatePnl));
            }
        }
        double _PremiumEstimatePnl = double.NaN;

        /// <summary>
        /// 刷新定时器
        /// </summary>
        System.Windows.Threading.DispatcherTimer _PNLRefreshTimer = null;

        /// <summary>
        /// 启动暂时定时器
        /// </summary>
        void StartRefreshPNLTimer()
        {
            // Builds the timer only once. Later calls just re-enable it, so StartRefreshPNLTimer
            // and StopRefreshPNLTimer can alternate without adding extra Tick handlers.
            if (_PNLRefreshTimer == null)
            {
                _PNLRefreshTimer = new System.Windows.Threading.DispatcherTimer();
                _PNLRefreshTimer.Tick += _IPNLRefreshTimer_Tick;
                // A DispatcherTimer raises Tick on the UI thread, so the P&L setters below can
                // raise binding notifications directly.
                _PNLRefreshTimer.Interval = TimeSpan.FromSeconds(0.5);
                _PNLRefreshTimer.IsEnabled = true;
                _PNLRefreshTimer.Start();
            }
            else
            {
                _PNLRefreshTimer.IsEnabled = true;
            }
        }
        void StopRefreshPNLTimer()
        {
            if (_PNLRefreshTimer != null)
            {
                // Stops the timer by disabling it. The instance is kept so that a later start
                // reuses it.
                _PNLRefreshTimer.IsEnabled = false;
            }
        }

        /// <summary>
        /// 实际刷新方法
        /// </summary>
        void _IPNLRefreshTimer_Tick(object sender, EventArgs e)
        {
            // Computes both sides on every tick, discount first and premium second, each from a
            // fresh read of quotes and settings.
            DiscountEstimatePnl = GetEstimatePnl(true);
            PremiumEstimatePnl = GetEstimatePnl(false);
        }

        /// <summary>
        /// 申赎交易所手续费
        /// </summary>
        private double _FundCompanyFeeRate = 0.001;
        /// <summary>
        /// Defaults to 0.001 until OnSelectedETFChanged loads a stored rate for the ETF. A failed
        /// or empty query leaves the previous ETF's rate in place. Every change is propagated by
        /// ETFSelfTradeViewModel_PropertyChanged.
        /// </summary>
        public double FundCompanyFeeRate
        {
            get => _FundCompanyFeeRate;
            set
            {
                if (_FundCompanyFeeRate != value)
                {
                    _FundCompanyFeeRate = value;
                    OnPropertyChanged("FundCompanyFeeRate");
                }
            }
        }




        /// <summary>
        /// Returns NaN unless there is an expected-earning row, ETF info with a positive
        /// creation/redemption unit and a component list, a non-zero ETF price and a non-zero IOPV.
        /// The discount side uses the ETF ask, BuyDIOPV and component bid prices; the premium side
        /// uses the ETF bid, SellDIOPV and component ask prices. ETFInstanceViewModel.GetPNL
        /// combines them with the shared fee info and FundCompanyFeeRate.
        /// </summary>
        double GetEstimatePnl(bool isDiscount)
        {
            double pnl = double.NaN;
            // The expected earning is looked up by the symbol of BasketTrade.ETFInfo, not by
            // SelectedETF, so the estimate follows whatever ETF info the basket trade has loaded.
            ETFExpectEarningItemViewModel expectEarning = BasketTrade.ETFInfo != null ? CATSETFExpectEarningAdapter.GetETFExpectEarningsBySymbol(BasketTrade.ETFInfo.ETFSymbol) : null;
            if (expectEarning != null && BasketTrade.ETFInfo != null && BasketTrade.ETFInfo.CreationRedemptionUnit > 0 && BasketTrade.ETFInfo.Components != null)
            {
                double prccur = double.NaN;
                if (isDiscount)
                {
                    prccur = BBViewModel != null && BBViewModel.AskBookItems[0].Price != null ? BBViewModel.AskBookItems[0].Price.Value : double.NaN;
                }
                else
                {
                    prccur = BBViewModel != null && BBViewModel.BidBookItems[0].Price != null ? BBViewModel.BidBookItems[0].Price.Value : double.NaN;
                }
                // The price falls back in a fixed order: first book level, then Zjcj, then Zrsp.
                // For example, an empty first ask with Zjcj 1.234 gives prccur 1.234.
                if (double.IsNaN(prccur))
                {
                    prccur = CommonMD != null && CommonMD.Zjcj != null ? CommonMD.Zjcj.Value : double.NaN;
                }
                if (double.IsNaN(prccur))
                {
                    prccur = CommonMD != null && CommonMD.Zrsp != null ? CommonMD.Zrsp.Value : double.NaN;
                }
                double iopv = isDiscount ? expectEarning.BuyDIOPV : expectEarning.SellDIOPV;
                // A zero or NaN price or IOPV skips GetPNL entirely and leaves pnl as NaN.
                if (!double.IsNaN(prccur) && prccur != 0.0 && !double.IsNaN(iopv) && iopv != 0.0)
                {
                    Dictionary<string, double> priceDic = new Dictionary<string, double>();
                    BasketTrade.ETFInfo.Components.ForEach(x =>
                    {
                        // Each component is priced from the basket trade's own order books and
                        // quotes, keyed by its full symbol, not from this view model's
                        // subscriptions.
                        BidAskBookViewModel bb = BasketTrade.BidAskBooks.ContainsKey(x.SymbolFull) ? BasketTrade.BidAskBooks[x.SymbolFull] : null;
                        if (bb != null)
                        {
                            for (int i = 0; i < bb.BidBookItems.Count; i++)
                            {
                                // The loop walks book levels from the first and keeps the first
                                // price that is present and not NaN.
                                BidAskBookItem item = isDiscount ? bb.BidBookItems[i] : bb.AskBookItems[i];
                                if (item != null && item.Price != null && !item.Price.IsNaN)
                                {
                                    priceDic[x.SymbolFull] = item.Price.Value;
                                    // This return leaves only the lambda for the current
                                    // component. It skips the quote fallback below because a book
                                    // price was found.
                                    return;
                                }
                            }
                        }
                        // Without a usable book price the component takes Zjcj, then Zrsp. If
                        // neither is usable, the symbol is left out of priceDic and GetPNL
                        // receives no price for it.
                        var commonMd = BasketTrade.CommonMDs.ContainsKey(x.SymbolFull) ? BasketTrade.CommonMDs[x.SymbolFull] : null;
                        if (commonMd != null)
                        {
                            if (commonMd.Zjcj != null && !commonMd.Zjcj.IsNaN)
                            {
                                priceDic[x.SymbolFull] = commonMd.Zjcj.Value;
                            }
                            else if (commonMd.Zrsp != null && !commonMd.Zrsp.IsNaN)
                            {
                                priceDic[x.SymbolFull] = commonMd.Zrsp.Value;
                            }
                        }
                    });
                    pnl = ETFInstanceViewModel.GetPNL(isDiscount, prccur, iopv, BasketTrade.ETFInfo, ETFViewModel.S_ETFFeeInfo, priceDic, FundCompanyFeeRate);
                }
                // The dynamic cash difference is added on the discount side and subtracted on the
                // premium side. For example, pnl 120 with a difference of 15 gives 135 for
                // discount and 105 for premium. A NaN pnl stays NaN.
                if (IsAddDynamicCashDiffToPNL)
                {
                    if(!Helpers.IsNaNOrInfinityDouble(expectEarning.DynamicCashDiff))
                    {
                        if(isDiscount)
                        {
                            pnl += expectEarning.DynamicCashDiff;
                        }
                        else
                        {
                            pnl -= expectEarning.DynamicCashDiff;
                        }
                    }
                    
                }
            }
            return pnl;
        }

        string InitETFSymbol { get; set; }

        /// <summary>
        /// Holds the instances currently added to a frame (AddedToFrame and RemovedFromeFrame).
        /// Serialize refreshes entries only for these instances, and the fee propagation reaches
        /// only them.
        /// </summary>
        public static List<ETFSelfTradeViewModel> S_SelfTradeVMs { get; set; } = new List<ETFSelfTradeViewModel>();
        /// <summary>
        /// A relative name, so FileStream resolves it against the process's current directory.
        /// </summary>
        static readonly string S_SerializeFileName = "etfselfserialize.txt";
        /// <summary>
        /// Keyed by InstanceID. It holds entries loaded from the file plus entries recorded by
        /// RecordSerialize, and it is what Serialize writes out.
        /// </summary>
        static Dictionary<string, ETFSelfTradeSerialize> S_SerializeDic = new Dictionary<string, ETFSelfTradeSerialize>();

        /// <summary>
        /// Runs once, before the first use of the type. Application.Current must already exist,
        /// because the Exit subscription is made here. Deserialize fills S_SerializeDic before any
        /// instance can call GetSerialize.
        /// </summary>
        static ETFSelfTradeViewModel()
        {
            //Serialize exit, application exit事件中，不使用closing事件，主窗口不使用dialog.
            Application.Current.Exit += Current_Exit;
            Deserialize();
        }

        static void Current_Exit(object sender, ExitEventArgs e)
        {
            Serialize();
        }

        static void Serialize()
        {
            // Each live instance updates its own dictionary entry first, so the file holds current
            // accounts and symbols. Entries of closed screens keep what RecordSerialize stored
            // when they were removed.
            S_SelfTradeVMs.ForEach(x =>
            {
                x.RecordSerialize();
            });
            var serializes = S_SerializeDic.Values.ToList();
            try
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(ETFSelfTradeSerialize));
                // FileMode.Create truncates the file, so entries removed from the dictionary
                // disappear from disk. The entries are written back to back as separate root
                // elements, which Deserialize reads as fragments.
                using (System.IO.Stream stream = new FileStream(S_SerializeFileName,
                            FileMode.Create, //creates a new file, or overwrites an existing one
                            FileAccess.Write))
                {
                    serializes.ForEach(x =>
                    {
                        serializer.WriteObject(stream, x);
                    });
                }
            }
            catch (Exception ex)
            {
                // A write failure is only logged. The application still exits, and the previous
                // file content may be lost because it was already truncated.
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug, "etf self serialize exception: " + ex.Message);
            }


        }

        static void Deserialize()
        {
            List<ETFSelfTradeSerialize> serializes = new List<ETFSelfTradeSerialize>();
            try
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(ETFSelfTradeSerialize));
                // FileMode.Open throws when the file does not exist. The catch below logs this and
                // leaves the dictionary empty, which is the normal first-run path.
                using (System.IO.Stream stream = new FileStream(S_SerializeFileName,
                            FileMode.Open,
                            FileAccess.Read))
                using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment }))
                {
                    // Reading continues until ReadObject returns null or throws. Reaching the end
                    // of the concatenated stream yields null, which ends the loop.
                    // Any entries read before that point are still kept.
                    while (true)
                    {
                        // MoveToContent skips whitespace between fragments. At the end of the
                        // stream it reports no element, so serialize becomes null and the loop
                        // ends.
                        ETFSelfTradeSerialize serialize = reader.MoveToContent() == XmlNodeType.Element ? (ETFSelfTradeSerialize)serializer.ReadObject(reader) : null;

                        if (serialize == null)
                        {
                            break;
                        }
                        else
                        {
                            //只保留当天的序列化数据。
                            if (serialize.Date == DateTime.Now.ToString("yyyyMMdd"))
                            {
                                serializes.Add(serialize);
                            }

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug, "etf self  deserialize exception: " + ex.Message);
            }

            // Entries are copied in file order, so a later entry with the same InstanceID replaces
            // an earlier one.
            if (serializes.Count > 0)
            {
                serializes.ForEach(x =>
                {
                    S_SerializeDic[x.InstanceID] = x;
                });
            }
        }

        public static ETFSelfTradeSerialize GetSerialize(string instanceID)
        {
            // Returns null both for an empty ID and for an ID with no entry loaded or recorded
            // today, so callers must check for null.
            if (string.IsNullOrEmpty(instanceID) || !S_SerializeDic.ContainsKey(instanceID))
            {
                return null;
            }
            else
            {
                return S_SerializeDic[instanceID];
            }

        }

        public static List<ETFSelfTradeSerialize> GetAllSerializes()
        {
            // Returns a copy of the values, so callers can iterate it while entries are being
            // added or removed.
            return S_SerializeDic.Values.ToList();
        }

        void RecordSerialize()
        {
            // An instance with an empty ID records nothing. New IDs get a fresh entry, and
            // existing entries are updated in place.
            if (!string.IsNullOrEmpty(InstanceID))
            {
                ETFSelfTradeSerialize serialize = null;
                if (!S_SerializeDic.TryGetValue(InstanceID, out serialize))
                {
                    serialize = new ETFSelfTradeSerialize();
                    S_SerializeDic[InstanceID] = serialize;
                }
                serialize.InstanceID = InstanceID;
                // Reading TradeComprehensive may create it lazily. No account or no selected ETF
                // is stored as an empty string, not null.
                var acct = TradeComprehensive.AccountComprehensiveInfo.CurrentAccount;
                serialize.AcctType = acct != null ? acct.AcctType : string.Empty;
                serialize.Acct = acct != null ? acct.Account : string.Empty;
                serialize.ETFSymbol = SelectedETF != null ? SelectedETF.ETFSymbol : string.Empty;
                // The entry is stamped with today's date in yyyyMMdd form, so Deserialize keeps it
                // only when the file is read back on the same day.
                serialize.Date = DateTime.Now.ToString("yyyyMMdd");
            }
        }


        private StrategyTabHeaderedContentViewModel TabVM { get; set; }

        void ETFMonitorViewModel_UISettingChanged(object sender, EventArgs e)
        {
            // Re-reads the shared UI setting whenever the monitor raises UISettingChanged, so
            // every open screen follows one setting.
            IsAddDynamicCashDiffToPNL = ETFUIShowSettings.GetAddDynamicCashDiffToPNL();
        }

        public ETFSelfTradeViewModel(string instanceID = "", string initETFSymbol = "", StrategyTabHeaderedContentViewModel tabVM = null)
        {
            // Subscribed first, so FundCompanyFeeRate changes made later in construction or by the
            // fee query also reach other instances.
            PropertyChanged += ETFSelfTradeViewModel_PropertyChanged;
            TabVM = tabVM;
            if (!string.IsNullOrEmpty(instanceID))
            {
                InstanceID = instanceID;
            }
            else
            {
                // Without a given ID, a unique one is made from a GUID, "@" and the local time in
                // HHmmss form, for example a GUID followed by "@093015".
                InstanceID = WHelper.GenerateGuid() + "@" + DateTime.Now.ToString("HHmmss");
            }

            InitETFSymbol = initETFSymbol ?? string.Empty;
            _MDViewModelUpdatedHandler = MDViewModel_Updated;
            _BidAskBookUpdateHandler = BidAskBook_Updated;
            // The adapter's result is cast to ObservableCollection, so the adapter must return
            // that concrete type or construction fails here.
            ExpectEarnings = (ObservableCollection<ETFExpectEarningItemViewModel>)CATSETFExpectEarningAdapter.GetETFExpectEarnings();
            BasketTradeParam = new ETFBasketTradeParam();
            // BasketTradeParam and InstanceID must exist before this line because the basket trade
            // receives them in its constructor.
            BasketTrade = new ETFBasketTradeViewModel(BasketTradeParam, InstanceID);
            // Only starts the query. The list, and any selection of InitETFSymbol, arrive later on
            // the dispatcher, after the constructor has returned.
            QueryETFList();

            // Later account changes in the trade panel reach the basket trade through this
            // handler. OnAccountChanged runs once now for the current account.
            TradeComprehensive.AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            OnAccountChanged();

            TradeComprehensive.PropertyChanged += TradeComprehensive_PropertyChanged;

            ((ETFSelfTradeOrderListViewModel)TradeComprehensive.OnlineTradeOrderList).ReorderEvent += ETFSelfTradeViewModel_ReorderEvent;
            // The P&L timer starts at construction and runs until RemovedFromeFrame stops it,
            // whether or not an ETF is selected.
            StartRefreshPNLTimer();
            IsAddDynamicCashDiffToPNL = ETFUIShowSettings.GetAddDynamicCashDiffToPNL();
            ETFMonitorViewModel.UISettingChanged += ETFMonitorViewModel_UISettingChanged;
        }

        private void ETFSelfTradeViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A fee rate change is pushed to running arbitrage instances and to other registered
            // screens that have the same ETF. Setting an equal value raises no change, so the echo
            // stops. For example, A sets 0.002, B takes 0.002 and pushes back to A, and A is
            // unchanged, so nothing more happens.
            if (e.PropertyName == nameof(FundCompanyFeeRate))
            {
                // With no selection the symbol is empty, so only instances and screens whose
                // symbol is empty would match.
                var symoblFull = SelectedETF?.ETFSymbol ?? string.Empty;
                //更新本地创建的运行着的ETF
                var instanceVMs = ETFViewModel.GetLocalCreatedRunningETFArbInstance().Where(x => x.SymbolFull == symoblFull).Select(x => x as ETFInstanceViewModel).ToList();
                instanceVMs.ForEach(x =>
                {
                    x.FundCompanyFeeRate = FundCompanyFeeRate;
                });

                //更新本地创建的其它自服务界面
                var selfTradeVMs = S_SelfTradeVMs.Where(x => x.SelectedETF?.ETFSymbol == symoblFull && x != this).ToList();
                selfTradeVMs.ForEach(x =>
                {
                    x.FundCompanyFeeRate = FundCompanyFeeRate;
                });
            }

        }

        private void ETFSelfTradeViewModel_ReorderEvent(Dictionary<string, string> obj)
        {
            // Passes the order list's reorder map to the basket trade so that the basket can
            // update its order numbers.
            this.BasketTrade.ReorderNosMap(obj);
        }

        private void MDViewModel_Updated(object sender, EventArgs e)
        {
        }

        private void BidAskBook_Updated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 页面销毁
        /// </summary>
        public void RemovedFromeFrame()
        {
            // Once removed from the registry, this instance is no longer refreshed by Serialize at
            // exit, so its entry is settled here. It is recorded if any order updates exist;
            // otherwise any stored entry is dropped.
            S_SelfTradeVMs.Remove(this);


            //提交的单子数大于0，则序列化保存。
            if (((ETFSelfTradeOrderListViewModel)TradeComprehensive.OnlineTradeOrderList).GetViewOrderUpdates().Count > 0)
            {
                RecordSerialize();
            }
            else
            {
                //提交的单子数为0，则无需保存。
                if (!string.IsNullOrEmpty(InstanceID) && S_SerializeDic.ContainsKey(InstanceID))
                {
                    S_SerializeDic.Remove(InstanceID);
                }
            }

            // Clearing the selection runs OnSelectedETFChanged, which releases the ETF's
            // market-data subscriptions and resets the basket trade.
            SelectedETF = null;

            StopRefreshPNLTimer();

            // TradeComprehensive is disposed last because the steps above still read its order
            // list and account.
            TradeComprehensive.Dispose();
        }
        public bool PrevRemoveConfirm()
        {
            // Returns true only when the user answers Yes. Closing the dialog any other way keeps
            // the screen.
            bool ret = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToCloseIt"), ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, true) == System.Windows.MessageBoxResult.Yes;

            return ret;
        }


        public void AddedToFrame()
        {
            // Registration happens here, not in the constructor, so only screens actually placed
            // in a frame take part in Serialize and fee propagation.
            S_SelfTradeVMs.Add(this);
        }

        public void SetAccount(string account, string acctType)
        {
            // Hands the account to the trade panel. The basket trade follows only through the
            // AccountChanged subscription made in the constructor.
            TradeComprehensive.AccountComprehensiveInfo.SetAccount(account, acctType);
        }

        private void TradeComprehensive_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When the widget set is replaced, the purchase/redeem order gets the ETF list again.
            // This covers the list arriving before the widgets, while QueryETFList covers the
            // opposite order.
            if (e.PropertyName == "Widgets")
            {
                if (ETFList != null && TradeComprehensive.Widgets != null)
                {
                    var widget = TradeComprehensive.Widgets.FirstOrDefault(y => y is ETFPurchaseRedeemTradeWidgetViewModel);
                    if (widget != null)
                    {
                        ((ETFPurchaseRedeemOrderViewModel)widget.Order).ETFList = ETFList;
                    }
                }
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            OnAccountChanged();
        }

        private void OnAccountChanged()
        {
            // No current account sends empty strings for both the account type and the account.
            BasketTrade.SetAccount(TradeComprehensive.AccountComprehensiveInfo.CurrentAccount != null ? TradeComprehensive.AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty,
                                                        TradeComprehensive.AccountComprehensiveInfo.CurrentAccount != null ? TradeComprehensive.AccountComprehensiveInfo.CurrentAccount.Account : string.Empty);

        }

        private ICommand _SetFundCompanyFeeRateCommand;
        /// <summary>
        /// 设置交易所手续费命令
        /// </summary>
        public ICommand SetFundCompanyFeeRateCommand
        {
            get
            {
                // Created once on first access through ??=, then reused.
                _SetFundCompanyFeeRateCommand ??= new RelayCommand((object param) =>
                                             {
                                                 ETFFundCompanyFeeRateSetViewModel feeSetVM = new ETFFundCompanyFeeRateSetViewModel(FundCompanyFeeRate);
                                                 DefaultWindow win = new DefaultWindow
                                                 {
                                                     Title = ResourcesHelper.GetResource("Res_SettingTransactionFeeRateOfFundCompany"),
                                                     Content = feeSetVM,
                                                     WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                                                     ResizeMode = System.Windows.ResizeMode.NoResize,
                                                     Width = 320,
                                                     Height = 180
                                                 };

                                                 win.Loaded += (o, e) =>
                                                 {
                                                     // After the dialog loads, the input named "_fee" is
                                                     // found and focused so the rate can be typed at
                                                     // once.
                                                     FrameworkElement feeSetTextBox = WPFHelper.FindElement<FrameworkElement>(win, "_fee");
                                                     if (feeSetTextBox != null)
                                                     {
                                                         feeSetTextBox.Focus();
                                                     }
                                                 };

                                                 feeSetVM.RequestClose += (o, s) =>
                                                 {
                                                     win.Close();
                                                 };

                                                 feeSetVM.ConfirmEvent += async (o, e) =>
                                                 {
                                                     //保存
                                                     double feeRate = (o as ETFFundCompanyFeeRateSetViewModel).FeeRate;
                                                     // An unchanged rate saves nothing. A new rate is
                                                     // stored under the "ETF_FEE" group with key "ETF_"
                                                     // plus the selected symbol.
                                                     if (feeRate != FundCompanyFeeRate)
                                                     {
                                                         Dictionary<string, string> items = new Dictionary<string, string>();
                                                         string etfSymbol = SelectedETF?.ETFSymbol ?? string.Empty;
                                                         string feekey = "ETF_" + etfSymbol;
                                                         items[feekey] = feeRate.ToString();
                                                         var ret = await WCATSWPF.CATSAdapter.CATSAwaitAdapter.SaveSystemParam("ETF_FEE", items);
                                                         // The property changes only after the save succeeds.
                                                         // That change then reaches other screens and
                                                         // instances through
                                                         // ETFSelfTradeViewModel_PropertyChanged.
                                                         if (ret.nRetCode == 0)
                                                         {
                                                             FundCompanyFeeRate = feeRate;
                                                         }
                                                         else
                                                         {
                                                             // The failure message is shown through the
                                                             // dispatcher because the await may have resumed on
                                                             // another thread.
                                                             await Application.Current.Dispatcher.BeginInvoke(() =>
                                                             {
                                                                 MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToSetTransactionFeeRateOfFundCompany", WordsType.Colon | WordsType.Space) + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                                                             });
                                                         }

                                                     }
                                                 };

                                                 win.ShowDialog();
                                             });
                return _SetFundCompanyFeeRateCommand;
            }
        }


        private async void OnSelectedETFChanged()
        {
            // Resets the basket count and points the basket trade at the new symbol, or at an
            // empty one when the selection is cleared.
            BasketTradeParam.BasketCount = 0;
            BasketTrade.SetETFSymbol(SelectedETF != null ? SelectedETF.ETFSymbol : string.Empty);
            SelectedETFEarning = SelectedETF != null ? ExpectEarnings.FirstOrDefault(x => x.SymbolFull == SelectedETF.ETFSymbol) : null;
            // Supported only if ETFList has an entry whose FundId_jy equals the symbol, with
            // Publish == 1 and CreationRedemption < 4. For example, CreationRedemption 3 gives
            // true and 4 gives false.
            IsETFSupportCreateRedeem = SelectedETF != null ? ETFList.Exists(x => x.FundId_jy == SelectedETF.ETFSymbol && x.Publish == 1 && x.CreationRedemption < 4) : false;
            //根据ETF代码，查询手续费等参数
            string etfSymbol = SelectedETF?.ETFSymbol ?? string.Empty;
            string feeKey = "ETF_" + etfSymbol;
            // The fee key matches the one written by SetFundCompanyFeeRateCommand, so a rate saved
            // earlier for this ETF is read back here.
            var queryResult = await WCATSWPF.CATSAdapter.CATSAwaitAdapter.QuerySystemParamDic("ETF_FEE", feeKey);
            if (queryResult.nRetCode == 0)
            {
                var dict = queryResult.retVal;
                if (dict.ContainsKey(feeKey))
                {
                    // A failed query or a missing key leaves FundCompanyFeeRate as it was, so the
                    // previous ETF's rate can stay in effect.
                    FundCompanyFeeRate = dict[feeKey].ToDouble(FundCompanyFeeRate);
                }
            }

            // Subscription changes and the tab header update run on the UI dispatcher, after the
            // fee query.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (SelectedETF != null && !string.IsNullOrEmpty(SelectedETF.ETFSymbol))
                {
                    // Resubscribes only when the symbol actually differs, so choosing the same ETF
                    // again keeps the existing subscriptions.
                    if (CommonMD == null || CommonMD.SymbolFull != SelectedETF.ETFSymbol)
                    {
                        // Old subscriptions are unregistered and released before new ones are
                        // taken, so each screen holds at most one pair.
                        if (CommonMD != null)
                        {
                            CommonMD.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                            BBViewModel.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);

                            CATSQueryMDAdapter.UnSubCommonMD(CommonMD);
                            CATSQueryMDAdapter.UnSubBidAsk(BBViewModel);
                        }
                        CommonMD = CATSQueryMDAdapter.SubCommonMD(SelectedETF.ETFSymbol);
                        BBViewModel = CATSQueryMDAdapter.SubBidAsk(SelectedETF.ETFSymbol);

                        CommonMD.RegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                        BBViewModel.RegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
                    }
                }
                else if (CommonMD != null)
                {
                    CommonMD.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                    BBViewModel.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);

                    CATSQueryMDAdapter.UnSubCommonMD(CommonMD);
                    CATSQueryMDAdapter.UnSubBidAsk(BBViewModel);
                    CommonMD = null;
                    BBViewModel = null;
                }
                if (TabVM != null)
                {
                    // The tab shows the commodity name of the selected ETF, or the resource key
                    // for the default title when nothing is selected.
                    TabVM.Header = SelectedETF != null ? WHelper.GetCommodityName(SelectedETF.ETFSymbol) : "Res_SelfServiceCommissionOfETF";
                }
            });
        }

        /// <summary>
        /// 查询ETF列表。
        /// </summary>
        private void QueryETFList()
        {
            try
            {
                // Runs asynchronously. Its callback may come from another thread, so the list is
                // built and assigned through the dispatcher.
                CATSBizManager.GetInstance().GetCatsMDManager().QueryETFList(x =>
                              {
                                  if (x.nRetCode == 0)
                                  {

                                      Application.Current.Dispatcher.BeginInvoke(() =>
                                  {
                                      List<ETFInfoViewModel> tmp = new List<ETFInfoViewModel>();
                                      x.retVal.ForEach(litem =>
                                  {
                                      // Each backend row becomes a view model keyed by
                                      // m_sFundId_jy. The publish and create/redeem fields are the
                                      // ones OnSelectedETFChanged later tests.
                                      ETFInfoViewModel e = new ETFInfoViewModel(litem.m_sFundId_jy);
                                      e.FundId_jy = litem.m_sFundId_jy;//掘金代码
                                      e.FundId_ss = litem.m_sFundId_ss;//恒生代码
                                      e.CreationRedemptionUnit = litem.m_nCreationRedemptionUnit;
                                      e.Publish = litem.m_nPublish;
                                      e.CreationRedemption = litem.m_nCreationRedemption;
                                      tmp.Add(e);
                                  });
                                      WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug, "Request ETF list succeeded!");

                                      var view = CollectionViewSource.GetDefaultView(tmp);
                                      // Moving the default view to position -1 stops a bound
                                      // selector from choosing the first ETF by itself.
                                      view.MoveCurrentToPosition(-1);//不选默认ETF

                                      // Assigned before the widget update, so bindings and the
                                      // purchase/redeem order receive the same list instance.
                                      ETFList = tmp;//加下面的代码后，再赋值。
                                      if (TradeComprehensive.Widgets != null)
                                      {
                                          var widget = TradeComprehensive.Widgets.FirstOrDefault(y => y is ETFPurchaseRedeemTradeWidgetViewModel);
                                          if (widget != null)
                                          {
                                              ((ETFPurchaseRedeemOrderViewModel)widget.Order).ETFList = tmp;
                                          }
                                      }

                                      if (!string.IsNullOrEmpty(InitETFSymbol))
                                      {
                                          // Selects the ETF passed to the constructor once the
                                          // list is available. A symbol that is not in the list
                                          // selects nothing.
                                          SelectedETF = ETFList.FirstOrDefault(y => y.ETFSymbol == InitETFSymbol);
                                      }
                                  });
                                  }
                                  else
                                  {
                                      // A failed query is logged and shown to the user with the
                                      // backend error text, and the list stays null.
                                      WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, WCATSWPF.Const.LogShowType.MsgBox, $"ETF arbitrage -- self Commission", "Inquiry",
                                          "ETF Manifest load failed. Please try again later. error message:\n{0}", x.sErrorMsg);
                                  }
                              }
                , 0);

            }
            catch (CATSBizException ex)
            {
                // Only CATSBizException raised while starting the query is caught and logged.
                // Errors inside the callback are not handled here.
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug, $"query etf list exception: " + ex.Message + "！ ");
            }

        }
    }
}
