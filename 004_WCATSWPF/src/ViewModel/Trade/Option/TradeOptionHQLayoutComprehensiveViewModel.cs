/*
 * Keeps the show or hide state and the sizes of the left, right and bottom panels of the option
 * quote-and-trade screen, and saves each visibility change to configuration. Each visibility
 * setter raises its own notification, then sets the matching width or height property, which
 * raises a second notification, and finally writes "1" or "0" under its own Option setting key.
 * The bottom row remembers its height while it is shown, so showing it again restores that height
 * rather than a fixed size. The constructor reads the saved keys after the base constructor and
 * LayoutInvisible have run.
 */
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class TradeOptionHQLayoutComprehensiveViewModel : TradeHQComprehensiveViewModel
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
                        // A shown right column is a fixed 360 pixels wide; hiding it sets the
                        // width to zero.
                        Layout_RightColumnWidth = new GridLength(360);
                    }
                    else
                    {
                        Layout_RightColumnWidth = new GridLength(0);
                    }
                    // Runs on every real change, including changes made by LoadLayouts, so reading
                    // a saved "0" writes "0" straight back.
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Option_RightSideVisible, Layout_IsRightSideVisible ? "1" : "0");
                }
            }
        }
        /// <summary>
        /// Starts true to match the 360-pixel default width, so a missing setting leaves the panel
        /// shown.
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
                        Layout_LeftColumnWidth = new GridLength(260);
                    }
                    else
                    {
                        Layout_LeftColumnWidth = new GridLength(0);
                    }
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Option_LeftSideVisible, Layout_IsLeftSideVisible ? "1" : "0");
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
                        // Restores the height recorded the last time the row was shown, which is
                        // 1* until something else is set.
                        Layout_BottomRowHeight = this._Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        // Hiding keeps a 26-pixel strip instead of zero height. The flag is
                        // already false here, so the height setter does not record 26 as the
                        // height to restore.
                        Layout_BottomRowHeight = new GridLength(26);
                    }
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Option_BottomSideVisible, Layout_IsBottomSideVisible ? "1" : "0");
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
                    // A star height other than 1* is stored as the same number of pixels, e.g.
                    // 180* becomes 180 px. A height of 1*, or any pixel or Auto height, is kept as
                    // given.
                    this._Layout_BottomRowHeight = (value.IsStar && value.Value != 1) ? new GridLength(value.Value) : value;
                    OnPropertyChanged("Layout_BottomRowHeight");
                    // Only heights set while the row is shown are remembered, so the collapsed
                    // height never becomes the height to restore.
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
        /// <summary>
        /// Height to restore when the bottom row is shown again; it starts as 1*, the same as the
        /// current height.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(1, GridUnitType.Star);
        private GridLength _Layout_BottomRowHeight = new GridLength(1, GridUnitType.Star);


        public override int LayoutRegionCount { get { return 6; } }
        /// <summary>
        /// LoadLayouts runs after the base constructor and LayoutInvisible, so the saved visibility
        /// settings are applied last.
        /// </summary>
        public TradeOptionHQLayoutComprehensiveViewModel() : base()
        {
            LayoutInvisible();
            LoadLayouts();
        }

        /// <summary>
        /// Overrides the base factory so the trade part it creates is the option variant.
        /// </summary>
        public override TradeComprehensiveViewModel CreateTradeComprehensive()
        {
            return new TradeOptionComprehensiveViewModel();
        }

        /// <summary>
        /// For each of the three keys, a null or empty value keeps the current state, "0" hides the
        /// panel and any other text shows it. The public setters are used, so the sizes follow the
        /// flags.
        /// </summary>
        void LoadLayouts()
        {

            string v = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Option_LeftSideVisible);
            if (!string.IsNullOrEmpty(v))
            {
                if (v == "0")
                    Layout_IsLeftSideVisible = false;
                else
                    Layout_IsLeftSideVisible = true;
            }
            v = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Option_RightSideVisible);
            if (!string.IsNullOrEmpty(v))
            {
                if (v == "0")
                    Layout_IsRightSideVisible = false;
                else
                    Layout_IsRightSideVisible = true;
            }
            v = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Option_BottomSideVisible);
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
