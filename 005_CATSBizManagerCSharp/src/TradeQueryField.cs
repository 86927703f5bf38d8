namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 成交查询字段
    /// </summary>
    public class TradeQueryField
    {
		/// <summary>
        /// 构造函数
        /// </summary>
        public TradeQueryField()
        {
            // String filters start empty rather than null; acctType, acct and status are not set
            // here and stay null until the caller assigns them.
            symbol = "";
            tradeSide = "";
            orderNo = "";
            tradeNo = "";
            index = 0;
            // Defaults fetch the first page of 100 rows, newest first; index is a zero-based
            // offset and queryCnt should stay at or below 1000.
            queryCnt = 100;
            isDesc = true;
        }
		/// <summary>
        /// 账号类型
        /// </summary>
        public string acctType { get; set; }
        /// <summary>
        /// 交易账号
        /// </summary>
        public string acct { get; set; }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string symbol {get; set; }
        /// <summary>
        /// 委托编号
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 买卖方向 （BUY:买入 SELL:卖出）
        /// </summary>
        public string tradeSide { get; set; }
        /// <summary>
        /// 成交编号
        /// </summary>
        public string tradeNo { get; set; }
        /// <summary>
        /// 按委托状态过滤
        /// </summary>
        public int filterByStatus { get; set; }
        /// <summary>
        /// 状态值(同OrderStatus)
        /// </summary>
        public string status { get; set; }
        /// <summary>
        ///  查询条数偏移量 从0开始
        /// </summary>
        public int index { get; set; }
        /// <summary>
        /// 查询记录条数, 不超过1000
        /// </summary>
        public int queryCnt { get; set; }
		/// <summary>
        /// 是否降序
        /// </summary>
        public bool isDesc { get; set; }
    }
}
