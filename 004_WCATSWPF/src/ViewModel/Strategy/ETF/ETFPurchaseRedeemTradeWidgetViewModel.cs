/*
 * Trade widget that plugs the ETF purchase/redeem order model and its quick-quantity buttons into
 * the stock trade widget. Order always returns the single order instance created with the widget.
 */
using System.Collections.Generic;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFPurchaseRedeemTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        public override OrderViewModel Order
        {
            get
            {
                return this._SingleOrder;
            }
        }
        ETFPurchaseRedeemOrderViewModel _SingleOrder = new ETFPurchaseRedeemOrderViewModel();

        public ETFPurchaseRedeemTradeWidgetViewModel()
        {
            this.DisplayName = "Res_ETFSubscriptionAndRedemption";
        }

        protected override FrequentCountViewModel CreateFrequentCountVM()
        {
            return new ETFPurchaseRedeemFrequentCountViewModel();
        }

        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> result = null;
            // Tests this.Market, not the market argument. SZ and SH both allow only price type
            // "0"; any other market returns null.
            if (this.Market == "SZ")  //深圳
            {
                result = new List<string>() { "0" };
            }
            else if(this.Market == "SH")
            {
                result = new List<string>() { "0" };
            }
            else
            {
                result = null;
            }
            return result;
        }
    }
}
