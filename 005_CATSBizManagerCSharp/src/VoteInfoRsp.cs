using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// The flag for allowing abstention is an int, not a bool, and dates are ints.
    /// </summary>
    public class VoteInfoRsp
    {
        /// <summary>
        /// 表决议序号
        /// </summary>
        public string voteCode;
        /// <summary>
        /// 证券代码
        /// </summary>
        public string symbol;
        /// <summary>
        /// 会议序号
        /// </summary>
        public string meetingCode;
        /// <summary>
        /// 会议名称
        /// </summary>
        public string meetingName;
        /// <summary>
        /// 表决议案序号
        /// </summary>
        public string motionCode;
        /// <summary>
        /// 表决议案名称
        /// </summary>
        public string motionName;
        /// <summary>
        /// 表决议案类型
        /// </summary>
        public string motionType;
        /// <summary>
        /// 是否允许弃权
        /// </summary>
        public int alloweAbstention;
        /// <summary>
        /// 开始日期
        /// </summary>
        public int beginDate;
        /// <summary>
        /// 结束日期
        /// </summary>
        public int endDate;
    }
}
