/*
 * Restricts the online order list to fund orders. An order passes only if the base filter accepts
 * it and the market data manager reports its symbol's commodity type as COM_TYPE_FUND.
 */
using CATSBizManager_CSharp;
using System;

namespace WCATSWPF.ViewModel.Trade.FJJJ
{
    public class JJJJOnlineSpecificAccountTradeOrderListViewModel : OnlineSpecificAccountTradeOrderListViewModel
    {
        public JJJJOnlineSpecificAccountTradeOrderListViewModel(
            Func<OrderUpdateViewModel, bool> filter = null)
            : base(filter)
        { }

        /// <summary>
        /// Returns false for a null or empty symbol, or when GetCommodity finds no commodity.
        /// </summary>
        bool IsFund(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return false;
            }

            Commodity fundInfo = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            return fundInfo != null && fundInfo.m_strCommodityType == CATSBizBase.COM_TYPE_FUND;
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            // The base filter runs first, and the fund lookup is only done for orders it keeps. A
            // null order is checked as an empty symbol and so is rejected.
            bool result = base.OrderViewFilter(order);
            if (result)
            {
                result = IsFund(order == null ? string.Empty : order.Symbol);
            }
            return result;
        }
    }
}
