namespace System {
    public partial class Ui_zh_Hans {
        
        public static string Res_DonTSellList {
            get {
                return ResourceManager.GetString("Res_DonTSellList", resourceCulture);
            }
        }
        
        public static string Res_DonTSupportParameterModificationFunction {
            get {
                return ResourceManager.GetString("Res_DonTSupportParameterModificationFunction", resourceCulture);
            }
        }
        
        public static string Res_Doubleclickcomplex {
            get {
                return ResourceManager.GetString("Res_Doubleclickcomplex", resourceCulture);
            }
        }
        
        public static string Res_DoubleClickTheCombinedPositionToSingleClose {
            get {
                return ResourceManager.GetString("Res_DoubleClickTheCombinedPositionToSingleClose", resourceCulture);
            }
        }
        
        public static string Res_DoubleClickTheCombinedPositionToSplitThePortfolio {
            get {
                return ResourceManager.GetString("Res_DoubleClickTheCombinedPositionToSplitThePortfolio", resourceCulture);
            }
        }
        
        public static string Res_DoubleClickTheContractEntryToCashInterestRepaymentToTheContract {
            get {
                return ResourceManager.GetString("Res_DoubleClickTheContractEntryToCashInterestRepaymentToTheContract", resourceCulture);
            }
        }
        
        public static string Res_DoubleClickTheContractEntryToDirectlyRepayTheContractInCash {
            get {
                return ResourceManager.GetString("Res_DoubleClickTheContractEntryToDirectlyRepayTheContractInCash", resourceCulture);
            }
        }
        
        public static string Res_DoubleClickTheContractEntryToDirectlySellSecuritiesAndRepayInterestToTheContract {
            get {
                return ResourceManager.GetString("Res_DoubleClickTheContractEntryToDirectlySellSecuritiesAndRepayInterestToTheContract", resourceCulture);
            }
        }
        
        public static string Res_DoubleClickTheContractEntryToMakeCashRepaymentToTheContract {
            get {
                return ResourceManager.GetString("Res_DoubleClickTheContractEntryToMakeCashRepaymentToTheContract", resourceCulture);
            }
        }
        
        public static string Res_DoubleClickTheSecurityToBorrow {
            get {
                return ResourceManager.GetString("Res_DoubleClickTheSecurityToBorrow", resourceCulture);
            }
        }
        
        public static string Res_DoubleClickTheSecurityToSubscribe {
            get {
                return ResourceManager.GetString("Res_DoubleClickTheSecurityToSubscribe", resourceCulture);
            }
        }
        
        public static string Res_DoubleClickTheTabOnTheLeftToOpenSeparateWindowToDisplayThe {
            get {
                return ResourceManager.GetString("Res_DoubleClickTheTabOnTheLeftToOpenSeparateWindowToDisplayThe", resourceCulture);
            }
        }
        
        public static string Res_DoubleLevel {
            get {
                return ResourceManager.GetString("Res_DoubleLevel", resourceCulture);
            }
        }
        
        public static string Res_DownLimitPrice {
            get {
                return ResourceManager.GetString("Res_DownLimitPrice", resourceCulture);
            }
        }
        
        public static string Res_DownLimitStocksDonTBuy {
            get {
                return ResourceManager.GetString("Res_DownLimitStocksDonTBuy", resourceCulture);
            }
        }
        
        public static string Res_Download {
            get {
                return ResourceManager.GetString("Res_Download", resourceCulture);
            }
        }
        
        public static string Res_DownloadAndSaveMarketData_Ellipsis {
            get {
                return ResourceManager.GetString("Res_DownloadAndSaveMarketData_Ellipsis", resourceCulture);
            }
        }
        
        public static string Res_DownloadData_Ellipsis {
            get {
                return ResourceManager.GetString("Res_DownloadData_Ellipsis", resourceCulture);
            }
        }
        
        public static string Res_DownloadIndexComponentStocks {
            get {
                return ResourceManager.GetString("Res_DownloadIndexComponentStocks", resourceCulture);
            }
        }
        
        public static string Res_DownloadTemplate {
            get {
                return ResourceManager.GetString("Res_DownloadTemplate", resourceCulture);
            }
        }
        
        public static string Res_DownloadTheSecuritiesApplicationTemplate {
            get {
                return ResourceManager.GetString("Res_DownloadTheSecuritiesApplicationTemplate", resourceCulture);
            }
        }
        
        public static string Res_DownPayment {
            get {
                return ResourceManager.GetString("Res_DownPayment", resourceCulture);
            }
        }
        
        public static string Res_DownRatio {
            get {
                return ResourceManager.GetString("Res_DownRatio", resourceCulture);
            }
        }
        
        public static string Res_DownsideVolume {
            get {
                return ResourceManager.GetString("Res_DownsideVolume", resourceCulture);
            }
        }
        
        public static string Res_DownsideVolume_JiXuXiaDieLiang {
            get {
                return ResourceManager.GetString("Res_DownsideVolume_JiXuXiaDieLiang", resourceCulture);
            }
        }
        
        public static string Res_DownTargetPrice {
            get {
                return ResourceManager.GetString("Res_DownTargetPrice", resourceCulture);
            }
        }
        
        public static string Res_DownTrend {
            get {
                return ResourceManager.GetString("Res_DownTrend", resourceCulture);
            }
        }
        
        public static string Res_DownwardTrendWhenThePriceOfTheMonitoredObjectFallsMoreThan {
            get {
                return ResourceManager.GetString("Res_DownwardTrendWhenThePriceOfTheMonitoredObjectFallsMoreThan", resourceCulture);
            }
        }
        
        public static string Res_DoYou {
            get {
                return ResourceManager.GetString("Res_DoYou", resourceCulture);
            }
        }
        
        public static string Res_DoYouExecuteStockPurchase {
            get {
                return ResourceManager.GetString("Res_DoYouExecuteStockPurchase", resourceCulture);
            }
        }
        
        public static string Res_DoYouWantToActivateAutomaticRedemption {
            get {
                return ResourceManager.GetString("Res_DoYouWantToActivateAutomaticRedemption", resourceCulture);
            }
        }
        
        public static string Res_DoYouWantToCancelTheOrder {
            get {
                return ResourceManager.GetString("Res_DoYouWantToCancelTheOrder", resourceCulture);
            }
        }
        
        public static string Res_DoYouWantToContinue {
            get {
                return ResourceManager.GetString("Res_DoYouWantToContinue", resourceCulture);
            }
        }
        
        public static string Res_DoYouWantToContinueBuying {
            get {
                return ResourceManager.GetString("Res_DoYouWantToContinueBuying", resourceCulture);
            }
        }
        
        public static string Res_DoYouWantToContinueThisOperation {
            get {
                return ResourceManager.GetString("Res_DoYouWantToContinueThisOperation", resourceCulture);
            }
        }
        
        public static string Res_DoYouWantToContinueToAuthorizeTheProductsInTheAuthorizedState {
            get {
                return ResourceManager.GetString("Res_DoYouWantToContinueToAuthorizeTheProductsInTheAuthorizedState", resourceCulture);
            }
        }
        
        public static string Res_DoYouWantToEmptyTheExecutionStatisticsFile {
            get {
                return ResourceManager.GetString("Res_DoYouWantToEmptyTheExecutionStatisticsFile", resourceCulture);
            }
        }
        
        public static string Res_DoYouWantToPauseAutomaticRedemption {
            get {
                return ResourceManager.GetString("Res_DoYouWantToPauseAutomaticRedemption", resourceCulture);
            }
        }
        
        public static string Res_DoYouWantToSaveChangesToTheContentsOfTheFile {
            get {
                return ResourceManager.GetString("Res_DoYouWantToSaveChangesToTheContentsOfTheFile", resourceCulture);
            }
        }
        
        public static string Res_DoYouWantToSetTheTimeAsTheDefaultTimeSoThatTheTimeParameterIs {
            get {
                return ResourceManager.GetString("Res_DoYouWantToSetTheTimeAsTheDefaultTimeSoThatTheTimeParameterIs", resourceCulture);
            }
        }
        
        public static string Res_DoYouWantToSupplementTheOrder {
            get {
                return ResourceManager.GetString("Res_DoYouWantToSupplementTheOrder", resourceCulture);
            }
        }
        
        public static string Res_DropBelowThe5DayMovingAverageLine {
            get {
                return ResourceManager.GetString("Res_DropBelowThe5DayMovingAverageLine", resourceCulture);
            }
        }
        
        public static string Res_DropMoreThan0 {
            get {
                return ResourceManager.GetString("Res_DropMoreThan0", resourceCulture);
            }
        }
        
        public static string Res_DropMoreThanWhenThePriceDropOfTheMonitoringObjectExceedsThe {
            get {
                return ResourceManager.GetString("Res_DropMoreThanWhenThePriceDropOfTheMonitoringObjectExceedsThe", resourceCulture);
            }
        }
        
        public static string Res_DropShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_DropShouldBeGreaterThan0", resourceCulture);
            }
        }
        
        public static string Res_DropToStopLossPrice {
            get {
                return ResourceManager.GetString("Res_DropToStopLossPrice", resourceCulture);
            }
        }
        
        public static string Res_DropToStopLossPriceWhenThePriceOfTheMonitoredObjectFallsMoreThan {
            get {
                return ResourceManager.GetString("Res_DropToStopLossPriceWhenThePriceOfTheMonitoredObjectFallsMoreThan", resourceCulture);
            }
        }
        
        public static string Res_DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }
        
        public static string Res_DtradeBacktest {
            get {
                return ResourceManager.GetString("Res_DtradeBacktest", resourceCulture);
            }
        }
        
        public static string Res_DTradePlus {
            get {
                return ResourceManager.GetString("Res_DTradePlus", resourceCulture);
            }
        }
        
        public static string Res_DualCounterMode {
            get {
                return ResourceManager.GetString("Res_DualCounterMode", resourceCulture);
            }
        }
        
        public static string Res_DualCounterModeToolTip {
            get {
                return ResourceManager.GetString("Res_DualCounterModeToolTip", resourceCulture);
            }
        }
        
        public static string Res_DueQuantity {
            get {
                return ResourceManager.GetString("Res_DueQuantity", resourceCulture);
            }
        }
        
        public static string Res_DueToAnErrorLoadingTheBlacklistNoCommandsWillBeConfirmedOr {
            get {
                return ResourceManager.GetString("Res_DueToAnErrorLoadingTheBlacklistNoCommandsWillBeConfirmedOr", resourceCulture);
            }
        }
        
        public static string Res_DueToSystemMaintenanceYouNeedToLogOutOfTheSystemPleaseLogInAgain {
            get {
                return ResourceManager.GetString("Res_DueToSystemMaintenanceYouNeedToLogOutOfTheSystemPleaseLogInAgain", resourceCulture);
            }
        }
        
        public static string Res_Duoping {
            get {
                return ResourceManager.GetString("Res_Duoping", resourceCulture);
            }
        }
        
        public static string Res_DuplicateCodeFound {
            get {
                return ResourceManager.GetString("Res_DuplicateCodeFound", resourceCulture);
            }
        }
        
        public static string Res_DuplicateItemPleaseCheckBeforeImportingAgain {
            get {
                return ResourceManager.GetString("Res_DuplicateItemPleaseCheckBeforeImportingAgain", resourceCulture);
            }
        }
        
        public static string Res_DuplicateItemPleaseCheckTheFileBeforeImportingAgain {
            get {
                return ResourceManager.GetString("Res_DuplicateItemPleaseCheckTheFileBeforeImportingAgain", resourceCulture);
            }
        }
        
        public static string Res_DynamicAlgo {
            get {
                return ResourceManager.GetString("Res_DynamicAlgo", resourceCulture);
            }
        }
        
        public static string Res_DynamicCashDifference {
            get {
                return ResourceManager.GetString("Res_DynamicCashDifference", resourceCulture);
            }
        }
        
        public static string Res_DynamicCashFlowDifferencesTips {
            get {
                return ResourceManager.GetString("Res_DynamicCashFlowDifferencesTips", resourceCulture);
            }
        }
        
        public static string Res_DynamicEquity {
            get {
                return ResourceManager.GetString("Res_DynamicEquity", resourceCulture);
            }
        }
        
        public static string Res_DynamicIOPV {
            get {
                return ResourceManager.GetString("Res_DynamicIOPV", resourceCulture);
            }
        }
        
        public static string Res_DynamicIOPVBuy {
            get {
                return ResourceManager.GetString("Res_DynamicIOPVBuy", resourceCulture);
            }
        }
        
        public static string Res_DynamicIOPVSell {
            get {
                return ResourceManager.GetString("Res_DynamicIOPVSell", resourceCulture);
            }
        }
        
        public static string Res_EachComparison {
            get {
                return ResourceManager.GetString("Res_EachComparison", resourceCulture);
            }
        }
        
        public static string Res_eachofwhichhas {
            get {
                return ResourceManager.GetString("Res_eachofwhichhas", resourceCulture);
            }
        }
        
        public static string Res_EarlyRepaymentDate {
            get {
                return ResourceManager.GetString("Res_EarlyRepaymentDate", resourceCulture);
            }
        }
        
        public static string Res_EarlyReturn {
            get {
                return ResourceManager.GetString("Res_EarlyReturn", resourceCulture);
            }
        }
        
        public static string Res_EarlyReturnRate {
            get {
                return ResourceManager.GetString("Res_EarlyReturnRate", resourceCulture);
            }
        }
        
        public static string Res_EarlyReturnRate1 {
            get {
                return ResourceManager.GetString("Res_EarlyReturnRate1", resourceCulture);
            }
        }
        
        public static string Res_EarlySettlementRate {
            get {
                return ResourceManager.GetString("Res_EarlySettlementRate", resourceCulture);
            }
        }
        
        public static string Res_EarningRate {
            get {
                return ResourceManager.GetString("Res_EarningRate", resourceCulture);
            }
        }
        
        public static string Res_EChangeBalance {
            get {
                return ResourceManager.GetString("Res_EChangeBalance", resourceCulture);
            }
        }
        
        public static string Res_Edit {
            get {
                return ResourceManager.GetString("Res_Edit", resourceCulture);
            }
        }
        
        public static string Res_EditableAndModifiableDeclarationQuantity {
            get {
                return ResourceManager.GetString("Res_EditableAndModifiableDeclarationQuantity", resourceCulture);
            }
        }
        
        public static string Res_EditableAndModifiableExtensionQuantity {
            get {
                return ResourceManager.GetString("Res_EditableAndModifiableExtensionQuantity", resourceCulture);
            }
        }
        
        public static string Res_EditableAndModifiableExtensionTo {
            get {
                return ResourceManager.GetString("Res_EditableAndModifiableExtensionTo", resourceCulture);
            }
        }
        
        public static string Res_EditableAndModifiableReturnQuantity {
            get {
                return ResourceManager.GetString("Res_EditableAndModifiableReturnQuantity", resourceCulture);
            }
        }
        
        public static string Res_EditableExtensionDays {
            get {
                return ResourceManager.GetString("Res_EditableExtensionDays", resourceCulture);
            }
        }
        
        public static string Res_EditableExtensionPeriod {
            get {
                return ResourceManager.GetString("Res_EditableExtensionPeriod", resourceCulture);
            }
        }
        
        public static string Res_EffectiveAccumulationHand {
            get {
                return ResourceManager.GetString("Res_EffectiveAccumulationHand", resourceCulture);
            }
        }
        
        public static string Res_EffectivePriceTip {
            get {
                return ResourceManager.GetString("Res_EffectivePriceTip", resourceCulture);
            }
        }
        
        public static string Res_EFrozenBalance {
            get {
                return ResourceManager.GetString("Res_EFrozenBalance", resourceCulture);
            }
        }
        
        public static string Res_EFundAvl {
            get {
                return ResourceManager.GetString("Res_EFundAvl", resourceCulture);
            }
        }
        
        public static string Res_Eight {
            get {
                return ResourceManager.GetString("Res_Eight", resourceCulture);
            }
        }
        
        public static string Res_EInitBalance {
            get {
                return ResourceManager.GetString("Res_EInitBalance", resourceCulture);
            }
        }
        
        public static string Res_Element {
            get {
                return ResourceManager.GetString("Res_Element", resourceCulture);
            }
        }
        
        public static string Res_EmailAddressIsCopiedToClipboard {
            get {
                return ResourceManager.GetString("Res_EmailAddressIsCopiedToClipboard", resourceCulture);
            }
        }
        
        public static string Res_EMarketValue {
            get {
                return ResourceManager.GetString("Res_EMarketValue", resourceCulture);
            }
        }
        
        public static string Res_Empty {
            get {
                return ResourceManager.GetString("Res_Empty", resourceCulture);
            }
        }
        
        public static string Res_EmptyCommandFile {
            get {
                return ResourceManager.GetString("Res_EmptyCommandFile", resourceCulture);
            }
        }
        
        public static string Res_Ems {
            get {
                return ResourceManager.GetString("Res_Ems", resourceCulture);
            }
        }
        
        public static string Res_Enable {
            get {
                return ResourceManager.GetString("Res_Enable", resourceCulture);
            }
        }
        
        public static string Res_Enable_QiYong {
            get {
                return ResourceManager.GetString("Res_Enable_QiYong", resourceCulture);
            }
        }
        
        public static string Res_Enable_Reverse_Formula {
            get {
                return ResourceManager.GetString("Res_Enable_Reverse_Formula", resourceCulture);
            }
        }
        
        public static string Res_EnableAll {
            get {
                return ResourceManager.GetString("Res_EnableAll", resourceCulture);
            }
        }
        
        public static string Res_EnableBlacklist {
            get {
                return ResourceManager.GetString("Res_EnableBlacklist", resourceCulture);
            }
        }
        
        public static string Res_EnableCalanderSpreadFuturesArbitrageStrategyFailed {
            get {
                return ResourceManager.GetString("Res_EnableCalanderSpreadFuturesArbitrageStrategyFailed", resourceCulture);
            }
        }
        
        public static string Res_EnableConfidence_Percentage {
            get {
                return ResourceManager.GetString("Res_EnableConfidence_Percentage", resourceCulture);
            }
        }
        
        public static string Res_EnableETFFuturesArbitrageStrategyFailed {
            get {
                return ResourceManager.GetString("Res_EnableETFFuturesArbitrageStrategyFailed", resourceCulture);
            }
        }
        
        public static string Res_EnableFuturesArbitrageStrategyFailed {
            get {
                return ResourceManager.GetString("Res_EnableFuturesArbitrageStrategyFailed", resourceCulture);
            }
        }
        
        public static string Res_EnableRolloverStrategyFailed {
            get {
                return ResourceManager.GetString("Res_EnableRolloverStrategyFailed", resourceCulture);
            }
        }
        
        public static string Res_EnableSoundAlerts {
            get {
                return ResourceManager.GetString("Res_EnableSoundAlerts", resourceCulture);
            }
        }
        
        public static string Res_EnableUnderAverage {
            get {
                return ResourceManager.GetString("Res_EnableUnderAverage", resourceCulture);
            }
        }
        
        public static string Res_EnableUpdateProgramFailed {
            get {
                return ResourceManager.GetString("Res_EnableUpdateProgramFailed", resourceCulture);
            }
        }
        
        public static string Res_EnableWhitelist {
            get {
                return ResourceManager.GetString("Res_EnableWhitelist", resourceCulture);
            }
        }
        
        public static string Res_EnableWindowPositionMemoryFeature {
            get {
                return ResourceManager.GetString("Res_EnableWindowPositionMemoryFeature", resourceCulture);
            }
        }
        
        public static string Res_EndByHand {
            get {
                return ResourceManager.GetString("Res_EndByHand", resourceCulture);
            }
        }
        
        public static string Res_EndDate {
            get {
                return ResourceManager.GetString("Res_EndDate", resourceCulture);
            }
        }
        
        public static string Res_EndOfBackTest {
            get {
                return ResourceManager.GetString("Res_EndOfBackTest", resourceCulture);
            }
        }
        
        public static string Res_EndOfFirmOffer {
            get {
                return ResourceManager.GetString("Res_EndOfFirmOffer", resourceCulture);
            }
        }
        
        public static string Res_EndOfStrategy {
            get {
                return ResourceManager.GetString("Res_EndOfStrategy", resourceCulture);
            }
        }
        
        public static string Res_EndPrice {
            get {
                return ResourceManager.GetString("Res_EndPrice", resourceCulture);
            }
        }
        
        public static string Res_EndRunningTime1 {
            get {
                return ResourceManager.GetString("Res_EndRunningTime1", resourceCulture);
            }
        }
        
        public static string Res_EndRunningTime2 {
            get {
                return ResourceManager.GetString("Res_EndRunningTime2", resourceCulture);
            }
        }
        
        public static string Res_EndRunningTime3 {
            get {
                return ResourceManager.GetString("Res_EndRunningTime3", resourceCulture);
            }
        }
        
        public static string Res_EndTime {
            get {
                return ResourceManager.GetString("Res_EndTime", resourceCulture);
            }
        }
        
        public static string Res_EndTimeDesc {
            get {
                return ResourceManager.GetString("Res_EndTimeDesc", resourceCulture);
            }
        }
        
        public static string Res_EnhancedLimitOrder {
            get {
                return ResourceManager.GetString("Res_EnhancedLimitOrder", resourceCulture);
            }
        }
        
        public static string Res_EnterETFCode {
            get {
                return ResourceManager.GetString("Res_EnterETFCode", resourceCulture);
            }
        }
        
        public static string Res_EnterIDNumberYouProvidedWhenOpeningTheAccount {
            get {
                return ResourceManager.GetString("Res_EnterIDNumberYouProvidedWhenOpeningTheAccount", resourceCulture);
            }
        }
        
        public static string Res_EnterShortcutKey {
            get {
                return ResourceManager.GetString("Res_EnterShortcutKey", resourceCulture);
            }
        }
        
        public static string Res_EnterStockCodeToSearch {
            get {
                return ResourceManager.GetString("Res_EnterStockCodeToSearch", resourceCulture);
            }
        }
        
        public static string Res_EnterTheMainInterface {
            get {
                return ResourceManager.GetString("Res_EnterTheMainInterface", resourceCulture);
            }
        }
        
        public static string Res_EnterTheVerificationCode {
            get {
                return ResourceManager.GetString("Res_EnterTheVerificationCode", resourceCulture);
            }
        }
        
        public static string Res_EnterYourCATSAccount {
            get {
                return ResourceManager.GetString("Res_EnterYourCATSAccount", resourceCulture);
            }
        }
        
        public static string Res_EntrustAllTransactions {
            get {
                return ResourceManager.GetString("Res_EntrustAllTransactions", resourceCulture);
            }
        }
        
        public static string Res_EntrustedAmount10000 {
            get {
                return ResourceManager.GetString("Res_EntrustedAmount10000", resourceCulture);
            }
        }
        
        public static string Res_EntrustedAmountOfSingleBill100000_Format {
            get {
                return ResourceManager.GetString("Res_EntrustedAmountOfSingleBill100000_Format", resourceCulture);
            }
        }
        
        public static string Res_EntrustedAmountOfSingleBill10000Yuan {
            get {
                return ResourceManager.GetString("Res_EntrustedAmountOfSingleBill10000Yuan", resourceCulture);
            }
        }
        
        public static string Res_EntrustedQuantityOrdersingleBatchorder {
            get {
                return ResourceManager.GetString("Res_EntrustedQuantityOrdersingleBatchorder", resourceCulture);
            }
        }
        
        public static string Res_Entrustedremainingquantity {
            get {
                return ResourceManager.GetString("Res_Entrustedremainingquantity", resourceCulture);
            }
        }
        
        public static string Res_EntrustedSplitQuantity {
            get {
                return ResourceManager.GetString("Res_EntrustedSplitQuantity", resourceCulture);
            }
        }
        
        public static string Res_EntrustmentCategoryError {
            get {
                return ResourceManager.GetString("Res_EntrustmentCategoryError", resourceCulture);
            }
        }
        
        public static string Res_EntrustMultipleOrdersAtTheSameTimeAccordingToTheStartPriceEnd {
            get {
                return ResourceManager.GetString("Res_EntrustMultipleOrdersAtTheSameTimeAccordingToTheStartPriceEnd", resourceCulture);
            }
        }
        
        public static string Res_EntrustPriceTip {
            get {
                return ResourceManager.GetString("Res_EntrustPriceTip", resourceCulture);
            }
        }
        
        public static string Res_EntrustPriceTips {
            get {
                return ResourceManager.GetString("Res_EntrustPriceTips", resourceCulture);
            }
        }
        
        public static string Res_EntrustType {
            get {
                return ResourceManager.GetString("Res_EntrustType", resourceCulture);
            }
        }
        
        public static string Res_EntrustType_WeiTuoFangShi {
            get {
                return ResourceManager.GetString("Res_EntrustType_WeiTuoFangShi", resourceCulture);
            }
        }
        
        public static string Res_EProfit {
            get {
                return ResourceManager.GetString("Res_EProfit", resourceCulture);
            }
        }
        
        public static string Res_EqdAccount {
            get {
                return ResourceManager.GetString("Res_EqdAccount", resourceCulture);
            }
        }
        
        public static string Res_EqdAccountFunds {
            get {
                return ResourceManager.GetString("Res_EqdAccountFunds", resourceCulture);
            }
        }
        
        public static string Res_EQDCustomerIDLogin {
            get {
                return ResourceManager.GetString("Res_EQDCustomerIDLogin", resourceCulture);
            }
        }
        
        public static string Res_EQDImportInstructions {
            get {
                return ResourceManager.GetString("Res_EQDImportInstructions", resourceCulture);
            }
        }
        
        public static string Res_EQDInstructionExample {
            get {
                return ResourceManager.GetString("Res_EQDInstructionExample", resourceCulture);
            }
        }
        
        public static string Res_EQDInstructionTrade {
            get {
                return ResourceManager.GetString("Res_EQDInstructionTrade", resourceCulture);
            }
        }
        
        public static string Res_EqdLanding {
            get {
                return ResourceManager.GetString("Res_EqdLanding", resourceCulture);
            }
        }
        
        public static string Res_EqdPosition {
            get {
                return ResourceManager.GetString("Res_EqdPosition", resourceCulture);
            }
        }
        
        public static string Res_EqdTransaction {
            get {
                return ResourceManager.GetString("Res_EqdTransaction", resourceCulture);
            }
        }
        
        public static string Res_EqdTransactionNew {
            get {
                return ResourceManager.GetString("Res_EqdTransactionNew", resourceCulture);
            }
        }
        
        public static string Res_Equal {
            get {
                return ResourceManager.GetString("Res_Equal", resourceCulture);
            }
        }
        
        public static string Res_EqualBuy {
            get {
                return ResourceManager.GetString("Res_EqualBuy", resourceCulture);
            }
        }
        
        public static string Res_EqualNumberOfShares {
            get {
                return ResourceManager.GetString("Res_EqualNumberOfShares", resourceCulture);
            }
        }
        
        public static string Res_EqualToOrGreaterThanTheSetPrice {
            get {
                return ResourceManager.GetString("Res_EqualToOrGreaterThanTheSetPrice", resourceCulture);
            }
        }
        
        public static string Res_EqualToOrGreaterThanTheSetRange {
            get {
                return ResourceManager.GetString("Res_EqualToOrGreaterThanTheSetRange", resourceCulture);
            }
        }
        
        public static string Res_EqualToOrLowerThanTheSetPrice {
            get {
                return ResourceManager.GetString("Res_EqualToOrLowerThanTheSetPrice", resourceCulture);
            }
        }
        
        public static string Res_EqualToOrLowerThanTheSetRange {
            get {
                return ResourceManager.GetString("Res_EqualToOrLowerThanTheSetRange", resourceCulture);
            }
        }
        
        public static string Res_EquilibriumControl {
            get {
                return ResourceManager.GetString("Res_EquilibriumControl", resourceCulture);
            }
        }
        
        public static string Res_EquityTrading {
            get {
                return ResourceManager.GetString("Res_EquityTrading", resourceCulture);
            }
        }
        
        public static string Res_EraseWarning {
            get {
                return ResourceManager.GetString("Res_EraseWarning", resourceCulture);
            }
        }
        
        public static string Res_Error {
            get {
                return ResourceManager.GetString("Res_Error", resourceCulture);
            }
        }
        
        public static string Res_Error_ChuCuo {
            get {
                return ResourceManager.GetString("Res_Error_ChuCuo", resourceCulture);
            }
        }
        
        public static string Res_ErrorGettingLoginIPInformation {
            get {
                return ResourceManager.GetString("Res_ErrorGettingLoginIPInformation", resourceCulture);
            }
        }
        
        public static string Res_ErrorImportingFile {
            get {
                return ResourceManager.GetString("Res_ErrorImportingFile", resourceCulture);
            }
        }
        
        public static string Res_ErrorInCashBondReturn {
            get {
                return ResourceManager.GetString("Res_ErrorInCashBondReturn", resourceCulture);
            }
        }
        
        public static string Res_ErrorInImportingDataDetailsAreAsFollows {
            get {
                return ResourceManager.GetString("Res_ErrorInImportingDataDetailsAreAsFollows", resourceCulture);
            }
        }
        
        public static string Res_ErrorInImportingDataTheDetailsAreAsFollows {
            get {
                return ResourceManager.GetString("Res_ErrorInImportingDataTheDetailsAreAsFollows", resourceCulture);
            }
        }
        
        public static string Res_ErrorInObtainingAccountConnectionIPInformation {
            get {
                return ResourceManager.GetString("Res_ErrorInObtainingAccountConnectionIPInformation", resourceCulture);
            }
        }
        
        public static string Res_ErrorInObtainingIPPortInformationOfConnectionServerPleaseCheck {
            get {
                return ResourceManager.GetString("Res_ErrorInObtainingIPPortInformationOfConnectionServerPleaseCheck", resourceCulture);
            }
        }
        
        public static string Res_ErrorInQueryingProfitAndLossData {
            get {
                return ResourceManager.GetString("Res_ErrorInQueryingProfitAndLossData", resourceCulture);
            }
        }
        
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
    }
}
