namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 持仓查询响应项
    /// </summary>
    public class PositionQueryRspItem
    {
		/// <summary>
        /// 证券代码
        /// </summary>
        public string symbol { get; set; }
		/// <summary>
        /// 证券数量
        /// </summary>
        public int currentQty { get; set; }
		/// <summary>
        /// 可用证券数量
        /// </summary>
        public int enabledQty { get; set; }
		/// <summary>
        /// 证券成本
        /// </summary>
        public double incomeBalance { get; set; }
		/// <summary>
        /// 成本价
        /// </summary>
        public double costPrice { get; set; }
		/// <summary>
        /// 市价
        /// </summary>
        public double lastPrice { get; set; }
		/// <summary>
        /// 证券市值
        /// </summary>
        public double marketValue { get; set; }
		/// <summary>
        /// 证券名称
        /// </summary>
        public string stockName { get; set; }
		/// <summary>
        /// 冻结数量
        /// </summary>
        public int frozenQty { get; set; }
		/// <summary>
        /// 解冻数量
        /// </summary>
        public int unfrozenQty { get; set; }
		/// <summary>
        /// 日初持仓
        /// </summary>
        public int beginQty { get; set; }
		/// <summary>
        /// 日内累计买入量
        /// </summary>
        public int realBuyQty { get; set; }
		/// <summary>
        /// 日内累计卖出量
        /// </summary>
        public int realSellQty { get; set; }
		/// <summary>
        /// 买卖标志
        /// </summary>
        public string direction { get; set; }
		/// <summary>
        /// 持仓日期
        /// </summary>
        public string positionDate { get; set; }
		/// <summary>
        /// 投保标志
        /// </summary>
        public string hedgeFlag { get; set; }
		/// <summary>
        /// 昨日持仓
        /// </summary>
        public int ydPosition { get; set; }
		/// <summary>
        /// 多头冻结
        /// </summary>
        public int longFrozen { get; set; }
		/// <summary>
        /// 空头冻结
        /// </summary>
        public int shortFrozen { get; set; }
		/// <summary>
        /// 占用保证金
        /// </summary>
        public double useMargin { get; set; }
		/// <summary>
        /// 持仓成本
        /// </summary>
        public double positionCost { get; set; }
		/// <summary>
        /// 持仓盈亏
        /// </summary>
        public double positionProfit { get; set; }
		/// <summary>
        /// 平仓盈亏
        /// </summary>
        public double closeProfit { get; set; }
		/// <summary>
        /// 开仓量
        /// </summary>
        public int openVolume { get; set; }
		/// <summary>
        /// 开仓总金额
        /// </summary>
        public double openAmount { get; set; }
		/// <summary>
        /// 平仓量
        /// </summary>
        public int closeVolume { get; set; }
		/// <summary>
        /// 平仓总金额
        /// </summary>
        public double closeAmount { get; set; }
		/// <summary>
        /// 今日持仓
        /// </summary>
        public int todayPosition { get; set; }
		/// <summary>
        /// 逐日盯市平仓盈亏
        /// </summary>
        public double closeProfitByDate { get; set; }
		/// <summary>
        /// 逐笔对冲平仓盈亏
        /// </summary>
        public double closeProfitByTrade { get; set; }
		/// <summary>
        /// 当前持仓数量(期权持仓数量)
        /// </summary>
        public double holdQty { get; set; }
		/// <summary>
        /// 已成开仓/买入数量
        /// </summary>
        public double realOpenQty { get; set; }
		/// <summary>
        /// 已成平仓/卖出数量
        /// </summary>
        public double realDropQty { get; set; }
		/// <summary>
        /// 委托平仓/卖出数量
        /// </summary>
        public double entrustDropQty { get; set; }
		/// <summary>
        /// 开仓均价/买入均价
        /// </summary>
        public double openAvgPrice { get; set; }
		/// <summary>
        /// 日内买入均价
        /// </summary>
        public double buyAvgQty { get; set; }
		/// <summary>
        /// 摊薄后成本
        /// </summary>
        public double avgIncomeBalance { get; set; }
		/// <summary>
        /// 行权盈亏
        /// </summary>
        public double exerciseIncome { get; set; }
		/// <summary>
        /// 担保品使用量
        /// </summary>
        public double dutyUsedBail { get; set; }
        /// <summary>
        /// 股东帐号
        /// </summary>
        public string stockAccount { get; set; }
		/// <summary>
        /// 外部账号
        /// </summary>
        public string extAcct { get; set; }
    }
}
