/*
 * Drives the FJJJ trading screen. It sizes the side columns and bottom row, supplies the four
 * trade widgets, and swaps in account and order-list view models filtered to funds. Each
 * visibility flag rewrites the matching width or height, and the bottom row remembers its last
 * visible height so hiding and then showing it restores the size. The constructor hides the left
 * column, reads the bid/ask item count from configuration, and calls FJJJArbCommon.Init. The FJJJ
 * widgets look up GradeFundInfos from that class.
 */
using CATSBizManager_CSharp;
using System.Collections.ObjectModel;
using System.Windows;

using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.FJJJ
{
    public class TradeFJJJLayoutComprehensiveViewModel : TradeComprehensiveViewModel
    {
        #region Layout Region Properties

        /// <summary>
        /// Visible by default. The setter keeps Layout_RightColumnWidth in step, 342 when shown and
        /// 0 when hidden, so the column collapses through its width binding.
        /// </summary>
        private bool _Layout_IsRightSideVisible = true;
        /// <summary>
        /// RightColumn是否可见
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

                    if (value == true)
                    {
                        Layout_RightColumnWidth = new GridLength(342);
                    }
                    else
                    {
                        Layout_RightColumnWidth = new GridLength(0);
                    }
                }
            }
        }

        /// <summary>
        /// Starts at 342 to match the right column's visible default.
        /// </summary>
        private GridLength _Layout_RightColumnWidth = new GridLength(342);
        /// <summary>
        /// RightColumn的宽度
        /// </summary>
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

        /// <summary>
        /// Same scheme as the right column, with 220 when shown and 0 when hidden. The constructor
        /// turns it off.
        /// </summary>
        private bool _Layout_IsLeftSideVisible = true;
        /// <summary>
        /// LeftColumn是否可见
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

                    if (value == true)
                    {
                        Layout_LeftColumnWidth = new GridLength(220);
                    }
                    else
                    {
                        Layout_LeftColumnWidth = new GridLength(0);
                    }
                }
            }
        }

        private GridLength _Layout_LeftColumnWidth = new GridLength(220);
        /// <summary>
        /// LeftColumn的宽度
        /// </summary>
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

        /// <summary>
        /// Hiding shrinks the bottom row to a 26-pixel strip rather than 0, and showing restores
        /// _Layout_LastBottomRowHeight. The flag is stored before the height is set, so the 26 is
        /// never recorded as the height to restore.
        /// </summary>
        private bool _Layout_IsBottomSideVisible = true;
        /// <summary>
        /// BottomRow是否可见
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

                    if (value == true)
                    {
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        Layout_BottomRowHeight = new GridLength(26);
                    }
                }
            }
        }
        /// <summary>
        /// Height restored when the bottom row is shown again. It is updated only while the row is
        /// visible.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(1, GridUnitType.Star);

        private GridLength _Layout_BottomRowHeight = new GridLength(1, GridUnitType.Star);
        /// <summary>
        /// BottomRow的高度
        /// </summary>
        public GridLength Layout_BottomRowHeight
        {
            get { return _Layout_BottomRowHeight; }
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    // A star value other than 1 is stored as a pixel length of the same number, so
                    // 250* becomes 250 pixels. 1* and pixel or Auto lengths are kept as given.
                    if (value.IsStar && value.Value != 1)
                    {
                        _Layout_BottomRowHeight = new GridLength(value.Value);
                    }
                    else
                    {
                        _Layout_BottomRowHeight = value;
                    }
                    OnPropertyChanged("Layout_BottomRowHeight");

                    // The height is remembered only while the row is visible, so the collapsed
                    // 26-pixel height set on hiding never replaces the height to restore.
                    if (Layout_IsBottomSideVisible == true)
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

        #region override methods

        /// <summary>
        /// Left empty, so this layout builds no portfolio quote list.
        /// </summary>
        protected override void InitPortfolioHQList()
        {
        }

        /// <summary>
        /// Builds the widgets only while Widgets is null, so a second call keeps the existing set.
        /// Every widget allows typing a symbol code.
        /// </summary>
        protected override void InitWidgets()
        {
            if (this.Widgets == null)
            {
                var widgetSources = new ObservableCollection<TradeWidgetBaseViewModel>();
                widgetSources.Add(new StockLimitPriceTradeWidgetViewModel { IsAllowCodeInput = true });
                widgetSources.Add(new StockMarketPriceTradeWidgetViewModel { IsAllowCodeInput = true });
                widgetSources.Add(new FJJJPurchaseAndRedeemTradeWidgetViewModel { IsAllowCodeInput = true });
                widgetSources.Add(new FJJJMergeTradeWidgetViewModel { IsAllowCodeInput = true });
                this.Widgets = widgetSources;
            }
        }


        /// <summary>
        /// Supplies the position panel that keeps only fund positions.
        /// </summary>
        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            return new StockAccountJJJJComprehensiveInfoViewModel();
        }

        /// <summary>
        /// Supplies the order list that keeps only fund orders.
        /// </summary>
        public override OnlineTradeOrderListViewModel CreateOnlineTradeOrderList()
        {
            return new JJJJOnlineSpecificAccountTradeOrderListViewModel();
        }

        #endregion      

        public override int LayoutRegionCount
        {
            get
            {
                // Fixed at 6 for this layout.
                return 6;
            }
        }

        public TradeFJJJLayoutComprehensiveViewModel()
        {
            // Setting the flag to false also drops Layout_LeftColumnWidth to 0.
            this.Layout_IsLeftSideVisible = false;
            LayoutInvisible();

            // A config value of "10" selects ten bid/ask levels, and anything else, including an
            // empty value, keeps five. Only "10" changes the property from its default of true,
            // and then its setter writes "10" back. Otherwise nothing is written.
            string configVal = WHelper.GetConfigByKey(SettingConst.GUI_FJJJ_BidAskShowItemCount, string.Empty);
            this.IsShowFiveBidAskItems = !(configVal == "10");

            FJJJArbCommon.Init();
        }

        /// <summary>
        /// Defaults to true, meaning five levels. Each change is saved under
        /// GUI_FJJJ_BidAskShowItemCount as "5" or "10".
        /// </summary>
        private bool _IsShowFiveBidAskItems = true;
        public bool IsShowFiveBidAskItems
        {
            get { return _IsShowFiveBidAskItems; }
            set
            {
                if (_IsShowFiveBidAskItems != value)
                {
                    _IsShowFiveBidAskItems = value;
                    OnPropertyChanged("IsShowFiveBidAskItems");
                    WHelper.ModifyConfiguration(SettingConst.GUI_FJJJ_BidAskShowItemCount,
                                        _IsShowFiveBidAskItems ? "5" : "10",
                                        "");
                }
            }
        }
    }
}
