/*
 * Drives a manual pledge-close sell entry screen. It holds the limit-price order form and follows
 * the form's symbol to subscribe market data and a bid/ask book. On the book's ask levels it marks
 * how many shares of this account's working sell orders rest at each price. Symbol changes swap
 * the subscriptions and re-register the book refresh handler. Book refreshes, order-list
 * refreshes, added orders and order status changes all lead into the same pending-count
 * recalculation. A separate online order list is filtered to online orders and bound to an account
 * on request.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Controls;
using WCATSWPF.Helper;
using WCATSWPF.View;
using WCATSWPF.ViewModel.Trade;
namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    /// <summary>
    /// 双融平仓手工委托
    /// </summary>
    public class PledgeCloseManualStockTradeViewModel : BaseViewModel
    {
        #region private variables

        PledgeCloseLimitPriceOrderViewModel _StockTrade;

        /// <summary>
        /// Lot size used to turn share counts into lots for the pending-count display; replaced by
        /// the commodity's lot size whenever a non-blank symbol is chosen.
        /// </summary>
        private double CurrentLotSize = 100;    //默认交易手数为100

        BidAskBookViewModel _bbViewModel;

        CommonMDViewModel _mdViewModel;

        ICommand _SetPriceCommand;

        ICommand _SetCountCommand;

        ObservableCollection<OrderUpdateViewModel> _OrderUpdates = new ObservableCollection<OrderUpdateViewModel>();

        /// <summary>
        /// Keeps only non-null orders of the stock-close account type, both for the initial load
        /// and for each refresh.
        /// </summary>
        Func<OrderUpdateViewModel, bool> OrderFilter = (OrderUpdateViewModel order) => { return order != null ? order.AcctType == CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE : false; };

        /// <summary>
        /// Root grid passed in through OnLoad and used to look up the symbol editor; stays null
        /// until the view loads.
        /// </summary>
        Grid _root;

        /// <summary>
        /// Created once so the same delegate instance can be unregistered from the old book and
        /// registered on the new one.
        /// </summary>
        EventHandler _BidAskBookUpdateHandler;

        EventHandler _OrderUpdateHandler;

        #endregion

        #region public properties

        /// <summary>
        /// 手工委托下单ViewModel
        /// </summary>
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

        /// <summary>
        /// BidACk
        /// </summary>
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

        public CommonMDViewModel MDViewModel
        {
            get { return _mdViewModel; }
            set
            {
                if (_mdViewModel != value)
                {
                    _mdViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }

        public ICommand SetPriceCommand
        {
            get
            {
                if (_SetPriceCommand == null)
                {
                    // Created on first access and cached; parameters that are not boxed doubles
                    // are ignored, so a boxed int from the view does nothing.
                    _SetPriceCommand = new RelayCommand((param) =>
                    {
                        if (param is double)
                            StockTrade.SetPrice((double)param);
                    }
                    );

                }
                return _SetPriceCommand;

            }

        }

        public ICommand SetCountCommand
        {
            get
            {
                if (_SetCountCommand == null)
                {
                    // Same lazy pattern as the price command; a boxed double parameter is handed
                    // to SetCjl on the order form.
                    _SetCountCommand = new RelayCommand((param) =>
                    {
                        if (param is double)
                            StockTrade.SetCjl((double)param);
                    }
                       );

                }
                return _SetCountCommand;
            }
        }

        #endregion

        #region constructors

        /// <summary>
        /// StockTrade must exist before the SymbolChanged hookup. Orders that already exist get
        /// status handlers here. The adapter hands out a snapshot, so the orders are read again
        /// on each order update.
        /// </summary>
        public PledgeCloseManualStockTradeViewModel()
        {
            StockTrade = new PledgeCloseLimitPriceOrderViewModel();
            OnlineTradeOrderList = CreateOnlineTradeOrderList();

            // Book with an empty symbol until the first symbol change replaces it with one from
            // the market-data adapter.
            BBViewModel = new BidAskBookViewModel("");


            _BidAskBookUpdateHandler = new EventHandler(BidAskBook_Updated);

            StockTrade.Order.SymbolChanged += OrderSymbolChanged;
            _OrderUpdates.AddRange(CATSOrderUpdateExAdapter.Singleton.SubOrders(OrderFilter));
            _OrderUpdates.CollectionChanged += _OrderUpdates_CollectionChanged;
            // Orders loaded here do not raise CollectionChanged, so their status handlers are
            // attached directly; any later status change recomputes the pending counts.
            foreach (var item in _OrderUpdates)
            {
                item.StatusChangedEvent += (object o, EventArgs e) => { BidAskBook_Updated(this, new EventArgs()); };
            }
            // Kept in a field because the adapter holds its handlers weakly.
            _OrderUpdateHandler = new EventHandler((o, e) =>
            {
                // Replaces the field with a new collection rather than refilling it, so the
                // pending-count pass below reads the latest order set.
                _OrderUpdates = new ObservableCollection<OrderUpdateViewModel>(CATSOrderUpdateExAdapter.Singleton.SubOrders(OrderFilter));
                BidAskBook_Updated(this, e);
            });
            CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateHandler);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Only additions matter here: the pending counts are recomputed once, and each added order
        /// gets a status handler that recomputes them again. Removals and resets do nothing.
        /// </summary>
        private void _OrderUpdates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs newItemsArgs)
        {
            if (newItemsArgs.Action == NotifyCollectionChangedAction.Add)
            {
                BidAskBook_Updated(this, new EventArgs());

                foreach (var item in newItemsArgs.NewItems)
                {
                    (item as OrderUpdateViewModel).StatusChangedEvent += (object o, EventArgs e) => { BidAskBook_Updated(this, new EventArgs()); };
                }
            }
        }

        /// <summary>
        /// Focuses the editor named _manualTradeSymbol inside the loaded grid; does nothing before
        /// OnLoad, or when the element is missing or is not a WCATSACEdit.
        /// </summary>
        private void SymbolEditFocus()
        {
            if (_root != null)
            {
                WCATSACEdit _manualTradeSymbol = _root.FindElement<FrameworkElement>("_manualTradeSymbol") as WCATSACEdit;
                if (_manualTradeSymbol != null)
                {
                    _manualTradeSymbol.Focus();
                }
            }
        }

        protected override void OnLoad(object param)
        {
            _root = param as Grid;
        }

        //Symbol change 事件不需要传递，ViewModel自己会更新
        public void OrderSymbolChanged(object sender, EventArgs e)
        {
            DispatchToCommonMarketDataSymbolChanged();
        }

        /// <summary>
        /// Recomputes the pending quantity shown on each ask level. Matching orders are stock-close
        /// orders for the form's current account and symbol with status New or PartialFilled. Only
        /// sell-side orders are summed, keyed by their exact order price.
        /// </summary>
        private void BidAskBook_Updated(object sender, EventArgs e)
        {
            // Clearing first leaves levels with no matching orders empty, including when the early
            // return below is taken.
            foreach (var item in BBViewModel.ReverseAskBookItems) //对于卖盘首先全部设为空
            {
                item.PendingCount = null;
            }



            List<OrderUpdateViewModel> testCancelItem = null;
            testCancelItem = _OrderUpdates?.Where(x =>
            {
                //目标账户下的所有订单
                if (x.AcctType == CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE)
                {
                    //目标股票下的所有订单
                    if (x.Acct == StockTrade.Order?.Account && x.Symbol == StockTrade.Order.Symbol)
                    {
                        //目标状态的订单
                        if (x.Status == (int)Const.OrderStatus.New || x.Status == (int)Const.OrderStatus.PartialFilled)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }).ToList();

            if (testCancelItem == null || testCancelItem.Count == 0)
                return;

            var sumCancelItems = new Dictionary<double, int>();
            foreach (var item in testCancelItem)
            {
                // Open quantity: a New order counts its full quantity, and a partially filled one
                // counts what is left. Example: a New sell of 300 and a partial sell of 500 with
                // 200 filled, both at 10.5, give 10.5 -> 600.
                int cjl = item.Status == (int)Const.OrderStatus.New ? item.OrderQty : item.OrderQty - item.FilledQty;

                if (!WHelper.IsBuyTradeSide(item.TradeSide))
                {
                    if (!sumCancelItems.ContainsKey(item.OrderPrice))
                    {
                        sumCancelItems.Add(item.OrderPrice, cjl);
                    }
                    else
                    {
                        sumCancelItems[item.OrderPrice] += cjl;
                    }
                }

            }

            foreach (var item in BBViewModel.ReverseAskBookItems)  //对于卖盘设置数量
            {
                // Levels without a finite price are skipped. A level is only filled when its price
                // equals a summed order price exactly, because the dictionary compares doubles by
                // value. With lot size 100, 600 shares become UICjl(600, 100).
                if (item.Price != null && !Helpers.IsNaNOrInfinityDouble(item.Price.Value))
                {
                    int count = 0;
                    if (sumCancelItems.TryGetValue(item.Price.Value, out count))
                    {
                        item.PendingCount = new UICjl(count, CurrentLotSize);
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes the previous market data and book, and detaches the refresh handler before
        /// the fields are replaced; doing this afterwards would leave the handler on the old book.
        /// A blank symbol sets the order price to NaN and subscribes nothing. Otherwise the lot
        /// size, market data and book are taken for the new symbol, and the book's refresh is
        /// hooked to the pending-count pass.
        /// </summary>
        private void DispatchToCommonMarketDataSymbolChanged()
        {
            CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);

            if (BBViewModel != null)
            {
                BBViewModel.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
            }

            if (StockTrade.Order.Symbol.IsNullOrEmptyOrWhiteSpace())
            {
                StockTrade.Order.PriceValue = double.NaN;
            }
            else
            {
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(StockTrade.Order.Symbol);
                CurrentLotSize = CATSBizBase.GetCommodityLotSize(commodity, "");
                MDViewModel = CATSCommonMDAdapter.SubCommonMD(StockTrade.Order.Symbol);
                BBViewModel = CATSCommonMDAdapter.SubBidAsk(StockTrade.Order.Symbol);
                BBViewModel.RegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
            }
        }

        /// <summary>
        /// Passes orders whose CorrType WHelper.IsOnlineOrder accepts; this is the filter given to
        /// the online order list.
        /// </summary>
        public bool OnlineOrderFilter(OrderUpdateViewModel order)
        {
            return WHelper.IsOnlineOrder(order.CorrType);
        }

        #endregion

        #region public methods

        public OnlineTradeOrderListViewModel OnlineTradeOrderList { get; private set; }

        public OnlineTradeOrderListViewModel CreateOnlineTradeOrderList()
        {
            return new OnlineSpecificAccountTradeOrderListViewModel(OnlineOrderFilter);
        }

        /// <summary>
        /// Blank accounts are ignored; otherwise the online list is narrowed to that account under
        /// the stock-close account type.
        /// </summary>
        public void UpdateOnlineTradeOrderList(string acct)
        {
            if (!acct.IsNullOrEmptyOrWhiteSpace() && OnlineTradeOrderList != null && OnlineTradeOrderList is OnlineSpecificAccountTradeOrderListViewModel)
            {
                (OnlineTradeOrderList as OnlineSpecificAccountTradeOrderListViewModel).SetAccount(acct, CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE);
            }
        }

        #endregion
    }
}
