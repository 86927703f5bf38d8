/*
 * Holds the trade widgets shown for one gold ETF strategy instance and lets the view append more.
 * The constructor seeds a limit-price widget and a purchase-redeem widget.
 * AppendTradeWidgetCommand maps a resource-key string to a new widget added to the same
 * collection. Every widget is built with the instance ID, so all of them target that instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using DordeRo;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GWGoldETFTradeComprehensiveViewModel : FloatableViewModel
    {
        private IEnumerable<GoldETFTradeBaseWidgets> _Widgets;
        public IEnumerable<GoldETFTradeBaseWidgets> Widgets
        {
            get { return _Widgets; }
            set
            {
                UpdateProperty(ref _Widgets, value);
            }
        }

        private string _InstanceId;
        public string InstanceId
        {
            get { return _InstanceId; }
            set
            {
                UpdateProperty(ref _InstanceId, value);
            }
        }

        /// <summary>
        /// Runs only while Widgets is null, so a second call keeps the existing widgets. It takes
        /// the ID as an argument because the constructor calls it before InstanceId is assigned.
        /// </summary>
        protected void InitWidgets(string instanceId)
        {
            if (Widgets == null)
            {
                // An ObservableCollection is used so the view sees later appends. AppendWidget can
                // add only while Widgets is an ICollection, and it skips silently if Widgets has
                // been replaced with anything else.
                var w = new ObservableCollection<GoldETFTradeBaseWidgets>();

                var limitPriceWidget = new GWLimitPriceTradeWidgetViewModel(instanceId);
                var purchaseRedeemWidget = new GWPurchaseRedeemTradeWidgetViewModel(instanceId);
                w.Add(limitPriceWidget);
                w.Add(purchaseRedeemWidget);
                Widgets = w;
            }
        }

        public GWGoldETFTradeComprehensiveViewModel(string instanceId)
        {
            InitWidgets(instanceId);
            this.InstanceId = instanceId;
        }

        private ICommand _AppendTradeWidgetCommand;
        public ICommand AppendTradeWidgetCommand
        {
            get
            {
                // Created on first read and reused afterwards. A parameter that is not a string
                // reaches AppendWidget as null and adds nothing.
                _AppendTradeWidgetCommand = _AppendTradeWidgetCommand ?? new Common.RelayCommand(param =>
                {
                    var widgetType = param as string;
                    AppendWidget(widgetType);
                });

                return _AppendTradeWidgetCommand;

            }
        }

        /// <summary>
        /// The widget made here is added to Widgets. An unknown type falls back to a limit price
        /// widget.
        /// </summary>
        private void AppendWidget(string widgetType)
        {
            // Null or empty types add nothing, whereas an unknown non-empty type still adds a
            // limit-price widget.
            if (string.IsNullOrEmpty(widgetType))
                return;

            switch (widgetType)
            {
                case "Res_LimitPrice":
                    (Widgets as ICollection<GoldETFTradeBaseWidgets>)?.Add(new GWLimitPriceTradeWidgetViewModel(this.InstanceId));
                    break;
                // The "Res_FollowUp" key yields a purchase-redeem widget.
                case "Res_FollowUp":
                    (Widgets as ICollection<GoldETFTradeBaseWidgets>)?.Add(new GWPurchaseRedeemTradeWidgetViewModel(this.InstanceId));
                    break;
                default:
                    (Widgets as ICollection<GoldETFTradeBaseWidgets>)?.Add(new GWLimitPriceTradeWidgetViewModel(this.InstanceId));
                    break;
            }
        }
    }
}
