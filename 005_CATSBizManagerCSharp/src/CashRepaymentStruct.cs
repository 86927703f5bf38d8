/*
 * Request and response fields for a cash repayment: the request names the account, currency,
 * amount, repayment mode and target contracts, and the response carries the amount that occurred.
 */
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public class CashRepaymentReqField
    {
        public string acctType;                //账户类型
        public string acct;                   //账户
        public string moneyType;            //还款币种
        public string payType;              //直接指定还款方式
        public double occurBalance;           //发生金额
        public string compactId;                //合同ID
        public string cashgroupProp;        //指定待还款现金组最小资产属性
        public string repayType;                 //还款方式 整合前1-全部还款 2-分实质还款 3-整合后
        /// <summary>
        /// A string of contract IDs, separate from the single compactId above.
        /// </summary>
        public string compactIdStr;                 //合约ID字符串
        public string pendfareIdStr;                //定位串
    }

    public class CashRepaymentRspField
    {
        public double occurBalance;           //发生金额
    }
}
