using WCATSWPF.Common;
using Newtonsoft.Json;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// Sub-contract row linking a contract to its parent; every field defaults to empty, never
    /// null.
    /// </summary>
    public class OTCGetUserSubContractListItem
    {
        public string PARENT_CONTRACT_ID { get; set; } = string.Empty;
        public string CONTRACT_ID { get; set; } = string.Empty;
        public string SEQ_NO { get; set; } = string.Empty;
        /// <summary>The account type and account the list was queried for (set by the query, not by the reply).</summary>
        public string ACCTTYPE { get; set; } = string.Empty;
        public string ACCT { get; set; } = string.Empty;
    }
}
