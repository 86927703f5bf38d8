using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// The price entered in DoubleTestWindow, sent as a test quote.
    /// </summary>
    public class DoubleTestViewModel : ViewModelBase
    {
        protected double _Value;
        public double Value
        {
            get { return _Value; }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }
    }
}
