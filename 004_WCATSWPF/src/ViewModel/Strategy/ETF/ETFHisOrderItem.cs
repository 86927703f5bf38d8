/*
 * Plain string record for one day of ETF creation/redemption cash figures, filled from query
 * columns or supplied by the caller. An empty string marks a value that was never set, and it
 * reaches the screen as "--" once copied into a view model.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFHisOrderItem
    {
        /// <summary>
        /// 首个成分股
        /// </summary>
        public List<ETFComponentViewModel> components { get; set; }

        /// <summary>
        /// 代码
        /// </summary>
        public string symbol { get; set; } = string.Empty;
        /// <summary>
        /// Trading day as yyyyMMdd, which the history list compares with today's date.
        /// </summary>
        public string date { get; set; } = string.Empty;

        /// <summary>
        /// 现金差额
        /// </summary>
        public string esticash { get; set; } = string.Empty;

        /// <summary>
        /// 申赎额
        /// </summary>
        public string cashdif { get; set; } = string.Empty;

        /// <summary>潜在现金差额</summary>
        public string cashBalance { get; set; } = string.Empty;
    }
}
