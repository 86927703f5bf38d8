/*
 * Holds string constants whose values equal their own names, so a key can be searched for by
 * either. Being const, each value is copied into its callers at compile time, so a changed value
 * takes effect only after those callers rebuild. The names are kept in ordinal sorted order.
 */
namespace WCATSWPF.Const
{
    /// <summary>
    /// Resource keys of the strategy screens' messages, for ResourcesHelper.GetResource.
    /// </summary>
    public static class ResConst
    {
        /// <summary>
        /// The A5 keys are separate from their plain counterparts further down
        /// (Res_CreditAlgoClosePosition, Res_PledgeAlgoClosePosition, Res_TradeService), so each
        /// form needs its own text.
        /// </summary>
        public const string Res_A5CreditAlgoClosePosition = "Res_A5CreditAlgoClosePosition";
        public const string Res_A5PledgeAlgoClosePosition = "Res_A5PledgeAlgoClosePosition";
        public const string Res_A5TradeService = "Res_A5TradeService";
        public const string Res_AbnormalInformation = "Res_AbnormalInformation";
        public const string Res_AlgoOrder = "Res_AlgoOrder";
        public const string Res_AlgorithmFailedToStart = "Res_AlgorithmFailedToStart";
        public const string Res_AutomaticTrackingToBuy = "Res_AutomaticTrackingToBuy";
        public const string Res_BasketDerivativesArbitrage = "Res_BasketDerivativesArbitrage";
        public const string Res_CombinationOrder = "Res_CombinationOrder";
        /// <summary>
        /// Res_ConfirmAllStart and Res_AlgorithmFailedToStart sit among the strategy-kind keys only
        /// because of the sorted order; grouping is by name, not by use.
        /// </summary>
        public const string Res_ConfirmAllStart = "Res_ConfirmAllStart";
        public const string Res_CreditAlgoClosePosition = "Res_CreditAlgoClosePosition";
        public const string Res_DTradePlus = "Res_DTradePlus";
        public const string Res_ETFArbitrage = "Res_ETFArbitrage";
        public const string Res_ETFFuturesHedging = "Res_ETFFuturesHedging";
        public const string Res_FollowUpIntradayTrading = "Res_FollowUpIntradayTrading";
        public const string Res_FuturesMarketMaking = "Res_FuturesMarketMaking";
        public const string Res_FuturesSpotArbitrage = "Res_FuturesSpotArbitrage";
        public const string Res_GaltalioArbitrage = "Res_GaltalioArbitrage";
        public const string Res_GeneralStrategy = "Res_GeneralStrategy";
        public const string Res_InternetTrade = "Res_InternetTrade";
        public const string Res_IntradayAlgoDtrade = "Res_IntradayAlgoDtrade";
        public const string Res_LimitUpToBuy = "Res_LimitUpToBuy";
        public const string Res_MultiArbitrageStrategy = "Res_MultiArbitrageStrategy";
        public const string Res_MultiStrategyCombinationOrder = "Res_MultiStrategyCombinationOrder";
        public const string Res_OvernightOrder = "Res_OvernightOrder";
        /// <summary>
        /// The digit is part of the key: a resource must be named Res_PairTrading3 exactly to
        /// match.
        /// </summary>
        public const string Res_PairTrading3 = "Res_PairTrading3";
        public const string Res_PlaceOrderWhenTriggerCertainVolume = "Res_PlaceOrderWhenTriggerCertainVolume";
        public const string Res_PledgeAlgoClosePosition = "Res_PledgeAlgoClosePosition";
        public const string Res_PriceRatioArbitrage = "Res_PriceRatioArbitrage";
        public const string Res_PriceRatioGrid = "Res_PriceRatioGrid";
        public const string Res_Remind = "Res_Remind";
        public const string Res_ScanCSVFile = "Res_ScanCSVFile";
        public const string Res_ScanDBFFile = "Res_ScanDBFFile";
        /// <summary>
        /// Res_ScanDBFFilePlus is a key of its own, not derived from Res_ScanDBFFile, so both need
        /// texts.
        /// </summary>
        public const string Res_ScanDBFFilePlus = "Res_ScanDBFFilePlus";
        public const string Res_StopLoss = "Res_StopLoss";
        public const string Res_StrategicClearance = "Res_StrategicClearance";
        public const string Res_StrategicWarehouseBuilding = "Res_StrategicWarehouseBuilding";
        public const string Res_TakeProfit = "Res_TakeProfit";
        public const string Res_TheFirst = "Res_TheFirst";
        /// <summary>
        /// Long keys are spelled out word for word; a shortened or reworded name would be a
        /// different key.
        /// </summary>
        public const string Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnelTo = "Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnelTo";
        public const string Res_TheNumberOfFieldsInRowDataDoesNotMeetTheRequirements = "Res_TheNumberOfFieldsInRowDataDoesNotMeetTheRequirements";
        public const string Res_TimeToPlaceOrder = "Res_TimeToPlaceOrder";
        public const string Res_ToPriceStrategy = "Res_ToPriceStrategy";
        public const string Res_TrackingStop = "Res_TrackingStop";
        public const string Res_TradeService = "Res_TradeService";
        public const string Res_UnrecognizedPolicyName = "Res_UnrecognizedPolicyName";
        /// <summary>
        /// A new key belongs in its sorted place with a value equal to its name, which keeps the
        /// search by name and by value the same.
        /// </summary>
        public const string Res_WrongDataFormatTheDetailsAreAsFollows = "Res_WrongDataFormatTheDetailsAreAsFollows";
    }
}
