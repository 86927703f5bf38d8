/*
 * Adds persisted layout state to the Fjy comprehensive trade view: whether the left, right and
 * bottom regions are visible, their grid sizes, and whether 5 or 10 bid/ask items are shown. Each
 * visibility setter updates the matching GridLength and writes "1" or "0" back through
 * WHelper.ModifyConfiguration, so a toggle is remembered. The constructor calls LayoutInvisible,
 * then LoadLayouts, then reads the bid/ask count, and all of these go through the same setters.
 * Because the setters act only on a change, stored values that equal the defaults cause no
 * configuration write.
 */
using System.Windows;
using PaaSLib;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Trade.Fjy;

namespace WCATSWPF.ViewModel.Trade.Fjy
{
    /// <summary>
    /// FjyLayoutComprehensiveViewModel
    /// </summary>
    public class FjyLayoutComprehensiveViewModel : FjyComprehensiveViewModel
    {
        /// <summary>
        /// 右侧是否可视
        /// </summary>
        private bool _Layout_IsRightSideVisible = true;

        /// <summary>
        /// 右侧是否可视
        /// </summary>
        public bool Layout_IsRightSideVisible
        {
            get => _Layout_IsRightSideVisible; set
            {
                if (_Layout_IsRightSideVisible != value)
                {
                    _Layout_IsRightSideVisible = value;
                    OnPropertyChanged(nameof(Layout_IsRightSideVisible));

                    // Visible gives a fixed 360-pixel right column and hidden gives 0; any other
                    // width set earlier is replaced by 360 the next time the side is shown.
                    Layout_RightColumnWidth = (value) ? new GridLength(360) : new GridLength(0);

                    //将设置存入配置文件
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_TradeStock_RightSideVisible, (Layout_IsRightSideVisible ? "1" : "0"));
                }
            }
        }

        /// <summary>
        /// _Layout_RightColumnWidth
        /// </summary>
        private GridLength _Layout_RightColumnWidth = new GridLength(360);

        /// <summary>
        /// _Layout_RightColumnWidth
        /// </summary>
        public GridLength Layout_RightColumnWidth
        {
            get => _Layout_RightColumnWidth; set
            {
                if (_Layout_RightColumnWidth != value)
                {
                    _Layout_RightColumnWidth = value;
                    OnPropertyChanged(nameof(Layout_RightColumnWidth));
                }
            }
        }

        /// <summary>
        /// 左侧是否可视
        /// </summary>
        protected bool _Layout_IsLeftSideVisible = true;

        /// <summary>
        /// 左侧是否可视(公共)
        /// </summary>
        public bool Layout_IsLeftSideVisible
        {
            get => _Layout_IsLeftSideVisible; set
            {
                if (_Layout_IsLeftSideVisible != value)
                {
                    _Layout_IsLeftSideVisible = value;
                    OnPropertyChanged(nameof(Layout_IsLeftSideVisible));
                    // The left column is 220 pixels when visible and 0 when hidden, and its state
                    // is persisted under its own key.
                    Layout_LeftColumnWidth = (value) ? new GridLength(220) : new GridLength(0);

                    //将设置存入配置文件
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_TradeStock_LeftSideVisible, (Layout_IsLeftSideVisible ? "1" : "0"));
                }
            }
        }

        /// <summary>
        /// _Layout_LeftColumnWidth
        /// </summary>
        protected GridLength _Layout_LeftColumnWidth = new GridLength(220);

        /// <summary>
        /// _Layout_LeftColumnWidth
        /// </summary>
        public GridLength Layout_LeftColumnWidth
        {
            get => _Layout_LeftColumnWidth;
            set
            {
                if (_Layout_LeftColumnWidth != value)
                {
                    _Layout_LeftColumnWidth = value;
                    OnPropertyChanged(nameof(Layout_LeftColumnWidth));
                }
            }
        }

        /// <summary>
        /// 底部是否可视
        /// </summary>
        private bool _Layout_IsBottomSideVisible = true;

        /// <summary>
        /// 底部是否可视
        /// </summary>
        public bool Layout_IsBottomSideVisible
        {
            get => _Layout_IsBottomSideVisible; set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged(nameof(Layout_IsBottomSideVisible));
                    // The field is updated before Layout_BottomRowHeight is assigned, so the
                    // height setter already sees the new state. Hiding sets a 26-pixel strip
                    // without overwriting the remembered height, and showing restores
                    // _Layout_LastBottomRowHeight and records it again.
                    Layout_BottomRowHeight = (value) ? _Layout_LastBottomRowHeight : new GridLength(26);

                    //将设置存入配置文件
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_TradeStock_BottomSideVisible, (Layout_IsBottomSideVisible ? "1" : "0"));
                }
            }
        }

        /// <summary>
        /// 记录底部行高
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(1, GridUnitType.Star);

        /// <summary>
        /// 底部行高（默认为1星）
        /// </summary>
        private GridLength _Layout_BottomRowHeight = new GridLength(1, GridUnitType.Star);

        /// <summary>
        /// 底部行高
        /// </summary>
        public GridLength Layout_BottomRowHeight
        {
            get => _Layout_BottomRowHeight; set
            {
                // The comparison is made against the stored value, which may already have been
                // converted. Star values other than 1 become pixels with the same number, so 300*
                // becomes 300 pixels; exactly 1*, pixel and Auto values are kept as given.
                if (_Layout_BottomRowHeight != value)
                {
                    // 非1星的星号行高转为像素行高
                    _Layout_BottomRowHeight = value.IsStar && value.Value != 1d ? new GridLength(value.Value) : value;
                    OnPropertyChanged(nameof(Layout_BottomRowHeight));

                    // 记录上次的行高度
                    if (Layout_IsBottomSideVisible)
                    {
                        // A height is remembered only while the bottom region is visible, using
                        // the same star-to-pixel conversion, so the 26-pixel collapsed height
                        // never becomes the value restored on show.
                        if (value.IsStar && value.Value != 1d)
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
        /// LayoutRegionCount
        /// </summary>
        public override int LayoutRegionCount
        {
            // A constant override that does not depend on which regions are currently visible.
            get { return 3; }
        }

        /// <summary>
        /// 是否显示5档行情
        /// </summary>
        private bool _IsShowFiveBidAskItems = true;

        /// <summary>
        /// 是否显示5档行情
        /// </summary>
        public bool IsShowFiveBidAskItems
        {
            get => _IsShowFiveBidAskItems; set
            {
                if (_IsShowFiveBidAskItems != value)
                {
                    // Persisted as an item count: "5" when true and "10" when false.
                    _IsShowFiveBidAskItems = value;
                    OnPropertyChanged(nameof(IsShowFiveBidAskItems));

                    //将设置存入配置文件
                    WHelper.ModifyConfiguration(SettingConst.GUI_Stock_BidAskShowItemCount, (_IsShowFiveBidAskItems ? "5" : "10"));
                }
            }
        }


        /// <summary>
        /// 创建FjyLayoutComprehensiveViewModel类的实例
        /// </summary>
        public FjyLayoutComprehensiveViewModel()
        {
            // LayoutInvisible runs before the stored layout is applied, so the setters in
            // LoadLayouts start from the state it leaves.
            LayoutInvisible();

            LoadLayouts();

            string showCount = WHelper.GetConfigByKey(SettingConst.GUI_Stock_BidAskShowItemCount);
            // Only the exact string "10" selects ten items. Null, empty or any other value keeps
            // five, which equals the default and so triggers no configuration write.
            IsShowFiveBidAskItems = showCount == "10" ? false : true;

        }
        /// <summary>
        /// 根据配置加载左侧、右侧和底部区域的可视化布局
        /// </summary>
        private void LoadLayouts()
        {
            // For each region, a missing or empty value keeps the current visibility, "0" hides
            // the region and any other non-empty value shows it. Hiding goes through the setter,
            // which writes "0" back to the configuration.
            var tmp = WHelper.GetConfigByKey(SettingConst.GUI_Layout_TradeStock_LeftSideVisible);
            if (!string.IsNullOrEmpty(tmp))
            {
                if (tmp == "0")
                {
                    Layout_IsLeftSideVisible = false;
                }
                else
                {
                    Layout_IsLeftSideVisible = true;
                }
            }

            tmp = WHelper.GetConfigByKey(SettingConst.GUI_Layout_TradeStock_RightSideVisible);
            if (!string.IsNullOrEmpty(tmp))
            {
                if (tmp == "0")
                {
                    Layout_IsRightSideVisible = false;
                }
                else
                {
                    Layout_IsRightSideVisible = true;
                }
            }

            tmp = WHelper.GetConfigByKey(SettingConst.GUI_Layout_TradeStock_BottomSideVisible);
            if (!string.IsNullOrEmpty(tmp))
            {
                if (tmp == "0")
                {
                    Layout_IsBottomSideVisible = false;
                }
                else
                {
                    Layout_IsBottomSideVisible = true;
                }
            }
        }

        /// <summary>
        /// OnFiristLoad
        /// </summary>
        protected override void OnFiristLoad()
        {
            // Adds no behaviour of its own beyond the base call.
            base.OnFiristLoad();
        }
    }
}
