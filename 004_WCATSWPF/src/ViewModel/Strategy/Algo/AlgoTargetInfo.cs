/*
 * Target information that adds assets, current quantity and target position quantity, each raising
 * PropertyChanged only when the new value differs from the stored one.
 */
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class AlgoTargetInfo : TargetInfo
    {
        private long _CurrentQty;
        private long _TargetPositionQty;
        /// <summary>
        /// NaN marks assets as not yet set. Because NaN never equals NaN, assigning NaN while
        /// already NaN still raises PropertyChanged.
        /// </summary>
        private double _Assets = double.NaN;

        public double Assets
        {
            get => _Assets;
            set
            {
                if (_Assets != value)
                {
                    _Assets = value;
                    OnPropertyChanged(nameof(Assets));
                }
            }
        }

        public long CurrentQty
        {
            get => _CurrentQty;
            set
            {
                if (_CurrentQty != value)
                {
                    _CurrentQty = value;
                    OnPropertyChanged(nameof(CurrentQty));
                }
            }
        }

        public long TargetPositionQty
        {
            get => _TargetPositionQty;
            set
            {
                if (_TargetPositionQty != value)
                {
                    _TargetPositionQty = value;
                    OnPropertyChanged(nameof(TargetPositionQty));
                }
            }
        }
    }
}
