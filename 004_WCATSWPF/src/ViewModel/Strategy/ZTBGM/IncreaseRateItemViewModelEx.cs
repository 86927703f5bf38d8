/*
 * Extends a ranking row with a HasStrategyRunning flag that notifies bindings only when it
 * changes.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    public  class IncreaseRateItemViewModelEx : IncreaseRateItemViewModel
    {
        bool _HasStrategyRunning;
        public bool HasStrategyRunning
        {
            get { return _HasStrategyRunning; }
            set
            {
                if (_HasStrategyRunning != value)
                {
                    _HasStrategyRunning = value;
                    OnPropertyChanged("HasStrategyRunning");
                }
            }
        }
    }
}
