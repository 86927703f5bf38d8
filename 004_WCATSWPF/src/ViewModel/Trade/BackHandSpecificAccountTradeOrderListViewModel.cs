/*
 * Narrows the online specific-account order list to back-hand orders. An order passes only when
 * three things hold: its CorrType equals "CLIENT_BACKHAND_ORDER", the base filter accepts it, and
 * its account and account type match this list's.
 */
using System;
using WCATSWPF.ViewModel;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// OnlineSpecificAccountTradeOrderListViewModel的派生类
    /// 只负责对SpecificAccountTradeOrderListViewModel进行二次过滤，添加过滤，判断是否为后手单
    /// </summary>
    public class BackHandSpecificAccountTradeOrderListViewModel : OnlineSpecificAccountTradeOrderListViewModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="filter">外部的过滤逻辑</param>
        public BackHandSpecificAccountTradeOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null) : base(filter)
        { }

        /// <summary>
        /// 是否为后手单
        /// </summary>
        /// <param name="strCorrType"></param>
        /// <returns></returns>
        private bool IsBackHandTrade(string strCorrType)
        {
            return strCorrType == "CLIENT_BACKHAND_ORDER";
        }

        /// <summary>
        /// 重写单个的数据过滤
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            // The && chain short-circuits, so the base filter and account checks run only for
            // orders already tagged as back-hand.
            return IsBackHandTrade(order.CorrType) && base.OrderViewFilter(order) &&
                Account == order.Acct && AcctType == order.AcctType;
        }
    }
}
