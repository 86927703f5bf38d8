using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Request for the rates of a single contract setup. Unlike LoanSharesRatioQueryReq it does not
    /// page, and compactTerm is an int here where the response rows hold it as a string.
    /// </summary>
    public class LoanSharesRatioQueryNewReq
    {
        /// <summary>
        /// 
        /// 账户类型
        /// </summary>
        public string acctType { get; set; }

        /// <summary>
        /// 
        /// 账户
        /// </summary>
        public string acct { get; set; }

        /// <summary>
        /// 
        /// 授信类型
        /// </summary>
        public string creditType { get; set; }

        /// <summary>
        /// 
        /// 交易类型
        /// </summary>
        public string tradeType { get; set; }

        /// <summary>
        /// 
        /// 证券代码
        /// </summary>
        public string symbol { get; set; }

        /// <summary>
        /// 
        /// 约定期限
        /// </summary>
        public int compactTerm { get; set; }
    }

    /// <summary>
    /// A single rate result with no security key. The caller has to keep the request that produced
    /// it in order to know which security and term it belongs to.
    /// </summary>
    public class LoanSharesRatioQueryNewRsp
    {
        /// <summary>
        /// 
        /// 融资利息费率
        /// </summary>
        public double fareRatio { get; set; }

        /// <summary>
        /// 
        /// 融资利息应续费率
        /// </summary>
        public double subFareRatio { get; set; }

        /// <summary>
        /// 
        /// 融资罚息利率
        /// </summary>
        public double fineRatio { get; set; }

        /// <summary>
        /// 
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 
        /// 合约展期标识
        /// </summary>
        public string postponeFlag { get; set; }
    }
}
