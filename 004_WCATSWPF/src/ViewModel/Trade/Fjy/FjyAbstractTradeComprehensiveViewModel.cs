/*
 * Coordinates a trading panel around one current symbol, shared by account/position views,
 * market-data and bid/ask subscriptions, a portfolio quote list and single- and multi-account
 * trade widgets. A symbol can come from a position selection, a credit compact row, a quote-list
 * selection or a widget's order, and every route ends in the Symbol setter. That setter raises
 * PropertyChanged, whose handler sets dispatch flags and starts a 10 ms DispatcherTimer. Each tick
 * handles one pending flag in a fixed order, then raises SymbolUpdateFinished and pauses the
 * timer. Subclasses supply the account model and the widget and quote-list setup, which is
 * deferred until first load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using DordeRo.Controls;
using DynamicData;


namespace WCATSWPF.ViewModel.Trade.Fjy
{
    /// <summary>
    /// Abstract base for the trade panel view model; subclasses must implement
    /// CreateAccountComprehensiveInfo and can override the other Create and Init methods to plug in
    /// their own lists and widgets.
    /// </summary>
    public abstract class FjyAbstractTradeComprehensiveViewModel : FloatableViewModel
    {
       
        #region Properties - Common MD
        private string _Symbol;
        /// <summary>
        /// 交易标的代码
        /// </summary>
        public string Symbol
        {
            get
            {
                return _Symbol;
            }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");

                    if (SymbolChanged != null)
                    {
                        SymbolChanged(this, new EventArgs());
                    }
                }
            }

        }
        /// <summary>
        /// Raised synchronously from the Symbol setter, after PropertyChanged and only for a real
        /// change, so listeners see the value already stored.
        /// </summary>
        public event EventHandler SymbolChanged;

        /// <summary>
        /// Starts as an empty string so the constructor's first assignment passes the inequality
        /// check, raises the change and pushes a filter to any widgets.
        /// </summary>
        private string _CurrentTradeButtonShowFilterText = string.Empty;
        public string CurrentTradeButtonShowFilterText
        {
            get
            {
                return _CurrentTradeButtonShowFilterText;
            }
            set
            {
                if (_CurrentTradeButtonShowFilterText != value)
                {
                    _CurrentTradeButtonShowFilterText = value;
                    OnPropertyChanged("CurrentTradeButtonShowFilterText");

                    this.SetWidgetsTradeButtonShowFilterText();
                }
            }
        }

        /// <summary>
        /// Maps the filter key that widgets understand to the resource key shown in the selector;
        /// SetWidgetsTradeButtonShowFilterText does the reverse lookup by value.
        /// </summary>
        private Dictionary<string, string> _ShowFilterTextMap = new Dictionary<string, string>
        {
            { "0" , "Res_Comprehensive" },
            { "1",  "Res_Buy" },
            { "2",  "Res_Sell" }
        };


        private IList<string> _TradeButtonShowFilterTextList;

        public IList<string> TradeButtonShowFilterTextList
        {
            get
            {
                return _TradeButtonShowFilterTextList;
            }
            private set
            {
                if (_TradeButtonShowFilterTextList != value)
                {
                    _TradeButtonShowFilterTextList = value;
                    OnPropertyChanged("TradeButtonShowFilterTextList");
                }
            }
        }

        /// <summary>
        /// Turns the selected display text back into its key and hands that key to every
        /// single-account and multi-account widget. For example, the text "Res_Sell" yields key
        /// "2", and text matching no entry falls back to "0". Each item must be a
        /// FjyTradeWidgetViewModel, because the result of the cast is used directly.
        /// </summary>
        private void SetWidgetsTradeButtonShowFilterText()
        {
            if (this.Widgets != null)
            {
                string showFilter = "0";
                foreach (var item in _ShowFilterTextMap)
                {
                    if (item.Value == this.CurrentTradeButtonShowFilterText)
                    {
                        showFilter = item.Key;
                        break;
                    }
                }

                // Does nothing useful until Widgets is assigned; the Widgets setter calls this
                // method again so new widgets get the current filter.
                foreach (var item in this.Widgets)
                {
                    (item as FjyTradeWidgetViewModel).TradeButtonShowFilterText = showFilter;
                }
            }

            // Same lookup repeated for the multi-account set, so the two widget sets always
            // receive the same key.
            if (this.MultiAccountWidgets != null)
            {
                string showFilter = "0";
                foreach (var item in _ShowFilterTextMap)
                {
                    if (item.Value == this.CurrentTradeButtonShowFilterText)
                    {
                        showFilter = item.Key;
                        break;
                    }
                }

                foreach (var item in this.MultiAccountWidgets)
                {
                    (item as FjyTradeWidgetViewModel).TradeButtonShowFilterText = showFilter;
                }
            }
        }
        /// <summary>
        /// Kept in a field so the same delegate instance is the one registered with
        /// GlobalEventCenter.
        /// </summary>
        private EventHandler _SettingChangedHandler;
        private bool _IsTradePanelTabTradeSide;
        /// <summary>
        /// Mirrors a global setting; it is refreshed in the constructor and on every setting event.
        /// </summary>
        public bool IsTradePanelTabTradeSide
        {
            get
            {
                return _IsTradePanelTabTradeSide;
            }
            set
            {
                if (_IsTradePanelTabTradeSide != value)
                {
                    _IsTradePanelTabTradeSide = value;
                    OnPropertyChanged("IsTradePanelTabTradeSide");
                    // Turning the option off forces the filter back to the key "0" entry, so
                    // widgets do not keep a buy-only or sell-only filter.
                    if (!_IsTradePanelTabTradeSide)
                    {
                        CurrentTradeButtonShowFilterText = _ShowFilterTextMap["0"];
                    }
                }
            }
        }
        private CommonMDViewModel _mdViewModel;
        /// <summary>
        /// 对应标的的互动模块数据
        /// </summary>
        public CommonMDViewModel MDViewModel
        {
            get
            {
                return _mdViewModel;
            }
            set
            {
                if (_mdViewModel != value)
                {
                    _mdViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }
        private BidAskBookViewModel _bbViewModel;
        /// <summary>
        /// 对应标的的买卖盘数据
        /// </summary>
        public BidAskBookViewModel BBViewModel
        {
            get
            {
                return _bbViewModel;
            }
            set
            {
                if (_bbViewModel != value)
                {
                    _bbViewModel = value;
                    OnPropertyChanged("BBViewModel");
                }
            }
        }
        #endregion

        #region Properties - Widget & panels
        /// <summary>
        /// thumb拖动
        /// </summary>
        private ICommand _StopThumbCommand;
        /// <summary>
        /// thumb拖动
        /// </summary>
        public ICommand StopThumbCommand
        {
            get
            {
                if (null == _StopThumbCommand)
                {
                    // Built lazily once; the parameter is expected to be the HorizontalStackCanvas
                    // whose drag just ended, and any other argument leaves the widgets unchanged.
                    _StopThumbCommand = new RelayCommand(o =>
                    {
                        // Reordering writes through the list indexer, so it only runs when Widgets
                        // is a mutable IList; any other sequence makes the command return early.
                        IList<FjyTradeWidgetBaseViewModel> widgets = this.Widgets as IList<FjyTradeWidgetBaseViewModel>;
                        if (null == widgets)
                        {
                            return;
                        }

                        HorizontalStackCanvas stackCanvas = o as HorizontalStackCanvas;
                        if (null != stackCanvas)
                        {
                            // Holds the old positions in their new order. For example, [2, 0, 1]
                            // means the old item at index 2 moves to the front, followed by the
                            // old items at 0 and 1.
                            IList<int> reArrangeIndexs = stackCanvas.GetReArrangeIndexs();
                            if (null != reArrangeIndexs)
                            {
                                //获取当前CurrentItem。
                                object currentItem = CollectionViewSource.GetDefaultView(widgets).CurrentItem;
                                //重排。
                                List<object> orderedList = new List<object>();
                                // The new order is copied out in full before any write-back, so
                                // replacing slots cannot change which item a later index picks up.
                                orderedList.AddRange(reArrangeIndexs.Select(x => widgets[x]));
                                for (int i = 0; i < orderedList.Count; i++)
                                {
                                    // Items are replaced in place rather than the collection being
                                    // rebuilt, so bindings to Widgets stay attached.
                                    widgets[i] = orderedList[i] as FjyTradeWidgetBaseViewModel;
                                }

                                //恢复CurrentItem。防止CollectionView CurrentItem错误。
                                if (null != currentItem)
                                {
                                    // Replacing items can shift the default view's current
                                    // position, so the item that was current before the drag is
                                    // selected again.
                                    CollectionViewSource.GetDefaultView(this.Widgets).MoveCurrentTo(currentItem);
                                }
                            }
                        }
                    });
                }
                return _StopThumbCommand;
            }
        }
        #endregion

        #region Ctor
        /// <summary>
        /// Set-up order matters here. The account model exists before the order lists read its
        /// current account, and the market section runs last, so the setting read at the end can
        /// reset the filter already set up.
        /// </summary>
        public FjyAbstractTradeComprehensiveViewModel()
            : base()
        {

            // Subscribes before anything else so every later Symbol change goes through the
            // dispatch timer.
            this.PropertyChanged += new PropertyChangedEventHandler(StockTradeComponentViewModel_PropertyChanged);
            #region Ctor - Account
            this.AccountComprehensiveInfo = this.CreateAccountComprehensiveInfo();
            this.AccountComprehensiveInfo.CurrentAccountPositionViewCurrentChanged += new EventHandler(CurrentAccountPositionView_CurrentChanged);
            this.AccountComprehensiveInfo.CurrentCreditAccountCompactViewCurrentChanged += new EventHandler(AccountComprehensiveInfo_CurrentCreditAccountCompactViewCurrentChanged);

            // All three order lists are created before UpdateOnlineTradeOrderListOnAccountChanged,
            // which reads them along with AccountComprehensiveInfo.CurrentAccount.
            this.OnlineTradeOrderList = this.CreateOnlineTradeOrderList();
            this.OnlineStockTradeOrderList = this.CreateOnLineStockTradeOrderList();
            this.OnlineVoteTradeOrderList = this.CreateOnlineVoteTradeOrderList();

            this.UpdateOnlineTradeOrderListOnAccountChanged();

            // The multi-select model only reports back through these two events: a selection
            // change goes to the OnMultiSelectAccountChanged hook, and a position change sets
            // SelectedPositionItem.
            this.AccountComprehensiveInfoForMultiSelect = this.CreateAccountComprehensiveInfoForMultiSelect();
            this.AccountComprehensiveInfoForMultiSelect.SelectChanged += new EventHandler(AccountComprehensiveInfoForMultiSelect_SelectChanged);
            this.AccountComprehensiveInfoForMultiSelect.CurrentAccountPositionViewCurrentChanged += new EventHandler(AccountComprehensiveInfoForMultiSelect_CurrentAccountPositionViewCurrentChanged);

            #endregion

            #region Ctor - Market
            // Starts with an empty-symbol placeholder so the first market-data dispatch has an
            // object to unsubscribe and unregister from.
            this.BBViewModel = new BidAskBookViewModel("");
            // One stored delegate instance, so DispatchToCommonMarketDataSymbolChanged and Dispose
            // can unregister exactly what was registered.
            this._BidAskBookUpdateHandler = new EventHandler(BidAskBook_Updated);

            //指定按钮显示比较好, 使用资源生成
            TradeButtonShowFilterTextList = _ShowFilterTextMap.Values.ToList();
            // Selects the first listed text, which the change handler then converts to a key for
            // any widgets.
            CurrentTradeButtonShowFilterText = TradeButtonShowFilterTextList[0];

            _SettingChangedHandler = new EventHandler(SettingChangedHandler);
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);

            // Read last so a setting of false can override the default filter chosen just above.
            IsTradePanelTabTradeSide = BasicSettingViewModel.TradePanelTabTradeSide();
            #endregion
        }
        /// <summary>
        /// Only an item that is both an AssetBaseInfo and a BasePositionViewModel replaces
        /// SelectedPositionItem; other items, or no current item, leave the selection as it was.
        /// </summary>
        private void AccountComprehensiveInfoForMultiSelect_CurrentAccountPositionViewCurrentChanged(object sender, EventArgs e)
        {
            if (this.AccountComprehensiveInfoForMultiSelect.MultiAccountPositionView != null)
            {
                if (this.AccountComprehensiveInfoForMultiSelect.MultiAccountPositionView.CurrentItem is AssetBaseInfo)
                {
                    if (this.AccountComprehensiveInfoForMultiSelect.MultiAccountPositionView.CurrentItem is BasePositionViewModel)
                    {
                        this.SelectedPositionItem = this.AccountComprehensiveInfoForMultiSelect.MultiAccountPositionView.CurrentItem as BasePositionViewModel;
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook run on each multi-select change; subclasses override it to react to the new
        /// account set.
        /// </summary>
        public virtual void OnMultiSelectAccountChanged()
        {

        }

        void AccountComprehensiveInfoForMultiSelect_SelectChanged(object sender, EventArgs e)
        {
            OnMultiSelectAccountChanged();
            return;
        }


        #endregion

        #region Event

        /// <summary>
        /// SelectedPositionItem赋值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AccountComprehensiveInfo_CurrentCreditAccountCompactViewCurrentChanged(object sender, EventArgs e)
        {
            // When the current position view is the credit view, the selected compact row's
            // Stock_code becomes the panel's Symbol through NotifyCenterComponentSymolChanged.
            if (this.AccountComprehensiveInfo.CurrentAccountPositionView != null)
            {
                if (this.AccountComprehensiveInfo.CurrentAccountPositionView is AccountCreditPositionView)
                {
                    AccountCreditPositionView creidtView = this.AccountComprehensiveInfo.CurrentAccountPositionView as AccountCreditPositionView;

                    if (creidtView.CompactView.CurrentItem is AccountCreditCompactViewModel)
                    {
                        if (creidtView.CompactView.CurrentItem as AccountCreditCompactViewModel != null)
                        {
                            NotifyCenterComponentSymolChanged((creidtView.CompactView.CurrentItem as AccountCreditCompactViewModel).Stock_code);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the single-account position grid: choosing a BasePositionViewModel row sets
        /// SelectedPositionItem, whose setter then moves Symbol.
        /// </summary>
        void CurrentAccountPositionView_CurrentChanged(object sender, EventArgs e)
        {
            if (this.AccountComprehensiveInfo.CurrentAccountPositionView != null)
            {
                if (this.AccountComprehensiveInfo.CurrentAccountPositionView.CurrentItem is AssetBaseInfo)
                {
                    if (this.AccountComprehensiveInfo.CurrentAccountPositionView.CurrentItem is BasePositionViewModel)
                    {
                        this.SelectedPositionItem = this.AccountComprehensiveInfo.CurrentAccountPositionView.CurrentItem as BasePositionViewModel;
                    }
                }
            }
        }
        /// <summary>
        /// Runs on any setting event, not just this option; the property setter ignores unchanged
        /// values.
        /// </summary>
        private void SettingChangedHandler(object sender, EventArgs args)
        {
            IsTradePanelTabTradeSide = BasicSettingViewModel.TradePanelTabTradeSide();
        }
        /// <summary>
        /// Public so callers can resync after the account changes. Only the specific-account list
        /// types are updated, and other list types are left alone.
        /// </summary>
        public void UpdateOnlineTradeOrderListOnAccountChanged()
        {
            if (this.OnlineTradeOrderList != null)
            {
                if (this.OnlineTradeOrderList is OnlineSpecificAccountTradeOrderListViewModel)
                {
                    // With no account model or no current account, both values become empty
                    // strings instead of null.
                    string account = this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccount != null ? this.AccountComprehensiveInfo.CurrentAccount.Account : string.Empty;
                    string acctType = this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccount != null ? this.AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty;
                    (this.OnlineTradeOrderList as OnlineSpecificAccountTradeOrderListViewModel).SetAccount(account, acctType);

                }
            }

            if (this.OnlineVoteTradeOrderList != null)
            {
                if (this.OnlineVoteTradeOrderList is VoteOnlineSpecificAccountTradeOrderListViewModel)
                {
                    string account = this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccount != null ? this.AccountComprehensiveInfo.CurrentAccount.Account : string.Empty;
                    string acctType = this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccount != null ? this.AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty;
                    (this.OnlineVoteTradeOrderList as VoteOnlineSpecificAccountTradeOrderListViewModel).SetAccount(account, acctType);
                }
            }
        }

        /// <summary>
        /// Central reaction to Symbol changes: it only sets flags and wakes the timer, and the
        /// timer ticks do the real work.
        /// </summary>
        private void StockTradeComponentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Symbol")
            {
                // Shares a lock with the tick handler so a flag cannot be set while a tick is
                // reading and clearing it.
                lock (_DispatchFlagLock)
                {
                    _DispatchToAccountComprehensiveInfoFlag = true;
                    // The account model is always told about the new symbol, even an empty one.
                    // The other targets are only flagged for a non-empty symbol, so clearing
                    // Symbol does not subscribe market data for "".
                    if (!string.IsNullOrEmpty(Symbol))
                    {
                        _DispatchToCommonMarketDataFlag = true;
                        _DispatchToTradeWidgetFlag = true;
                        _DispatchToHQListFlag = true;
                    }
                }

                // Restarts a paused timer or creates one; changes that come in quickly only re-set
                // flags that are already set, so the consumers run once with the latest Symbol.
                OperateDispatchTimer(true);

                // Updated at once rather than on a tick, since it is a cheap lookup on the list
                // already held.
                if (PortfolioHQList != null)
                {
                    IsCurrentSymbolInMyPortfolio = PortfolioHQList.IsInMyPortfolio(Symbol);
                }
            }
        }
        #endregion

        #region Init Widgets & HQList



        /// <summary>
        /// 初始化行情列表。子类自行重写初始化时机。
        /// </summary>
        protected virtual void InitPortfolioHQList()
        {
        }

        protected virtual void InitWidgets()
        {
        }

        protected virtual void InitMultiAccountWidgets()
        {
        }


        private bool _IsCurrentSymbolInMyPortfolio;
        public bool IsCurrentSymbolInMyPortfolio
        {
            get
            {
                return _IsCurrentSymbolInMyPortfolio;
            }
            set
            {
                if (_IsCurrentSymbolInMyPortfolio != value)
                {
                    _IsCurrentSymbolInMyPortfolio = value;
                    OnPropertyChanged("IsCurrentSymbolInMyPortfolio");
                }
            }
        }


        /// <summary>
        /// Keeps the "in my portfolio" flag current when the portfolio changes while the symbol
        /// stays the same.
        /// </summary>
        private void PortfolioHQList_PortfolioChanged(object sender, EventArgs e)
        {
            IsCurrentSymbolInMyPortfolio = PortfolioHQList.IsInMyPortfolio(Symbol);
        }

        /// <summary>
        /// A widget whose order symbol changes sets the panel Symbol. When the dispatch later
        /// writes that same value back, the Symbol setter sees no change and does not start another
        /// round.
        /// </summary>
        private void TradeWidget_SymbolChanged(object sender, EventArgs e)
        {
            FjyOrderViewModel orderViewModel = sender as FjyOrderViewModel;
            NotifyCenterComponentSymolChanged(orderViewModel.Symbol);
        }

        /// <summary>
        /// Runs when the quote list's contents change, to keep its selection in line with Symbol.
        /// </summary>
        private void PortfolioHQList_HQListChanged(object sender, EventArgs e)
        {
            if (PortfolioHQList.SelectedMDItem != null && PortfolioHQList.SelectedMDItem.SymbolFull == Symbol)
            {
                // 当前内存
                return;
            }

            // With an empty or missing list there is nothing to select, so the current selection
            // is left alone.
            if (null == PortfolioHQList.MyStockHQList || PortfolioHQList.MyStockHQList.Count() == 0)
            {
                return;
            }

            // With no symbol yet and no selection, the first quote row is taken as the default
            // selection.
            if (string.IsNullOrEmpty(Symbol) && null == PortfolioHQList.SelectedMDItem)
            {
                PortfolioHQList.SelectedMDItem = PortfolioHQList.MyStockHQList.ElementAt(0);
                return;
            }

            // The selection is cleared when Symbol is not in the list, so the list never keeps
            // showing a stale symbol as selected.
            var selectedMDItem = PortfolioHQList.MyStockHQList.FirstOrDefault(x => x.SymbolFull == Symbol);
            PortfolioHQList.SelectedMDItem = null != selectedMDItem ? selectedMDItem : null;
        }

        /// <summary>
        /// A null selection, such as one cleared by the code above, does not change Symbol.
        /// </summary>
        private void PortfolioHQList_SelectedChanged(object sender, EventArgs e)
        {
            if (null != PortfolioHQList.SelectedMDItem)
            {
                NotifyCenterComponentSymolChanged(PortfolioHQList.SelectedMDItem.SymbolFull);
            }
        }


        /// <summary>
        /// 当前选中的数据
        /// </summary>
        private BasePositionViewModel _SelectedPositionItem;
        /// <summary>
        /// Setting null clears the selection but leaves Symbol as it is; only a non-null item
        /// pushes its SymbolFull.
        /// </summary>
        public BasePositionViewModel SelectedPositionItem
        {
            get
            {
                return _SelectedPositionItem;
            }
            set
            {
                if (_SelectedPositionItem != value)
                {
                    _SelectedPositionItem = value;
                    OnPropertyChanged("SelectedPositionItem");

                    if (null != _SelectedPositionItem)
                    {
                        NotifyCenterComponentSymolChanged(_SelectedPositionItem.SymbolFull);
                    }
                }
            }
        }

        private PortfolioHQListViewModel _PortfolioHQList;

        /// <summary>
        /// Assigned by subclasses, usually from InitPortfolioHQList. Handlers are moved from the
        /// old list to the new one so only the current list can drive Symbol.
        /// </summary>
        public PortfolioHQListViewModel PortfolioHQList
        {
            get
            {
                return _PortfolioHQList;
            }
            protected set
            {
                if (_PortfolioHQList != value)
                {
                    // New delegate instances still detach correctly, because removal compares
                    // target and method, not the delegate reference.
                    if (_PortfolioHQList != null)
                    {
                        _PortfolioHQList.SelectedChanged -= new EventHandler(PortfolioHQList_SelectedChanged);
                        _PortfolioHQList.HQListChanged -= new EventHandler(PortfolioHQList_HQListChanged);
                        _PortfolioHQList.PortfolioChanged -= new EventHandler(PortfolioHQList_PortfolioChanged);
                    }

                    _PortfolioHQList = value;
                    OnPropertyChanged("PortfolioHQList");

                    if (_PortfolioHQList != null)
                    {
                        _PortfolioHQList.SelectedChanged += new EventHandler(PortfolioHQList_SelectedChanged);
                        _PortfolioHQList.HQListChanged += new EventHandler(PortfolioHQList_HQListChanged);
                        _PortfolioHQList.PortfolioChanged += new EventHandler(PortfolioHQList_PortfolioChanged);
                    }

                    // Refreshes the membership flag right away so the UI does not wait for the
                    // next Symbol change.
                    if (_PortfolioHQList != null)
                    {
                        IsCurrentSymbolInMyPortfolio = _PortfolioHQList.IsInMyPortfolio(Symbol);
                    }
                }
            }
        }
        #endregion

        #region Widgets

        public abstract AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo();

        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        /// <summary>
        /// 多选账户块容器视图模型。
        /// </summary>
        public MultiSelectAccountComprehensiveInfoViewModel AccountComprehensiveInfoForMultiSelect { get; private set; }

        /// <summary>
        /// Default multi-select account model; subclasses override it to pick another kind.
        /// </summary>
        public virtual MultiSelectAccountComprehensiveInfoViewModel CreateAccountComprehensiveInfoForMultiSelect()
        {
            return new MultiSelectStockAccountWithoutHKComprehensiveInfoViewModel();
        }

        public OnlineTradeOrderListViewModel OnlineTradeOrderList { get; private set; }

        /// <summary>
        /// Filter predicate for the default online order list: an order passes when
        /// WHelper.IsOnlineOrder accepts its CorrType.
        /// </summary>
        public bool OnlineSymbolFilter(OrderUpdateViewModel order)
        {
            return WHelper.IsOnlineOrder(order.CorrType);
        }
        /// <summary>
        /// Default list filtered for one account; UpdateOnlineTradeOrderListOnAccountChanged later
        /// gives it the account.
        /// </summary>
        public virtual OnlineTradeOrderListViewModel CreateOnlineTradeOrderList()
        {
            return new OnlineSpecificAccountTradeOrderListViewModel(OnlineSymbolFilter);
        }

        public OnlineTradeOrderListViewModel OnlineVoteTradeOrderList { get; private set; }

        public virtual OnlineTradeOrderListViewModel CreateOnlineVoteTradeOrderList()
        {
            return new VoteOnlineSpecificAccountTradeOrderListViewModel(null);
        }

        public OnlineStockTradeOrderListViewModel OnlineStockTradeOrderList { get; private set; }

        public virtual OnlineStockTradeOrderListViewModel CreateOnLineStockTradeOrderList()
        {
            return new MultiAccountOnlineStockTradeOrderListViewModel(null);
        }

        /// <summary>
        /// 回收所有WidgetViewModel
        /// </summary>
        private IEnumerable<FjyTradeWidgetBaseViewModel> _Widgets;
        /// <summary>
        /// Assigned by subclasses from InitWidgets. The setter moves symbol-change handlers from
        /// the old widgets to the new ones, shares AccountComprehensiveInfo with them, and pushes
        /// the current Symbol and filter.
        /// </summary>
        public IEnumerable<FjyTradeWidgetBaseViewModel> Widgets
        {
            get
            {
                return _Widgets;
            }
            protected set
            {
                if (_Widgets != value)
                {
                    // Old widgets are unhooked first so a widget that was dropped can no longer
                    // change the panel Symbol.
                    if (_Widgets != null)
                    {
                        foreach (var item in _Widgets)
                        {
                            item.Order.SymbolChanged -= new EventHandler(TradeWidget_SymbolChanged);
                        }
                    }

                    _Widgets = value;
                    OnPropertyChanged("Widgets");

                    // Each new widget must expose a non-null Order and be a
                    // FjyTradeWidgetViewModel, since both are used without a check.
                    if (_Widgets != null)
                    {
                        foreach (var item in _Widgets)
                        {
                            item.Order.SymbolChanged += new EventHandler(TradeWidget_SymbolChanged);

                            (item as FjyTradeWidgetViewModel).AccountComprehensiveInfo = this.AccountComprehensiveInfo;
                        }
                    }

                    // Pushes the current Symbol right away, so widgets created after a symbol was
                    // chosen do not wait for the next change.
                    DispatchToTradeWidgetSymbolChanged();
                    SetWidgetsTradeButtonShowFilterText();
                }
            }
        }

        /// <summary>
        /// 回收所有WidgetViewModel
        /// </summary>
        private IEnumerable<FjyTradeWidgetBaseViewModel> _MultiAccountWidgets;
        /// <summary>
        /// Same wiring as Widgets, for the multi-account tab; only the symbol push is limited to
        /// this set.
        /// </summary>
        public IEnumerable<FjyTradeWidgetBaseViewModel> MultiAccountWidgets
        {
            get
            {
                return _MultiAccountWidgets;
            }
            protected set
            {
                if (_MultiAccountWidgets != value)
                {
                    if (_MultiAccountWidgets != null)
                    {
                        foreach (var item in _MultiAccountWidgets)
                        {
                            item.Order.SymbolChanged -= new EventHandler(TradeWidget_SymbolChanged);
                        }
                    }

                    _MultiAccountWidgets = value;
                    OnPropertyChanged("MultiAccountWidgets");

                    if (_MultiAccountWidgets != null)
                    {
                        foreach (var item in _MultiAccountWidgets)
                        {
                            item.Order.SymbolChanged += new EventHandler(TradeWidget_SymbolChanged);

                            (item as FjyTradeWidgetViewModel).AccountComprehensiveInfo = this.AccountComprehensiveInfo;
                        }
                    }

                    DispatchToMultiAccountTradeWidgetSymbolChanged();
                    SetWidgetsTradeButtonShowFilterText();
                }
            }
        }
        #endregion

        #region Dispatch SymbolChanged

        /// <summary>
        /// 异步Dispatch到所有Widget的FlagLock
        /// </summary>
        private Object _DispatchFlagLock = new Object();
        /// <summary>
        /// Guards creation and enabling of _DispatchTimer, separate from the flag lock, since the
        /// tick handler calls OperateDispatchTimer while it holds neither lock.
        /// </summary>
        private Object _TimerLock = new Object();
        /// <summary>
        /// Pending-work flags set by the Symbol change handler and cleared one at a time by timer
        /// ticks, in the order they are declared.
        /// </summary>
        private bool _DispatchToAccountComprehensiveInfoFlag = false;
        private bool _DispatchToCommonMarketDataFlag = false;
        private bool _DispatchToTradeWidgetFlag = false;
        private bool _DispatchToHQListFlag = false;
        private DispatcherTimer _DispatchTimer = null;
        /// <summary>
        /// 统一调度Symbol变化(10ms内Symbol属性变化则创建新Dispatch), 异步的情况下FlagLock会存在问题, 需要处理
        /// </summary>
        private void OperateDispatchTimer(bool bEnable)
        {
            // Passing true creates and starts the timer the first time, and re-enables it later.
            // Passing false only pauses an existing timer and never disposes it, and does nothing
            // if no timer exists.
            lock (_TimerLock)
            {
                if (null == _DispatchTimer)
                {
                    if (bEnable)
                    {
                        _DispatchTimer = new DispatcherTimer();
                        _DispatchTimer.Interval = TimeSpan.FromMilliseconds(10);
                        // Each tick does one pending step and returns. After a non-empty symbol
                        // that means account model, market data, widgets and then the quote list,
                        // one per 10 ms tick at best. The next tick, finding no flags, raises
                        // SymbolUpdateFinished and pauses the timer.
                        _DispatchTimer.Tick += (sender, arg) =>
                        {
                            lock (_DispatchFlagLock)
                            {
                                // Each flag is cleared before its work is queued, so a change
                                // arriving meanwhile sets it again and is handled on a later tick.
                                if (_DispatchToAccountComprehensiveInfoFlag)
                                {
                                    _DispatchToAccountComprehensiveInfoFlag = false;
                                    //因为状态通法定义不在UI线程，这里影响画图事件的触发，所以需要放到主线程执行
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        DispatchToAccountComprehensiveInfoSymbolChanged();
                                    });
                                    // Returning here spreads the work over several ticks instead
                                    // of doing it all in one dispatcher turn.
                                    return;
                                }

                                if (_DispatchToCommonMarketDataFlag)
                                {
                                    _DispatchToCommonMarketDataFlag = false;
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        DispatchToCommonMarketDataSymbolChanged();
                                    });
                                    return;
                                }

                                if (_DispatchToTradeWidgetFlag)
                                {
                                    _DispatchToTradeWidgetFlag = false;
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        DispatchToTradeWidgetSymbolChanged();
                                        DispatchToMultiAccountTradeWidgetSymbolChanged();
                                    });
                                    return;
                                }

                                if (_DispatchToHQListFlag)
                                {
                                    _DispatchToHQListFlag = false;
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        DispatchToHQListSymbolChanged();
                                    });
                                    return;
                                }
                            }

                            // Reached only when no flag was pending, after every queued step was
                            // posted; it is queued too, so it runs after those steps on the
                            // application dispatcher.
                            if (SymbolUpdateFinished != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    SymbolUpdateFinished(this, new EventArgs());
                                });

                            }

                            // Pauses rather than stops the existing timer, so the next Symbol
                            // change only has to re-enable it.
                            OperateDispatchTimer(false);
                        };

                        _DispatchTimer.Start();
                    }
                }
                else
                {
                    // The timer already exists here, so only its enabled state changes.
                    _DispatchTimer.IsEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// Lets subclasses or views act once all targets have been sent the latest symbol.
        /// </summary>
        public event EventHandler SymbolUpdateFinished;

        /// <summary>
        /// Common entry point for every source that picks a symbol. It only assigns Symbol, so the
        /// setter's equality check and the dispatch timer do the rest.
        /// </summary>
        public void NotifyCenterComponentSymolChanged(string symbol)
        {
            this.Symbol = symbol;
        }

        /// <summary>
        /// The registered handler just re-raises updates from whichever bid/ask book is current as
        /// this model's own event, so listeners do not have to re-subscribe each time BBViewModel
        /// is replaced.
        /// </summary>
        private EventHandler _BidAskBookUpdateHandler;
        public event EventHandler BidAskBookUpdate;
        private void BidAskBook_Updated(object sender, EventArgs e)
        {
            if (BidAskBookUpdate != null)
            {
                BidAskBookUpdate(this, new EventArgs());
            }
        }

        /// <summary>
        /// Defers subclass set-up with a one-shot 10 ms timer, so base.OnFirstLoad, which runs
        /// right after Start, finishes before the lists and widgets are built.
        /// </summary>
        protected override void OnFirstLoad(Object param)
        {
            var timerPostSelectSymbol = new DispatcherTimer();
            timerPostSelectSymbol.Interval = TimeSpan.FromMilliseconds(10);
            timerPostSelectSymbol.Tick += (o, e) =>
            {
                // Stopped first so the tick fires only once.
                timerPostSelectSymbol.Stop();
                this.OnFiristLoad();
            };
            timerPostSelectSymbol.Start();
            base.OnFirstLoad(param);
        }

        /// <summary>
        /// Runs the three init hooks in a fixed order: the quote list, then single-account widgets,
        /// then multi-account widgets.
        /// </summary>
        protected virtual void  OnFiristLoad()
        {
            InitPortfolioHQList();
            InitWidgets();
            InitMultiAccountWidgets();
        }



        /// <summary>
        /// 交易者模式左上角行情列表的Symbol修改
        /// </summary>
        private void DispatchToCommonMarketDataSymbolChanged()
        {
            // Releases the old symbol's subscriptions and handler while MDViewModel and
            // BBViewModel still refer to them; once replaced, those objects could no longer be
            // unsubscribed.
            CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);

            if (BBViewModel != null)
            {
                BBViewModel.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
            }

            // Both subscriptions return new view-model objects, whose property changes rebind the
            // views.
            MDViewModel = CATSCommonMDAdapter.SubCommonMD(Symbol);

            BBViewModel = CATSCommonMDAdapter.SubBidAsk(Symbol);
            // Registers the stored handler on the new book so BidAskBookUpdate keeps firing after
            // the switch.
            BBViewModel.RegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
        }

        /// <summary>
        /// Timer step that moves the quote-list selection to Symbol, or clears it when Symbol is
        /// not listed.
        /// </summary>
        private void DispatchToHQListSymbolChanged()
        {
            if (null == PortfolioHQList)
            {
                return;
            }

            // Skips the write when the list already shows Symbol, which also stops a selection
            // made in the list from being set again.
            if (PortfolioHQList.SelectedMDItem != null && PortfolioHQList.SelectedMDItem.SymbolFull == Symbol)
            {
                // 当前内存
                return;
            }

            // Unlike PortfolioHQList_HQListChanged, an empty list still clears the selection here.
            if (PortfolioHQList.MyStockHQList != null)
            {
                var selectedMDItem = PortfolioHQList.MyStockHQList.FirstOrDefault(x => x.SymbolFull == Symbol);
                PortfolioHQList.SelectedMDItem = null != selectedMDItem ? selectedMDItem : null;
            }
        }

        /// <summary>
        /// Timer step: gives the account model the new symbol, then selects the matching position
        /// row if one exists.
        /// </summary>
        private void DispatchToAccountComprehensiveInfoSymbolChanged()
        {
            this.AccountComprehensiveInfo.CurrentSymbol = Symbol;
            // Without a position view only CurrentSymbol is updated.
            if (this.AccountComprehensiveInfo.CurrentAccountPositionView == null)
            {
                return;
            }

            // Stops a change that started from a row selection from selecting that row again.
            if (this.SelectedPositionItem != null && this.SelectedPositionItem.SymbolFull == Symbol)
            {
                return;
            }

            // Holds the view's SyncObject while enumerating, so the positions are not read while
            // another holder of that lock changes them; Cast expects every item to be a
            // BasePositionViewModel.
            lock (this.AccountComprehensiveInfo.CurrentAccountPositionView.SyncObject)
            {
                BasePositionViewModel positionViewModel = this.AccountComprehensiveInfo.CurrentAccountPositionView.Cast<BasePositionViewModel>().FirstOrDefault(x => x.SymbolFull == Symbol);
                this.SelectedPositionItem = positionViewModel != null ? positionViewModel : null;
            }
        }

        /// <summary>
        /// Overridable so subclasses can add to or replace how widgets receive the symbol; the base
        /// just sets each widget's Order.Symbol.
        /// </summary>
        protected virtual void DispatchToTradeWidgetSymbolChanged()
        {
            if (Widgets == null)
            {
                return;
            }
            foreach (var item in Widgets)
            {
                item.Order.Symbol = Symbol;
            }
        }

        /// <summary>
        /// Counterpart for the multi-account widgets, run in the same tick as the single-account
        /// step.
        /// </summary>
        protected virtual void DispatchToMultiAccountTradeWidgetSymbolChanged()
        {
            if (this.MultiAccountWidgets == null)
            {
                return;
            }
            foreach (var item in MultiAccountWidgets)
            {
                item.Order.Symbol = Symbol;
            }
        }

        #endregion

        #region Multi account

        /// <summary>
        /// Index 0 is treated as the single-account tab and 1 as the multi-account tab by
        /// SwitchSimpleOrMultiAccountCommand.
        /// </summary>
        private byte _SelectedMultiAccountTabIndex;
        public byte SelectedMultiAccountTabIndex
        {
            get
            {
                return _SelectedMultiAccountTabIndex;
            }
            set
            {
                if (_SelectedMultiAccountTabIndex != value)
                {
                    _SelectedMultiAccountTabIndex = value;
                    OnPropertyChanged("SelectedMultiAccountTabIndex");
                }
            }
        }
        /// <summary>
        /// Holds a resource key for the button caption, naming the mode the button switches to.
        /// </summary>
        private string _SwitchText = "Res_MutiAccounts";
        /// <summary>
        /// 按钮显示文本。
        /// </summary>
        public string SwitchText
        {
            get
            {
                return _SwitchText;
            }
            set
            {
                if (_SwitchText != value)
                {
                    _SwitchText = value;
                    OnPropertyChanged("SwitchText");
                }
            }
        }


        private ICommand _SwitchSimpleOrMultiAccountCommand;
        public ICommand SwitchSimpleOrMultiAccountCommand
        {
            get
            {
                if (null == _SwitchSimpleOrMultiAccountCommand)
                {
                    // Toggles between the two tabs and swaps the caption key to match. Starting at
                    // 0, one press gives index 1 and "Res_SingleAccount"; any index other than 0
                    // or 1 is left unchanged.
                    _SwitchSimpleOrMultiAccountCommand = new RelayCommand(p =>
                    {
                        if (SelectedMultiAccountTabIndex == 0)
                        {
                            SelectedMultiAccountTabIndex = 1;
                            SwitchText = "Res_SingleAccount";
                        }
                        else if (SelectedMultiAccountTabIndex == 1)
                        {
                            SelectedMultiAccountTabIndex = 0;
                            SwitchText = "Res_MutiAccounts";
                        }
                    }, f => true);
                }

                return _SwitchSimpleOrMultiAccountCommand;
            }
        }
        #endregion

        #region IDispose
        /// <summary>
        /// Set after the first Dispose call so later calls return at once.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Releases the market-data subscriptions and the bid/ask handler only when disposing is
        /// true; base.Dispose runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            // Uses the same unsubscribe order as a symbol switch, so the handler is detached from
            // the book that currently holds it.
            if (disposing)
            {
                CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
                CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);

                if (BBViewModel != null)
                {
                    BBViewModel.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
                }
            }

            disposed = true;
            base.Dispose(disposing);
        }
        #endregion
    }

}
