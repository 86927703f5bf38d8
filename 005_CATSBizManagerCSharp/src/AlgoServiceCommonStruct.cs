/*
 * Two response shapes for the historical-instruction query named in the region title:
 * GYBBHisInstance holds one instruction's account, symbol, side, date range and status, and
 * GYBBHisFilledQtyDetail holds one date's filled quantity.
 */
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    #region 查询算法历史指令个股博弈前10成交分布返回包 GC00381132
    public class GYBBHisInstance
    {
        public string acctType { get; set; }        /* 账户类型 */
        public string acct { get; set; }            /* 账户 */
        public string symbol { get; set; }          /* 证券代码 */
        public long targetQty { get; set; }         /* 目标金额 */
        public string type { get; set; }            /* 博弈买卖方向 */
        /// <summary>
        /// Dates here are held as int, not as string.
        /// </summary>
        public int beginDate { get; set; }          /* 博弈开始日期 */
        public int endDate { get; set; }            /* 博弈结束日期 */
        public string status { get; set; }         /* 当前博弈状态 */
        public double upLimitPrice { get; set; }    /* 涨停价 */
        public string reservedParam { get; set; }   /* 预留参数 */
    }
    public class GYBBHisFilledQtyDetail
    {
        public long filledQty { get; set; }          /* 当前成交*/
        public int date { get; set; }                /* 当前交易日期*/
    }
    #endregion
}
