/*
 * Container view model for the YLGESS gold ETF widgets of one strategy instance. The constructor
 * stores the instance id, then builds an observable collection holding one trade widget and one
 * physical redemption widget, each given that id. AppendTradeWidgetCommand adds further widgets,
 * chosen by a resource-key parameter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WCATSWPF.Common;
using System.Windows.Input;


namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class YLGESSGoldETFTradeComprehensiveViewModel : FloatableViewModel
    {
        private IEnumerable<GoldETFTradeBaseWidgets> _Widgets;

        public IEnumerable<GoldETFTradeBaseWidgets> Widgets
        {
            get
            {
                return _Widgets;
            }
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
        /// Does nothing when Widgets is already set, so a second call keeps the existing widgets.
        /// </summary>
        protected void InitWidgets()
        {
            if (Widgets == null)
            {
                ObservableCollection<GoldETFTradeBaseWidgets> widgets = new ObservableCollection<GoldETFTradeBaseWidgets>();
                YLGESSTradeWidgetViewModel tradeWidget = new YLGESSTradeWidgetViewModel(InstanceId);
                YLGESSPhysicalRedemptionTradeWidgetViewModel rsdWidget = new YLGESSPhysicalRedemptionTradeWidgetViewModel(InstanceId);
                widgets.Add(tradeWidget);
                widgets.Add(rsdWidget);
                Widgets = widgets;
            }
        }
        public YLGESSGoldETFTradeComprehensiveViewModel(string instanceId)
        {
            // InstanceId has to be set before InitWidgets, because each widget receives the id
            // when it is constructed.
            InstanceId = instanceId;
            InitWidgets();
        }

        private ICommand _AppendTradeWidgetCommand;
        /// <summary>
        /// 追加交易窗口
        /// </summary>
        public ICommand AppendTradeWidgetCommand
        {
            get
            {
                if (_AppendTradeWidgetCommand == null)
                {
                    _AppendTradeWidgetCommand = new RelayCommand((param) =>
                    {
                        // A parameter that is not a string becomes null, and AppendWidget ignores
                        // it.
                        var key = param as string;
                        AppendWidget(key);
                    });
                }
                return _AppendTradeWidgetCommand;
            }
        }

        /// <summary>
        /// The new widget is created and added to Widgets, and the default case builds a
        /// trade widget.
        /// </summary>
        private void AppendWidget(string widgetType)
        {
            if (string.IsNullOrEmpty(widgetType))
            {
                return;
            }
            switch (widgetType)
            {
                // The cast succeeds while Widgets holds the ObservableCollection from InitWidgets.
                // If a non-collection is assigned through the setter, the Add is skipped.
                case "Res_Trade":
                    { (Widgets as ICollection<GoldETFTradeBaseWidgets>)?.Add(new YLGESSTradeWidgetViewModel(InstanceId)); break; }
                case "Res_PhysicalRedemption":
                    { (Widgets as ICollection<GoldETFTradeBaseWidgets>)?.Add(new YLGESSPhysicalRedemptionTradeWidgetViewModel(InstanceId)); break; }
                default:
                    { (Widgets as ICollection<GoldETFTradeBaseWidgets>)?.Add(new YLGESSTradeWidgetViewModel(InstanceId)); break; }
            }
        }
    }
}
