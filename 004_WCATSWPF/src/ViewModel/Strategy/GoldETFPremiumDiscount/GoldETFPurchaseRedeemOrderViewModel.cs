/*
 * Order view model for creating and redeeming gold ETF units. It needs no price and accepts any
 * positive quantity. It builds adapter parameters whose type comes from the trade side and whose
 * quantity is scaled by the fund's creation/redemption unit.
 */
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.ETF;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GoldETFPurchaseRedeemOrderViewModel : GWGoldETFOrderViewModel
    {
        public GoldETFPurchaseRedeemOrderViewModel(string instanceId) : base(instanceId)
        {
        }
        public override bool IsNeedPriceValue()
        {
            return false;
        }
        protected override bool CheckAmoutLotSize(long qty)
        {
            // Replaces the lot-multiple rule: any positive quantity passes.
            return qty > 0;
        }
        protected override Dictionary<string, string> SetUpdateParams()
        {
            var dic = new Dictionary<string, string>();
            dic[GoldETFOrderParamsDef.AcctTypeKey] = this.AcctType ?? "";
            dic[GoldETFOrderParamsDef.AcctKey] = this.Acct ?? "";
            // Trade side "F" becomes createETF and "G" becomes redeemETF; any other side leaves
            // the type key out of the parameters.
            if (this.TradeSide == "F")
            {
                dic[GoldETFOrderParamsDef.TypeKey] = GoldETFOrderParamsDef.CreateETFTypeKey;
            }
            else if (this.TradeSide == "G")
            {
                dic[GoldETFOrderParamsDef.TypeKey] = GoldETFOrderParamsDef.RedeemETFTypeKey;
            }
            ETFInfoViewModel item;
            // The shared ETF list is searched under its lock, matching the symbol against either
            // fund id.
            lock (GoldETFUtils.SyncETFList)
            {
                item = GoldETFUtils.ETFList.FirstOrDefault(x => x.FundId_jy == this.Symbol || x.FundId_ss == this.Symbol);
            }
            // Example: qty 2 with a unit of 300000 sends 600000; with no matching ETF the entered
            // quantity is sent unchanged.
            dic[GoldETFOrderParamsDef.OrderQtyKey] = item != null ? (this.OrderQty * item.CreationRedemptionUnit).ToString() : this.OrderQty.ToString();
            dic[GoldETFOrderParamsDef.OrderParamKey] = "";
            return dic;
        }
    }
}
