namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 柜台账户验证时收集短信验证码，图形验证码，联系方式
    /// </summary>
    public class ESLoginAcctContactReq
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType { get; set; } = string.Empty;
        /// <summary>
        /// 账户
        /// </summary>
        public string acct { get; set; } = string.Empty;
        /// <summary>
        /// 密码
        /// </summary>
        public string password { get; set; } = string.Empty;
        /// <summary>
        /// 联系方式
        /// </summary>
        public string contact { get; set; } = string.Empty;
        /// <summary>
        /// 图形验证码，短信验证码, 图形验证码&短信验证码, 不需要验证码
        /// </summary>
        public string loginParam { get; set; } = string.Empty;

    }
}
