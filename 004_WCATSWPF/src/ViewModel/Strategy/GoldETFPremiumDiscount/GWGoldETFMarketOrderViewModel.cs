/*
 * Builds the key/value parameters for a gold ETF order whose order type comes from PriceType. Null
 * account fields become empty strings. Trade side "1" or "2" adds the buy or sell type key plus
 * price and quantity. Any other side sends only the account fields and the order type.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GWGoldETFMarketOrderViewModel : GoldETFOrderViewModel
    {
        public GWGoldETFMarketOrderViewModel(string instanceId) : base(instanceId)
        {
        }

        protected override Dictionary<string, string> SetUpdateParams()
        {
            Dictionary<string, string> paramlist = new Dictionary<string, string>();
            paramlist.Add(GoldETFOrderParamsDef.AcctTypeKey, AcctType ?? "");
            paramlist.Add(GoldETFOrderParamsDef.AcctKey, Acct ?? "");

            //任何类型的委托都有委托方向
            if (TradeSide == "1")
            {
                paramlist.Add(GoldETFOrderParamsDef.TypeKey, GoldETFOrderParamsDef.BuyETFTypeKey);
            }
            else if (TradeSide == "2")
            {
                paramlist.Add(GoldETFOrderParamsDef.TypeKey, GoldETFOrderParamsDef.SellETFTypeKey);
            }
            //买卖方向为买卖是才有委托价格、委托数量
            if (TradeSide == "1" || TradeSide == "2")
            {
                // A NaN or infinite price is sent as "0". Otherwise the price is rounded to the
                // decimals that GetPrecision returns for the current tick size, so 4.5678 with
                // precision 3 becomes 4.568.
                paramlist.Add(GoldETFOrderParamsDef.OrderPriceKey, (!Common.Helpers.IsNaNOrInfinityDouble(PriceValue)) ? Math.Round(PriceValue, CurrentSymbolTickSize.GetPrecision()).ToString() : "0");
                paramlist.Add(GoldETFOrderParamsDef.OrderQtyKey, OrderQty.ToString());
            }
            // Unlike GWGoldETFOrderViewModel, the order type here is taken from PriceType as it
            // stands, with no fallback for null.
            paramlist.Add(GoldETFOrderParamsDef.OrderTypeKey, PriceType);

            return paramlist;
        }
    }
}
