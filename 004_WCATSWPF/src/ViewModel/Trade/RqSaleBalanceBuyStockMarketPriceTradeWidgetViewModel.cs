/*
 * Market-price buy widget that adds only a holder for the credit target view model, fetched on
 * request from CreditRqSaleBalanceBuyTargetViewModel.getInstance with this widget's account info
 * and order.
 */
namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 市价
    /// </summary>
    class RqSaleBalanceBuyStockMarketPriceTradeWidgetViewModel : StockMarketPriceTradeWidgetViewModel
    {
        // 可融买标的或可买金额
        private CreditRqSaleBalanceBuyTargetViewModel _RqSaleBalanceBuyTargetViewModel;
        public CreditRqSaleBalanceBuyTargetViewModel RqSaleBalanceBuyTargetViewModel
        {
            get
            {
                return _RqSaleBalanceBuyTargetViewModel;
            }
            set
            {
                if (_RqSaleBalanceBuyTargetViewModel != value)
                {
                    _RqSaleBalanceBuyTargetViewModel = value;
                    OnPropertyChanged("RqSaleBalanceBuyTargetViewModel");
                }
            }
        }
        public void initRqSaleBalanceBuyTargetViewModel()
        {
            // Sets the backing field, so bindings to RqSaleBalanceBuyTargetViewModel get no change
            // notification.
            _RqSaleBalanceBuyTargetViewModel = CreditRqSaleBalanceBuyTargetViewModel.getInstance(AccountComprehensiveInfo, Order);
        }
    }
}
