/*
 * Physical redemption widget for YLGESS gold ETFs. It pairs a purchase and redeem order with a
 * YLGESS account view model. Whenever the order or the selected account changes, it fills the
 * order's stock account and trading units from GoldETFUtils. It also publishes the resource keys
 * that the order compares with PurchaseRedeemType to tell call, purchase application and
 * redemption apart.
 */
using CATSBizManager_CSharp;
using System;
using System.ComponentModel;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.YLGESS;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class YLGESSPhysicalRedemptionTradeWidgetViewModel : GoldETFTradeBaseWidgets
    {
        private YLGESSGoldETFPurchaseRedeemOrderViewModel _Order;
        private YLGESSAccountComprehensiveInfoViewModel _CurrentAccount;

        public static string _CallText
        {
            get
            {
                return "Res_Call";
            }
        }

        public static string _ApplyForThePurchaseText
        {
            get
            {
                return "Res_ApplyForThePurchase";
            }
        }

        public static string _RedeemText
        {
            get
            {
                return "Res_Redeem";
            }
        }

        public YLGESSPhysicalRedemptionTradeWidgetViewModel(string instanceId) : base(instanceId)
        {
            InstanceId = instanceId;
            DisplayName = "Res_PhysicalRedemption";
            // Reading Order and CurrentAccount here creates them, so the handlers attach to the
            // same instances the getters return later.
            Order.PropertyChanged += WidgetOrder_PropertyChanged;
            if (CurrentAccount != null)
            {
                CurrentAccount.AccountChanged += CurrentAccount_AccountChanged;
            }
        }

        private void WidgetOrder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateTradeInfo();
        }

        private void CurrentAccount_AccountChanged(object sender, EventArgs e)
        {
            UpdateTradeInfo();
        }

        private void UpdateTradeInfo()
        {
            // Nothing is looked up until both an account and a symbol are present, and until then
            // the order keeps its earlier values.
            if (CurrentAccount.CurrentAccount != null && !CurrentAccount.CurrentAccount.Account.IsNullOrEmptyOrWhiteSpace() && !Order.Symbol.IsNullOrEmptyOrWhiteSpace())
            {
                var yLGESSETFOrderInfo = GoldETFUtils.GetYLGESSETFOrderInfo(CurrentAccount.CurrentAccount.Account, Order.Symbol);
                // A miss reloads the info through LoadYLGESSETFOrderInfo and retries once. If the
                // info is still missing, StockAcct and TradingUnits become null.
                if (yLGESSETFOrderInfo == null)
                {
                    GoldETFUtils.LoadYLGESSETFOrderInfo();
                    yLGESSETFOrderInfo = GoldETFUtils.GetYLGESSETFOrderInfo(CurrentAccount.CurrentAccount.Account, Order.Symbol);
                }

                Order.StockAcct = yLGESSETFOrderInfo?.acct_stock_no;
                Order.TradingUnits = yLGESSETFOrderInfo?.deposit_unit;
            }
        }

        public override YLGESSGoldETFPurchaseRedeemOrderViewModel Order
        {
            get
            {
                if (_Order == null)
                {
                    _Order = new YLGESSGoldETFPurchaseRedeemOrderViewModel(InstanceId);
                }
                return _Order;
            }
        }

        public override YLGESSAccountComprehensiveInfoViewModel CurrentAccount
        {
            get
            {
                if (_CurrentAccount == null)
                {
                    _CurrentAccount = new YLGESSAccountComprehensiveInfoViewModel();
                }
                return _CurrentAccount;
            }
        }
    }
}
