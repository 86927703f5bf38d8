/*
 * Subclasses the stock comprehensive view model so that the account info panel it creates is an
 * HQStockAccountComprehensiveInfoViewModel.
 */
using WCATSWPF.ViewModel.Strategy.Algo;
namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 股票综合行情业务VM的扩展
    /// </summary>
    public class TradeStockComprehensiveViewModelEx : TradeStockComprehensiveViewModel
    {
        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            return new HQStockAccountComprehensiveInfoViewModel();
        }
    }
}
