/*
 * A limit-price strategy trade view model whose Order property returns the one pledge-close smart
 * order created with the instance, so the inherited order actions work on that order.
 */
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.View;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    public class PledgeCloseLimitPriceOrderViewModel : StrategyLimitPriceTradeViewModel
    {
        /// <summary>
        /// Order对象, 从基类继承的属性会被重写
        /// </summary>
        public override OrderViewModel Order
        {
            get { return _orderEx; }
        }
        PledgeCloseSmartOrderViewModel _orderEx = new PledgeCloseSmartOrderViewModel();
        public PledgeCloseLimitPriceOrderViewModel()
        {

        }
    }


}
