/*
 * Tracks total and failed order counts and fails RC once the failure ratio reaches a threshold.
 * This check starts only after a minimum number of orders.
 */
namespace WCATSWPF.ViewModel.Trade
{
    public class RC_FailOrderPercent
    {
        public double RIndex_FailOrderCountPercent { get; private set; }
        public int RIndex_OrderBaseCount { get; private set; } = 1;
        public int TotalOrderCounts = 0;
        public int FailOrderCounts = 0;

        public RC_FailOrderPercent(double rIndexPercent, int baseCount)
        {
            RIndex_FailOrderCountPercent = rIndexPercent;
            RIndex_OrderBaseCount = baseCount;
        }

        /// <summary>
        /// 订单总数增加
        /// </summary>
        /// <param name="count"></param>
        public void RRTotalCounts(int count = 1)
        {
            if (count < 1) {
                return;
            }
            System.Threading.Interlocked.Add(ref TotalOrderCounts, count);
        }

        /// <summary>
        /// 下单失败数量增加
        /// </summary>
        /// <param name="count"></param>
        public void RR(int count = 1)
        {
            if (count < 1) {
                return;
            }
            System.Threading.Interlocked.Add(ref FailOrderCounts, count);
        }

        public bool RC()
        {
            // Passes when nothing is counted, when there are no failures, or while the total is
            // below the base count. Otherwise the ratio must stay under the threshold. Example
            // with 0.2 and base 10: 3 of 5 passes because the total is under base, 2 of 10 fails
            // because 0.2 is not under 0.2, and 1 of 10 passes.
            return TotalOrderCounts <= 0 || FailOrderCounts <= 0 || TotalOrderCounts < RIndex_OrderBaseCount || ((double)FailOrderCounts/TotalOrderCounts) < RIndex_FailOrderCountPercent;
        }
    }
}
