/*
 * Stores one editable increase-rate band as lower and upper fractions and notifies bindings when
 * either bound changes; nothing here checks that MinRate is at most MaxRate.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    public class IncreaseRateTuple : BindableBase
    {
        double _MinRate;
        public double MinRate
        {
            get { return _MinRate; }
            set
            {
                if (_MinRate != value)
                {
                    _MinRate = value;
                    OnPropertyChanged("MinRate");
                }
            }
        }

        double _MaxRate;
        public double MaxRate
        {
            get { return _MaxRate; }
            set
            {
                if (_MaxRate != value)
                {
                    _MaxRate = value;
                    OnPropertyChanged("MaxRate");
                }
            }
        }

        /// <summary>
        /// Assigns through the properties, so only a bound that differs from the default 0 raises a
        /// notification.
        /// </summary>
        public IncreaseRateTuple(double min, double max)
        {
            this.MinRate = min;
            this.MaxRate = max;
        }
    }
}
