using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Quantities are longs, with a separate quota for the KCB board.
    /// </summary>
    public class IPOQtyItem
    {
        /// <summary>
        /// 交易市场
        /// </summary>
        public string exchange;
        /// <summary>
        /// 可申购数量
        /// </summary>
        public long qty;
        /// <summary>
        /// 科创板可申购数量
        /// </summary>
        public long qtyKCB;
    }
    /// <summary>
    /// Here qty is an int, unlike the long used in IPOQtyItem.
    /// </summary>
    public class NewSharesEquityQtyItem
    {
        /// <summary>
        /// 交易市场
        /// </summary>
        public string exchange;
        /// <summary>
        /// 股票配售额度
        /// </summary>
        public int qty;
    }
}
