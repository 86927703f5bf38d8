/*
 * Limit-price trade view model for pledge closing whose Order is one
 * PledgeCloseSmartOrderViewModel made with the instance, so its checks and submit apply.
 */
using MessageBoxUtils;
using System.Windows;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{
    public class PledgeCloseLimitPriceOrderViewModel : StrategyLimitPriceTradeViewModel 
    {
        private PledgeCloseSmartOrderViewModel _orderEx = new PledgeCloseSmartOrderViewModel();
        public override OrderViewModel Order
        {
            get { return _orderEx; }
        }
    }
}
