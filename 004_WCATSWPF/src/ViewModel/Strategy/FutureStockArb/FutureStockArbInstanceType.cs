namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    /// <summary>
    /// The values are implicit, in the order KC = 0, PC = 1, FPC = 2, ZQ = 3.
    /// </summary>
    public enum FutureStockArbInstanceType
    {
        /// <summary>
        /// 开仓套利
        /// </summary>
        KC,
        /// <summary>
        /// 平仓套利
        /// </summary>
        PC,
	    /// <summary>
	    /// 反向开仓套利
	    /// </summary>
	    FPC,
        /// <summary>
        /// 正向开仓套利
        /// </summary>
        ZQ
    }
}
