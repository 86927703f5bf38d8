/*
 * Drives a manual sell panel for A5OPR0 pledge-close accounts. It holds a limit-price order,
 * subscribes market data and a bid/ask book for the symbol that order carries, and marks each ask
 * level with the quantity still pending from this account's own sell orders at that price. A
 * symbol change on the order runs DispatchToCommonMarketDataSymbolChanged, which swaps the
 * subscriptions and the lot size. Book refreshes, order status changes, additions to the order
 * collection and adapter refreshes all lead into BidAskBook_Updated, with _OrderUpdates and
 * CurrentLotSize as the state these paths share. OnLoad must run before SymbolEditFocus can find
 * the symbol box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Controls;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{
    public class PledgeCloseManualStockTradeViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Lot size passed to UICjl when pending counts are shown. It stays 100 until a symbol is
        /// chosen, and then DispatchToCommonMarketDataSymbolChanged reads it from the commodity.
        /// </summary>
        double CurrentLotSize = 100;

        /// <summary>
        /// Orders whose pending quantities are painted onto the ask book. The constructor seeds it,
        /// and the adapter refresh handler replaces it wholesale.
        /// </summary>
        ObservableCollection<OrderUpdateViewModel> _OrderUpdates = new ObservableCollection<OrderUpdateViewModel>();

        EventHandler _OrderUpdateHandler;

        /// <summary>
        /// Keeps only orders on A5OPR0 account types, and rejects a null order rather than
        /// dereferencing it.
        /// </summary>
        Func<OrderUpdateViewModel, bool> OrderFilter = (OrderUpdateViewModel order) => {
            return (order == null) ? false : CATSBizBase.IsA5OPR0Acct(order.AcctType);
        };

        /// <summary>
        /// Root grid handed in by OnLoad. It stays null until then, so SymbolEditFocus does nothing
        /// before load.
        /// </summary>
        System.Windows.Controls.Grid _root;

        private PledgeCloseLimitPriceOrderViewModel _StockTrade;
        public PledgeCloseLimitPriceOrderViewModel StockTrade
        {
            get { return _StockTrade; }
            set
            {
                if (_StockTrade != value)
                {
                    _StockTrade = value;
                    OnPropertyChanged("StockTrade");
                }
            }
        }

        private BidAskBookViewModel _bbViewModel;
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

        private CommonMDViewModel _mdViewModel;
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

        /// <summary>
        /// Built once in the constructor as the account-specific online list, which
        /// UpdateOnlineTradeOrderList relies on.
        /// </summary>
        public OnlineTradeOrderListViewModel OnlineTradeOrderList { get; private set; }

        ICommand _SetPriceCommand;
        public ICommand SetPriceCommand
        {
            get
            {
                if (_SetPriceCommand == null)
                {
                    // Created once, on first access. A parameter that is not a boxed double is
                    // ignored, so an int sent from the view does nothing.
                    _SetPriceCommand = new RelayCommand((param) =>
                    {
                        if (param is double)
                        {
                            StockTrade.SetPrice((double)param);
                        }
                    });
                }
                return _SetPriceCommand;
            }
        }

        ICommand _SetCountCommand;
        public ICommand SetCountCommand
        {
            get
            {
                if (_SetCountCommand == null)
                {
                    // Follows the same pattern as SetPriceCommand: only a double parameter reaches
                    // SetCjl.
                    _SetCountCommand = new RelayCommand((param) =>
                    {
                        if (param is double)
                            StockTrade.SetCjl((double)param);
                    });
                }
                return _SetCountCommand;
            }
        }

        #endregion


        #region Construction

        /// <summary>
        /// Order matters here. StockTrade must exist before its SymbolChanged is hooked, and
        /// BBViewModel starts as an empty book so BidAskBook_Updated can iterate it before any
        /// symbol is chosen.
        /// </summary>
        public PledgeCloseManualStockTradeViewModel()
        {
            StockTrade = new PledgeCloseLimitPriceOrderViewModel();
            OnlineTradeOrderList = CreateOnlineTradeOrderList();

            BBViewModel = new BidAskBookViewModel("");
            // One handler instance is kept so the same delegate can be registered on, and later
            // unregistered from, each book the panel subscribes to.
            _BidAskBookUpdateHandler = new EventHandler(BidAskBook_Updated);

            StockTrade.Order.SymbolChanged += OrderSymbolChanged;

            // Orders that already exist get status handlers here. The adapter hands out a
            // snapshot, so the orders are read again on each order update.
            List<OrderUpdateViewModel> items = CATSOrderUpdateExAdapter.Singleton.SubOrders(OrderFilter);
            _OrderUpdates.AddRange(items);
            // The handler is attached after AddRange, so the seed orders do not fire it; they get
            // status handlers in the loop below instead.
            _OrderUpdates.CollectionChanged += _OrderUpdates_CollectionChanged;

            foreach (OrderUpdateViewModel item in _OrderUpdates)
            {
                item.StatusChangedEvent += (object o, EventArgs e) => {
                    BidAskBook_Updated(this, new EventArgs());
                };
            }
            // Kept in a field because the adapter holds its handlers weakly.
            _OrderUpdateHandler = new EventHandler((o, e) =>
            {
                // Replaces the collection with a fresh snapshot rather than merging into it, then
                // recomputes the pending counts from that snapshot.
                _OrderUpdates = new ObservableCollection<OrderUpdateViewModel>(CATSOrderUpdateExAdapter.Singleton.SubOrders(OrderFilter));
                BidAskBook_Updated(this, e);
            });
            CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateHandler);
        }

        /// <summary>
        /// Only Add actions are handled. The book is recomputed once, and then each new order gets
        /// a status handler so its later status changes also refresh the counts.
        /// </summary>
        void _OrderUpdates_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs newItemsArgs)
        {
            if (newItemsArgs.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                BidAskBook_Updated(this, new EventArgs());
                foreach (object item in newItemsArgs.NewItems)
                {
                    (item as OrderUpdateViewModel).StatusChangedEvent += (object o, EventArgs e) => {
                        BidAskBook_Updated(this, new EventArgs());
                    };
                }
            }
        }

        void SymbolEditFocus()
        {
            if (_root != null)
            {
                // Looks up the element named _manualTradeSymbol under the root; anything that is
                // not a WCATSACEdit is skipped.
                WCATSACEdit edit = WPFHelper.FindElement<FrameworkElement>(_root, "_manualTradeSymbol") as WCATSACEdit;
                if (edit != null)
                {
                    edit.Focus();
                }
            }
        }

        protected override void OnLoad(object param)
        {
            _root = param as System.Windows.Controls.Grid;
        }

        #endregion

        #region PendingTrans

        public void OrderSymbolChanged(object sender, EventArgs e)
        {
            DispatchToCommonMarketDataSymbolChanged();
        }


        EventHandler _BidAskBookUpdateHandler;
        void BidAskBook_Updated(object sender, EventArgs e)
        {
            // Pending counts are cleared on the full ask list first, so levels with no
            // matching order show blank rather than a stale value.
            foreach (BidAskBookItem bookItem in BBViewModel.ReverseAskBookItems)
                bookItem.PendingCount = null;

            // An order counts as pending when it is New or PartialFilled and has the same account
            // and symbol as the current order.
            List<OrderUpdateViewModel> pendOrders = _OrderUpdates?
                .Where(x => CATSBizBase.IsA5OPR0Acct(x.AcctType)
                && x.Acct == StockTrade.Order?.Account && x.Symbol == StockTrade.Order.Symbol && (x.Status == (int)Const.OrderStatus.New || x.Status == (int)Const.OrderStatus.PartialFilled))
                .ToList();
            if (pendOrders == null || pendOrders.Count == 0) //空单不需要刷新
                return;

            Dictionary<double, int> tmpDicPrice2CountMap = new Dictionary<double, int>();
            foreach (OrderUpdateViewModel item in pendOrders)
            {
                // A New order counts its full quantity and a partial fill counts only the rest: a
                // 500-share order with 200 filled contributes 300.
                int CjlToFill = (item.Status == (int)Const.OrderStatus.New) ?
                    item.OrderQty : item.OrderQty - item.FilledQty;

                // Buy orders are not summed; only sell orders are totalled per price for the ask
                // side.
                if (!WHelper.IsBuyTradeSide(item.TradeSide))
                {
                    if (!tmpDicPrice2CountMap.ContainsKey(item.OrderPrice))
                        tmpDicPrice2CountMap.Add(item.OrderPrice, CjlToFill);
                    else
                        tmpDicPrice2CountMap[item.OrderPrice] += CjlToFill;
                }
            }

            // Prices are matched by exact double equality against the dictionary keys. For
            // example, a New sell of 300 and a partial sell of 500 with 200 filled, both at 10.5,
            // give 600 on the 10.5 level, shown through UICjl with the current lot size.
            foreach (BidAskBookItem pendingItem in BBViewModel.ReverseAskBookItems)
            {
                // Empty or non-finite levels keep the null set at the top of the method.
                if (pendingItem.Price == null || Helpers.IsNaNOrInfinityDouble(pendingItem.Price.Value))
                {
                    continue;
                }
                int curcjl = 0;
                if (tmpDicPrice2CountMap.TryGetValue(pendingItem.Price.Value, out curcjl))
                {
                    pendingItem.PendingCount = new UICjl(curcjl, CurrentLotSize);

                }
            }
        }

        /// <summary>
        /// The old subscriptions and the refresh handler are dropped first so the previous book
        /// stops calling BidAskBook_Updated. Without this step, that book would keep repainting
        /// counts for the old symbol.
        /// </summary>
        void DispatchToCommonMarketDataSymbolChanged()
        {
            CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);
            if (BBViewModel != null)
            {
                BBViewModel.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
            }

            // With no symbol, the price becomes NaN and nothing new is subscribed, so BBViewModel
            // still points at the unsubscribed book.
            if (StockTrade.Order.Symbol.IsNullOrEmptyOrWhiteSpace())
            {
                StockTrade.Order.PriceValue = double.NaN;
                return;
            }

            Commodity com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(StockTrade.Order.Symbol);
            // The lot size is read from the commodity before subscribing, so the first refresh of
            // the new book already uses it.
            CurrentLotSize = CATSBizBase.GetCommodityLotSize(com, "");

            MDViewModel = CATSCommonMDAdapter.SubCommonMD(StockTrade.Order.Symbol);
            BBViewModel = CATSCommonMDAdapter.SubBidAsk(StockTrade.Order.Symbol);
            // Registered after BBViewModel is replaced, so the handler attaches to the new book;
            // the next symbol change unregisters it from there.
            BBViewModel.RegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
        }
        #endregion

        #region 线上委托
        /// <summary>
        /// 只显示线上交易委托列表
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public bool OnlineSymbolFilter(OrderUpdateViewModel order)
        {
            // Whether an order counts as online is decided purely by its CorrType.
            return WHelper.IsOnlineOrder(order.CorrType);
        }

        public OnlineTradeOrderListViewModel CreateOnlineTradeOrderList()
        {
            // Uses the account-specific subclass so that UpdateOnlineTradeOrderList can later set
            // the account on it.
            OnlineSpecificAccountTradeOrderListViewModel viewModel = new OnlineSpecificAccountTradeOrderListViewModel(OnlineSymbolFilter);
            return viewModel;
        }

        public void UpdateOnlineTradeOrderList(string acct, string acctType)
        {
            // A blank account leaves the list unchanged, and only the account-specific list type
            // receives SetAccount.
            if (!acct.IsNullOrEmptyOrWhiteSpace()
                && OnlineTradeOrderList != null
                && OnlineTradeOrderList is OnlineSpecificAccountTradeOrderListViewModel)
            {
                ((OnlineSpecificAccountTradeOrderListViewModel)OnlineTradeOrderList).SetAccount(acct, acctType);
            }
        }
        #endregion
    }
}
