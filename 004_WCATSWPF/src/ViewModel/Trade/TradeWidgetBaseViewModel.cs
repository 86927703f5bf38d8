/*
 * Abstract base for trade widget view models. It adds a name and a description that raise change
 * notifications, and each subclass must expose an OrderViewModel through Order.
 */
namespace WCATSWPF.ViewModel.Trade
{
    public abstract class TradeWidgetBaseViewModel : BaseViewModel 
    {
        private string _WidgetName;
        public string WidgetName
        {
            get { return _WidgetName; }
            set
            {
                // The notification fires only on a real change, so repeated identical assignments
                // do not re-trigger bindings.
                if (_WidgetName != value)
                {
                    _WidgetName = value;
                    OnPropertyChanged("WidgetName");
                }
            }
        }

        private string _WidgetDescription;
        public string WidgetDescription
        {
            get { return _WidgetDescription; }
            set
            {
                if (_WidgetDescription != value)
                {
                    _WidgetDescription = value;
                    OnPropertyChanged("WidgetDescription");
                }
            }
        }

        public TradeWidgetBaseViewModel()
            : base()
        { 
        }

        public abstract OrderViewModel Order { get; }
        
    }
}
