namespace WCATSWPF.Const
{
    /// <summary>
    /// Result codes of the trade-service white-list checks (CATSTradeSvcRccAdapter); GetErrMsg maps
    /// each code to its rejection text, so the values follow its cases.
    /// </summary>
    public enum WhiteListCheckResult
    {
        Success = 0,
        /// <summary>The account or the target is not in the list.</summary>
        InnerError = 1,
        TradeSideIsForbidden = 2,
        /// <summary>Before the start date.</summary>
        ForbidTradeInThisDate = 3,
        ForbidTradeAfterEndDate = 4,
        /// <summary>Before the start time.</summary>
        ForbidTradeInThisTime = 5,
        ForbidTradeAfterEndTime = 6,
        BuyLimitPriceInvalid = 7,
        SellLimitPriceInvalid = 8,
        DownOrUpOptionInvalid = 11,
        ExceedOneOrderLimitQty = 12,
        ExceedOrderTotalQtyLimit = 13,
        DownOrUpOption2Invalid = 14,
        ExceedBuyDownPriceLimit = 15,
        ExceedSellUpPriceLimit = 16,
        ExceedSellDownPriceLimit = 17,
        ExceedBuyUpPriceLimit = 18,
        ExceedMaxOrderAmtLimit = 19
    }
}
