namespace System {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Ui_zh_Hans {
        
        public static string Res_HistoryRadioButton {
            get {
                return ResourceManager.GetString("Res_HistoryRadioButton", resourceCulture);
            }
        }
        public static string Res_HJDTrade {
            get {
                return ResourceManager.GetString("Res_HJDTrade", resourceCulture);
            }
        }
        public static string Res_HJT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_HJT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }
        public static string Res_HKConnnectAcct {
            get {
                return ResourceManager.GetString("Res_HKConnnectAcct", resourceCulture);
            }
        }
        public static string Res_HKD {
            get {
                return ResourceManager.GetString("Res_HKD", resourceCulture);
            }
        }
        public static string Res_HKShares {
            get {
                return ResourceManager.GetString("Res_HKShares", resourceCulture);
            }
        }
        public static string Res_HoldDownTheCTRLOrShiftKeyToSelectMultipleLines {
            get {
                return ResourceManager.GetString("Res_HoldDownTheCTRLOrShiftKeyToSelectMultipleLines", resourceCulture);
            }
        }
        public static string Res_HoldDownTheCTRLOrShiftKeyToSelectMultipleLinesForStatistics {
            get {
                return ResourceManager.GetString("Res_HoldDownTheCTRLOrShiftKeyToSelectMultipleLinesForStatistics", resourceCulture);
            }
        }
        public static string Res_Holding {
            get {
                return ResourceManager.GetString("Res_Holding", resourceCulture);
            }
        }
        public static string Res_HoldingCost {
            get {
                return ResourceManager.GetString("Res_HoldingCost", resourceCulture);
            }
        }
        public static string Res_HoldingQuantity {
            get {
                return ResourceManager.GetString("Res_HoldingQuantity", resourceCulture);
            }
        }
        public static string Res_Homepage {
            get {
                return ResourceManager.GetString("Res_Homepage", resourceCulture);
            }
        }
        public static string Res_HongKong {
            get {
                return ResourceManager.GetString("Res_HongKong", resourceCulture);
            }
        }
        public static string Res_HongKongAndMacaoReturnPass {
            get {
                return ResourceManager.GetString("Res_HongKongAndMacaoReturnPass", resourceCulture);
            }
        }
        public static string Res_HongKongFuturesExchangeOTC {
            get {
                return ResourceManager.GetString("Res_HongKongFuturesExchangeOTC", resourceCulture);
            }
        }
        public static string Res_HongKongMarket {
            get {
                return ResourceManager.GetString("Res_HongKongMarket", resourceCulture);
            }
        }
        public static string Res_HongKongMust {
            get {
                return ResourceManager.GetString("Res_HongKongMust", resourceCulture);
            }
        }
        public static string Res_HongKongRetrieve {
            get {
                return ResourceManager.GetString("Res_HongKongRetrieve", resourceCulture);
            }
        }
        public static string Res_HongKongStockConnect {
            get {
                return ResourceManager.GetString("Res_HongKongStockConnect", resourceCulture);
            }
        }
        public static string Res_HongKongStockExchange {
            get {
                return ResourceManager.GetString("Res_HongKongStockExchange", resourceCulture);
            }
        }
        public static string Res_HongKongStockExchange_XiangGangZhengQuanJiaoYiSuo {
            get {
                return ResourceManager.GetString("Res_HongKongStockExchange_XiangGangZhengQuanJiaoYiSuo", resourceCulture);
            }
        }
        public static string Res_HongKongStocks {
            get {
                return ResourceManager.GetString("Res_HongKongStocks", resourceCulture);
            }
        }
        public static string Res_HotspotIssues {
            get {
                return ResourceManager.GetString("Res_HotspotIssues", resourceCulture);
            }
        }
        public static string Res_Hotstock {
            get {
                return ResourceManager.GetString("Res_Hotstock", resourceCulture);
            }
        }
        public static string Res_HowToUse {
            get {
                return ResourceManager.GetString("Res_HowToUse", resourceCulture);
            }
        }
        public static string Res_SELREVEXAccountSTStockAutomaticCashSubstitution {
            get {
                return ResourceManager.GetString("Res_SELREVEXAccountSTStockAutomaticCashSubstitution", resourceCulture);
            }
        }
        public static string Res_SELREVEXBankTransfer {
            get {
                return ResourceManager.GetString("Res_SELREVEXBankTransfer", resourceCulture);
            }
        }
        public static string Res_SELREVEXBankTransferBatch {
            get {
                return ResourceManager.GetString("Res_SELREVEXBankTransferBatch", resourceCulture);
            }
        }
        public static string Res_HXDTrade {
            get {
                return ResourceManager.GetString("Res_HXDTrade", resourceCulture);
            }
        }
        public static string Res_HXStableDTrade {
            get {
                return ResourceManager.GetString("Res_HXStableDTrade", resourceCulture);
            }
        }
        public static string Res_HXSTableT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_HXSTableT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }
        public static string Res_HXTWAP {
            get {
                return ResourceManager.GetString("Res_HXTWAP", resourceCulture);
            }
        }
        public static string Res_HXVWAP {
            get {
                return ResourceManager.GetString("Res_HXVWAP", resourceCulture);
            }
        }
        public static string Res_IcebergAlgo {
            get {
                return ResourceManager.GetString("Res_IcebergAlgo", resourceCulture);
            }
        }
        public static string Res_ICEFuturesEuropeExchange {
            get {
                return ResourceManager.GetString("Res_ICEFuturesEuropeExchange", resourceCulture);
            }
        }
        public static string Res_ID {
            get {
                return ResourceManager.GetString("Res_ID", resourceCulture);
            }
        }
        public static string Res_IDCardOfHongKongMacaoAndTaiwan {
            get {
                return ResourceManager.GetString("Res_IDCardOfHongKongMacaoAndTaiwan", resourceCulture);
            }
        }
        public static string Res_IDNumber {
            get {
                return ResourceManager.GetString("Res_IDNumber", resourceCulture);
            }
        }
        public static string Res_IfImportantUpdatesAreFoundClickOKToUpdateAndCancelToExitThe {
            get {
                return ResourceManager.GetString("Res_IfImportantUpdatesAreFoundClickOKToUpdateAndCancelToExitThe", resourceCulture);
            }
        }
        public static string Res_IfImportedYouCanSeeTheseInstancesAndOrdersInTheCorresponding {
            get {
                return ResourceManager.GetString("Res_IfImportedYouCanSeeTheseInstancesAndOrdersInTheCorresponding", resourceCulture);
            }
        }
        public static string Res_IfNoValidPriceRangeIsEnteredTheMinimumOrderQuantityWillBe {
            get {
                return ResourceManager.GetString("Res_IfNoValidPriceRangeIsEnteredTheMinimumOrderQuantityWillBe", resourceCulture);
            }
        }
        public static string Res_Ifthestockpriceisinthisrangethetradingoperationalgorithmsheet {
            get {
                return ResourceManager.GetString("Res_Ifthestockpriceisinthisrangethetradingoperationalgorithmsheet", resourceCulture);
            }
        }
        public static string Res_IfUncheckedTheDefaultIsT1Mode {
            get {
                return ResourceManager.GetString("Res_IfUncheckedTheDefaultIsT1Mode", resourceCulture);
            }
        }
        public static string Res_IfYouChooseToCrossNightTheStrategyWillBeRetainedToTheNextTrading {
            get {
                return ResourceManager.GetString("Res_IfYouChooseToCrossNightTheStrategyWillBeRetainedToTheNextTrading", resourceCulture);
            }
        }
        public static string Res_Ignore {
            get {
                return ResourceManager.GetString("Res_Ignore", resourceCulture);
            }
        }
        public static string Res_Illustrate {
            get {
                return ResourceManager.GetString("Res_Illustrate", resourceCulture);
            }
        }
        public static string Res_Implement {
            get {
                return ResourceManager.GetString("Res_Implement", resourceCulture);
            }
        }
        public static string Res_ImpliedVolatility {
            get {
                return ResourceManager.GetString("Res_ImpliedVolatility", resourceCulture);
            }
        }
        public static string Res_Import {
            get {
                return ResourceManager.GetString("Res_Import", resourceCulture);
            }
        }
        public static string Res_Import_Ellipsis {
            get {
                return ResourceManager.GetString("Res_Import_Ellipsis", resourceCulture);
            }
        }
        public static string Res_Import_ShiFouDaoRu {
            get {
                return ResourceManager.GetString("Res_Import_ShiFouDaoRu", resourceCulture);
            }
        }
        public static string Res_ImportAlgorithmTransactionMasterOrderFile {
            get {
                return ResourceManager.GetString("Res_ImportAlgorithmTransactionMasterOrderFile", resourceCulture);
            }
        }
        public static string Res_ImportCashDiffTips {
            get {
                return ResourceManager.GetString("Res_ImportCashDiffTips", resourceCulture);
            }
        }
        public static string Res_ImportCompositionFromCSVFile {
            get {
                return ResourceManager.GetString("Res_ImportCompositionFromCSVFile", resourceCulture);
            }
        }
        public static string Res_ImportData {
            get {
                return ResourceManager.GetString("Res_ImportData", resourceCulture);
            }
        }
        public static string Res_ImportData_Ellipsis {
            get {
                return ResourceManager.GetString("Res_ImportData_Ellipsis", resourceCulture);
            }
        }
        public static string Res_ImportedFileName {
            get {
                return ResourceManager.GetString("Res_ImportedFileName", resourceCulture);
            }
        }
        public static string Res_ImportedWhitelistList {
            get {
                return ResourceManager.GetString("Res_ImportedWhitelistList", resourceCulture);
            }
        }
        public static string Res_ImportFile {
            get {
                return ResourceManager.GetString("Res_ImportFile", resourceCulture);
            }
        }
        public static string Res_ImportFilesInVariousWaysToStartAlgorithmicTransactionsInBatches {
            get {
                return ResourceManager.GetString("Res_ImportFilesInVariousWaysToStartAlgorithmicTransactionsInBatches", resourceCulture);
            }
        }
        public static string Res_ImportFunctionDescription {
            get {
                return ResourceManager.GetString("Res_ImportFunctionDescription", resourceCulture);
            }
        }
        public static string Res_ImportGridTransactionFile {
            get {
                return ResourceManager.GetString("Res_ImportGridTransactionFile", resourceCulture);
            }
        }
        public static string Res_ImportInstructionFileCanAddTheFluctuationBoardAndPurchasePolicy {
            get {
                return ResourceManager.GetString("Res_ImportInstructionFileCanAddTheFluctuationBoardAndPurchasePolicy", resourceCulture);
            }
        }
        public static string Res_ImportInstructionsAndExamples {
            get {
                return ResourceManager.GetString("Res_ImportInstructionsAndExamples", resourceCulture);
            }
        }
        public static string Res_ImportLongList {
            get {
                return ResourceManager.GetString("Res_ImportLongList", resourceCulture);
            }
        }
        public static string Res_ImportParametersFromFile {
            get {
                return ResourceManager.GetString("Res_ImportParametersFromFile", resourceCulture);
            }
        }
        public static string Res_ImportPolicyFileToStartThePolicyPleaseClickTheButtonOnTheRight {
            get {
                return ResourceManager.GetString("Res_ImportPolicyFileToStartThePolicyPleaseClickTheButtonOnTheRight", resourceCulture);
            }
        }
        public static string Res_ImportPosition {
            get {
                return ResourceManager.GetString("Res_ImportPosition", resourceCulture);
            }
        }
        public static string Res_ImportShortList {
            get {
                return ResourceManager.GetString("Res_ImportShortList", resourceCulture);
            }
        }
        public static string Res_ImportStrategyFileToEnableStrategyPleasePressRightButtonToGetThe {
            get {
                return ResourceManager.GetString("Res_ImportStrategyFileToEnableStrategyPleasePressRightButtonToGetThe", resourceCulture);
            }
        }
        public static string Res_ImportTemplateforCashDifferenceDetails {
            get {
                return ResourceManager.GetString("Res_ImportTemplateforCashDifferenceDetails", resourceCulture);
            }
        }
        public static string Res_ImportTradingBoardWithBuyFile {
            get {
                return ResourceManager.GetString("Res_ImportTradingBoardWithBuyFile", resourceCulture);
            }
        }
        public static string Res_ImportVolumeFollowingIntradayTrading {
            get {
                return ResourceManager.GetString("Res_ImportVolumeFollowingIntradayTrading", resourceCulture);
            }
        }
        public static string Res_ImportWhitelist {
            get {
                return ResourceManager.GetString("Res_ImportWhitelist", resourceCulture);
            }
        }
        public static string Res_Importwhitelistthatonlyrunsonthecurrentinstance {
            get {
                return ResourceManager.GetString("Res_Importwhitelistthatonlyrunsonthecurrentinstance", resourceCulture);
            }
        }
        public static string Res_IncorrectInstructionFileFormat {
            get {
                return ResourceManager.GetString("Res_IncorrectInstructionFileFormat", resourceCulture);
            }
        }
        public static string Res_IncorrectMinimumQuantity {
            get {
                return ResourceManager.GetString("Res_IncorrectMinimumQuantity", resourceCulture);
            }
        }
        public static string Res_IncorrectQuantityLimit {
            get {
                return ResourceManager.GetString("Res_IncorrectQuantityLimit", resourceCulture);
            }
        }
        public static string Res_IncorrectValueEnteredInAssetType {
            get {
                return ResourceManager.GetString("Res_IncorrectValueEnteredInAssetType", resourceCulture);
            }
        }
        public static string Res_IncorrectValueEnteredInCode {
            get {
                return ResourceManager.GetString("Res_IncorrectValueEnteredInCode", resourceCulture);
            }
        }
        public static string Res_IncorrectValueEnteredInExchange {
            get {
                return ResourceManager.GetString("Res_IncorrectValueEnteredInExchange", resourceCulture);
            }
        }
        public static string Res_IncorrectValueEnteredInTradingDirection {
            get {
                return ResourceManager.GetString("Res_IncorrectValueEnteredInTradingDirection", resourceCulture);
            }
        }
        public static string Res_IncreaseAndDecreaseInThePastMonth {
            get {
                return ResourceManager.GetString("Res_IncreaseAndDecreaseInThePastMonth", resourceCulture);
            }
        }
        public static string Res_IncreaseAndDecreaseInThePastWeek {
            get {
                return ResourceManager.GetString("Res_IncreaseAndDecreaseInThePastWeek", resourceCulture);
            }
        }
        public static string Res_IncreaseAndDecreaseInThePastYear {
            get {
                return ResourceManager.GetString("Res_IncreaseAndDecreaseInThePastYear", resourceCulture);
            }
        }
        public static string Res_IncreaseAndStopOrders {
            get {
                return ResourceManager.GetString("Res_IncreaseAndStopOrders", resourceCulture);
            }
        }
        public static string Res_IncreaseInitialPosition {
            get {
                return ResourceManager.GetString("Res_IncreaseInitialPosition", resourceCulture);
            }
        }
        public static string Res_IncreaseInNumberOfShares {
            get {
                return ResourceManager.GetString("Res_IncreaseInNumberOfShares", resourceCulture);
            }
        }
        public static string Res_IncreaseOverWhenThePriceOfTheMonitoringObjectIncreasesByMoreThan {
            get {
                return ResourceManager.GetString("Res_IncreaseOverWhenThePriceOfTheMonitoringObjectIncreasesByMoreThan", resourceCulture);
            }
        }
        public static string Res_IncreaseRatio_Percentage {
            get {
                return ResourceManager.GetString("Res_IncreaseRatio_Percentage", resourceCulture);
            }
        }
        public static string Res_IncreaseTargetPrice {
            get {
                return ResourceManager.GetString("Res_IncreaseTargetPrice", resourceCulture);
            }
        }
        public static string Res_IncreaseThePrice {
            get {
                return ResourceManager.GetString("Res_IncreaseThePrice", resourceCulture);
            }
        }
        public static string Res_IncrementalQuantity {
            get {
                return ResourceManager.GetString("Res_IncrementalQuantity", resourceCulture);
            }
        }
        public static string Res_IncrementalQuantityShouldNotLessThan0 {
            get {
                return ResourceManager.GetString("Res_IncrementalQuantityShouldNotLessThan0", resourceCulture);
            }
        }
        public static string Res_IncrementGrouping {
            get {
                return ResourceManager.GetString("Res_IncrementGrouping", resourceCulture);
            }
        }
        public static string Res_Index {
            get {
                return ResourceManager.GetString("Res_Index", resourceCulture);
            }
        }
        public static string Res_IndexETF {
            get {
                return ResourceManager.GetString("Res_IndexETF", resourceCulture);
            }
        }
        public static string Res_IndexFutures {
            get {
                return ResourceManager.GetString("Res_IndexFutures", resourceCulture);
            }
        }
        public static string Res_IndexFuturesCode {
            get {
                return ResourceManager.GetString("Res_IndexFuturesCode", resourceCulture);
            }
        }
        public static string Res_IndividualClient {
            get {
                return ResourceManager.GetString("Res_IndividualClient", resourceCulture);
            }
        }
        public static string Res_IndividualStockOptions {
            get {
                return ResourceManager.GetString("Res_IndividualStockOptions", resourceCulture);
            }
        }
        public static string Res_InExecution {
            get {
                return ResourceManager.GetString("Res_InExecution", resourceCulture);
            }
        }
        public static string Res_InExecutions {
            get {
                return ResourceManager.GetString("Res_InExecutions", resourceCulture);
            }
        }
        public static string Res_InFirmOffer_Ellipsis {
            get {
                return ResourceManager.GetString("Res_InFirmOffer_Ellipsis", resourceCulture);
            }
        }
        public static string Res_Information {
            get {
                return ResourceManager.GetString("Res_Information", resourceCulture);
            }
        }
        public static string Res_InformationRatio {
            get {
                return ResourceManager.GetString("Res_InformationRatio", resourceCulture);
            }
        }
        public static string Res_InitialBasePrice {
            get {
                return ResourceManager.GetString("Res_InitialBasePrice", resourceCulture);
            }
        }
        public static string Res_InitialBenchmarkRatio {
            get {
                return ResourceManager.GetString("Res_InitialBenchmarkRatio", resourceCulture);
            }
        }
        public static string Res_InitialCapitalYuanDesc {
            get {
                return ResourceManager.GetString("Res_InitialCapitalYuanDesc", resourceCulture);
            }
        }
        public static string Res_InitialContractQuantity {
            get {
                return ResourceManager.GetString("Res_InitialContractQuantity", resourceCulture);
            }
        }
        public static string Res_InitialContractTerm {
            get {
                return ResourceManager.GetString("Res_InitialContractTerm", resourceCulture);
            }
        }
        public static string Res_InitializationFailed {
            get {
                return ResourceManager.GetString("Res_InitializationFailed", resourceCulture);
            }
        }
        public static string Res_InitialLeverageRatio {
            get {
                return ResourceManager.GetString("Res_InitialLeverageRatio", resourceCulture);
            }
        }
        public static string Res_InitialLeverageRatioTips {
            get {
                return ResourceManager.GetString("Res_InitialLeverageRatioTips", resourceCulture);
            }
        }
        public static string Res_InitialMargin {
            get {
                return ResourceManager.GetString("Res_InitialMargin", resourceCulture);
            }
        }
        public static string Res_InitialPosition {
            get {
                return ResourceManager.GetString("Res_InitialPosition", resourceCulture);
            }
        }
        public static string Res_InitialQuantity {
            get {
                return ResourceManager.GetString("Res_InitialQuantity", resourceCulture);
            }
        }
        public static string Res_InitialSelfOwnedFunds {
            get {
                return ResourceManager.GetString("Res_InitialSelfOwnedFunds", resourceCulture);
            }
        }
        public static string Res_InKindCreation {
            get {
                return ResourceManager.GetString("Res_InKindCreation", resourceCulture);
            }
        }
        public static string Res_InLiquidation {
            get {
                return ResourceManager.GetString("Res_InLiquidation", resourceCulture);
            }
        }
        public static string Res_InOperation {
            get {
                return ResourceManager.GetString("Res_InOperation", resourceCulture);
            }
        }
        public static string Res_InOrderAnalysis_Ellipsis {
            get {
                return ResourceManager.GetString("Res_InOrderAnalysis_Ellipsis", resourceCulture);
            }
        }
        public static string Res_InProgress {
            get {
                return ResourceManager.GetString("Res_InProgress", resourceCulture);
            }
        }
        public static string Res_InProgressOTC {
            get {
                return ResourceManager.GetString("Res_InProgressOTC", resourceCulture);
            }
        }
        public static string Res_InProportionToMarketValue {
            get {
                return ResourceManager.GetString("Res_InProportionToMarketValue", resourceCulture);
            }
        }
        public static string Res_InputCodePinyin {
            get {
                return ResourceManager.GetString("Res_InputCodePinyin", resourceCulture);
            }
        }
        public static string Res_InputCodeToSearch {
            get {
                return ResourceManager.GetString("Res_InputCodeToSearch", resourceCulture);
            }
        }
        public static string Res_InputCombinationNameToSearch {
            get {
                return ResourceManager.GetString("Res_InputCombinationNameToSearch", resourceCulture);
            }
        }
        public static string Res_InputStockCodeToAdd {
            get {
                return ResourceManager.GetString("Res_InputStockCodeToAdd", resourceCulture);
            }
        }
        public static string Res_InputStrategyNameToSearch {
            get {
                return ResourceManager.GetString("Res_InputStrategyNameToSearch", resourceCulture);
            }
        }
        public static string Res_InputTotalSalesThresholdDataOutOfRange {
            get {
                return ResourceManager.GetString("Res_InputTotalSalesThresholdDataOutOfRange", resourceCulture);
            }
        }
        public static string Res_InquiringTransactionAuthority {
            get {
                return ResourceManager.GetString("Res_InquiringTransactionAuthority", resourceCulture);
            }
        }
        public static string Res_Inquiry {
            get {
                return ResourceManager.GetString("Res_Inquiry", resourceCulture);
            }
        }
        public static string Res_Inquiry_XunWen {
            get {
                return ResourceManager.GetString("Res_Inquiry_XunWen", resourceCulture);
            }
        }
        public static string Res_InquiryAccountNumber {
            get {
                return ResourceManager.GetString("Res_InquiryAccountNumber", resourceCulture);
            }
        }
        public static string Res_InspectionResults {
            get {
                return ResourceManager.GetString("Res_InspectionResults", resourceCulture);
            }
        }
        public static string Res_InstanceBeforeServiceSwitch {
            get {
                return ResourceManager.GetString("Res_InstanceBeforeServiceSwitch", resourceCulture);
            }
        }
        public static string Res_InstanceFailed {
            get {
                return ResourceManager.GetString("Res_InstanceFailed", resourceCulture);
            }
        }
        public static string Res_InstanceID_ShiLi {
            get {
                return ResourceManager.GetString("Res_InstanceID_ShiLi", resourceCulture);
            }
        }
        public static string Res_InstanceInformation {
            get {
                return ResourceManager.GetString("Res_InstanceInformation", resourceCulture);
            }
        }
        public static string Res_InstanceInformationExport {
            get {
                return ResourceManager.GetString("Res_InstanceInformationExport", resourceCulture);
            }
        }
        public static string Res_InstanceParameters {
            get {
                return ResourceManager.GetString("Res_InstanceParameters", resourceCulture);
            }
        }
        public static string Res_InstancesAreBeingSoldAutomatically {
            get {
                return ResourceManager.GetString("Res_InstancesAreBeingSoldAutomatically", resourceCulture);
            }
        }
        public static string Res_InstanceUpdateInconsistent {
            get {
                return ResourceManager.GetString("Res_InstanceUpdateInconsistent", resourceCulture);
            }
        }
        public static string Res_InstanceWhitelistList {
            get {
                return ResourceManager.GetString("Res_InstanceWhitelistList", resourceCulture);
            }
        }
        public static string Res_InstitutionalClients {
            get {
                return ResourceManager.GetString("Res_InstitutionalClients", resourceCulture);
            }
        }
        public static string Res_Instruction {
            get {
                return ResourceManager.GetString("Res_Instruction", resourceCulture);
            }
        }
        public static string Res_InstructionFile {
            get {
                return ResourceManager.GetString("Res_InstructionFile", resourceCulture);
            }
        }
        public static string Res_InstructionFileProcessing {
            get {
                return ResourceManager.GetString("Res_InstructionFileProcessing", resourceCulture);
            }
        }
        public static string Res_InstructionFilesPleaseHandle {
            get {
                return ResourceManager.GetString("Res_InstructionFilesPleaseHandle", resourceCulture);
            }
        }
        public static string Res_InstructionForBasketDerivativesArbitrage {
            get {
                return ResourceManager.GetString("Res_InstructionForBasketDerivativesArbitrage", resourceCulture);
            }
        }
        public static string Res_InstructionInputFileMustBeDBFFile {
            get {
                return ResourceManager.GetString("Res_InstructionInputFileMustBeDBFFile", resourceCulture);
            }
        }
        public static string Res_InstructionList {
            get {
                return ResourceManager.GetString("Res_InstructionList", resourceCulture);
            }
        }
        public static string Res_InstructionNo {
            get {
                return ResourceManager.GetString("Res_InstructionNo", resourceCulture);
            }
        }
        public static string Res_InstructionPrice {
            get {
                return ResourceManager.GetString("Res_InstructionPrice", resourceCulture);
            }
        }
        public static string Res_InstructionProcessing {
            get {
                return ResourceManager.GetString("Res_InstructionProcessing", resourceCulture);
            }
        }
        public static string Res_InstructionsForBatchCreationOfAlgorithmTransactionImportFile {
            get {
                return ResourceManager.GetString("Res_InstructionsForBatchCreationOfAlgorithmTransactionImportFile", resourceCulture);
            }
        }
        public static string Res_InstructionsForScanningTransaction {
            get {
                return ResourceManager.GetString("Res_InstructionsForScanningTransaction", resourceCulture);
            }
        }
        public static string Res_InstructionsForUsingDocumentScanningAndRepayment {
            get {
                return ResourceManager.GetString("Res_InstructionsForUsingDocumentScanningAndRepayment", resourceCulture);
            }
        }
        public static string Res_InstructionsForUsingPythonBasedCustomerStrategyFrameworkOfCats {
            get {
                return ResourceManager.GetString("Res_InstructionsForUsingPythonBasedCustomerStrategyFrameworkOfCats", resourceCulture);
            }
        }
        public static string Res_InstructionStatus {
            get {
                return ResourceManager.GetString("Res_InstructionStatus", resourceCulture);
            }
        }
        public static string Res_InstructionTemplate {
            get {
                return ResourceManager.GetString("Res_InstructionTemplate", resourceCulture);
            }
        }
        public static string Res_InstructionType {
            get {
                return ResourceManager.GetString("Res_InstructionType", resourceCulture);
            }
        }
        public static string Res_Insure {
            get {
                return ResourceManager.GetString("Res_Insure", resourceCulture);
            }
        }
        public static string Res_IntegralMultipleOf {
            get {
                return ResourceManager.GetString("Res_IntegralMultipleOf", resourceCulture);
            }
        }
        public static string Res_IntelligentBatchScanning {
            get {
                return ResourceManager.GetString("Res_IntelligentBatchScanning", resourceCulture);
            }
        }
        public static string Res_IntelligentReduction {
            get {
                return ResourceManager.GetString("Res_IntelligentReduction", resourceCulture);
            }
        }
        public static string Res_IntentBorrowSecurities {
            get {
                return ResourceManager.GetString("Res_IntentBorrowSecurities", resourceCulture);
            }
        }
        public static string Res_InteractiveLogicOf {
            get {
                return ResourceManager.GetString("Res_InteractiveLogicOf", resourceCulture);
            }
        }
        public static string Res_Interest {
            get {
                return ResourceManager.GetString("Res_Interest", resourceCulture);
            }
        }
        public static string Res_InterestChargesOnOutstandingPosition {
            get {
                return ResourceManager.GetString("Res_InterestChargesOnOutstandingPosition", resourceCulture);
            }
        }
        public static string Res_InterestEx {
            get {
                return ResourceManager.GetString("Res_InterestEx", resourceCulture);
            }
        }
        public static string Res_InterestMarginDiscountRateMarketOriented {
            get {
                return ResourceManager.GetString("Res_InterestMarginDiscountRateMarketOriented", resourceCulture);
            }
        }
        public static string Res_InterestMarginDiscountRateNonmarketOriented {
            get {
                return ResourceManager.GetString("Res_InterestMarginDiscountRateNonmarketOriented", resourceCulture);
            }
        }
        public static string Res_InterestOnOtherLiabilities {
            get {
                return ResourceManager.GetString("Res_InterestOnOtherLiabilities", resourceCulture);
            }
        }
        public static string Res_InterestOnSecuritiesLendingContracts {
            get {
                return ResourceManager.GetString("Res_InterestOnSecuritiesLendingContracts", resourceCulture);
            }
        }
        public static string Res_InterestPaid {
            get {
                return ResourceManager.GetString("Res_InterestPaid", resourceCulture);
            }
        }
        public static string Res_InterestRate {
            get {
                return ResourceManager.GetString("Res_InterestRate", resourceCulture);
            }
        }
        public static string Res_InterestType {
            get {
                return ResourceManager.GetString("Res_InterestType", resourceCulture);
            }
        }
        public static string Res_InternetTrade {
            get {
                return ResourceManager.GetString("Res_InternetTrade", resourceCulture);
            }
        }
        public static string Res_IntertemporalAndStart {
            get {
                return ResourceManager.GetString("Res_IntertemporalAndStart", resourceCulture);
            }
        }
        public static string Res_Interval {
            get {
                return ResourceManager.GetString("Res_Interval", resourceCulture);
            }
        }
        public static string Res_InTheCaseOfSmallSharesBuyAsUsual {
            get {
                return ResourceManager.GetString("Res_InTheCaseOfSmallSharesBuyAsUsual", resourceCulture);
            }
        }
        public static string Res_InTheCompleteMarketData {
            get {
                return ResourceManager.GetString("Res_InTheCompleteMarketData", resourceCulture);
            }
        }
        public static string Res_InTheGenerationOfTradingOrders_Ellipsis {
            get {
                return ResourceManager.GetString("Res_InTheGenerationOfTradingOrders_Ellipsis", resourceCulture);
            }
        }
        public static string Res_InTheSameDirectionConfirm {
            get {
                return ResourceManager.GetString("Res_InTheSameDirectionConfirm", resourceCulture);
            }
        }
        public static string Res_IntradayAlgo {
            get {
                return ResourceManager.GetString("Res_IntradayAlgo", resourceCulture);
            }
        }
        public static string Res_IntradayAlgoDtrade {
            get {
                return ResourceManager.GetString("Res_IntradayAlgoDtrade", resourceCulture);
            }
        }
        public static string Res_IntradayDecline {
            get {
                return ResourceManager.GetString("Res_IntradayDecline", resourceCulture);
            }
        }
        public static string Res_IntradayDetails {
            get {
                return ResourceManager.GetString("Res_IntradayDetails", resourceCulture);
            }
        }
        public static string Res_IntrinsicValue {
            get {
                return ResourceManager.GetString("Res_IntrinsicValue", resourceCulture);
            }
        }
        public static string Res_InvalidContractType {
            get {
                return ResourceManager.GetString("Res_InvalidContractType", resourceCulture);
            }
        }
        public static string Res_InvalidLinesPleaseHoverOver {
            get {
                return ResourceManager.GetString("Res_InvalidLinesPleaseHoverOver", resourceCulture);
            }
        }
        public static string Res_InvalidOTC {
            get {
                return ResourceManager.GetString("Res_InvalidOTC", resourceCulture);
            }
        }
    }
}
