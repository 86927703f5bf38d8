namespace CATSBizManager_CSharp
{
    /// <summary>
    /// All fields are plain strings with no validation; confirmTime and version numbers stay
    /// unparsed, so ordering or comparison needs explicit parsing by the caller.
    /// </summary>
    public class AgreementVersionInfo
    {
        /// <summary>
        /// cats资金账号
        /// </summary>
        public string catsAcct { get; set; }

        /// <summary>
        /// 协议版本号
        /// </summary>
        public string agreementVersion { get; set; }

        /// <summary>
        /// 客户端版本号
        /// </summary>
        public string clientVersion { get; set; }

        /// <summary>
        /// 服务端版本号
        /// </summary>
        public string serverVersion { get; set; }

        /// <summary>
        /// apama版本号
        /// </summary>
        public string apamaVersion { get; set; }

        /// <summary>
        /// 地址信息
        /// </summary>
        public string addressStr { get; set; }

        /// <summary>
        /// 内网ip地址
        /// </summary>
        public string innerIp { get; set; }

        /// <summary>
        /// 公网ip地址
        /// </summary>
        public string publicIp { get; set; }

        /// <summary>
        /// mac地址集合
        /// </summary>
        public string macsStr { get; set; }

        /// <summary>
        /// 确认协议时间
        /// </summary>
        public string confirmTime { get; set; }
    }
}
