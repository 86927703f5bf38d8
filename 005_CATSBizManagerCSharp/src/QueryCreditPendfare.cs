/*
 * Paged response for the margin contract interest roll-over trial query: a position string plus
 * rows, each describing one pending-fee record with its contract, accounts, fee type and amounts.
 */
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    #region InstalmentQueryModel 增值服务-融资融券合约利息当日滚算试算查询结构
    public class QueryCreditPendfareRsp
    {
        public string positionStr;               /*定位串*/
        public List<QueryCreditPendfareRspItem> items;
        /// <summary>
        /// The constructor creates the list, so callers can append rows at once.
        /// </summary>
        public QueryCreditPendfareRsp()
        {
            items = new List<QueryCreditPendfareRspItem>();
        }
    }
    public class QueryCreditPendfareRspItem
    {
        public string init_date;            /*发生(成交)日期*/
        public string pendfare_id;          /*费用日清id*/
        public string branch_no;            /*机构*/
        public string exchange_type;        /*市场*/
        public string stock_code;           /*证券代码*/
        public string client_id;            /*资金账户*/
        public string stock_account;        /*股东账户*/
        public string stock_type;           /*证券类型*/
        public string fund_account;         /*资金账户*/
        public string compact_id;           /*合约编号*/
        public string pendfare_type;        /*费用类型*/
        public string money_type;           /*资产属性*/
        public string cashgroup_no;         /*现金组*/
        /// <summary>
        /// Amounts are kept as strings, unlike the double amounts in most other records, so any
        /// arithmetic on them needs parsing first.
        /// </summary>
        public string total_pend_fare;      /*费用总额*/
        public string pend_fare;            /*费用余额或发生金额*/
    }
    #endregion
}
