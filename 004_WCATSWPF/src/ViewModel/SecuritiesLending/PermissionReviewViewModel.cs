/*
 * Two plain data holders with auto-properties only. PermissionReviewViewModel raises no
 * notifications, and its ConfirmParams property is a string, not an instance of the ConfirmParams
 * class declared beside it.
 */
namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class PermissionReviewViewModel : BaseViewModel
    {
        public string FundAccount { get; set; }
        public string AcctType { get; set; }
        public string TaskStatus { get; set; }
        public string TaskId { get; set; }
        public string TrdDate { get; set; }
        public string CommitTime { get; set; }
        public string ConfirmParams { get; set; }
    }

    public class ConfirmParams
    {
        public string ParamNo { get; set; }
        public string ParamName { get; set; }
        public string checkSlQuota { get; set; }
        public string ParamValue { get; set; }
    }
}
