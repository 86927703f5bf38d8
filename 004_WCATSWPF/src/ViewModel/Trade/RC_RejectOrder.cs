/*
 * Checks one account's order rejects against an absolute count and a ratio. RC reloads the
 * account's total order-update count and its rejected updates, applies the optional filter to the
 * rejects, and fails once either limit is reached. Once tripped, RC returns false before
 * reloading, so the stored counts never change again and the instance stays tripped.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 下单反弹增加关联账户维度检查，1）关联账户的对应数量,2）关联账户的比例. (rk-1019)
    /// </summary>
    public class RC_RejectOrder
    {
        public string AcctType { get; set; } = string.Empty;
        public string Acct { get; set; } = string.Empty;

        public RC_RejectOrder(int rIndexCount, double rIndexPercent, int baseCount, string acctType, string acct, Predicate<CATSBizOrderUpdate> filter)
        {
            RIndex_RejectOrderCount = rIndexCount;
            RIndex_RejectOrderCountPercent = rIndexPercent;
            RIndex_RejectBaseCount = baseCount;
            AcctType = acctType;
            Acct = acct;
            Filter = filter;
        }

        /// <summary>
        /// 下单反弹的次数限制
        /// </summary>
        public int RIndex_RejectOrderCount { get; private set; }

        /// <summary>
        /// 下单反弹的比例限制一般0 - 1
        /// </summary>
        public double RIndex_RejectOrderCountPercent { get; private set; }
        
        public int RIndex_RejectBaseCount { get; private set; } = 1;

        public int TotalOrderCounts { get; private set; }

        public int RejectOrderCounts { get; private set; }

        private Predicate<CATSBizOrderUpdate> Filter { get; set;}

        public bool HasRejectOrderTrigger()
        {
            // A limit of 0 or less trips on the first counted reject.
            return RejectOrderCounts > 0 && RejectOrderCounts >= RIndex_RejectOrderCount;
        }
        public bool HasRejectOrderPercentTrigger()
        {
            // The base count is compared with rejects, not with the total. Example with 0.5 and
            // base 2: 2 rejects out of 4 trips. A total of 0 with rejects gives an infinite ratio,
            // which also trips.
            return RejectOrderCounts > 0 && RejectOrderCounts >= RIndex_RejectBaseCount && ((double)RejectOrderCounts / TotalOrderCounts) >= RIndex_RejectOrderCountPercent;
        }

        private bool HasTrigger()
        {
            return HasRejectOrderTrigger() || HasRejectOrderPercentTrigger();
        }


        public bool RC()
        {
            if (HasTrigger())
            {
                return false;
            }
            // The total comes unfiltered, while only the reject list passes through Filter. The
            // ratio therefore mixes filtered and unfiltered counts.
            TotalOrderCounts = CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctOrderUpdateCount(AcctType, Acct);
            CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctRejectOrderUpdate(AcctType, Acct, out List<CATSBizOrderUpdate> orders);
            if (orders != null)
            {
                // A null Filter keeps every reject.
                orders = orders.Where(order => Filter != null ? Filter(order) : true).ToList();
            }

            RejectOrderCounts = orders != null ? orders.Count : 0;

            return !HasTrigger();
        }
    }
}
