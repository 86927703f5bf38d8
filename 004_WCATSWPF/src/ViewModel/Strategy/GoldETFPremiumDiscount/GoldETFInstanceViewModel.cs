/*
 * Holds the instance's view state and one-time setup. Init runs once under a lock: it creates the
 * account selectors and both trade widget groups, subscribes market data for SymbolFull, pushes
 * the accounts and the symbol into the widgets, sets the order filters and starts a 0.5 s timer
 * that keeps the run log scrolled to its last row. Market data fills the GW limit-price widgets
 * with a price. When no usable price exists yet, a refresh handler is registered, and the first
 * update for this symbol fills the widgets once. Hidden layout regions are revealed one per 10 ms
 * tick after load. Account changes re-propagate into the widgets and refresh the filters. The
 * float handler hosts the instance in its own window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using WCATSWPF.Common;
using WCATSWPF.View;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{ 
    public partial class GoldETFInstanceViewModel : StrategyInstanceViewModel, DordeRo.ICloseable, DordeRo.IFloatable
    {
        #region tab页

        private bool _IsPaused;
        public bool IsPaused
        {
            get
            {
                return _IsPaused;
            }
            set
            {
                this.UpdateProperty(ref _IsPaused, value, "IsPaused");
            }
        }

        /// <summary>
        /// The parameter is ignored; the result is true only while the strategy status is Running.
        /// </summary>
        public bool CanPauseResume(object param)
        {
            if (this.Status == StrategyStatus.Running)
                return true;
            else
                return false;
        }

        private string _TabTitle = string.Empty;
        public string TabTitle
        {
            get
            {
                return _TabTitle;
            }
            set
            {
                this.UpdateProperty(ref _TabTitle, value, "TabTitle");
            }
        }

        private bool _NeedToShow = true;
        /// <summary>
        /// Recomputed from Status in the property-change handler, and set to false after the user
        /// confirms closing.
        /// </summary>
        public bool NeedToShow
        {
            get
            {
                return _NeedToShow;
            }
            set
            {
                this.UpdateProperty(ref _NeedToShow, value, "NeedToShow");
            }
        }

        private bool _IsLocalCreatedInstance = false;
        /// <summary>
        /// 是否是本次程序启动后由本地创建的策略实例
        /// </summary>
        public bool IsLocalCreatedInstance
        {
            get
            {
                return _IsLocalCreatedInstance;
            }
            set
            {
                this.UpdateProperty(ref _IsLocalCreatedInstance, value, "IsLocalCreatedInstance");
            }
        }

        private string _ClientInfo = string.Empty;
        /// <summary>
        /// 策略发起方信息（如网关策略）
        /// </summary>
        public string ClientInfo
        {
            get
            {
                return _ClientInfo;
            }
            set
            {
                this.UpdateProperty(ref _ClientInfo, value, "ClientInfo");
            }
        }

        private bool _IsFloating;
        public bool IsFloating
        {
            get
            {
                return _IsFloating;
            }
            set
            {
                this.UpdateProperty(ref _IsFloating, value, "IsFloating");
            }
        }

        /// <summary>
        /// Stays true until a usable market price has filled the GW widgets once. Init sets it back
        /// to true before subscribing to market data.
        /// </summary>
        private bool NeedToFillPriceWithMarket { get; set; } = true;

        // 行情和盘口
        private CommonMDViewModel _mdViewModel;
        public CommonMDViewModel MDViewModel
        {
            get
            {
                return _mdViewModel;
            }
            set
            {
                this.UpdateProperty(ref _mdViewModel, value, "MDViewModel");
            }
        }

        private BidAskBookViewModel _bbViewModel;
        public BidAskBookViewModel BBViewModel
        {
            get
            {
                return _bbViewModel;
            }
            set
            {
                this.UpdateProperty(ref _bbViewModel, value, "BBViewModel");
            }
        }

        private int _TabYLGESSSelectedIndex;
        /// <summary>
        /// A real change re-applies the YLGESS position filter, which reacts only to the tab
        /// indices defined below.
        /// </summary>
        public int TabYLGESSSelectedIndex
        {
            get
            {
                return this._TabYLGESSSelectedIndex;
            }
            set
            {
                if (this._TabYLGESSSelectedIndex != value)
                {
                    this._TabYLGESSSelectedIndex = value;
                    OnPropertyChanged("TabYLGESSSelectedIndex");
                    UpdateYLGESSPositionFilter();
                }
            }
        }

        /// <summary>
        /// _syncInit guards _isInit so that the body of Init runs at most once, even if Init is
        /// called from several threads.
        /// </summary>
        object _syncInit = new object();
        private bool _isInit = false;
        /// <summary>
        /// These are the tab indices that UpdateYLGESSPositionFilter compares
        /// TabYLGESSSelectedIndex against.
        /// </summary>
        public static int YLGESSPositionKuCunIndex = 1;
        public static int YLGESSPositionIndex = 2;
        // runlog列表是否自动滚动到最后一条
        private bool _IsRunLogAutoScrollToLast = true;
        /// <summary>
        /// Switching this on scrolls immediately with force set, even if the row count has not
        /// changed since the last scroll.
        /// </summary>
        public bool IsRunLogAutoScrollToLast
        {
            get
            {
                return this._IsRunLogAutoScrollToLast;
            }
            set
            {
                if (this._IsRunLogAutoScrollToLast != value)
                {
                    this._IsRunLogAutoScrollToLast = value;
                    OnPropertyChanged("IsRunLogAutoScrollToLast");
                    if (this._IsRunLogAutoScrollToLast == true)
                    {
                        TryScrollLogToLast(true);
                    }
                }
            }
        }

        private StrategyRunLogViewModel _SelectedRunLogItem;
        public StrategyRunLogViewModel SelectedRunLogItem
        {
            get
            {
                return this._SelectedRunLogItem;
            }
            set
            {
                if (this._SelectedRunLogItem != value)
                {
                    this._SelectedRunLogItem = value;
                    this.OnPropertyChanged("SelectedRunLogItem");
                }
            }
        }

        private ICommand _RunlogAddingCommand;
        /// <summary>
        /// The command parameter is captured as the run-log DataGrid that TryScrollLogToLast
        /// scrolls. A parameter that is not a DataGrid stores null, which stops the scrolling.
        /// </summary>
        public ICommand RunlogAddingCommand
        {
            get
            {
                if (this._RunlogAddingCommand == null)
                {
                    this._RunlogAddingCommand = new RelayCommand((param) =>
                    {
                        this._LogDataGrid = param as DataGrid;
                    });
                }
                return this._RunlogAddingCommand;
            }
        }

        /// <summary>
        /// GW委托单列表
        /// </summary>
        public GWGoldETFOrderListViewModel GWOrderCollection { get; set; }
        /// <summary>
        /// YLGESS委托单列表
        /// </summary>
        public YLGESSGoldETFOrderListViewModel YLGESSOrderCollection { get; set; }

        /// <summary>
        /// 运行日志悬浮窗锁
        /// </summary>
        private static object _LogFloatWndMutext = new object();
        private static Window _LogFloatWnd = null;

        /// <summary>
        /// All work happens under _VisibleTimerLock. If no timer exists, a disable request does
        /// nothing and an enable request creates and starts one. If a timer already exists, it is
        /// reused by toggling IsEnabled.
        /// </summary>
        private void OperateVisibleTimer(bool bEnable)
        {
            lock (_VisibleTimerLock)
            {
                if (this._VisibleTimer == null)
                {
                    if (bEnable == false)
                    {
                        return;
                    }
                    this._VisibleTimer = new DispatcherTimer();
                    this._VisibleTimer.Interval = TimeSpan.FromMilliseconds(10);
                    // Each tick reveals only the first hidden region. Example with two hidden
                    // regions: tick 1 shows region 0, tick 2 shows region 1, and tick 3 finds none
                    // and disables the timer.
                    this._VisibleTimer.Tick += new EventHandler(delegate (object sender, EventArgs arg)
                    {
                        lock (_VisibleFlagLock)
                        {
                            for (int i = 0; i < this._LayoutRegionVisibleCollection.Count; ++i)
                            {
                                if (this._LayoutRegionVisibleCollection[i] == false)
                                {
                                    this._LayoutRegionVisibleCollection[i] = true; // 显示一个区域
                                    return;
                                }
                            }
                        }

                        // 停止Timer
                        this.OperateVisibleTimer(false);
                    });
                    this._VisibleTimer.Start();
                }
                else
                {
                    this._VisibleTimer.IsEnabled = bEnable;
                }
            }
        }
        /// <summary>
        /// Remembers the grid's row count at the last scroll, so a timer tick scrolls only when the
        /// count has changed.
        /// </summary>
        private long LatestScrollItemsCount { get; set; }
        private void TryScrollLogToLast(bool force = false)
        {
            // The DataContext check skips scrolling when the captured grid is no longer bound to
            // this instance.
            if (IsRunLogAutoScrollToLast && this._LogDataGrid != null && this.RunLogsView != null && this == _LogDataGrid.DataContext)
            {
                long cnt = this._LogDataGrid.Items.Count;
                if (cnt > 0 && (force == true || LatestScrollItemsCount != cnt))
                {
                    // LatestRunLog becomes the selected item before the grid scrolls.
                    SelectedRunLogItem = LatestRunLog;
                    LatestScrollItemsCount = cnt;
                    // Subtracting one from the count gives the last row, for example 5 rows
                    // scrolls to index 4; the count is always above zero here.
                    this._LogDataGrid.ScrollIntoView(this._LogDataGrid.Items[(int)cnt - 1]);
                }
            }
        }

        DataGrid _LogDataGrid = null;

        private DispatcherTimer _VisibleTimer;
        private object _VisibleFlagLock = new object();
        private object _VisibleTimerLock = new object();
        private ObservableCollection<bool> _LayoutRegionVisibleCollection;
        /// <summary>
        /// The timer is started only if at least one region is hidden; the flags are read under
        /// _VisibleFlagLock.
        /// </summary>
        public void RecoverLayoutVisible()
        {
            bool bNeedRecover = false;
            lock (_VisibleFlagLock)
            {
                bNeedRecover = this.LayoutRegionVisibleCollection.Any(x => !x);
            }

            if (bNeedRecover == true)
            {
                this.OperateVisibleTimer(true);
            }
        }
        /// <summary>
        /// Hides every region under the same lock that the timer tick uses. RecoverLayoutVisible
        /// reveals them again.
        /// </summary>
        public void LayoutInvisible()
        {
            lock (_VisibleFlagLock)
            {
                for (int i = 0; i < this._LayoutRegionVisibleCollection.Count; ++i)
                {
                    this._LayoutRegionVisibleCollection[i] = false;
                }
            }
        }

        /// <summary>
        /// This fixed value of 2 sets how many visibility flags the constructor creates.
        /// </summary>
        public int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }

        public IEnumerable<bool> LayoutRegionVisibleCollection
        {
            get
            {
                return this._LayoutRegionVisibleCollection;
            }
        }

        DispatcherTimer _RunLogRefreshTimer;
        private ICommand _LoadCommand;
        public ICommand LoadCommand
        {
            get
            {
                if (this._LoadCommand == null)
                {
                    this._LoadCommand = new RelayCommand((param) =>
                    {
                        this.OnLoad(param);
                    });
                }
                return this._LoadCommand;
            }
        }

        /// <summary>
        /// Creates the 0.5 s timer on first use; later calls only re-enable it.
        /// StopRunLogRefreshTimer just disables it, so it is reused.
        /// </summary>
        private void StartRunLogRefreshTimer()
        {
            if (_RunLogRefreshTimer == null)
            {
                _RunLogRefreshTimer = new DispatcherTimer();
                _RunLogRefreshTimer.Tick += new EventHandler(RunLogRefreshTimer_Tick);
                _RunLogRefreshTimer.Interval = TimeSpan.FromSeconds(0.5);
                _RunLogRefreshTimer.IsEnabled = true;
                _RunLogRefreshTimer.Start();
            }
            else
            {
                _RunLogRefreshTimer.IsEnabled = true;
            }
        }

        private void StopRunLogRefreshTimer()
        {
            if (_RunLogRefreshTimer != null)
            {
                _RunLogRefreshTimer.IsEnabled = false;
            }
        }

        /// <summary>
        /// Calls TryScrollLogToLast without force, so a tick scrolls only when rows were added or
        /// removed.
        /// </summary>
        private void RunLogRefreshTimer_Tick(object sender, EventArgs e)
        {
            TryScrollLogToLast();
        }
        #endregion tab页

        /// <summary>
        /// Before subscribing to the new symbol, the old refresh handler is unregistered and both
        /// old subscriptions are released. The method then tries to fill the GW widget prices from
        /// the new quote.
        /// </summary>
        private void UpdateGWMarketData(string symbol)
        {
            if (MDViewModel != null)
            {
                MDViewModel.UnRegisterWeakRefreshEvent(_MarketDataUpdatedHandler);
                CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            }

            CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);
            MDViewModel = CATSCommonMDAdapter.SubCommonMD(symbol);
            BBViewModel = CATSCommonMDAdapter.SubBidAsk(symbol);

            FillGWTradeWidgetPriceValue();
        }

        public event EventHandler MDUpdate;

        private EventHandler _MarketDataUpdatedHandler;
        /// <summary>
        /// Updates for other symbols are ignored. The flag is cleared before the fill, so later
        /// updates do not overwrite the price. If the fill finds no usable price, it registers the
        /// handler again.
        /// </summary>
        private void MarketData_Updated(object sender, EventArgs e)
        {
            CommonMDViewModel commonMDViewModel = sender as CommonMDViewModel;
            if (this.SymbolFull == commonMDViewModel.SymbolFull)
            {
                if (NeedToFillPriceWithMarket == true)
                {
                    NeedToFillPriceWithMarket = false;
                    FillGWTradeWidgetPriceValue();
                }
            }
        }

        /// <summary>
        /// Returns early without a quote or without the GW widget group. A NaN or infinite price
        /// registers the refresh handler and leaves NeedToFillPriceWithMarket unchanged. A usable
        /// price clears the flag and is given to each GW limit-price widget.
        /// </summary>
        private void FillGWTradeWidgetPriceValue()
        {
            if (this.MDViewModel == null || this.GWTradeComprehensive == null)
                return;

            // 取行情价格回来填 以合约设置为准
            double price = GetFillPriceFromMD(this.MDViewModel);
            if (Helpers.IsNaNOrInfinityDouble(price) == true)
            {   // 无数必须继续注册行情事件
                this.MDViewModel.RegisterWeakRefreshEvent(_MarketDataUpdatedHandler);
                return;
            }
            NeedToFillPriceWithMarket = false;
            // 黄金ETF申赎/套利
            foreach (var widget in this.GWTradeComprehensive.Widgets)
            {
                if (widget is GWLimitPriceTradeWidgetViewModel)
                {
                    (widget as GWLimitPriceTradeWidgetViewModel).SetFillPriceFromMD(price);
                }

            }
        }

        /// <summary>
        /// Returns NaN when md is null. Otherwise it starts from Zjcj and uses ZTJ or DTJ instead
        /// when the fill-price setting names them. A missing value gives NaN. Example: the setting
        /// selects ZTJ and ZTJ is null, so NaN is returned and the caller waits for the next
        /// update.
        /// </summary>
        private static double GetFillPriceFromMD(CommonMDViewModel md)
        {
            if (md == null)
                return double.NaN;

            // 默认取最新价，按设置改为涨停价或跌停价
            double price = md.Zjcj != null ? md.Zjcj.Value : double.NaN;
            string fillPriceType = BasicSettingViewModel.TradeDefaultFillPrice();
            if (fillPriceType == BasicSettingViewModel._DefaultFillPrice_Ztjg)
            {
                price = md.ZTJ != null ? md.ZTJ.Value : double.NaN;
            }
            else if (fillPriceType == BasicSettingViewModel._DefaultFillPrice_Dtjg)
            {
                price = md.DTJ != null ? md.DTJ.Value : double.NaN;
            }
            return price;
        }

        /// <summary>
        /// The GW order list is filtered by account type, account, instance ID and symbol. The
        /// YLGESS filter below does not use the symbol.
        /// </summary>
        private void UpdateGWOrderFilter()
        {
            this.GWOrderCollection?.UpdateFilter(GWAccount.CurrentAccount?.AcctType, GWAccount.CurrentAccount?.Account, InstanceID, SymbolFull);
        }

        private void UpdateYLGESSOrderFilter()
        {
            this.YLGESSOrderCollection?.UpdateFilter(YLGESSAccount.CurrentAccount?.AcctType, YLGESSAccount.CurrentAccount?.Account, InstanceID);
        }

        /// <summary>
        /// The new account is pushed into the widgets first, and then the order list is filtered
        /// for it.
        /// </summary>
        private void GWAccount_AccountChanged(object sender, EventArgs e)
        {
            SetGWAccount();
            UpdateGWOrderFilter();
        }

        /// <summary>
        /// Each GW widget receives the current account, and its order receives the account and
        /// account type. When no current account is selected, the widgets keep their previous
        /// values.
        /// </summary>
        private void SetGWAccount()
        {
            if (GWTradeComprehensive == null || GWTradeComprehensive.Widgets == null)
            {
                return;
            }
            foreach (var widget in GWTradeComprehensive.Widgets)
            {
                if (GWAccount != null && GWAccount.CurrentAccount != null)
                {
                    widget.CurrentAccount.SetAccount(GWAccount.CurrentAccount.Account, GWAccount.CurrentAccount.AcctType);
                    widget.Order.AcctType = GWAccount.CurrentAccount.AcctType;
                    widget.Order.Acct = GWAccount.CurrentAccount.Account;
                }
            }
         }

        /// <summary>
        /// Besides the widgets and the order filter, a YLGESS account change also re-applies the
        /// position filter, which matches rows against the current account.
        /// </summary>
        private void YLGESSAccount_AccountChanged(object sender, EventArgs e)
        {
            SetYLGESSAccount();
            UpdateYLGESSOrderFilter();
            UpdateYLGESSPositionFilter();
        }

        private void SetYLGESSAccount()
        {
            if (YLGESSTradeComprehensive == null || YLGESSTradeComprehensive.Widgets == null)
            {
                return;
            }
            foreach (var widget in YLGESSTradeComprehensive.Widgets)
            {
                if (YLGESSAccount != null && YLGESSAccount.CurrentAccount != null)
                {
                    widget.CurrentAccount.SetAccount(YLGESSAccount.CurrentAccount.Account, YLGESSAccount.CurrentAccount.AcctType);
                    widget.Order.AcctType = YLGESSAccount.CurrentAccount.AcctType;
                    widget.Order.Acct = YLGESSAccount.CurrentAccount.Account;
                }
            }
        }

        protected void OnLoad(object param)
        {
            // 初始化时激活一次，确保有数据
            this.RecoverLayoutVisible();
        }

        /// <summary>
        /// If the user answers anything other than Yes, nothing happens. On Yes, run-log refreshing
        /// stops, a Stop operation is requested with no callback, and the tab is hidden through
        /// NeedToShow.
        /// </summary>
        private void GoldETFPremiumDiscountInstanceViewModel_RequestClosing(object sender, EventArgs e)
        {
            string detail = ResourcesHelper.GetResource("Res_ClosingTheCurrentTabWillStopTheBackendStrategyInstance");
            detail += ResourcesHelper.GetResource("Res_AreYouSureYouWantToClose")
                     + Helper.WHelper.GetCommodityName(SymbolFull) + "[" + SymbolFull + "]"
                     + ResourcesHelper.GetResource("Res_DoYou");
            MessageBoxResult result = MessageBoxUtils.WPFMessageBox.Show(detail, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true);
            if (result != MessageBoxResult.Yes)
                return;


            StopRunLogRefreshTimer();
            DoOperation(StrategyOperationType.Stop, null);
            // 移除tab页操作在实例停止成功后操作
            this.NeedToShow = false;
        }

        /// <summary>
        /// Opens a window whose content is this instance, with its title bound to DisplayName.
        /// IsFloating stays true until the window closes. RequestClose or UnfloatRequest on the
        /// instance closes the window.
        /// </summary>
        private void GoldETFPremiumDiscountInstanceViewModel_FloatRequest(object sender, DordeRo.FloatEventArgs args)
        {
            GoldETFInstanceViewModel vm = this;
            DefaultWindow w = new DefaultWindow();
            w.Padding = new Thickness(0, 0, 0, 0);
            w.ShowInTaskbar = true;
            w.ShowActivated = true;
            w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            w.Content = vm;
            Binding titleBinding = new Binding();
            titleBinding.Source = vm;
            titleBinding.Path = new PropertyPath("DisplayName");
            w.SetBinding(Window.TitleProperty, titleBinding);
            IsFloating = true;

            w.Loaded += new RoutedEventHandler(delegate (object sender_a, RoutedEventArgs e_a)
            {
                w.Activate();
            });
            w.Closed += new EventHandler(delegate (object sender_a, EventArgs e_a)
            {
                IsFloating = false;
            });

            vm.RequestClose += new EventHandler(delegate (object o, EventArgs arg)
            {
                w.Close();
            });

            vm.UnfloatRequest += new EventHandler(delegate (object o, EventArgs arg)
            {
                w.Close();
            });

            w.Show();
        }

        public GWGoldETFTradeComprehensiveViewModel GWTradeComprehensive { get; set; }
        public YLGESSGoldETFTradeComprehensiveViewModel YLGESSTradeComprehensive { get; set; }
        public GWStockAccountComprehensiveInfoViewModel GWAccount { get; set; }
        public WCATSWPF.ViewModel.Trade.YLGESS.YLGESSAccountComprehensiveInfoViewModel YLGESSAccount { get; set; }

        public GoldETFAutoInstanceViewModel AutoInst { get; set; }

        /// <summary>
        /// Needs SymbolFull to be set beforehand, and AutoInst is the object created in the
        /// constructor. The GW widget group is created before UpdateGWMarketData, because the price
        /// fill returns early without it. The account and symbol propagation runs after both widget
        /// groups exist. The order filters run after the accounts are set.
        /// </summary>
        public void Init()
        {
            lock (_syncInit)
            {
                if (_isInit)
                {
                    return;
                }
                _isInit = true;
            }

            AutoInst.SymbolFull = SymbolFull;

            GWAccount = new GWStockAccountComprehensiveInfoViewModel();
            YLGESSAccount = new Trade.YLGESS.YLGESSAccountComprehensiveInfoViewModel();

            GWAccount.AccountChanged += new EventHandler(GWAccount_AccountChanged);
            YLGESSAccount.AccountChanged += new EventHandler(YLGESSAccount_AccountChanged);

            GWTradeComprehensive = new GWGoldETFTradeComprehensiveViewModel(InstanceID);
            // Loaded before SetGWAccount and SetWidgetSymbol iterate its Widgets.
            GWTradeComprehensive.LoadCommand.Execute(null);
            // Set back to true so that the first usable quote for this symbol fills the GW widget
            // prices.
            NeedToFillPriceWithMarket = true;
            UpdateGWMarketData(SymbolFull);

            YLGESSTradeComprehensive = new YLGESSGoldETFTradeComprehensiveViewModel(InstanceID);
            YLGESSTradeComprehensive.LoadCommand.Execute(null);

            SetGWAccount();
            SetYLGESSAccount();

            // 更改tab页标题
            this.TabTitle = Helper.WHelper.GetCommodityName(SymbolFull) + "[" + SymbolFull + "]";

            // SymbolFull更改后，其它组件属性SymbolFull的字段需要赋上该值，否则表达式不会触发
            SetWidgetSymbol();

            UpdateGWOrderFilter();
            UpdateYLGESSOrderFilter();

            // The auto-arbitrage order list is scoped to this instance's ID and starts with the
            // same all-orders text as the other lists.
            AutoInst.AutoArbOrderCollection = new AutoArbGoldETFOrderListViewModel(this.InstanceID)
            {
                CheckedOrderText = EnhanceOrderUpdateCollectionViewModel._OrderAllText
            };

            // The timer starts last, once the instance is fully set up, and from then on it keeps
            // the run log scrolled to its newest entry.
            StartRunLogRefreshTimer();
        }
    }
}
