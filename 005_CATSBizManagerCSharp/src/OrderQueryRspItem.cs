using System;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 委托查询响应项
    /// </summary>
    public class OrderQueryRspItem
    {
		/// <summary>
        /// 证券代码
        /// </summary>
        public string symbol { get; set; }
		/// <summary>
        /// 委托数量(期权组合委托时为组合数量)
        /// </summary>
        public int orderQty { get; set; }
		/// <summary>
        /// 委托价格
        /// </summary>
        public double orderPrice { get; set; }
		/// <summary>
        /// 买卖方向 （BUY:买入 SELL:卖出）
        /// </summary>
        public string tradeSide { get; set; }
		/// <summary>
        /// 委托类型
        /// </summary>
        public string orderType { get; set; }
		/// <summary>
        /// 委托参数
        /// </summary>
        public string orderParam { get; set; }
		/// <summary>
        /// 委托编号
        /// </summary>
        public string orderNo { get; set; }
		/// <summary>
        /// 成交数量
        /// </summary>
        public int filledQty { get; set; }
		/// <summary>
        /// 成交均价
        /// </summary>
        public double avgPrice { get; set; }
		/// <summary>
        /// 已撤数量
        /// </summary>
        public int cancelQty { get; set; }
		/// <summary>
        /// 委托时间
        /// </summary>
        public DateTime orderTime { get; set; }
		/// <summary>
        /// 委托状态
        /// </summary>
        public int status { get; set; }
		/// <summary>
        /// 关联业务类型
        /// </summary>
        public string corrType { get; set; }
		/// <summary>
        /// 关联业务标识
        /// </summary>
        public string corrId { get; set; }
		/// <summary>
        /// 错误文本
        /// </summary>
        public string text { get; set; }
		/// <summary>
        /// CATS账户
        /// </summary>
        public string catsAcct { get; set; }
		/// <summary>
        /// 投资组合标识
        /// </summary>
        public string portfolioId { get; set; }
		/// <summary>
        /// 最近一次事件时间
        /// </summary>
        public DateTime lastTime { get; set; }
		/// <summary>
        /// 备注
        /// </summary>
        public string remarks { get; set; }
		/// <summary>
        /// 客户端委托号
        /// </summary>
        public string clOrderNo { get; set; }
		/// <summary>
        /// 交易所委托号
        /// </summary>
        public string counterOrderNo { get; set; }
		/// <summary>
        /// 交易所成交编号
        /// </summary>
        public string counterTradeNo { get; set; }
		/// <summary>
        /// 最新成交数量(需要订阅)
        /// </summary>
        public Int64 lastFilledQty { get; set; }
		/// <summary>
        /// 最新成交均价(需要订阅)
        /// </summary>
        public double lastAvgPrice { get; set; }
		/// <summary>
        /// 流水记录的版本标识(需要订阅)
        /// </summary>
        public string version { get; set; }
		/// <summary>
        /// 业务参数队列(json格式)(需要订阅)
        /// </summary>
        public string payload { get; set; }
		/// <summary>
        /// 委托流水记录
        /// </summary>
        public string originalOrderNo { get; set; }
		/// <summary>
        /// 账号类型
        /// </summary>
        public string acctType { get; set; }
		/// <summary>
        /// 交易账户
        /// </summary>
        public string acct { get; set; }
		/// <summary>
        /// 交易日 yyyyMMdd
        /// </summary>
        public string tradeDate { get; set; }
		/// <summary>
        /// 股东账户
        /// </summary>
        public string stockAcct { get; set; }
		/// <summary>
        /// 外部账号
        /// </summary>
        public string extAcct { get; set; }
    }
}
