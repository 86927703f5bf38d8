/*
 * Buy-side automatic-follow instance that passes StrategyType.Buy_AutoFollowOrder to its base and
 * fixes TradeSide to "1".
 */
using WCATSWPF.Helper;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.ZDGP
{
    public class ZDGPMRInstanceViewModel:ZDGPInstanceViewModel
    {
        public ZDGPMRInstanceViewModel()
            : base(StrategyType.Buy_AutoFollowOrder)
        {
            TradeSide = "1";
        }
    }
}
