namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 查询融资成本利率请求结构体
    /// </summary>
    public class InterestRateQueryRequestReqField
    {
        /// <summary>
        /// 报文序列
        /// </summary>
        public string requestId;

        /// <summary>
        /// cats账号
        /// </summary>
        public string catsAcct;

        /// <summary>
        /// cats账号对应的token
        /// </summary>
        public string catsToken;

        /// <summary>
        /// 级基金账户帐户类别
        /// </summary>
        public string acctType;

        /// <summary>
        /// 客户号(资金账号)
        /// </summary>
        public string acct;

        /// <summary>
        /// 账户编码(信用账户编号）
        /// </summary>
        public string wealth_account;

        /// <summary>
        /// 合约渠道(1-线上申报 2-线下申报)
        /// </summary>
        public int compact_src;

        /// <summary>
        /// 合约类型
        /// 1（融资融券交易）
        /// 2（约定购回交易）
        /// 3（转融通融入）
        /// </summary>
        public int compact_type;

        /// <summary>
        /// 合约证券代码
        /// </summary>
        public string symbol;

        /// <summary>
        /// 委托方式
        /// 1-约定式，2-定式。约定式会在符合条件的情况下自动续期，定式不会自动续期，到期确认购回。
        /// </summary>
        public string entrust_way;
    }
}
