namespace WCATSWPF.ViewModel.Strategy.PositionReduce
{
    /// <summary>
    /// 减仓类型
    /// </summary>
    public enum PositionReduceType
    {
        /// <summary>
        /// 目标消耗资金数
        /// </summary>
        MoneyAmountTarget = 0,
        /// <summary>
        /// 目标股数百分比
        /// </summary>
        PercentTarget = 1,
    }
}
