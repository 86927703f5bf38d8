namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    /// <summary>
    /// 策略平仓条件参数对象
    /// </summary>
    public class StrategyCloseParam
    {
        /// <summary>
        /// 策略类型 参考 ViewModelEnums.cs 中的 StrategyType
        /// </summary>
        public string StrategyType { get; set; }

        /// <summary>
        /// 策略类型对应的配置参数
        /// </summary>
        public string StrategyParam { get; set; }

        /// <summary>
        /// 平仓条件1
        /// </summary>
        public PositionCloseCondition ProfitCondition1 { get; set; }

        /// <summary>
        /// 平仓条件2
        /// </summary>
        public PositionCloseCondition ProfitCondition2 { get; set; }

        /// <summary>
        /// 止损条件
        /// </summary>
        public PositionCloseCondition LossCondition { get; set; }
    }
}
