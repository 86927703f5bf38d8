/*
 * Narrows the inherited online order list to a single trading account. SetAccount stores the
 * account, account type and portfolio id and refreshes the view. The overridden filter keeps only
 * orders that pass the base filter and match all three values.
 */
using CATSBizManager_CSharp;
using System;

using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 在线交易帐号查询主实体
    /// 交易服务专用
    /// 根据(交易帐号、帐号类别、产品Id)检索数据
    /// </summary>
    public class TradeSvcAccountTradeOrderListViewModel : OnlineTradeOrderListViewModel
    {
        /// <summary>
        /// 交易帐号
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// 帐号类别
        /// </summary>
        public string AcctType { get; set; }

        /// <summary>
        /// 产品编号
        /// </summary>
        public string PortfolioId { get; set; }

        public void SetAccount(string account, string acctType, string portfolioId)
        {
            // The view is refreshed only when at least one of the three keys changes, so repeated
            // calls with the same values do not re-filter the list.
            if (Account != account || AcctType != acctType || PortfolioId != portfolioId)
            {
                Account = account;
                AcctType = acctType;
                PortfolioId = portfolioId;

                RefreshView();
            }
        }

        public TradeSvcAccountTradeOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null)
            : base(filter)
        {
            Account = string.Empty;
            AcctType = string.Empty;
            PortfolioId = string.Empty;
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            // String == is an ordinal, case-sensitive comparison, and all three keys must match.
            // Before SetAccount is called, the keys hold the empty strings set in the constructor.
            return base.OrderViewFilter(order)
                && this.Account == order.Acct
                && this.AcctType == order.AcctType
                && this.PortfolioId == order.PortfolioId;
        }
    }
}
