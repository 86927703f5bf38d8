namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 成交查询响应项
    /// </summary>
    public class TradeQueryRspItem
    {
		/// <summary>
        /// 证券代码
        /// </summary>
        public string symbol { get; set; }
		/// <summary>
        /// 买卖方向 0:买进 1:卖出
        /// </summary>
        public string tradeSide { get; set; }
		/// <summary>
        /// 委托编号
        /// </summary>
        public string orderNo { get; set; }
		/// <summary>
        /// 成交编号
        /// </summary>
        public string tradeNo { get; set; }
		/// <summary>
        /// 成交数量
        /// </summary>
        public int quantity { get; set; }
		/// <summary>
        /// 成交价格
        /// </summary>
        public double price { get; set; }
		/// <summary>
        /// 成交时间 yyyyMMdd HH:mm:ss
        /// </summary>
        public string time { get; set; }
		/// <summary>
        /// 成交类型
        /// </summary>
        public string tradeType { get; set; }
		/// <summary>
        /// 股东代码
        /// </summary>
        public string stockAcct { get; set; }
    }
}
