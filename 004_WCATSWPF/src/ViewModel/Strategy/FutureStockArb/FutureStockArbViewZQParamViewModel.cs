/*
 * Bundles the same three parameter objects as the open-parameter view, plus target and rolled-over
 * quantities, for showing ZQ settings. The constructor writes UseforType = 3 into the caller's
 * objects, the value FutureStockArbZQViewModel also assigns, so the change is seen by every other
 * holder of those objects.
 */
namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbViewZQParamViewModel : CloseableViewModel
    {
        #region Property

        public FutureStockArbFutureParam FutureParam { get; private set; }
        public FutureStockArbParam PairParam { get; private set; }
        public FutureStockArbOpenOtherParam OtherParam { get; private set; }

        private int _TargetQty;
        public int TargetQty
        {
            get { return _TargetQty; }
            set
            {
                // Notifies only on a real change; RolloveredQty follows the same pattern.
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged(nameof(TargetQty));
                }
            }
        }

        private int _RolloveredQty;
        public int RolloveredQty
        {
            get { return _RolloveredQty; }
            set
            {
                if (_RolloveredQty != value)
                {
                    _RolloveredQty = value;
                    OnPropertyChanged(nameof(RolloveredQty));
                }
            }
        }
        #endregion

        #region Constructor
        public FutureStockArbViewZQParamViewModel(FutureStockArbFutureParam futureParam,
            FutureStockArbParam pairParam,
            FutureStockArbOpenOtherParam otherParam)
        {
            this.FutureParam = futureParam;
            this.PairParam = pairParam;
            this.OtherParam = otherParam;

            // All three arguments must be non-null, because the constructor writes through each of
            // them.
            FutureParam.UseforType = 3;
            PairParam.UseforType = 3;
            OtherParam.UseforType = 3;
        }
        #endregion
    }
}
