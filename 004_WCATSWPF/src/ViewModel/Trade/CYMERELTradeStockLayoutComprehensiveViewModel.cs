/*
 * Declares a layout view model that only calls the base constructor, so all of its behaviour comes
 * from TradeStockLayoutComprehensiveViewModel unchanged.
 */
using CATSBizManager_CSharp;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
   public class CYMERELTradeStockLayoutComprehensiveViewModel : TradeStockLayoutComprehensiveViewModel
    {
        public CYMERELTradeStockLayoutComprehensiveViewModel() : base()
        {
        }
    }
}
