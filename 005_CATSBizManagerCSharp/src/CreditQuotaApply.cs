/*
 * Holds one margin-trading credit quota application: the requested and approved financing and
 * securities-lending quotas with their totals, plus a status, a validity date and a remark.
 */
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    #region 增值服务-融资融券咨询申请额度申请
    public class CreditQuotaApply
    {
        public string applyType;              //申请类型
        public double finApplyQuota;          //融资申请额度
        public double sloApplyQuota;          //融券申请额度
        /// <summary>
        /// The totals are stored as given and are not computed from the two parts.
        /// </summary>
        public double totalApplyQuota;        //合计申请额度
        public double finAuditQuota;          //融资审批额度
        public double sloAuditQuota;          //融券审批额度
        public double totalAuditQuota;        //合计审批额度
        public string applyStatus;            //申请状态
        public int validDate;                 //有效日期
        public string remark;                 //备注
    }
    #endregion
}
