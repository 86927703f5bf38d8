/*
 * Holds the near-month, far-month and other parameter objects shown in the Future Rollover
 * instance parameter view, and sets UseforType to 3 on each one when constructed.
 */
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.FutureRollover
{
    /*
  近月期货,远月期货设置和其他参数设置 
  */
    public class FutureRolloverViewInstanceParamViewModel : CloseableViewModel
    {
        public FutureStockArbFutureParam NearFutureParam { get; private set; }
        public FutureStockArbFutureParam FarFutureParam { get; private set; }
        public FutureStockArbZQOtherParam OtherParam { get; private set; }
        /// <summary>
        /// The three objects are kept as passed, so the UseforType assignments change the caller's
        /// objects. A null argument throws NullReferenceException at those assignments.
        /// </summary>
        public FutureRolloverViewInstanceParamViewModel(FutureStockArbFutureParam nearFuture, FutureStockArbFutureParam farFuture
            , FutureStockArbZQOtherParam otherParam)
        {
            this.NearFutureParam = nearFuture;
            this.FarFutureParam = farFuture;
            this.OtherParam = otherParam;
            NearFutureParam.UseforType = 3;
            FarFutureParam.UseforType = 3;
            OtherParam.UseforType = 3;
        }
    }
}
