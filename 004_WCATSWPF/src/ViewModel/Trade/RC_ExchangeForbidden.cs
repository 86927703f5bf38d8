/*
 * Keeps a set of exchange codes, and RC passes an order only when its exchange is not in that set.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// RK-966 订单下单的交易所是否有权限
    /// </summary>
    public class RC_ExchangeForbidden
    {
        /// <summary>
        /// 限定下单的exchange code列表
        /// </summary>
        private ISet<string> RejectExchangeSet { get; set; } = new HashSet<string>();

        public RC_ExchangeForbidden(List<string> rejectExchanges)
        {
            // A null or empty list leaves the set empty, so RC passes every exchange. Duplicate
            // codes collapse into one entry.
            if (rejectExchanges != null && rejectExchanges.Count > 0) {
                rejectExchanges.ForEach(x => {
                    RejectExchangeSet.Add(x);
                });
            }
        }

        /// <summary>
        /// 订单下单的交易所code
        /// </summary>
        /// <param name="exchange"></param>
        /// <returns></returns>
        public bool RC(string exchange)
        {
            // A null or empty exchange always passes. Matching uses the default HashSet comparer,
            // so it is exact and case-sensitive.
            return string.IsNullOrEmpty(exchange) || !RejectExchangeSet.Contains(exchange);
        }
    }
}
