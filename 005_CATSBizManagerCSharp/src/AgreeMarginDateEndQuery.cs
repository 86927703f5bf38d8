using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Request for the contract terms that are available per credit type and kind. It pages with
    /// positionStr and requestNum.
    /// </summary>
    public class AgreeMarginDateEndQueryReq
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
        /// 类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 
        /// 定位序列
        /// </summary>
        public string positionStr { get; set; }

        /// <summary>
        /// 
        /// 请求笔数
        /// </summary>
        public int requestNum { get; set; }

    }

    /// <summary>
    /// Row giving a term for each credit type and kind. compactTerm is an int here, unlike the
    /// string term held in contract rows.
    /// </summary>
    public class AgreeMarginDateEndQueryRsp
    {
        /// <summary>
        /// 
        /// 授信类型
        /// </summary>
        public string creditType { get; set; }

        /// <summary>
        /// 
        /// 类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 
        /// 约定期限
        /// </summary>
        public int compactTerm { get; set; }
    }
}
