namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition;

/// <summary>
/// Zero-based CSV column indexes for the pledge close import.
/// </summary>
public enum PledgeAlgoCloseCSVLineFields
{
    /// <summary>
    /// 账号类型
    /// </summary>
    AccountType = 0/*A*/,
    /// <summary>
    /// 账号
    /// </summary>
    Account = 1/*B*/,
    /// <summary>
    /// 证券代码
    /// </summary>
    SymbolFull = 2,
    /// <summary>
    /// 股东账户
    /// </summary>
    StockAccount = 3,
    /// <summary>
    /// 目标数量
    /// </summary>
    TargetQty = 4,
    /// <summary>
    /// 不带撤归一&拆悬浮算法id
    /// </summary>
    AlgoID = 5,
    /// <summary>
    /// 不带撤归一&拆悬浮算法参数
    /// </summary>
    Param = 6
}
