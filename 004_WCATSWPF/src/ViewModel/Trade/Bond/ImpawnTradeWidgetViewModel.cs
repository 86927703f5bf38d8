/*
 * Bond pledge transfer widget. It swaps in its own order view model, which reports that no price
 * is needed and resets PriceValue to NaN before submission, and it offers only price type "0".
 */
using System;
using System.Collections.Generic;
using System.Windows;
using WCATSWPF.Common;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Trade.Bond
{
    /// <summary>
    /// 股票交易界面
    /// </summary>
    public class ImpawnTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        /// <summary>
        /// Every access to Order returns the private extended instance instead of a base order.
        /// </summary>
        public override OrderViewModel Order
        {
            get
            {
                return _orderEx;
            }
        }

        string _ImpawnTradeSide;
        public string ImpawnTradeSide
        {
            get { return _ImpawnTradeSide; }
            set { UpdateProperty(ref _ImpawnTradeSide, value); }
        }

        /// <summary>
        /// The side is stored as given; its display key comes from WHelper.TradesideToUIKey.
        /// </summary>
        public ImpawnTradeWidgetViewModel(string tradeSide)
        {
            DisplayName = WHelper.TradesideToUIKey(tradeSide);
            ImpawnTradeSide = tradeSide;
        }

        /// <summary>
        /// Only this widget's order overrides the price requirement and the pre-submit reset.
        /// </summary>
        class SmartOrderViewModelEx : SmartOrderViewModel
        {
            public SmartOrderViewModelEx()
            {
                PrevSubmitOrderEvent += SmartOrderViewModelEx_PrevSubmitOrderEvent;
            }

            private void SmartOrderViewModelEx_PrevSubmitOrderEvent(object sender, OrderViewModel.PrevSubmitEventArgs args)
            {
                //质押回购押品转入和转出不需要限价，而订单模块会用到订单的价格，故需恢复价格为初始值NaN。
                this.PriceValue = Double.NaN;
            }

            public override bool IsNeedPriceValue()
            {
                return false;
            }
        }
        SmartOrderViewModelEx _orderEx = new SmartOrderViewModelEx();

        /// <summary>
        /// Ignores the market and always offers the single price type "0".
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            return new List<string> { "0" };
        }
    }
}
