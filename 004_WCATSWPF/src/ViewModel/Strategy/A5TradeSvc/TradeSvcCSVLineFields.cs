namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    /// <summary>
    /// Zero-based column indexes, with the matching spreadsheet letter after each one: 0 is A and 8
    /// is I.
    /// </summary>
    public enum TradeSvcCSVLineFields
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
        /// 账号名称
        /// </summary>
        AccountName = 2/*C*/,
        /// <summary>
        /// 证券代码
        /// </summary>
        SymbolFull = 3/*D*/,
        /// <summary>
        /// 股东账户
        /// </summary>
        StockAccount = 4/*E*/,
        /// <summary>
        /// 目标数量
        /// </summary>
        TargetQty = 5/*F*/,
        /// <summary>
        /// 投资方向
        /// </summary>
        TradeSide = 6/*G*/,
        /// <summary>
        /// 不带撤归一&拆悬浮算法id
        /// </summary>
        AlgoID = 7/*H*/,
        /// <summary>
        /// 不带撤归一&拆悬浮算法参数
        /// </summary>
        Param = 8/*I*/
    }
}
