public partial class UiStrings {

    public static string Res_Buy5 {
        get {
            return ResourceManager.GetString("Res_Buy5", resourceCulture);
        }
    }

    public static string Res_Buy5_NumberUpper {
        get {
            return ResourceManager.GetString("Res_Buy5_NumberUpper", resourceCulture);
        }
    }

    public static string Res_Buy6 {
        get {
            return ResourceManager.GetString("Res_Buy6", resourceCulture);
        }
    }

    public static string Res_Buy7 {
        get {
            return ResourceManager.GetString("Res_Buy7", resourceCulture);
        }
    }

    public static string Res_Buy8 {
        get {
            return ResourceManager.GetString("Res_Buy8", resourceCulture);
        }
    }

    public static string Res_Buy9 {
        get {
            return ResourceManager.GetString("Res_Buy9", resourceCulture);
        }
    }

    public static string Res_Buyandturnintostatus {
        get {
            return ResourceManager.GetString("Res_Buyandturnintostatus", resourceCulture);
        }
    }

    public static string Res_BuyBackPriceCap {
        get {
            return ResourceManager.GetString("Res_BuyBackPriceCap", resourceCulture);
        }
    }

    public static string Res_BuybackVolume {
        get {
            return ResourceManager.GetString("Res_BuybackVolume", resourceCulture);
        }
    }

    public static string Res_Buybackvolumecannotbegreaterthanthetargetvolume {
        get {
            return ResourceManager.GetString("Res_Buybackvolumecannotbegreaterthanthetargetvolume", resourceCulture);
        }
    }

    public static string Res_Buybackvolumemustbegreaterthanzero {
        get {
            return ResourceManager.GetString("Res_Buybackvolumemustbegreaterthanzero", resourceCulture);
        }
    }

    public static string Res_BuyCloseOut {
        get {
            return ResourceManager.GetString("Res_BuyCloseOut", resourceCulture);
        }
    }

    public static string Res_BuyCoverCallToClosePosition {
        get {
            return ResourceManager.GetString("Res_BuyCoverCallToClosePosition", resourceCulture);
        }
    }

    public static string Res_BuyDirection2AutoSwitchHint {
        get {
            return ResourceManager.GetString("Res_BuyDirection2AutoSwitchHint", resourceCulture);
        }
    }

    public static string Res_BuyEntrust {
        get {
            return ResourceManager.GetString("Res_BuyEntrust", resourceCulture);
        }
    }

    public static string Res_BuyETF {
        get {
            return ResourceManager.GetString("Res_BuyETF", resourceCulture);
        }
    }

    public static string Res_BuyFillAmount {
        get {
            return ResourceManager.GetString("Res_BuyFillAmount", resourceCulture);
        }
    }

    public static string Res_BuyFillQuantity {
        get {
            return ResourceManager.GetString("Res_BuyFillQuantity", resourceCulture);
        }
    }

    public static string Res_BuyInBulk {
        get {
            return ResourceManager.GetString("Res_BuyInBulk", resourceCulture);
        }
    }

    public static string Res_BuyingAndReturningBonds {
        get {
            return ResourceManager.GetString("Res_BuyingAndReturningBonds", resourceCulture);
        }
    }

    public static string Res_BuyingCoverCallToClosePositionMustBeCallOption {
        get {
            return ResourceManager.GetString("Res_BuyingCoverCallToClosePositionMustBeCallOption", resourceCulture);
        }
    }

    public static string Res_BuyingDirection {
        get {
            return ResourceManager.GetString("Res_BuyingDirection", resourceCulture);
        }
    }

    public static string Res_BuyingPlate {
        get {
            return ResourceManager.GetString("Res_BuyingPlate", resourceCulture);
        }
    }

    public static string Res_BuyingPortfolioWithSpecifiedAmount {
        get {
            return ResourceManager.GetString("Res_BuyingPortfolioWithSpecifiedAmount", resourceCulture);
        }
    }

    public static string Res_BuyingRate {
        get {
            return ResourceManager.GetString("Res_BuyingRate", resourceCulture);
        }
    }

    public static string Res_BuyingType {
        get {
            return ResourceManager.GetString("Res_BuyingType", resourceCulture);
        }
    }

    public static string Res_BuyLeverageIndex {
        get {
            return ResourceManager.GetString("Res_BuyLeverageIndex", resourceCulture);
        }
    }

    public static string Res_BuyLimit {
        get {
            return ResourceManager.GetString("Res_BuyLimit", resourceCulture);
        }
    }

    public static string Res_BuyMeansTheHighestPriceHigherThanTheHighestPriceWillNotBuySell {
        get {
            return ResourceManager.GetString("Res_BuyMeansTheHighestPriceHigherThanTheHighestPriceWillNotBuySell", resourceCulture);
        }
    }

    public static string Res_BuyOne {
        get {
            return ResourceManager.GetString("Res_BuyOne", resourceCulture);
        }
    }

    public static string Res_BuyOnePriceFloatingUp1Tick_NumberUpper {
        get {
            return ResourceManager.GetString("Res_BuyOnePriceFloatingUp1Tick_NumberUpper", resourceCulture);
        }
    }

    public static string Res_BuyOnePriceFloatingUp2Ticks_NumberUpper {
        get {
            return ResourceManager.GetString("Res_BuyOnePriceFloatingUp2Ticks_NumberUpper", resourceCulture);
        }
    }

    public static string Res_BuyOnePriceFloatingUp3Ticks_NumberUpper {
        get {
            return ResourceManager.GetString("Res_BuyOnePriceFloatingUp3Ticks_NumberUpper", resourceCulture);
        }
    }

    public static string Res_BuyOrder {
        get {
            return ResourceManager.GetString("Res_BuyOrder", resourceCulture);
        }
    }

    public static string Res_BuyOrSellETFSectorsMinIntervalTips {
        get {
            return ResourceManager.GetString("Res_BuyOrSellETFSectorsMinIntervalTips", resourceCulture);
        }
    }

    public static string Res_BuyPrice {
        get {
            return ResourceManager.GetString("Res_BuyPrice", resourceCulture);
        }
    }

    public static string Res_BuyQuantityShouldBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_BuyQuantityShouldBeGreaterThan0", resourceCulture);
        }
    }

    public static string Res_BuySellDirection {
        get {
            return ResourceManager.GetString("Res_BuySellDirection", resourceCulture);
        }
    }

    public static string Res_BuySide {
        get {
            return ResourceManager.GetString("Res_BuySide", resourceCulture);
        }
    }

    public static string Res_BuySpread {
        get {
            return ResourceManager.GetString("Res_BuySpread", resourceCulture);
        }
    }

    public static string Res_BuyStock {
        get {
            return ResourceManager.GetString("Res_BuyStock", resourceCulture);
        }
    }

    public static string Res_BuyStop {
        get {
            return ResourceManager.GetString("Res_BuyStop", resourceCulture);
        }
    }

    public static string Res_BuyToday {
        get {
            return ResourceManager.GetString("Res_BuyToday", resourceCulture);
        }
    }

    public static string Res_BuyUnsatisfied_Format {
        get {
            return ResourceManager.GetString("Res_BuyUnsatisfied_Format", resourceCulture);
        }
    }

    public static string Res_BuyUnsatisfiedQty_Format {
        get {
            return ResourceManager.GetString("Res_BuyUnsatisfiedQty_Format", resourceCulture);
        }
    }

    public static string Res_BuyUnsatisfiedZDF_Format {
        get {
            return ResourceManager.GetString("Res_BuyUnsatisfiedZDF_Format", resourceCulture);
        }
    }

    public static string Res_BuyVolume {
        get {
            return ResourceManager.GetString("Res_BuyVolume", resourceCulture);
        }
    }

    public static string Res_BuyWithSweep {
        get {
            return ResourceManager.GetString("Res_BuyWithSweep", resourceCulture);
        }
    }

    public static string Res_ByFuturesVarietyIfCheckedOnlyTheSetFuturesVarietyWillTakeEffect {
        get {
            return ResourceManager.GetString("Res_ByFuturesVarietyIfCheckedOnlyTheSetFuturesVarietyWillTakeEffect", resourceCulture);
        }
    }

    public static string Res_ByPercentage {
        get {
            return ResourceManager.GetString("Res_ByPercentage", resourceCulture);
        }
    }

    public static string Res_ByPositionRatio {
        get {
            return ResourceManager.GetString("Res_ByPositionRatio", resourceCulture);
        }
    }

    public static string Res_ByTradeAccountIfNotCheckedAllTradeAccountsBecomeEffective {
        get {
            return ResourceManager.GetString("Res_ByTradeAccountIfNotCheckedAllTradeAccountsBecomeEffective", resourceCulture);
        }
    }

    public static string Res_ByValue {
        get {
            return ResourceManager.GetString("Res_ByValue", resourceCulture);
        }
    }

    public static string Res_ByVolume {
        get {
            return ResourceManager.GetString("Res_ByVolume", resourceCulture);
        }
    }

    public static string Res_CachingClientIdAnExceptionOccurredInTheIdThread {
        get {
            return ResourceManager.GetString("Res_CachingClientIdAnExceptionOccurredInTheIdThread", resourceCulture);
        }
    }

    public static string Res_CaculationOfPriceSpread {
        get {
            return ResourceManager.GetString("Res_CaculationOfPriceSpread", resourceCulture);
        }
    }

    public static string Res_CalendarSpreadArbitrage {
        get {
            return ResourceManager.GetString("Res_CalendarSpreadArbitrage", resourceCulture);
        }
    }

    public static string Res_Call {
        get {
            return ResourceManager.GetString("Res_Call", resourceCulture);
        }
    }

    public static string Res_CallAccount {
        get {
            return ResourceManager.GetString("Res_CallAccount", resourceCulture);
        }
    }

    public static string Res_CallAuction {
        get {
            return ResourceManager.GetString("Res_CallAuction", resourceCulture);
        }
    }

    public static string Res_CallCode {
        get {
            return ResourceManager.GetString("Res_CallCode", resourceCulture);
        }
    }

    public static string Res_CallTargetQuantity {
        get {
            return ResourceManager.GetString("Res_CallTargetQuantity", resourceCulture);
        }
    }

    public static string Res_CallUnderlying {
        get {
            return ResourceManager.GetString("Res_CallUnderlying", resourceCulture);
        }
    }

    public static string Res_CallVolume {
        get {
            return ResourceManager.GetString("Res_CallVolume", resourceCulture);
        }
    }

    public static string Res_Can {
        get {
            return ResourceManager.GetString("Res_Can", resourceCulture);
        }
    }

    public static string Res_CanAddSelfOwnedFundsToTheWarehouse {
        get {
            return ResourceManager.GetString("Res_CanAddSelfOwnedFundsToTheWarehouse", resourceCulture);
        }
    }

    public static string Res_CanadianDollar {
        get {
            return ResourceManager.GetString("Res_CanadianDollar", resourceCulture);
        }
    }

    public static string Res_CanBeUsedToday {
        get {
            return ResourceManager.GetString("Res_CanBeUsedToday", resourceCulture);
        }
    }

    public static string Res_CanBeUsedYesterday {
        get {
            return ResourceManager.GetString("Res_CanBeUsedYesterday", resourceCulture);
        }
    }

    public static string Res_CanBeWithdrawnToday {
        get {
            return ResourceManager.GetString("Res_CanBeWithdrawnToday", resourceCulture);
        }
    }

    public static string Res_CanBuy {
        get {
            return ResourceManager.GetString("Res_CanBuy", resourceCulture);
        }
    }

    public static string Res_Cancel {
        get {
            return ResourceManager.GetString("Res_Cancel", resourceCulture);
        }
    }

    public static string Res_Cancel_KeChe {
        get {
            return ResourceManager.GetString("Res_Cancel_KeChe", resourceCulture);
        }
    }

    public static string Res_CancelAll {
        get {
            return ResourceManager.GetString("Res_CancelAll", resourceCulture);
        }
    }

    public static string Res_CancelAll_QuanBuQuXiao {
        get {
            return ResourceManager.GetString("Res_CancelAll_QuanBuQuXiao", resourceCulture);
        }
    }

    public static string Res_CancelAllOpenOrders {
        get {
            return ResourceManager.GetString("Res_CancelAllOpenOrders", resourceCulture);
        }
    }

    public static string Res_CancelAllOrders {
        get {
            return ResourceManager.GetString("Res_CancelAllOrders", resourceCulture);
        }
    }

    public static string Res_CancelBackhandTradingMonitoring {
        get {
            return ResourceManager.GetString("Res_CancelBackhandTradingMonitoring", resourceCulture);
        }
    }

    public static string Res_CancelBuy {
        get {
            return ResourceManager.GetString("Res_CancelBuy", resourceCulture);
        }
    }

    public static string Res_CancelingLogin_Ellipsis {
        get {
            return ResourceManager.GetString("Res_CancelingLogin_Ellipsis", resourceCulture);
        }
    }

    public static string Res_CancelInstruction {
        get {
            return ResourceManager.GetString("Res_CancelInstruction", resourceCulture);
        }
    }

    public static string Res_CancellationDeclarationRatio {
        get {
            return ResourceManager.GetString("Res_CancellationDeclarationRatio", resourceCulture);
        }
    }

    public static string Res_CancellationError {
        get {
            return ResourceManager.GetString("Res_CancellationError", resourceCulture);
        }
    }

    public static string Res_CancellationFailedPleaseTryAgainLaterErrorMessage {
        get {
            return ResourceManager.GetString("Res_CancellationFailedPleaseTryAgainLaterErrorMessage", resourceCulture);
        }
    }

    public static string Res_CancellationOfTenderOffer {
        get {
            return ResourceManager.GetString("Res_CancellationOfTenderOffer", resourceCulture);
        }
    }

    public static string Res_CancellationOfTheRemainingTransactionImmediately {
        get {
            return ResourceManager.GetString("Res_CancellationOfTheRemainingTransactionImmediately", resourceCulture);
        }
    }

    public static string Res_CancellationRate {
        get {
            return ResourceManager.GetString("Res_CancellationRate", resourceCulture);
        }
    }

    public static string Res_CancellationRatio {
        get {
            return ResourceManager.GetString("Res_CancellationRatio", resourceCulture);
        }
    }

    public static string Res_CancellationRatio_CheDanBiLu {
        get {
            return ResourceManager.GetString("Res_CancellationRatio_CheDanBiLu", resourceCulture);
        }
    }

    public static string Res_CancellationRequestSubmissionFailedErrorMessage {
        get {
            return ResourceManager.GetString("Res_CancellationRequestSubmissionFailedErrorMessage", resourceCulture);
        }
    }

    public static string Res_CancellationThresholdRatioShouldBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_CancellationThresholdRatioShouldBeGreaterThan0", resourceCulture);
        }
    }

    public static string Res_CancellationTime {
        get {
            return ResourceManager.GetString("Res_CancellationTime", resourceCulture);
        }
    }

    public static string Res_CancellationTimeoutSeconds {
        get {
            return ResourceManager.GetString("Res_CancellationTimeoutSeconds", resourceCulture);
        }
    }

    public static string Res_CancellationTimes {
        get {
            return ResourceManager.GetString("Res_CancellationTimes", resourceCulture);
        }
    }

    public static string Res_CancelledOrder {
        get {
            return ResourceManager.GetString("Res_CancelledOrder", resourceCulture);
        }
    }

    public static string Res_CancelledOrderSupplement {
        get {
            return ResourceManager.GetString("Res_CancelledOrderSupplement", resourceCulture);
        }
    }

    public static string Res_Cancelling {
        get {
            return ResourceManager.GetString("Res_Cancelling", resourceCulture);
        }
    }

    public static string Res_CancelOrder {
        get {
            return ResourceManager.GetString("Res_CancelOrder", resourceCulture);
        }
    }

    public static string Res_CancelOrder_JinXingCheDan {
        get {
            return ResourceManager.GetString("Res_CancelOrder_JinXingCheDan", resourceCulture);
        }
    }

    public static string Res_CancelOrderConfirmation {
        get {
            return ResourceManager.GetString("Res_CancelOrderConfirmation", resourceCulture);
        }
    }

    public static string Res_CancelOrderOrNot {
        get {
            return ResourceManager.GetString("Res_CancelOrderOrNot", resourceCulture);
        }
    }

    public static string Res_CancelReject {
        get {
            return ResourceManager.GetString("Res_CancelReject", resourceCulture);
        }
    }

    public static string Res_CancelRejectFile {
        get {
            return ResourceManager.GetString("Res_CancelRejectFile", resourceCulture);
        }
    }

    public static string Res_CancelSecurityVerification {
        get {
            return ResourceManager.GetString("Res_CancelSecurityVerification", resourceCulture);
        }
    }

    public static string Res_CancelSell {
        get {
            return ResourceManager.GetString("Res_CancelSell", resourceCulture);
        }
    }

    public static string Res_CancelTheBill {
        get {
            return ResourceManager.GetString("Res_CancelTheBill", resourceCulture);
        }
    }

    public static string Res_CancelTheLastOrderInTheCurrentWindow {
        get {
            return ResourceManager.GetString("Res_CancelTheLastOrderInTheCurrentWindow", resourceCulture);
        }
    }

    public static string Res_CancelTheLatestDelegatedOperationInTheOperationInterface {
        get {
            return ResourceManager.GetString("Res_CancelTheLatestDelegatedOperationInTheOperationInterface", resourceCulture);
        }
    }

    public static string Res_CancelTheOrderAndPlaceAgain {
        get {
            return ResourceManager.GetString("Res_CancelTheOrderAndPlaceAgain", resourceCulture);
        }
    }

    public static string Res_CancelTopping {
        get {
            return ResourceManager.GetString("Res_CancelTopping", resourceCulture);
        }
    }

    public static string Res_CanImportFileToBulkEnabeInteralTradingPleasePressRightButtonTo {
        get {
            return ResourceManager.GetString("Res_CanImportFileToBulkEnabeInteralTradingPleasePressRightButtonTo", resourceCulture);
        }
    }

    public static string Res_CannotBeEmpty {
        get {
            return ResourceManager.GetString("Res_CannotBeEmpty", resourceCulture);
        }
    }

    public static string Res_CannotBeGreaterThanDetachableQuantity {
        get {
            return ResourceManager.GetString("Res_CannotBeGreaterThanDetachableQuantity", resourceCulture);
        }
    }

    public static string Res_CannotBeGreaterThanTheDueDate {
        get {
            return ResourceManager.GetString("Res_CannotBeGreaterThanTheDueDate", resourceCulture);
        }
    }

    public static string Res_CannotBeGreaterThanTheEndtime {
        get {
            return ResourceManager.GetString("Res_CannotBeGreaterThanTheEndtime", resourceCulture);
        }
    }

    public static string Res_CannotBeHigherThanTheBuyLimitPrice {
        get {
            return ResourceManager.GetString("Res_CannotBeHigherThanTheBuyLimitPrice", resourceCulture);
        }
    }

    public static string Res_CannotBeLessThanTheStartDate {
        get {
            return ResourceManager.GetString("Res_CannotBeLessThanTheStartDate", resourceCulture);
        }
    }

    public static string Res_CannotBeLessThanTheStartTime {
        get {
            return ResourceManager.GetString("Res_CannotBeLessThanTheStartTime", resourceCulture);
        }
    }

    public static string Res_CannotBeLowerThanTheSellLimitPrice {
        get {
            return ResourceManager.GetString("Res_CannotBeLowerThanTheSellLimitPrice", resourceCulture);
        }
    }

    public static string Res_CannotExceedThePriceLimit {
        get {
            return ResourceManager.GetString("Res_CannotExceedThePriceLimit", resourceCulture);
        }
    }

    public static string Res_CannotGet {
        get {
            return ResourceManager.GetString("Res_CannotGet", resourceCulture);
        }
    }

    public static string Res_CannotGet_WuFaHuoQu {
        get {
            return ResourceManager.GetString("Res_CannotGet_WuFaHuoQu", resourceCulture);
        }
    }

    public static string Res_CannotRepeatedlyStartSubpolicyThePolicyAlreadyHasSubPolicyIn {
        get {
            return ResourceManager.GetString("Res_CannotRepeatedlyStartSubpolicyThePolicyAlreadyHasSubPolicyIn", resourceCulture);
        }
    }

    public static string Res_CanParticipateInOwnFunds {
        get {
            return ResourceManager.GetString("Res_CanParticipateInOwnFunds", resourceCulture);
        }
    }

    public static string Res_CanPurchaseSelfOwnedFunds {
        get {
            return ResourceManager.GetString("Res_CanPurchaseSelfOwnedFunds", resourceCulture);
        }
    }

    public static string Res_CanSell {
        get {
            return ResourceManager.GetString("Res_CanSell", resourceCulture);
        }
    }

    public static string Res_CanTBePureNumbers {
        get {
            return ResourceManager.GetString("Res_CanTBePureNumbers", resourceCulture);
        }
    }

    public static string Res_CanTDealWithAFuturesContract {
        get {
            return ResourceManager.GetString("Res_CanTDealWithAFuturesContract", resourceCulture);
        }
    }

    public static string Res_CanTReloadProductCodeListPleaseReLoginSystem {
        get {
            return ResourceManager.GetString("Res_CanTReloadProductCodeListPleaseReLoginSystem", resourceCulture);
        }
    }

    public static string Res_CanTSupportThisFunctionAtThisMarket {
        get {
            return ResourceManager.GetString("Res_CanTSupportThisFunctionAtThisMarket", resourceCulture);
        }
    }

    public static string Res_Cap {
        get {
            return ResourceManager.GetString("Res_Cap", resourceCulture);
        }
    }

    public static string Res_CapitalAdjustment {
        get {
            return ResourceManager.GetString("Res_CapitalAdjustment", resourceCulture);
        }
    }

    public static string Res_CarryOutShortPositionsFirst {
        get {
            return ResourceManager.GetString("Res_CarryOutShortPositionsFirst", resourceCulture);
        }
    }

    public static string Res_CarryTrade {
        get {
            return ResourceManager.GetString("Res_CarryTrade", resourceCulture);
        }
    }

    public static string Res_CaseTest {
        get {
            return ResourceManager.GetString("Res_CaseTest", resourceCulture);
        }
    }

    public static string Res_Cash_XianJin {
        get {
            return ResourceManager.GetString("Res_Cash_XianJin", resourceCulture);
        }
    }

    public static string Res_CashAssetInfo {
        get {
            return ResourceManager.GetString("Res_CashAssetInfo", resourceCulture);
        }
    }

    public static string Res_CashAssets {
        get {
            return ResourceManager.GetString("Res_CashAssets", resourceCulture);
        }
    }

    public static string Res_CashBalanceOfDailyPurchaseAndRedemptionOfBenchmarkUnits {
        get {
            return ResourceManager.GetString("Res_CashBalanceOfDailyPurchaseAndRedemptionOfBenchmarkUnits", resourceCulture);
        }
    }

    public static string Res_CashCanBeWithdrawn {
        get {
            return ResourceManager.GetString("Res_CashCanBeWithdrawn", resourceCulture);
        }
    }

    public static string Res_CashCreation {
        get {
            return ResourceManager.GetString("Res_CashCreation", resourceCulture);
        }
    }

    public static string Res_CashDeltaLowerThreshold {
        get {
            return ResourceManager.GetString("Res_CashDeltaLowerThreshold", resourceCulture);
        }
    }

    public static string Res_CashDeltaTargetCap {
        get {
            return ResourceManager.GetString("Res_CashDeltaTargetCap", resourceCulture);
        }
    }

    public static string Res_CashDeltaTargetLowerLimit {
        get {
            return ResourceManager.GetString("Res_CashDeltaTargetLowerLimit", resourceCulture);
        }
    }

    public static string Res_CashDeltaThresholdUpperLimit {
        get {
            return ResourceManager.GetString("Res_CashDeltaThresholdUpperLimit", resourceCulture);
        }
    }

    public static string Res_CashDeposit {
        get {
            return ResourceManager.GetString("Res_CashDeposit", resourceCulture);
        }
    }

    public static string Res_CashdiffemptyTips {
        get {
            return ResourceManager.GetString("Res_CashdiffemptyTips", resourceCulture);
        }
    }

    public static string Res_CashDifference {
        get {
            return ResourceManager.GetString("Res_CashDifference", resourceCulture);
        }
    }

    public static string Res_CashDifferenceDetails {
        get {
            return ResourceManager.GetString("Res_CashDifferenceDetails", resourceCulture);
        }
    }

    public static string Res_CashDifferenceSetting {
        get {
            return ResourceManager.GetString("Res_CashDifferenceSetting", resourceCulture);
        }
    }

    public static string Res_CashDiffImportsuccessTips {
        get {
            return ResourceManager.GetString("Res_CashDiffImportsuccessTips", resourceCulture);
        }
    }

    public static string Res_CashInterestRepayment {
        get {
            return ResourceManager.GetString("Res_CashInterestRepayment", resourceCulture);
        }
    }

    public static string Res_CashIsTransferredSuccessfully {
        get {
            return ResourceManager.GetString("Res_CashIsTransferredSuccessfully", resourceCulture);
        }
    }

    public static string Res_CashMarketReferenceProfitAndLoss {
        get {
            return ResourceManager.GetString("Res_CashMarketReferenceProfitAndLoss", resourceCulture);
        }
    }

    public static string Res_CashMarketTotalValue {
        get {
            return ResourceManager.GetString("Res_CashMarketTotalValue", resourceCulture);
        }
    }

    public static string Res_CashMustReplaceTheTotalMarketValueDifferenceDesc {
        get {
            return ResourceManager.GetString("Res_CashMustReplaceTheTotalMarketValueDifferenceDesc", resourceCulture);
        }
    }

    public static string Res_CashPassword {
        get {
            return ResourceManager.GetString("Res_CashPassword", resourceCulture);
        }
    }

    public static string Res_CashRepayment {
        get {
            return ResourceManager.GetString("Res_CashRepayment", resourceCulture);
        }
    }

    public static string Res_CashRepaymentEntrustmentSubmittedSuccessfully {
        get {
            return ResourceManager.GetString("Res_CashRepaymentEntrustmentSubmittedSuccessfully", resourceCulture);
        }
    }

    public static string Res_CashRepaymentError {
        get {
            return ResourceManager.GetString("Res_CashRepaymentError", resourceCulture);
        }
    }

    public static string Res_CashRepaymentTips {
        get {
            return ResourceManager.GetString("Res_CashRepaymentTips", resourceCulture);
        }
    }

    public static string Res_CashReplacementAmount {
        get {
            return ResourceManager.GetString("Res_CashReplacementAmount", resourceCulture);
        }
    }

    public static string Res_CashReplacementPremiumRatio {
        get {
            return ResourceManager.GetString("Res_CashReplacementPremiumRatio", resourceCulture);
        }
    }

    public static string Res_CashSubstitution {
        get {
            return ResourceManager.GetString("Res_CashSubstitution", resourceCulture);
        }
    }

    public static string Res_CashSubstitutionDiscountRatio {
        get {
            return ResourceManager.GetString("Res_CashSubstitutionDiscountRatio", resourceCulture);
        }
    }

    public static string Res_CashSubstitutionParameterFailureOfComponentStock {
        get {
            return ResourceManager.GetString("Res_CashSubstitutionParameterFailureOfComponentStock", resourceCulture);
        }
    }

    public static string Res_CashTransactionAmount {
        get {
            return ResourceManager.GetString("Res_CashTransactionAmount", resourceCulture);
        }
    }

    public static string Res_CashWithdraw {
        get {
            return ResourceManager.GetString("Res_CashWithdraw", resourceCulture);
        }
    }

    public static string Res_CashWithdrawal {
        get {
            return ResourceManager.GetString("Res_CashWithdrawal", resourceCulture);
        }
    }

    public static string Res_CategoryOfDeductedFees {
        get {
            return ResourceManager.GetString("Res_CategoryOfDeductedFees", resourceCulture);
        }
    }

    public static string Res_CATSAccount {
        get {
            return ResourceManager.GetString("Res_CATSAccount", resourceCulture);
        }
    }

    public static string Res_CatsAccountDoesNotExist {
        get {
            return ResourceManager.GetString("Res_CatsAccountDoesNotExist", resourceCulture);
        }
    }

    public static string Res_CatsAccountDoesNotExist_ZhangHaoBuCunZai {
        get {
            return ResourceManager.GetString("Res_CatsAccountDoesNotExist_ZhangHaoBuCunZai", resourceCulture);
        }
    }

    public static string Res_CatsAccountEntered {
        get {
            return ResourceManager.GetString("Res_CatsAccountEntered", resourceCulture);
        }
    }

    public static string Res_CatsAllAlgorithmsOrder {
        get {
            return ResourceManager.GetString("Res_CatsAllAlgorithmsOrder", resourceCulture);
        }
    }

    public static string Res_CatsConnectionFailedPleaseTryAgainLaterErrorMessage {
        get {
            return ResourceManager.GetString("Res_CatsConnectionFailedPleaseTryAgainLaterErrorMessage", resourceCulture);
        }
    }

    public static string Res_CatsKeyboardWizard {
        get {
            return ResourceManager.GetString("Res_CatsKeyboardWizard", resourceCulture);
        }
    }

    public static string Res_CatsReadConfigurationFileError {
        get {
            return ResourceManager.GetString("Res_CatsReadConfigurationFileError", resourceCulture);
        }
    }

    public static string Res_CatsSignIn {
        get {
            return ResourceManager.GetString("Res_CatsSignIn", resourceCulture);
        }
    }

    public static string Res_CATSSystemBacktestV2FrameworkInstructions {
        get {
            return ResourceManager.GetString("Res_CATSSystemBacktestV2FrameworkInstructions", resourceCulture);
        }
    }

    public static string Res_CATSSystemQuickTrade {
        get {
            return ResourceManager.GetString("Res_CATSSystemQuickTrade", resourceCulture);
        }
    }

    public static string Res_Centered {
        get {
            return ResourceManager.GetString("Res_Centered", resourceCulture);
        }
    }

    public static string Res_CentralizedTradingCounterCreditExportLimitInfo {
        get {
            return ResourceManager.GetString("Res_CentralizedTradingCounterCreditExportLimitInfo", resourceCulture);
        }
    }

    public static string Res_CentralizedTradingCounterCreditMarginOutPutTipInfo {
        get {
            return ResourceManager.GetString("Res_CentralizedTradingCounterCreditMarginOutPutTipInfo", resourceCulture);
        }
    }

    public static string Res_CertificateForCivilianCadresOfTheArmedPoliceForce {
        get {
            return ResourceManager.GetString("Res_CertificateForCivilianCadresOfTheArmedPoliceForce", resourceCulture);
        }
    }

    public static string Res_CertificateGold {
        get {
            return ResourceManager.GetString("Res_CertificateGold", resourceCulture);
        }
    }

    public static string Res_CertificateOfOfficers {
        get {
            return ResourceManager.GetString("Res_CertificateOfOfficers", resourceCulture);
        }
    }

    public static string Res_ChangeCatsAccountPassword {
        get {
            return ResourceManager.GetString("Res_ChangeCatsAccountPassword", resourceCulture);
        }
    }

    public static string Res_ChangeHands {
        get {
            return ResourceManager.GetString("Res_ChangeHands", resourceCulture);
        }
    }

    public static string Res_ChangeMore {
        get {
            return ResourceManager.GetString("Res_ChangeMore", resourceCulture);
        }
    }

    public static string Res_ChangeOrderPrice {
        get {
            return ResourceManager.GetString("Res_ChangeOrderPrice", resourceCulture);
        }
    }

    public static string Res_ChangePassword {
        get {
            return ResourceManager.GetString("Res_ChangePassword", resourceCulture);
        }
    }

    public static string Res_ChangeTradeAccountPassword {
        get {
            return ResourceManager.GetString("Res_ChangeTradeAccountPassword", resourceCulture);
        }
    }

    public static string Res_CharacteristicValue {
        get {
            return ResourceManager.GetString("Res_CharacteristicValue", resourceCulture);
        }
    }
}
