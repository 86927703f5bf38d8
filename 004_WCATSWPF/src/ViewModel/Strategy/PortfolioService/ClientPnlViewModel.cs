/*
 * Defines two bindable types. ObservableValue is a standalone INotifyPropertyChanged wrapper
 * around one double. ClientPnlViewModel holds a trade date with daily and cumulative profit and
 * loss, each as an amount and a ratio. ClientPnlViewModel's UIPrice properties start at
 * PortfolioServiceUtils.DefRnfValue, its date starts empty, and all of them are set through
 * UpdateProperty.
 */
using System.ComponentModel;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class ObservableValue : INotifyPropertyChanged
    {
        private double _value;
        public double Value
        {
            get => _value;
            // The setter has no equality check, so every assignment raises PropertyChanged, even
            // when the value is unchanged.
            set
            {
                _value = value;
                OnPropertyChanged(nameof(this.Value));
            }
        }

        /// <summary>
        /// Leaves Value at 0 without raising any event.
        /// </summary>
        public ObservableValue()
        {

        }

        /// <summary>
        /// Goes through the setter, which raises PropertyChanged, but no handler can be attached
        /// yet while the object is being constructed.
        /// </summary>
        public ObservableValue(double value)
        {
            Value = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class ClientPnlViewModel : BaseViewModel
    {
        private string _tradeDate = string.Empty;
        public string TradeDate
        {
            get { return _tradeDate; }
            set
            {
                UpdateProperty(ref _tradeDate, value);
            }
        }

        private UIPrice _pnl = PortfolioServiceUtils.DefRnfValue;
        public UIPrice Pnl
        {
            get { return _pnl; }
            set
            {
                UpdateProperty(ref _pnl, value);
            }
        }

        private UIPrice _pnlRatio = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 百分数
        /// </summary>
        public UIPrice PnlRatio
        {
            get { return _pnlRatio; }
            set
            {
                UpdateProperty(ref _pnlRatio, value);
            }
        }

        private UIPrice _totalPnl = PortfolioServiceUtils.DefRnfValue;
        public UIPrice TotalPnl
        {
            get { return _totalPnl; }
            set
            {
                UpdateProperty(ref _totalPnl, value);
            }
        }

        private UIPrice _totalPnlRatio = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 百分数
        /// </summary>
        public UIPrice TotalPnlRatio
        {
            get { return _totalPnlRatio; }
            set
            {
                UpdateProperty(ref _totalPnlRatio, value);
            }
        }
    }
}
