/*
 * Backs a trading screen limited to EQD and swap accounts, building on the HQ comprehensive view
 * model by narrowing its order list and position view with account-type filters. The account panel
 * is the hub: picking a position sets its account, and each account change decides whether the
 * stock white list shows, then re-runs both tab handlers so the open white-list, swap order
 * summary or split instruction tab gets the new account. Those tab view models are created lazily
 * on first selection. Commands refresh positions account by account with a two-second throttle,
 * open a modal order-change dialog, and parse a fixed-algo order's parameters into rows for a
 * bottom panel whose height the layout properties remember between showings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using CATSBizManager_CSharp;
using DordeRo.Controls;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCTradeComprehensiveViewModel : HQTradeComprehensiveViewModel
    {
        /// <summary>
        /// Indexes of the upper tab control: the account-change handler jumps to the current swap
        /// position tab, and the white-list tab triggers a lazy setup.
        /// </summary>
        private const int CurrentSwapPositionIndex = 0;
        private const int YesterdaySwapPositionIndex = 1;
                
        private const int WhiteListIndex = 3;

        /// <summary>
        /// Indexes of the lower tab control, checked in TabSelectBelowChanged to create and feed
        /// the swap order summary and split instruction view models.
        /// </summary>
        private const int SwapOrderIndex = 0;
        private const int SwapOrderSumIndex = 1;
        private const int SplitInstrIndex = 2;

        /// <summary>
        /// Keeps an order only when both tests pass: its CorrType counts as online per WHelper or
        /// is one of the two literal types, and its account type is EQD or swap. A null order is
        /// rejected.
        /// </summary>
        public bool OrderFilter(OrderUpdateViewModel order)
        {
            if (order == null) return false;
            return (WHelper.IsOnlineOrder(order.CorrType) || order.CorrType == "UNKNOWN" || order.CorrType == "CORRTYPE_MANUALBATCH_ORDER") &&
                (CATSBizBase.IsEQDAcct(order.AcctType) || CATSBizBase.IsSWAPAcct(order.AcctType));
        }

        private OnlineTradeOrderListViewModel _OnlineOTCTradeOrderList;

        /// <summary>
        /// Built on first read with OrderFilter as its predicate, so every later read returns the
        /// same filtered list instead of the base class's.
        /// </summary>
        public override OnlineTradeOrderListViewModel OnlineTradeOrderList
        {
            get
            {
                if (_OnlineOTCTradeOrderList == null)
                {
                    _OnlineOTCTradeOrderList = new OnlineOTCTradeOrderListViewModel(OrderFilter);
                }
                return _OnlineOTCTradeOrderList;
            }
        }
        private OTCAccountComprehensiveInfoViewModel _OTCAccountComprehensiveInfo;
        /// <summary>
        /// Created on first read; the constructor reads this property to subscribe to
        /// AccountChanged, so the instance exists from construction on and all later reads share
        /// it.
        /// </summary>
        public override AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get
            {
                if (_OTCAccountComprehensiveInfo == null)
                {
                    _OTCAccountComprehensiveInfo = new OTCAccountComprehensiveInfoViewModel();
                }
                return _OTCAccountComprehensiveInfo;
            }
        }


        private OTCSwapOrderSumViewModel _SwapOrderSumVm;

        public OTCSwapOrderSumViewModel SwapOrderSumVm
        {
            get { return _SwapOrderSumVm; }
            set
            {
                UpdateProperty(ref _SwapOrderSumVm, value, nameof(SwapOrderSumVm));
            }
        }

        private OTCSplitInstructViewModel _SplitInstrVm;

        public OTCSplitInstructViewModel SplitInstrVm
        {
            get { return _SplitInstrVm; }
            set { UpdateProperty(ref _SplitInstrVm, value, nameof(SplitInstrVm)); }
        }


        private int _TradeDirectIndex = 0;

        public int TradeDirectIndex
        {
            get { return _TradeDirectIndex; }
            set
            {
                UpdateProperty(ref _TradeDirectIndex, value, nameof(TradeDirectIndex));
            }
        }

        private OTCAlgoTradeWidgetViewModel _AlgoTrade;

        /// <summary>
        /// Assigned by InitWidgets with the same instance placed in Widgets, giving bindings a
        /// typed handle to the algo widget. Change notice fires only when the reference differs.
        /// </summary>
        public OTCAlgoTradeWidgetViewModel AlgoTrade
        {
            get { return _AlgoTrade; }
            set
            {
                if (_AlgoTrade != value)
                {
                    _AlgoTrade = value;
                    OnPropertyChanged(nameof(AlgoTrade));
                }
            }
        }

        private OTCGetWhiteListSwapViewModel _WhiteListSwapVm;

        public OTCGetWhiteListSwapViewModel WhiteListSwapVm
        {
            get { return _WhiteListSwapVm; }
            set { UpdateProperty(ref _WhiteListSwapVm, value, nameof(WhiteListSwapVm)); }
        }

        private bool _ShowWhiteList = true;// false for a swap account, whose white list is not queried

        public bool ShowWhiteList
        {
            get { return _ShowWhiteList; }
            set { UpdateProperty(ref _ShowWhiteList, value, nameof(ShowWhiteList)); }
        }

        /// <summary>
        /// The position view is built before the widgets; each step returns early when its target
        /// already exists, so a repeat call changes nothing.
        /// </summary>
        protected override void OnFiristLoad()
        {
            InitPositionView();
            InitWidgets();

        }

        public override int LayoutRegionCount
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// Runs only while Widgets is null, so the single algo widget is created once; AlgoTrade is
        /// then pointed at that same object.
        /// </summary>
        protected override void InitWidgets()
        {
            if (Widgets == null)
            {
                ObservableCollection<TradeWidgetBaseViewModel> _Widgets = new ObservableCollection<TradeWidgetBaseViewModel>();
                TradeWidgetBaseViewModel adtradewidget = new OTCAlgoTradeWidgetViewModel();
                _Widgets.Add(adtradewidget);
                this.Widgets = _Widgets;

                AlgoTrade = adtradewidget as OTCAlgoTradeWidgetViewModel;
            }
        }

        /// <summary>
        /// Wraps the shared position collection from CATSAssetAdapter, passing its sync lock to
        /// SafeCreateView together with the collection.
        /// </summary>
        protected override void InitPositionView()
        {
            if (PositionView == null)
            {
                var syncView = SyncNeedListCollecitonView.SafeCreateView(CATSAssetAdapter.Singleton.GetPositionCollection(), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
                // Inside DeferRefresh the live filtering flag, the filter and the grouping are
                // applied together, and the view refreshes once when the block is disposed rather
                // than after each setting.
                using (syncView.DeferRefresh())
                {
                    syncView.IsLiveFiltering = true;
                    syncView.Filter = item =>
                    {
                        var pos = item as BasePositionViewModel;
                        // Items that are not positions, and positions whose account is neither EQD
                        // nor swap, drop out of the view.
                        return pos != null && (CATSBizBase.IsEQDAcct(pos.AccountType) || CATSBizBase.IsSWAPAcct(pos.AccountType));
                    };
                    // Rows are grouped by the AcctDesc property, one group per account
                    // description.
                    syncView.GroupDescriptions.Add(new PropertyGroupDescription("AcctDesc"));
                }
                // Position -1 leaves no current item, so the view opens with no position selected.
                syncView.MoveCurrentToPosition(-1);
                PositionView = syncView;
            }

        }


        public AccountEQDAssetCollection EQDAssets { get; private set; }

        public AccountEQDAndSWAPFundCollection EQDAndSWAPFunds { get; private set; }
        public AccountEQDAssetSummaryCollection RMBSummarys { get; private set; }
        public AccountEQDAssetSummaryCollection HKDSummarys { get; private set; }
        public AccountEQDAssetSummaryCollection USDSummarys { get; private set; }

        /// <summary>
        /// Subscribes the EQD and swap fund collection and the RMB, HKD and USD summary collections
        /// from CATSAssetAdapter, then wires the account and position-selection events before
        /// deciding the white list's visibility for any account already set.
        /// </summary>
        public OTCTradeComprehensiveViewModel()
        {
            EQDAndSWAPFunds = CATSAssetAdapter.Singleton.SubEQDAndSWAPFunds();
            RMBSummarys = CATSAssetAdapter.Singleton.SubEQDAndSWAPRMBAssetSummary();
            HKDSummarys = CATSAssetAdapter.Singleton.SubEQDHKDAssetSummary();
            USDSummarys = CATSAssetAdapter.Singleton.SubEQDUSDAssetSummary();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            SelectedPositionItemChanged += TradeOTCComprehensiveViewModel_SelectedPositionItemChanged;

            // Starts empty so the parameter panel has a collection to bind before any order's
            // parameters are shown.
            OTCFixAlgoParam = new ObservableCollection<BaseOTCFixAlgoParam>();

            LayoutInvisible();

            // The stock white list is queried only for an account that is not a swap account.
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                if (CATSBizBase.IsSWAPAcct(AccountComprehensiveInfo.CurrentAccount.AcctType))
                {
                    ShowWhiteList = false;
                }
                else
                    ShowWhiteList = true;
            }

        }

        /// <summary>
        /// Selecting a position switches the account panel to that position's account; a blank type
        /// or account is ignored, so the current account stays.
        /// </summary>
        private void TradeOTCComprehensiveViewModel_SelectedPositionItemChanged(string acctType, string account)
        {
            if (!string.IsNullOrWhiteSpace(acctType) && !string.IsNullOrWhiteSpace(account))
            {
                AccountComprehensiveInfo.SetAccount(account, acctType);
            }
        }

        /// <summary>
        /// With no current account the visibility flag and upper tab are left as they were, but
        /// both tab handlers still run.
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            // The stock white list is queried only for a non-swap account; a swap account opens the
            // swap position tab.
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                if (CATSBizBase.IsSWAPAcct(AccountComprehensiveInfo.CurrentAccount.AcctType))
                {
                    ShowWhiteList = false;
                    // Going through the property calls TabSelectAboveChanged when the index really
                    // changes, and the explicit call below repeats it. Example: a swap account
                    // chosen while the white-list tab (3) is open sets ShowWhiteList to false and
                    // the index to 0, and the handler does nothing for 0.
                    TabSelectedIndexAbove = CurrentSwapPositionIndex;
                }
                else
                    ShowWhiteList = true;
            }


            // Called directly because the indexes may be unchanged and the property setters only
            // react to changes; this hands the new account to whichever tab is open, so an open
            // swap order summary is refreshed again.
            TabSelectBelowChanged(TabSelectedIndexBelow);
            TabSelectAboveChanged(_TabSelectedIndexAbove);
        }


        private int _TabSelectedIndexAbove = 0;


        /// <summary>
        /// The tab handler runs before PropertyChanged is raised, so any view model it creates
        /// lazily already exists when listeners see the new index.
        /// </summary>
        public int TabSelectedIndexAbove
        {
            get
            {
                return _TabSelectedIndexAbove;

            }
            set
            {
                if (_TabSelectedIndexAbove != value)
                {
                    _TabSelectedIndexAbove = value;

                    TabSelectAboveChanged(value);

                    OnPropertyChanged(nameof(TabSelectedIndexAbove));
                }
            }
        }

        private int _TabSelectedIndexBelow = 0;
        /// <summary>
        /// Same pattern as the upper index: a new value first loads that lower tab, then notifies.
        /// </summary>
        public int TabSelectedIndexBelow
        {
            get
            {
                return _TabSelectedIndexBelow;

            }
            set
            {
                if (_TabSelectedIndexBelow != value)
                {
                    _TabSelectedIndexBelow = value;

                    TabSelectBelowChanged(value);

                    OnPropertyChanged(nameof(TabSelectedIndexBelow));
                }
            }
        }

        /// <summary>
        /// Only the white-list index does anything; its view model is made on first visit and kept,
        /// even after switching to a swap account.
        /// </summary>
        private void TabSelectAboveChanged(int index)
        {
            if (index == WhiteListIndex)
            {
                //股票白名单
                if (WhiteListSwapVm == null)
                {
                    WhiteListSwapVm = new OTCGetWhiteListSwapViewModel();
                }
                // The white list is queried only while it is shown, so never for a swap account.
                if (ShowWhiteList)
                {
                    WhiteListSwapVm.CurrentAccount = this.AccountComprehensiveInfo.CurrentAccount;
                }
            }
        }

        private void TabSelectBelowChanged(int index)
        {
            // The summary view model and its PreSplitSuccessed hook are made once, on first visit;
            // the hook refreshes the split instruction list only if that tab has been opened,
            // since SplitInstrVm stays null until then.
            if (index == SwapOrderSumIndex)
            {
                if (SwapOrderSumVm == null)
                {
                    SwapOrderSumVm = new OTCSwapOrderSumViewModel();
                    SwapOrderSumVm.PreSplitSuccessed += (o, e) =>
                        {
                            SplitInstrVm?.RefreshCommand.Execute(null);
                        };
                }
                // Every visit and every account change hands over the current account and runs the
                // refresh with the argument "1".
                SwapOrderSumVm.CurrentAccount = this.AccountComprehensiveInfo.CurrentAccount;
                SwapOrderSumVm?.RefreshCommand.Execute("1");

            }
            else if (index == SplitInstrIndex)
            {
                // The split instruction view model gets the current account, but no refresh is run
                // here.
                if (SplitInstrVm == null)
                {
                    SplitInstrVm = new OTCSplitInstructViewModel();
                }
                SplitInstrVm.CurrentAccount = this.AccountComprehensiveInfo.CurrentAccount;
            }

        }

        /// <summary>
        /// Enter in the summary's symbol box reruns the same refresh as selecting the tab, then
        /// drops keyboard focus; nothing is refreshed if the summary tab was never opened.
        /// </summary>
        public void SwapOrderSumSymbol_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                SwapOrderSumVm?.RefreshCommand.Execute("1");
                Keyboard.ClearFocus();
            }
        }

        /// <summary>
        /// Set true before RefreshPositionCommand's account loop and false after it.
        /// </summary>
        private bool _IsQueryingPosition;

        public bool IsQueryingPosition
        {
            get { return _IsQueryingPosition; }
            set
            {
                if (_IsQueryingPosition != value)
                {
                    _IsQueryingPosition = value;
                    OnPropertyChanged(nameof(IsQueryingPosition));
                }
            }
        }

        /// <summary>
        /// Time the last position refresh finished; MinValue means none has run yet.
        /// </summary>
        private DateTime _LatestRefreshPosTime = DateTime.MinValue;

        private ICommand _RefreshPositionCommand;
        public ICommand RefreshPositionCommand
        {
            get
            {
                if (_RefreshPositionCommand == null)
                {
                    _RefreshPositionCommand = new RelayCommand(async (param) =>
                    {
                        // Throttle: a click runs only if no refresh has finished yet or the last
                        // one ended at least two seconds ago. Example: finished at t, a click at
                        // t+1.5 s is dropped, one at t+2 s runs.
                        if (_LatestRefreshPosTime == DateTime.MinValue || (DateTime.Now - _LatestRefreshPosTime).TotalSeconds >= 2)
                        {
                            IsQueryingPosition = true;

                            // The account list is read on the calling thread before the work moves
                            // to the thread pool.
                            var modelAccts = this.AccountComprehensiveInfo.GetAccountList();

                            await Task.Run(async () =>
                                {
                                    // Accounts are refreshed one at a time, each awaited and
                                    // followed by a one-second pause, so three accounts take at
                                    // least three seconds plus the calls themselves.
                                    foreach (var modelAcct in modelAccts)
                                    {
                                        await CATSUtilityAdapter.RefreshPosition(modelAcct.AcctType, modelAcct.Account);
                                        Thread.Sleep(1000);
                                    }

                                    // Cleared from the pool thread once the loop ends; if a
                                    // refresh throws, the await faults and neither this reset nor
                                    // the timestamp below is reached.
                                    this.IsQueryingPosition = false;
                                });

                            // Stamped after completion, so the two-second gap counts from when the
                            // last loop ended.
                            _LatestRefreshPosTime = DateTime.Now;
                        }
                    }
                        );
                }
                return _RefreshPositionCommand;
            }
        }

        private bool _IsQueryingWhiteList;
        public bool IsQueryingWhiteList
        {
            get
            {
                return _IsQueryingWhiteList;
            }
            set
            {
                if (_IsQueryingWhiteList != value)
                {
                    _IsQueryingWhiteList = value;
                    OnPropertyChanged(nameof(IsQueryingWhiteList));
                }
            }
        }
        private ICommand _RefreshWhiteListCommand;

        public ICommand RefreshWhiteListCommand
        {
            get
            {
                if (_RefreshWhiteListCommand == null)
                {
                    _RefreshWhiteListCommand = new RelayCommand(
                        (param) =>
                        {
                        });
                }
                return _RefreshWhiteListCommand;
            }
        }

        ICommand _ChangedOrderCommand;
        public ICommand ChangedOrderCommand
        {
            get
            {
                if (_ChangedOrderCommand == null)
                {
                    // Parameters that are not an OrderUpdateViewModel are ignored.
                    _ChangedOrderCommand = new RelayCommand(param =>
                    {
                        OrderUpdateViewModel order = param as OrderUpdateViewModel;
                        if (order != null)
                        {
                            ChangedOrder(order);
                        }
                    });
                }
                return _ChangedOrderCommand;
            }
        }

        /// <summary>
        /// Shows the order-change form modally, centred over the main window at a fixed 500 by 535
        /// size; ShowDialog blocks, so the method returns only after the window closes, by the user
        /// or through the form's RequestClosing.
        /// </summary>
        public void ChangedOrder(OrderUpdateViewModel item)
        {
            OTCChangeOrderViewModel message = new OTCChangeOrderViewModel(item);

            DefaultWindow win = new DefaultWindow();
            win.Title = ResourcesHelper.GetResource("Res_Modifyorder");
            win.ShowInTaskbar = false;
            win.ResizeMode = ResizeMode.NoResize;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            win.Owner = Application.Current.MainWindow;
            win.Padding = new Thickness(0, 0, 0, 0);
            win.Width = 500;
            win.Height = 535;
            win.Content = message;//商业订单  修改订单面板
            win.Loaded += (o, e) =>
                {
                    //担心是由于布局（动态创父级TabItem）导致弹出窗口后聚焦在其他的控件上，因此再次把聚焦事件加到Dispatcher队列中
                    Task.Delay(50).ContinueWith(t =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                //股权修改订单面板聚焦处理
                                DoubleUpDown control = WPFHelper.FindElement<DoubleUpDown>(win, "_inputamountapply");
                                if (control != null)
                                {
                                    control.Focus();
                                }
                            });
                    });
                };
            // The form asks to close through this event, and the window itself is closed here.
            message.RequestClosing += (o, e) =>
            {
                win.Close();
            };
            win.ShowDialog();
        }


        private bool _Layout_IsBottomSideVisible = false;
        /// <summary>
        /// Showing the bottom panel restores the last remembered height, and hiding sets the row to
        /// zero. The field is set first, so the zero written on hiding is not remembered by
        /// AlgoParamLayout_BottomRowHeight.
        /// </summary>
        public bool Layout_IsBottomSideVisible
        {
            get
            {
                return _Layout_IsBottomSideVisible;
            }
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged(nameof(Layout_IsBottomSideVisible));

                    if (value == true)
                    {
                        AlgoParamLayout_BottomRowHeight = _AlgoParamLayout_LastBottomRowHeight;
                    }
                    else
                    {
                        AlgoParamLayout_BottomRowHeight = new GridLength(0);
                    }
                }
            }
        }


        /// <summary>
        /// Remembered height for the next showing, starting at 185 pixels, while the row itself
        /// starts collapsed at zero.
        /// </summary>
        private GridLength _AlgoParamLayout_LastBottomRowHeight = new GridLength(185, GridUnitType.Pixel);
        private GridLength _AlgoParamLayout_BottomRowHeight = new GridLength(0, GridUnitType.Pixel);
        public GridLength AlgoParamLayout_BottomRowHeight
        {
            get
            {
                return _AlgoParamLayout_BottomRowHeight;
            }
            set
            {
                if (_AlgoParamLayout_BottomRowHeight != value)
                {
                    _AlgoParamLayout_BottomRowHeight = value;
                    OnPropertyChanged(nameof(AlgoParamLayout_BottomRowHeight));

                    // Heights are remembered only while the panel is visible. Example: a set to
                    // 240 px is kept, hiding writes 0 without remembering it, and showing again
                    // restores 240.
                    if (Layout_IsBottomSideVisible == true)
                    {
                        // An Auto length whose Value is not 1 is stored as a pixel length of that
                        // Value; any other length, including Auto with Value 1, is stored as it
                        // is.
                        if (value.IsAuto == true && value.Value != 1)
                        {
                            _AlgoParamLayout_LastBottomRowHeight = new GridLength(value.Value);
                        }
                        else
                        {
                            _AlgoParamLayout_LastBottomRowHeight = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order number whose algo parameters the bottom panel shows; set by
        /// ShowOTCFixAlgoParamCommand and emptied by CloseOTCFixAlgoParamCommand.
        /// </summary>
        public string CurrentOrderNo
        {
            get
            {
                return _CurrentOrderNo;
            }
            set
            {
                if (_CurrentOrderNo != value)
                {
                    _CurrentOrderNo = value;
                    OnPropertyChanged(nameof(CurrentOrderNo));
                }
            }
        }
        private string _CurrentOrderNo = string.Empty;

        /// <summary>
        /// The setter raises a change on every assignment without comparing; the show command
        /// replaces the contents rather than the collection.
        /// </summary>
        public ObservableCollection<BaseOTCFixAlgoParam> OTCFixAlgoParam
        {
            get
            { return _OTCFixAlgoParam; }
            set
            {
                _OTCFixAlgoParam = value;
                OnPropertyChanged(nameof(OTCFixAlgoParam));
            }
        }
        private ObservableCollection<BaseOTCFixAlgoParam> _OTCFixAlgoParam;

        /// <summary>
        /// The bottom panel follows this flag on every set, not only on a change, so
        /// Layout_IsBottomSideVisible is pushed again even when the flag already holds the value.
        /// </summary>
        public bool IsShowingOTCFixAlgoParam
        {
            get
            { return _IsShowingOTCFixAlgoParam; }
            set
            {
                if (_IsShowingOTCFixAlgoParam != value)
                {
                    _IsShowingOTCFixAlgoParam = value;
                    OnPropertyChanged(nameof(IsShowingOTCFixAlgoParam));
                }

                if (_IsShowingOTCFixAlgoParam)
                {
                    Layout_IsBottomSideVisible = true;
                }
                else
                {
                    Layout_IsBottomSideVisible = false;
                }
            }
        }
        private bool _IsShowingOTCFixAlgoParam;

        ICommand _ShowOTCFixAlgoParamCommand;
        public ICommand ShowOTCFixAlgoParamCommand
        {
            get
            {
                if (_ShowOTCFixAlgoParamCommand == null)
                {
                    // Declared outside the lambda, so one array variable is shared by every run of
                    // the command.
                    object[] values = null;
                    _ShowOTCFixAlgoParamCommand = new RelayCommand((param) =>
                    {
                        // Expects exactly two items, the order number first and then the value
                        // IsEQDFixAlgoOrder inspects; anything else is ignored without changing
                        // the panel.
                        values = param as object[];
                        if (values == null || values.Count() != 2)
                            return;

                        Dictionary<string, string> paramDictionary = null;
                        if (!OTCAlgoTradeHelper.IsEQDFixAlgoOrder(values[1]?.ToString(), out paramDictionary))
                            return;

                        // A recognised order with no parameters leaves the panel and its rows
                        // unchanged.
                        if (paramDictionary != null && paramDictionary.Count > 0)
                        {
                            IsShowingOTCFixAlgoParam = true;
                            CurrentOrderNo = values[0]?.ToString(); ;

                            List<BaseOTCFixAlgoParam> list = new List<BaseOTCFixAlgoParam>();
                            foreach (var p in paramDictionary)
                            {
                                // Blank values are skipped; all other keys are copied as they are,
                                // except the begin and end times, which each become a day row and
                                // a time row.
                                if (!string.IsNullOrWhiteSpace(p.Value))
                                {
                                    if (p.Key != OTCAlgoTradeHelper.OrderParamKey_BeginTime && p.Key != OTCAlgoTradeHelper.OrderParamKey_EndTime)
                                    {
                                        list.Add(new BaseOTCFixAlgoParam() { ParamName = p.Key, ParamValue = p.Value });
                                    }
                                    else if (p.Key == OTCAlgoTradeHelper.OrderParamKey_BeginTime)
                                    {
                                        // The stamp is parsed as yyyyMMdd-HH:mm:ss with
                                        // DateTime.MinValue as fallback; without the local-time
                                        // key, eight hours are added. Example: 01:30:00 becomes
                                        // 09:30:00 on the same day, while 20:00:00 becomes
                                        // 04:00:00 and the day row shows the next date.
                                        DateTime time = paramDictionary.ContainsKey(OTCAlgoTradeHelper.OrderParamKey_LocalTime) ?
                                      p.Value.ToDateTime("yyyyMMdd-HH:mm:ss", DateTime.MinValue) :
                                      p.Value.ToDateTime("yyyyMMdd-HH:mm:ss", DateTime.MinValue).AddHours(8);

                                        BaseOTCFixAlgoParam NewBeginDay = new BaseOTCFixAlgoParam();
                                        NewBeginDay.ParamName = OTCAlgoTradeHelper.ParamName_BeginDay;
                                        NewBeginDay.ParamValue = time.ToString("yyyyMMdd");

                                        BaseOTCFixAlgoParam NewBeginTime = new BaseOTCFixAlgoParam();
                                        NewBeginTime.ParamName = OTCAlgoTradeHelper.ParamName_BeginTime;
                                        NewBeginTime.ParamValue = time.ToString("HH:mm:ss");

                                        list.Add(NewBeginDay);
                                        list.Add(NewBeginTime);
                                    }
                                    else if (p.Key == OTCAlgoTradeHelper.OrderParamKey_EndTime)
                                    {
                                        // Same parse and eight-hour rule as the begin time,
                                        // producing the end day and end time rows.
                                        DateTime time = paramDictionary.ContainsKey(OTCAlgoTradeHelper.OrderParamKey_LocalTime) ?
                                        p.Value.ToDateTime("yyyyMMdd-HH:mm:ss", DateTime.MinValue) :
                                        p.Value.ToDateTime("yyyyMMdd-HH:mm:ss", DateTime.MinValue).AddHours(8);

                                        BaseOTCFixAlgoParam NewEndDay = new BaseOTCFixAlgoParam();
                                        NewEndDay.ParamName = OTCAlgoTradeHelper.ParamName_EndDay;
                                        NewEndDay.ParamValue = time.ToString("yyyyMMdd");

                                        BaseOTCFixAlgoParam NewEndTime = new BaseOTCFixAlgoParam();
                                        NewEndTime.ParamName = OTCAlgoTradeHelper.ParamName_EndTime;
                                        NewEndTime.ParamValue = time.ToString("HH:mm:ss");

                                        list.Add(NewEndDay);
                                        list.Add(NewEndTime);
                                    }
                                }
                            }

                            // For the dynamic algo the participate-rate row is renamed to
                            // ParamName_MaxPartRate, so DisplayName no longer maps it and shows
                            // that name directly.
                            if (list.FirstOrDefault(x => x.ParamName == OTCAlgoTradeHelper.OrderParamKey_AlgoID && x.ParamValue == OTCAlgoTradeHelper.AlgoID_Dynamic) != null)
                            {
                                BaseOTCFixAlgoParam MinParRateParam = list.FirstOrDefault(x => x.ParamName == OTCAlgoTradeHelper.OrderParamKey_ParticipateRate);
                                if (MinParRateParam != null)
                                {
                                    MinParRateParam.ParamName = OTCAlgoTradeHelper.ParamName_MaxPartRate;
                                }
                            }

                            // Old rows are cleared and the new ones added while holding
                            // _SyncShowOTCFixAlgoParamObj.
                            lock (_SyncShowOTCFixAlgoParamObj)
                            {
                                OTCFixAlgoParam.Clear();
                                OTCFixAlgoParam.AddRange(list);
                            }
                        }
                    });
                }
                return _ShowOTCFixAlgoParamCommand;
            }
        }


        /// <summary>
        /// Lock object taken only around the parameter row replacement.
        /// </summary>
        object _SyncShowOTCFixAlgoParamObj = new object();

        ICommand _CloseOTCFixAlgoParamCommand;
        public ICommand CloseOTCFixAlgoParamCommand
        {
            get
            {
                if (_CloseOTCFixAlgoParamCommand == null)
                {
                    // Hides the bottom panel, which collapses its row, and clears the order
                    // number; the rows stay in OTCFixAlgoParam until the next show replaces them.
                    _CloseOTCFixAlgoParamCommand = new RelayCommand((o) =>
                    {
                        IsShowingOTCFixAlgoParam = false;
                        CurrentOrderNo = "";
                    });
                }
                return _CloseOTCFixAlgoParamCommand;
            }
        }
    }//End Class

    /// <summary>
    /// One name and value row for the fixed-algo parameter panel.
    /// </summary>
    public class BaseOTCFixAlgoParam
    {
        public string ParamName { get; set; }
        public string ParamValue { get; set; }
        /// <summary>
        /// Maps the four known order parameter keys to their display names; any other ParamName,
        /// such as the day and time rows built by the show command, is returned unchanged.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (ParamName == OTCAlgoTradeHelper.OrderParamKey_AlgoID)
                {
                    return OTCAlgoTradeHelper.ParamName_AlgoId;
                }
                else if (ParamName == OTCAlgoTradeHelper.OrderParamKey_ParticipateRate)
                {
                    return OTCAlgoTradeHelper.ParamName_ParticipateRate;
                }
                else if (ParamName == OTCAlgoTradeHelper.OrderParamKey_MinPartRate)
                {
                    return OTCAlgoTradeHelper.ParamName_MinPartRate;
                }
                else if (ParamName == OTCAlgoTradeHelper.OrderParamKey_QtyExposed)
                {
                    return OTCAlgoTradeHelper.ParamName_QtyExposed;
                }
                return ParamName;
            }
        }
    }




}//End Namespace
