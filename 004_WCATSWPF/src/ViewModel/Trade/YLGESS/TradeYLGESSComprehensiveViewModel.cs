/*
 * A trade screen view model for YLGESS accounts, built on the HQ comprehensive view. It supplies a
 * YLGESS-only account list, a single YLGESS trade widget, a position view filtered by the current
 * account and the selected tab, and an online order list filtered to the current account. The
 * widgets, the position view and the order list are created on first load. Changing the account
 * re-applies the position and order filters, and changing the tab re-applies the position filter.
 * It also manages the visibility and height of the bottom panel, saving the visibility to the
 * configuration, and provides a command that refreshes positions for every listed account,
 * throttled to once per two seconds.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.YLGESS
{
    public class TradeYLGESSComprehensiveViewModel : HQTradeComprehensiveViewModel
    {
        #region 账户信息--栏

        private YLGESSAccountComprehensiveInfoViewModel _YLGESSAccountComprehensiveInfo = null;

        public override AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            // The account info is created on first read. The constructor's first read subscribes
            // AccountChanged on that same instance.
            get { return _YLGESSAccountComprehensiveInfo ??= new YLGESSAccountComprehensiveInfoViewModel(); }
        }

        private OnlineTradeOrderListViewModel _OnlineYLGESSTradeOrderList;

        /// <summary>
        /// This returns null until InitOrderView runs on first load.
        /// </summary>
        public override OnlineTradeOrderListViewModel OnlineTradeOrderList => _OnlineYLGESSTradeOrderList;

        #endregion
        #region "布局"

        bool _Layout_IsBottomSideVisible = true;

        public bool Layout_IsBottomSideVisible
        {
            get { return _Layout_IsBottomSideVisible; }
            // The flag is stored before the height is changed. The height setter records the last
            // height only while the panel is visible, so the collapsed 26-pixel height never
            // becomes the height that is restored on show.
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");
                    if (value)
                    {
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        Layout_BottomRowHeight = new GridLength(26);
                    }
                    // The visibility is saved as "1" or "0" each time it actually changes.
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_TradeStock_BottomSideVisible, Layout_IsBottomSideVisible ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// This is the height to restore when the bottom panel is shown again. It is updated only
        /// while the panel is visible.
        /// </summary>
        GridLength _Layout_LastBottomRowHeight = new GridLength(1, GridUnitType.Star);
        GridLength _Layout_BottomRowHeight = new GridLength(1, GridUnitType.Star);

        public GridLength Layout_BottomRowHeight
        {
            get
            {
                return _Layout_BottomRowHeight;
            }
            set
            {

                if (_Layout_BottomRowHeight != value)
                {
                    // A star length other than 1 is stored as a pixel length of the same number;
                    // for example, 250* becomes 250 pixels. A length of 1*, a pixel length and
                    // Auto are all kept as given.
                    _Layout_BottomRowHeight = ((value.IsStar && value.Value != 1) ? new GridLength(value.Value) : value);
                    OnPropertyChanged("Layout_BottomRowHeight");
                    // The restore height follows the same conversion, so after a drag to 250*
                    // while visible, showing the panel again restores 250 pixels.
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



        private void InitOrderView()
        {
            // The order list is built with OnlineOrderFilter. Because the property reads this
            // field directly, the change notification must be raised by hand for bindings to pick
            // up the new list.
            _OnlineYLGESSTradeOrderList = new OnlineYLGESSTradeOrderListViewModel(OnlineOrderFilter);
            OnPropertyChanged("OnlineTradeOrderList");
        }



        protected override void OnFiristLoad()
        {

            // The position view, the widgets and the order list are created in this order.
            InitPositionView();
            InitWidgets();

            InitOrderView();
        }
        public override int LayoutRegionCount => 4;

        protected override void InitWidgets()
        {
            // The widgets are created only if none exist yet, so a repeated call keeps the
            // existing widgets.
            if (Widgets == null)
            {
                Widgets = new ObservableCollection<TradeWidgetBaseViewModel>() {
                        new YLGESSTradeWidgetViewModel() };
            }

        }
        protected override void InitPositionView()
        {
            if (PositionView == null)
            {
                // The view wraps the shared position collection together with its sync lock.
                SyncNeedListCollecitonView view = SyncNeedListCollecitonView.SafeCreateView(CATSAssetAdapter.Singleton.GetPositionCollection(), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
                // Live filtering and the filter take effect in a single refresh when the deferral
                // is disposed.
                using (view.DeferRefresh())
                {
                    view.IsLiveFiltering = true;
                    // This initial filter keeps the YLGESS positions of the current account.
                    // UpdatePositionFilter below replaces it, except when the Fund tab is
                    // selected.
                    view.Filter = (item) =>
                    {
                        AccountYLGESSPositionViewModel accPos = item as AccountYLGESSPositionViewModel;
                        return accPos is not null && AccountComprehensiveInfo.CurrentAccount != null && CATSBizBase.IsYLGESSAcct(accPos.AccountType) && accPos.Account == AccountComprehensiveInfo.CurrentAccount.Account;
                    };
                }
                // No position is selected at first.
                view.MoveCurrentToPosition(-1);
                PositionView = view;
                // PositionView is now set, so the filter for the selected tab can be applied.
                UpdatePositionFilter();
            }
        }
        #region tab切换
        /// <summary>
        /// These are resource keys for the three tabs, in the order used by TabNameList.
        /// </summary>
        public static string _TabName_Position1 => "Res_AgreedSecuritiesLending";
        public static string _TabName_Position => "Res_Holding";
        public static string _TabName_Fund => "Res_Fund";
        #endregion
        private string[] _TabNameList;

        public string[] TabNameList
        {
            get { return _TabNameList; }
            private set
            {
                if (_TabNameList != value)
                {
                    _TabNameList = value;
                    OnPropertyChanged("TabNameList");
                }
            }
        }
        private string _SelectedTabName;
        public string SelectedTabName
        {
            get
            {
                return _SelectedTabName;
            }
            set
            {
                // The position filter is rebuilt before the change is announced. A null value is
                // not remembered as the last selected tab.
                if (_SelectedTabName != value)
                {
                    _SelectedTabName = value;
                    UpdatePositionFilter();
                    OnPropertyChanged("SelectedTabName");
                    if (value != null)
                        LastSelectedTabName = value;
                }
            }
        }

        private string _LastSelectedTabName;
        public string LastSelectedTabName
        {
            get
            {
                return _LastSelectedTabName;
            }
            set
            {
                if (_LastSelectedTabName != value)
                {
                    _LastSelectedTabName = value;
                    OnPropertyChanged("LastSelectedTabName");
                }
            }
        }

        /// <summary>
        /// MinValue means no refresh has completed yet.
        /// </summary>
        DateTime _LatestRefreshPosTime = DateTime.MinValue;

        private ICommand _RefreshPositionCommand;
        public ICommand RefreshPositionCommand
        {
            get
            {
                if (_RefreshPositionCommand == null)
                {
                    _RefreshPositionCommand = new RelayCommand(async param =>
                    {
                        // A click is ignored within two seconds of the last completed refresh. For
                        // example, if a refresh finished at t=5 s, a click at 6 s does nothing and
                        // a click at 7 s refreshes again. The time is stored only after every
                        // account has been refreshed.
                        if (_LatestRefreshPosTime == DateTime.MinValue || (DateTime.Now - _LatestRefreshPosTime).TotalSeconds >= 2)
                        {
                            // The account list is read on the calling thread before the work moves
                            // to the thread pool.
                            var accList = AccountComprehensiveInfo.GetAccountList();
                            await Task.Run(async () =>
                            {

                                // The accounts are refreshed one after another, each awaited
                                // before the next begins.
                                foreach (var acc in accList)
                                {
                                    await CATSUtilityAdapter.RefreshPosition(acc.AcctType, acc.Account);
                                }
                            });
                            _LatestRefreshPosTime = DateTime.Now;
                        }
                    });
                }
                return _RefreshPositionCommand;
            }
        }

        #region "过滤选择条件"
        protected void UpdateOrderFilter()
        {
            // This does nothing before first load, when the order list does not exist yet.
            _OnlineYLGESSTradeOrderList?.RefreshView();
        }



        protected void UpdatePositionFilter()
        {
            // On the Fund tab, the existing filter is left in place.
            if (SelectedTabName != _TabName_Fund && PositionView != null)
            {
                // The exchange is chosen once, when the filter is built. It is SGE02 for the
                // holding tab and SGE00 for any other tab.
                var exchange = "SGE00";
                //判断当前选中的持仓类型：现货 SGE00 ;吊装SGE02
                if (SelectedTabName == _TabName_Position)
                    exchange = "SGE02";

                // Inside the filter, SelectedTabName is read each time an item is evaluated, while
                // exchange keeps the value it had when the filter was built.
                PositionView.Filter = (item) =>
                {
                    var result = false;
                    var accPos = item as AccountYLGESSPositionViewModel;
                    // Only positions that belong to the current account and have a YLGESS account
                    // type can pass.
                    if (accPos is not null && CATSBizBase.IsYLGESSAcct(accPos.AccountType) && AccountComprehensiveInfo.CurrentAccount != null && accPos.Account == AccountComprehensiveInfo.CurrentAccount.Account)
                    {
                        var symbol = accPos.SymbolFull;
                        // For this symbol, the lending and holding tabs each decide directly from
                        // their own set of fields, and an item passes if any of them is positive.
                        // Any other tab falls through to the exchange check.
                        if (symbol == "Ag(T+D).SGE") // 吊装现货
                        {
                            //认购持仓过滤字段
                            if (SelectedTabName == _TabName_Position1)
                                return accPos.currentQty > 0 || accPos.enabledQty > 0 || accPos.beginQty > 0 || accPos.costPrice > 0 || accPos.lastPrice > 0 || accPos.realBuyQty > 0 || accPos.realSellQty > 0 ||
                                    accPos.frozenQty > 0 || accPos.unfrozenQty > 0 || accPos.incomeBalance > 0;
                            //持仓过滤字段
                            else if (SelectedTabName == _TabName_Position)
                                return accPos.ydPosition > 0
                                    || accPos.longFrozen > 0
                                    || accPos.shortFrozen > 0
                                    || accPos.useMargin > 0
                                    || accPos.positionCost > 0
                                    || accPos.todayPosition > 0
                                    || accPos.closeProfit > 0
                                    || accPos.openVolume > 0
                                    || accPos.openAmount > 0
                                    || accPos.closeVolume > 0
                                    || accPos.closeAmount > 0
                                    || accPos.closeProfitByDate > 0
                                    || accPos.closeProfitByTrade > 0;
                        }
                        else if (symbol == "Ag9999.SGE")// 吊装的另一种表示，全品种过滤时能查出
                        {
                            // On the lending tab this symbol always passes; on any other tab it
                            // goes on to the exchange check.
                            if (SelectedTabName == _TabName_Position1)
                                return true;
                        }

                        // An empty symbol, or one with no known commodity, leaves the result
                        // false.
                        Commodity commodity = !string.IsNullOrEmpty(symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol) : null;
                        if (commodity != null && commodity.m_strExchange == exchange)
                        {
                            result = true;
                        }

                    }
                    return result;
                };
            }
        }
        #endregion

        /// <summary>
        /// The YLGESS assets are subscribed once in the constructor.
        /// </summary>
        public AccountYLGESSAssetCollection YLGESSAssets { get; private set; }




        private void Position_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PositionView")
            {

            }
        }

        /// <summary>
        /// The filter rejects a null order and rejects every order while there is no current
        /// account.
        /// </summary>
        private bool OnlineOrderFilter(OrderUpdateViewModel order)
            => order != null && AccountComprehensiveInfo.CurrentAccount != null && order.Acct == AccountComprehensiveInfo.CurrentAccount.Account && CATSBizBase.IsYLGESSAcct(order.AcctType);

        public TradeYLGESSComprehensiveViewModel()
        {
            YLGESSAssets = CATSAssetAdapter.Singleton.SubYLGESSAssets();
            // This read creates the account info, so the subscription is made on the instance the
            // view keeps.
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            PropertyChanged += Position_PropertyChanged;

            LayoutInvisible();
            TabNameList = new string[] { _TabName_Position1, _TabName_Position, _TabName_Fund };
            // Setting the tab calls UpdatePositionFilter, which does nothing here because
            // PositionView is created only on first load.
            SelectedTabName = _TabName_Position1;
        }

        public void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            // The filters are not rebuilt when the account is cleared. They read CurrentAccount at
            // evaluation time and then reject every item anyway.
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                return;
            }

            UpdatePositionFilter();
            UpdateOrderFilter();
        }
    }

}
