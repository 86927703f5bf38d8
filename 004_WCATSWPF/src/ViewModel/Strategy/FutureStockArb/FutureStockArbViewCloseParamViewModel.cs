/*
 * Two view models hold the future, pair and other parameter objects of a future-stock arbitrage
 * instance and expose them read-only. They differ only in the UseforType value each writes onto
 * all three objects: 1 in FutureStockArbViewCloseParamViewModel and 2 in
 * FutureStockArbViewForceCloseParamViewModel.
 */
namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbViewCloseParamViewModel : CloseableViewModel
    {
        public FutureStockArbFutureParam FutureParam { get; private set; }

        public FutureStockArbParam PairParam { get; private set; }

        public FutureStockArbOpenOtherParam OtherParam { get; private set; }

        public FutureStockArbViewCloseParamViewModel(FutureStockArbFutureParam futureParam,
            FutureStockArbParam pairParam, FutureStockArbOpenOtherParam otherParam)
        {
            FutureParam = futureParam;
            PairParam = pairParam;
            OtherParam = otherParam;

            // The objects passed in are changed in place, so the caller's instances carry the new
            // UseforType as well. A null argument throws here.
            FutureParam.UseforType = 1; //平仓
            PairParam.UseforType = 1; //平仓
            OtherParam.UseforType = 1; //平仓
        }
    }

    public class FutureStockArbViewForceCloseParamViewModel : CloseableViewModel
    {
        public FutureStockArbFutureParam FutureParam { get; private set; }

        public FutureStockArbParam PairParam { get; private set; }

        public FutureStockArbOpenOtherParam OtherParam { get; private set; }

        public FutureStockArbViewForceCloseParamViewModel(FutureStockArbFutureParam futureParam,
            FutureStockArbParam pairParam, FutureStockArbOpenOtherParam otherParam)
        {
            FutureParam = futureParam;
            PairParam = pairParam;
            OtherParam = otherParam;

            // Same in-place stamping as the close variant, with 2 instead of 1.
            FutureParam.UseforType = 2; //强平
            PairParam.UseforType = 2; //强平
            OtherParam.UseforType = 2; //强平
        }
    }
}
