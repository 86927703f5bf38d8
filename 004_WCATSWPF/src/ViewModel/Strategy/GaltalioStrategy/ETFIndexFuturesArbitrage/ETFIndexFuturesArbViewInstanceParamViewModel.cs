/*
 * Groups one instance's futures leg, ETF spot leg and other parameters for display as read-only
 * properties. On construction it selects the spot leg's ETF entry by the futures leg's Symbol. The
 * futures leg must therefore be non-null and already carry its Symbol.
 */
namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.ETFIndexFuturesArbitrage
{
    public class ETFIndexFuturesArbViewInstanceParamViewModel : CloseableViewModel
    {
        public ETFIndexFuturesFutureParamViewModel EmptyFutureParam
        {
            get;
            private set;
        }

        public ETFIndexFuturesArbSpotParamViewModel LongFutureParam
        {
            get;
            private set;
        }

        public ETFIndexFuturesArbOtherParamViewModel OtherParam
        {
            get;
            private set;
        }

        public ETFIndexFuturesArbViewInstanceParamViewModel(ETFIndexFuturesFutureParamViewModel nearFuture, ETFIndexFuturesArbSpotParamViewModel farFuture, ETFIndexFuturesArbOtherParamViewModel otherParam)
	    {
            EmptyFutureParam = nearFuture;
            LongFutureParam = farFuture;
            OtherParam = otherParam;

            LongFutureParam.SetSelectedETFIndexInfoBySymbol(EmptyFutureParam.Symbol);
	    }
    }
}
