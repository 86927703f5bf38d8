namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 资金查询响应项
    /// </summary>
    public class FundQueryRspItem
    {
        /// <summary>
        /// 总资产
        /// </summary>
        public double currentBalance { get; set; }
		/// <summary>
        /// 可用资金（可用金额）
        /// </summary>
        public double enabledBalance { get; set; }
		/// <summary>
        /// 币种 0:人民币
        /// </summary>
        public double moneyType { get; set; }
		/// <summary>
        /// 资金账号
        /// </summary>
        public string fundAcct { get; set; }
		/// <summary>
        /// 外部账号
        /// </summary>
        public string extAcct { get; set; }
		/// <summary>
        /// 期初投资金额(期初金额)
        /// </summary>
        public double beginBalance { get; set; }
		/// <summary>
        /// 取现金额(可取资金)
        /// </summary>
        public double fetchBalance { get; set; }
        /// <summary>
        /// 资金冻结
        /// </summary>
        public double frozenBalance { get; set; }
		/// <summary>
        /// 资金解冻
        /// </summary>
        public double unfrozenBalace { get; set; }
		/// <summary>
        /// 入金
        /// </summary>
        public double deposit { get; set; }
		/// <summary>
        /// 出金
        /// </summary>
        public double withdraw { get; set; }
		/// <summary>
        /// 冻结保证金
        /// </summary>
        public double frozenMargin { get; set; }
		/// <summary>
        /// 冻结手续费
        /// </summary>
        public double frozenCash { get; set; }
		/// <summary>
        /// 当前保证金总额
        /// </summary>
        public double currMargin { get; set; }
		/// <summary>
        /// 平仓盈亏
        /// </summary>
        public double closeProfit { get; set; }
		/// <summary>
        /// 持仓盈亏
        /// </summary>
        public double positionProfit { get; set; }
		/// <summary>
        /// 上日结存(期货版本对应为昨日静态权益)
        /// </summary>
        public double preBalance { get; set; }
		/// <summary>
        /// 上日保证金占用(期货版本对应为昨日保证金占用)
        /// </summary>
        public double preMargin { get; set; }
		/// <summary>
        /// 上日存款额(期货中无此项，取值0)
        /// </summary>
        public double preDeposit { get; set; }
		/// <summary>
        /// 上日信用额(期货中无此项，取值0)
        /// </summary>
        public double preCredit { get; set; }
		/// <summary>
        /// 上日实券质押资金 (期货中无此项，取值0)
        /// </summary>
        public double preMortgage { get; set; }
		/// <summary>
        /// 当前实券质押资金 （期货中无此项，取值0）
        /// </summary>
        public double mortgage { get; set; }
		/// <summary>
        /// 信用额度(期货中无此项，取值0)
        /// </summary>
        public double credit { get; set; }
		/// <summary>
        /// 冻结手续费(期货版本对应为冻结的手续费)
        /// </summary>
        public double frozenCommission { get; set; }
		/// <summary>
        /// 当日手续费(期货版本对应为当日总的手续费)
        /// </summary>
        public double commission { get; set; }
		/// <summary>
        /// 总资产（结存权益）
        /// </summary>
        public double dynamicEquity { get; set; }
		/// <summary>
        /// 处置盈亏
        /// </summary>
        public double optionCloseProfile { get; set; }
		/// <summary>
        /// 可用保证金
        /// </summary>
        public double enableBailBalance { get; set; }
		/// <summary>
        /// 已用保证金
        /// </summary>
        public double usedBailBalance { get; set; }
		/// <summary>
        /// 已用申购额度
        /// </summary>
        public double usedPurBalance { get; set; }
		/// <summary>
        /// 可用申购额度
        /// </summary>
        public double enablePurBalace { get; set; }
		/// <summary>
        /// 日内净买入额
        /// </summary>
        public double netBuyAmount { get; set; }
		/// <summary>
        /// 已撤单率
        /// </summary>
        public double withdrawnRate { get; set; }
		/// <summary>
        /// 已成交率
        /// </summary>
        public double filledRate { get; set; }
		/// <summary>
        /// 废单率
        /// </summary>
        public double rejectedRate { get; set; }
		/// <summary>
        /// 不计盈亏清算金额
        /// </summary>
        public double clearAmt { get; set; }
		/// <summary>
        /// 不计盈亏调整金额
        /// </summary>
        public double adjustAmt { get; set; }
    }
}
