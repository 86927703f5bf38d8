/*
 * Counts failed cancels and compares the running total with a limit fixed at construction.
 */
namespace WCATSWPF.ViewModel.Trade
{
    public class RC_FailCancel
    {
        public int RIndex_FailCancelCount { get; private set; }
        
        public int FailCancelCounts = 0;

        public RC_FailCancel(int rIndexCount)
        {
            RIndex_FailCancelCount = rIndexCount;
        }

        /// <summary>
        /// 撤单失败增加
        /// </summary>
        /// <param name="count"></param>
        public void RR(int count = 1)
        {
            if (count < 1) {
                return;
            }
            // The atomic add keeps concurrent RR calls from losing increments. Counts below 1 are
            // ignored, so the total never goes down here.
            System.Threading.Interlocked.Add(ref FailCancelCounts, count);
        }

        public bool RC()
        {
            // With a limit of 3, totals 0, 1 and 2 pass and 3 fails. A limit of 0 or less passes
            // only while no failure has been recorded.
            return FailCancelCounts <= 0 || FailCancelCounts < RIndex_FailCancelCount;
        }
    }
}
