/*
 * The option-trading screen's view model: it extends the HQ trade screen with option-specific
 * child view models and a three-panel layout whose visibility is saved. The constructor calls
 * LoadLayouts, which reads the saved left, right and bottom visibility flags and pushes them
 * through the public setters, so column widths and row heights follow the same path as a user
 * toggle. The overridden AccountComprehensiveInfo and OnlineTradeOrderList getters create their
 * option variants on first read and return that instance afterwards. OnFiristLoad builds the
 * option quote list and the four trade widgets, each only if it is not already built.
 */
using CATSBizManager_CSharp;
using System.Collections.ObjectModel;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionTradeComprehensiveViewModel : HQTradeComprehensiveViewModel
    {
        public OptionTradeComprehensiveViewModel()
        {
            LoadLayouts();
        }

        #region 成员变量
        /// <summary>
        /// Backing stores for the lazily created option account view model and online order list,
        /// returned through the base-typed overrides below.
        /// </summary>
        OptionAccountComprehensiveInfoViewModel _OptionAccountComprehensiveInfo;
        OnlineOptionTradeOrderListViewModel _OnlineOptionTradeOrderList;

        #region Layout
        /// <summary>
        /// 右侧是否显示
        /// </summary>
        public bool Layout_IsRightSideVisible
        {
            get
            {
                return _Layout_IsRightSideVisible;
            }
            set
            {
                // The width change and the config write happen only on a real change, so assigning
                // the current value neither resizes nor rewrites the setting.
                if (_Layout_IsRightSideVisible != value)
                {
                    _Layout_IsRightSideVisible = value;
                    OnPropertyChanged("Layout_IsRightSideVisible");
                    if (value == true)
                    {
                        // Showing always restores a fixed 324-pixel right column and hiding sets
                        // it to 0, so a custom width set in between is not kept.
                        Layout_RightColumnWidth = new GridLength(324);
                    }
                    else
                    {
                        Layout_RightColumnWidth = new GridLength(0);
                    }

                    // Saved as "1" or "0", the same strings LoadLayouts reads back.
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Option_RightSideVisible, Layout_IsRightSideVisible == true ? "1" : "0");
                }
            }
        }
        bool _Layout_IsRightSideVisible = true;
        /// <summary>
        /// 右侧宽度
        /// </summary>
        public GridLength Layout_RightColumnWidth
        {
            get
            {
                return _Layout_RightColumnWidth;
            }
            set
            {
                if (_Layout_RightColumnWidth != value)
                {
                    _Layout_RightColumnWidth = value;
                    OnPropertyChanged("Layout_RightColumnWidth");
                }
            }
        }
        GridLength _Layout_RightColumnWidth = new GridLength(324);


        /// <summary>
        /// 左侧是否显示
        /// </summary>
        public bool Layout_IsLeftSideVisible
        {
            get
            {
                return _Layout_IsLeftSideVisible;
            }
            set
            {
                if (_Layout_IsLeftSideVisible != value)
                {
                    _Layout_IsLeftSideVisible = value;
                    OnPropertyChanged("Layout_IsLeftSideVisible");
                    if (value == true)
                    {
                        // Same pattern as the right side, with a fixed 240-pixel column.
                        Layout_LeftColumnWidth = new GridLength(240);
                    }
                    else
                    {
                        Layout_LeftColumnWidth = new GridLength(0);
                    }
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Option_LeftSideVisible, Layout_IsLeftSideVisible == true ? "1" : "0");
                }
            }
        }
        bool _Layout_IsLeftSideVisible = true;

        /// <summary>
        /// 左侧宽度
        /// </summary>
        public GridLength Layout_LeftColumnWidth
        {
            get
            {
                return _Layout_LeftColumnWidth;
            }
            set
            {
                if (_Layout_LeftColumnWidth != value)
                {
                    _Layout_LeftColumnWidth = value;
                    OnPropertyChanged("Layout_LeftColumnWidth");
                }
            }
        }
        GridLength _Layout_LeftColumnWidth = new GridLength(240);

        /// <summary>
        /// 底部是否显示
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
                    // The flag is set before the height so the Layout_BottomRowHeight setter sees
                    // the new visibility. When hiding, the 26-pixel strip is not recorded as the
                    // last height. When showing, the restored height is recorded again.
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");
                    if (value == true)
                    {
                        // Showing restores the last height set while visible, which is 1* until
                        // some height is assigned. Hiding leaves a 26-pixel strip rather than 0.
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        Layout_BottomRowHeight = new GridLength(26);
                    }
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Option_BottomSideVisible, Layout_IsBottomSideVisible == true ? "1" : "0");

                    // PositionView comes from the base class and may be null. It is refreshed
                    // while holding its SyncObject, so the refresh does not overlap other code
                    // that locks the same object.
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
        bool _Layout_IsBottomSideVisible = true;

        /// <summary>
        /// 底部高度
        /// </summary>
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
                    // Star lengths other than 1* become pixel lengths of the same number, e.g.
                    // 180* is stored as 180 pixels. 1* and non-star values pass through unchanged.
                    _Layout_BottomRowHeight = value.IsStar && value.Value != 1 ? new GridLength(value.Value) : value;
                    OnPropertyChanged("Layout_BottomRowHeight");
                    // Only heights set while the bottom panel is visible are remembered for the
                    // next show, with the same star-to-pixel conversion.
                    if (Layout_IsBottomSideVisible == true)
                    {
                        if (value.IsStar == true && value.Value != 1)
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
        /// <summary>
        /// Height used when the bottom panel is shown again. Both fields start at 1*, so showing it
        /// before any height is set restores 1*.
        /// </summary>
        GridLength _Layout_LastBottomRowHeight = new GridLength(1, GridUnitType.Star);
        GridLength _Layout_BottomRowHeight = new GridLength(1, GridUnitType.Star);

        #endregion

        #endregion

        #region 方法

        public override AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get
            {
                // Created on first read; later reads return the same instance.
                if (_OptionAccountComprehensiveInfo == null)
                {
                    _OptionAccountComprehensiveInfo = new OptionAccountComprehensiveInfoViewModel();
                }
                return _OptionAccountComprehensiveInfo;
            }
        }

        /// <summary>
        /// 筛选预约单
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public bool OrderFilter(OrderUpdateViewModel order)
        {
            // Used as the predicate of the online option order list: an order is kept when
            // WHelper.IsOnlineOrder accepts its CorrType.
            return WHelper.IsOnlineOrder(order.CorrType);
        }

        public override OnlineTradeOrderListViewModel OnlineTradeOrderList
        {
            get
            {
                if (_OnlineOptionTradeOrderList == null)
                {
                    _OnlineOptionTradeOrderList = new OnlineOptionTradeOrderListViewModel(OrderFilter);
                }
                return _OnlineOptionTradeOrderList;
            }
        }

        /// <summary>
        /// Resource key used as the portfolio ID handed to the quote list, and via
        /// _MyPortfolioID_Chs to look up its Chinese text.
        /// </summary>
        public static string _MyPortfolioID
        {
            get
            {
                return "Res_OptionsOptionalStock";
            }
        }
        public static string _MyPortfolioID_Chs
        {
            get
            {
                return ResourcesHelper.GetResource(_MyPortfolioID, LocalizationHelper.Chs);
            }
        }
        protected override void InitPortfolioHQList()
        {
            // Builds the quote list only once, keyed by _MyPortfolioID and opened on the option
            // tab; later calls keep the existing list.
            if (PortfolioHQList == null)
            {
                OptionTradeComponentHQListViewModel option = new OptionTradeComponentHQListViewModel(_MyPortfolioID);
                option.SelectedTab = OptionTradeComponentHQListViewModel._TabOption;
                PortfolioHQList = option;
            }
        }
        private void LoadLayouts()
        {
            // Each of the three keys is applied only when its saved value is non-empty: "0" hides
            // that side, any other value shows it, and an empty or missing value keeps the default
            // of visible. Because this goes through the setters, a "0" changes the width or height
            // and writes "0" back to configuration. A non-"0" value matches the default true, so
            // it changes nothing and writes nothing.
            string value;
            value = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Option_LeftSideVisible);
            if (string.IsNullOrEmpty(value) == false)
            {
                if (value == "0")
                {
                    Layout_IsLeftSideVisible = false;
                }
                else
                {
                    Layout_IsLeftSideVisible = true;
                }
            }
            value = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Option_RightSideVisible);
            if (string.IsNullOrEmpty(value) == false)
            {
                if (value == "0")
                {
                    Layout_IsRightSideVisible = false;
                }
                else
                {
                    Layout_IsRightSideVisible = true;
                }
            }
            value = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Option_BottomSideVisible);
            if (string.IsNullOrEmpty(value) == false)
            {
                if (value == "0")
                {
                    Layout_IsBottomSideVisible = false;
                }
                else
                {
                    Layout_IsBottomSideVisible = true;
                }
            }
        }

        protected override void InitWidgets()
        {
            // Widgets are created only when absent. The collection holds
            // OptionTradeWidgetViewModel, OptionCoveredNewTradeWidgetViewModel,
            // OptionCoveredCloseTradeWidgetViewModel and OptionExerciseTradeWidgetViewModel, in
            // that order.
            if (Widgets == null)
            {
                Widgets = new ObservableCollection<TradeWidgetBaseViewModel>()
                {
                    new OptionTradeWidgetViewModel(),
                    new OptionCoveredNewTradeWidgetViewModel(),
                    new OptionCoveredCloseTradeWidgetViewModel(),
                    new OptionExerciseTradeWidgetViewModel()
                };
            }
        }

        protected override void OnFiristLoad()
        {
            // The quote list is set up before the widgets. Both init methods skip work when their
            // target already exists, so a repeated call does not rebuild them.
            InitPortfolioHQList();
            InitWidgets();
        }
        #endregion
    }
}
