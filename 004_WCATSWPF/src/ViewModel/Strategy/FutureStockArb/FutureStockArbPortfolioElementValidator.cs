/*
 * Validates one row of a future-stock arbitrage portfolio on three fields: symbol, weight and
 * target quantity. IsValide needs all three checks to pass and stops at the first one that fails.
 * IsFieldValide runs the check for a single field. GetErrorDescription maps a failing field to a
 * resource key, or returns an empty string when the field passes. The symbol check uses the
 * market-data manager's commodity lookup, so its answer depends on what that manager holds at call
 * time.
 */
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public static class FutureStockArbPortfolioElementValidator
    {
        /// <summary>
        /// Each error member returns a resource key name, not display text.
        /// </summary>
        private static string _SymbolEmptyError { get { return "Res_StockCodeCannotBeEmpty"; } }
        
        private static string _SymbolNotExistError { get { return "Res_TheStockCodeDoesNotExist"; } }
        
        private static string _TargetQtyError { get { return "Res_QuantityCannotBeEmptyOrLessThan0"; } }
        
        private static string _WeightError { get { return "Res_WeightCannotBeEmptyOrLessThan0"; } }

        public static bool IsValide(FutureStockArbPortfolioComponentViewModel element)
        {
            return IsSymbolValide(element) && IsWeightValide(element) && IsTargetQtyValide(element);
        }

        /// <summary>
        /// Any field value outside the three handled cases counts as invalid.
        /// </summary>
        public static bool IsFieldValide(FutureStockArbPortfolioElementFields field,
            FutureStockArbPortfolioComponentViewModel element)
        {
            switch (field)
            {
                case FutureStockArbPortfolioElementFields.Symbol:
                    return IsSymbolValide(element);
                case FutureStockArbPortfolioElementFields.Weight:
                    return IsWeightValide(element);
                case FutureStockArbPortfolioElementFields.TargetQty:
                    return IsTargetQtyValide(element);
                default:
                    return false;
            }
        }

        public static string GetErrorDescription(FutureStockArbPortfolioElementFields field,
            FutureStockArbPortfolioComponentViewModel element)
        {
            // A null element yields an empty message instead of reaching the checks below, which
            // read the element's properties directly.
            if (element == null) return string.Empty;
            switch (field)
            {
                case FutureStockArbPortfolioElementFields.Symbol:
                    // Emptiness is tested first so that an empty symbol and an unknown symbol get
                    // different keys, since IsSymbolValide returns false for both.
                    if (string.IsNullOrEmpty(element.Symbol)) return _SymbolEmptyError;
                    if (IsSymbolValide(element) == false) return _SymbolNotExistError;
                    break;
                case FutureStockArbPortfolioElementFields.Weight:
                    if (IsWeightValide(element) == false) return _WeightError;
                    break;
                case FutureStockArbPortfolioElementFields.TargetQty:
                    if (IsTargetQtyValide(element) == false) return _TargetQtyError;
                    break;
            }

            return string.Empty;
        }

        private static bool IsSymbolValide(FutureStockArbPortfolioComponentViewModel element)
        {
            if (string.IsNullOrEmpty(element.Symbol)) return false;
            Commodity commodity =
                CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(element.Symbol);
            return commodity != null;
        }

        private static bool IsWeightValide(FutureStockArbPortfolioComponentViewModel element)
        {
            // Zero is accepted, so 0 passes and -0.5 fails; NaN is rejected explicitly.
            return !double.IsNaN(element.Weight) && element.Weight >= 0;
        }

        private static bool IsTargetQtyValide(FutureStockArbPortfolioComponentViewModel element)
        {
            // Zero passes; only a negative quantity fails.
            return element.Qty < 0 ? false : true;
        }
    }
}
