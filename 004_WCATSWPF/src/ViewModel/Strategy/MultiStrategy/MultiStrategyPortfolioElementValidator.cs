/*
 * Checks one imported portfolio record field by field: account through CATSAccountInfoAdapter,
 * symbol by a commodity lookup in the market-data manager, trade side against a fixed list of
 * codes, quantity as a non-negative integer, and buy and sell prices as non-negative numbers.
 * IsValide combines every check, IsFieldValide runs one, and GetErrorDescription names the first
 * rule a field breaks. The class holds no mutable state. The one computed value, the
 * empty-trade-side message, is built once when the type is initialised.
 */
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.MultiStrategy
{
    public static class MultiStrategyPortfolioElementValidator
    {
        #region Properties

        /// <summary>
        /// These error values are fixed key strings and are returned as they are, without a
        /// resource lookup.
        /// </summary>
        private static string _AccountError { get { return "Res_TheAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized"; } }
        private static string _SymbolEmptyError { get { return "Res_StockCodeCannotBeEmpty"; } }
        private static string _SymbolNotExistError { get { return "Res_TheStockCodeDoesNotExist"; } }
        private static string _TradeSideError { get { return "Res_WrongDirection" ;} }
        private static string _TargetQtyError { get { return "Res_QuantityCannotBeEmptyOrLessThan0"; } }
        private static string _BuyPriceError { get { return "Res_ThePurchasePriceMustBeValidPriceOr0"; } }
        private static string _SellPriceError { get { return "Res_TheSellingPriceMustBeValidPriceOr0"; } }
        #endregion

        #region Check
        /// <summary>
        /// 检查单条记录是否所有字段均为有效值
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool IsValide(PortfolioExtendComponetViewModel element)
        {
            // The checks run with && in this order and stop at the first failure, so a bad account
            // skips the symbol lookup. The element must not be null, because its members are read
            // directly.
            return CATSAccountInfoAdapter.IsAccountValide(element.Account, element.AccountType)
                && IsSymbolValide(element)
                && IsTradeSideValide(element)
                && IsTargetQtyValide(element)
                && IsBuyPriceValide(element)
                && IsSellPriceValide(element);
        }

        /// <summary>
        /// 检查单条记录的某个字段是否为有效值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool IsFieldValide(MultiStrategyPortfolioElementFields field, PortfolioExtendComponetViewModel element)
        {
            // A field value outside the handled cases counts as invalid.
            switch (field)
            {
                case MultiStrategyPortfolioElementFields.Account:
                    return CATSAccountInfoAdapter.IsAccountValide(element.Account, element.AccountType);
                case MultiStrategyPortfolioElementFields.Symbol:
                    return IsSymbolValide(element);
                case MultiStrategyPortfolioElementFields.TradeSide:
                    return IsTradeSideValide(element);
                case MultiStrategyPortfolioElementFields.TargetQty:
                    return IsTargetQtyValide(element);
                case MultiStrategyPortfolioElementFields.BuyPrice:
                    return IsBuyPriceValide(element);
                case MultiStrategyPortfolioElementFields.SellPrice:
                    return IsSellPriceValide(element);
                default:
                    return false;
            }
        }

        public static string GetErrorDescription(MultiStrategyPortfolioElementFields field, PortfolioExtendComponetViewModel element)
        {
            // A null record yields no message rather than an exception, unlike the other entry
            // points.
            if (element == null)
            {
                return string.Empty;
            }
            switch (field)
            {
                case MultiStrategyPortfolioElementFields.Account:
                    if (!CATSAccountInfoAdapter.IsAccountValide(element.Account, element.AccountType))
                    {
                        return _AccountError;
                    }
                    break;
                case MultiStrategyPortfolioElementFields.Symbol:
                    // Symbol has two messages: an empty code is reported before a code the market
                    // data does not know.
                    if (string.IsNullOrEmpty(element.Symbol))
                    {
                        return _SymbolEmptyError;
                    }
                    if (!IsSymbolValide(element))
                    {
                        return _SymbolNotExistError;
                    }
                    break;
                case MultiStrategyPortfolioElementFields.TradeSide:
                    if (string.IsNullOrEmpty(element.TradeSide))
                    {
                        // This is the only message passed through ResourcesHelper; it carries a
                        // trailing space.
                        return _TradeSideEmptyError;
                    }
                    if (!IsTradeSideValide(element))
                    {
                        return _TradeSideError;
                    }
                    break;
                case MultiStrategyPortfolioElementFields.TargetQty:
                    if (!IsTargetQtyValide(element))
                    {
                        return _TargetQtyError;
                    }
                    break;
                case MultiStrategyPortfolioElementFields.BuyPrice:
                    if (!IsBuyPriceValide(element))
                    {
                        return _BuyPriceError;
                    }
                    break;
                case MultiStrategyPortfolioElementFields.SellPrice:
                    if (!IsSellPriceValide(element))
                    {
                        return _SellPriceError;
                    }
                    break;
            }
            // An empty string means either that the field passed or that it is not one of the
            // handled cases.
            return string.Empty;
        }

        private static bool IsSymbolValide(PortfolioExtendComponetViewModel element)
        {
            if (string.IsNullOrEmpty(element.Symbol))
            {
                return false;
            }
            // A symbol counts as existing when the singleton business manager's market-data
            // manager returns a commodity for it.
            var quote = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(element.Symbol);
            return quote != null;
        }

        private static bool IsTradeSideValide(PortfolioExtendComponetViewModel element)
        {
            // Only the sides the CSV import accepts for some account type pass.
            return !string.IsNullOrEmpty(element.TradeSide)
                && new List<string> { "1", "2", "A", "B", "C", "D", "E30", "E40", "FA", "FB", "FC", "FD", "FG", "FH" }.Contains(element.TradeSide);
        }

        private static bool IsTargetQtyValide(PortfolioExtendComponetViewModel element)
        {
            long qty;
            // long.TryParse accepts only whole numbers: "100" and "0" pass, "-1" fails the sign
            // test, and "1.5" or "abc" fail to parse.
            return !string.IsNullOrEmpty(element.Qty) && long.TryParse(element.Qty, out qty) && qty >= 0;
        }

        private static bool IsBuyPriceValide(PortfolioExtendComponetViewModel element)
        {
            return IsValidePrice(element.BuyPrice);
        }

        private static bool IsSellPriceValide(PortfolioExtendComponetViewModel element)
        {
            return IsValidePrice(element.SellPrice);
        }

        private static bool IsValidePrice(string priceString)
        {
            double price;
            // Zero is allowed: "0" and "10.5" pass, while "-0.01" or an unparsable string fail.
            return !string.IsNullOrEmpty(priceString) && double.TryParse(priceString, out price) && price >= 0;
        }
        #endregion

        /// <summary>
        /// This is resolved once, when the static fields are initialised, and the same text is
        /// reused for every record.
        /// </summary>
        private static readonly string _TradeSideEmptyError = ResourcesHelper.GetResource("Res_TradingDirectionCannotBeEmpty") + " ";

    }

}
