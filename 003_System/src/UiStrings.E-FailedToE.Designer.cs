public partial class UiStrings {
    
    public static string Res_ErrorInQueryingRecoverableQuantity {
        get {
            return ResourceManager.GetString("Res_ErrorInQueryingRecoverableQuantity", resourceCulture);
        }
    }
    
    public static string Res_ErrorInRequestPolicyList {
        get {
            return ResourceManager.GetString("Res_ErrorInRequestPolicyList", resourceCulture);
        }
    }
    
    public static string Res_ErrorInReturnResult {
        get {
            return ResourceManager.GetString("Res_ErrorInReturnResult", resourceCulture);
        }
    }
    
    public static string Res_ErrorMessage_CuoWuXinXi {
        get {
            return ResourceManager.GetString("Res_ErrorMessage_CuoWuXinXi", resourceCulture);
        }
    }
    
    public static string Res_ErrorPrompt {
        get {
            return ResourceManager.GetString("Res_ErrorPrompt", resourceCulture);
        }
    }
    
    public static string Res_ErrorSavingSecurityLoginSettings {
        get {
            return ResourceManager.GetString("Res_ErrorSavingSecurityLoginSettings", resourceCulture);
        }
    }
    
    public static string Res_ErrorsOccurredInTheFollowingCancellations {
        get {
            return ResourceManager.GetString("Res_ErrorsOccurredInTheFollowingCancellations", resourceCulture);
        }
    }
    
    public static string Res_ErrorWritingINIFile {
        get {
            return ResourceManager.GetString("Res_ErrorWritingINIFile", resourceCulture);
        }
    }
    
    public static string Res_ESettleBalance {
        get {
            return ResourceManager.GetString("Res_ESettleBalance", resourceCulture);
        }
    }
    
    public static string Res_EstaimatedBuyAmount {
        get {
            return ResourceManager.GetString("Res_EstaimatedBuyAmount", resourceCulture);
        }
    }
    
    public static string Res_EstimatedAmountOfFutures {
        get {
            return ResourceManager.GetString("Res_EstimatedAmountOfFutures", resourceCulture);
        }
    }
    
    public static string Res_EstimatedBasketAmount {
        get {
            return ResourceManager.GetString("Res_EstimatedBasketAmount", resourceCulture);
        }
    }
    
    public static string Res_EstimatedBuyAmount {
        get {
            return ResourceManager.GetString("Res_EstimatedBuyAmount", resourceCulture);
        }
    }
    
    public static string Res_EstimatedBuyPrice {
        get {
            return ResourceManager.GetString("Res_EstimatedBuyPrice", resourceCulture);
        }
    }
    
    public static string Res_EstimatedCash {
        get {
            return ResourceManager.GetString("Res_EstimatedCash", resourceCulture);
        }
    }
    
    public static string Res_EstimatedCashDifference {
        get {
            return ResourceManager.GetString("Res_EstimatedCashDifference", resourceCulture);
        }
    }
    
    public static string Res_EstimatedDifference {
        get {
            return ResourceManager.GetString("Res_EstimatedDifference", resourceCulture);
        }
    }
    
    public static string Res_EstimatedInterest {
        get {
            return ResourceManager.GetString("Res_EstimatedInterest", resourceCulture);
        }
    }
    
    public static string Res_EstimatedMarketValueOfPosition {
        get {
            return ResourceManager.GetString("Res_EstimatedMarketValueOfPosition", resourceCulture);
        }
    }
    
    public static string Res_EstimatedOrderPlacingTime {
        get {
            return ResourceManager.GetString("Res_EstimatedOrderPlacingTime", resourceCulture);
        }
    }
    
    public static string Res_EstimatedProfit {
        get {
            return ResourceManager.GetString("Res_EstimatedProfit", resourceCulture);
        }
    }
    
    public static string Res_EstimatedProfitCalculation {
        get {
            return ResourceManager.GetString("Res_EstimatedProfitCalculation", resourceCulture);
        }
    }
    
    public static string Res_EstimatedProfitDiscounted {
        get {
            return ResourceManager.GetString("Res_EstimatedProfitDiscounted", resourceCulture);
        }
    }
    
    public static string Res_EstimatedProfitPremium {
        get {
            return ResourceManager.GetString("Res_EstimatedProfitPremium", resourceCulture);
        }
    }
    
    public static string Res_EstimatedSellAmount {
        get {
            return ResourceManager.GetString("Res_EstimatedSellAmount", resourceCulture);
        }
    }
    
    public static string Res_EstimatedSellPrice {
        get {
            return ResourceManager.GetString("Res_EstimatedSellPrice", resourceCulture);
        }
    }
    
    public static string Res_ETFArbitrage {
        get {
            return ResourceManager.GetString("Res_ETFArbitrage", resourceCulture);
        }
    }
    
    public static string Res_ETFArbitrageTransactionFeeSetting {
        get {
            return ResourceManager.GetString("Res_ETFArbitrageTransactionFeeSetting", resourceCulture);
        }
    }
    
    public static string Res_ETFBuyInSwitchContinue {
        get {
            return ResourceManager.GetString("Res_ETFBuyInSwitchContinue", resourceCulture);
        }
    }
    
    public static string Res_ETFCashRedemptionApplication {
        get {
            return ResourceManager.GetString("Res_ETFCashRedemptionApplication", resourceCulture);
        }
    }
    
    public static string Res_ETFCode {
        get {
            return ResourceManager.GetString("Res_ETFCode", resourceCulture);
        }
    }
    
    public static string Res_ETFCommissionFee {
        get {
            return ResourceManager.GetString("Res_ETFCommissionFee", resourceCulture);
        }
    }
    
    public static string Res_ETFDeleteCashDiffCacheTips {
        get {
            return ResourceManager.GetString("Res_ETFDeleteCashDiffCacheTips", resourceCulture);
        }
    }
    
    public static string Res_ETFFilter {
        get {
            return ResourceManager.GetString("Res_ETFFilter", resourceCulture);
        }
    }
    
    public static string Res_ETFFunds {
        get {
            return ResourceManager.GetString("Res_ETFFunds", resourceCulture);
        }
    }
    
    public static string Res_ETFFuturesHedging {
        get {
            return ResourceManager.GetString("Res_ETFFuturesHedging", resourceCulture);
        }
    }
    
    public static string Res_ETFHandicap {
        get {
            return ResourceManager.GetString("Res_ETFHandicap", resourceCulture);
        }
    }
    
    public static string Res_ETFhasreachedtheredemptionlimit {
        get {
            return ResourceManager.GetString("Res_ETFhasreachedtheredemptionlimit", resourceCulture);
        }
    }
    
    public static string Res_ETFmarketformatTips {
        get {
            return ResourceManager.GetString("Res_ETFmarketformatTips", resourceCulture);
        }
    }
    
    public static string Res_ETFMarketValue {
        get {
            return ResourceManager.GetString("Res_ETFMarketValue", resourceCulture);
        }
    }
    
    public static string Res_ETFName {
        get {
            return ResourceManager.GetString("Res_ETFName", resourceCulture);
        }
    }
    
    public static string Res_ETFPremiumArbitrageCashSubstitution {
        get {
            return ResourceManager.GetString("Res_ETFPremiumArbitrageCashSubstitution", resourceCulture);
        }
    }
    
    public static string Res_ETFpriceemptyTips {
        get {
            return ResourceManager.GetString("Res_ETFpriceemptyTips", resourceCulture);
        }
    }
    
    public static string Res_ETFpriceformatTips {
        get {
            return ResourceManager.GetString("Res_ETFpriceformatTips", resourceCulture);
        }
    }
    
    public static string Res_ETFPriceLastMonth {
        get {
            return ResourceManager.GetString("Res_ETFPriceLastMonth", resourceCulture);
        }
    }
    
    public static string Res_ETFpurchasepercentageTips {
        get {
            return ResourceManager.GetString("Res_ETFpurchasepercentageTips", resourceCulture);
        }
    }
    
    public static string Res_ETFpurchasesecondaryconfirmation {
        get {
            return ResourceManager.GetString("Res_ETFpurchasesecondaryconfirmation", resourceCulture);
        }
    }
    
    public static string Res_ETFRedemption {
        get {
            return ResourceManager.GetString("Res_ETFRedemption", resourceCulture);
        }
    }
    
    public static string Res_ETFRedemption_ShuHui {
        get {
            return ResourceManager.GetString("Res_ETFRedemption_ShuHui", resourceCulture);
        }
    }
    
    public static string Res_ETFRedemptionTransactionsUnitsPrompt {
        get {
            return ResourceManager.GetString("Res_ETFRedemptionTransactionsUnitsPrompt", resourceCulture);
        }
    }
    
    public static string Res_ETFSubscription {
        get {
            return ResourceManager.GetString("Res_ETFSubscription", resourceCulture);
        }
    }
    
    public static string Res_ETFSubscriptionAndRedemption {
        get {
            return ResourceManager.GetString("Res_ETFSubscriptionAndRedemption", resourceCulture);
        }
    }
    
    public static string Res_ETfSupporttickTips {
        get {
            return ResourceManager.GetString("Res_ETfSupporttickTips", resourceCulture);
        }
    }
    
    public static string Res_ETFtemplateformatTips {
        get {
            return ResourceManager.GetString("Res_ETFtemplateformatTips", resourceCulture);
        }
    }
    
    public static string Res_ETFUnit {
        get {
            return ResourceManager.GetString("Res_ETFUnit", resourceCulture);
        }
    }
    
    public static string Res_ETotalAsset {
        get {
            return ResourceManager.GetString("Res_ETotalAsset", resourceCulture);
        }
    }
    
    public static string Res_Euro {
        get {
            return ResourceManager.GetString("Res_Euro", resourceCulture);
        }
    }
    
    public static string Res_Europe {
        get {
            return ResourceManager.GetString("Res_Europe", resourceCulture);
        }
    }
    
    public static string Res_EveryStrokeIsFull {
        get {
            return ResourceManager.GetString("Res_EveryStrokeIsFull", resourceCulture);
        }
    }
    
    public static string Res_Examiner {
        get {
            return ResourceManager.GetString("Res_Examiner", resourceCulture);
        }
    }
    
    public static string Res_Example {
        get {
            return ResourceManager.GetString("Res_Example", resourceCulture);
        }
    }
    
    public static string Res_Example_ShiLi {
        get {
            return ResourceManager.GetString("Res_Example_ShiLi", resourceCulture);
        }
    }
    
    public static string Res_ExampleDoesNotExist {
        get {
            return ResourceManager.GetString("Res_ExampleDoesNotExist", resourceCulture);
        }
    }
    
    public static string Res_ExampleIntradayTradingOrders {
        get {
            return ResourceManager.GetString("Res_ExampleIntradayTradingOrders", resourceCulture);
        }
    }
    
    public static string Res_ExampleOfAccountEstablishment {
        get {
            return ResourceManager.GetString("Res_ExampleOfAccountEstablishment", resourceCulture);
        }
    }
    
    public static string Res_ExampleOfGridTransactionInstruction {
        get {
            return ResourceManager.GetString("Res_ExampleOfGridTransactionInstruction", resourceCulture);
        }
    }
    
    public static string Res_ExampleOfLimitBoardAndPurchaseOrder {
        get {
            return ResourceManager.GetString("Res_ExampleOfLimitBoardAndPurchaseOrder", resourceCulture);
        }
    }
    
    public static string Res_ExampleOfParametersIsCopiedToClipboard {
        get {
            return ResourceManager.GetString("Res_ExampleOfParametersIsCopiedToClipboard", resourceCulture);
        }
    }
    
    public static string Res_ExampleOfPolicyGeneralInstruction {
        get {
            return ResourceManager.GetString("Res_ExampleOfPolicyGeneralInstruction", resourceCulture);
        }
    }
    
    public static string Res_Examples {
        get {
            return ResourceManager.GetString("Res_Examples", resourceCulture);
        }
    }
    
    public static string Res_ExamplesOfStopProfitAndStopLossParameters {
        get {
            return ResourceManager.GetString("Res_ExamplesOfStopProfitAndStopLossParameters", resourceCulture);
        }
    }
    
    public static string Res_Exampletradinginstructionsvolumefollowingcombinations {
        get {
            return ResourceManager.GetString("Res_Exampletradinginstructionsvolumefollowingcombinations", resourceCulture);
        }
    }
    
    public static string Res_ExceedingFieldLength {
        get {
            return ResourceManager.GetString("Res_ExceedingFieldLength", resourceCulture);
        }
    }
    
    public static string Res_ExceedingPriceDeviationSetValue {
        get {
            return ResourceManager.GetString("Res_ExceedingPriceDeviationSetValue", resourceCulture);
        }
    }
    
    public static string Res_ExceedingTheDailyTradingVolume {
        get {
            return ResourceManager.GetString("Res_ExceedingTheDailyTradingVolume", resourceCulture);
        }
    }
    
    public static string Res_ExceedingTheMaximumNumberOfConsignmentsForASingleTransaction {
        get {
            return ResourceManager.GetString("Res_ExceedingTheMaximumNumberOfConsignmentsForASingleTransaction", resourceCulture);
        }
    }
    
    public static string Res_ExceedingTheMaximumValue {
        get {
            return ResourceManager.GetString("Res_ExceedingTheMaximumValue", resourceCulture);
        }
    }
    
    public static string Res_ExceedsTheMaximumTransferAmount {
        get {
            return ResourceManager.GetString("Res_ExceedsTheMaximumTransferAmount", resourceCulture);
        }
    }
    
    public static string Res_ExceedsTheMaximumTransferNumber {
        get {
            return ResourceManager.GetString("Res_ExceedsTheMaximumTransferNumber", resourceCulture);
        }
    }
    
    public static string Res_ExceedsTheMaximumTransferQuantity {
        get {
            return ResourceManager.GetString("Res_ExceedsTheMaximumTransferQuantity", resourceCulture);
        }
    }
    
    public static string Res_ExceptionOccurredInTheProcessOfIgnoringTheFollowingFilesPlease {
        get {
            return ResourceManager.GetString("Res_ExceptionOccurredInTheProcessOfIgnoringTheFollowingFilesPlease", resourceCulture);
        }
    }
    
    public static string Res_ExceptionUnableToGetTheLatest {
        get {
            return ResourceManager.GetString("Res_ExceptionUnableToGetTheLatest", resourceCulture);
        }
    }
    
    public static string Res_Excess {
        get {
            return ResourceManager.GetString("Res_Excess", resourceCulture);
        }
    }
    
    public static string Res_Exchange {
        get {
            return ResourceManager.GetString("Res_Exchange", resourceCulture);
        }
    }
    
    public static string Res_ExchangeCannotBeEmpty {
        get {
            return ResourceManager.GetString("Res_ExchangeCannotBeEmpty", resourceCulture);
        }
    }
    
    public static string Res_ExchangeLocalTime {
        get {
            return ResourceManager.GetString("Res_ExchangeLocalTime", resourceCulture);
        }
    }
    
    public static string Res_ExchangeOTCCsv {
        get {
            return ResourceManager.GetString("Res_ExchangeOTCCsv", resourceCulture);
        }
    }
    
    public static string Res_ExchangeQuotaCsv {
        get {
            return ResourceManager.GetString("Res_ExchangeQuotaCsv", resourceCulture);
        }
    }
    
    public static string Res_Exchangrate {
        get {
            return ResourceManager.GetString("Res_Exchangrate", resourceCulture);
        }
    }
    
    public static string Res_Execute {
        get {
            return ResourceManager.GetString("Res_Execute", resourceCulture);
        }
    }
    
    public static string Res_ExecuteBullFirst {
        get {
            return ResourceManager.GetString("Res_ExecuteBullFirst", resourceCulture);
        }
    }
    
    public static string Res_ExecuteCommand {
        get {
            return ResourceManager.GetString("Res_ExecuteCommand", resourceCulture);
        }
    }
    
    public static string Res_ExecutedPrice {
        get {
            return ResourceManager.GetString("Res_ExecutedPrice", resourceCulture);
        }
    }
    
    public static string Res_ExecutedQuantity {
        get {
            return ResourceManager.GetString("Res_ExecutedQuantity", resourceCulture);
        }
    }
    
    public static string Res_ExecuteFuturesFirst {
        get {
            return ResourceManager.GetString("Res_ExecuteFuturesFirst", resourceCulture);
        }
    }
    
    public static string Res_ExecuteStockFirst {
        get {
            return ResourceManager.GetString("Res_ExecuteStockFirst", resourceCulture);
        }
    }
    
    public static string Res_ExecutionAmount {
        get {
            return ResourceManager.GetString("Res_ExecutionAmount", resourceCulture);
        }
    }
    
    public static string Res_ExecutionAmount_ChengJiaoJinE {
        get {
            return ResourceManager.GetString("Res_ExecutionAmount_ChengJiaoJinE", resourceCulture);
        }
    }
    
    public static string Res_ExecutionAmountBuy {
        get {
            return ResourceManager.GetString("Res_ExecutionAmountBuy", resourceCulture);
        }
    }
    
    public static string Res_ExecutionAmountSell {
        get {
            return ResourceManager.GetString("Res_ExecutionAmountSell", resourceCulture);
        }
    }
    
    public static string Res_ExecutionCategory {
        get {
            return ResourceManager.GetString("Res_ExecutionCategory", resourceCulture);
        }
    }
    
    public static string Res_ExecutionPolicyException {
        get {
            return ResourceManager.GetString("Res_ExecutionPolicyException", resourceCulture);
        }
    }
    
    public static string Res_ExecutionProgress {
        get {
            return ResourceManager.GetString("Res_ExecutionProgress", resourceCulture);
        }
    }
    
    public static string Res_ExecutionQuantity {
        get {
            return ResourceManager.GetString("Res_ExecutionQuantity", resourceCulture);
        }
    }
    
    public static string Res_ExecutionRecord {
        get {
            return ResourceManager.GetString("Res_ExecutionRecord", resourceCulture);
        }
    }
    
    public static string Res_ExecutionStatisticsFileMustBeDBFFile {
        get {
            return ResourceManager.GetString("Res_ExecutionStatisticsFileMustBeDBFFile", resourceCulture);
        }
    }
    
    public static string Res_ExecutionStatus {
        get {
            return ResourceManager.GetString("Res_ExecutionStatus", resourceCulture);
        }
    }
    
    public static string Res_ExecutionType {
        get {
            return ResourceManager.GetString("Res_ExecutionType", resourceCulture);
        }
    }
    
    public static string Res_Exercise {
        get {
            return ResourceManager.GetString("Res_Exercise", resourceCulture);
        }
    }
    
    public static string Res_ExerciseDay {
        get {
            return ResourceManager.GetString("Res_ExerciseDay", resourceCulture);
        }
    }
    
    public static string Res_ExercisePrice {
        get {
            return ResourceManager.GetString("Res_ExercisePrice", resourceCulture);
        }
    }
    
    public static string Res_ExerciseQuantity {
        get {
            return ResourceManager.GetString("Res_ExerciseQuantity", resourceCulture);
        }
    }
    
    public static string Res_ExerciseQuantityMustBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_ExerciseQuantityMustBeGreaterThan0", resourceCulture);
        }
    }
    
    public static string Res_ExerciseValue {
        get {
            return ResourceManager.GetString("Res_ExerciseValue", resourceCulture);
        }
    }
    
    public static string Res_ExhibitionAndLaunch {
        get {
            return ResourceManager.GetString("Res_ExhibitionAndLaunch", resourceCulture);
        }
    }
    
    public static string Res_ExhibitionLogo {
        get {
            return ResourceManager.GetString("Res_ExhibitionLogo", resourceCulture);
        }
    }
    
    public static string Res_ExhibitionPeriod {
        get {
            return ResourceManager.GetString("Res_ExhibitionPeriod", resourceCulture);
        }
    }
    
    public static string Res_ExhibitionRoomToBeStarted {
        get {
            return ResourceManager.GetString("Res_ExhibitionRoomToBeStarted", resourceCulture);
        }
    }
    
    public static string Res_ExistenceContractManagement {
        get {
            return ResourceManager.GetString("Res_ExistenceContractManagement", resourceCulture);
        }
    }
    
    public static string Res_ExistingDataWillBeClearedDuringImportDoYouWantToContinue {
        get {
            return ResourceManager.GetString("Res_ExistingDataWillBeClearedDuringImportDoYouWantToContinue", resourceCulture);
        }
    }
    
    public static string Res_ExistingInstructionsPleaseHandle {
        get {
            return ResourceManager.GetString("Res_ExistingInstructionsPleaseHandle", resourceCulture);
        }
    }
    
    public static string Res_ExitPorfoliosTips {
        get {
            return ResourceManager.GetString("Res_ExitPorfoliosTips", resourceCulture);
        }
    }
    
    public static string Res_ExitPorfoliosTips2 {
        get {
            return ResourceManager.GetString("Res_ExitPorfoliosTips2", resourceCulture);
        }
    }
    
    public static string Res_ExpandLeft {
        get {
            return ResourceManager.GetString("Res_ExpandLeft", resourceCulture);
        }
    }
    
    public static string Res_ExpandPolicyEditBoxF11 {
        get {
            return ResourceManager.GetString("Res_ExpandPolicyEditBoxF11", resourceCulture);
        }
    }
    
    public static string Res_ExpandTheBottom {
        get {
            return ResourceManager.GetString("Res_ExpandTheBottom", resourceCulture);
        }
    }
    
    public static string Res_ExpandTheRightSide {
        get {
            return ResourceManager.GetString("Res_ExpandTheRightSide", resourceCulture);
        }
    }
    
    public static string Res_ExpandTop {
        get {
            return ResourceManager.GetString("Res_ExpandTop", resourceCulture);
        }
    }
    
    public static string Res_ExpectedInterestAndFees {
        get {
            return ResourceManager.GetString("Res_ExpectedInterestAndFees", resourceCulture);
        }
    }
    
    public static string Res_ExpectedOverdueInterest {
        get {
            return ResourceManager.GetString("Res_ExpectedOverdueInterest", resourceCulture);
        }
    }
    
    public static string Res_ExpectedPenaltyForBreachOfContract {
        get {
            return ResourceManager.GetString("Res_ExpectedPenaltyForBreachOfContract", resourceCulture);
        }
    }
    
    public static string Res_ExpectedPenaltyInterest {
        get {
            return ResourceManager.GetString("Res_ExpectedPenaltyInterest", resourceCulture);
        }
    }
    
    public static string Res_ExpectedTotalCommission10000 {
        get {
            return ResourceManager.GetString("Res_ExpectedTotalCommission10000", resourceCulture);
        }
    }
    
    public static string Res_ExpiryDateAfterExtension {
        get {
            return ResourceManager.GetString("Res_ExpiryDateAfterExtension", resourceCulture);
        }
    }
    
    public static string Res_ExpiryDay {
        get {
            return ResourceManager.GetString("Res_ExpiryDay", resourceCulture);
        }
    }
    
    public static string Res_ExplanationOfPositionImportForFuturesAndCashArbitrageAdjustment {
        get {
            return ResourceManager.GetString("Res_ExplanationOfPositionImportForFuturesAndCashArbitrageAdjustment", resourceCulture);
        }
    }
    
    public static string Res_ExplanationoftradingformatforvolumecombinationXls {
        get {
            return ResourceManager.GetString("Res_ExplanationoftradingformatforvolumecombinationXls", resourceCulture);
        }
    }
    
    public static string Res_Export {
        get {
            return ResourceManager.GetString("Res_Export", resourceCulture);
        }
    }
    
    public static string Res_Export_Ellipsis {
        get {
            return ResourceManager.GetString("Res_Export_Ellipsis", resourceCulture);
        }
    }
    
    public static string Res_Export_ShiFouDaoChu {
        get {
            return ResourceManager.GetString("Res_Export_ShiFouDaoChu", resourceCulture);
        }
    }
    
    public static string Res_ExportAllExecutionStatistics {
        get {
            return ResourceManager.GetString("Res_ExportAllExecutionStatistics", resourceCulture);
        }
    }
    
    public static string Res_ExportConfiguration {
        get {
            return ResourceManager.GetString("Res_ExportConfiguration", resourceCulture);
        }
    }
    
    public static string Res_ExportContent {
        get {
            return ResourceManager.GetString("Res_ExportContent", resourceCulture);
        }
    }
    
    public static string Res_ExportData {
        get {
            return ResourceManager.GetString("Res_ExportData", resourceCulture);
        }
    }
    
    public static string Res_ExportDBF {
        get {
            return ResourceManager.GetString("Res_ExportDBF", resourceCulture);
        }
    }
    
    public static string Res_ExportExecutionStatisticsException {
        get {
            return ResourceManager.GetString("Res_ExportExecutionStatisticsException", resourceCulture);
        }
    }
    
    public static string Res_ExportFileTemplate {
        get {
            return ResourceManager.GetString("Res_ExportFileTemplate", resourceCulture);
        }
    }
    
    public static string Res_ExportIncompleteToCSVFile {
        get {
            return ResourceManager.GetString("Res_ExportIncompleteToCSVFile", resourceCulture);
        }
    }
    
    public static string Res_ExportInformation {
        get {
            return ResourceManager.GetString("Res_ExportInformation", resourceCulture);
        }
    }
    
    public static string Res_ExportInstanceInformation {
        get {
            return ResourceManager.GetString("Res_ExportInstanceInformation", resourceCulture);
        }
    }
    
    public static string Res_ExportInterval {
        get {
            return ResourceManager.GetString("Res_ExportInterval", resourceCulture);
        }
    }
    
    public static string Res_ExportTemplate {
        get {
            return ResourceManager.GetString("Res_ExportTemplate", resourceCulture);
        }
    }
    
    public static string Res_ExportTemplateErrorMessage {
        get {
            return ResourceManager.GetString("Res_ExportTemplateErrorMessage", resourceCulture);
        }
    }
    
    public static string Res_ExportTime {
        get {
            return ResourceManager.GetString("Res_ExportTime", resourceCulture);
        }
    }
    
    public static string Res_ExportTimeInterval {
        get {
            return ResourceManager.GetString("Res_ExportTimeInterval", resourceCulture);
        }
    }
    
    public static string Res_ExportUnsettledInstances {
        get {
            return ResourceManager.GetString("Res_ExportUnsettledInstances", resourceCulture);
        }
    }
    
    public static string Res_ExposedQuantity {
        get {
            return ResourceManager.GetString("Res_ExposedQuantity", resourceCulture);
        }
    }
    
    public static string Res_ExpressionNotSupported {
        get {
            return ResourceManager.GetString("Res_ExpressionNotSupported", resourceCulture);
        }
    }
    
    public static string Res_ExtendAndLaunch {
        get {
            return ResourceManager.GetString("Res_ExtendAndLaunch", resourceCulture);
        }
    }
    
    public static string Res_ExtendedTo {
        get {
            return ResourceManager.GetString("Res_ExtendedTo", resourceCulture);
        }
    }
    
    public static string Res_ExtensionApplicationError {
        get {
            return ResourceManager.GetString("Res_ExtensionApplicationError", resourceCulture);
        }
    }
    
    public static string Res_ExtensionDateMustBeGreaterThanCurrentDate {
        get {
            return ResourceManager.GetString("Res_ExtensionDateMustBeGreaterThanCurrentDate", resourceCulture);
        }
    }
    
    public static string Res_ExtensionDays {
        get {
            return ResourceManager.GetString("Res_ExtensionDays", resourceCulture);
        }
    }
    
    public static string Res_ExtensionError {
        get {
            return ResourceManager.GetString("Res_ExtensionError", resourceCulture);
        }
    }
    
    public static string Res_ExtensionExpirationDate {
        get {
            return ResourceManager.GetString("Res_ExtensionExpirationDate", resourceCulture);
        }
    }
    
    public static string Res_ExtensionList {
        get {
            return ResourceManager.GetString("Res_ExtensionList", resourceCulture);
        }
    }
    
    public static string Res_ExtensionNumber {
        get {
            return ResourceManager.GetString("Res_ExtensionNumber", resourceCulture);
        }
    }
    
    public static string Res_ExtensionPeriod {
        get {
            return ResourceManager.GetString("Res_ExtensionPeriod", resourceCulture);
        }
    }
    
    public static string Res_ExtensionProposed {
        get {
            return ResourceManager.GetString("Res_ExtensionProposed", resourceCulture);
        }
    }
    
    public static string Res_ExtensionRate {
        get {
            return ResourceManager.GetString("Res_ExtensionRate", resourceCulture);
        }
    }
    
    public static string Res_ExtensionReferencePeriod {
        get {
            return ResourceManager.GetString("Res_ExtensionReferencePeriod", resourceCulture);
        }
    }
    
    public static string Res_ExtensionReferenceQuantity {
        get {
            return ResourceManager.GetString("Res_ExtensionReferenceQuantity", resourceCulture);
        }
    }
    
    public static string Res_ExtensionRejected {
        get {
            return ResourceManager.GetString("Res_ExtensionRejected", resourceCulture);
        }
    }
    
    public static string Res_ExtensionReminderForMarginTradingAndSecuritiesLendingContracts {
        get {
            return ResourceManager.GetString("Res_ExtensionReminderForMarginTradingAndSecuritiesLendingContracts", resourceCulture);
        }
    }
    
    public static string Res_ExtensionStatus {
        get {
            return ResourceManager.GetString("Res_ExtensionStatus", resourceCulture);
        }
    }
    
    public static string Res_External {
        get {
            return ResourceManager.GetString("Res_External", resourceCulture);
        }
    }
    
    public static string Res_ExternalNetwork {
        get {
            return ResourceManager.GetString("Res_ExternalNetwork", resourceCulture);
        }
    }
    
    public static string Res_Failed {
        get {
            return ResourceManager.GetString("Res_Failed", resourceCulture);
        }
    }
    
    public static string Res_Failed_TiaoShiBai {
        get {
            return ResourceManager.GetString("Res_Failed_TiaoShiBai", resourceCulture);
        }
    }
    
    public static string Res_FailedDelegationRatioReachesTheUpperLimit {
        get {
            return ResourceManager.GetString("Res_FailedDelegationRatioReachesTheUpperLimit", resourceCulture);
        }
    }
    
    public static string Res_FailedPleaseTryAgainLaterErrorMessage {
        get {
            return ResourceManager.GetString("Res_FailedPleaseTryAgainLaterErrorMessage", resourceCulture);
        }
    }
    
    public static string Res_FailedToAddTag {
        get {
            return ResourceManager.GetString("Res_FailedToAddTag", resourceCulture);
        }
    }
    
    public static string Res_FailedToCancelAuthorization {
        get {
            return ResourceManager.GetString("Res_FailedToCancelAuthorization", resourceCulture);
        }
    }
    
    public static string Res_FailedToChangePasswordPleaseTryAgainLaterErrorMessage {
        get {
            return ResourceManager.GetString("Res_FailedToChangePasswordPleaseTryAgainLaterErrorMessage", resourceCulture);
        }
    }
    
    public static string Res_FailedToClearTransactionDocumentsByTransaction {
        get {
            return ResourceManager.GetString("Res_FailedToClearTransactionDocumentsByTransaction", resourceCulture);
        }
    }
    
    public static string Res_FailedToCopyLog {
        get {
            return ResourceManager.GetString("Res_FailedToCopyLog", resourceCulture);
        }
    }
    
    public static string Res_FailedToCreatePath {
        get {
            return ResourceManager.GetString("Res_FailedToCreatePath", resourceCulture);
        }
    }
    
    public static string Res_FailedToDeleteFileProgramWillExit {
        get {
            return ResourceManager.GetString("Res_FailedToDeleteFileProgramWillExit", resourceCulture);
        }
    }
    
    public static string Res_FailedToDeleteSplitOrder {
        get {
            return ResourceManager.GetString("Res_FailedToDeleteSplitOrder", resourceCulture);
        }
    }
    
    public static string Res_FailedToEmptyAssetFile {
        get {
            return ResourceManager.GetString("Res_FailedToEmptyAssetFile", resourceCulture);
        }
    }
    
    public static string Res_FailedToEmptyCommandFile {
        get {
            return ResourceManager.GetString("Res_FailedToEmptyCommandFile", resourceCulture);
        }
    }
    
    public static string Res_FailedToEmptyExecutionStatisticsFile {
        get {
            return ResourceManager.GetString("Res_FailedToEmptyExecutionStatisticsFile", resourceCulture);
        }
    }
    
    public static string Res_FailedToEmptyOrderFlowFile {
        get {
            return ResourceManager.GetString("Res_FailedToEmptyOrderFlowFile", resourceCulture);
        }
    }
    
    public static string Res_FailedToExecuteSplitOrder {
        get {
            return ResourceManager.GetString("Res_FailedToExecuteSplitOrder", resourceCulture);
        }
    }
    
    public static string Res_FailedToExecuteThePolicyPleaseCheckTheLogInformation {
        get {
            return ResourceManager.GetString("Res_FailedToExecuteThePolicyPleaseCheckTheLogInformation", resourceCulture);
        }
    }
}
