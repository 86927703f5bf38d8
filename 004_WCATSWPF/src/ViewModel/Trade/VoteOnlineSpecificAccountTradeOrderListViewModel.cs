/*
 * Restricts the inherited account-specific order list to vote orders. An order must pass the base
 * filter, have a trade side that WHelper.OrderIsVote accepts, and match Account and AcctType
 * exactly.
 */
using CATSBizManager_CSharp;
using System;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 在线交易帐号查询主实体
    /// 交易服务专用
    /// 根据(交易帐号、帐号类别)检索投票委托
    /// </summary>
    public class VoteOnlineSpecificAccountTradeOrderListViewModel : OnlineSpecificAccountTradeOrderListViewModel
    {
        public VoteOnlineSpecificAccountTradeOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null)
            : base(filter)
        {
            // Sets both keys to empty strings after the base constructor has run, so the filter
            // compares against empty strings until they are assigned.
            this.Account = string.Empty;
            this.AcctType = string.Empty;
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return base.OrderViewFilter(order)
                && WHelper.OrderIsVote(order.TradeSide)
                && this.Account == order.Acct
                && this.AcctType == order.AcctType;
        }
    }
}
