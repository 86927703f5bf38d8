/*
 * Failed-order counter whose total can be put back to zero, so the inherited limit applies only to
 * failures since the last reset.
 */
namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 订单失败，连续计数
    /// </summary>
    public class RC_FailOrderContinue : RC_FailOrder
    {
        public RC_FailOrderContinue(int rIndexCount) : base(rIndexCount) { }

        /// <summary>
        /// 重置风控量，只有收到订单找回时才重置连续订单失败数量
        /// 收到订单成功/LocalRouted,需要通过RRReset来重置风控指数，再下单才会成功
        /// </summary>
        public void RRReset()
        {
            FailOrderCounts = 0;
        }
    }
}
