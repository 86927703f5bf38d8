namespace System {
    /// <summary>
    ///   Provides localized strings for Ui_zh_Hans.
    /// </summary>
    public partial class Ui_zh_Hans {
        public static string Res_InventoryCost {
            get {
                return ResourceManager.GetString("Res_InventoryCost", resourceCulture);
            }
        }

        public static string Res_Investment {
            get {
                return ResourceManager.GetString("Res_Investment", resourceCulture);
            }
        }

        public static string Res_InvestmentAdvisoryUserCannotLogOutOfTradingAccount {
            get {
                return ResourceManager.GetString("Res_InvestmentAdvisoryUserCannotLogOutOfTradingAccount", resourceCulture);
            }
        }

        public static string Res_InvestmentCommander {
            get {
                return ResourceManager.GetString("Res_InvestmentCommander", resourceCulture);
            }
        }

        public static string Res_InvestmentConsultant {
            get {
                return ResourceManager.GetString("Res_InvestmentConsultant", resourceCulture);
            }
        }

        public static string Res_InvestmentRemarks {
            get {
                return ResourceManager.GetString("Res_InvestmentRemarks", resourceCulture);
            }
        }

        public static string Res_InvestmentTheme {
            get {
                return ResourceManager.GetString("Res_InvestmentTheme", resourceCulture);
            }
        }

        public static string Res_InvestmentType {
            get {
                return ResourceManager.GetString("Res_InvestmentType", resourceCulture);
            }
        }

        public static string Res_InvestmentVarieties {
            get {
                return ResourceManager.GetString("Res_InvestmentVarieties", resourceCulture);
            }
        }

        public static string Res_InvestorTypeConfirmation {
            get {
                return ResourceManager.GetString("Res_InvestorTypeConfirmation", resourceCulture);
            }
        }

        public static string Res_IOPVDisplaysFourDecimalPlaces {
            get {
                return ResourceManager.GetString("Res_IOPVDisplaysFourDecimalPlaces", resourceCulture);
            }
        }

        public static string Res_IPInformationFormatOfAccessServerIsIncorrectPleaseContactCats {
            get {
                return ResourceManager.GetString("Res_IPInformationFormatOfAccessServerIsIncorrectPleaseContactCats", resourceCulture);
            }
        }

        public static string Res_IPInformationOfAccessServerIsEmptyPleaseContactCatsTeam {
            get {
                return ResourceManager.GetString("Res_IPInformationOfAccessServerIsEmptyPleaseContactCatsTeam", resourceCulture);
            }
        }

        public static string Res_IPOSubscription {
            get {
                return ResourceManager.GetString("Res_IPOSubscription", resourceCulture);
            }
        }

        public static string Res_IsBuyingETFExecuted {
            get {
                return ResourceManager.GetString("Res_IsBuyingETFExecuted", resourceCulture);
            }
        }

        public static string Res_IsHighTouchOrder {
            get {
                return ResourceManager.GetString("Res_IsHighTouchOrder", resourceCulture);
            }
        }

        public static string Res_IsItAllowedToEntrustTheBill {
            get {
                return ResourceManager.GetString("Res_IsItAllowedToEntrustTheBill", resourceCulture);
            }
        }

        public static string Res_IsItAutomaticallyExtended {
            get {
                return ResourceManager.GetString("Res_IsItAutomaticallyExtended", resourceCulture);
            }
        }

        public static string Res_IsItEffectiveForMultipleDays {
            get {
                return ResourceManager.GetString("Res_IsItEffectiveForMultipleDays", resourceCulture);
            }
        }

        public static string Res_IsItMandatoryToCompleteTheTransaction {
            get {
                return ResourceManager.GetString("Res_IsItMandatoryToCompleteTheTransaction", resourceCulture);
            }
        }

        public static string Res_IsNotValidInteger {
            get {
                return ResourceManager.GetString("Res_IsNotValidInteger", resourceCulture);
            }
        }

        public static string Res_IsOneButtonSelling {
            get {
                return ResourceManager.GetString("Res_IsOneButtonSelling", resourceCulture);
            }
        }

        public static string Res_IsThatRight_Ma {
            get {
                return ResourceManager.GetString("Res_IsThatRight_Ma", resourceCulture);
            }
        }

        public static string Res_IsTheContractConfirmed {
            get {
                return ResourceManager.GetString("Res_IsTheContractConfirmed", resourceCulture);
            }
        }

        public static string Res_IsTheFloatingProfitMarginDisplayed {
            get {
                return ResourceManager.GetString("Res_IsTheFloatingProfitMarginDisplayed", resourceCulture);
            }
        }

        public static string Res_ItAllForSale {
            get {
                return ResourceManager.GetString("Res_ItAllForSale", resourceCulture);
            }
        }

        public static string Res_ItCannotBeGreaterThanTheNumberOfExercisableRights {
            get {
                return ResourceManager.GetString("Res_ItCannotBeGreaterThanTheNumberOfExercisableRights", resourceCulture);
            }
        }

        public static string Res_ItCannotBeGreaterThanTheQuantityThatCanBeDeclared {
            get {
                return ResourceManager.GetString("Res_ItCannotBeGreaterThanTheQuantityThatCanBeDeclared", resourceCulture);
            }
        }

        public static string Res_ItDidnTComeTrue {
            get {
                return ResourceManager.GetString("Res_ItDidnTComeTrue", resourceCulture);
            }
        }

        public static string Res_Item_Tiao {
            get {
                return ResourceManager.GetString("Res_Item_Tiao", resourceCulture);
            }
        }

        public static string Res_Item_Xiang {
            get {
                return ResourceManager.GetString("Res_Item_Xiang", resourceCulture);
            }
        }

        public static string Res_ItemCancellationError {
            get {
                return ResourceManager.GetString("Res_ItemCancellationError", resourceCulture);
            }
        }

        public static string Res_ItemDelegationFailed {
            get {
                return ResourceManager.GetString("Res_ItemDelegationFailed", resourceCulture);
            }
        }

        public static string Res_ItemForCancellation {
            get {
                return ResourceManager.GetString("Res_ItemForCancellation", resourceCulture);
            }
        }

        public static string Res_ItemInstructionParameterError {
            get {
                return ResourceManager.GetString("Res_ItemInstructionParameterError", resourceCulture);
            }
        }

        public static string Res_ItemParameterError {
            get {
                return ResourceManager.GetString("Res_ItemParameterError", resourceCulture);
            }
        }

        public static string Res_ItemToStartInstance {
            get {
                return ResourceManager.GetString("Res_ItemToStartInstance", resourceCulture);
            }
        }

        public static string Res_ItEquipment {
            get {
                return ResourceManager.GetString("Res_ItEquipment", resourceCulture);
            }
        }

        public static string Res_ItIsInPauseStateAfterStarting {
            get {
                return ResourceManager.GetString("Res_ItIsInPauseStateAfterStarting", resourceCulture);
            }
        }

        public static string Res_ItIsNotCreditAccountAndCanNotBuyOrReturnSecurities {
            get {
                return ResourceManager.GetString("Res_ItIsNotCreditAccountAndCanNotBuyOrReturnSecurities", resourceCulture);
            }
        }

        public static string Res_ItIsNotCreditAccountAndCannotConductFinancingPurchaseTransaction {
            get {
                return ResourceManager.GetString("Res_ItIsNotCreditAccountAndCannotConductFinancingPurchaseTransaction", resourceCulture);
            }
        }

        public static string Res_ItIsNotCreditAccountAndCannotSellSecurities {
            get {
                return ResourceManager.GetString("Res_ItIsNotCreditAccountAndCannotSellSecurities", resourceCulture);
            }
        }

        public static string Res_ItSAPurchase {
            get {
                return ResourceManager.GetString("Res_ItSAPurchase", resourceCulture);
            }
        }

        public static string Res_ItShouldBeTheMaximumNumberOfWithdrawalAndCompensation {
            get {
                return ResourceManager.GetString("Res_ItShouldBeTheMaximumNumberOfWithdrawalAndCompensation", resourceCulture);
            }
        }

        public static string Res_Japan {
            get {
                return ResourceManager.GetString("Res_Japan", resourceCulture);
            }
        }

        public static string Res_JapaneseStocks {
            get {
                return ResourceManager.GetString("Res_JapaneseStocks", resourceCulture);
            }
        }

        public static string Res_JapanKorea {
            get {
                return ResourceManager.GetString("Res_JapanKorea", resourceCulture);
            }
        }

        public static string Res_JapanStockExchange {
            get {
                return ResourceManager.GetString("Res_JapanStockExchange", resourceCulture);
            }
        }

        public static string Res_JAVAFramework {
            get {
                return ResourceManager.GetString("Res_JAVAFramework", resourceCulture);
            }
        }

        public static string Res_JGDTrade {
            get {
                return ResourceManager.GetString("Res_JGDTrade", resourceCulture);
            }
        }

        public static string Res_JGT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_JGT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }

        public static string Res_JudgingImpliedVolatility {
            get {
                return ResourceManager.GetString("Res_JudgingImpliedVolatility", resourceCulture);
            }
        }

        public static string Res_Jurisdiction {
            get {
                return ResourceManager.GetString("Res_Jurisdiction", resourceCulture);
            }
        }

        public static string Res_Kaiping {
            get {
                return ResourceManager.GetString("Res_Kaiping", resourceCulture);
            }
        }

        public static string Res_KeepInvestmentStrategyUnchanged {
            get {
                return ResourceManager.GetString("Res_KeepInvestmentStrategyUnchanged", resourceCulture);
            }
        }

        public static string Res_KeepRising {
            get {
                return ResourceManager.GetString("Res_KeepRising", resourceCulture);
            }
        }

        public static string Res_KeepTheBottomBinUnchangedAtTheEnd {
            get {
                return ResourceManager.GetString("Res_KeepTheBottomBinUnchangedAtTheEnd", resourceCulture);
            }
        }

        public static string Res_Keyword {
            get {
                return ResourceManager.GetString("Res_Keyword", resourceCulture);
            }
        }

        public static string Res_KFDTrade {
            get {
                return ResourceManager.GetString("Res_KFDTrade", resourceCulture);
            }
        }

        public static string Res_KFGYDTrade {
            get {
                return ResourceManager.GetString("Res_KFGYDTrade", resourceCulture);
            }
        }

        public static string Res_KFGYPlusDTrade {
            get {
                return ResourceManager.GetString("Res_KFGYPlusDTrade", resourceCulture);
            }
        }

        public static string Res_KFGYPlusT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_KFGYPlusT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }

        public static string Res_KFGYT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_KFGYT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }

        public static string Res_KFPlusDTrade {
            get {
                return ResourceManager.GetString("Res_KFPlusDTrade", resourceCulture);
            }
        }

        public static string Res_KFPlusT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_KFPlusT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }

        public static string Res_KFPOVCore {
            get {
                return ResourceManager.GetString("Res_KFPOVCore", resourceCulture);
            }
        }

        public static string Res_KFT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_KFT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }

        public static string Res_KFTWAPCore {
            get {
                return ResourceManager.GetString("Res_KFTWAPCore", resourceCulture);
            }
        }

        public static string Res_KFTWAPPlus {
            get {
                return ResourceManager.GetString("Res_KFTWAPPlus", resourceCulture);
            }
        }

        public static string Res_KFVWAPCore {
            get {
                return ResourceManager.GetString("Res_KFVWAPCore", resourceCulture);
            }
        }

        public static string Res_KFVWAPPlus {
            get {
                return ResourceManager.GetString("Res_KFVWAPPlus", resourceCulture);
            }
        }

        public static string Res_KoreaExchange {
            get {
                return ResourceManager.GetString("Res_KoreaExchange", resourceCulture);
            }
        }

        public static string Res_KoreanWon {
            get {
                return ResourceManager.GetString("Res_KoreanWon", resourceCulture);
            }
        }

        public static string Res_Land {
            get {
                return ResourceManager.GetString("Res_Land", resourceCulture);
            }
        }

        public static string Res_Language {
            get {
                return ResourceManager.GetString("Res_Language", resourceCulture);
            }
        }

        public static string Res_LanguageDesc {
            get {
                return ResourceManager.GetString("Res_LanguageDesc", resourceCulture);
            }
        }

        public static string Res_LargestBasketInTransit {
            get {
                return ResourceManager.GetString("Res_LargestBasketInTransit", resourceCulture);
            }
        }

        public static string Res_LargestInTransitFutures {
            get {
                return ResourceManager.GetString("Res_LargestInTransitFutures", resourceCulture);
            }
        }

        public static string Res_Last12Months {
            get {
                return ResourceManager.GetString("Res_Last12Months", resourceCulture);
            }
        }

        public static string Res_Last3Months {
            get {
                return ResourceManager.GetString("Res_Last3Months", resourceCulture);
            }
        }

        public static string Res_Last6Months {
            get {
                return ResourceManager.GetString("Res_Last6Months", resourceCulture);
            }
        }

        public static string Res_LastDaysSettlementPrice {
            get {
                return ResourceManager.GetString("Res_LastDaysSettlementPrice", resourceCulture);
            }
        }

        public static string Res_LastEnergy {
            get {
                return ResourceManager.GetString("Res_LastEnergy", resourceCulture);
            }
        }

        public static string Res_LastLoginTime {
            get {
                return ResourceManager.GetString("Res_LastLoginTime", resourceCulture);
            }
        }

        public static string Res_LastMonth {
            get {
                return ResourceManager.GetString("Res_LastMonth", resourceCulture);
            }
        }

        public static string Res_Lastmonthprice {
            get {
                return ResourceManager.GetString("Res_Lastmonthprice", resourceCulture);
            }
        }

        public static string Res_LastmonthpriceemptyTips {
            get {
                return ResourceManager.GetString("Res_LastmonthpriceemptyTips", resourceCulture);
            }
        }

        public static string Res_LastmonthpriceTypeTips {
            get {
                return ResourceManager.GetString("Res_LastmonthpriceTypeTips", resourceCulture);
            }
        }

        public static string Res_Latest {
            get {
                return ResourceManager.GetString("Res_Latest", resourceCulture);
            }
        }

        public static string Res_LatestCommissionQuantity {
            get {
                return ResourceManager.GetString("Res_LatestCommissionQuantity", resourceCulture);
            }
        }

        public static string Res_LatestMarketPrice {
            get {
                return ResourceManager.GetString("Res_LatestMarketPrice", resourceCulture);
            }
        }

        public static string Res_LatestMarketPriceAtTheEndOfEachMinute {
            get {
                return ResourceManager.GetString("Res_LatestMarketPriceAtTheEndOfEachMinute", resourceCulture);
            }
        }

        public static string Res_LatestMarketValue {
            get {
                return ResourceManager.GetString("Res_LatestMarketValue", resourceCulture);
            }
        }

        public static string Res_LatestPrice {
            get {
                return ResourceManager.GetString("Res_LatestPrice", resourceCulture);
            }
        }

        public static string Res_LatestSubOrderStatus {
            get {
                return ResourceManager.GetString("Res_LatestSubOrderStatus", resourceCulture);
            }
        }

        public static string Res_LatestTransactionPrice {
            get {
                return ResourceManager.GetString("Res_LatestTransactionPrice", resourceCulture);
            }
        }

        public static string Res_LatestTrend {
            get {
                return ResourceManager.GetString("Res_LatestTrend", resourceCulture);
            }
        }

        public static string Res_LaunchMultipleMarketMakingStrategiesAtTheSameTime {
            get {
                return ResourceManager.GetString("Res_LaunchMultipleMarketMakingStrategiesAtTheSameTime", resourceCulture);
            }
        }

        public static string Res_LendersAccountName {
            get {
                return ResourceManager.GetString("Res_LendersAccountName", resourceCulture);
            }
        }

        public static string Res_LendersDepositContractNumber {
            get {
                return ResourceManager.GetString("Res_LendersDepositContractNumber", resourceCulture);
            }
        }

        public static string Res_LendersName {
            get {
                return ResourceManager.GetString("Res_LendersName", resourceCulture);
            }
        }

        public static string Res_LenderType {
            get {
                return ResourceManager.GetString("Res_LenderType", resourceCulture);
            }
        }

        public static string Res_LengthenAccount {
            get {
                return ResourceManager.GetString("Res_LengthenAccount", resourceCulture);
            }
        }

        public static string Res_LengthenFundAccountFormat {
            get {
                return ResourceManager.GetString("Res_LengthenFundAccountFormat", resourceCulture);
            }
        }

        public static string Res_LessThan {
            get {
                return ResourceManager.GetString("Res_LessThan", resourceCulture);
            }
        }

        public static string Res_LessThanOrEqualTo {
            get {
                return ResourceManager.GetString("Res_LessThanOrEqualTo", resourceCulture);
            }
        }

        public static string Res_LevelOfAggression {
            get {
                return ResourceManager.GetString("Res_LevelOfAggression", resourceCulture);
            }
        }

        public static string Res_Lever {
            get {
                return ResourceManager.GetString("Res_Lever", resourceCulture);
            }
        }

        public static string Res_LeveragedIndexLeveragedRatioReminder {
            get {
                return ResourceManager.GetString("Res_LeveragedIndexLeveragedRatioReminder", resourceCulture);
            }
        }

        public static string Res_LeveragedIndexMarket {
            get {
                return ResourceManager.GetString("Res_LeveragedIndexMarket", resourceCulture);
            }
        }

        public static string Res_LeveragedIndexPosition {
            get {
                return ResourceManager.GetString("Res_LeveragedIndexPosition", resourceCulture);
            }
        }

        public static string Res_LeverageIndex {
            get {
                return ResourceManager.GetString("Res_LeverageIndex", resourceCulture);
            }
        }

        public static string Res_LeverageIndexCode {
            get {
                return ResourceManager.GetString("Res_LeverageIndexCode", resourceCulture);
            }
        }

        public static string Res_LeverageIndexInformation {
            get {
                return ResourceManager.GetString("Res_LeverageIndexInformation", resourceCulture);
            }
        }

        public static string Res_LeverageIndexStatus {
            get {
                return ResourceManager.GetString("Res_LeverageIndexStatus", resourceCulture);
            }
        }

        public static string Res_LeverageQuotaTips {
            get {
                return ResourceManager.GetString("Res_LeverageQuotaTips", resourceCulture);
            }
        }

        public static string Res_LeverageRatio {
            get {
                return ResourceManager.GetString("Res_LeverageRatio", resourceCulture);
            }
        }

        public static string Res_LeverageRatioForAddingPositions {
            get {
                return ResourceManager.GetString("Res_LeverageRatioForAddingPositions", resourceCulture);
            }
        }

        public static string Res_LeverageRatioForAddingPositionsText {
            get {
                return ResourceManager.GetString("Res_LeverageRatioForAddingPositionsText", resourceCulture);
            }
        }

        public static string Res_LeverageRatioForAddingPositionsTips {
            get {
                return ResourceManager.GetString("Res_LeverageRatioForAddingPositionsTips", resourceCulture);
            }
        }

        public static string Res_LeverageRatioWarningUpperOrLowerLimit {
            get {
                return ResourceManager.GetString("Res_LeverageRatioWarningUpperOrLowerLimit", resourceCulture);
            }
        }

        public static string Res_LeverRatioTips {
            get {
                return ResourceManager.GetString("Res_LeverRatioTips", resourceCulture);
            }
        }

        public static string Res_Liabilities {
            get {
                return ResourceManager.GetString("Res_Liabilities", resourceCulture);
            }
        }

        public static string Res_Light {
            get {
                return ResourceManager.GetString("Res_Light", resourceCulture);
            }
        }

        public static string Res_LimitAmount {
            get {
                return ResourceManager.GetString("Res_LimitAmount", resourceCulture);
            }
        }

        public static string Res_LimitAndBuyByAccumulation {
            get {
                return ResourceManager.GetString("Res_LimitAndBuyByAccumulation", resourceCulture);
            }
        }

        public static string Res_LimitApplicationTemplate {
            get {
                return ResourceManager.GetString("Res_LimitApplicationTemplate", resourceCulture);
            }
        }

        public static string Res_LimitBuyingWhenTheSellingPriceOfTheDesignatedSubjectMatterIsThe {
            get {
                return ResourceManager.GetString("Res_LimitBuyingWhenTheSellingPriceOfTheDesignatedSubjectMatterIsThe", resourceCulture);
            }
        }

        public static string Res_LimitByAmount {
            get {
                return ResourceManager.GetString("Res_LimitByAmount", resourceCulture);
            }
        }

        public static string Res_LimitByQuantity {
            get {
                return ResourceManager.GetString("Res_LimitByQuantity", resourceCulture);
            }
        }

        public static string Res_LimitDown {
            get {
                return ResourceManager.GetString("Res_LimitDown", resourceCulture);
            }
        }

        public static string Res_LimitDownMarketValue {
            get {
                return ResourceManager.GetString("Res_LimitDownMarketValue", resourceCulture);
            }
        }

        public static string Res_LimitDownPriceOrLimitUpPrice {
            get {
                return ResourceManager.GetString("Res_LimitDownPriceOrLimitUpPrice", resourceCulture);
            }
        }

        public static string Res_LimitedPriceFok {
            get {
                return ResourceManager.GetString("Res_LimitedPriceFok", resourceCulture);
            }
        }

        public static string Res_LimitNotToSell {
            get {
                return ResourceManager.GetString("Res_LimitNotToSell", resourceCulture);
            }
        }

        public static string Res_LimitOrder {
            get {
                return ResourceManager.GetString("Res_LimitOrder", resourceCulture);
            }
        }

        public static string Res_LimitPrice {
            get {
                return ResourceManager.GetString("Res_LimitPrice", resourceCulture);
            }
        }

        public static string Res_LimitPriceBuy {
            get {
                return ResourceManager.GetString("Res_LimitPriceBuy", resourceCulture);
            }
        }

        public static string Res_LimitPriceBuyingAndReturningBonds {
            get {
                return ResourceManager.GetString("Res_LimitPriceBuyingAndReturningBonds", resourceCulture);
            }
        }

        public static string Res_LimitPriceFAK {
            get {
                return ResourceManager.GetString("Res_LimitPriceFAK", resourceCulture);
            }
        }

        public static string Res_LimitPriceFOK {
            get {
                return ResourceManager.GetString("Res_LimitPriceFOK", resourceCulture);
            }
        }

        public static string Res_LimitPriceMarginBuy {
            get {
                return ResourceManager.GetString("Res_LimitPriceMarginBuy", resourceCulture);
            }
        }

        public static string Res_LimitPriceOrder {
            get {
                return ResourceManager.GetString("Res_LimitPriceOrder", resourceCulture);
            }
        }

        public static string Res_LimitPriceRepaymentBySellingBonds {
            get {
                return ResourceManager.GetString("Res_LimitPriceRepaymentBySellingBonds", resourceCulture);
            }
        }

        public static string Res_LimitPriceSell {
            get {
                return ResourceManager.GetString("Res_LimitPriceSell", resourceCulture);
            }
        }

        public static string Res_LimitPriceShortSell {
            get {
                return ResourceManager.GetString("Res_LimitPriceShortSell", resourceCulture);
            }
        }

        public static string Res_LimitSingleTransactionMinimumTradingVolume {
            get {
                return ResourceManager.GetString("Res_LimitSingleTransactionMinimumTradingVolume", resourceCulture);
            }
        }

        public static string Res_LimitUp {
            get {
                return ResourceManager.GetString("Res_LimitUp", resourceCulture);
            }
        }

        public static string Res_LimitUpBuy {
            get {
                return ResourceManager.GetString("Res_LimitUpBuy", resourceCulture);
            }
        }

        public static string Res_LimitUpDoNotBuyDoNotSellDownLimit {
            get {
                return ResourceManager.GetString("Res_LimitUpDoNotBuyDoNotSellDownLimit", resourceCulture);
            }
        }

        public static string Res_LimitUpMarketValue {
            get {
                return ResourceManager.GetString("Res_LimitUpMarketValue", resourceCulture);
            }
        }

        public static string Res_LimitUpSupplementaryOrders {
            get {
                return ResourceManager.GetString("Res_LimitUpSupplementaryOrders", resourceCulture);
            }
        }

        public static string Res_LimitUpToBuy {
            get {
                return ResourceManager.GetString("Res_LimitUpToBuy", resourceCulture);
            }
        }

        public static string Res_LimitUpToBuyAccordingToVolume {
            get {
                return ResourceManager.GetString("Res_LimitUpToBuyAccordingToVolume", resourceCulture);
            }
        }

        public static string Res_LimitUpVolume {
            get {
                return ResourceManager.GetString("Res_LimitUpVolume", resourceCulture);
            }
        }

        public static string Res_LineAmountLimit {
            get {
                return ResourceManager.GetString("Res_LineAmountLimit", resourceCulture);
            }
        }

        public static string Res_LineAnd {
            get {
                return ResourceManager.GetString("Res_LineAnd", resourceCulture);
            }
        }

        public static string Res_LineCommissionRate {
            get {
                return ResourceManager.GetString("Res_LineCommissionRate", resourceCulture);
            }
        }

        public static string Res_LineLongPositionLimit {
            get {
                return ResourceManager.GetString("Res_LineLongPositionLimit", resourceCulture);
            }
        }

        public static string Res_LineMaximumCommissionOffsetQuantity {
            get {
                return ResourceManager.GetString("Res_LineMaximumCommissionOffsetQuantity", resourceCulture);
            }
        }

        public static string Res_LineMaximumCommissionQuantity {
            get {
                return ResourceManager.GetString("Res_LineMaximumCommissionQuantity", resourceCulture);
            }
        }

        public static string Res_LinePleaseEnterTheCompleteAccountTypeAndAccountInformationOrIf {
            get {
                return ResourceManager.GetString("Res_LinePleaseEnterTheCompleteAccountTypeAndAccountInformationOrIf", resourceCulture);
            }
        }

        public static string Res_LinePurchaseStampDutyRate {
            get {
                return ResourceManager.GetString("Res_LinePurchaseStampDutyRate", resourceCulture);
            }
        }

        public static string Res_LineQuantityLimit {
            get {
                return ResourceManager.GetString("Res_LineQuantityLimit", resourceCulture);
            }
        }

        public static string Res_LineSameAccountNumber {
            get {
                return ResourceManager.GetString("Res_LineSameAccountNumber", resourceCulture);
            }
        }

        public static string Res_LineSameSubject {
            get {
                return ResourceManager.GetString("Res_LineSameSubject", resourceCulture);
            }
        }

        public static string Res_LinesHaveTheSameSubject {
            get {
                return ResourceManager.GetString("Res_LinesHaveTheSameSubject", resourceCulture);
            }
        }

        public static string Res_LineShortPositionLimit {
            get {
                return ResourceManager.GetString("Res_LineShortPositionLimit", resourceCulture);
            }
        }

        public static string Res_LineStampDutySold {
            get {
                return ResourceManager.GetString("Res_LineStampDutySold", resourceCulture);
            }
        }

        public static string Res_LineSubjectCode {
            get {
                return ResourceManager.GetString("Res_LineSubjectCode", resourceCulture);
            }
        }

        public static string Res_LinesWithTransactionDirectionAlreadyExistInThePortfolio {
            get {
                return ResourceManager.GetString("Res_LinesWithTransactionDirectionAlreadyExistInThePortfolio", resourceCulture);
            }
        }

        public static string Res_LinkedPrice {
            get {
                return ResourceManager.GetString("Res_LinkedPrice", resourceCulture);
            }
        }

        public static string Res_LiquidatedDamagesForAgreedMarginTrading {
            get {
                return ResourceManager.GetString("Res_LiquidatedDamagesForAgreedMarginTrading", resourceCulture);
            }
        }

        public static string Res_LiquidatedDamagesRate {
            get {
                return ResourceManager.GetString("Res_LiquidatedDamagesRate", resourceCulture);
            }
        }

        public static string Res_LiquiditySeekingAlgorithm {
            get {
                return ResourceManager.GetString("Res_LiquiditySeekingAlgorithm", resourceCulture);
            }
        }

        public static string Res_LiquidityShares {
            get {
                return ResourceManager.GetString("Res_LiquidityShares", resourceCulture);
            }
        }

        public static string Res_LiquidityValue {
            get {
                return ResourceManager.GetString("Res_LiquidityValue", resourceCulture);
            }
        }

        public static string Res_List {
            get {
                return ResourceManager.GetString("Res_List", resourceCulture);
            }
        }

        public static string Res_List_LieBiao {
            get {
                return ResourceManager.GetString("Res_List_LieBiao", resourceCulture);
            }
        }

        public static string Res_ListIsEmpty {
            get {
                return ResourceManager.GetString("Res_ListIsEmpty", resourceCulture);
            }
        }

        public static string Res_ListOfETFCanBeSubscribedAndRedeemed {
            get {
                return ResourceManager.GetString("Res_ListOfETFCanBeSubscribedAndRedeemed", resourceCulture);
            }
        }

        public static string Res_ListOfPortfolioPositionIsEmpty {
            get {
                return ResourceManager.GetString("Res_ListOfPortfolioPositionIsEmpty", resourceCulture);
            }
        }

        public static string Res_ListParameterWithCommaAsSeparatorExample600030Sh000002SZ {
            get {
                return ResourceManager.GetString("Res_ListParameterWithCommaAsSeparatorExample600030Sh000002SZ", resourceCulture);
            }
        }

        public static string Res_Listshares {
            get {
                return ResourceManager.GetString("Res_Listshares", resourceCulture);
            }
        }

        public static string Res_ListsharesemptyTips {
            get {
                return ResourceManager.GetString("Res_ListsharesemptyTips", resourceCulture);
            }
        }

        public static string Res_ListsharesTypeTips {
            get {
                return ResourceManager.GetString("Res_ListsharesTypeTips", resourceCulture);
            }
        }

        public static string Res_Load {
            get {
                return ResourceManager.GetString("Res_Load", resourceCulture);
            }
        }

        public static string Res_LoadAlgorithmPolicyData_Ellipsis {
            get {
                return ResourceManager.GetString("Res_LoadAlgorithmPolicyData_Ellipsis", resourceCulture);
            }
        }

        public static string Res_LoadAlgorithmPolicyInstance {
            get {
                return ResourceManager.GetString("Res_LoadAlgorithmPolicyInstance", resourceCulture);
            }
        }

        public static string Res_LoadAndInitialize {
            get {
                return ResourceManager.GetString("Res_LoadAndInitialize", resourceCulture);
            }
        }

        public static string Res_LoadCustomerParameterInformation {
            get {
                return ResourceManager.GetString("Res_LoadCustomerParameterInformation", resourceCulture);
            }
        }

        public static string Res_LoadCustomParameters {
            get {
                return ResourceManager.GetString("Res_LoadCustomParameters", resourceCulture);
            }
        }

        public static string Res_LoadData {
            get {
                return ResourceManager.GetString("Res_LoadData", resourceCulture);
            }
        }

        public static string Res_LoadDefaultParametersFailed {
            get {
                return ResourceManager.GetString("Res_LoadDefaultParametersFailed", resourceCulture);
            }
        }
    }
}
