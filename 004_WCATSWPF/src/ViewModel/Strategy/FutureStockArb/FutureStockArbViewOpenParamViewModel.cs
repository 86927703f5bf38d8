/*
 * Holds the future-leg, paired-leg and other parameters of an opening for display; the constructor
 * takes all three from the caller, and the private setters stop later reassignment but not changes
 * to those shared objects.
 */
#region Using Directives

#endregion

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbViewOpenParamViewModel : CloseableViewModel
    {
        #region Property

        public FutureStockArbFutureParam FutureParam { get; private set; }
        public FutureStockArbParam PairParam { get; private set; }
        public FutureStockArbOpenOtherParam OtherParam { get; private set; }
        #endregion

        #region Constructor
        public FutureStockArbViewOpenParamViewModel(FutureStockArbFutureParam futureParam, 
            FutureStockArbParam pairParam, 
            FutureStockArbOpenOtherParam otherParam)
        {
            this.FutureParam = futureParam;
            this.PairParam = pairParam;
            this.OtherParam = otherParam;
        }
        #endregion
    }
}
