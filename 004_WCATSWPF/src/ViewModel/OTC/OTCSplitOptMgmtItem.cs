/*
 * Plain data items for split-order operations: an unallocated-order query, a finished-status query
 * and a split instruction. Each is keyed by ACCTTYPE and ACCT. Every property is a string that
 * starts empty rather than null, and there is no change notification.
 */
namespace WCATSWPF.ViewModel.OTC
{
    public class OTCGetSplitUnallocatedItem
    {
        public string ACCTTYPE { get; set; } = string.Empty;
        public string ACCT { get; set; } = string.Empty;
        public string ORDER_DATE { get; set; } = string.Empty;
        public string CONTRACT_ID { get; set; } = string.Empty;
        public string CASH_ACCT_ID { get; set; } = string.Empty;
        public string PD_SUB_CLASS { get; set; } = string.Empty;
        public string TRADE_TYPE { get; set; } = string.Empty;
        public string OCFLAG { get; set; } = string.Empty;
        public string LS { get; set; } = string.Empty;
        public string M_TYPE { get; set; } = string.Empty;
        public string A_TYPE { get; set; } = string.Empty;
        public string I_CODE { get; set; } = string.Empty;
        /// <summary>
        /// Carries all the order ids in one string rather than a collection.
        /// </summary>
        public string ORDER_ID_LIST { get; set; } = string.Empty;
    }

    public class OTCGetSplitFinishedItem
    {
        public string ACCTTYPE { get; set; } = string.Empty;
        public string ACCT { get; set; } = string.Empty;
        public string FINISHED_STATUS { get; set; } = string.Empty;
    }

    public class OTCPutOrderSplitInstrItem
    {
        public string ACCTTYPE { get; set; } = string.Empty;
        public string ACCT { get; set; } = string.Empty;
        /// <summary>
        /// Names the split that this instruction acts on.
        /// </summary>
        public string SPLIT_ID { get; set; } = string.Empty;
    }
}
