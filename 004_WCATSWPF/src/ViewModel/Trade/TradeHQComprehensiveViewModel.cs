/*
 * Links a trade view model, created by the subclass, with time-sharing (FS) and KX chart view
 * models and a live match-detail list, all following one symbol. The symbol moves both ways.
 * Setting Symbol here pushes it into TradeComprehensive through this object's own PropertyChanged
 * handler, and TradeComprehensive's SymbolChanged event writes it back. When TradeComprehensive
 * reports SymbolUpdateFinished, two pending flags are set and a 10 ms DispatcherTimer handles one
 * flag per tick, rebuilding the charts first and then retargeting the match-detail receiver.
 * Bid/ask book updates copy the best prices into an extra price chart, and a command toggles
 * whether the FS or the KX chart is exposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using WCATSWPF.Common;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Trade
{
    public abstract class TradeHQComprehensiveViewModel : FloatableViewModel
    {
        #region FS/KX Query
        /// <summary>
        /// Starts true, so the FS chart is the one exposed until FSKXSwitchCommand first runs.
        /// </summary>
        private bool _isShowingFS = true;

        private static string _FSText { get { return "Res_TimeSharing"; } }

        /// <summary>
        /// Holds only the time-sharing resource key; ChartPeriodTexts exposes this list as it is.
        /// </summary>
        private IList<string> _ChartPeriodTexts = new List<string>()
        {
            _FSText,
        };
        #endregion

        #region fields

        #region common
        private string _Symbol;
        /// <summary>
        /// The two Internal chart fields hold the current symbol's charts. ShowFSOrKX copies one of
        /// them into the public FSViewModel or KXViewModel and clears the other.
        /// </summary>
        private FSViewModel _fsViewModelinternal;
        private KXViewModel _kxViewModelinternal;
        private FSExtraPriceChart _BidAskPrice1Chart;
        private FSViewModel _fsviewmodel;
        private OnlineTradeFSTradeOrderChart _OrderChart;
        private KXViewModel _kxviewmodel;
        private ICommand _fskxswitchcommand;
        #endregion

        #region match detail
        private CATSMatchDetailAdapter.MatchDetailReceiver DetailReceiver;
        private ObservableCollection<MatchDetailViewModel> _MatchDetailList;
        #endregion

        #region dispatcher
        /// <summary>
        /// Pending-work flags: set when a symbol update finishes and cleared by the timer tick that
        /// handles them. They are only read and written under _DispatchFlagLock.
        /// </summary>
        private bool _DispathToFSChartFlag = false;
        private object _DispatchFlagLock = new object();
        private bool _DispatchToDetailListFlag = false;
        /// <summary>
        /// Created on first need and afterwards only enabled or disabled, never replaced; guarded
        /// by _TimerLock.
        /// </summary>
        private DispatcherTimer _DispatchTimer;
        private object _TimerLock = new object();
        #endregion
        #endregion

        #region properties

        #region common
        /// <summary>
        /// Changing Symbol also sets TradeComprehensive.Symbol through the PropertyChanged handler.
        /// Assigning the value it already holds raises nothing and pushes nothing.
        /// </summary>
        public string Symbol
        {
            get { return this._Symbol; }
            set
            {
                if (this._Symbol != value)
                {
                    this._Symbol = value;
                    this.OnPropertyChanged("Symbol");
                }
            }
        }

        /// <summary>
        /// Setting either Internal chart raises PropertyChanged, which calls ShowFSOrKX. A rebuilt
        /// chart is therefore exposed at once if its kind is the one being shown.
        /// </summary>
        public FSViewModel FSViewModelInternal
        {
            get { return _fsViewModelinternal; }
            private set
            {
                if (_fsViewModelinternal != value)
                {
                    _fsViewModelinternal = value;
                    this.OnPropertyChanged("FSViewModelInternal");
                }
            }
        }

        public KXViewModel KXViewModelInternal
        {
            get { return this._kxViewModelinternal; }
            private set
            {
                if (this._kxViewModelinternal != value)
                {
                    this._kxViewModelinternal = value;
                    this.OnPropertyChanged("KXViewModelInternal");
                }
            }
        }

        public FSExtraPriceChart BidAskPrice1Chart
        {
            get { return this._BidAskPrice1Chart; }
            set
            {
                if (this._BidAskPrice1Chart != value)
                {
                    this._BidAskPrice1Chart = value;
                    this.OnPropertyChanged("BidAskPrice1Chart");
                }
            }
        }

        public FSViewModel FSViewModel
        {
            get { return _fsviewmodel; }
            set
            {
                if (_fsviewmodel != value)
                {
                    _fsviewmodel = value;
                    this.OnPropertyChanged("FSViewModel");
                }
            }
        }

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
        /// Created lazily on first read and always executable; each run flips between the FS and KX
        /// charts.
        /// </summary>
        public ICommand FSKXSwitchCommand
        {
            get {
                if (this._fskxswitchcommand == null)
                {
                    this._fskxswitchcommand = new RelayCommand(
                        param =>
                        {
                            this.SwitchFSKX();
                        },
                        param => true
                        );
                }
                return this._fskxswitchcommand;
            }
        }

        #endregion

        #region FS/KX Query


        private void SwitchFSKX()
        {
            this._isShowingFS = !this._isShowingFS;
            this.ShowFSOrKX();
        }

        /// <summary>
        /// Exposes the internal chart of the current kind and sets the other public property to
        /// null. Example: after one switch, FSViewModel is null and KXViewModel is
        /// KXViewModelInternal.
        /// </summary>
        private void ShowFSOrKX()
        {
            if (this._isShowingFS)
            {
                this.FSViewModel = this.FSViewModelInternal;
                this.KXViewModel = null;
            }
            else
            {
                this.FSViewModel = null;
                this.KXViewModel = this.KXViewModelInternal;
            }
        }

        public IEnumerable<string> ChartPeriodTexts
        {
            get { return this._ChartPeriodTexts; }
        }

        #endregion

        #region match detail
        public ObservableCollection<Analysis.MatchDetailViewModel> MatchDetailList
        {
            get
            {
                return this._MatchDetailList;
            }
            protected set
            {
                if (this._MatchDetailList != value)
                {
                    this._MatchDetailList = value;
                    this.OnPropertyChanged("MatchDetailList");
                }
            }
        }
        #endregion

        #endregion

        public TradeComprehensiveViewModel TradeComprehensive { get; set; }

        /// <summary>
        /// Called from this class's constructor, so an override runs before the derived class's
        /// constructor body and cannot rely on fields set there.
        /// </summary>
        public abstract TradeComprehensiveViewModel CreateTradeComprehensive();

        public TradeHQComprehensiveViewModel()
        {
            this.PropertyChanged += HQTradeComprehensiveViewModelEx_PropertyChanged;
            TradeComprehensive = this.CreateTradeComprehensive();
            // CreateTradeComprehensive must not return null. These three subscriptions are how
            // this view model learns of symbol changes, finished symbol updates and book changes.
            TradeComprehensive.SymbolUpdateFinished += TradeComprehensive_SymbolUpdateFinished;
            TradeComprehensive.SymbolChanged += TradeComprehensive_SymbolChanged;
            TradeComprehensive.BidAskBookUpdate += TradeComprehensive_BidAskBookUpdate;
        }

        private void UpdateBidAskPrice1Chart()
        {
            // Writes only when the extra chart exists and was built for the trade view model's
            // current symbol, compared by CodeWidthMarket. A book update for a new symbol
            // therefore does not land in the old symbol's chart before that chart is rebuilt. Item
            // 0 of each side is taken as the best price; an empty side leaves the previous price
            // in place.
            if (this.BidAskPrice1Chart != null
                && this.TradeComprehensive.Symbol == BidAskPrice1Chart.Parameter.Stock.CodeWidthMarket)
            {
                if (this.TradeComprehensive.BBViewModel.BidBookItems.Count > 0)
                {
                    this.BidAskPrice1Chart.BidPrice1 = TradeComprehensive.BBViewModel.BidBookItems[0].Price;
                }

                if (this.TradeComprehensive.BBViewModel.AskBookItems.Count > 0)
                {
                    this.BidAskPrice1Chart.AskPrice1 = TradeComprehensive.BBViewModel.AskBookItems[0].Price;
                }
            }
        }

        private void TradeComprehensive_BidAskBookUpdate(object sender, EventArgs e)
        {
            UpdateBidAskPrice1Chart();
        }

        private void TradeComprehensive_SymbolChanged(object sender, EventArgs e)
        {
            this.NotifyCenterComponentSymolChanged(TradeComprehensive.Symbol);
        }

        private void TradeComprehensive_SymbolUpdateFinished(object sender, EventArgs e)
        {
            // Flags are set only when a symbol is present, but the timer is enabled either way.
            // With no flags set, its first tick disables it again.
            lock (_DispatchFlagLock)
            {
                if (!string.IsNullOrEmpty(this.Symbol))
                {
                    this._DispathToFSChartFlag = true;
                    this._DispatchToDetailListFlag = true;
                }
            }
            this.OperateDispatchTimer(true);
        }

        private void HQTradeComprehensiveViewModelEx_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Symbol")
            {
                this.TradeComprehensive.Symbol = this.Symbol;
            }
            else if (e.PropertyName == "FSViewModelInternal" || e.PropertyName == "KXViewModelInternal")
            {
                this.ShowFSOrKX();
            }
        }

        #region performance
        /// <summary>
        /// Creates and starts the timer on the first enable request. Later calls only toggle
        /// IsEnabled, and a disable request before the timer exists does nothing.
        /// </summary>
        private void OperateDispatchTimer(bool bEnable)
        {
            lock (this._TimerLock)
            {
                if (this._DispatchTimer == null)
                {
                    if (bEnable)
                    {
                        this._DispatchTimer = new DispatcherTimer();
                        this._DispatchTimer.Interval = TimeSpan.FromMilliseconds(10);
                        this._DispatchTimer.Tick += (sender, arg) =>
                        {
                            // One flag is handled per tick, the chart before the detail list.
                            // Example: after one SymbolUpdateFinished, tick 1 queues the chart
                            // rebuild, tick 2 queues the detail-list retarget, and tick 3 finds
                            // both flags clear and disables the timer. Here the flag lock is taken
                            // before the timer lock, and no path in this class takes them the
                            // other way round.
                            lock (this._DispatchFlagLock)
                            {
                                if (this._DispathToFSChartFlag)
                                {
                                    this._DispathToFSChartFlag = false;
                                    // The work is queued with BeginInvoke on the application
                                    // dispatcher rather than run inside the tick, so the rebuild
                                    // itself does not run under the flag lock.
                                    Application.Current.Dispatcher.BeginInvoke(
                                        () =>
                                        {
                                            this.DispathToFSChartSymbolChanged();
                                        }
                                    );
                                }
                                else if (this._DispatchToDetailListFlag)
                                {
                                    this._DispatchToDetailListFlag = false;
                                    Application.Current.Dispatcher.BeginInvoke(
                                        () =>
                                        {
                                            this.DispatchToDetailListSymbolChanged();
                                        }
                                    );
                                }
                                else
                                {
                                    this.OperateDispatchTimer(false);
                                }
                            }

                        };
                        this._DispatchTimer.Start();
                    }
                }
                else
                {
                    this._DispatchTimer.IsEnabled = bEnable;
                }
            }
        }
        #endregion

        #region switch symbol
        private void NotifyCenterComponentSymolChanged(string symbol)
        {
            this.Symbol = symbol;
        }

        private void DispathToFSChartSymbolChanged()
        {
            // Detaches the previous FS chart from the shared market-data view model before it is
            // replaced, so the old chart no longer holds that reference.
            if (this.FSViewModelInternal != null)
            {
                this.FSViewModelInternal.Adapter.MDViewModel = null;
            }

            this.FSViewModelInternal = new FSViewModel(new StockInfo(this.Symbol));
            this.FSViewModelInternal.Adapter.MDViewModel = this.TradeComprehensive.MDViewModel;

            // Order matters here. The order chart and the bid/ask chart are built from the new FS
            // chart's Parameter. UpdateBidAskPrice1Chart then seeds the best prices at once
            // instead of waiting for the next book update.
            this.OrderChart = new OnlineTradeFSTradeOrderChart(this.FSViewModelInternal.Parameter);
            this.BidAskPrice1Chart = new FSExtraPriceChart(this.FSViewModelInternal.Parameter);
            UpdateBidAskPrice1Chart();
            // Assigning the Internal charts calls ShowFSOrKX through PropertyChanged, so the
            // exposed chart follows without an explicit call.
            this.KXViewModelInternal = new KXViewModel(new StockInfo(this.Symbol));
        }

        private void DispatchToDetailListSymbolChanged()
        {
            // Before InitMatchDetail has run there is no list or receiver yet; InitMatchDetail
            // then sets the receiver's symbol itself.
            if (this.MatchDetailList == null)
            {
                return;
            }

            // Cleared before the receiver switches symbol, so rows of the old symbol do not mix
            // with the new ones. Ticks still queued for the old symbol are dropped by the
            // callback's symbol check.
            this.MatchDetailList.Clear();
            
            this.DetailReceiver.Symbol = this.Symbol;
        }
        #endregion

        #region init network stream
        protected override void OnFirstLoad(object param)
        {
            // Defers OnFiristLoad with a one-shot 10 ms timer that stops itself on its first tick.
            // OnFiristLoad therefore runs once, after this method, including its base.OnFirstLoad
            // call, has returned to the dispatcher.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(10);
            timer.Tick += (o, e) =>
            {
                timer.Stop();
                this.OnFiristLoad();
            };
            timer.Start();

            base.OnFirstLoad(param);
        }

        protected virtual void OnFiristLoad() 
        {
            // Overrides that skip this base call leave MatchDetailList and the receiver unset.
            this.InitMatchDetail();
        }

        protected override void OnLoad(object param)
        {
            // The sequence of TradeComprehensive.LoadCommand and base.LoadCommand is very important.
            this.TradeComprehensive.LoadCommand.Execute(param);
            base.OnLoad(param);
        }

        protected virtual void InitMatchDetail()
        {
            // The body runs only while MatchDetailList is null, so the receiver is created and
            // subscribed once.
            if (this.MatchDetailList == null)
            {
                this.MatchDetailList = new ObservableCollection<Analysis.MatchDetailViewModel>();
                this.DetailReceiver = new CATSMatchDetailAdapter.MatchDetailReceiver();
                // Ticks arrive through the adapter and are inserted newest first on the UI thread
                // at Background priority. A tick queued before the receiver moved to another
                // symbol is dropped.
                this.DetailReceiver.Callback = (detail) =>
                {
                    var tickSymbol = this.DetailReceiver.Symbol;
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                        () =>
                        {
                            if (tickSymbol == this.DetailReceiver.Symbol)
                            {
                                this.MatchDetailList.Insert(0, detail);
                            }
                        });
                };
                // The receiver is registered before it gets a symbol. If no symbol exists yet,
                // DispatchToDetailListSymbolChanged assigns one after a later finished symbol
                // update.
                CATSMatchDetailAdapter.SubMatchDetail(this.DetailReceiver);
                if (!string.IsNullOrEmpty(this.Symbol))
                {
                    this.DetailReceiver.Symbol = this.Symbol;
                }
            }
        }
        #endregion
    }
}
