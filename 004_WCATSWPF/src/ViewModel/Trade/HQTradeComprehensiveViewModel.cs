/*
 * Keeps one current stock symbol for a trading panel and pushes each change of it to market data,
 * charts, trade widgets, trade details, the portfolio list, the position view and the account
 * panel. Changes to Symbol can come from a selected position, a selected portfolio item or a
 * symbol typed into a trade widget's order, and all of them go through
 * NotifyCenterComponentSymolChanged. When Symbol changes, the PropertyChanged handler raises a set
 * of flags under _DispatchFlagLock. A 10 ms DispatcherTimer then clears one flag per tick in a
 * fixed order and queues the matching Dispatch method on the UI dispatcher. Setup is put off until
 * after the first load, when the portfolio list, the trade-detail feed and the widgets are built.
 * Two small account-panel subclasses choose which accounts are shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Analysis;
using System.Windows;
using WCATSWPF.ViewModel.Mine;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Strategy;
using DordeRo.Controls;
using System.Windows.Threading;
using System.Windows.Automation;
using LiveCharts.Configurations;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 普通股票交易面板，该抽象类包括了所有波段段交易面板的通用部分
    /// </summary>
    public abstract class HQTradeComprehensiveViewModel : FloatableViewModel
    {
        #region Feild & Property
        /// <summary>
        /// The panel's current symbol. The setter raises PropertyChanged only when the value
        /// differs, so setting the same symbol again starts no new dispatch. That is what stops the
        /// selection handlers, which write Symbol back, from looping.
        /// </summary>
        private string _Symbol = null;
        public string Symbol
        {
            get { 
                return _Symbol; 
            }
            set 
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol"); 
                }
            }
        }

        /// <summary>
        /// Level-one market data for Symbol. DispatchToCommonMarketDataSymbolChanged replaces it
        /// with a new subscription, and DispathToFSChartSymbolChanged then hands it to the new
        /// time-sharing adapter.
        /// </summary>
        private CommonMDViewModel _mdViewModel = null;
        public CommonMDViewModel MDViewModel
        {
            get => _mdViewModel;
            set
            {
                if (_mdViewModel != value)
                {
                    _mdViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }
        /// <summary>
        /// Built once in the constructor and kept in a field, so the same delegate instance goes to
        /// both RegisterWeakRefreshEvent and UnRegisterWeakRefreshEvent.
        /// </summary>
        EventHandler _BidAskBookUpdateHandler;
        /// <summary>
        /// Copies the best bid and best ask from the book into the price-line chart. It does
        /// nothing until that chart exists. Each side is copied only when it has at least one
        /// level, so an empty side keeps its last price. DispathToFSChartSymbolChanged also calls
        /// it directly, to fill a newly built chart straight away.
        /// </summary>
        private void BidAskBook_Updated(object sender, EventArgs e)
        {
            if (BidAskPrice1Chart == null)
            {
                return;
            }
            if (BBViewModel.BidBookItems.Count > 0)
            {
                BidAskPrice1Chart.BidPrice1 = BBViewModel.BidBookItems[0].Price;
            }
            if (BBViewModel.AskBookItems.Count > 0)
            {
                BidAskPrice1Chart.AskPrice1 = BBViewModel.AskBookItems[0].Price;
            }
        }
        /// <summary>
        /// The constructor starts this with an empty-symbol book, so the first market-data dispatch
        /// has a non-null book to unsubscribe and unregister from.
        /// </summary>
        private BidAskBookViewModel _bbViewModel = null;
        public BidAskBookViewModel BBViewModel
        {
            get => _bbViewModel;
            set 
            {
                if (_bbViewModel != value)
                {
                    _bbViewModel = value;
                    OnPropertyChanged("BBViewModel");
                }
            }
        }

        #region FS/KX
        /// <summary>
        /// The time-sharing model built for the current symbol. The visible FSViewModel is set from
        /// it by ShowFSOrKX, which runs whenever this property changes.
        /// </summary>
        private FSViewModel _fsViewModelinternal = null;
        public FSViewModel FSViewModelInternal
        {
            get => _fsViewModelinternal;
            private set
            {
                if (_fsViewModelinternal != value)
                {
                    _fsViewModelinternal = value;
                    OnPropertyChanged("FSViewModelInternal");
                }
            }
        }
        /// <summary>
        /// The K-line model built for the current symbol. Like FSViewModelInternal, a change here
        /// re-runs ShowFSOrKX.
        /// </summary>
        private KXViewModel _kxViewModelinternal = null;
        public KXViewModel KXViewModelInternal
        {
            get => _kxViewModelinternal;
            private set
            {
                if (_kxViewModelinternal != value)
                {
                    _kxViewModelinternal = value;
                    OnPropertyChanged("KXViewModelInternal");
                }
            }
        }
        /// <summary>
        /// Price-line overlay built from the time-sharing parameters. BidAskBook_Updated writes the
        /// top-of-book prices into it.
        /// </summary>
        private FSExtraPriceChart _BidAskPrice1Chart = null;
        public FSExtraPriceChart BidAskPrice1Chart
        {
            get { return _BidAskPrice1Chart; }
            set
            {
                if (_BidAskPrice1Chart != value)
                {
                    _BidAskPrice1Chart = value;
                    OnPropertyChanged("BidAskPrice1Chart");
                }
            }
        }
        /// <summary>
        /// The bound time-sharing model. After ShowFSOrKX, this or KXViewModel is null, depending
        /// on _isShowingFS.
        /// </summary>
        private FSViewModel _fsviewmodel = null;
        public FSViewModel FSViewModel
        {
            get { return _fsviewmodel; }
            set
            {
                if (_fsviewmodel != value)
                {
                    _fsviewmodel = value;
                    OnPropertyChanged("FSViewModel");
                }
            }
        }
        /// <summary>
        /// Order overlay chart. It is rebuilt for each symbol from the parameters of the new
        /// FSViewModelInternal.
        /// </summary>
        private OnlineTradeFSTradeOrderChart _OrderChart = null;
        public OnlineTradeFSTradeOrderChart OrderChart
        {
            get { return _OrderChart; }
            set
            {
                if (_OrderChart != value)
                {
                    _OrderChart = value;
                    OnPropertyChanged("OrderChart");
                }
            }
        }
        private KXViewModel _kxviewmodel = null;
        public KXViewModel KXViewModel
        {
            get { return _kxviewmodel; }
            set
            {
                if (_kxviewmodel != value)
                {
                    _kxviewmodel = value;
                    OnPropertyChanged("KXViewModel");
                }
            }
        }


        /// <summary>
        /// Toggles between the time-sharing view and the K-line view. It can always execute.
        /// </summary>
        private ICommand _fskxswitchcommand = null;
        public ICommand FSKXSwitchCommand
        {
            get
            {
                if (_fskxswitchcommand == null)
                {
                    _fskxswitchcommand = new RelayCommand(param => SwitchFSKX(), param => { return true; });
                }
                return _fskxswitchcommand;
            }
        }
        /// <summary>
        /// Starts as true, so the time-sharing chart is the first one shown.
        /// </summary>
        private bool _isShowingFS = true;
        private void SwitchFSKX()
        {
            _isShowingFS = !_isShowingFS;
            ShowFSOrKX();
        }
        /// <summary>
        /// Publishes one of the two internal chart models and clears the other, so the view shows a
        /// single chart. It also runs when either internal model is rebuilt, so the shown chart
        /// follows a symbol change.
        /// </summary>
        private void ShowFSOrKX()
        {
            if (_isShowingFS)
            {
                FSViewModel = FSViewModelInternal;
                KXViewModel = null;
            }
            else
            {
                FSViewModel = null;
                KXViewModel = KXViewModelInternal;
            }
        }
        /// <summary>
        /// Resource key for the only entry in the chart-period list.
        /// </summary>
        private static string _FSText => "Res_TimeSharing";
        private IList<string> _ChartPeriodTexts = new List<string>() { _FSText };
        public IEnumerable<string> ChartPeriodTexts
        {
            get { return _ChartPeriodTexts; }
        }
        #endregion
 
        /// <summary>
        /// Reacts to the panel's own property changes. On a Symbol change, the account-panel flag
        /// is raised even for an empty symbol. The other six flags are raised only for a non-empty
        /// symbol. For example, clearing Symbol to "" only passes "" on to
        /// AccountComprehensiveInfo. The timer is then started or re-enabled to work through the
        /// flags.
        /// </summary>
        private void StockTradeComponentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Symbol")
            {
                lock (_DispatchFlagLock)
                {
                    _DispatchToAccountComprehensiveInfoFlag = true;
                    if (!string.IsNullOrEmpty(Symbol))
                    {
                        _DispatchToCommonMarketDataFlag = true;
                        _DispatchToTradeWidgetFlag = true;
                        _DispathToFSChartFlag = true;
                        _DispatchToDetailListFlag = true;
                        _DispatchToHQListFlag = true;
                        _DispatchToPositionViewFlag = true;
                    }
                }
                OperateDispatchTimer(true);
                // Portfolio membership is updated at once rather than through the timer. It is
                // skipped until a portfolio list has been set.
                if (PortfolioHQList != null)
                {
                    IsCurrentSymbolInMyPortfolio = PortfolioHQList.IsInMyPortfolio(this.Symbol);
                }
            }
            else if (e.PropertyName == nameof(FSViewModelInternal) || e.PropertyName == nameof(KXViewModelInternal))
            {
                ShowFSOrKX();
            }
        }

        /// <summary>
        /// _DispatchFlagLock guards the seven dispatch flags. _TimerLock guards the creation and
        /// enabling of _DispatchTimer.
        /// </summary>
        private object _DispatchFlagLock = new object();
        private object _TimerLock = new object();
        /// <summary>
        /// Creates the timer on the first enable request and starts it. Later calls only switch
        /// IsEnabled. A disable request made before any timer exists does nothing.
        /// </summary>
        private void OperateDispatchTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_DispatchTimer == null)
                {
                    if (bEnable)
                    {
                        _DispatchTimer = new System.Windows.Threading.DispatcherTimer();
                        _DispatchTimer.Interval = TimeSpan.FromMilliseconds(10);
                        // Each tick handles at most one raised flag, in this order: account,
                        // market data, widgets, chart, details, portfolio list, positions. It
                        // clears the flag, queues the work and returns. A full symbol change
                        // therefore takes at least seven ticks. Market data comes before the
                        // chart, so the queued chart rebuild finds the new MDViewModel already in
                        // place. If Symbol changes again partway through, the raised flags make
                        // the sequence start again from the first one.
                        _DispatchTimer.Tick += new EventHandler((sender, arg) =>
                        {
                            #region
                            lock (_DispatchFlagLock)
                            {
                                if (_DispatchToAccountComprehensiveInfoFlag)
                                {
                                    _DispatchToAccountComprehensiveInfoFlag = false;
                                    // BeginInvoke queues the update instead of running it inline.
                                    // The work then runs after this tick has returned and after
                                    // the flag lock has been released.
                                    Application.Current.Dispatcher.BeginInvoke(() => {
                                        DispatchToAccountComprehensiveInfoSymbolChanged();
                                    });
                                    return;
                                }
                                if (_DispatchToCommonMarketDataFlag)
                                {
                                    _DispatchToCommonMarketDataFlag = false;
                                    Application.Current.Dispatcher.BeginInvoke(() => {
                                        DispatchToCommonMarketDataSymbolChanged();
                                    });
                                    return;
                                }
                                if (_DispatchToTradeWidgetFlag)
                                {
                                    _DispatchToTradeWidgetFlag = false;
                                    Application.Current.Dispatcher.BeginInvoke(() => {
                                        DispatchToTradeWidgetSymbolChanged();
                                    });
                                    return;
                                }
                                if (_DispathToFSChartFlag)
                                {
                                    _DispathToFSChartFlag = false;
                                    Application.Current.Dispatcher.BeginInvoke(() => {
                                        DispathToFSChartSymbolChanged();
                                    });
                                    return;
                                }
                                if (_DispatchToDetailListFlag)
                                {
                                    _DispatchToDetailListFlag = false;
                                    Application.Current.Dispatcher.BeginInvoke(() => {
                                        DispatchToDetailListSymbolChanged();
                                    });
                                    return;
                                }
                                if (_DispatchToHQListFlag)
                                {
                                    _DispatchToHQListFlag = false;
                                    Application.Current.Dispatcher.BeginInvoke(() => {
                                        DispatchToHQListSymbolChanged();
                                    });
                                    return;
                                }
                                if (_DispatchToPositionViewFlag)
                                {
                                    _DispatchToPositionViewFlag = false;
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        DispatchToPositionViewSymbolChanged();
                                    });
                                    return;
                                }
                                
                            }
                            // Reached only when no flag is raised. The timer switches itself off
                            // until the next Symbol change enables it again.
                            OperateDispatchTimer(false);
                            #endregion
                        });
                        _DispatchTimer.Start();
                        return;
                    }
                }
                else
                {
                    // An existing timer is reused. Only its IsEnabled state changes.
                    _DispatchTimer.IsEnabled = bEnable;
                }
            }
        }
        /// <summary>
        /// The single path through which selections and widget orders change the panel symbol.
        /// </summary>
        private void NotifyCenterComponentSymolChanged(string symbol)
        {
            Symbol = symbol;
        }
        /// <summary>
        /// Rebuilds the chart models for the new symbol. The old time-sharing adapter is first
        /// detached from the market data. The order and price overlays are built from the new
        /// model's Parameter, which is why that model must be created first. The price overlay is
        /// then filled from the current book. Setting each internal model fires ShowFSOrKX, so the
        /// visible chart switches as well.
        /// </summary>
        private void DispathToFSChartSymbolChanged()
        {
            // 释放
            if (FSViewModelInternal != null)
            {
                FSViewModelInternal.Adapter.MDViewModel = null;
            }

            // 一定把FSViewModelInternal放在OrderChart, BidAskPrice1Chart前面
            FSViewModelInternal = new FSViewModel(new StockInfo(Symbol));
            FSViewModelInternal.Adapter.MDViewModel = MDViewModel;
            OrderChart = new OnlineTradeFSTradeOrderChart(FSViewModelInternal.Parameter);
            BidAskPrice1Chart = new FSExtraPriceChart(FSViewModelInternal.Parameter);
            // Fills the new overlay at once, rather than waiting for the next book refresh.
            BidAskBook_Updated(BBViewModel, new EventArgs());

            KXViewModelInternal = new KXViewModel(new StockInfo(Symbol));
        }

        /// <summary>
        /// Moves the market-data subscriptions to the new symbol. The old level-one and book
        /// subscriptions are released, and the shared handler is detached from the old book. The
        /// new book gets the same handler, so it keeps driving the price overlay.
        /// </summary>
        private void DispatchToCommonMarketDataSymbolChanged()
        {
            // 释放
            CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);
            if (BBViewModel != null)
            {
                BBViewModel.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
            }
           
            MDViewModel = CATSCommonMDAdapter.SubCommonMD(Symbol);
            BBViewModel = CATSCommonMDAdapter.SubBidAsk(Symbol);
            BBViewModel.RegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
        }

        /// <summary>
        /// Keeps the portfolio list's selection in step with Symbol. It stops when there is no list
        /// or when the selected item already has this symbol. Otherwise it selects the matching
        /// item from MyStockHQList, or clears the selection when the symbol is not there. A
        /// non-null selection sends back the same symbol through PortfolioHQList_SelectedChanged,
        /// which the Symbol setter ignores.
        /// </summary>
        private void DispatchToHQListSymbolChanged()
        {
            if (PortfolioHQList == null)
            {
                return;
            }
            if (PortfolioHQList.SelectedMDItem != null && PortfolioHQList.SelectedMDItem.SymbolFull == Symbol)
            {
                return;
            }
            //非专业版隐藏我的自选，MyStockHQList=null，所以要判断MyStockHQList是否为null
            if (PortfolioHQList.MyStockHQList != null)
            {
                var item = PortfolioHQList.MyStockHQList.FirstOrDefault(x => x.SymbolFull == Symbol);//自选股列表中是否存在当前股票
                PortfolioHQList.SelectedMDItem = item != null ? item : null;
            }
        }

        /// <summary>
        /// The account panel gets every symbol, including an empty one.
        /// </summary>
        private void DispatchToAccountComprehensiveInfoSymbolChanged()
        {
            AccountComprehensiveInfo.CurrentSymbol = Symbol;
        }

        /// <summary>
        /// Selects the position row that matches Symbol, or clears the selection when no row
        /// matches. It does nothing when the view is missing or the matching row is already
        /// selected. The view is enumerated under its SyncObject, the same lock the view was
        /// created with, while the row is being looked up.
        /// </summary>
        private void DispatchToPositionViewSymbolChanged()
        {
            if (PositionView == null)
            {
                return;
            }

            if (SelectedPositionItem != null && SelectedPositionItem.SymbolFull == Symbol)
            {
                return;
            }
            lock (PositionView.SyncObject)
            {
                var item = PositionView.Cast<BasePositionViewModel>().FirstOrDefault(x => x.SymbolFull == Symbol);
                SelectedPositionItem = item != null ? item : null;
            }
        }

        /// <summary>
        /// Writes the panel symbol into every widget's order. If an order then raises
        /// SymbolChanged, TradeWidget_SymbolChanged sets Symbol to the value it already has, so
        /// nothing further happens.
        /// </summary>
        private void DispatchToTradeWidgetSymbolChanged()
        {
            if (Widgets == null)
            {
                return;
            }
            foreach (var widget in Widgets)
            {
                widget.Order.Symbol = Symbol;
            }
        }

        /// <summary>
        /// Empties the trade-detail list before the receiver is moved to the new symbol. Ticks
        /// already queued for the old symbol fail the symbol check in the callback and are dropped.
        /// </summary>
        private void DispatchToDetailListSymbolChanged()
        {
            if (MatchDetailList == null)
            {
                return;
            }
            
            MatchDetailList.Clear();
            DetailReceiver.Symbol = Symbol;
        }
        /// <summary>
        /// Builds the detail list and one receiver, and subscribes the receiver once. Later symbol
        /// changes only change DetailReceiver.Symbol. Calling this again after setup does nothing.
        /// </summary>
        protected virtual void InitMatchDetail()
        {
            if (MatchDetailList == null)
            {
                MatchDetailList = new ObservableCollection<MatchDetailViewModel>();
                DetailReceiver = new CATSAdapter.CATSMatchDetailAdapter.MatchDetailReceiver();
                DetailReceiver.Callback = new Action<MatchDetailViewModel>((detail) =>
                {
                    // Ticks arrive off the UI thread, so they are marshalled at Background
                    // priority. The newest tick is inserted at index 0. A tick queued before the
                    // receiver moved to another symbol is dropped.
                    var tickSymbol = DetailReceiver.Symbol;
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        if (tickSymbol == DetailReceiver.Symbol)
                        {
                            MatchDetailList.Insert(0, detail);
                        }
                    }));
                });
                // Registers the receiver with the detail adapter. From here on, Callback is fed
                // with ticks.
                CATSMatchDetailAdapter.SubMatchDetail(DetailReceiver);
            }
        }
        /// <summary>
        /// Builds a view over the shared position collection, using that collection's own sync
        /// lock. It is built only once. DeferRefresh applies the filter and the Account grouping in
        /// a single refresh. Live filtering re-checks rows as their values change. Position -1
        /// leaves no row current, so nothing is selected at first.
        /// </summary>
        protected virtual void InitPositionView()
        {
            if (PositionView == null)
            {
                var positionView = SyncNeedListCollecitonView.SafeCreateView(CATSAssetAdapter.Singleton.GetPositionCollectionByMoney("0"), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
                lock(positionView.SyncObject)
                {
                    using (positionView.DeferRefresh())
                    {
                        positionView.IsLiveFiltering = true;
                        positionView.Filter = item =>
                        {
                            var model = item as BasePositionViewModel;
                            return PositionFilter(model);
                        };
                        positionView.GroupDescriptions.Add(new PropertyGroupDescription("Account"));
                    }
                    positionView.MoveCurrentToPosition(-1);
                }
                PositionView = positionView;
            }
        }
        /// <summary>
        /// Shows only stock and credit account positions. Subclasses can widen or narrow this.
        /// </summary>
        protected virtual bool PositionFilter(BasePositionViewModel pos)
        {
            return CATSBizBase.IsStockAcct(pos.AccountType) || CATSBizBase.IsCreditAcct(pos.AccountType);
        }
        private SyncNeedListCollecitonView _PositionView = null;
        public SyncNeedListCollecitonView PositionView 
        {
            get 
            { 
                return _PositionView; 
            }
            set
            {
                if (_PositionView != value)
                {
                    _PositionView = value;
                    OnPropertyChanged("PositionView");
                }
            }
        }
        /// <summary>
        /// Raised with the account type and account of a position the user clicked. It is not
        /// raised by SelectedPositionItem.
        /// </summary>
        public event Action<string, string> SelectedPositionItemChanged;
        BasePositionViewModel _SelectedPositionItem = null;
        /// <summary>
        /// Selected position row. It is set both by binding and by
        /// DispatchToPositionViewSymbolChanged. A non-null value pushes its SymbolFull into Symbol.
        /// Null leaves Symbol unchanged.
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
                    if (_SelectedPositionItem != null)
                    {
                        NotifyCenterComponentSymolChanged(_SelectedPositionItem.SymbolFull);
                    }
                }
            }
        }

        BasePositionViewModel _ClickSelectedPositionItem = null;
        /// <summary>
        /// Same as SelectedPositionItem, but it also raises SelectedPositionItemChanged with the
        /// clicked row's account.
        /// </summary>
        public BasePositionViewModel ClickSelectedPositionItem
        {
            get { 
                return _ClickSelectedPositionItem; 
            }
            set 
            {
                if (_ClickSelectedPositionItem != value)
                {
                    _ClickSelectedPositionItem = value;
                    OnPropertyChanged("ClickSelectedPositionItem");
                    if (_ClickSelectedPositionItem != null)
                    {
                        NotifyCenterComponentSymolChanged(_ClickSelectedPositionItem.SymbolFull);
                        SelectedPositionItemChanged?.Invoke(_ClickSelectedPositionItem.AccountType, _ClickSelectedPositionItem.Account);
                    }
                }
            }
        }

        PortfolioHQListViewModel _PortfolioHQList = null;
        /// <summary>
        /// The setter detaches the three handlers from the old list before attaching them to the
        /// new one, so only the current list's events reach this panel. It then works out portfolio
        /// membership again for the current symbol.
        /// </summary>
        public PortfolioHQListViewModel PortfolioHQList
        {
            get { 
                return _PortfolioHQList; 
            }
            protected set
            {
                if (_PortfolioHQList != value)
                {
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

                    if (_PortfolioHQList != null)
                    {
                        IsCurrentSymbolInMyPortfolio = _PortfolioHQList.IsInMyPortfolio(Symbol);
                    }
                }
            }
        }
        //当前股票是否在我的股票中
        private void PortfolioHQList_PortfolioChanged(object sender, EventArgs e)
        {
            IsCurrentSymbolInMyPortfolio = PortfolioHQList.IsInMyPortfolio(Symbol);
        }
        private bool _IsCurrentSymbolInMyPortfolio = false;
        /// <summary>
        /// True when the current symbol is in the user's portfolio. It is updated on symbol change,
        /// on list swap and on portfolio change.
        /// </summary>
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
        /// Keeps the selection in step after the list's contents change. It does nothing if the
        /// right item is already selected or the list is null or empty. With no symbol and no
        /// selection, the first item is selected, which through SelectedChanged makes it the panel
        /// symbol. Otherwise the matching item is selected, or the selection is cleared.
        /// </summary>
        private void PortfolioHQList_HQListChanged(object sender, EventArgs e)
        {
            if (PortfolioHQList.SelectedMDItem != null && PortfolioHQList.SelectedMDItem.SymbolFull == Symbol)
            {
                return;
            }
            if (PortfolioHQList.MyStockHQList == null || PortfolioHQList.MyStockHQList.Count() == 0)
            {
                return;
            }
            if (string.IsNullOrEmpty(Symbol) && PortfolioHQList.SelectedMDItem == null)
            {
                PortfolioHQList.SelectedMDItem = PortfolioHQList.MyStockHQList.ElementAt(0);
            }
            else
            {
                var item = PortfolioHQList.MyStockHQList.FirstOrDefault(x => x.SymbolFull == Symbol);//自选股列表中是否存在当前股票
                PortfolioHQList.SelectedMDItem = item != null ? item : null;
            }
        }
        /// <summary>
        /// A non-null portfolio selection becomes the panel symbol. Clearing the selection leaves
        /// Symbol unchanged.
        /// </summary>
        private void PortfolioHQList_SelectedChanged(object sender, EventArgs e)
        {
            if (PortfolioHQList.SelectedMDItem != null)
            {
                NotifyCenterComponentSymolChanged(PortfolioHQList.SelectedMDItem.SymbolFull);
            }
        }
        /// <summary>
        /// Ad 4.13 10.2.12 我的自选股面板代码
        /// </summary>
        private IEnumerable<CommonMDViewModel> _MyStockHQList;
        public IEnumerable<CommonMDViewModel> MyStockHQList
        {
            get { return _MyStockHQList; }
            protected set
            {
                if (_MyStockHQList != value)
                {
                    _MyStockHQList = value;
                    OnPropertyChanged("MyStockHQList");
                }
            }
        }

        /// <summary>
        /// Ad 10.3.2 成交明细代码
        /// </summary>
        CATSAdapter.CATSMatchDetailAdapter.MatchDetailReceiver DetailReceiver;

        private ObservableCollection<MatchDetailViewModel> _MatchDetailList;
        /// <summary>
        /// Trade details with the newest first. It stays null until InitMatchDetail runs, and until
        /// then the details dispatch does nothing.
        /// </summary>
        public ObservableCollection<MatchDetailViewModel> MatchDetailList
        {
            get { return _MatchDetailList; }
            protected set
            {
                if (_MatchDetailList != value)
                {
                    _MatchDetailList = value;
                    OnPropertyChanged("MatchDetailList");
                }
            }
        }

        private ICommand _StopThumbCommand = null;
        /// <summary>
        /// Runs after a widget tab is dragged on a HorizontalStackCanvas. It works only when
        /// Widgets is an IList. The new order comes from GetReArrangeIndexs, where the entry at
        /// position i holds the old index for slot i. For example, indexes [2,0,1] over A,B,C give
        /// C,A,B. The items are copied out before any slot is overwritten. The current item is
        /// captured before the writes and restored after them, so the selected widget stays the
        /// same.
        /// </summary>
        public ICommand StopThumbCommand
        {
            get
            {
                if (_StopThumbCommand == null)
                {
                    _StopThumbCommand = new RelayCommand(o => {
                        if (!(Widgets is IList<TradeWidgetBaseViewModel> widgets))
                        {
                            return;
                        }
                        HorizontalStackCanvas canvas = o as HorizontalStackCanvas;
                        if (canvas != null)
                        {
                            var indexes = canvas.GetReArrangeIndexs();
                            if (indexes != null)
                            {
                                var item = CollectionViewSource.GetDefaultView(widgets).CurrentItem;
                                var rearrages = new List<object>();
                                rearrages.AddRange(indexes.Select(x => widgets[x]));
                                for (int i = 0; i < rearrages.Count; ++i)
                                {
                                    widgets[i] = (TradeWidgetBaseViewModel)rearrages[i];
                                }
                                if (item != null)
                                {
                                    CollectionViewSource.GetDefaultView(Widgets).MoveCurrentTo(item);
                                }
                            }
                        }
                    });
                }
                return _StopThumbCommand;
            }
        }

        /// <summary>
        /// Commands
        /// </summary>
        private ICommand _SetPriceCommand = null;
        /// <summary>
        /// Applies a double parameter as the price of the current widget. Only
        /// StockTradeWidgetViewModel widgets accept it, and any other parameter type is ignored.
        /// </summary>
        public ICommand SetPriceCommand
        {
            get
            {
                if (_SetPriceCommand == null)
                {
                    _SetPriceCommand = new RelayCommand(
                        (param) => {
                            if (param is double)
                            {
                                if (CollectionViewSource.GetDefaultView(Widgets).CurrentItem is StockTradeWidgetViewModel trade)
                                {
                                    trade.SetPrice((double)param);
                                }
                            }
                        }
                        );
                }
                return _SetPriceCommand;
            }
        }

        private ICommand _SetCountCommand = null;
        /// <summary>
        /// Passes a double parameter to SetCjl on the current widget. It skips when there are no
        /// widgets, when the parameter is not a double, or when the current item is not a
        /// StockTradeWidgetViewModel.
        /// </summary>
        public ICommand SetCountCommand
        {
            get
            {
                if (_SetCountCommand == null)
                {
                    _SetCountCommand = new RelayCommand(
                            param =>
                            {
                                var widgets = Widgets;
                                if (param is double && widgets != null)
                                {
                                    if (CollectionViewSource.GetDefaultView(widgets).CurrentItem is StockTradeWidgetViewModel trade)
                                    {
                                        trade.SetCjl((double)param);
                                    }
                                   
                                }
                            }
                    );
                }
                return _SetCountCommand;
            }
        }


        #region 自选股面板负责页面，每次数据改变后回掉Symbol
        IEnumerable<TradeWidgetBaseViewModel> _Widgets = null;
        /// <summary>
        /// Changing the widget set moves the SymbolChanged subscriptions from the old widgets to
        /// the new ones. Each new widget also gets AccountComprehensiveInfo. The cast throws
        /// InvalidCastException for any widget that is not a StockTradeWidgetViewModel. Finally,
        /// the current Symbol is pushed into the new widgets right away.
        /// </summary>
        public IEnumerable<TradeWidgetBaseViewModel> Widgets
        {
            get
            {
                return _Widgets;
            }
            protected set
            {
                if (_Widgets != value)
                {
                    if (_Widgets != null)
                    {
                        // Widgets still returns the old set here, because _Widgets is replaced
                        // only after this loop.
                        foreach (var widget in Widgets)
                        {
                            widget.Order.SymbolChanged -= TradeWidget_SymbolChanged;

                        }
                    }
                    _Widgets = value;
                    OnPropertyChanged("Widgets");
                    if (_Widgets != null)
                    {
                        foreach (var s in Widgets)
                        {
                            s.Order.SymbolChanged += TradeWidget_SymbolChanged;
                            ((StockTradeWidgetViewModel)s).AccountComprehensiveInfo = AccountComprehensiveInfo;
                        }
                    }
                    DispatchToTradeWidgetSymbolChanged();
                }
            }
        }

        /// <summary>
        /// A symbol entered in a widget's order becomes the panel symbol. The sender is expected to
        /// be an OrderViewModel.
        /// </summary>
        private void TradeWidget_SymbolChanged(object sender, EventArgs e)
        {
            OrderViewModel order = sender as OrderViewModel;
            NotifyCenterComponentSymolChanged(order.Symbol);
        }
        /// <summary>
        /// Builds six standard order widgets, and adds the algo widget when its privilege is both
        /// enabled and visible. Every widget allows a code to be typed in. The set is assigned
        /// through the Widgets setter so that the event wiring runs.
        /// </summary>
        protected virtual void InitWidgets()
        {
            if (Widgets == null)
            {
                var tickts = new ObservableCollection<TradeWidgetBaseViewModel>();
                tickts.Add(new StockLimitPriceTradeWidgetViewModel() { IsAllowCodeInput = true });
                tickts.Add(new StockMarketPriceTradeWidgetViewModel() { IsAllowCodeInput = true });
                tickts.Add(new StockFollowPriceTradeWidgetViewModel() { IsAllowCodeInput = true });
                tickts.Add(new StockCLTradeWidgetViewModel() { IsAllowCodeInput = true });
                tickts.Add(new StockCJTradeWidgetViewModel() { IsAllowCodeInput = true });
                tickts.Add(new StockMoneyBuyTradeWidgetViewModel() { IsAllowCodeInput = true });
                var privilege = new StrategyPrivileges(StrategyType.Alog);
                if (privilege.IsEnable && privilege.IsVisible)
                {
                    tickts.Add(new StockAlgoTradeWidgetViewModel() { IsAllowCodeInput = true });
                }

                Widgets = tickts;
            }
        }
        #endregion
        #endregion Feild & Property

        /// <summary>
        /// Puts off OnFiristLoad with a one-shot 10 ms timer. The timer stops itself on the first
        /// tick, and base.OnFirstLoad finishes before the setup runs.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(10);
            timer.Tick += (o, e) => {
                timer.Stop();
                OnFiristLoad();
            };
            timer.Start();
            base.OnFirstLoad(param);
        }

        /// <summary>
        /// Runs the setup steps in this order: portfolio list, trade details, widgets. Subclasses
        /// can override each step.
        /// </summary>
        protected virtual void OnFiristLoad()
        {
            InitPortfolioHQList();
            InitMatchDetail();
            InitWidgets();
        }

        public override int LayoutRegionCount => 6;

        /// <summary>
        /// Account panel supplied by the subclass. It must be available before InitWidgets, which
        /// hands it to every widget.
        /// </summary>
        public abstract AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; }
        /// <summary>
        /// The panel subscribes to its own PropertyChanged first, so Symbol changes always reach
        /// the dispatch handler. The book handler is created before any market-data dispatch can
        /// run.
        /// </summary>
        public HQTradeComprehensiveViewModel()
        {
            PropertyChanged += StockTradeComponentViewModel_PropertyChanged;
            BBViewModel = new BidAskBookViewModel("");
            _BidAskBookUpdateHandler = BidAskBook_Updated;
            LayoutInvisible();
        }

        public abstract OnlineTradeOrderListViewModel OnlineTradeOrderList { get; }

		/// <summary>
		/// Does nothing by default. Subclasses can set PortfolioHQList here.
		/// </summary>
		protected virtual void InitPortfolioHQList()
        {
        }
        #region Feids For Dispatch
        /// <summary>
        /// One flag per dispatch target. Each is raised in the Symbol handler and cleared by the
        /// timer tick that queues its update.
        /// </summary>
        private bool _DispatchToAccountComprehensiveInfoFlag = false;
        private bool _DispatchToCommonMarketDataFlag = false;
        private bool _DispatchToTradeWidgetFlag = false;
        private bool _DispathToFSChartFlag = false;
        private bool _DispatchToDetailListFlag = false;
        private bool _DispatchToHQListFlag = false;
        private bool _DispatchToPositionViewFlag = false;

        private DispatcherTimer _DispatchTimer = null;
        #endregion
    }

    /// <summary>
    /// 恒生信用交易页签
    /// </summary>
    public class HSCreditAccountComprehensiveInfoViewModel : StockAccountComprehensiveInfoViewModel
    {
        /// <summary>
        /// Lists valid accounts whose type is the credit type or "SIMC".
        /// </summary>
        protected override bool AccountFilter(DataModel.ModelAccount account)
        {
            return account.IsAccountValide && (account.AcctType == CATSBizBase.ACCT_TYPE_CREDIT || account.AcctType == "SIMC");
        }
    }

    /// <summary>
    /// 账户页签
    /// </summary>
    class SELREVEXAccountComprehensiveInfoViewModel : StockAccountComprehensiveInfoViewModel
    {

        /// <summary>
        /// Lists valid accounts whose type WHelper reports as a SELREVEX stock, SELREVEX credit or
        /// A5 stock account.
        /// </summary>
        protected override bool AccountFilter(DataModel.ModelAccount account)
        {
            return account.IsAccountValide && (Helper.WHelper.IsSELREVEXStockAcct(account.AcctType) || Helper.WHelper.IsSELREVEXCreditAcct(account.AcctType) || Helper.WHelper.IsA5StockAcct(account.AcctType));
        }
    }
}
