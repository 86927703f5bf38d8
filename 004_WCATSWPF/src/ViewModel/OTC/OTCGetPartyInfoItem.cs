namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// OTC-48054(每实体每场所交易权限查询)返回model
    /// </summary>
    public class OTCGetPartyInfoItem
    {
        /// <summary>
        /// 交易主体代码 IToken 3400
        /// </summary>
        public string PARTY_ID { get; set; } = string.Empty;

        /// <summary>
        /// 交易主体名称 IToken 3401
        /// </summary>
        public string PARTY_NAME { get; set; } = string.Empty;

        /// <summary>
        /// 报价权重 IToken 3402
        /// </summary>
        public string WEIGHT { get; set; } = string.Empty;

        /// <summary>
        /// xml格式中DATA字段 IToken 3403
        /// </summary>
        public string DATA { get; set; } = string.Empty;

        /// <summary>
        /// 系统登陆 IToken 5666
        /// </summary>
        public string USERID { get; set; } = string.Empty;
    }
}
