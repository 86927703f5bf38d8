using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Request for credit contracts over a date range. The note on acctType says an empty value
    /// falls back to a matching ordinary account, and futures accounts cannot be queried that way.
    /// </summary>
    public class QueryCreditCompactReq
    {
        /// <summary>
        /// 账户
        /// </summary>
        public string acct { get; set; }
        /// <summary>
        /// 账户类型
        /// 为空时：使用符合条件的普通账户（不能查期货账户）
        /// </summary>
        public string acctType { get; set; }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string symbol { get; set; }
        /// <summary>
        /// 合约种类
        /// </summary>
        public string compactType { get; set; }
        /// <summary>
        /// 开始日期
        /// </summary>
        public string beginDate { get; set; }
        /// <summary>
        /// 结束日期
        /// </summary>
        public string endDate { get; set; }
        /// <summary>
        /// 定位串
        /// </summary>
        public string positionStr { get; set; }
        /// <summary>
        /// 请求笔数
        /// </summary>
        public int requestNum { get; set; }
        /// <summary>
        /// 合约展期状态
        /// </summary>
        public string compactPostponeStatus { get; set; }
    }

    public class QueryCreditCompactRsp
    {
        /// <summary>
        /// 定位串
        /// </summary>
        public string positionStr { get; set; }

        /// <summary>
        /// Keyed by string, so a second contract with the same key must be assigned through the
        /// indexer, because Add would throw. The dictionary starts empty, never null.
        /// </summary>
        public Dictionary<string, CreditCompact> m_Compacts = new Dictionary<string, CreditCompact>();

    }
}
