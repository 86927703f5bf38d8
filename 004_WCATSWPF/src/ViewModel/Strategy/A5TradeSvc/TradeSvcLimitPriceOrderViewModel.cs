/*
 * Replaces the order exposed by the inherited limit-price trade view with a
 * TradeSvcSmartOrderViewModel, so everything that goes through Order uses the trade-service order
 * model.
 */
using System.Windows;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using static CATSBizManager_CSharp.CATSBizBase;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    public class TradeSvcLimitPriceOrderViewModel : StrategyLimitPriceTradeViewModel
    {
        public override OrderViewModel Order => _orderEx;
        private TradeSvcSmartOrderViewModel _orderEx = new TradeSvcSmartOrderViewModel();
    }
}
