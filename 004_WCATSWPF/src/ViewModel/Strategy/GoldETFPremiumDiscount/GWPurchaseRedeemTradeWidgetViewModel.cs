/*
 * Backs the gold ETF purchase and redemption widget, whose display name is the cash redemption
 * application resource key. Its order and stock-account view models are created on first access
 * and then reused. Only the order receives the widget's instance id.
 */
using System.ComponentModel;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GWPurchaseRedeemTradeWidgetViewModel : GoldETFTradeBaseWidgets
    {
        private GoldETFPurchaseRedeemOrderViewModel _Order; 
        private GWStockAccountComprehensiveInfoViewModel _CurrentAccount;
        public GWPurchaseRedeemTradeWidgetViewModel(string instanceId ) : base(instanceId)
        {
            // Sets InstanceId here so that the lazily built Order, which is constructed with
            // InstanceId, gets this widget's id.
            InstanceId = instanceId;
            DisplayName = "Res_ETFCashRedemptionApplication";
        }
        public override GoldETFPurchaseRedeemOrderViewModel Order
        {
            get
            {
                if (_Order == null)
                {
                    _Order = new GoldETFPurchaseRedeemOrderViewModel(InstanceId);
                }
                return _Order;
            }
        }

        public override GWStockAccountComprehensiveInfoViewModel CurrentAccount
        {
            get
            {
                if (_CurrentAccount == null)
                {
                    _CurrentAccount = new GWStockAccountComprehensiveInfoViewModel();
                }
                return _CurrentAccount;
            }
        }


    }

}
