/*
 * Holds one credit quota application record for binding and turns its stored code strings into
 * display text. The same strings "1" and "2" serve both as status codes and as application type
 * codes, so the text a code gets depends only on which static method it is passed to. Of the
 * record's properties only applyStatus raises change notification; applyStatusText and
 * applyTypeText are plain auto-properties that nothing here fills. EvalCacheInfo is a separate
 * two-value holder with no logic.
 */
using System;

namespace WCATSWPF.ViewModel.Trade
{
    public class CreditQuotaApplyEx : Common.BindableBase
    {
        //额度申请类别
        public const String ApprovalPending = "1";//待审批
        public const String HadApproval = "2";//已审批
        public const String HadCancel = "3";//已撤销
        public const String HadStaleDated = "4";//已过期
        public const String HadCreditExtension = "5";//已授信
        public const String Reject = "6";//已拒绝

        public const String QuotaApplication = "1";//额度申请
        public const String QuotaAdjust = "2";//额度调整

        public String applyType { get; set; }//申请类别
        public double finApplyQuota { get; set; }//融资申请额度
        public double sloApplyQuota { get; set; }//融券申请额度
        public double totalApplyQuota { get; set; }//总申请额度
        public double finAuditQuota { get; set; }//融资审核额度
        public double sloAuditQuota { get; set; }//融券审核额度
        public double totalAuditQuota { get; set; }//已授权额度

        private String _applyStatus;
        public String applyStatus //申请状态
        {
            get { return _applyStatus; }
            set { UpdateProperty(ref _applyStatus, value); }
        }

        public Int32 validDate { get; set; }//授信期限
        public String remark { get; set; }//备注

        public String applyStatusText { get; set; }
        public String applyTypeText { get; set; }
        //------------------------------------
        //             辅助字段
        //-------------------------------------
        //静态 文本转换
        public static String GetapplyTypeText(String type)
        {
            switch (type)
            {
                case QuotaApplication: return "额度申请";
                case QuotaAdjust: return "额度调整";
                // Any code other than "1" or "2", including null, is returned unchanged, so an
                // unknown code shows as itself; GetApplyStatusText does the same for codes outside
                // "1" to "6".
                default: return type;
            }
        }
        public static String GetApplyStatusText(String type)
        {
            switch (type)
            {
                case ApprovalPending: return "待审批";
                case HadApproval: return "已审批";
                case HadCancel: return "已撤销";
                case HadStaleDated: return "已过期";
                case HadCreditExtension: return "已授信";
                case Reject: return "已拒绝";
                default: return type;
            }
        }
    }

    public class EvalCacheInfo
    {
        public bool IsPass { get; set; }
        public int RiskGrade { get; set; }
    }
}
