/*
 * Exposes a universal-strategy instance's Merge-prefixed progress, quantities, fill amount,
 * average price, message, status code and remaining-trade flag.
 */
using WCATSWPF.Model;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    public interface IUniversalInstance
    {
        ArcProgressViewModel MergeArcProgressViewModel { get; }

        long TargetQty { set; get; }
        long MergeFilledQty { set; get; }
        double MergeFillAmount { set; get; }

        Common.UIPrice MergeAvgFilledPrice { set; get; }
        string MergeMessage { set; get; }

        int MergeWrapStatus { set; get; }

        bool IsMergeRemainTradeEnable { set; get; }
    }
    /// <summary>
    /// Not public, so only this assembly sees the amount target.
    /// </summary>
    interface IUniversalInstanceEx : IUniversalInstance
    {
        double TargetAmt { set; get; }
    }
}
