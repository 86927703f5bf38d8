using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Request to transfer collateral securities. entrustAmount is a string even though it holds a
    /// quantity, so the caller formats the number, and entrustBs gives the direction of the
    /// transfer.
    /// </summary>
    public class AssureSecurityTransferReq
    {
        /// <summary>
        /// 
        /// 账户
        /// </summary>
        public string acct { get; set; }

        /// <summary>
        /// 席位号
        /// </summary>
        public string seatNo { get; set; }

        /// <summary>
        /// 
        /// 账户类型
        /// </summary>
        public string acctType { get; set; }

        /// <summary>
        /// 
        /// 股东
        /// </summary>
        public string stockAcct { get; set; }

        /// <summary>
        /// 
        /// 股东账户类型
        /// </summary>
        public string stockAcctType { get; set; }

        /// <summary>
        /// 
        /// 证券代码
        /// </summary>
        public string symbol { get; set; }

        /// <summary>
        /// 
        /// 划转数量
        /// </summary>
        public string entrustAmount { get; set; }

        /// <summary>
        /// 
        /// 买卖方向
        /// </summary>
        public string entrustBs { get; set; }
    }

    /// <summary>
    /// Holds only the order number; the caller matches it against later queries to follow the
    /// transfer.
    /// </summary>
    public class AssureSecurityTransferRsp
    {
        /// <summary>
        /// 
        /// 委托编号
        /// </summary>
        public string entrustNo { get; set; }

    }
}
