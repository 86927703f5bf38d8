namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 委托查询字段
    /// </summary>
    public class OrderQueryField
    {
        /// <summary>
        /// Sets the same paging defaults as the trade query: offset 0, 100 rows, descending order.
        /// </summary>
        public OrderQueryField()
        {
            // Filter strings start empty instead of null. filterByCorrType and filterByCorrId
            // default to false, so corrType and corrId stay empty until a filter flag is turned
            // on.
            symbol = "";
            tradeSide = "";
            orderNo = "";
            corrType = "";
            corrId = "";
            portfolioId = "";
            // To page through results, advance index by queryCnt, for example 0, 100, 200; keep
            // queryCnt at or below 1000.
            index = 0;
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
        public string symbol { get; set; }
        /// <summary>
        /// 买卖方向 （BUY:买入 SELL:卖出）
        /// </summary>
        public string tradeSide { get; set; }
        /// <summary>
        /// 委托编号
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 按委托状态过滤
        /// </summary>
        public int filterByStatus { get; set; }
        /// <summary>
        /// 状态值(同OrderStatus)
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 是否按关联业务类型过滤
        /// </summary>
        public bool filterByCorrType { get; set; }
        /// <summary>
        /// 关联业务类型
        /// </summary>
        public string corrType { get; set; }
        /// <summary>
        /// 是否按关联业务标识过滤
        /// </summary>
        public bool filterByCorrId { get; set; }
        /// <summary>
        /// 关联业务标识
        /// </summary>
        public string corrId { get; set; }
        /// <summary>
        /// 投资组合标识
        /// </summary>
        public string portfolioId { get; set; }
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
