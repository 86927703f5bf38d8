/*
 * Counts cancels per order number and passes RC for an order while its count stays below a limit
 * fixed at construction.
 */
namespace WCATSWPF.ViewModel.Trade
{
    public class RC_SameCancel
    {
        public int RIndex_SameCancelCount { get; private set; }
        private System.Collections.Concurrent.ConcurrentDictionary<string, int> _CancelCountDic = new System.Collections.Concurrent.ConcurrentDictionary<string, int>();

        public RC_SameCancel(int rIndexCount)
        {
            RIndex_SameCancelCount = rIndexCount;
        }

        /// <summary>
        /// 同一订单撤单增加
        /// </summary>
        /// <param name="orderNo"></param>
        public void RR(string orderNo)
        {
            if (string.IsNullOrEmpty(orderNo)) {
                return;
            }
            // Counts are keyed by the exact order-number string, and the first cancel of an order
            // stores 1.
            if (_CancelCountDic.ContainsKey(orderNo))
            {
                _CancelCountDic[orderNo] = _CancelCountDic[orderNo] + 1;
            }
            else
            {
                _CancelCountDic[orderNo] = 1;
            }
        }

        public bool RC(string orderNo) 
        {
            if (string.IsNullOrEmpty(orderNo)) {
                return true;
            }
            var count = _CancelCountDic.ContainsKey(orderNo) ? _CancelCountDic[orderNo] : 0;
            // Null or empty order numbers always pass. Example with a limit of 2: after one cancel
            // the count is 1 and passes, and after a second it is 2 and fails.
            return count <= 0 || count < RIndex_SameCancelCount;
        }
    }
}
