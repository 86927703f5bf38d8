/*
 * Backs a trading panel that ties an order ticket to market data for its symbol: a bid/ask book,
 * an order queue and a rolling list of recent match details. The constructor subscribes to the
 * order's symbol and property changes, to account changes and to position updates from the main
 * view model. Each symbol change swaps the book and queue subscriptions, clears the match list and
 * refreshes the position. Position and account statistics are looked up in the main view model's
 * shared account info by account type, account and symbol. Clicking a book row or changing the
 * account sets a trade-side code, and Enter submits the order with that code.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    public class T0TSTradeWidget : StockLimitPriceTradeWidgetViewModel, IT0TSDispatcherObject
    {
        public event EventHandler SymbolChanged;
        public event EventHandler TradeSideChanged;

        private ICommand _EnterCommand;
        public ICommand EnterCommand
        {
            get
            {
                if (_EnterCommand == null)
                {
                    _EnterCommand = new RelayCommand(
                        param =>
                        {
                            // An empty side means nothing is selected, so Enter does nothing;
                            // otherwise the side code is the command parameter, checked with
                            // CanExecute first.
                            if (string.IsNullOrEmpty(ShowingTradeSide))
                            {
                                return;
                            }
                            else
                            {
                                if (Order.SubmitOrderCommand.CanExecute(ShowingTradeSide))
                                {
                                    Order.SubmitOrderCommand.Execute(ShowingTradeSide);
                                }
                            }
                        });
                }
                return _EnterCommand;
            }
        }

        private ICommand _BBItemClickCommand;

        public ICommand BBItemClickCommand
        {
            get
            {
                if (_BBItemClickCommand == null)
                {
                    _BBItemClickCommand = new RelayCommand(param =>
                    {
                        BidAskBookItem item = param as BidAskBookItem;
                        // Clicks are ignored while the book holds dummy market data, so neither
                        // the side nor the price changes.
                        if (item != null && !BBViewModel.IsDummyMD)
                        {
                            // A bid row sets side "2" and an ask row sets "1"; these are the same
                            // codes that the account-change handler defaults to and clears.
                            ShowingTradeSide = item.IsBid ? "2" : "1";
                            // The price is copied only when the level has a real value, so
                            // clicking an empty level changes only the side.
                            if (item.Price != null && !item.Price.IsNaN)
                            {
                                SetPrice(item.Price.Value);
                            }
                        }
                    });
                }
                return _BBItemClickCommand;
            }
        }

        private BidAskBookViewModel _bbViewModel;
        public BidAskBookViewModel BBViewModel
        {
            get { return _bbViewModel; }
            set
            {
                if (_bbViewModel != value)
                {
                    _bbViewModel = value;
                    OnPropertyChanged("BBViewModel");
                }
            }
        }

        /// <summary>
        /// Starts as true, but the constructor sets it to false before any binding can read it.
        /// </summary>
        private bool _IsShowFiveBidAskItems = true;
        public bool IsShowFiveBidAskItems
        {
            get => _IsShowFiveBidAskItems; set
            {
                if (_IsShowFiveBidAskItems != value)
                {
                    _IsShowFiveBidAskItems = value;
                    OnPropertyChanged(nameof(IsShowFiveBidAskItems));
                }
            }
        }


        /// <summary>
        /// NaN means no estimate; it is recomputed only in Order_PropertyChanged when the amount or
        /// price changes.
        /// </summary>
        private double _EstimateValue = double.NaN;
        /// <summary> 
        /// 预估价值
        /// </summary>
        public double EstimateValue
        {
            get => _EstimateValue; set
            {
                if (_EstimateValue != value)
                {
                    _EstimateValue = value;
                    OnPropertyChanged(nameof(EstimateValue));
                }
            }
        }

        private string _ShowingTradeSide = string.Empty;
        public string ShowingTradeSide
        {
            get
            {
                return _ShowingTradeSide;
            }
            set
            {
                if (_ShowingTradeSide != value)
                {
                    _ShowingTradeSide = value;
                    OnPropertyChanged(nameof(ShowingTradeSide));
                }
            }
        }

        private T0TSPostionViewModel _Position = null;

        public T0TSPostionViewModel Position
        {
            get { return _Position; }
            set
            {
                if (_Position != value)
                {
                    _Position = value;
                    OnPropertyChanged("Position");
                }
            }
        }

        private T0TSAccountStatisInfo _AccountStatisInfo = null;
        /// <summary>
        /// 账户统计信息
        /// </summary>
        public T0TSAccountStatisInfo AccountStatisInfo
        {
            get => _AccountStatisInfo; private set
            {
                if (_AccountStatisInfo != value)
                {
                    _AccountStatisInfo = value;
                    OnPropertyChanged(nameof(AccountStatisInfo));
                }
            }
        }

        private T0TSOrderViewModel _Order = null;
        public override OrderViewModel Order
        {
            get
            {
                if (_Order == null)
                {
                    // Created on first access, which happens in the constructor, so every later
                    // read returns this same instance and its event subscriptions stay attached.
                    _Order = new T0TSOrderViewModel();
                }
                return _Order;
            }
        }

        private OrderQueueCoupleViewModel _OrderQueue = null;
        /// <summary> 委托队列 </summary>
        public OrderQueueCoupleViewModel OrderQueue { get => _OrderQueue; private set { if (_OrderQueue != value) { _OrderQueue = value; OnPropertyChanged(nameof(OrderQueue)); } } }

        public T0TSTradeWidget()
        {
            // Order matters here: the book and match-detail receiver must exist before any symbol
            // change arrives, because Order_SymbolChanged unsubscribes the old book and writes the
            // receiver's symbol.
            AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            IsShowFiveBidAskItems = false;
            // A book with an empty symbol gives the first symbol change something to unsubscribe.
            BBViewModel = new BidAskBookViewModel(string.Empty);
            InitMatchDetail();
            this.PropertyChanged += T0TSTradeWidget_PropertyChanged;
            Order.SymbolChanged += Order_SymbolChanged;
            Order.PropertyChanged += Order_PropertyChanged;
            // Subscribes to the shared main view model; Dispose removes this handler again.
            T0TSUtils.GetMainViewModel().AccountInfo.PositionUpdateEvent += AccountInfo_PositionUpdateEvent;
            // Initial lookups use whatever account and symbol the new order holds, so either
            // result may be null.
            UpdatePosition();
            UpdateAccountStatisInfo();
        }

        private void AccountInfo_PositionUpdateEvent(object sender, EventArgs e)
        {
            UpdatePosition();
            UpdateAccountStatisInfo();
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            UpdatePosition();
            UpdateAccountStatisInfo();
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                // With an account selected, an empty side defaults to "1". Side codes A to D are
                // cleared when the new account is not a credit account, so they cannot survive a
                // switch to a non-credit account.
                if (string.IsNullOrEmpty(ShowingTradeSide))
                {
                    ShowingTradeSide = "1";
                }
                else if (!CATSBizBase.IsCreditAcct(AccountComprehensiveInfo.CurrentAccount.AcctType) && (ShowingTradeSide == "A" || ShowingTradeSide == "B" || ShowingTradeSide == "C" || ShowingTradeSide == "D"))
                {
                    ShowingTradeSide = string.Empty;
                }
            }
            else
            {
                // Without an account, no side stays selected.
                ShowingTradeSide = string.Empty;
            }
        }

        private void T0TSTradeWidget_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ShowingTradeSide))
            {
                // Raised through the widget's own PropertyChanged, so it fires only when the
                // setter saw a different value.
                TradeSideChanged?.Invoke(this, new EventArgs());
            }
        }

        private void Order_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Order.AmountValue) || e.PropertyName == nameof(Order.PriceValue))
            {
                // Both values must be positive numbers. For example, amount 1000 at price 12.5
                // gives 12500, while amount 0 or a NaN price gives NaN.
                EstimateValue = !double.IsNaN(Order.AmountValue) && Order.AmountValue > 0 && !double.IsNaN(Order.PriceValue) && Order.PriceValue > 0 ? Order.AmountValue * Order.PriceValue : double.NaN;
            }
        }

        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            // The old book is unsubscribed before the new one is subscribed, so only one book per
            // widget stays registered.
            CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);
            BBViewModel = CATSCommonMDAdapter.SubBidAsk(Order.Symbol);
            UpdatePosition();
            MatchDetailList.Clear();
            DetailReceiver.Symbol = Order.Symbol;
            // OrderQueue is null until the first symbol change, so there is nothing to unsubscribe
            // then.
            if (OrderQueue != null)
            {
                CATSOrderQueueAdapter.GetInstance().UnSubOrderQueue(OrderQueue);
            }
            // The new queue is assigned after the old one is released, and SymbolChanged is raised
            // last, when all subscriptions match the new symbol.
            OrderQueue = CATSOrderQueueAdapter.GetInstance().SubOrderQueue(Order.Symbol);
            SymbolChanged?.Invoke(this, new EventArgs());
        }

        private void UpdatePosition()
        {
            // Needs all three keys to match; with no match the position is null.
            Position = T0TSUtils.GetMainViewModel().AccountInfo.Positions.FirstOrDefault(x => x.AcctType == Order.AcctType && x.Acct == Order.Account && x.Symbol == Order.Symbol);
        }

        private void UpdateAccountStatisInfo()
        {
            // Matched by account type and account only, because statistics are per account rather
            // than per symbol.
            AccountStatisInfo = T0TSUtils.GetMainViewModel().AccountInfo.AccountStatisInfos.FirstOrDefault(x => x.AcctType == Order.AcctType && x.Acct == Order.Account);
        }

        #region 最新成交

        /// <summary>
        /// Captures the dispatcher of the thread that builds the widget.
        /// </summary>
        public Dispatcher Dispatcher { get; private set; } = Dispatcher.CurrentDispatcher;

        private CATSMatchDetailAdapter.MatchDetailReceiver DetailReceiver;

        private ObservableCollection<MatchDetailViewModel> _MatchDetailList;
        /// <summary>
        /// 成交明细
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

        private void InitMatchDetail()
        {
            if (MatchDetailList == null)
            {
                MatchDetailList = new ObservableCollection<MatchDetailViewModel>();
                DetailReceiver = new CATSMatchDetailAdapter.MatchDetailReceiver();
                DetailReceiver.Callback = new System.Action<MatchDetailViewModel>((detail) =>
                {
                    // The callback can arrive off the UI thread. It is dropped when
                    // IsT0TSThreadObject rejects this widget; otherwise the list change is
                    // marshalled through BeginInvoke.
                    if (!T0TSUtils.IsT0TSThreadObject(this))
                    {
                        return;
                    }
                    T0TSUtils.BeginInvoke(() =>
                    {
                        // Newest first, capped at 50. With 50 entries, inserting one gives 51 and
                        // the loop removes the oldest at the end.
                        MatchDetailList.Insert(0, detail);
                        while (MatchDetailList.Count > 50)
                        {
                            MatchDetailList.RemoveAt(MatchDetailList.Count - 1);
                        }
                    });
                });
                CATSMatchDetailAdapter.SubMatchDetail(DetailReceiver);
            }
        }

        #endregion 最新成交

        #region 对象池相关

        private bool disposed;
        protected override void Dispose(bool disposing)
        {
            // The flag makes repeat calls return at once, so the unsubscribes and base.Dispose run
            // only on the first call.
            if (disposed) return;
            if (disposing)
            {
                // Only the position handler, match-detail and order-queue subscriptions are
                // released here.
                T0TSUtils.GetMainViewModel().AccountInfo.PositionUpdateEvent -= AccountInfo_PositionUpdateEvent;
                CATSMatchDetailAdapter.UnsubMatchDetail(DetailReceiver);
                CATSOrderQueueAdapter.GetInstance().UnSubOrderQueue(OrderQueue);
            }

            disposed = true;
            base.Dispose(disposing);
        }

        #endregion 对象池相关

        #region Setting命令

        protected DelegateCommand<object> _SettingCommand;
        /// <summary>
        /// Setting Command
        /// </summary>
        public DelegateCommand<object> SettingCommand
        {
            get { return _SettingCommand ?? (_SettingCommand = new DelegateCommand<object>(ExecuteSettingCommand, CanExecuteSettingCommand)); }
        }

        /// <summary> Setting Command执行处理 </summary>
        protected void ExecuteSettingCommand(object v)
        {
            try
            {
                // Returns when IsOpenWindow reports the settings window is already open, so only
                // one instance is shown.
                if (Helpers.IsOpenWindow<T0TSTradeShowStateSettingView>(true))
                {
                    return;
                }
                // The settings are cloned before the dialog so they can be compared with the live
                // config once it closes.
                T0TSHotKeyParam oldparam = BinarySerializerHelper.CloneByBinarySerializer(Helpers.SystemConfig.T0TSHotKeyParam);
                T0TSTradeShowStateSettingView win = Helpers.RegSingletonWindow(new T0TSTradeShowStateSettingView());
                // The owner is set only when the command parameter is a Window.
                Window owner = v as Window;
                if (owner != null)
                {
                    win.Owner = owner;
                }
                win.ShowDialog();
                // The config is saved only when IsShowMarketQuotations differs from the snapshot;
                // other changes made in the dialog are not saved here.
                if (oldparam.IsShowMarketQuotations != Helpers.SystemConfig.T0TSHotKeyParam.IsShowMarketQuotations)
                {
                    Helpers.SaveConfig();
                }
            }
            catch (Exception) {; }
        }

        /// <summary> Setting Command可执行判定 </summary>
        protected bool CanExecuteSettingCommand(object obj)
        {
            // The command is always enabled; ExecuteSettingCommand itself handles a window that is
            // already open.
            return true;
        }

        #endregion Setting命令
    }
}
