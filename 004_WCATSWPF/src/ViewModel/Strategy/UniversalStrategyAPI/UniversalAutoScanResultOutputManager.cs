/*
 * Restricts result output to strategy instances whose SourceChannel equals the auto-scan channel
 * constant, and hands the given writer to the base class.
 */
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.GPDX;
using WCATSWPF.ViewModel.Strategy.GYT0;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

/// <summary>
/// 自动选股引擎专用 输出器
/// 过滤 SourceChannel == UniversalUtils._AutoScanSourceChannel 时候的 UniversalResult
/// </summary>
public class UniversalAutoScanResultOutputManager : UniversalResultOutputManager
{
    public UniversalAutoScanResultOutputManager(IUniversalResultWriter writer) : base(writer)
    {
    }

    /// <summary>
    /// An exact equality check; instances from any other channel are filtered out.
    /// </summary>
    protected override bool Filter(StrategyInstanceViewModel instance)
    {
        return instance.SourceChannel == UniversalUtils._AutoScanSourceChannel;
    }

}
