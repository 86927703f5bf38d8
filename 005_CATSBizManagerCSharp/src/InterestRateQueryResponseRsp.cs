namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 查询融资成本利率
    /// </summary>
    public class InterestRateQueryResponseRsp
    {
        /// <summary>
        /// 报文序列
        /// </summary>
        public string requestId;

        /// <summary>
        /// 客户融资成本利率
        /// </summary>
        public double compact_rate;

        /// <summary>
        /// 逾期划转违约金利率
        /// 提前购回利息利率
        /// </summary>
        public double fine_intr_rate;

        /// <summary>
        /// 融资成本利率来源
        /// 1-柜台定制融资利率降序匹配取最小值
        /// 2-场外期权账户融资成本利率，非场外期权账户则返回柜台定制融资利率降序匹配取最小值
        /// </summary>
        public int compact_rate_src;

        /// <summary>
        /// 提前购回利率
        /// </summary>
        public double preintr_repay_rate;

        /// <summary>
        /// 错误码
        /// </summary>
        public string errorCode;

        /// <summary>
        /// 错误信息
        /// </summary>
        public string errorMsg;
    }
}
