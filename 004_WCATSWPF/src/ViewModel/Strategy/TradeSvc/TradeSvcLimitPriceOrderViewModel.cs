/*
 * Replaces the order model of a strategy limit-price trade screen with a trade-service smart
 * order, which is created once per instance and returned by Order.
 */
using WCATSWPF.ViewModel.Trade;


namespace WCATSWPF.ViewModel.Strategy.TradeSvc;

public class TradeSvcLimitPriceOrderViewModel : StrategyLimitPriceTradeViewModel
{
    public override OrderViewModel Order
    {
        get
        {
            return this._orderEx;
        }
    }

    private TradeSvcSmartOrderViewModel _orderEx = new TradeSvcSmartOrderViewModel();
}
