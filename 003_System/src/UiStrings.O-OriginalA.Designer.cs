public partial class UiStrings {

    public static string Res_OccupiedAndUnusable {
        get {
            return ResourceManager.GetString("Res_OccupiedAndUnusable", resourceCulture);
        }
    }

    public static string Res_OfficialWebsite {
        get {
            return ResourceManager.GetString("Res_OfficialWebsite", resourceCulture);
        }
    }

    public static string Res_OffsetScale {
        get {
            return ResourceManager.GetString("Res_OffsetScale", resourceCulture);
        }
    }

    public static string Res_OffshoreRMB {
        get {
            return ResourceManager.GetString("Res_OffshoreRMB", resourceCulture);
        }
    }

    public static string Res_OffSiteBulkOrderImportInstructions {
        get {
            return ResourceManager.GetString("Res_OffSiteBulkOrderImportInstructions", resourceCulture);
        }
    }

    public static string Res_OKTheQuotationServerIsConnectedNormally {
        get {
            return ResourceManager.GetString("Res_OKTheQuotationServerIsConnectedNormally", resourceCulture);
        }
    }

    public static string Res_OKTheTransactionServerIsConnectedNormally {
        get {
            return ResourceManager.GetString("Res_OKTheTransactionServerIsConnectedNormally", resourceCulture);
        }
    }

    public static string Res_OldPasswordIsWrong {
        get {
            return ResourceManager.GetString("Res_OldPasswordIsWrong", resourceCulture);
        }
    }

    public static string Res_One {
        get {
            return ResourceManager.GetString("Res_One", resourceCulture);
        }
    }

    public static string Res_OneClickAgreement {
        get {
            return ResourceManager.GetString("Res_OneClickAgreement", resourceCulture);
        }
    }

    public static string Res_OneClickClearance {
        get {
            return ResourceManager.GetString("Res_OneClickClearance", resourceCulture);
        }
    }

    public static string Res_OneClickCollateralPurchase {
        get {
            return ResourceManager.GetString("Res_OneClickCollateralPurchase", resourceCulture);
        }
    }

    public static string Res_OneClickExtension {
        get {
            return ResourceManager.GetString("Res_OneClickExtension", resourceCulture);
        }
    }

    public static string Res_OneClickPurchaseAndReturnOfBonds {
        get {
            return ResourceManager.GetString("Res_OneClickPurchaseAndReturnOfBonds", resourceCulture);
        }
    }

    public static string Res_OneRedemptionUnit {
        get {
            return ResourceManager.GetString("Res_OneRedemptionUnit", resourceCulture);
        }
    }

    public static string Res_OnlineVoting {
        get {
            return ResourceManager.GetString("Res_OnlineVoting", resourceCulture);
        }
    }

    public static string Res_OnlyAllowSubscription {
        get {
            return ResourceManager.GetString("Res_OnlyAllowSubscription", resourceCulture);
        }
    }

    public static string Res_OnlyBuyOpenPositionsAndSellClosePositions {
        get {
            return ResourceManager.GetString("Res_OnlyBuyOpenPositionsAndSellClosePositions", resourceCulture);
        }
    }

    public static string Res_OnlyComponentStocksWithSellReserveAreNotSold {
        get {
            return ResourceManager.GetString("Res_OnlyComponentStocksWithSellReserveAreNotSold", resourceCulture);
        }
    }

    public static string Res_OnlyDisplayMasterOrdersWithErrorMessages {
        get {
            return ResourceManager.GetString("Res_OnlyDisplayMasterOrdersWithErrorMessages", resourceCulture);
        }
    }

    public static string Res_OnlyForFuturesUnderlying {
        get {
            return ResourceManager.GetString("Res_OnlyForFuturesUnderlying", resourceCulture);
        }
    }

    public static string Res_OnlyReportsTheStartAndEndStatusOfTheOrder {
        get {
            return ResourceManager.GetString("Res_OnlyReportsTheStartAndEndStatusOfTheOrder", resourceCulture);
        }
    }

    public static string Res_OnlyRunningInstancesCanBeStoppedThereAreNoRunningInstancesInThis {
        get {
            return ResourceManager.GetString("Res_OnlyRunningInstancesCanBeStoppedThereAreNoRunningInstancesInThis", resourceCulture);
        }
    }

    public static string Res_OnlyShowImportantInformation {
        get {
            return ResourceManager.GetString("Res_OnlyShowImportantInformation", resourceCulture);
        }
    }

    public static string Res_OnlyShowTheErrorInstrcution {
        get {
            return ResourceManager.GetString("Res_OnlyShowTheErrorInstrcution", resourceCulture);
        }
    }

    public static string Res_OnlyTheArbitrageRecordsOfTheSameFuturesContractAndBasketCanBe {
        get {
            return ResourceManager.GetString("Res_OnlyTheArbitrageRecordsOfTheSameFuturesContractAndBasketCanBe", resourceCulture);
        }
    }

    public static string Res_OnlyTheArbitrageRecordsOfTheSameFuturesContractAndTrackingIndex {
        get {
            return ResourceManager.GetString("Res_OnlyTheArbitrageRecordsOfTheSameFuturesContractAndTrackingIndex", resourceCulture);
        }
    }

    public static string Res_OnlyTheArbitrageRecordsOfTheSameFuturesContractCanBeExtendedIn {
        get {
            return ResourceManager.GetString("Res_OnlyTheArbitrageRecordsOfTheSameFuturesContractCanBeExtendedIn", resourceCulture);
        }
    }

    public static string Res_OnlyTheFastVersionAndTordavexHasValue {
        get {
            return ResourceManager.GetString("Res_OnlyTheFastVersionAndTordavexHasValue", resourceCulture);
        }
    }

    public static string Res_OnlyTheFastVersionHasValue {
        get {
            return ResourceManager.GetString("Res_OnlyTheFastVersionHasValue", resourceCulture);
        }
    }

    public static string Res_OnlyTheInstancesThatHaveNotBeenStartedCanBeDeletedThereAreNo {
        get {
            return ResourceManager.GetString("Res_OnlyTheInstancesThatHaveNotBeenStartedCanBeDeletedThereAreNo", resourceCulture);
        }
    }

    public static string Res_OnlyTheLimitedPriceCanBeUsedForTheConsignment {
        get {
            return ResourceManager.GetString("Res_OnlyTheLimitedPriceCanBeUsedForTheConsignment", resourceCulture);
        }
    }

    public static string Res_OnlyThoseInstancesThatHaveNotBeenStartedNeedToBeStartedThereAre {
        get {
            return ResourceManager.GetString("Res_OnlyThoseInstancesThatHaveNotBeenStartedNeedToBeStartedThereAre", resourceCulture);
        }
    }

    public static string Res_OnTheSameDayMultiplePositionsWereFrozen {
        get {
            return ResourceManager.GetString("Res_OnTheSameDayMultiplePositionsWereFrozen", resourceCulture);
        }
    }

    public static string Res_OnTheSameDayTheEmptyWarehouseWasFrozen {
        get {
            return ResourceManager.GetString("Res_OnTheSameDayTheEmptyWarehouseWasFrozen", resourceCulture);
        }
    }

    public static string Res_OnTop {
        get {
            return ResourceManager.GetString("Res_OnTop", resourceCulture);
        }
    }

    public static string Res_Open {
        get {
            return ResourceManager.GetString("Res_Open", resourceCulture);
        }
    }

    public static string Res_Open_ZhanKai {
        get {
            return ResourceManager.GetString("Res_Open_ZhanKai", resourceCulture);
        }
    }

    public static string Res_Openaccountbalance {
        get {
            return ResourceManager.GetString("Res_Openaccountbalance", resourceCulture);
        }
    }

    public static string Res_OpenBalance {
        get {
            return ResourceManager.GetString("Res_OpenBalance", resourceCulture);
        }
    }

    public static string Res_OpenBuyCloseSell {
        get {
            return ResourceManager.GetString("Res_OpenBuyCloseSell", resourceCulture);
        }
    }

    public static string Res_OpenCloseFlag {
        get {
            return ResourceManager.GetString("Res_OpenCloseFlag", resourceCulture);
        }
    }

    public static string Res_OpenEmptyWarehouseOnTheSameDay {
        get {
            return ResourceManager.GetString("Res_OpenEmptyWarehouseOnTheSameDay", resourceCulture);
        }
    }

    public static string Res_OpenEndFunds {
        get {
            return ResourceManager.GetString("Res_OpenEndFunds", resourceCulture);
        }
    }

    public static string Res_OpeningBasis {
        get {
            return ResourceManager.GetString("Res_OpeningBasis", resourceCulture);
        }
    }

    public static string Res_OpeningFailed {
        get {
            return ResourceManager.GetString("Res_OpeningFailed", resourceCulture);
        }
    }

    public static string Res_OpeningHasBeenReturned {
        get {
            return ResourceManager.GetString("Res_OpeningHasBeenReturned", resourceCulture);
        }
    }

    public static string Res_OpeningMargin {
        get {
            return ResourceManager.GetString("Res_OpeningMargin", resourceCulture);
        }
    }

    public static string Res_OpeningPosition {
        get {
            return ResourceManager.GetString("Res_OpeningPosition", resourceCulture);
        }
    }

    public static string Res_OpeningPosition_JinKaiCangChiCangLiang {
        get {
            return ResourceManager.GetString("Res_OpeningPosition_JinKaiCangChiCangLiang", resourceCulture);
        }
    }

    public static string Res_OpeningPositionRatio_Percentage {
        get {
            return ResourceManager.GetString("Res_OpeningPositionRatio_Percentage", resourceCulture);
        }
    }

    public static string Res_OpeningPrice {
        get {
            return ResourceManager.GetString("Res_OpeningPrice", resourceCulture);
        }
    }

    public static string Res_OpeningPrice_JinKai {
        get {
            return ResourceManager.GetString("Res_OpeningPrice_JinKai", resourceCulture);
        }
    }

    public static string Res_OpeningPriceClosingPriceAndSpreadPercentagePriceMustBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_OpeningPriceClosingPriceAndSpreadPercentagePriceMustBeGreaterThan0", resourceCulture);
        }
    }

    public static string Res_OpeningPriceClosingPriceAndSpreadPriceMustBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_OpeningPriceClosingPriceAndSpreadPriceMustBeGreaterThan0", resourceCulture);
        }
    }

    public static string Res_OpeningTime1 {
        get {
            return ResourceManager.GetString("Res_OpeningTime1", resourceCulture);
        }
    }

    public static string Res_OpeningTime2 {
        get {
            return ResourceManager.GetString("Res_OpeningTime2", resourceCulture);
        }
    }

    public static string Res_OpeningTime3 {
        get {
            return ResourceManager.GetString("Res_OpeningTime3", resourceCulture);
        }
    }

    public static string Res_OpeningTime4 {
        get {
            return ResourceManager.GetString("Res_OpeningTime4", resourceCulture);
        }
    }

    public static string Res_OpeningTriggerBasis {
        get {
            return ResourceManager.GetString("Res_OpeningTriggerBasis", resourceCulture);
        }
    }

    public static string Res_OpenInterest {
        get {
            return ResourceManager.GetString("Res_OpenInterest", resourceCulture);
        }
    }

    public static string Res_OpenMore {
        get {
            return ResourceManager.GetString("Res_OpenMore", resourceCulture);
        }
    }

    public static string Res_OpenMultiplePositionsOnTheSameDay {
        get {
            return ResourceManager.GetString("Res_OpenMultiplePositionsOnTheSameDay", resourceCulture);
        }
    }

    public static string Res_OpenPartialReturn {
        get {
            return ResourceManager.GetString("Res_OpenPartialReturn", resourceCulture);
        }
    }

    public static string Res_OpenPosition {
        get {
            return ResourceManager.GetString("Res_OpenPosition", resourceCulture);
        }
    }

    public static string Res_OpenPositionAndEnable {
        get {
            return ResourceManager.GetString("Res_OpenPositionAndEnable", resourceCulture);
        }
    }

    public static string Res_OpenPositionCompleted {
        get {
            return ResourceManager.GetString("Res_OpenPositionCompleted", resourceCulture);
        }
    }

    public static string Res_OpenPositionNotReturned {
        get {
            return ResourceManager.GetString("Res_OpenPositionNotReturned", resourceCulture);
        }
    }

    public static string Res_OpenPositionPendingToEnable {
        get {
            return ResourceManager.GetString("Res_OpenPositionPendingToEnable", resourceCulture);
        }
    }

    public static string Res_OpenPositionPurchase {
        get {
            return ResourceManager.GetString("Res_OpenPositionPurchase", resourceCulture);
        }
    }

    public static string Res_OpenPositionToday {
        get {
            return ResourceManager.GetString("Res_OpenPositionToday", resourceCulture);
        }
    }

    public static string Res_OpenQuickTradeWindow {
        get {
            return ResourceManager.GetString("Res_OpenQuickTradeWindow", resourceCulture);
        }
    }

    public static string Res_OpenTheFile {
        get {
            return ResourceManager.GetString("Res_OpenTheFile", resourceCulture);
        }
    }

    public static string Res_OpenTheFile_DaKaiGaiWenJian {
        get {
            return ResourceManager.GetString("Res_OpenTheFile_DaKaiGaiWenJian", resourceCulture);
        }
    }

    public static string Res_OpenToBeScannedAutomatically {
        get {
            return ResourceManager.GetString("Res_OpenToBeScannedAutomatically", resourceCulture);
        }
    }

    public static string Res_Operate {
        get {
            return ResourceManager.GetString("Res_Operate", resourceCulture);
        }
    }

    public static string Res_OperateType {
        get {
            return ResourceManager.GetString("Res_OperateType", resourceCulture);
        }
    }

    public static string Res_OperateTypeException {
        get {
            return ResourceManager.GetString("Res_OperateTypeException", resourceCulture);
        }
    }

    public static string Res_OperatingTime {
        get {
            return ResourceManager.GetString("Res_OperatingTime", resourceCulture);
        }
    }

    public static string Res_OperationDate {
        get {
            return ResourceManager.GetString("Res_OperationDate", resourceCulture);
        }
    }

    public static string Res_OperationShares {
        get {
            return ResourceManager.GetString("Res_OperationShares", resourceCulture);
        }
    }

    public static string Res_OperatorAcct {
        get {
            return ResourceManager.GetString("Res_OperatorAcct", resourceCulture);
        }
    }

    public static string Res_OperatorLogin {
        get {
            return ResourceManager.GetString("Res_OperatorLogin", resourceCulture);
        }
    }

    public static string Res_OperatorNo {
        get {
            return ResourceManager.GetString("Res_OperatorNo", resourceCulture);
        }
    }

    public static string Res_Oppose {
        get {
            return ResourceManager.GetString("Res_Oppose", resourceCulture);
        }
    }

    public static string Res_OppositeSeatCode {
        get {
            return ResourceManager.GetString("Res_OppositeSeatCode", resourceCulture);
        }
    }

    public static string Res_OppositeShareholderCode {
        get {
            return ResourceManager.GetString("Res_OppositeShareholderCode", resourceCulture);
        }
    }

    public static string Res_Optional {
        get {
            return ResourceManager.GetString("Res_Optional", resourceCulture);
        }
    }

    public static string Res_OptionalShares {
        get {
            return ResourceManager.GetString("Res_OptionalShares", resourceCulture);
        }
    }

    public static string Res_OptionalSharesManagement {
        get {
            return ResourceManager.GetString("Res_OptionalSharesManagement", resourceCulture);
        }
    }

    public static string Res_OptionContract {
        get {
            return ResourceManager.GetString("Res_OptionContract", resourceCulture);
        }
    }

    public static string Res_OptionExercise {
        get {
            return ResourceManager.GetString("Res_OptionExercise", resourceCulture);
        }
    }

    public static string Res_OptionHedge {
        get {
            return ResourceManager.GetString("Res_OptionHedge", resourceCulture);
        }
    }

    public static string Res_OptionPortfolioSplit {
        get {
            return ResourceManager.GetString("Res_OptionPortfolioSplit", resourceCulture);
        }
    }

    public static string Res_Options {
        get {
            return ResourceManager.GetString("Res_Options", resourceCulture);
        }
    }

    public static string Res_OptionsAccount {
        get {
            return ResourceManager.GetString("Res_OptionsAccount", resourceCulture);
        }
    }

    public static string Res_OptionsAccountFunds {
        get {
            return ResourceManager.GetString("Res_OptionsAccountFunds", resourceCulture);
        }
    }

    public static string Res_OptionsFutures {
        get {
            return ResourceManager.GetString("Res_OptionsFutures", resourceCulture);
        }
    }

    public static string Res_OptionSingleClose {
        get {
            return ResourceManager.GetString("Res_OptionSingleClose", resourceCulture);
        }
    }

    public static string Res_OptionsOptionalStock {
        get {
            return ResourceManager.GetString("Res_OptionsOptionalStock", resourceCulture);
        }
    }

    public static string Res_OptionsPosition {
        get {
            return ResourceManager.GetString("Res_OptionsPosition", resourceCulture);
        }
    }

    public static string Res_OptionsQuotation {
        get {
            return ResourceManager.GetString("Res_OptionsQuotation", resourceCulture);
        }
    }

    public static string Res_OptionsTrading {
        get {
            return ResourceManager.GetString("Res_OptionsTrading", resourceCulture);
        }
    }

    public static string Res_OptionsTTypeQuotation {
        get {
            return ResourceManager.GetString("Res_OptionsTTypeQuotation", resourceCulture);
        }
    }

    public static string Res_OptionSubcontract {
        get {
            return ResourceManager.GetString("Res_OptionSubcontract", resourceCulture);
        }
    }

    public static string Res_OptionThresholdToolTip {
        get {
            return ResourceManager.GetString("Res_OptionThresholdToolTip", resourceCulture);
        }
    }

    public static string Res_Order {
        get {
            return ResourceManager.GetString("Res_Order", resourceCulture);
        }
    }

    public static string Res_OrderAmount {
        get {
            return ResourceManager.GetString("Res_OrderAmount", resourceCulture);
        }
    }

    public static string Res_OrderAtPriceBottomingRebound {
        get {
            return ResourceManager.GetString("Res_OrderAtPriceBottomingRebound", resourceCulture);
        }
    }

    public static string Res_OrderAtPriceDownTrend {
        get {
            return ResourceManager.GetString("Res_OrderAtPriceDownTrend", resourceCulture);
        }
    }

    public static string Res_OrderAtPriceUpMoreThan {
        get {
            return ResourceManager.GetString("Res_OrderAtPriceUpMoreThan", resourceCulture);
        }
    }

    public static string Res_OrderAtPriceUpTrend {
        get {
            return ResourceManager.GetString("Res_OrderAtPriceUpTrend", resourceCulture);
        }
    }

    public static string Res_OrderAttachmentFile {
        get {
            return ResourceManager.GetString("Res_OrderAttachmentFile", resourceCulture);
        }
    }

    public static string Res_OrderAtThePrice {
        get {
            return ResourceManager.GetString("Res_OrderAtThePrice", resourceCulture);
        }
    }

    public static string Res_OrderByTargetAmountIsNotSupported {
        get {
            return ResourceManager.GetString("Res_OrderByTargetAmountIsNotSupported", resourceCulture);
        }
    }

    public static string Res_OrderCancellationAccumulationHand {
        get {
            return ResourceManager.GetString("Res_OrderCancellationAccumulationHand", resourceCulture);
        }
    }

    public static string Res_OrderData {
        get {
            return ResourceManager.GetString("Res_OrderData", resourceCulture);
        }
    }

    public static string Res_OrderDate {
        get {
            return ResourceManager.GetString("Res_OrderDate", resourceCulture);
        }
    }

    public static string Res_OrderDisplayClosed {
        get {
            return ResourceManager.GetString("Res_OrderDisplayClosed", resourceCulture);
        }
    }

    public static string Res_OrderExport {
        get {
            return ResourceManager.GetString("Res_OrderExport", resourceCulture);
        }
    }

    public static string Res_OrderExport_ShuChuDingDan {
        get {
            return ResourceManager.GetString("Res_OrderExport_ShuChuDingDan", resourceCulture);
        }
    }

    public static string Res_OrderFailed {
        get {
            return ResourceManager.GetString("Res_OrderFailed", resourceCulture);
        }
    }

    public static string Res_OrderFailed_XiaDanShiBai {
        get {
            return ResourceManager.GetString("Res_OrderFailed_XiaDanShiBai", resourceCulture);
        }
    }

    public static string Res_OrderFailure {
        get {
            return ResourceManager.GetString("Res_OrderFailure", resourceCulture);
        }
    }

    public static string Res_OrderFailureCanOnlyCarryOnTheTransactionToTheFund {
        get {
            return ResourceManager.GetString("Res_OrderFailureCanOnlyCarryOnTheTransactionToTheFund", resourceCulture);
        }
    }

    public static string Res_OrderFailureOnlyForOverseasFuturesTrading {
        get {
            return ResourceManager.GetString("Res_OrderFailureOnlyForOverseasFuturesTrading", resourceCulture);
        }
    }

    public static string Res_OrderFlowFailure {
        get {
            return ResourceManager.GetString("Res_OrderFlowFailure", resourceCulture);
        }
    }

    public static string Res_OrderFlowFile {
        get {
            return ResourceManager.GetString("Res_OrderFlowFile", resourceCulture);
        }
    }

    public static string Res_OrderFreeze {
        get {
            return ResourceManager.GetString("Res_OrderFreeze", resourceCulture);
        }
    }

    public static string Res_OrderInformation {
        get {
            return ResourceManager.GetString("Res_OrderInformation", resourceCulture);
        }
    }

    public static string Res_OrderInformationFileMustBeDBFFile {
        get {
            return ResourceManager.GetString("Res_OrderInformationFileMustBeDBFFile", resourceCulture);
        }
    }

    public static string Res_OrderInterval {
        get {
            return ResourceManager.GetString("Res_OrderInterval", resourceCulture);
        }
    }

    public static string Res_OrderIsAlreadyPlaced {
        get {
            return ResourceManager.GetString("Res_OrderIsAlreadyPlaced", resourceCulture);
        }
    }

    public static string Res_OrderListIsEmpty {
        get {
            return ResourceManager.GetString("Res_OrderListIsEmpty", resourceCulture);
        }
    }

    public static string Res_OrderLongAcctOutputTips {
        get {
            return ResourceManager.GetString("Res_OrderLongAcctOutputTips", resourceCulture);
        }
    }

    public static string Res_OrderLotSize {
        get {
            return ResourceManager.GetString("Res_OrderLotSize", resourceCulture);
        }
    }

    public static string Res_OrderLotSizeShouldBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_OrderLotSizeShouldBeGreaterThan0", resourceCulture);
        }
    }

    public static string Res_OrderManualConfirmationTimeout {
        get {
            return ResourceManager.GetString("Res_OrderManualConfirmationTimeout", resourceCulture);
        }
    }

    public static string Res_OrderMode {
        get {
            return ResourceManager.GetString("Res_OrderMode", resourceCulture);
        }
    }

    public static string Res_OrderNo {
        get {
            return ResourceManager.GetString("Res_OrderNo", resourceCulture);
        }
    }

    public static string Res_OrderNoOTC {
        get {
            return ResourceManager.GetString("Res_OrderNoOTC", resourceCulture);
        }
    }

    public static string Res_OrderNumber_DingDanHao {
        get {
            return ResourceManager.GetString("Res_OrderNumber_DingDanHao", resourceCulture);
        }
    }

    public static string Res_OrderOnArrivalEstimatedTotalOver {
        get {
            return ResourceManager.GetString("Res_OrderOnArrivalEstimatedTotalOver", resourceCulture);
        }
    }

    public static string Res_OrderOutputDescriptionDocument {
        get {
            return ResourceManager.GetString("Res_OrderOutputDescriptionDocument", resourceCulture);
        }
    }

    public static string Res_OrderParameters1 {
        get {
            return ResourceManager.GetString("Res_OrderParameters1", resourceCulture);
        }
    }

    public static string Res_OrderParameters2 {
        get {
            return ResourceManager.GetString("Res_OrderParameters2", resourceCulture);
        }
    }

    public static string Res_OrderParametersOneAndTwoMustBeSetBeforeTheyCanBeSaved {
        get {
            return ResourceManager.GetString("Res_OrderParametersOneAndTwoMustBeSetBeforeTheyCanBeSaved", resourceCulture);
        }
    }

    public static string Res_OrderPlaced {
        get {
            return ResourceManager.GetString("Res_OrderPlaced", resourceCulture);
        }
    }

    public static string Res_OrderPoint {
        get {
            return ResourceManager.GetString("Res_OrderPoint", resourceCulture);
        }
    }

    public static string Res_OrderPrice {
        get {
            return ResourceManager.GetString("Res_OrderPrice", resourceCulture);
        }
    }

    public static string Res_OrderPrice_XiaDanJia {
        get {
            return ResourceManager.GetString("Res_OrderPrice_XiaDanJia", resourceCulture);
        }
    }

    public static string Res_OrderPrice_XiaDanJiaGe {
        get {
            return ResourceManager.GetString("Res_OrderPrice_XiaDanJiaGe", resourceCulture);
        }
    }

    public static string Res_OrderPriceAdjustmentPlaceOrderByUsingLimitUpPriceIfTheOrderPrice {
        get {
            return ResourceManager.GetString("Res_OrderPriceAdjustmentPlaceOrderByUsingLimitUpPriceIfTheOrderPrice", resourceCulture);
        }
    }

    public static string Res_OrderPriceType {
        get {
            return ResourceManager.GetString("Res_OrderPriceType", resourceCulture);
        }
    }

    public static string Res_OrderPriceTypes {
        get {
            return ResourceManager.GetString("Res_OrderPriceTypes", resourceCulture);
        }
    }

    public static string Res_OrderQty {
        get {
            return ResourceManager.GetString("Res_OrderQty", resourceCulture);
        }
    }

    public static string Res_OrderQuantity {
        get {
            return ResourceManager.GetString("Res_OrderQuantity", resourceCulture);
        }
    }

    public static string Res_OrderQuantity_WeiTuoLiang {
        get {
            return ResourceManager.GetString("Res_OrderQuantity_WeiTuoLiang", resourceCulture);
        }
    }

    public static string Res_OrderQuantity_XiaDanLiang {
        get {
            return ResourceManager.GetString("Res_OrderQuantity_XiaDanLiang", resourceCulture);
        }
    }

    public static string Res_OrderQuantity_XiaDanShuLiang {
        get {
            return ResourceManager.GetString("Res_OrderQuantity_XiaDanShuLiang", resourceCulture);
        }
    }

    public static string Res_OrderQuantityMustBeGreaterThanZero {
        get {
            return ResourceManager.GetString("Res_OrderQuantityMustBeGreaterThanZero", resourceCulture);
        }
    }

    public static string Res_OrderQuantityOfAllConstituentStocksAre0 {
        get {
            return ResourceManager.GetString("Res_OrderQuantityOfAllConstituentStocksAre0", resourceCulture);
        }
    }

    public static string Res_OrderQueryIntervalSeconds {
        get {
            return ResourceManager.GetString("Res_OrderQueryIntervalSeconds", resourceCulture);
        }
    }

    public static string Res_OrderRecord {
        get {
            return ResourceManager.GetString("Res_OrderRecord", resourceCulture);
        }
    }

    public static string Res_OrdersItems {
        get {
            return ResourceManager.GetString("Res_OrdersItems", resourceCulture);
        }
    }

    public static string Res_OrdersPlacedByTheAmountMayExceedTheTargetAmountOrNotReachTheTargetAmount {
        get {
            return ResourceManager.GetString("Res_OrdersPlacedByTheAmountMayExceedTheTargetAmountOrNotReachTheTargetAmount", resourceCulture);
        }
    }

    public static string Res_OrderStatus {
        get {
            return ResourceManager.GetString("Res_OrderStatus", resourceCulture);
        }
    }

    public static string Res_OrderStatus_DingDanZhuangTai {
        get {
            return ResourceManager.GetString("Res_OrderStatus_DingDanZhuangTai", resourceCulture);
        }
    }

    public static string Res_OrderSummary {
        get {
            return ResourceManager.GetString("Res_OrderSummary", resourceCulture);
        }
    }

    public static string Res_OrdersUnderAnalysis {
        get {
            return ResourceManager.GetString("Res_OrdersUnderAnalysis", resourceCulture);
        }
    }

    public static string Res_OrdersWhoseOrderTimeIsGreaterThanThisTimeWillBeSummarized {
        get {
            return ResourceManager.GetString("Res_OrdersWhoseOrderTimeIsGreaterThanThisTimeWillBeSummarized", resourceCulture);
        }
    }

    public static string Res_OrderTheRemainingQuantity {
        get {
            return ResourceManager.GetString("Res_OrderTheRemainingQuantity", resourceCulture);
        }
    }

    public static string Res_OrderTheRemainingQuantity_ShengYuLiangXiaDan {
        get {
            return ResourceManager.GetString("Res_OrderTheRemainingQuantity_ShengYuLiangXiaDan", resourceCulture);
        }
    }

    public static string Res_OrderTime {
        get {
            return ResourceManager.GetString("Res_OrderTime", resourceCulture);
        }
    }

    public static string Res_OrderTime_XiaDanShiJian {
        get {
            return ResourceManager.GetString("Res_OrderTime_XiaDanShiJian", resourceCulture);
        }
    }

    public static string Res_OrderTimeoutCatServerDidNotReturnResultsOrTaskException {
        get {
            return ResourceManager.GetString("Res_OrderTimeoutCatServerDidNotReturnResultsOrTaskException", resourceCulture);
        }
    }

    public static string Res_OrderType {
        get {
            return ResourceManager.GetString("Res_OrderType", resourceCulture);
        }
    }

    public static string Res_OrderTypeException {
        get {
            return ResourceManager.GetString("Res_OrderTypeException", resourceCulture);
        }
    }

    public static string Res_OrderUpdatePlaySound {
        get {
            return ResourceManager.GetString("Res_OrderUpdatePlaySound", resourceCulture);
        }
    }

    public static string Res_OrderWithRemainingAmount {
        get {
            return ResourceManager.GetString("Res_OrderWithRemainingAmount", resourceCulture);
        }
    }

    public static string Res_OrderWorkflowFileMustBeDBFFile {
        get {
            return ResourceManager.GetString("Res_OrderWorkflowFileMustBeDBFFile", resourceCulture);
        }
    }

    public static string Res_Ordinary {
        get {
            return ResourceManager.GetString("Res_Ordinary", resourceCulture);
        }
    }

    public static string Res_OrdinaryAccountCannotBeEmpty {
        get {
            return ResourceManager.GetString("Res_OrdinaryAccountCannotBeEmpty", resourceCulture);
        }
    }

    public static string Res_OrdinaryAccountTypeCannotBeEmpty {
        get {
            return ResourceManager.GetString("Res_OrdinaryAccountTypeCannotBeEmpty", resourceCulture);
        }
    }

    public static string Res_OrdinaryFinancingReturn {
        get {
            return ResourceManager.GetString("Res_OrdinaryFinancingReturn", resourceCulture);
        }
    }

    public static string Res_OrdinaryMotion {
        get {
            return ResourceManager.GetString("Res_OrdinaryMotion", resourceCulture);
        }
    }

    public static string Res_OrdinarySecuritiesLendingReturn {
        get {
            return ResourceManager.GetString("Res_OrdinarySecuritiesLendingReturn", resourceCulture);
        }
    }

    public static string Res_OrdinaryTrading {
        get {
            return ResourceManager.GetString("Res_OrdinaryTrading", resourceCulture);
        }
    }

    public static string Res_OriginalAutomaticExtensionDays {
        get {
            return ResourceManager.GetString("Res_OriginalAutomaticExtensionDays", resourceCulture);
        }
    }

    public static string Res_OriginalAutomaticExtensionLabel {
        get {
            return ResourceManager.GetString("Res_OriginalAutomaticExtensionLabel", resourceCulture);
        }
    }
}
