/*
 * Trade widget for limit-price gold ETF orders. It lazily builds one order view model and one
 * account view model for its instance, and presets the order's price type to "0" when constructed.
 */
using System.Windows;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GWLimitPriceTradeWidgetViewModel : GoldETFTradeBaseWidgets
    {
        private GWGoldETFOrderViewModel _Order;
        /// <summary>
        /// Built on first read with the InstanceId current at that moment, then kept for the
        /// widget's lifetime.
        /// </summary>
        public override GWGoldETFOrderViewModel Order
        {
            get
            {
                if (_Order == null)
                {
                    _Order = new GWGoldETFOrderViewModel(this.InstanceId);
                }
                return _Order;
            }
        }

        private GWStockAccountComprehensiveInfoViewModel _CurrentAccount;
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

        public GWLimitPriceTradeWidgetViewModel(string instanceId) : base(instanceId)
        {
            // InstanceId is assigned before Order is read below, so the lazily built order
            // receives this ID.
            this.InstanceId = instanceId;

            // This is the same resource key that AppendTradeWidgetCommand uses to request this
            // widget type.
            DisplayName = "Res_LimitPrice";
            Order.PriceType = "0";
        }

        /// <summary>
        /// Starts as "0" and changes only through the setter, which raises change notification.
        /// </summary>
        private string _TradeButtonShowFilterText = "0";

        public string TradeButtonShowFilterText
        {
            get
            {
                return _TradeButtonShowFilterText;
            }
            set
            {
                UpdateProperty(ref _TradeButtonShowFilterText, value);
            }
        }
    }
}
