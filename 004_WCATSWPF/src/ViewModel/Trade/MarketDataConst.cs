/*
 * Holds only string constants, with no logic. Each value is the constant's name with "_Resource"
 * replaced by "Res_", so changing a value changes which resource is looked up.
 */
namespace WCATSWPF.ViewModel.MarketData
{
    /// <summary>
    /// Resource keys of the order panels' price types, titles and prompts (looked up through
    /// ResourcesHelper.GetResource; a panel's DisplayName holds the key).
    /// </summary>
    public static class MarketDataConst
    {
        /// <summary>
        /// Keys for the four limit order variants: plain, enhanced, bidding and special.
        /// </summary>
        public const string _ResourceLimitOrder = "Res_LimitOrder";
        public const string _ResourceEnhancedLimitOrder = "Res_EnhancedLimitOrder";
        public const string _ResourceBiddingLimitOrder = "Res_BiddingLimitOrder";
        public const string _ResourceSpecialLimitOrder = "Res_SpecialLimitOrder";
        /// <summary>
        /// Keys for quantity, price and amount labels.
        /// </summary>
        public const string _ResourceShares = "Res_Shares";
        public const string _ResourceLimitPrice = "Res_LimitPrice";
        public const string _ResourceMarketPrice = "Res_MarketPrice";
        public const string _ResourceAmount = "Res_Amount";
        public const string _ResourceRemind = "Res_Remind";
        public const string _ResourceBondRiskCheckFailed = "Res_BondRiskCheckFailed";
        /// <summary>
        /// Full and clean bond valuation prices have separate keys.
        /// </summary>
        public const string _ResourceBondValuationFullPrice = "Res_BondValuationFullPrice";
        public const string _ResourceBondValuationCleanPrice = "Res_BondValuationCleanPrice";
        public const string _ResourceFixedPriceAfterHours = "Res_FixedPriceAfterHours";
    }
}
