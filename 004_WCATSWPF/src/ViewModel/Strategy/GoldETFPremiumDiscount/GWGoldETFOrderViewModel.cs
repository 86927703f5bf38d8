/*
 * Builds the key/value parameters for a gold ETF order with the order type fixed at "0". Null
 * account fields become empty strings. Trade side "1" or "2" adds the buy or sell type key with
 * price and quantity, and any other side sends only the account fields and the order type.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GWGoldETFOrderViewModel : GoldETFOrderViewModel
    {
        public GWGoldETFOrderViewModel(string instanceId) : base(instanceId)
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
                // A NaN or infinite price becomes "0". Otherwise it is rounded to the tick size's
                // GetPrecision decimals, so 12.3449 with precision 2 is sent as 12.34.
                paramlist.Add(GoldETFOrderParamsDef.OrderPriceKey, !Common.Helpers.IsNaNOrInfinityDouble(PriceValue)
                    ? Math.Round(PriceValue, CurrentSymbolTickSize.GetPrecision()).ToString() : "0");
                paramlist.Add(GoldETFOrderParamsDef.OrderQtyKey, OrderQty.ToString());
            }
            // Always "0" here, whatever PriceType holds on this order.
            paramlist.Add(GoldETFOrderParamsDef.OrderTypeKey, "0");
            
            return paramlist;
        }


    }
}
