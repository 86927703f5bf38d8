namespace WCATSWPF.ViewModel.Strategy.Algo;

/// <summary>
/// Zero-based CSV column indexes for algorithm order import.
/// </summary>
public enum AlgoCSVLineFields
{
    Account = 0,
    /// <summary>
    /// 不带撤归一&拆悬浮算法id
    /// </summary>
    AlgoID = 1,
    Symbol = 2,
    TradeSide = 3,
    /// <summary>
    /// 目标数量
    /// </summary>
    TargetQty = 4,
    /// <summary>
    /// 不带撤归一&拆悬浮算法参数
    /// </summary>
    Param = 5
}
