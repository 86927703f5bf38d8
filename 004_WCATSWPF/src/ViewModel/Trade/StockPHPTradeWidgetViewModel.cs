/*
 * Fixed-price after-hours widget built on the limit-price widget. It supplies its own order
 * object, a constant order parameter and a price-type list, while the inherited property-change
 * handlers and pre-submit checks run against that order.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using static CATSBizManager_CSharp.CATSBizBase;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 盘后固定价格买卖
    /// 1、用【限价交易widget】继承得来，
    /// 2、只需要替换Order属性，GetOrderParam方法就可以了
    /// </summary>
    public class StockPHPTradeWidgetViewModel : StockLimitPriceTradeWidgetViewModel
    {
        #region public
        /// <summary>
        /// Field initializers run before the base constructors, so the base constructor's Order
        /// subscriptions attach to this instance rather than to the base class's own order.
        /// </summary>
        PHPOrderViewModel _PHPOrder = new PHPOrderViewModel();
        public override OrderViewModel Order => _PHPOrder;

        #endregion

        #region constructor

        public StockPHPTradeWidgetViewModel()
        {
            // Replaces the limit-price name that the base constructor set; the inherited bond
            // checks compare DisplayName against that limit-price name.
            DisplayName = WCATSWPF.ViewModel.MarketData.MarketDataConst._ResourceFixedPriceAfterHours;
        }
        #endregion

        #region TradeWidgetViewModel override
        protected override string GetOrderParam(OrderViewModel order)
        {
            // Every order from this widget gets this parameter, whatever the symbol or the
            // inherited auto-split and Hong Kong settings.
            return "PFP=1";
        }

        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> priceTypeList = null;
            if (this.Market == nameof(MarketEnums.SZ))
            {
                priceTypeList = new List<string>() { "0" };
            }
            else if (this.Market == nameof(MarketEnums.SH))
            {
                priceTypeList = new List<string>() { "0" };
            }
            else if (this.Market == nameof(MarketEnums.BJ))
            {
                priceTypeList = new List<string>() { "0" };
            }
            else
            {
                priceTypeList = null;
            }
            return priceTypeList;
        }
        #endregion
    }
}
