/*
 * Tab view model for ETF self-trade, derived from StrategyTabHeaderedContentViewModel, with only
 * an empty constructor.
 */
using System.Windows;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFSelfTradeTabHeaderedContentViewModel : StrategyTabHeaderedContentViewModel
    {
        public ETFSelfTradeTabHeaderedContentViewModel()
        {
        }
    }
}
