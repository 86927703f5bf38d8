/*
 * Order parameter view model that adds portfolio id, CorrType, CorrId and an arbitrary Tag to
 * BaseOrderViewModelEx, each bindable through PropertyChanged. Each setter raises the notification
 * only when the value changes.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class OrderParamViewModel : BaseOrderViewModelEx
    {
        public OrderParamViewModel() : base()
        {
        }

        /// <summary>
        /// Protected so subclasses can assign the field directly; such writes bypass the setter and
        /// raise no change notification. The three string fields start empty rather than null.
        /// </summary>
        protected string _PortfolioId = string.Empty;

        public string PortfolioId
        {
            get => _PortfolioId;
            set
            {
                if (_PortfolioId != value)
                {
                    _PortfolioId = value;
                    OnPropertyChanged(nameof(PortfolioId));
                }
            }
        }

        protected string _CorrType = string.Empty;
        public string CorrType
        {
            get => _CorrType;
            set
            {
                if (_CorrType != value)
                {
                    _CorrType = value;
                    OnPropertyChanged(nameof(CorrType));
                }
            }
        }

        protected string _CorrId = string.Empty;
        public string CorrId
        {
            get => _CorrId;
            set
            {
                if (_CorrId != value)
                {
                    _CorrId = value;
                    OnPropertyChanged(nameof(CorrId));
                }
            }
        }

        protected object _Tag;
        public object Tag {
            get => _Tag;
            set {
                // On object, != compares references, so setting an equal but separately boxed
                // value, such as a new boxed 5 replacing a boxed 5, still counts as a change and
                // notifies again.
                if (_Tag != value) {
                    _Tag = value;
                    OnPropertyChanged(nameof(Tag));
                }
            }
        }
    }
}
