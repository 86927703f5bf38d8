using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Request for per-security financing and lending rates. positionStr and requestNum page the
    /// results. The caller passes back the positionStr of the last row received to get the next
    /// page, with at most requestNum rows per page.
    /// </summary>
    public class LoanSharesRatioQueryReq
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
        /// 证券代码
        /// </summary>
        public string symbol { get; set; }

        /// <summary>
        /// 
        /// 查询方式
        /// </summary>
        public string queryMode { get; set; }

        /// <summary>
        /// 
        /// 定位串
        /// </summary>
        public string positionStr { get; set; }

        /// <summary>
        /// 
        /// 请求笔数
        /// </summary>
        public int requestNum { get; set; }
    }

    /// <summary>
    /// One rate row per exchange and stock code. The financing side and the lending side each carry
    /// their own status, so a security can be open for one and not the other.
    /// </summary>
    public class LoanSharesRatioQueryRsp
    {
        /// <summary>
        /// 
        /// 市场
        /// </summary>
        public string exchange { get; set; }

        /// <summary>
        /// 
        /// 证券代码
        /// </summary>
        public string stockCode { get; set; }

        /// <summary>
        /// 
        /// 融资标的状态
        /// </summary>
        public string finStatus { get; set; }

        /// <summary>
        /// 
        /// 融资利息费率
        /// </summary>
        public double fareRatio { get; set; }

        /// <summary>
        /// 
        /// 融资应续利息费率
        /// </summary>
        public double subFareRatio { get; set; }

        /// <summary>
        /// 
        /// 融资罚息利率
        /// </summary>
        public double fineRatio { get; set; }

        /// <summary>
        /// 
        /// 融券费率
        /// </summary>
        public double sloRatio { get; set; }

        /// <summary>
        /// 
        /// 融券标的状态
        /// </summary>
        public string sloStatus { get; set; }

        /// <summary>
        /// 
        /// 管理机构
        /// </summary>
        public string companyNo { get; set; }
    }
}
