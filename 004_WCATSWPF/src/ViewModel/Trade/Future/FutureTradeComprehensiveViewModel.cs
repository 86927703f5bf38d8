/*
 * Drives the futures and options trading screen. It keeps the visibility and size of the left,
 * right and bottom panels, reloads them from saved settings in the constructor, and saves each
 * change back. It also supplies futures-specific account info, an online order list, a portfolio
 * quote list and two trade widgets, and on first load it builds the quote list, the position view
 * and the widgets in that order. Position loading is tied to the bottom panel: PositionFilter
 * rejects every position while that panel is hidden, and the visibility setter refreshes the view
 * so the change takes effect. A static command opens a modal close-position dialog for one
 * position.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.Future
{
    /// <summary>
    /// 期权、期货交易综合报价ViewModel
    /// </summary>
    public class FutureTradeComprehensiveViewModel : HQTradeComprehensiveViewModel
    {
        #region 布局
        /// <summary>
        /// 右侧自选报价表是否显示
        /// </summary>
        private bool _Layout_IsRightSideVisible = true;
        /// <summary>
        /// Showing the right quote table sets its column to 324 pixels and hiding it sets the
        /// column to 0. Each real change is saved as "1" or "0" under the right-side layout key,
        /// and assigning the current value does nothing.
        /// </summary>
        public bool Layout_IsRightSideVisible
        {
            get { return _Layout_IsRightSideVisible; }
            set
            {
                if (_Layout_IsRightSideVisible != value)
                {
                    _Layout_IsRightSideVisible = value;
                    OnPropertyChanged("Layout_IsRightSideVisible");
                    if (value)
                    {
                        // 324 matches the field's starting width, so showing the table restores
                        // that width rather than any earlier one.
                        Layout_RightColumnWidth = new GridLength(324);
                    }
                    else
                    {
                        Layout_RightColumnWidth = new GridLength(0);
                    }

                    // 存储设置
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Future_RightSideVisible, Layout_IsRightSideVisible ? "1" : "0");
                }
            }
        }
        /// <summary>
        /// 右侧自选报价表宽度
        /// </summary>
        private GridLength _Layout_RightColumnWidth = new GridLength(324);
        public GridLength Layout_RightColumnWidth
        {
            get { return _Layout_RightColumnWidth; }
            set
            {
                if (_Layout_RightColumnWidth != value)
                {
                    _Layout_RightColumnWidth = value;
                    OnPropertyChanged("Layout_RightColumnWidth");
                }
            }
        }

        private bool _Layout_IsLeftSideVisible = true;
        /// <summary>
        /// Follows the same pattern as the right side with a 240-pixel column: showing sets 240,
        /// hiding sets 0, and the new state is saved as "1" or "0".
        /// </summary>
        public bool Layout_IsLeftSideVisible
        {
            get { return _Layout_IsLeftSideVisible; }
            set
            {
                if (_Layout_IsLeftSideVisible != value)
                {
                    _Layout_IsLeftSideVisible = value;
                    OnPropertyChanged("Layout_IsLeftSideVisible");

                    if (value)
                    {
                        Layout_LeftColumnWidth = new GridLength(240);
                    }
                    else
                    {
                        Layout_LeftColumnWidth = new GridLength(0);
                    }

                    // 存储设置
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Future_LeftSideVisible, Layout_IsLeftSideVisible ? "1" : "0");
                }
            }
        }

        private GridLength _Layout_LeftColumnWidth = new GridLength(240);
        public GridLength Layout_LeftColumnWidth
        {
            get { return _Layout_LeftColumnWidth; }
            set
            {
                if (_Layout_LeftColumnWidth != value)
                {
                    _Layout_LeftColumnWidth = value;
                    OnPropertyChanged("Layout_LeftColumnWidth");
                }
            }
        }

        private bool _Layout_IsBottomSideVisible = true;
        /// <summary>
        /// Hiding the bottom area collapses its row to 26 pixels, and showing it restores the last
        /// height recorded while it was visible. Afterwards the position view is refreshed under
        /// its sync lock, because PositionFilter reads this flag: hiding empties the view and
        /// showing brings the positions back.
        /// </summary>
        public bool Layout_IsBottomSideVisible
        {
            get { return _Layout_IsBottomSideVisible; }
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");
                    if (value)
                    {
                        // The flag is already true here, so the height setter also records this
                        // value as the last height. When hiding, the flag is set to false first,
                        // which keeps the 26-pixel height from overwriting the remembered one.
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        Layout_BottomRowHeight = new GridLength(26);
                    }

                    // 存储设置
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Future_BottomSideVisible, Layout_IsBottomSideVisible ? "1" : "0");

                    // Skips the refresh when no position view has been assigned yet.
                    if (PositionView != null) 
                    {
                        lock (PositionView.SyncObject)
                        {
                            PositionView.Refresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds the height to restore when the bottom area is shown again. It is updated only
        /// while the area is visible and starts as one star, the same as the current height.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(1, GridUnitType.Star);
        private GridLength _Layout_BottomRowHeight = new GridLength(1, GridUnitType.Star);
        public GridLength Layout_BottomRowHeight
        {
            get { return _Layout_BottomRowHeight; }
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    // A star height other than 1 is stored as a fixed pixel height with the same
                    // number, e.g. 180* becomes 180 pixels. Heights of 1*, pixel heights and auto
                    // heights are kept as given.
                    _Layout_BottomRowHeight = (value.IsStar && value.Value != 1) ? new GridLength(value.Value) : value;
                    OnPropertyChanged("Layout_BottomRowHeight");

                    // Only heights set while the area is visible are remembered, so the 26-pixel
                    // collapsed height never becomes the height to restore.
                    if (Layout_IsBottomSideVisible)
                    {
                        if (value.IsStar && value.Value != 1)
                        {
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        }
                        else
                        {
                            _Layout_LastBottomRowHeight = value;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The base constructor runs first, and then the saved panel states are applied through the
        /// property setters.
        /// </summary>
        public FutureTradeComprehensiveViewModel()
        {
            LoadLayouts();
        }

        #region 平仓命令

        /// <summary>
        /// 平仓命令
        /// </summary>
        private static System.Windows.Input.ICommand _ClosePositionCommand;
        /// <summary>
        /// Created once on first access and shared by every instance. A parameter that is not an
        /// AccountFuturePositionViewModel is ignored, so a binding that passes anything else does
        /// nothing.
        /// </summary>
        public static System.Windows.Input.ICommand ClosePositionCommand
        {
            get
            {

                if (_ClosePositionCommand == null)
                {
                    _ClosePositionCommand = new RelayCommand((param) =>
                    {
                        if (!(param is AccountFuturePositionViewModel pos))
                        {
                            return;
                        }
                        ShowClosePositionDialog(pos);
                    });
                }
                return _ClosePositionCommand;
            }
        }

        /// <summary>
        /// 显示平仓窗口
        /// </summary>
        /// <param name="position"></param>
        private static void ShowClosePositionDialog(AccountFuturePositionViewModel position)
        {
            // The dialog content is a FuturePositionCloseViewModel for the given position, shown
            // in a fixed 400 by 200 window that is centred over the main window and kept out of
            // the taskbar.
            var confirm = new FuturePositionCloseViewModel(position);
            var window = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_ClosePosition"),
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
                Owner = Application.Current.MainWindow,
                Width = 400,
                Height = 200,
                Content = confirm,
                ResizeMode = ResizeMode.NoResize,
            };

            // Subscribed before ShowDialog because that call blocks until the window closes; the
            // view model's RequestClose is what closes it.
            confirm.RequestClose += (o, e) => { window.Close(); };

            window.ShowDialog();
        }

        /// <summary>
        /// 平仓
        /// </summary>
        /// <param name="callback"></param>
        private static void ClosePosition(AccountFuturePositionViewModel position, System.Action<bool?> callback, bool popupPromptText)
        {
            // Sends a close order for the whole current quantity through a new follow-price widget
            // that has its own account info. It returns without sending when the position is null,
            // or when its account and account type match no logged-in account.
            if (position == null)
            {
                return;
            }

            var hqTradeComprehensiveVM = new FutureFollowPriceTradeWidgetViewModel();
            hqTradeComprehensiveVM.AccountComprehensiveInfo = new FutureAccountComprehensiveInfoViewModel();

            var toAccount = hqTradeComprehensiveVM.AccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>()
                .FirstOrDefault(x => x.Account == position.Account && x.AcctType == position.AccountType);
            if (toAccount == null)
            {
                return;
            }

            // 合约
            hqTradeComprehensiveVM.Order.Symbol = position.SymbolFull;
            // 投机套保
            hqTradeComprehensiveVM.CheckedHedgeFlag = position.HedgeFlag;
            // 最新价
            hqTradeComprehensiveVM.SelectedPriceType = "1";
            // 委托数量
            hqTradeComprehensiveVM.AmountValue = position.CurrentQty;
            // 开平标志
            hqTradeComprehensiveVM.CheckedOpenCloseName = FutureTradeWidgetViewModel._OpenCloseName_Close;
            // 是否弹出下单成功小窗口
            hqTradeComprehensiveVM.Order.PopupPromptText = popupPromptText;

            // The open/close name is set to Close before the trade sides are read, because in
            // FutureTradeWidgetViewModel its setter recomputes them: Close maps buy to FC and sell
            // to FD. A direction of "2" therefore sends FD and "3" sends FC; any other direction
            // leaves the side null and no order is sent.
            string tradeSide = null;
            if (position.Direction == "2")
            {
                // 平仓-卖出
                tradeSide = hqTradeComprehensiveVM.SellTradeSideWithOpenClose;
            }
            else if (position.Direction == "3")
            {
                // 平仓-买入
                tradeSide = hqTradeComprehensiveVM.BuyTradeSideWithOpenClose;
            }

            // The callback is attached before Execute so it can observe completion of this order.
            // When the side is empty or the command refuses to run, nothing here invokes it.
            hqTradeComprehensiveVM.Order.CompleteEvent += callback;
            if (!String.IsNullOrEmpty(tradeSide)
                && hqTradeComprehensiveVM.Order.SubmitOrderCommand.CanExecute(tradeSide))
            {
                hqTradeComprehensiveVM.Order.SubmitOrderCommand.Execute(tradeSide);
            }
        }
        #endregion

        #region 账户信息
        private FutureAccountComprehensiveInfoViewModel _FutureAccountComprehensiveInfo;
        /// <summary>
        /// Built on first access as a FutureAccountComprehensiveInfoViewModel, kept in its own
        /// typed field and returned through the base type.
        /// </summary>
        public override AccountComprehensiveInfoViewModel AccountComprehensiveInfo 
        {
            get
            {
                if (_FutureAccountComprehensiveInfo == null)
                {
                    _FutureAccountComprehensiveInfo = new FutureAccountComprehensiveInfoViewModel();
                }
                return _FutureAccountComprehensiveInfo;
            }
        }
        #endregion

        #region 委托
        private OnlineFutureTradeOrderListViewModel _OnlineFutureTradeOrderList;
        /// <summary>
        /// Passed to the online order list below; an order is kept when WHelper classes its
        /// CorrType as online.
        /// </summary>
        public bool OnlineOrderFilter(OrderUpdateViewModel order)
        {
            return WHelper.IsOnlineOrder(order.CorrType);
        }
        /// <summary>
        /// Created once with OnlineOrderFilter. OnlineFutureTradeOrderListViewModel further narrows
        /// the orders to domestic futures accounts through its OrderViewFilter.
        /// </summary>
        public override OnlineTradeOrderListViewModel OnlineTradeOrderList
        {
            get
            {
                if (_OnlineFutureTradeOrderList == null)
                {
                    _OnlineFutureTradeOrderList = new OnlineFutureTradeOrderListViewModel(OnlineOrderFilter);
                }
                return _OnlineFutureTradeOrderList;
            }
        }
        #endregion

        #region 报价
        #region 报价-证券
        /// <summary>
        /// The resource key also serves as the portfolio id for the futures quote list; the Chs
        /// variant is the Chinese text of the same resource.
        /// </summary>
        public static string _MyPortfolioID => "Res_FuturesOptionalStock";

        public static string _MyPortfolioID_Chs => ResourcesHelper.GetResource("Res_FuturesOptionalStock", LocalizationHelper.Chs);

        /// <summary>
        /// Runs once. Both handlers are attached before the exchange is set to CFFEX, so any change
        /// event raised by that assignment already reaches them.
        /// </summary>
        protected override void InitPortfolioHQList()
        {
            if (PortfolioHQList == null)
            {
                var list = new FutureTradeComponentHQListViewModel(_MyPortfolioID);
                PortfolioHQList = list;
                list.PropertyChanged += PortfolioHQList_PropertyChanged;
                list.HQListChanged += _PortfolioHQList_HQListChanged;
                list.SelectedExchange = "CFFEX";
            }
        }

        private void PortfolioHQList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Clears the grouping of the quote list's default view on every change so groups never
        /// pile up. Then, for CFFEX only, it groups rows by SymbolFull converted to a
        /// commodity-type key; other exchanges show a flat list.
        /// </summary>
        private void _PortfolioHQList_HQListChanged(object sender, System.EventArgs e)
        {
            var view = CollectionViewSource.GetDefaultView(PortfolioHQList.MyStockHQList);
            view.GroupDescriptions.Clear();
            if (((FutureTradeComponentHQListViewModel)PortfolioHQList).SelectedExchange == "CFFEX")
            {
                view.GroupDescriptions.Add(
                    new PropertyGroupDescription("SymbolFull", new SymbolFullToCommodityTypeUIKeyConverter()));
            }
        }
        #endregion
        #endregion

        #region 加载布局

        /// <summary>
        /// Reads the three saved panel flags with an empty default: a missing or empty value keeps
        /// the current state, "0" hides the panel, and any other text shows it. Because the setters
        /// save each change, loading "0" writes "0" back, while loading "1" changes nothing since
        /// every panel starts visible.
        /// </summary>
        protected virtual void LoadLayouts()
        {
            var s = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Future_LeftSideVisible, "");
            if (!String.IsNullOrEmpty(s))
            {
                if (s == "0")
                {
                    Layout_IsLeftSideVisible = false;
                }
                else
                {
                    Layout_IsLeftSideVisible = true;
                }
            }

            s = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Future_RightSideVisible, "");
            if (!String.IsNullOrEmpty(s))
            {
                if (s == "0")
                {
                    Layout_IsRightSideVisible = false;
                }
                else
                {
                    Layout_IsRightSideVisible = true;
                }
            }

            s = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Future_BottomSideVisible, "");
            if (!String.IsNullOrEmpty(s))
            {
                if (s == "0")
                {
                    Layout_IsBottomSideVisible = false;
                }
                else
                {
                    Layout_IsBottomSideVisible = true;
                }
            }
        }

        #endregion

        #region 小窗口
        /// <summary>
        /// Runs once; the limit-price widget comes first and the follow-price widget second in the
        /// collection.
        /// </summary>
        protected override void InitWidgets()
        {
            if (Widgets == null)
            {
                var widgets = new System.Collections.ObjectModel.ObservableCollection<TradeWidgetBaseViewModel>();

                widgets.Add(new FutureLimitePriceTradeWidgetViewModel());

                widgets.Add(new FutureFollowPriceTradeWidgetViewModel());

                Widgets = widgets;
            }
        }
        #endregion

        #region 持仓信息
        /// <summary>
        /// 初始化
        /// </summary>
        protected override void OnFiristLoad()
        {
            // The quote list, the position view and the widgets are built in this order on first
            // load.
            InitPortfolioHQList();

            InitPositionView();

            InitWidgets();
        }

        /// <summary>
        /// 只加载期权/期货持仓
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        protected override bool PositionFilter(BasePositionViewModel pos)
        {
            // A position passes only while the bottom area is visible and its account type is a
            // futures type. The bottom-visibility setter refreshes the view so this result is
            // re-evaluated whenever the panel is shown or hidden.
            return Layout_IsBottomSideVisible && CATSBizBase.IsFutureAcct(pos.AccountType);
        }
        #endregion
    }
}
