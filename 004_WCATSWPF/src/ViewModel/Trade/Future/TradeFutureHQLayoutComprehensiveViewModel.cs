/*
 * Layout view model for the futures quote-and-chart page, which creates a
 * TradeFutureComprehensiveViewModel as its trading part. It holds visibility flags and sizes for
 * the left, right and bottom panels. Each visibility setter changes the matching grid width or
 * height and writes "1" or "0" to a futures-page configuration key. The constructor calls
 * LayoutInvisible and then reads those keys through LoadLayouts, so saved visibility is applied
 * when the page is built. The bottom row remembers its last visible height, so hiding and then
 * showing it restores its size.
 */
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Future
{
    /// <summary>
    /// 与交易无关的行情资讯图表等
    /// </summary>
    public class TradeFutureHQLayoutComprehensiveViewModel : TradeHQComprehensiveViewModel
    {
        #region Layout Visible Width or Height
        //控制面板布局, 1左，2右，3丛，4中，5，下
        public bool Layout_IsRightSideVisible
        {
            get { return _Layout_IsRightSideVisible; }
            // Acts only on a real change. Showing sets the column to 410 pixels, hiding collapses
            // it to 0, and the new state is saved as "1" or "0".
            set
            {
                if (_Layout_IsRightSideVisible != value)
                {
                    _Layout_IsRightSideVisible = value;
                    OnPropertyChanged("Layout_IsRightSideVisible");
                    if (value)
                    {
                        Layout_RightColumnWidth = new GridLength(410);
                    }
                    else
                    {
                        Layout_RightColumnWidth = new GridLength(0);
                    }
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Future_RightSideVisible, Layout_IsRightSideVisible ? "1" : "0");
                }
            }
        }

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
        /// <summary>
        /// Starting width before any toggle; after a hide and a show, the column is 410 instead.
        /// </summary>
        private GridLength _Layout_RightColumnWidth = new GridLength(360);


        public bool Layout_IsLeftSideVisible
        {
            get { return _Layout_IsLeftSideVisible; }
            // Showing sets the column to 240 pixels and hiding sets it to 0; the starting width is
            // 260.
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
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Future_LeftSideVisible, Layout_IsLeftSideVisible ? "1" : "0");
                }
            }
        }

        private bool _Layout_IsLeftSideVisible = true;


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

        private GridLength _Layout_LeftColumnWidth = new GridLength(260);


        public bool Layout_IsBottomSideVisible
        {
            get { return _Layout_IsBottomSideVisible; }
            // Hiding shrinks the row to 26 pixels rather than 0. The flag is stored before
            // Layout_BottomRowHeight is assigned, so the height setter sees the row as hidden and
            // does not overwrite the remembered height with 26; showing restores
            // _Layout_LastBottomRowHeight.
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
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Future_BottomSideVisible, Layout_IsBottomSideVisible ? "1" : "0");
                }
            }
        }

        private bool _Layout_IsBottomSideVisible = true;


        public GridLength Layout_BottomRowHeight
        {
            get { return _Layout_BottomRowHeight; }
            // A star value other than 1 becomes a pixel length with the same number: 300* is
            // stored as 300 pixels, while 1* and pixel or auto values are kept as given. While the
            // row is visible, the converted value is also remembered for the next show.
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = (value.IsStar && value.Value != 1) ? new GridLength(value.Value) : value;
                    OnPropertyChanged("Layout_BottomRowHeight");
                    if (Layout_IsBottomSideVisible)
                    {
                        if (value.IsStar && value.Value != 1)
                        {
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        }
                        else
                            _Layout_LastBottomRowHeight = value;
                    }
                }
            }
        }

        /// <summary>
        /// Height restored when the bottom side is shown again; it starts as 1*, like the current
        /// height.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(1, GridUnitType.Star);
        private GridLength _Layout_BottomRowHeight = new GridLength(1, GridUnitType.Star);

        #endregion Layout Visible Width or Height   

        public override int LayoutRegionCount
        {
            get
            {
                return 6;
            }
        }

        /// <summary>
        /// 空状态的数据
        /// </summary>
        public TradeFutureHQLayoutComprehensiveViewModel()
        {
            //根据局部布局的值，设置下空间的可见性(当拆分到新窗口时会用到)
            this.LayoutInvisible();

            // Runs after LayoutInvisible and goes through the property setters, so widths and
            // heights follow the saved state.
            LoadLayouts();
        }

        public override TradeComprehensiveViewModel CreateTradeComprehensive()
        {
            return new TradeFutureComprehensiveViewModel();
        }

        /// <summary>
        /// 从配置文件中读取布局情况
        /// </summary>
        private void LoadLayouts()
        {
            // A missing or empty value keeps the default visible state; "0" hides the panel, and
            // any other non-empty value shows it. Because the defaults are already true, loading
            // "1" changes nothing and writes nothing, while loading "0" passes through the setter
            // and saves "0" again.
            var layout = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Future_LeftSideVisible);
            if (!string.IsNullOrEmpty(layout))
            {
                if (layout == "0")
                {
                    Layout_IsLeftSideVisible = false;
                }
                else
                {
                    Layout_IsLeftSideVisible = true;
                }
            }

            layout = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Future_RightSideVisible);
            if (!string.IsNullOrEmpty(layout))
            {
                if (layout == "0")
                {
                    Layout_IsRightSideVisible = false;
                }
                else
                {
                    Layout_IsRightSideVisible = true;
                }
            }

            layout = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Future_BottomSideVisible);
            if (!string.IsNullOrEmpty(layout))
            {
                if (layout == "0")
                {
                    Layout_IsBottomSideVisible = false;
                }
                else
                {
                    Layout_IsBottomSideVisible = true;
                }
            }

        }
    }
}
