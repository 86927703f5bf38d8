/*
 * Adds panel layout state and a choice between five and ten bid/ask levels on top of the option
 * trading view model, and saves every change to configuration. The left, right and bottom
 * visibility flags drive the column widths and the bottom row height through their setters. They
 * use TradeOption setting keys, which are separate from the Option keys of the quote-and-trade
 * layout, so the two screens keep their own layouts. The constructor first lets the base
 * constructor and LayoutInvisible run, then applies the saved panel settings and the saved level
 * count.
 */
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class TradeOptionLayoutComprehensiveViewModel : TradeOptionComprehensiveViewModel
    {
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
                        // Shown means a fixed 360-pixel right column; hidden means zero width.
                        Layout_RightColumnWidth = new GridLength(360);
                    }
                    else
                    {
                        Layout_RightColumnWidth = new GridLength(0);
                    }
                    // The new state is saved on every real change, including the changes
                    // LoadLayouts makes while it reads the settings.
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_TradeOption_RightSideVisible, Layout_IsRightSideVisible ? "1" : "0");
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
        private GridLength _Layout_RightColumnWidth = new GridLength(360);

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
                        // Shown means a fixed 260-pixel left column; hidden means zero width.
                        Layout_LeftColumnWidth = new GridLength(260);
                    }
                    else
                    {
                        Layout_LeftColumnWidth = new GridLength(0);
                    }
                    // Saved as "1" or "0", the only two values LoadLayouts tells apart.
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_TradeOption_LeftSideVisible, Layout_IsLeftSideVisible ? "1" : "0");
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
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");
                    if (value)
                    {
                        // Restores the last height recorded while the row was shown, 1* at first.
                        Layout_BottomRowHeight = this._Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        // The flag is already false when this runs, so the 26-pixel collapsed
                        // height is not recorded as the height to restore.
                        Layout_BottomRowHeight = new GridLength(26);
                    }
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_TradeOption_BottomSideVisible, Layout_IsBottomSideVisible ? "1" : "0");
                }
            }
        }
        private bool _Layout_IsBottomSideVisible = true;

        public GridLength Layout_BottomRowHeight
        {
            get { return this._Layout_BottomRowHeight; }
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    // Star heights other than 1* are turned into pixels of the same number, e.g.
                    // 2.5* is stored as 2.5 px. 1* and pixel or Auto heights are stored unchanged.
                    this._Layout_BottomRowHeight = (value.IsStar && value.Value != 1) ? new GridLength(value.Value) : value;
                    OnPropertyChanged("Layout_BottomRowHeight");
                    // The restore height is updated only while the row is shown, with the same
                    // star-to-pixel conversion as the stored height.
                    if (Layout_IsBottomSideVisible)
                    {
                        if (value.IsStar && value.Value != 1)
                            this._Layout_LastBottomRowHeight = new GridLength(value.Value);
                        else
                            this._Layout_LastBottomRowHeight = value;
                    }
                }
            }
        }
        private GridLength _Layout_LastBottomRowHeight = new GridLength(1, GridUnitType.Star);
        private GridLength _Layout_BottomRowHeight = new GridLength(1, GridUnitType.Star);


        public override int LayoutRegionCount { get { return 6; } }

        public bool IsShowFiveBidAskItems
        {
            get { return _IsShowFiveBidAskItems; }
            set
            {
                if (_IsShowFiveBidAskItems != value)
                {
                    _IsShowFiveBidAskItems = value;
                    OnPropertyChanged("IsShowFiveBidAskItems");
                    // Saved as the level count itself: "5" when true and "10" when false.
                    WHelper.ModifyConfiguration(SettingConst.GUI_Option_BidAskShowItemCount, _IsShowFiveBidAskItems ? "5" : "10");
                }
            }
        }
        /// <summary>
        /// Defaults to five levels; the constructor leaves this default unless the saved count is
        /// exactly "10".
        /// </summary>
        private bool _IsShowFiveBidAskItems = true;

        public TradeOptionLayoutComprehensiveViewModel() : base()
        {
            LayoutInvisible();
            LoadLayouts();
            // A null, empty or unknown value gives five levels. Only "10" changes the flag, and
            // that change writes "10" back.
            string count = WHelper.GetConfigByKey(SettingConst.GUI_Option_BidAskShowItemCount);
            IsShowFiveBidAskItems = count != "10";
        }

        /// <summary>
        /// A null or empty value keeps the default shown state, "0" hides the panel and any other
        /// text shows it. Each side is read on its own, so a missing key affects only that side.
        /// </summary>
        void LoadLayouts()
        {
            string v = WHelper.GetConfigByKey(SettingConst.GUI_Layout_TradeOption_LeftSideVisible);
            if (!string.IsNullOrEmpty(v))
            {
                if (v == "0")
                    Layout_IsLeftSideVisible = false;
                else
                    Layout_IsLeftSideVisible = true;
            }

            v = WHelper.GetConfigByKey(SettingConst.GUI_Layout_TradeOption_RightSideVisible);
            if (!string.IsNullOrEmpty(v))
            {
                if (v == "0")
                    Layout_IsRightSideVisible = false;
                else
                    Layout_IsRightSideVisible = true;
            }

            v = WHelper.GetConfigByKey(SettingConst.GUI_Layout_TradeOption_BottomSideVisible);
            if (!string.IsNullOrEmpty(v))
            {
                if (v == "0")
                    Layout_IsBottomSideVisible = false;
                else
                    Layout_IsBottomSideVisible = true;
            }
        }
    }
}
