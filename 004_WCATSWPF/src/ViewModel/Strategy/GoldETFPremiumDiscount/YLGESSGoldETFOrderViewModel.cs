/*
 * Order view model for the YLGESS gold ETF trade widget. It accepts any positive quantity,
 * whatever the side. Its request dictionary always holds the account type and account. Symbol,
 * quantity, price, price type and side are added only for trade sides 1, 2, FA, FB, FC and FD.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class YLGESSGoldETFOrderViewModel : GoldETFOrderViewModel
    {
        public YLGESSGoldETFOrderViewModel(string instanceId) : base(instanceId)
        {
        }
        protected override bool IsOrderQtyValid(string tradeSide)
        {
            return OrderQty > 0;
        }

        protected override Dictionary<string, string> SetUpdateParams()
        {
            Dictionary<string, string> reqParams = new Dictionary<string, string>();
            reqParams[GoldETFOrderParamsDef.AcctTypeKey] = AcctType ?? "";
            reqParams[GoldETFOrderParamsDef.AcctKey] = Acct ?? "";
            // Any other side yields a dictionary with only the two account entries.
            if (TradeSide == "1" || TradeSide == "2" || TradeSide == "FA" || TradeSide == "FB" || TradeSide == "FD" || TradeSide == "FC")
            {
                reqParams[GoldETFOrderParamsDef.TypeKey] = GoldETFOrderParamsDef.TradeGoldTypeKey;
                reqParams[GoldETFOrderParamsDef.SymbolKey] = Symbol;
                reqParams[GoldETFOrderParamsDef.OrderQtyKey] = OrderQty.ToString();
                // A NaN or infinite price is sent as 0. Any other price is rounded to the tick
                // size's decimals, so 389.127 with precision 2 is sent as 389.13.
                reqParams[GoldETFOrderParamsDef.OrderPriceKey] = Helpers.IsNaNOrInfinityDouble(PriceValue) ? "0" : System.Math.Round(PriceValue, CurrentSymbolTickSize.GetPrecision()).ToString();
                reqParams[GoldETFOrderParamsDef.OrderTypeKey] = PriceType;
                reqParams[GoldETFOrderParamsDef.TradeSideKey] = TradeSide;
            }

            return reqParams;
        }
    }
}
