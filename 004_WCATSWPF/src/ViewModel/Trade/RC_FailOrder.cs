/*
 * Counts failed orders and passes RC while the running total stays below a limit fixed at
 * construction.
 */
namespace WCATSWPF.ViewModel.Trade
{
    public class RC_FailOrder
    {
        public int RIndex_FailOrderCount { get; private set; }
        
        public int FailOrderCounts = 0;

        public RC_FailOrder(int rIndexCount)
        {
            RIndex_FailOrderCount = rIndexCount;
        }

        /// <summary>
        /// 下单失败数量增加
        /// </summary>
        /// <param name="count"></param>
        public void RR(int count = 1)
        {
            if (count < 1) 
            {
                return;
            }
            // The atomic add lets several threads report failures without lost updates.
            // Non-positive counts are dropped.
            System.Threading.Interlocked.Add(ref FailOrderCounts, count);
        }

        public bool RC()
        {
            // Example: with a limit of 2, one failure passes and a second fails. A limit of 0 or
            // less fails as soon as any failure is counted.
            return FailOrderCounts <= 0 || FailOrderCounts < RIndex_FailOrderCount;
        }
    }
}
