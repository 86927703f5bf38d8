/*
 * Trading-page layout view model that adds panel visibility handling to the futures trading
 * center. The left, right and bottom panels follow the same show and hide pattern as the quote
 * layout, stored under trade-page configuration keys. It also filters the current account's
 * position view. A row is shown only if it belongs to the current account and account type, and,
 * when CheckedOrderText is the combination key, only if its SymbolFull contains "&". The filter is
 * set in the constructor, set again on account change, and set again 100 ms after CheckedOrderText
 * changes.
 */
using System;
using System.Linq;
using System.Windows;

using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using System.Windows.Data;
using WCATSWPF.Common.Converter;
using WCATSWPF.ViewModel.Mine;
using System.Threading.Tasks;
using WCATSWPF.Controls;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Trade.Future
{
    /// <summary>
    /// 交易页面的各区域都包涵下
    /// </summary>
    public class TradeFutureLayoutComprehensiveViewModel : TradeFutureComprehensiveViewModel
    {
        #region Layout Visible Width or Height
        //控制面板布局, 1左，2右，3丛，4中，5，下
        public bool Layout_IsRightSideVisible
        {
            get { return _Layout_IsRightSideVisible; }
            // Acts only on a real change. Showing sets the column to 360 pixels, hiding sets it to
            // 0, and the state is saved under the trade-page key.
            set
            {
                if (_Layout_IsRightSideVisible != value)
                {
                    _Layout_IsRightSideVisible = value;
                    OnPropertyChanged("Layout_IsRightSideVisible");
                    if (value)
                    {
                        Layout_RightColumnWidth = new GridLength(360);
                    }
                    else
                    {
                        Layout_RightColumnWidth = new GridLength(0);
                    }
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_TradeFuture_RightSideVisible, Layout_IsRightSideVisible ? "1" : "0");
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
            // Showing sets the column to 240 pixels, which is also the starting width, and hiding
            // sets it to 0.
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
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_TradeFuture_LeftSideVisible, Layout_IsLeftSideVisible ? "1" : "0");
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
        private GridLength _Layout_LeftColumnWidth = new GridLength(240);


        public bool Layout_IsBottomSideVisible
        {
            get { return _Layout_IsBottomSideVisible; }
            // Hidden means 26 pixels, not 0. The flag is stored before the height is set, so the
            // remembered height is not replaced by 26, and showing restores the last visible
            // height.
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
                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_TradeFuture_BottomSideVisible, Layout_IsBottomSideVisible ? "1" : "0");
                }
            }
        }

        private bool _Layout_IsBottomSideVisible = true;


        public GridLength Layout_BottomRowHeight
        {
            get { return _Layout_BottomRowHeight; }
            // A star value other than 1 becomes a pixel length of the same number, so 250* is
            // stored as 250 pixels. Only while the row is visible is that value also kept for the
            // next show.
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

        private GridLength _Layout_LastBottomRowHeight = new GridLength(1, GridUnitType.Star);
        private GridLength _Layout_BottomRowHeight = new GridLength(1, GridUnitType.Star);

        #endregion Layout Visible Width or Height    

        /// <summary>
        /// Fixed key strings compared with CheckedOrderText; the combination key restricts rows to
        /// symbols that contain "&amp;".
        /// </summary>
        public static string _OrderCombinationText
        {
            get
            {
                return "Res_Combination";
            }
        }

        public static string _OrderAllText
        {
            get
            {
                return "Res_All";
            }
        }

      

        /// <summary>
        /// Starts on the all key, so no combination filtering applies until the selection changes.
        /// </summary>
        private string _CheckedOrderText = _OrderAllText;
        public string CheckedOrderText
        {
            get { return _CheckedOrderText; }
            // The filter is reapplied 100 ms later on the UI thread rather than inside the setter.
            // Quick successive changes each schedule their own run, and each run reads the
            // CheckedOrderText current at that moment.
            set
            {
                if (_CheckedOrderText != value)
                {
                    _CheckedOrderText = value;
                    OnPropertyChanged("CheckedOrderText");

                    Task.Delay(100).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            OnOrderTextChange();
                        });

                    });
                    
                }
            }
        }

        /// <summary>
        /// Assigning the predicate to Filter makes the collection view re-evaluate every row;
        /// nothing happens if the account info or its position view is null.
        /// </summary>
        private void OnOrderTextChange()
        {
            if (this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccountPositionView != null)
                (this.AccountComprehensiveInfo.CurrentAccountPositionView).Filter = Filter;
        }
        /// <summary>
        /// Returns false for anything that is not a BasePositionViewModel, and for every row when
        /// no current account is set. Example: with the combination key checked, a current-account
        /// row whose SymbolFull has no "&amp;" is hidden; with the all key, the same row is shown.
        /// </summary>
        private bool Filter(object item)
        {
            var model = item as BasePositionViewModel;
            if (model != null && AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
            {
                bool allowCombination=CheckedOrderText== _OrderCombinationText?model.SymbolFull.Contains("&"):true;
                bool allow = model.Account == AccountComprehensiveInfo.CurrentAccount.Account && model.AccountType == AccountComprehensiveInfo.CurrentAccount.AcctType;
                return allow && allowCombination;
            }

            return false;
        }


        public override int LayoutRegionCount
        {
            get
            {
                return 6;
            }
        }

        public TradeFutureLayoutComprehensiveViewModel()
        {
            //根据局部布局的值，设置下空间的可见性(当拆分到新窗口时会用到)
            this.LayoutInvisible();

            LoadLayouts();

            // The AccountChanged handler is attached only if the position view already exists
            // here; if it is null during construction, the constructor sets up neither the filter
            // nor the handler.
            if (this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccountPositionView != null)
            {
                AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
                this.AccountComprehensiveInfo.CurrentAccountPositionView.Filter = Filter;
            }
        }

        /// <summary>
        /// Assigns the same predicate again, so the view re-filters against the newly selected
        /// account.
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            if (this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccountPositionView != null)
                (this.AccountComprehensiveInfo.CurrentAccountPositionView).Filter = Filter;
        }

        /// <summary>
        /// 从配置文件中读取布局情况
        /// </summary>
        private void LoadLayouts()
        {
            // An empty or missing value leaves the panel visible; "0" hides it, and any other
            // non-empty text shows it. A hide goes through the setter, which saves "0" back to the
            // same key.
            var layout = WHelper.GetConfigByKey(SettingConst.GUI_Layout_TradeFuture_LeftSideVisible);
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

            layout = WHelper.GetConfigByKey(SettingConst.GUI_Layout_TradeFuture_RightSideVisible);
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

            layout = WHelper.GetConfigByKey(SettingConst.GUI_Layout_TradeFuture_BottomSideVisible);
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
