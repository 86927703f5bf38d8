/*
 * Pairs this T0 widget with a second T0 widget, held in CloneWidget, and with a bid/ask book for
 * the current symbol. When the order's symbol changes, the clone's order gets the same symbol and
 * the book subscription moves from the old symbol to the new one. When AccountComprehensiveInfo
 * changes, the clone receives the same account info. The two widgets get different
 * TradeButtonShowFilterText values, "1" for this one and "2" for the clone.
 */
using CATSBizManager_CSharp;
using System.ComponentModel;


using System.Windows;
using WCATSWPF.CATSAdapter;

using WCATSWPF.Common;

using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Trade.T0
{
    public class T0PairTradeWidget : T0TradeWidget
    {

        /// <summary>
        /// Created in the constructor as a T0TradeWidget, so it has its own order, timer and
        /// enable-quantity updates.
        /// </summary>
        public StockLimitPriceTradeWidgetViewModel CloneWidget { get; set; }

        private BidAskBookViewModel _bbViewModel;

        public BidAskBookViewModel BBViewModel
        {
            get => _bbViewModel;
            set
            {
                if (_bbViewModel != value)
                {
                    _bbViewModel = value;
                    OnPropertyChanged(nameof(BBViewModel));

                }
            }
        }


        private bool _IsShowFiveBidAskItems = true;
        /// <summary>
        /// 是否显示深度
        /// </summary>
        public bool IsShowFiveBidAskItems
        {
            get
            {
                return _IsShowFiveBidAskItems;
            }
            set
            {
                if (_IsShowFiveBidAskItems != value)
                {
                    _IsShowFiveBidAskItems = value;
                    OnPropertyChanged("IsShowFiveBidAskItems");
                }
            }
        }


        public T0PairTradeWidget()
        {
            CloneWidget = new T0TradeWidget();
            // Starts as a book for an empty symbol, so the first symbol change hands UnSubBidAsk
            // an existing book.
            BBViewModel = new BidAskBookViewModel("");


            // The base constructor has already attached its own private handler to this event, so
            // on each symbol change that handler runs first and then this one.
            Order.SymbolChanged += Order_SymbolChanged;
            this.PropertyChanged += T0TradeWidget_PropertyChanged;
            TradeButtonShowFilterText = "1";
            CloneWidget.TradeButtonShowFilterText = "2";
        }

        /// <summary>
        /// Only the AccountComprehensiveInfo property is forwarded; other property changes on this
        /// widget do not reach the clone.
        /// </summary>
        private void T0TradeWidget_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AccountComprehensiveInfo))
            {
                CloneWidget.AccountComprehensiveInfo = AccountComprehensiveInfo;
            }
        }

        private void Order_SymbolChanged(object sender, System.EventArgs e)
        {
            CloneWidget.Order.Symbol = Order.Symbol;
            // The current book is unsubscribed before the new one replaces it. Assigning the
            // result raises the BBViewModel change notification through the setter.
            CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);
            BBViewModel = CATSCommonMDAdapter.SubBidAsk(Order.Symbol);
        }
    }
}
