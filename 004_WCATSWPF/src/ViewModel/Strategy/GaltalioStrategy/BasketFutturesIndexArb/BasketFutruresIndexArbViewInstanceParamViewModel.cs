/*
 * Bundles the future, spot and other parameter view models of one basket futures-index instance
 * for display. On construction it also selects the spot side's ETF index entry using the future
 * side's symbol.
 */
namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.BasketFutturesIndexArb
{
    public class BasketFutruresIndexArbViewInstanceParamViewModel : CloseableViewModel
    {
        public BasketFuturesIndexArbFutureParamViewModel EmptyFutureParam { get; private set; }

        public BasketFuturesIndexArbSpotParamViewModel LongFutureParam { get; private set; }

        public BasketFuturesIndexArbOtherParamViewModel OtherParam { get; private set; }

        /// <summary>
        /// Basket实例显示参数构造
        /// </summary>
        /// <param name="nearFuture">近月期货构造</param>
        /// <param name="farFuture">现货参数构造</param>
        /// <param name="otherParam">其他参数构造</param>
        public BasketFutruresIndexArbViewInstanceParamViewModel(BasketFuturesIndexArbFutureParamViewModel nearFuture, BasketFuturesIndexArbSpotParamViewModel farFuture, BasketFuturesIndexArbOtherParamViewModel otherParam)
        {
            this.EmptyFutureParam = nearFuture;
            LongFutureParam = farFuture;
            OtherParam = otherParam;
            // This call needs both assignments above to have run first, because it reads
            // EmptyFutureParam.Symbol. If nearFuture or farFuture is null, construction throws.
            LongFutureParam.SetSelectedETFIndexInfoBySymbol(EmptyFutureParam.Symbol);
        }
    }
}
