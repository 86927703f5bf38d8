/*
 * Layout view model for the stock trading screen. It shows or hides the left, right and bottom
 * regions and saves each choice under GUI_Layout_TradeStock_* keys, using the same width and
 * height rules as the quote-screen layout but a left width of 250. It also carries two
 * securities-lending prompt flags for bindings and subclasses, a five- or ten-level order book
 * toggle saved to configuration, and a sub-account chooser flag. On first load it sets the
 * margin-trading button filter text on every stock trade widget.
 */
using System.Windows;
using CATSBizManager_CSharp;
using WCATSWPF.DataModel;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 股票交易界面综合行情布局VM
    /// </summary>
    public class TradeStockLayoutComprehensiveViewModel : TradeStockComprehensiveViewModel
    {
        /// <summary>
        /// Protected so subclasses can set the flag directly without raising a notification. The
        /// public setter notifies but saves nothing.
        /// </summary>
        protected bool _Layout_IsSecuritiesLendingPromptVisible;

        public bool Layout_IsSecuritiesLendingPromptVisible
        {
            get { return _Layout_IsSecuritiesLendingPromptVisible; }
            set
            {
                if (_Layout_IsSecuritiesLendingPromptVisible != value)
                {
                    _Layout_IsSecuritiesLendingPromptVisible = value;
                    OnPropertyChanged("Layout_IsSecuritiesLendingPromptVisible");
                }
            }
        }

        protected bool _Layout_IsSecuritiesLendingPromptChecked;

        /// <summary>
        /// Virtual so subclasses can add behavior to the checked state. The base setter only stores
        /// the value and notifies.
        /// </summary>
        public virtual bool Layout_IsSecuritiesLendingPromptChecked
        {
            get { return _Layout_IsSecuritiesLendingPromptChecked; }
            set
            {
                if (_Layout_IsSecuritiesLendingPromptChecked != value)
                {
                    _Layout_IsSecuritiesLendingPromptChecked = value;
                    OnPropertyChanged("Layout_IsSecuritiesLendingPromptChecked");
                }
            }
        }
        /// <summary>
        /// Showing the right region gives a width of 360 and hiding it gives 0. Each change writes
        /// "1" or "0" under the TradeStock right-side key.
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
                        Layout_RightColumnWidth = new GridLength(360);
                    else
                        Layout_RightColumnWidth = new GridLength(0);

                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_TradeStock_RightSideVisible,
                        Layout_IsRightSideVisible ? "1" : "0");
                }
            }
        }
        /// <summary>
        /// Defaults to true to match the 360 default width, so a saved "1" causes no write.
        /// </summary>
        private bool _Layout_IsRightSideVisible = true;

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
        private GridLength _Layout_RightColumnWidth = new GridLength(360);

        /// <summary>
        /// Same pattern as the right region, with a width of 250 and the TradeStock left-side key.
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
                        Layout_LeftColumnWidth = new GridLength(250);
                    else
                        Layout_LeftColumnWidth = new GridLength(0);

                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_TradeStock_LeftSideVisible,
                        Layout_IsLeftSideVisible ? "1" : "0");
                }
            }
        }
        /// <summary>
        /// The visibility flag and the width field are protected, so subclasses can change them
        /// without going through the setters and without saving.
        /// </summary>
        protected bool _Layout_IsLeftSideVisible = true;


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
        protected GridLength _Layout_LeftColumnWidth = new GridLength(250);

        /// <summary>
        /// Hiding the region collapses the row to 26 pixels. Showing it restores the last height
        /// recorded while visible.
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

                    // The flag is changed before the height is assigned, so the height setter does
                    // not record the collapsed 26 as the height to restore.
                    if (value)
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    else
                        Layout_BottomRowHeight = new GridLength(26);

                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_TradeStock_BottomSideVisible,
                        Layout_IsBottomSideVisible ? "1" : "0");
                }
            }
        }

        private bool _Layout_IsBottomSideVisible = true;

        /// <summary>
        /// Remembered bottom height; it starts at 1* and is only overwritten while the region is
        /// visible.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(1, GridUnitType.Star);

        public GridLength Layout_BottomRowHeight
        {
            get { return _Layout_BottomRowHeight; }
            // A star value other than 1 is converted to pixels with the same number. For example,
            // 200* becomes 200 pixels, while 1* is kept as a star.
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value.IsStar && value.Value != 1 ? new GridLength(value.Value) : value;
                    OnPropertyChanged("Layout_BottomRowHeight");

                    if (Layout_IsBottomSideVisible)
                    {
                        if (value.IsStar && value.Value != 1)
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        else
                            _Layout_LastBottomRowHeight = value;
                    }
                }
            }
        }

        private GridLength _Layout_BottomRowHeight = new GridLength(1, GridUnitType.Star);

        /// <summary>
        /// 布局的区块数量
        /// </summary>
        public override int LayoutRegionCount
        {
            // Fixed at six regions for this layout.
            get { return 6; }
        }

        /// <summary>
        /// True means five order-book levels. Each change saves "5" or "10" under
        /// GUI_Stock_BidAskShowItemCount.
        /// </summary>
        public bool IsShowFiveBidAskItems
        {
            get
            {
                return _IsShowFiveBidAskItems;
            }
            set
            {
                if (_IsShowFiveBidAskItems != value)
                {
                    _IsShowFiveBidAskItems = value;
                    OnPropertyChanged("IsShowFiveBidAskItems");

                    WHelper.ModifyConfiguration(SettingConst.GUI_Stock_BidAskShowItemCount, _IsShowFiveBidAskItems ? "5" : "10");
                }
            }
        }

        private bool _IsShowFiveBidAskItems = true;

        /// <summary>
        /// Backing field for IsShowChooseASubAccount.
        /// </summary>
        private bool _IsShowASubAccount;

        public bool IsShowChooseASubAccount
        {
            get => _IsShowASubAccount;

            set
            {
                if (_IsShowASubAccount != value)
                {
                    _IsShowASubAccount = value;
                    OnPropertyChanged(nameof(IsShowChooseASubAccount));
                }
            }
        }

        /// <summary>
        /// LayoutInvisible runs before the saved layouts are applied. Each setter that changes a
        /// value also writes it back to configuration.
        /// </summary>
        public TradeStockLayoutComprehensiveViewModel()
        {
            LayoutInvisible();

            LoadLayouts();

            string value = WHelper.GetConfigByKey(SettingConst.GUI_Stock_BidAskShowItemCount);
            // Only a stored "10" selects ten levels. A missing, empty or any other value keeps
            // five.
            IsShowFiveBidAskItems = !( value == "10" );

            // The chooser is shown only when the basic setting is checked and the account info
            // reports a debug version; both conditions are required.
            IsShowChooseASubAccount = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() && CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();
        }

        /// <summary>
        /// A missing or empty key keeps the region visible. "0" hides it, and any other value shows
        /// it.
        /// </summary>
        private void LoadLayouts()
        {
            string value = WHelper.GetConfigByKey(SettingConst.GUI_Layout_TradeStock_LeftSideVisible);
            if (!string.IsNullOrEmpty(value))
            {
                if (value == "0")
                    Layout_IsLeftSideVisible = false;
                else
                    Layout_IsLeftSideVisible = true;
            }
            value = WHelper.GetConfigByKey(SettingConst.GUI_Layout_TradeStock_RightSideVisible);
            if (!string.IsNullOrEmpty(value))
            {
                if (value == "0")
                    Layout_IsRightSideVisible = false;
                else
                    Layout_IsRightSideVisible = true;
            }
            value = WHelper.GetConfigByKey(SettingConst.GUI_Layout_TradeStock_BottomSideVisible);
            if (!string.IsNullOrEmpty(value))
            {
                if (value == "0")
                    Layout_IsBottomSideVisible = false;
                else
                    Layout_IsBottomSideVisible = true;
            }
        }

        /// <summary>
        /// Runs after the base first-load logic. Widgets and MultiAccountWidgets are handled the
        /// same way, each skipped when null. Only StockTradeWidgetViewModel items receive the
        /// filter text "1"; other widget types are left unchanged.
        /// </summary>
        protected override void OnFiristLoad()
        {
            base.OnFiristLoad();
            //设置交易面板的融资融券交易显示为中文名
            if (Widgets != null)
                foreach (TradeWidgetBaseViewModel item in Widgets)
                {
                    if (item is StockTradeWidgetViewModel tradeItem)
                        tradeItem.RZRQTradeButtonShowFilterText = "1"; //设置交易面板的融资融券交易显示为中文名
                }

            if (MultiAccountWidgets != null)
                foreach (TradeWidgetBaseViewModel item in MultiAccountWidgets)
                {
                    if (item is StockTradeWidgetViewModel tradeItem)
                        tradeItem.RZRQTradeButtonShowFilterText = "1"; //设置交易面板的融资融券交易显示为中文名
                }
        }
    }
}
