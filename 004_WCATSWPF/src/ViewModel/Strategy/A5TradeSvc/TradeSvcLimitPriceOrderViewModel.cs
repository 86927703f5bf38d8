using System.Windows;
using CATSBizManager_CSharp;
using WCATSThemes.CATSCore;
using WCATSThemes.CATSCore.ViewModel;
using WCATSWPF.Business;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trader;
using static CATSBizManager_CSharp.CATSBizBase;
using WCATSWPF.ViewModel.Strategy.A1Trade;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    /// <summary>
    /// A limit-price ticket that swaps in the trading-service order model.
    /// </summary>
    public class TradeSvcLimitPriceOrderViewModel : StrategyLimitPriceTradeViewModel
    {
        public override OrderViewModel Order => _orderEx;
        private TradeSvcSmartOrderViewModel _orderEx = new TradeSvcSmartOrderViewModel();
    }
}
