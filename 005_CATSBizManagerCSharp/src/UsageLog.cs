namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 使用日志
    /// </summary>
    public class UsageLog
    {
        ///<summary>
        ///请求类型 
        ///</summary>
        public string reqType { get; set; }
        /// <summary>
        /// CATS账户 
        /// </summary>
        public string catsAcct { get; set; }
        /// <summary>
        /// 账户类型 
        /// </summary>
        public string acctType { get; set; }
        /// <summary>
        /// 账户 
        /// </summary>
        public string acct { get; set; }
        /// <summary>
        /// 项目类型 功能"FUNC"  按钮代码"BUTTON"
        /// </summary>
        public string itemType { get; set; }
        /// <summary>
        /// 项目代码 功能代码
        /// </summary>
        public string itemCode { get; set; }
        /// <summary>
        /// 结束状态 Done(正常) Failed(异常)
        /// </summary>
        public string terminateState { get; set; }
        /// <summary>
        /// 使用日期  transdate=now()无须赋值
        /// </summary>
        public string useddate { get; set; }
        /// <summary>
        /// 使用次数
        /// </summary>
        public string usedCount { get; set; }
        /// <summary>
        /// 扩展参数
        /// </summary>
        public string paramExt { get; set; }
    }
    /// <summary>
    /// 使用日志明细
    /// </summary>
    public class UsageLogDetail
    {
        /// <summary>
        /// CATS账户
        /// </summary>
        public string catsAcct { get; set; }
        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType { get; set; }
        /// <summary>
        /// 账户
        /// </summary>
        public string acct { get; set; }
        /// <summary>
        /// 项目类型 功能"FUNC"  按钮代码"BUTTON"
        /// </summary>
        public string itemType { get; set; }
        /// <summary>
        /// 项目代码 功能代码
        /// </summary>
        public string itemCode { get; set; }
        /// <summary>
        /// 结束状态 Done(正常) Failed(异常)
        /// </summary>
        public string terminateState { get; set; }
        /// <summary>
        /// 扩展参数
        /// </summary>
        public string paramExt { get; set; }
    }
}
