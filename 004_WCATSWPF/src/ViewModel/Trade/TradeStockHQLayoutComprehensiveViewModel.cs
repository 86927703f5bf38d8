/*
 * Layout view model for the stock screen inside the quote view. It shows or hides the left, right
 * and bottom regions and saves each choice under GUI_Layout_Stock_* configuration keys. It also
 * hosts an algorithmic-order panel whose symbol is kept in step with the inherited Symbol in both
 * directions. On account changes it passes the current account to that panel and switches the
 * selected tab for CSICR accounts. In the constructor, saved layouts are applied first, then the
 * algo models are built, then the account state is synchronized once, and only then are the event
 * handlers attached.
 */
using System;
using System.Windows;
using CATSBizManager_CSharp;
using WCATSWPF.DataModel;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using System.Linq;
using WCATSWPF.CATSAdapter;
using System.ComponentModel;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 股票界面综合行情布局VM
    /// </summary>
    public class TradeStockHQLayoutComprehensiveViewModel : TradeStockHQComprehensiveViewModel
    {
        /// <summary>
        /// Showing the right region gives it a width of 360 and hiding it gives a width of 0. Each
        /// change also writes "1" or "0" back to configuration.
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

                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Stock_RightSideVisible,
                        Layout_IsRightSideVisible ? "1" : "0");
                }
            }
        }
        /// <summary>
        /// Defaults to true to match the 360 default width, so a saved "1" triggers neither a
        /// setter side effect nor a write.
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
        /// Same pattern as the right region, but with a width of 240 and its own configuration key.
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
                        Layout_LeftColumnWidth = new GridLength(240);
                    else
                        Layout_LeftColumnWidth = new GridLength(0);

                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Stock_LeftSideVisible,
                        Layout_IsLeftSideVisible ? "1" : "0");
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

        /// <summary>
        /// Hiding the region collapses the row to 26 pixels and does not clear the remembered
        /// height. Showing it restores that remembered height.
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

                    // The visibility flag is already updated at this point, so the
                    // Layout_BottomRowHeight setter sees the new state. When hiding, the 26-pixel
                    // value is therefore not recorded as the last height.
                    if (value)
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    else
                        Layout_BottomRowHeight = new GridLength(26);

                    WHelper.ModifyConfiguration(SettingConst.GUI_Layout_Stock_BottomSideVisible,
                        Layout_IsBottomSideVisible ? "1" : "0");
                }
            }
        }

        private bool _Layout_IsBottomSideVisible = true;

        /// <summary>
        /// Height to restore when the bottom region is shown again. It starts at 1* and is updated
        /// only while the region is visible.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(1, GridUnitType.Star);

        public GridLength Layout_BottomRowHeight
        {
            get { return _Layout_BottomRowHeight; }
            // Any star value other than 1 is stored as a pixel length of the same number. For
            // example, 300* becomes 300 pixels, while 1* stays 1*.
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value.IsStar && value.Value != 1 ? new GridLength(value.Value) : value;
                    OnPropertyChanged("Layout_BottomRowHeight");

                    // Recording only while visible keeps the collapsed 26-pixel height out of the
                    // value to restore.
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

        public bool ShowTradePanel
        {
            get { return _ShowTradePanel; }
            set { this.UpdateProperty(ref _ShowTradePanel, value, "ShowTradePanel"); }
        }

        public AlgoStrategyCategoryViewModel AlgoCategory
        {
            get { return _AlgoCategory; }
            set { this.UpdateProperty(ref _AlgoCategory, value, "AlgoCategory"); }
        }


        public AlgoAddViewModelPlus AlgoVm
        {
            get { return _AlgoVm; }
            set { this.UpdateProperty(ref _AlgoVm, value, "AlgoVm"); }
        }

        bool _ShowTradePanel = true;

        AlgoStrategyCategoryViewModel _AlgoCategory;

        AlgoAddViewModelPlus _AlgoVm;

        /// <summary>
        /// Static, so it is shared by every instance. It holds the account type seen on the
        /// previous account change and starts empty.
        /// </summary>
        static string _lastSelectAcctType { get; set; } = string.Empty;
        /// <summary>
        /// 交易账户界面综合行情VM
        /// </summary>
        public TradeStockHQLayoutComprehensiveViewModel()
        {
            // LoadLayouts goes through the public setters, so any saved value that differs from a
            // default is also written back to configuration.
            LayoutInvisible();


            LoadLayouts();

            // Because && binds tighter than ||, this is true when any trade-panel account exists,
            // or when the trade-panel privilege is both visible and enabled.
            ShowTradePanel = ExistTradePanelAcct() ||
                             FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_TRADEPANEL) &&
                             FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEPANEL);

            // The category model receives the same account info object that raises AccountChanged
            // below.
            AlgoCategory = new AlgoStrategyCategoryViewModelEx(TradeComprehensive.AccountComprehensiveInfo);

            AlgoVm = new AlgoAddViewModelPlus();

            TradeComprehensive.AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            // Called once by hand after AlgoVm exists, so the algo panel and tab selection reflect
            // the current account before any change event fires.
            AccountComprehensiveInfo_AccountChanged(null, null);

            AlgoVm.SymbolChanged += AlgoSymbolChanged;

            this.PropertyChanged += HQTradeComprehensiveViewModelPropertyChanged;
        }

        /// <summary>
        /// Copies a non-blank algo symbol into Symbol. Blank values are ignored so that the main
        /// symbol is never cleared from here.
        /// </summary>
        private void AlgoSymbolChanged(object sender, EventArgs e)
        {
            if (!AlgoVm.SymbolFull.IsNullOrEmptyOrWhiteSpace())
            {
                Symbol = AlgoVm.SymbolFull;
            }
        }

        /// <summary>
        /// The counterpart of AlgoSymbolChanged: every Symbol change, blank or not, is pushed to
        /// AlgoVm.
        /// </summary>
        private void HQTradeComprehensiveViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Symbol" && AlgoVm != null)
            {
                AlgoVm.SymbolFull = Symbol;
            }
        }

        bool _IsCSICRAcct;

        public bool IsCSICRAcct
        {
            get { return _IsCSICRAcct; }
            set
            {
                this.UpdateProperty(ref _IsCSICRAcct, value, "IsCSICRAcct");
            }
        }

        int _SelectedIndex;

        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                this.UpdateProperty(ref _SelectedIndex, value, "SelectedIndex");
            }
        }

        /// <summary>
        /// The null-conditional chain lets accttype and account be null when no account is
        /// selected. Both values are still forwarded to the algo panel.
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            var accttype = TradeComprehensive?.AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            var account = TradeComprehensive?.AccountComprehensiveInfo?.CurrentAccount?.Account;
            if (AlgoVm != null)
            {
                AlgoVm.AccountComprehensiveInfo.SetAccount(account, accttype);
            }

            IsCSICRAcct = CATSBizBase.IsCSICRAcct(accttype);

            // A CSICR account selects index 1. Moving from a CSICR account to any other type
            // returns to index 0. Any other change leaves the tab alone. For example, stock to
            // stock keeps the current index, while CSICR to stock sets 0.
            if (IsCSICRAcct)
            {
                SelectedIndex = 1;
            }
            else if (CATSBizBase.IsCSICRAcct(_lastSelectAcctType))
            {
                SelectedIndex = 0;
            }

            // Recorded last, so the next call compares against this account's type.
            _lastSelectAcctType = accttype;
        }

        /// <summary>
        /// Returns false for a null or empty account list. Otherwise it returns true when any
        /// account is of one of the seven listed account types.
        /// </summary>
        private bool ExistTradePanelAcct()
        {
            var acctlist = CATSAccountInfoAdapter.GetAccountListCopy();
            if (acctlist == null)
                return false;

            return acctlist.Any(x =>
                CATSBizBase.IsStockAcct(x.AcctType)
                || CATSBizBase.IsCreditAcct(x.AcctType)
                || CATSBizBase.IsFutureAcct(x.AcctType)
                || CATSBizBase.IsOptionAcct(x.AcctType)
                || CATSBizBase.IsEQDAcct(x.AcctType)
                || CATSBizBase.IsCSICRAcct(x.AcctType)
                || CATSBizBase.IsYLGESSAcct(x.AcctType)
              );
        }

        /// <summary>
        /// A missing or empty key keeps the default (visible). "0" hides the region, and any other
        /// value shows it.
        /// </summary>
        private void LoadLayouts()
        {
            string value = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Stock_LeftSideVisible);
            if (!string.IsNullOrEmpty(value))
            {
                if (value == "0")
                    Layout_IsLeftSideVisible = false;
                else
                    Layout_IsLeftSideVisible = true;
            }
            value = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Stock_RightSideVisible);
            if (!string.IsNullOrEmpty(value))
            {
                if (value == "0")
                    Layout_IsRightSideVisible = false;
                else
                    Layout_IsRightSideVisible = true;
            }
            value = WHelper.GetConfigByKey(SettingConst.GUI_Layout_Stock_BottomSideVisible);
            if (!string.IsNullOrEmpty(value))
            {
                if (value == "0")
                    Layout_IsBottomSideVisible = false;
                else
                    Layout_IsBottomSideVisible = true;
            }
        }

        /// <summary>
        /// Supplies the Ex trade model, so its account info is created as an
        /// HQStockAccountComprehensiveInfoViewModel.
        /// </summary>
        public override TradeComprehensiveViewModel CreateTradeComprehensive()
        {
            return new TradeStockComprehensiveViewModelEx();
        }
    }
}
