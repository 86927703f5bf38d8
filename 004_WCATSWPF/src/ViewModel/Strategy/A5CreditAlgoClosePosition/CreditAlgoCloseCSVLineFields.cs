namespace WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition
{
    /// <summary>
    /// Each value is a zero-based CSV column index: 0 is column A, 1 is column B, and so on.
    /// Reordering the members breaks import of existing files.
    /// </summary>
    public enum CreditAlgoCloseCSVLineFields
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
        /// 还款/购汇标识
        /// </summary>
        OperateType = 2,
        /// <summary>
        /// 源合约类型
        /// </summary>
        CompactType = 3,
        /// <summary>
        /// 证券代码
        /// </summary>
        SymbolFull = 4,
        /// <summary>
        /// 股东账户
        /// </summary>
        StockAccount = 5,
        /// <summary>
        /// 委托类型
        /// </summary>
        OrderType = 6,
        /// <summary>
        /// 源合约
        /// </summary>
        CompactId = 7,
        /// <summary>
        /// 目标数量
        /// </summary>
        TargetQty = 8,
        /// <summary>
        /// 不带撤归一&拆悬浮算法id
        /// </summary>
        AlgoID = 9,
        /// <summary>
        /// 不带撤归一&拆悬浮算法参数
        /// </summary>
        Param = 10
    }
}
