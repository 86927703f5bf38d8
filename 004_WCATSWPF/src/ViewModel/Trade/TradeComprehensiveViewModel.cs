/*
 * Abstract base for a trading screen that keeps one current Symbol and passes it to account
 * positions, market data, a bid/ask book, a portfolio quote list and two sets of trade widgets.
 * New symbols arrive from widgets, selected positions, the quote list and credit positions, all
 * through NotifyCenterComponentSymolChanged. The view model listens to its own PropertyChanged and
 * sets pending flags. A 10 ms DispatcherTimer then handles one flag per tick and finally raises
 * SymbolUpdateFinished. Derived classes supply the account view model and fill the quote list and
 * widget collections in the Init hooks, which run once, shortly after first load.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DordeRo.Controls;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade.Future;
using WCATSWPF.ViewModel.Trade.Option;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// Single-account mode (tab 0) uses Widgets and AccountComprehensiveInfo. Multi-account mode
    /// (tab 1) uses MultiAccountWidgets and AccountComprehensiveInfoForMultiSelect.
    /// SelectedMultiAccountTabIndex decides which widget set the price and count commands target.
    /// </summary>
    public abstract class TradeComprehensiveViewModel : FloatableViewModel
    {
        /// <summary>
        /// Resource key shown on the mode switch button. It names the mode the button switches to,
        /// so it starts at the multi-account key while tab 0 is selected.
        /// </summary>
        private string _SwitchText = "Res_MutiAccounts";
        /// <summary>
        /// Created once in the constructor and never replaced. The constructor subscribes to its
        /// account and position-view events, and every widget assigned through Widgets or
        /// MultiAccountWidgets receives this same instance.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }
        /// <summary>
        /// Called from the base constructor, so an override runs before the derived class's
        /// constructor body and cannot rely on fields that body sets.
        /// </summary>
        public abstract AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo();

        /// <summary>
        /// Multi-account counterpart. Its SelectChanged event calls OnMultiSelectAccountChanged,
        /// and a change of its current position item may set SelectedPositionItem.
        /// </summary>
        public MultiSelectAccountComprehensiveInfoViewModel AccountComprehensiveInfoForMultiSelect { get; private set; }
        public virtual MultiSelectAccountComprehensiveInfoViewModel CreateAccountComprehensiveInfoForMultiSelect()
        {
            return new MultiSelectStockAccountWithoutHKComprehensiveInfoViewModel();
        }

        public OnlineTradeOrderListViewModel OnlineTradeOrderList { get; private set; }
        /// <summary>
        /// Predicate for the online order list. It keeps an order if its CorrType counts as an
        /// online order, or if CATSBizBase.IsCSICRAcct is true for its account type.
        /// </summary>
        public bool OnlineSymbolFilter(OrderUpdateViewModel order)
        {
            return order.CorrType.IsOnlineOrder() || CATSBizBase.IsCSICRAcct(order.AcctType);
        }
        /// <summary>
        /// The default list takes OnlineSymbolFilter as its predicate. The constructor then calls
        /// SetAccount on it with the current account through
        /// UpdateOnlineTradeOrderListOnAccountChanged.
        /// </summary>
        public virtual OnlineTradeOrderListViewModel CreateOnlineTradeOrderList()
        {
            return new OnlineSpecificAccountTradeOrderListViewModel(OnlineSymbolFilter);
        }

        public OnlineStockTradeOrderListViewModel OnlineStockTradeOrderList { get; private set; }
        /// <summary>
        /// The default stock, future and option order lists are multi-account variants, and derived
        /// classes can override each factory separately.
        /// </summary>
        public virtual OnlineStockTradeOrderListViewModel CreateOnLineStockTradeOrderList()
        {
            return new MultiAccountOnlineStockTradeOrderListViewModel();
        }

        public OnlineFutureTradeOrderListViewModel OnlineFutureTradeOrderList { get; private set; }
        public virtual OnlineFutureTradeOrderListViewModel CreateOnLineFutureTradeOrderList()
        {
            return new MultiAccountOnlineFutureTradeOrderListViewModel();
        }

        public OnlineOptionTradeOrderListViewModel OnlineOptionTradeOrderList { get; private set; }
        public virtual OnlineOptionTradeOrderListViewModel CreateOnLineOptionTradeOrderList()
        {
            return new MultiAccountOnlineOptionTradeOrderListViewModel();
        }

        /// <summary>
        /// Raised after PropertyChanged. When subscribers run, the timed dispatch is already
        /// scheduled but has not yet reached the other components.
        /// </summary>
        public event EventHandler SymbolChanged;
        string _Symbol;
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                // The equality check stops symbol round trips: a component that reports the symbol
                // back after being given it writes the same value, which is ignored here.
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                    if(SymbolChanged != null)
                    {
                        SymbolChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// When true, every single-account widget receives a new symbol; when false, only the
        /// current item of the Widgets default view does. Multi-account widgets always all follow.
        /// </summary>
        bool _IsSyncSymbolToAllWidgets = true;

        CommonMDViewModel _mdViewModel;
        public CommonMDViewModel MDViewModel
        {
            get { return _mdViewModel; }
            set
            {
                if(_mdViewModel != value)
                {
                    _mdViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }

        /// <summary>
        /// Replaced rather than changed on each market-data dispatch. The setter raises
        /// PropertyChanged so bound views switch to the new book.
        /// </summary>
        BidAskBookViewModel _bbViewModel;
        public BidAskBookViewModel BBViewModel
        {
            get { return _bbViewModel; }
            set
            {
                if(_bbViewModel != value)
                {
                    _bbViewModel = value;
                    OnPropertyChanged("BBViewModel");
                }
            }
        }

        public bool IsSyncSymbolToAllWidgets
        {
            get
            {
                return _IsSyncSymbolToAllWidgets;
            }
            set
            {
                if(_IsSyncSymbolToAllWidgets != value)
                {
                    _IsSyncSymbolToAllWidgets = value;
                    OnPropertyChanged("IsSyncSymbolToAllWidgets");
                }
            }
        }

        private ICommand _StopThumbCommand;
        public ICommand StopThumbCommand
        {
            get
            {
                if (_StopThumbCommand == null)
                {
                    _StopThumbCommand = new RelayCommand((o) =>
                        {
                            // Reordering is done in place, so it needs an indexable collection. If
                            // Widgets was supplied as a plain sequence, the command does nothing.
                            IList<TradeWidgetBaseViewModel> list = Widgets as IList<TradeWidgetBaseViewModel>;
                            if (list == null)
                                return;
                            HorizontalStackCanvas hsc = o as HorizontalStackCanvas;
                            if (hsc != null)
                            {
                                // The canvas reports the new order as source indexes, one per
                                // position, or null when there is nothing to rearrange.
                                IList<int> idxs = hsc.GetReArrangeIndexs();
                                if (idxs != null)
                                {
                                    // The current item is recorded first because writing items
                                    // back through the indexer can move or clear the view's
                                    // currency.
                                    var cur = CollectionViewSource.GetDefaultView(list).CurrentItem;
                                    List<object> objs = new List<object>();
                                    // Items are copied out before any write, because assigning
                                    // list[i] in place would overwrite entries not yet read. For
                                    // example, list A,B,C with idxs 2,0,1 gives objs C,A,B, and
                                    // the loop leaves the list as C,A,B.
                                    objs.AddRange(idxs.Select(x => list[x]));
                                    for (int i = 0; i < objs.Count; i++)
                                    {
                                        list[i] = (TradeWidgetBaseViewModel)objs[i];
                                    }
                                    if (cur != null)
                                    {
                                        // Restores the selection to the same widget object, which
                                        // is now at its new position.
                                        CollectionViewSource.GetDefaultView(Widgets).MoveCurrentTo(cur);
                                    }
                                }
                            }
                        });
                }
                return _StopThumbCommand;
            }
        }

        private ICommand _SetPriceCommand;
        public ICommand SetPriceCommand
        {
            get
            {
                if (_SetPriceCommand == null)
                {
                    _SetPriceCommand = new RelayCommand((param) =>
                    {
                        // Only a double parameter is applied; anything else, such as a boxed int
                        // or a string, is ignored.
                        if (param is double)
                        {
                            // Tab 0 targets the current single-account widget and tab 1 the
                            // current multi-account widget. Any other index, or a current item
                            // that is not a StockTradeWidgetViewModel, does nothing.
                            if (this.SelectedMultiAccountTabIndex == 0)
                            {
                                if (this.Widgets != null)
                                {
                                    var item = CollectionViewSource.GetDefaultView(this.Widgets).CurrentItem as StockTradeWidgetViewModel;
                                    if (item != null)
                                    {
                                        item.SetPrice((double)param);
                                    }
                                }
                            }
                            else if (this.SelectedMultiAccountTabIndex == 1)
                            {
                                if (this.MultiAccountWidgets != null)
                                {
                                    var item = CollectionViewSource.GetDefaultView(this.MultiAccountWidgets).CurrentItem as StockTradeWidgetViewModel;
                                    if (item != null)
                                    {
                                        item.SetPrice((double)param);
                                    }
                                }
                            }
                        }
                    });
                }
                return _SetPriceCommand;
            }
        }

        private ICommand _SetCountCommand;
        public ICommand SetCountCommand
        {
            get
            {
                if (_SetCountCommand == null)
                {
                    _SetCountCommand = new RelayCommand((param) =>
                    {
                        // Same routing as SetPriceCommand, but the value is passed to SetCjl on
                        // the current stock widget.
                        if (param is double)
                        {
                            if (this.SelectedMultiAccountTabIndex == 0)
                            {
                                if (this.Widgets != null)
                                {
                                    var item = CollectionViewSource.GetDefaultView(this.Widgets).CurrentItem as StockTradeWidgetViewModel;
                                    if (item != null)
                                    {
                                        item.SetCjl((double)param);
                                    }
                                }
                            }
                            else if (this.SelectedMultiAccountTabIndex == 1)
                            {
                                if (this.MultiAccountWidgets != null)
                                {
                                    var item = CollectionViewSource.GetDefaultView(this.MultiAccountWidgets).CurrentItem as StockTradeWidgetViewModel;
                                    if (item != null)
                                    {
                                        item.SetCjl((double)param);
                                    }
                                }
                            }
                        }
                    });
                }
                return _SetCountCommand;
            }
        }

        protected override void OnFirstLoad(object param)
        {
            // The Init hooks run from a one-shot timer about 10 ms later rather than inline, so
            // base.OnFirstLoad below completes first. The tick handler stops the timer before
            // calling them, so initialisation runs only once per first load.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(10);
            timer.Tick += (o, e) =>
            {
                timer.Stop();
                OnFiristLoad();
            };
            timer.Start();
            base.OnFirstLoad(param);
        }

        /// <summary>
        /// Order matters: the quote list is set up before the widgets, and single-account widgets
        /// before multi-account ones. Each setter pushes the current Symbol into whatever it
        /// receives.
        /// </summary>
        protected virtual void OnFiristLoad()
        {
            InitPortfolioHQList();
            InitWidgets();
            InitMultiAccountWidgets();
        }

        void TradeWidget_SymbolChanged(object sender, EventArgs e)
        {
            // The sender is expected to be a widget's OrderViewModel; its symbol becomes the
            // screen's Symbol.
            OrderViewModel viewModel = sender as OrderViewModel;
            NotifyCenterComponentSymolChanged(viewModel.Symbol);
        }

        BasePositionViewModel _SelectedPositionItem;
        public BasePositionViewModel SelectedPositionItem
        {
            get { return _SelectedPositionItem; }
            set
            {
                // Setting null leaves Symbol unchanged. A non-null position pushes its SymbolFull,
                // which does nothing when it already equals Symbol, as it does when
                // DispatchToAccountComprehensiveInfoSymbolChanged picks the match.
                if(_SelectedPositionItem != value)
                {
                    _SelectedPositionItem = value;
                    OnPropertyChanged("SelectedPositionItem");
                    if (_SelectedPositionItem != null)
                    {
                        NotifyCenterComponentSymolChanged(_SelectedPositionItem.SymbolFull);
                    }
                }
            }
        }

        PortfolioHQListViewModel _PortfolioHQList;
        public PortfolioHQListViewModel PortfolioHQList
        {
            get { return _PortfolioHQList; }
            protected set
            {
                if (_PortfolioHQList != value)
                {
                    // Handlers move from the old list to the new one, so only the current list can
                    // change Symbol or portfolio state.
                    if (_PortfolioHQList != null)
                    {
                        _PortfolioHQList.SelectedChanged -= PortfolioHQList_SelectedChanged;
                        _PortfolioHQList.HQListChanged -= PortfolioHQList_HQListChanged;
                        _PortfolioHQList.PortfolioChanged -= PortfolioHQList_PortfolioChanged;
                    }
                    _PortfolioHQList = value;
                    OnPropertyChanged("PortfolioHQList");
                    if (_PortfolioHQList != null)
                    {
                        _PortfolioHQList.SelectedChanged += PortfolioHQList_SelectedChanged;
                        _PortfolioHQList.HQListChanged += PortfolioHQList_HQListChanged;
                        _PortfolioHQList.PortfolioChanged += PortfolioHQList_PortfolioChanged;
                    }

                    // Membership is recomputed for the new list. Assigning null keeps the last
                    // IsCurrentSymbolInMyPortfolio value.
                    if (_PortfolioHQList != null)
                    {
                        IsCurrentSymbolInMyPortfolio = this._PortfolioHQList.IsInMyPortfolio(this.Symbol);
                    }
                }
            }
        }

        IEnumerable<TradeWidgetBaseViewModel> _Widgets;
        public IEnumerable<TradeWidgetBaseViewModel> Widgets
        {
            get { return _Widgets; }
            protected set 
            {
                if(_Widgets != value)
                {
                    if(_Widgets != null)
                    {
                        // Widgets still returns the old collection here, because _Widgets is
                        // assigned only after this loop.
                        foreach (var item in Widgets)
                        {
                            item.Order.SymbolChanged -= TradeWidget_SymbolChanged;
                        }
                    }
                    _Widgets = value;
                    OnPropertyChanged("Widgets");
                    if (_Widgets != null)
                    {
                        // Each new widget is subscribed and given AccountComprehensiveInfo. The
                        // cast in the next statement requires every element to be a
                        // StockTradeWidgetViewModel; otherwise an InvalidCastException is thrown.
                        foreach (var item in Widgets)
                        {
                            item.Order.SymbolChanged += TradeWidget_SymbolChanged;
                            ((StockTradeWidgetViewModel)item).AccountComprehensiveInfo = AccountComprehensiveInfo;
                        }
                    }
                    // New widgets take the current Symbol and filter at once, instead of waiting
                    // for the next symbol change.
                    DispatchToTradeWidgetSymbolChanged();
                    SetWidgetsTradeButtonShowFilterText();
                }
            }
        }

        IEnumerable<TradeWidgetBaseViewModel> _MultiAccountWidgets;
        public IEnumerable<TradeWidgetBaseViewModel> MultiAccountWidgets
        {
            get { return _MultiAccountWidgets; }
            protected set
            {
                if (_MultiAccountWidgets != value)
                {
                    if (_MultiAccountWidgets != null)
                    {
                        // As in the Widgets setter, this loop still sees the old collection,
                        // because _MultiAccountWidgets is replaced only afterwards.
                        foreach (var item in MultiAccountWidgets)
                        {
                            item.Order.SymbolChanged -= TradeWidget_SymbolChanged;
                        }
                    }
                    _MultiAccountWidgets = value;
                    OnPropertyChanged("MultiAccountWidgets");
                    if (_MultiAccountWidgets != null)
                    {
                        // Each new multi-account widget is subscribed and shares the
                        // single-account AccountComprehensiveInfo. The cast requires
                        // StockTradeWidgetViewModel elements.
                        foreach (var item in MultiAccountWidgets)
                        {
                            item.Order.SymbolChanged += TradeWidget_SymbolChanged;
                            ((StockTradeWidgetViewModel)item).AccountComprehensiveInfo = AccountComprehensiveInfo;
                        }
                    }
                    // Multi-account widgets are given the current Symbol and filter as soon as
                    // they are assigned.
                    DispatchToMultiAccountTradeWidgetSymbolChanged();
                    SetWidgetsTradeButtonShowFilterText();
                }
            }
        }

        string _CurrentTradeButtonShowFilterText = string.Empty;
        public string CurrentTradeButtonShowFilterText
        {
            get { return _CurrentTradeButtonShowFilterText; }
            set 
            {
                // Each change of the selected text is pushed to every widget in both sets.
                if (_CurrentTradeButtonShowFilterText != value)
                {
                    _CurrentTradeButtonShowFilterText = value;
                    OnPropertyChanged("CurrentTradeButtonShowFilterText");
                    SetWidgetsTradeButtonShowFilterText();
                }
            }
        }

        IList<string> _TradeButtonShowFilterTextList;
        public IList<string> TradeButtonShowFilterTextList
        {
            get { return _TradeButtonShowFilterTextList; }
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
        /// Maps the keys given to widgets as TradeButtonShowFilterText to the resource texts shown
        /// in the selector. TradeButtonShowFilterTextList holds these texts.
        /// </summary>
        Dictionary<string, string> _ShowFilterTextMap = new Dictionary<string,string>()
        {
            {"0", "Res_Comprehensive"},
            {"1", "Res_Buy"},
            {"2", "Res_Sell"},
        };
        /// <summary>
        /// Finds the key whose text equals CurrentTradeButtonShowFilterText and assigns it to each
        /// widget in both collections. An unmatched or empty text falls back to key 0. For example,
        /// Res_Sell yields key 2.
        /// </summary>
        private void SetWidgetsTradeButtonShowFilterText()
        {
            if(Widgets != null)
            {
                string key = "0";
                foreach (var item in _ShowFilterTextMap)
                {
                    if(item.Value == CurrentTradeButtonShowFilterText)
                    {
                        key = item.Key;
                        break;
                    }
                }

                // Every widget receives the same key. As in the Widgets setter, the cast requires
                // StockTradeWidgetViewModel elements.
                foreach (var item in Widgets)
                {
                    ((StockTradeWidgetViewModel)item).TradeButtonShowFilterText = key;
                }
            }

            if (MultiAccountWidgets != null)
            {
                string key = "0";
                foreach (var item in _ShowFilterTextMap)
                {
                    if (item.Value == CurrentTradeButtonShowFilterText)
                    {
                        key = item.Key;
                        break;
                    }
                }

                foreach (var item in MultiAccountWidgets)
                {
                    ((StockTradeWidgetViewModel)item).TradeButtonShowFilterText = key;
                }
            }
        }

        /// <summary>
        /// Raised before PropertyChanged, with this view model as sender.
        /// </summary>
        public event EventHandler IsTradePanelTabTradeSideChangedEvent;
        bool _IsTradePanelTabTradeSide;
        public bool IsTradePanelTabTradeSide
        {
            get { return _IsTradePanelTabTradeSide; }
            set
            {
                if (_IsTradePanelTabTradeSide != value)
                {
                    _IsTradePanelTabTradeSide = value;
                    if (IsTradePanelTabTradeSideChangedEvent != null)
                        IsTradePanelTabTradeSideChangedEvent(this, new EventArgs());
                    OnPropertyChanged("IsTradePanelTabTradeSide");
                    // Leaving trade-side mode resets the filter to the comprehensive text, which
                    // in turn sets every widget back to key 0.
                    if (!_IsTradePanelTabTradeSide)
                    {
                        this.CurrentTradeButtonShowFilterText = this._ShowFilterTextMap["0"];
                    }
                }
            }
        }
        /// <summary>
        /// Kept in a field so the delegate given to GlobalEventCenter stays referenced for as long
        /// as this view model exists.
        /// </summary>
        EventHandler _SettingChangedHandler;

        bool _IsCurrentSymbolInMyPortfolio;
        public bool IsCurrentSymbolInMyPortfolio
        {
            get { return _IsCurrentSymbolInMyPortfolio; }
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
        /// Pending work for each target of the dispatch timer. The flags are set when Symbol
        /// changes and cleared one at a time as each tick hands the work to the dispatcher;
        /// _DispatchFlagLock guards them.
        /// </summary>
        bool _DispatchToAccountComprehensiveInfoFlag = false;
        bool _DispatchToCommonMarketDataFlag = false;
        bool _DispatchToTradeWidgetFlag = false;
        bool _DispatchToHQListFlag = false;
        object _DispatchFlagLock = new object();
        /// <summary>
        /// Created lazily by OperateDispatchTimer and afterwards only enabled or disabled.
        /// _TimerLock guards that creation.
        /// </summary>
        DispatcherTimer _DispatchTimer;
        object _TimerLock = new object();

        /// <summary>
        /// Keeps the in-portfolio flag current when the portfolio itself changes, not only when
        /// Symbol does.
        /// </summary>
        private void PortfolioHQList_PortfolioChanged(object sender, EventArgs e)
        {
            IsCurrentSymbolInMyPortfolio = this.PortfolioHQList.IsInMyPortfolio(this.Symbol);
        }

        /// <summary>
        /// Re-applies the current Symbol to the quote list after the list's contents change.
        /// </summary>
        private void PortfolioHQList_HQListChanged(object sender, EventArgs e)
        {
            // Nothing to do when the selected row already shows Symbol or the list is empty.
            if (PortfolioHQList.SelectedMDItem != null && PortfolioHQList.SelectedMDItem.SymbolFull == this.Symbol)
            {
                return;
            }
            else if (PortfolioHQList.MyStockHQList == null || PortfolioHQList.MyStockHQList.Count() == 0)
            {
                return;
            }
            else if (string.IsNullOrEmpty(this.Symbol) && PortfolioHQList.SelectedMDItem == null)
            {
                PortfolioHQList.SelectedMDItem = PortfolioHQList.MyStockHQList.ElementAt(0);
                return;
            }

            // Otherwise the matching row is selected, or the selection is cleared when Symbol is
            // not in the list. A SelectedChanged raised for the match carries Symbol's own value,
            // which the Symbol setter ignores.
            var r = PortfolioHQList.MyStockHQList.FirstOrDefault(x => x.SymbolFull == this.Symbol);
            PortfolioHQList.SelectedMDItem = r == null ? null : r;
        }

        /// <summary>
        /// A cleared selection leaves Symbol as it is.
        /// </summary>
        private void PortfolioHQList_SelectedChanged(object sender, EventArgs e)
        {
            if (PortfolioHQList.SelectedMDItem != null)
            {
                NotifyCenterComponentSymolChanged(PortfolioHQList.SelectedMDItem.SymbolFull);
            }
        }

        /// <summary>
        /// Handles this view model's own PropertyChanged, so every path that sets Symbol, including
        /// NotifyCenterComponentSymolChanged, schedules the update of the other components.
        /// </summary>
        private void StockTradeComponentViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Symbol")
            {
                lock (_DispatchFlagLock)
                {
                    // The account view is always updated, so an empty symbol still clears
                    // CurrentSymbol and the position selection. Market data, widgets and the quote
                    // list are updated only for a non-empty symbol.
                    _DispatchToAccountComprehensiveInfoFlag = true;
                    if (!string.IsNullOrEmpty(Symbol))
                    {
                        _DispatchToCommonMarketDataFlag = true;
                        _DispatchToTradeWidgetFlag = true;
                        _DispatchToHQListFlag = true;
                    }
                }
                // The flags are set before the timer is enabled, so the first tick finds them.
                OperateDispatchTimer(true);

                if (PortfolioHQList != null)
                {
                    IsCurrentSymbolInMyPortfolio = this.PortfolioHQList.IsInMyPortfolio(this.Symbol);
                }
            }
        }

        /// <summary>
        /// Raised once a timer tick finds no pending flag, after every target for the latest symbol
        /// has been dispatched.
        /// </summary>
        public event EventHandler SymbolUpdateFinished;
        /// <summary>
        /// Creates the timer on the first enable and afterwards only flips IsEnabled. A disable
        /// before the timer exists does nothing.
        /// </summary>
        private void OperateDispatchTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_DispatchTimer == null)
                {
                    if (bEnable)
                    {
                        _DispatchTimer = new DispatcherTimer();
                        _DispatchTimer.Interval = TimeSpan.FromMilliseconds(10);
                        _DispatchTimer.Tick += (sender, arg) =>
                            {
                                // Each tick handles at most one target, in the fixed order account
                                // info, market data, widgets, quote list, and returns with the
                                // timer still running. For example, a change to a non-empty symbol
                                // takes four ticks to dispatch; a fifth tick finds no flag, raises
                                // SymbolUpdateFinished and stops the timer. A new change during
                                // the run sets flags again and is handled within the same run.
                                lock (_DispatchFlagLock)
                                {
                                    if (_DispatchToAccountComprehensiveInfoFlag)
                                    {
                                        // The flag is cleared before the work is queued, so a
                                        // symbol change that arrives in the meantime sets it again
                                        // and gets its own dispatch.
                                        _DispatchToAccountComprehensiveInfoFlag = false;
                                        Application.Current.Dispatcher.BeginInvoke(() =>
                                        {
                                            DispatchToAccountComprehensiveInfoSymbolChanged();
                                        });
                                        return;
                                    }
                                    else if (_DispatchToCommonMarketDataFlag)
                                    {
                                        _DispatchToCommonMarketDataFlag = false;
                                        Application.Current.Dispatcher.BeginInvoke(() =>
                                        {
                                            DispatchToCommonMarketDataSymbolChanged();
                                        });
                                        return;
                                    }
                                    else if (_DispatchToTradeWidgetFlag)
                                    {
                                        _DispatchToTradeWidgetFlag = false;
                                        Application.Current.Dispatcher.BeginInvoke(() =>
                                        {
                                            // Both widget sets are updated in one step.
                                            DispatchToTradeWidgetSymbolChanged();
                                            DispatchToMultiAccountTradeWidgetSymbolChanged();
                                        });
                                        return;
                                    }
                                    else if (_DispatchToHQListFlag)
                                    {
                                        _DispatchToHQListFlag = false;
                                        Application.Current.Dispatcher.BeginInvoke(() =>
                                        {
                                            DispatchToHQListSymbolChanged();
                                        });
                                        return;
                                    }
                                }

                                if (SymbolUpdateFinished != null)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        SymbolUpdateFinished(this, new EventArgs());
                                    });
                                }
                                // Disables the timer rather than discarding it; the next Symbol
                                // change re-enables the same instance.
                                OperateDispatchTimer(false);
                            };
                        _DispatchTimer.Start();
                    }
                }
                else
                {
                    _DispatchTimer.IsEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// The single entry point for every component that reports a new symbol.
        /// </summary>
        public void NotifyCenterComponentSymolChanged(string symbol)
        {
            this.Symbol = symbol;
        }

        public event EventHandler BidAskBookUpdate;
        /// <summary>
        /// One delegate instance is used for every register and unregister call, so unregistering
        /// matches what was registered.
        /// </summary>
        EventHandler _BidAskBookUpdateHandler;
        /// <summary>
        /// Re-raises the book's refresh as BidAskBookUpdate, with this view model as sender.
        /// </summary>
        void BidAskBook_Updated(object sender, EventArgs e)
        {
            if (this.BidAskBookUpdate != null)
            {
                this.BidAskBookUpdate(this, new EventArgs());
            }
        }

        public TradeComprehensiveViewModel()
            : base()
        {
            CATSOrderUpdateExAdapter.DoSubOrderUpdate();

            // Subscribed first, so Symbol changes made by anything created below are dispatched.
            PropertyChanged += StockTradeComponentViewModel_PropertyChanged;

            // The account view model is created and subscribed before the online lists, because
            // UpdateOnlineTradeOrderListOnAccountChanged reads its current account.
            AccountComprehensiveInfo = CreateAccountComprehensiveInfo();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            AccountComprehensiveInfo.CurrentAccountPositionViewCurrentChanged += CurrentAccountPositionView_CurrentChanged;
            AccountComprehensiveInfo.CurrentCreditAccountCompactViewCurrentChanged += AccountComprehensiveInfo_CurrentCreditAccountCompactViewCurrentChanged;

            OnlineTradeOrderList = CreateOnlineTradeOrderList();
            
            OnlineStockTradeOrderList = CreateOnLineStockTradeOrderList();
            OnlineFutureTradeOrderList = CreateOnLineFutureTradeOrderList();
            OnlineOptionTradeOrderList = CreateOnLineOptionTradeOrderList();
            // Gives the account-specific list the account that is current at construction; later
            // changes arrive through AccountChanged.
            UpdateOnlineTradeOrderListOnAccountChanged();

            AccountComprehensiveInfoForMultiSelect = CreateAccountComprehensiveInfoForMultiSelect();
            AccountComprehensiveInfoForMultiSelect.SelectChanged += AccountComprehensiveInfoForMultiSelect_SelectChanged;
            AccountComprehensiveInfoForMultiSelect.CurrentAccountPositionViewCurrentChanged += AccountComprehensiveInfoForMultiSelect_CurrentAccountPositionViewCurrentChanged;

            // BBViewModel is non-null from construction. The refresh handler is registered only on
            // books returned by SubBidAsk.
            BBViewModel = new BidAskBookViewModel("");
            this._BidAskBookUpdateHandler = this.BidAskBook_Updated;

            // The selector lists the map's texts and starts on the first one. Widgets is still
            // null here, so no widget is updated yet.
            TradeButtonShowFilterTextList = _ShowFilterTextMap.Values.ToList();
            CurrentTradeButtonShowFilterText = TradeButtonShowFilterTextList[0];

            _SettingChangedHandler = this.SettingChangedHandler;
            // Setting changes re-read the trade-side option, and the initial value is read on the
            // next line.
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);
            IsTradePanelTabTradeSide = BasicSettingViewModel.TradePanelTabTradeSide();
        }

        private void AccountComprehensiveInfoForMultiSelect_CurrentAccountPositionViewCurrentChanged(object sender, EventArgs e)
        {
            // Only an item that is both an AssetBaseInfo and a BasePositionViewModel is selected.
            // Clearing the multi-account selection leaves SelectedPositionItem as it was.
            if (this.AccountComprehensiveInfoForMultiSelect.MultiAccountPositionView != null && this.AccountComprehensiveInfoForMultiSelect.MultiAccountPositionView.CurrentItem is AssetBaseInfo && this.AccountComprehensiveInfoForMultiSelect.MultiAccountPositionView.CurrentItem is BasePositionViewModel)
            { 
                SelectedPositionItem = this.AccountComprehensiveInfoForMultiSelect.MultiAccountPositionView.CurrentItem as BasePositionViewModel;
            }
        }

        /// <summary>
        /// Empty hook, called when the multi-select account set changes and when switching to
        /// multi-account mode.
        /// </summary>
        public virtual void OnMultiSelectAccountChanged()
        {

        }

        private void AccountComprehensiveInfoForMultiSelect_SelectChanged(object sender, EventArgs e)
        {
            OnMultiSelectAccountChanged();
        }

        private void AccountComprehensiveInfo_CurrentCreditAccountCompactViewCurrentChanged(object sender, EventArgs e)
        {
            // For credit accounts, the compact view's current row supplies Stock_code as the new
            // Symbol. Other view types or rows are ignored.
            if (this.AccountComprehensiveInfo.CurrentAccountPositionView != null && this.AccountComprehensiveInfo.CurrentAccountPositionView is AccountCreditPositionView)
            {
                AccountCreditPositionView view = this.AccountComprehensiveInfo.CurrentAccountPositionView as AccountCreditPositionView;
                if (view.CompactView.CurrentItem is AccountCreditCompactViewModel && view.CompactView.CurrentItem != null)
                {
                    NotifyCenterComponentSymolChanged((view.CompactView.CurrentItem as AccountCreditCompactViewModel).Stock_code);
                }
            }
        }

        private void CurrentAccountPositionView_CurrentChanged(object sender, EventArgs e)
        {
            // The account is switched to the selected position's exchange and stock account. If
            // the current item is an AssetBaseInfo but not a position, the previously selected
            // position is used.
            if (this.AccountComprehensiveInfo.CurrentAccountPositionView != null && this.AccountComprehensiveInfo.CurrentAccountPositionView.CurrentItem is AssetBaseInfo)
            {
                if (this.AccountComprehensiveInfo.CurrentAccountPositionView.CurrentItem is BasePositionViewModel)
                {
                    SelectedPositionItem = this.AccountComprehensiveInfo.CurrentAccountPositionView.CurrentItem as BasePositionViewModel;
                }
                if (SelectedPositionItem != null)
                {
                    AccountComprehensiveInfo.SetStockAccount(SelectedPositionItem.Exchange, SelectedPositionItem.StockAcct);
                }
            }
        }

        void SettingChangedHandler(object sender, EventArgs args)
        {
            IsTradePanelTabTradeSide = BasicSettingViewModel.TradePanelTabTradeSide();
        }

        /// <summary>
        /// Only the account-specific list is filtered by account. With no account view model or no
        /// current account, both values become empty strings.
        /// </summary>
        private void UpdateOnlineTradeOrderListOnAccountChanged()
        {
            if (OnlineTradeOrderList != null && OnlineTradeOrderList is OnlineSpecificAccountTradeOrderListViewModel)
            {
                string account = (this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccount != null ? this.AccountComprehensiveInfo.CurrentAccount.Account : string.Empty);
                string acctType = (this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccount != null ? this.AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty);
                (OnlineTradeOrderList as OnlineSpecificAccountTradeOrderListViewModel).SetAccount(account, acctType);
            }
        }
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            UpdateOnlineTradeOrderListOnAccountChanged();
        }

        /// <summary>
        /// Empty hooks for derived classes to assign PortfolioHQList, Widgets and
        /// MultiAccountWidgets. They are called once, from the deferred first-load step.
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

        /// <summary>
        /// Drops the old subscriptions before subscribing to the new symbol. The refresh handler is
        /// unregistered while BBViewModel still refers to the old book, because the assignment
        /// below replaces it. Reached through the timer only for a non-empty Symbol.
        /// </summary>
        protected virtual void DispatchToCommonMarketDataSymbolChanged()
        {
            CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);
            if (BBViewModel != null)
            {
                BBViewModel.UnRegisterWeakRefreshEvent(this._BidAskBookUpdateHandler);
            }
            
            MDViewModel = CATSCommonMDAdapter.SubCommonMD(Symbol);
            BBViewModel = CATSCommonMDAdapter.SubBidAsk(Symbol);
            // The handler is registered on the new book, so BidAskBookUpdate follows only the
            // current symbol.
            BBViewModel.RegisterWeakRefreshEvent(this._BidAskBookUpdateHandler);
        }

        /// <summary>
        /// Selects the quote row for Symbol, or clears the selection when none matches. Skips the
        /// work when that row is already selected.
        /// </summary>
        protected virtual void DispatchToHQListSymbolChanged()
        {
            if (this.PortfolioHQList == null)
            {
                return;
            }

            if (PortfolioHQList.SelectedMDItem != null && PortfolioHQList.SelectedMDItem.SymbolFull == this.Symbol)
            {
                return;
            }

            if (PortfolioHQList.MyStockHQList != null)
            {
                var r = PortfolioHQList.MyStockHQList.FirstOrDefault(x => x.SymbolFull == this.Symbol);
                PortfolioHQList.SelectedMDItem = r == null ? null : r;
            }
        }

        protected virtual void DispatchToAccountComprehensiveInfoSymbolChanged()
        {
            // CurrentSymbol is set even when there is no position view or the position already
            // matches.
            this.AccountComprehensiveInfo.CurrentSymbol = this.Symbol;
            if (this.AccountComprehensiveInfo.CurrentAccountPositionView == null)
            {
                return;
            }

            if (this.SelectedPositionItem != null && this.SelectedPositionItem.SymbolFull == this.Symbol)
            {
                return;
            }

            // The view is enumerated under its SyncObject lock. The first position whose
            // SymbolFull equals Symbol is selected, or the selection is cleared if none matches.
            lock (this.AccountComprehensiveInfo.CurrentAccountPositionView.SyncObject)
            {
                var r = this.AccountComprehensiveInfo.CurrentAccountPositionView.OfType<BasePositionViewModel>().FirstOrDefault(x => x.SymbolFull == this.Symbol);
                this.SelectedPositionItem = r == null ? null : r;
            }
        }

        /// <summary>
        /// Writing Order.Symbol on a widget may raise its SymbolChanged, which reports the same
        /// value back and is ignored by the Symbol setter.
        /// </summary>
        protected virtual void DispatchToTradeWidgetSymbolChanged()
        {
            if (this.Widgets == null)
            {
                return;
            }

            if (IsSyncSymbolToAllWidgets)
            {
                foreach (var item in this.Widgets)
                {
                    item.Order.Symbol = this.Symbol;
                }
            }
            else
            {
                // In per-widget mode, only the current widget of the default view is changed.
                TradeWidgetBaseViewModel widget = CollectionViewSource.GetDefaultView(this.Widgets).CurrentItem as TradeWidgetBaseViewModel;
                if (widget != null)
                {
                    widget.Order.Symbol = this.Symbol;
                }
            }
        }

        /// <summary>
        /// Multi-account widgets ignore IsSyncSymbolToAllWidgets; all of them take Symbol.
        /// </summary>
        protected virtual void DispatchToMultiAccountTradeWidgetSymbolChanged()
        {
            if (this.MultiAccountWidgets == null)
            {
                return;
            }

            foreach (var item in this.MultiAccountWidgets)
            {
                item.Order.Symbol = this.Symbol;
            }
        }




        /// <summary>
        /// 0 is single-account mode and 1 is multi-account mode. The price, count and switch
        /// commands act only on these two values.
        /// </summary>
        byte _SelectedMultiAccountTabIndex = 0;
        public byte SelectedMultiAccountTabIndex
        {
            get { return _SelectedMultiAccountTabIndex; }
            set
            {
                if (_SelectedMultiAccountTabIndex != value)
                {
                    _SelectedMultiAccountTabIndex = value;
                    OnPropertyChanged("SelectedMultiAccountTabIndex");
                }
            }
        }

        public string SwitchText
        {
            get { return _SwitchText; }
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
                if (_SwitchSimpleOrMultiAccountCommand == null)
                {
                    // Toggles between the two modes. Entering multi-account mode also calls
                    // OnMultiSelectAccountChanged so derived classes can refresh for the selected
                    // accounts. Any other index is left alone, and the command can always execute.
                    _SwitchSimpleOrMultiAccountCommand = new RelayCommand((p) => {
                        if (SelectedMultiAccountTabIndex == 0)
                        {
                            SelectedMultiAccountTabIndex = 1;
                            SwitchText = "Res_SingleAccount";
                            OnMultiSelectAccountChanged();
                        }
                        else if (SelectedMultiAccountTabIndex == 1)
                        {
                            SelectedMultiAccountTabIndex = 0;
                            SwitchText = "Res_MutiAccounts";
                        }
                    }, (f) =>
                        {
                            return true;
                        });
                }
                return _SwitchSimpleOrMultiAccountCommand;
            }
        }

        private bool disposed = false;
        /// <summary>
        /// The first call with disposing true releases the market-data and bid-ask subscriptions
        /// and the refresh handler. Later calls return at once, so base.Dispose runs only on the
        /// first call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
                CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);
                if (BBViewModel != null)
                {
                    BBViewModel.UnRegisterWeakRefreshEvent(this._BidAskBookUpdateHandler);
                }
            }

            disposed = true;

            base.Dispose(disposing);
        }
    }
}
