/*
 * Plain data carriers for the forced-liquidation algorithm service: one request starts a
 * liquidation for an account, symbol, target quantity and side, and the other commits an algorithm
 * instance with its parameters.
 */
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    #region 强平算法服务初始工作
    /// <summary>
    /// 强平算法服务初始工作
    /// </summary>
    public class StartAlgoClosePositionParamReq
    {
        public string account;                  /* 账户 */
        public string accountType;              /* 账户类型 */
        public string symbolFull;               /* 证券代码 */
        public string targetQty;                /* 目标数量 */ 
        public string tradeSide;                /* 强平方向 */ 
    }
    public class CommitAlgoInstanceParamReq
    {
        public string acct;                     /* 账户 */
        public string acctType;                 /* 账户类型 */
        public string algoId;                   /* 算法ID */
        public string algoInstanceId;           /* 交易实例ID */
        public string stockAccount;             /* 股东账户 */
        public string compactIdStr;             /* 合同串 */
        public string cashgroupProp;            /*指定待还款现金组最小资产属性*/
        /// <summary>
        /// Created empty for every instance, so callers can add key-value entries straight away
        /// without building the dictionary first.
        /// </summary>
        public Dictionary<string, string> param = new Dictionary<string, string>();     /* 参数Key-Value形式 "交易市场;证券代码;委托数量;买卖方向;委托价格;最小成交金额;算法代码;正股";*/
    }
    #endregion
}
