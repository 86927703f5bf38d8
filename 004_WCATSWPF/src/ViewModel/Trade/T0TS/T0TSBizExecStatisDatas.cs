/*
 * Extends the base execution statistics with a pending amount and a list of simple order updates;
 * it adds no behaviour.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    /// <summary>
    /// 直接下单统计数据
    /// </summary>
    class T0TSBizExecStatisDatas : CATSBizExecStatisDatas
    {
        public double PendingAmount { get; set; }
        public List<T0TSSimpleOrderUpdate> m_SimpleOrderUpdates;
        public T0TSBizExecStatisDatas()
            : base()
        {
        }
    }
}
