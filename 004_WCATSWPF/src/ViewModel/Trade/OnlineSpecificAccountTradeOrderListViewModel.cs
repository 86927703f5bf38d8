/*
 * Online order list narrowed to one account: an order passes only if the online base filter
 * accepts it and its Acct and AcctType equal the stored pair.
 */
using System;

namespace WCATSWPF.ViewModel.Trade
{
    public class OnlineSpecificAccountTradeOrderListViewModel : OnlineTradeOrderListViewModel
    {
        public string Account { get; set; }

        public string AcctType { get; set; }

        /// <summary>
        /// Refreshes only when the pair actually changes; both values start empty, so only orders
        /// with empty Acct and AcctType match until an account is set.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            if (Account != account || AcctType != acctType)
            {
                Account = account;
                AcctType = acctType;
                RefreshView();
            }
        }

        public OnlineSpecificAccountTradeOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null) : base(filter)
        {
            Account = string.Empty;
            AcctType = string.Empty;
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return base.OrderViewFilter(order) && Account == order.Acct && AcctType == order.AcctType;
        }
    }
}
