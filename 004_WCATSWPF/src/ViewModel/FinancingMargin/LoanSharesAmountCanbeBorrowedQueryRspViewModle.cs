/*
 * Holds two numeric results, MaxBalance and MaxAmount, as bindable properties whose setters raise
 * a change notification only when the new value differs, so assigning the same number again stays
 * silent.
 */
namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class LoanSharesAmountCanbeBorrowedQueryRspViewModle : BaseViewModel
    {
        private double maxBalance;

        public double MaxBalance
        {
            get { return maxBalance; }
            set
            {
                if (maxBalance != value)
                {
                    maxBalance = value;
                    OnPropertyChanged("MaxBalance");
                }
            }
        }

        private double maxAmount;
        public double MaxAmount
        {
            get { return maxAmount; }
            set
            {
                if (maxAmount != value)
                {
                    maxAmount = value;
                    OnPropertyChanged("MaxAmount");
                }
            }
        }
    }
}
