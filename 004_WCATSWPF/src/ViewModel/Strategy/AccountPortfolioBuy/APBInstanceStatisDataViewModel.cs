/*
 * Holds the running figures shown for one account-portfolio-buy instance: bought amount, estimated
 * target amount and completion percentage. Each setter raises PropertyChanged for data binding
 * when the value changes.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy
{
    public class APBInstanceStatisDataViewModel : BindableBase
    {
        /// <summary>
        /// NaN marks a figure that has not been assigned yet. Because NaN never equals itself,
        /// assigning NaN again still raises PropertyChanged.
        /// </summary>
        private double _BuyAmount            = double.NaN;
        private double _EstimateTargetAmount = double.NaN;
        private double _CompletePercent      = double.NaN;

        public double BuyAmount
        {
            get { return _BuyAmount; }
            set
            {
                if (_BuyAmount != value)
                {
                    _BuyAmount = value;
                    OnPropertyChanged(nameof(BuyAmount));
                }
            }
        }

        public double EstimateTargetAmount
        {
            get { return _EstimateTargetAmount; }
            set
            {
                if (_EstimateTargetAmount != value)
                {
                    _EstimateTargetAmount = value;
                    OnPropertyChanged(nameof(EstimateTargetAmount));
                }
            }
        }


        public double CompletePercent
        {
            get { return _CompletePercent; }
            set
            {
                if (_CompletePercent != value)
                {
                    _CompletePercent = value;
                    OnPropertyChanged(nameof(CompletePercent));
                }
            }
        }

        public APBInstanceStatisDataViewModel()
        {
        }
    }
}
