/*
 * Plain data holder for one trade record: symbol, side, order and trade numbers, quantity, price,
 * time, trade type, date and node, with no behaviour or checks.
 */
namespace WCATSWPF.ViewModel.TCA
{
    // TCAEOSTradeModel.cs
    public class TCAEOSTradeModel
    {
        public string Symbol { get; set; }            // 标的
        public string TradeSide { get; set; }         // 交易方向
        public string OrderNo { get; set; }           // 订单号
        public string TradeNo { get; set; }           // 成交编号
        public long Quantity { get; set; }            // 该笔成交数量（/股（张））
        public double Price { get; set; }          // 价格（成交价）
        /// <summary>
        /// Time is an int while Date is a string, so callers convert each one separately.
        /// </summary>
        public int Time { get; set; }                 // 时间（成交时间）
        public string TradeType { get; set; }         // 成交方式
        public string Date { get; set; }              // 委托日期
        public string Node { get; set; }              // 节点
    }

}
