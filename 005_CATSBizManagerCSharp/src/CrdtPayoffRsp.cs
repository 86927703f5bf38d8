using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// limitDays is a string, so it has to be parsed before any date arithmetic.
    /// </summary>
    public class CrdtPayoffRsp
    {
        /// <summary>
        /// 账户
        /// </summary>
        public string account;
        /// <summary>
        /// 申请日期
        /// </summary>
        public string applyDate;
        /// <summary>
        /// 指令种类
        /// </summary>
        public string dictateType;
        /// <summary>
        /// 指令状态
        /// </summary>
        public string dictateStatus;
        /// <summary>
        /// 受限天数
        /// </summary>
        public string limitDays;
    }
}
