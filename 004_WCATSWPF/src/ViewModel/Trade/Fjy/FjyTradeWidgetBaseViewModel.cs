/*
 * Abstract base type of the entries in the Fjy comprehensive widget list. Each entry exposes the
 * order it edits through Order, a name and a description, and an IsVisible flag that the account
 * filter sets.
 */
namespace WCATSWPF.ViewModel.Trade.Fjy
{
    /// <summary>
    /// FjyTradeWidgetBaseViewModel
    /// </summary>
    public abstract class FjyTradeWidgetBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// _IsVisible
        /// </summary>
        private bool _IsVisible = true;
        /// <summary>
        /// _WidgetName
        /// </summary>
        private string _WidgetName;
        /// <summary>
        /// _WidgetDescription
        /// </summary>
        private string _WidgetDescription;

        /// <summary>
        /// Order
        /// </summary>
        public abstract FjyOrderViewModel Order { get; }

        /// <summary>
        /// IsVisible
        /// </summary>
        public bool IsVisible
        {
            get => _IsVisible; set
            {
                // Widgets start visible because the field defaults to true. Only a real change
                // raises a notification, so the filter can assign the same value repeatedly
                // without extra notifications.
                if (_IsVisible != value)
                {
                    _IsVisible = value;
                    OnPropertyChanged(nameof(IsVisible));
                }
            }
        }
        /// <summary>
        /// WidgetName
        /// </summary>
        public string WidgetName
        {
            get => _WidgetName; set
            {
                if (_WidgetName != value)
                {
                    _WidgetName = value;
                    OnPropertyChanged(nameof(WidgetName));
                }
            }
        }

        /// <summary>
        /// WidgetDescription
        /// </summary>
        public string WidgetDescription
        {
            get => _WidgetDescription; set
            {
                if (_WidgetDescription != value)
                {
                    _WidgetDescription = value;
                    OnPropertyChanged(nameof(WidgetDescription));
                }
            }
        }
        /// <summary>
        /// 创建FjyTradeWidgetBaseViewModel类的实例
        /// </summary>
        public FjyTradeWidgetBaseViewModel()
        {
        }
    }
}
