public partial class UiStrings {
    
    public static string Res_WhenAddingAPendingOrderASoundReminderWillBeBroadcast {
        get {
            return ResourceManager.GetString("Res_WhenAddingAPendingOrderASoundReminderWillBeBroadcast", resourceCulture);
        }
    }
    
    public static string Res_WhenBuying1RepresentsSelling12RepresentsSelling2AndSoOnWhen {
        get {
            return ResourceManager.GetString("Res_WhenBuying1RepresentsSelling12RepresentsSelling2AndSoOnWhen", resourceCulture);
        }
    }
    
    public static string Res_WhenOnlyHavingMultipleNamespacesItIsNecessary {
        get {
            return ResourceManager.GetString("Res_WhenOnlyHavingMultipleNamespacesItIsNecessary", resourceCulture);
        }
    }
    
    public static string Res_WhenTheIndexReachesCertainPointTheDefaultBuyOrSellTransactionIs {
        get {
            return ResourceManager.GetString("Res_WhenTheIndexReachesCertainPointTheDefaultBuyOrSellTransactionIs", resourceCulture);
        }
    }
    
    public static string Res_WhenThePositionIsClearedStopLossIsSold {
        get {
            return ResourceManager.GetString("Res_WhenThePositionIsClearedStopLossIsSold", resourceCulture);
        }
    }
    
    public static string Res_WhenThePositionIsClearedTheProfitIsStopped {
        get {
            return ResourceManager.GetString("Res_WhenThePositionIsClearedTheProfitIsStopped", resourceCulture);
        }
    }
    
    public static string Res_WhenThePriceExceedsTheLimitThePriceShallBePlacedAtTheLimitPrice {
        get {
            return ResourceManager.GetString("Res_WhenThePriceExceedsTheLimitThePriceShallBePlacedAtTheLimitPrice", resourceCulture);
        }
    }
    
    public static string Res_WhenTheProportionOfTotalIncome {
        get {
            return ResourceManager.GetString("Res_WhenTheProportionOfTotalIncome", resourceCulture);
        }
    }
    
    public static string Res_WhenThePurchaseOrderIsCompletedWhenThePriceRises {
        get {
            return ResourceManager.GetString("Res_WhenThePurchaseOrderIsCompletedWhenThePriceRises", resourceCulture);
        }
    }
    
    public static string Res_WhenTheSellingOrderIsCompletedWhenThePriceFalls {
        get {
            return ResourceManager.GetString("Res_WhenTheSellingOrderIsCompletedWhenThePriceFalls", resourceCulture);
        }
    }
    
    public static string Res_WhetherIopvInformationNeedsToBeReleased {
        get {
            return ResourceManager.GetString("Res_WhetherIopvInformationNeedsToBeReleased", resourceCulture);
        }
    }
    
    public static string Res_Whethertheorderiscancelled {
        get {
            return ResourceManager.GetString("Res_Whethertheorderiscancelled", resourceCulture);
        }
    }
    
    public static string Res_WhetherToBidContinuously {
        get {
            return ResourceManager.GetString("Res_WhetherToBidContinuously", resourceCulture);
        }
    }
    
    public static string Res_WhetherToDisplayTheMarket {
        get {
            return ResourceManager.GetString("Res_WhetherToDisplayTheMarket", resourceCulture);
        }
    }
    
    public static string Res_WhetherToHangToTheTopOfTheOrderQueue {
        get {
            return ResourceManager.GetString("Res_WhetherToHangToTheTopOfTheOrderQueue", resourceCulture);
        }
    }
    
    public static string Res_WhetherToLimitThePriceLimit {
        get {
            return ResourceManager.GetString("Res_WhetherToLimitThePriceLimit", resourceCulture);
        }
    }
    
    public static string Res_WhetherToLimitThePriceLimitIsInconsistent {
        get {
            return ResourceManager.GetString("Res_WhetherToLimitThePriceLimitIsInconsistent", resourceCulture);
        }
    }
    
    public static string Res_WhetherToRegisterInAdvance {
        get {
            return ResourceManager.GetString("Res_WhetherToRegisterInAdvance", resourceCulture);
        }
    }
    
    public static string Res_Whethertousefinancingtopurchase {
        get {
            return ResourceManager.GetString("Res_Whethertousefinancingtopurchase", resourceCulture);
        }
    }
    
    public static string Res_WhichMayResultInTheRiskOfSomeAlgorithmStartupFailuresDuringBatchAlgorithmStartupPleaseBeAware {
        get {
            return ResourceManager.GetString("Res_WhichMayResultInTheRiskOfSomeAlgorithmStartupFailuresDuringBatchAlgorithmStartupPleaseBeAware", resourceCulture);
        }
    }
    
    public static string Res_WhiteList {
        get {
            return ResourceManager.GetString("Res_WhiteList", resourceCulture);
        }
    }
    
    public static string Res_WhiteList1 {
        get {
            return ResourceManager.GetString("Res_WhiteList1", resourceCulture);
        }
    }
    
    public static string Res_WhitelistCheckFailed {
        get {
            return ResourceManager.GetString("Res_WhitelistCheckFailed", resourceCulture);
        }
    }
    
    public static string Res_WhiteListEnabled {
        get {
            return ResourceManager.GetString("Res_WhiteListEnabled", resourceCulture);
        }
    }
    
    public static string Res_WhiteListIsEmptyPleaseAddTheListAndRunBacktest {
        get {
            return ResourceManager.GetString("Res_WhiteListIsEmptyPleaseAddTheListAndRunBacktest", resourceCulture);
        }
    }
    
    public static string Res_WhiteListIsUpdatedSuccessfully {
        get {
            return ResourceManager.GetString("Res_WhiteListIsUpdatedSuccessfully", resourceCulture);
        }
    }
    
    public static string Res_WhiteListListUpdatedSuccessfully {
        get {
            return ResourceManager.GetString("Res_WhiteListListUpdatedSuccessfully", resourceCulture);
        }
    }
    
    public static string Res_WhitelistManagement {
        get {
            return ResourceManager.GetString("Res_WhitelistManagement", resourceCulture);
        }
    }
    
    public static string Res_WhitelistNotEnabled {
        get {
            return ResourceManager.GetString("Res_WhitelistNotEnabled", resourceCulture);
        }
    }
    
    public static string Res_WhiteListSynchronizationToServerFailed {
        get {
            return ResourceManager.GetString("Res_WhiteListSynchronizationToServerFailed", resourceCulture);
        }
    }
    
    public static string Res_WhiteListUpdateFailed {
        get {
            return ResourceManager.GetString("Res_WhiteListUpdateFailed", resourceCulture);
        }
    }
    
    public static string Res_WholeWarehouse {
        get {
            return ResourceManager.GetString("Res_WholeWarehouse", resourceCulture);
        }
    }
    
    public static string Res_WillBeIn {
        get {
            return ResourceManager.GetString("Res_WillBeIn", resourceCulture);
        }
    }
    
    public static string Res_With {
        get {
            return ResourceManager.GetString("Res_With", resourceCulture);
        }
    }
    
    public static string Res_WithdrawableAmount {
        get {
            return ResourceManager.GetString("Res_WithdrawableAmount", resourceCulture);
        }
    }
    
    public static string Res_WithdrawalAndCompensationOptions {
        get {
            return ResourceManager.GetString("Res_WithdrawalAndCompensationOptions", resourceCulture);
        }
    }
    
    public static string Res_WithdrawAllOutstandingOrdersAndMakeUpAfterWithdrawal {
        get {
            return ResourceManager.GetString("Res_WithdrawAllOutstandingOrdersAndMakeUpAfterWithdrawal", resourceCulture);
        }
    }
    
    public static string Res_WithdrawalOnTheSameDay {
        get {
            return ResourceManager.GetString("Res_WithdrawalOnTheSameDay", resourceCulture);
        }
    }
    
    public static string Res_WithdrawalOrder {
        get {
            return ResourceManager.GetString("Res_WithdrawalOrder", resourceCulture);
        }
    }
    
    public static string Res_WithdrawalRequestFailed {
        get {
            return ResourceManager.GetString("Res_WithdrawalRequestFailed", resourceCulture);
        }
    }
    
    public static string Res_WithdrawalTimes {
        get {
            return ResourceManager.GetString("Res_WithdrawalTimes", resourceCulture);
        }
    }
    
    public static string Res_WithdrawAndSupplement {
        get {
            return ResourceManager.GetString("Res_WithdrawAndSupplement", resourceCulture);
        }
    }
    
    public static string Res_WorkDirectory {
        get {
            return ResourceManager.GetString("Res_WorkDirectory", resourceCulture);
        }
    }
    
    public static string Res_WritingUnableToModify {
        get {
            return ResourceManager.GetString("Res_WritingUnableToModify", resourceCulture);
        }
    }
    
    public static string Res_WrongContentWrongNumberOfColumnsOrWrongTypeOfField {
        get {
            return ResourceManager.GetString("Res_WrongContentWrongNumberOfColumnsOrWrongTypeOfField", resourceCulture);
        }
    }
    
    public static string Res_WrongDataFormatTheDetailsAreAsFollows {
        get {
            return ResourceManager.GetString("Res_WrongDataFormatTheDetailsAreAsFollows", resourceCulture);
        }
    }
    
    public static string Res_WrongDirection {
        get {
            return ResourceManager.GetString("Res_WrongDirection", resourceCulture);
        }
    }
    
    public static string Res_WrongFormat {
        get {
            return ResourceManager.GetString("Res_WrongFormat", resourceCulture);
        }
    }
    
    public static string Res_WrongOpeningParametersOfFuturesNotEffectiveBasketOpening {
        get {
            return ResourceManager.GetString("Res_WrongOpeningParametersOfFuturesNotEffectiveBasketOpening", resourceCulture);
        }
    }
    
    public static string Res_WrongOpeningParametersOfFuturesNotEffectiveETFOpening {
        get {
            return ResourceManager.GetString("Res_WrongOpeningParametersOfFuturesNotEffectiveETFOpening", resourceCulture);
        }
    }
    
    public static string Res_WrongOpeningParametersOfFuturesNotValidBasketOpeningOther {
        get {
            return ResourceManager.GetString("Res_WrongOpeningParametersOfFuturesNotValidBasketOpeningOther", resourceCulture);
        }
    }
    
    public static string Res_WrongPolicyParameter {
        get {
            return ResourceManager.GetString("Res_WrongPolicyParameter", resourceCulture);
        }
    }
    
    public static string Res_XHDTrade {
        get {
            return ResourceManager.GetString("Res_XHDTrade", resourceCulture);
        }
    }
    
    public static string Res_XHT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
        get {
            return ResourceManager.GetString("Res_XHT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
        }
    }
    
    public static string Res_XTDTrade {
        get {
            return ResourceManager.GetString("Res_XTDTrade", resourceCulture);
        }
    }
    
    public static string Res_XTT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
        get {
            return ResourceManager.GetString("Res_XTT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
        }
    }
    
    public static string Res_Year {
        get {
            return ResourceManager.GetString("Res_Year", resourceCulture);
        }
    }
    
    public static string Res_Yen {
        get {
            return ResourceManager.GetString("Res_Yen", resourceCulture);
        }
    }
    
    public static string Res_Yes {
        get {
            return ResourceManager.GetString("Res_Yes", resourceCulture);
        }
    }
    
    public static string Res_YesterdayBalance {
        get {
            return ResourceManager.GetString("Res_YesterdayBalance", resourceCulture);
        }
    }
    
    public static string Res_YesterdayBalanceWasNotSettled {
        get {
            return ResourceManager.GetString("Res_YesterdayBalanceWasNotSettled", resourceCulture);
        }
    }
    
    public static string Res_YesterdayCash {
        get {
            return ResourceManager.GetString("Res_YesterdayCash", resourceCulture);
        }
    }
    
    public static string Res_YesterdayPosition {
        get {
            return ResourceManager.GetString("Res_YesterdayPosition", resourceCulture);
        }
    }
    
    public static string Res_YesterdayPriceemptyTips {
        get {
            return ResourceManager.GetString("Res_YesterdayPriceemptyTips", resourceCulture);
        }
    }
    
    public static string Res_YesterdayQuantity {
        get {
            return ResourceManager.GetString("Res_YesterdayQuantity", resourceCulture);
        }
    }
    
    public static string Res_YesterdayRightsAndInterests {
        get {
            return ResourceManager.GetString("Res_YesterdayRightsAndInterests", resourceCulture);
        }
    }
    
    public static string Res_YesterdaySettlementPrice {
        get {
            return ResourceManager.GetString("Res_YesterdaySettlementPrice", resourceCulture);
        }
    }
    
    public static string Res_YieldStatistics {
        get {
            return ResourceManager.GetString("Res_YieldStatistics", resourceCulture);
        }
    }
    
    public static string Res_YieldVolatility {
        get {
            return ResourceManager.GetString("Res_YieldVolatility", resourceCulture);
        }
    }
    
    public static string Res_YLDTrade {
        get {
            return ResourceManager.GetString("Res_YLDTrade", resourceCulture);
        }
    }
    
    public static string Res_YlgessAccount {
        get {
            return ResourceManager.GetString("Res_YlgessAccount", resourceCulture);
        }
    }
    
    public static string Res_YouAreConnectedToTheTestEnvironmentThereIsNoSuchPatternInThe {
        get {
            return ResourceManager.GetString("Res_YouAreConnectedToTheTestEnvironmentThereIsNoSuchPatternInThe", resourceCulture);
        }
    }
    
    public static string Res_YouAreSubscribingOrUnsubscribingPleaseTryAgainLater {
        get {
            return ResourceManager.GetString("Res_YouAreSubscribingOrUnsubscribingPleaseTryAgainLater", resourceCulture);
        }
    }
    
    public static string Res_YouCanChooseASubAccountWhenPlacingAnOrder {
        get {
            return ResourceManager.GetString("Res_YouCanChooseASubAccountWhenPlacingAnOrder", resourceCulture);
        }
    }
    
    public static string Res_YouCanClickLoadDataToTryAgain {
        get {
            return ResourceManager.GetString("Res_YouCanClickLoadDataToTryAgain", resourceCulture);
        }
    }
    
    public static string Res_YouCanOnlyTradeFuturesForOtherTypesOfObjectsPleaseGoToThe {
        get {
            return ResourceManager.GetString("Res_YouCanOnlyTradeFuturesForOtherTypesOfObjectsPleaseGoToThe", resourceCulture);
        }
    }
    
    public static string Res_YouCanOnlyTradeOptionsForOtherTypesOfOptionsPleaseGoToThe {
        get {
            return ResourceManager.GetString("Res_YouCanOnlyTradeOptionsForOtherTypesOfOptionsPleaseGoToThe", resourceCulture);
        }
    }
    
    public static string Res_YouCanStartIntraDayTradingInBatchByImportingFilesPleaseClickThe {
        get {
            return ResourceManager.GetString("Res_YouCanStartIntraDayTradingInBatchByImportingFilesPleaseClickThe", resourceCulture);
        }
    }
    
    public static string Res_YouDoNotHavePermissionToStartAPolicyInThePolicyFramework {
        get {
            return ResourceManager.GetString("Res_YouDoNotHavePermissionToStartAPolicyInThePolicyFramework", resourceCulture);
        }
    }
    
    public static string Res_YouHaveEncounteredSomeProblemsWhileLoggingInWeAreInvestigating {
        get {
            return ResourceManager.GetString("Res_YouHaveEncounteredSomeProblemsWhileLoggingInWeAreInvestigating", resourceCulture);
        }
    }
    
    public static string Res_YouHaveOpenedTheBlackAndWhiteListFunctionPleaseBeSureToCheck {
        get {
            return ResourceManager.GetString("Res_YouHaveOpenedTheBlackAndWhiteListFunctionPleaseBeSureToCheck", resourceCulture);
        }
    }
    
    public static string Res_YouNeedToLogInAgainAndTryAgainClickOKToExitTheSystem {
        get {
            return ResourceManager.GetString("Res_YouNeedToLogInAgainAndTryAgainClickOKToExitTheSystem", resourceCulture);
        }
    }
    
    public static string Res_YourAccountIsNotMarginAccountMarginTadeIsNotAllowed {
        get {
            return ResourceManager.GetString("Res_YourAccountIsNotMarginAccountMarginTadeIsNotAllowed", resourceCulture);
        }
    }
    
    public static string Res_YourDelegationHasBeenSubmittedSuccessfullyWithContractNo {
        get {
            return ResourceManager.GetString("Res_YourDelegationHasBeenSubmittedSuccessfullyWithContractNo", resourceCulture);
        }
    }
    
    public static string Res_YouSureToChangeAccessService {
        get {
            return ResourceManager.GetString("Res_YouSureToChangeAccessService", resourceCulture);
        }
    }
    
    public static string Res_YouWillStartTheAutomaticOperationModeBeforeStartingPlease {
        get {
            return ResourceManager.GetString("Res_YouWillStartTheAutomaticOperationModeBeforeStartingPlease", resourceCulture);
        }
    }
    
    public static string Res_ZCDTrade {
        get {
            return ResourceManager.GetString("Res_ZCDTrade", resourceCulture);
        }
    }
    
    public static string Res_ZCETFDTrade {
        get {
            return ResourceManager.GetString("Res_ZCETFDTrade", resourceCulture);
        }
    }
    
    public static string Res_ZCETFT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
        get {
            return ResourceManager.GetString("Res_ZCETFT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
        }
    }
    
    public static string Res_ZCT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
        get {
            return ResourceManager.GetString("Res_ZCT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
        }
    }
    
    public static string Res_ZeroOneTwoThreeFourFiveSixSevenEightNine {
        get {
            return ResourceManager.GetString("Res_ZeroOneTwoThreeFourFiveSixSevenEightNine", resourceCulture);
        }
    }
    
    public static string Res_ZhengjinOfficialAccount {
        get {
            return ResourceManager.GetString("Res_ZhengjinOfficialAccount", resourceCulture);
        }
    }
    
    public static string Res_Zhengzhou {
        get {
            return ResourceManager.GetString("Res_Zhengzhou", resourceCulture);
        }
    }
    
    public static string Res_ZhengzhouCommodityFuturesExchange {
        get {
            return ResourceManager.GetString("Res_ZhengzhouCommodityFuturesExchange", resourceCulture);
        }
    }
    
    public static string Res_ZhengzhouFuturesExchange {
        get {
            return ResourceManager.GetString("Res_ZhengzhouFuturesExchange", resourceCulture);
        }
    }
    
    public static string ResPositionNumber {
        get {
            return ResourceManager.GetString("ResPositionNumber", resourceCulture);
        }
    }
}
