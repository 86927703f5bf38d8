public partial class UiStrings {
    public static string Res_PleaseKeepTheXTT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheXTT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }
    
    public static string Res_PleaseKeepTheYLT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheYLT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }
    
    public static string Res_PleaseKeepTheZCETFT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheZCETFT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }
    
    public static string Res_PleaseKeepTheZCT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheZCT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }
    
    public static string Res_PleaseLogInWithTestAccountTheAccountOfProductionEnvironment {
        get {
            return ResourceManager.GetString("Res_PleaseLogInWithTestAccountTheAccountOfProductionEnvironment", resourceCulture);
        }
    }
    
    public static string Res_PleasePayAttentionToWhetherThereIsAbnormalLoginInTheAccount {
        get {
            return ResourceManager.GetString("Res_PleasePayAttentionToWhetherThereIsAbnormalLoginInTheAccount", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelect {
        get {
            return ResourceManager.GetString("Res_PleaseSelect", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectAccountFirst {
        get {
            return ResourceManager.GetString("Res_PleaseSelectAccountFirst", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectAccountNo {
        get {
            return ResourceManager.GetString("Res_PleaseSelectAccountNo", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectAccountNumber {
        get {
            return ResourceManager.GetString("Res_PleaseSelectAccountNumber", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectAContract {
        get {
            return ResourceManager.GetString("Res_PleaseSelectAContract", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectAlgoType {
        get {
            return ResourceManager.GetString("Res_PleaseSelectAlgoType", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectAnAccount {
        get {
            return ResourceManager.GetString("Res_PleaseSelectAnAccount", resourceCulture);
        }
    }

    public static string Res_PleaseSelectAnAccount_QingXuanZeZhangHu {
        get {
            return ResourceManager.GetString("Res_PleaseSelectAnAccount_QingXuanZeZhangHu", resourceCulture);
        }
    }

    public static string Res_PleaseSelectAShareAccountForTradingAShare {
        get {
            return ResourceManager.GetString("Res_PleaseSelectAShareAccountForTradingAShare", resourceCulture);
        }
    }

    public static string Res_PleaseSelectAtLeastOneItem {
        get {
            return ResourceManager.GetString("Res_PleaseSelectAtLeastOneItem", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectAtLeastOnePieceOfData {
        get {
            return ResourceManager.GetString("Res_PleaseSelectAtLeastOnePieceOfData", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectAtLeastOneProposalToVote {
        get {
            return ResourceManager.GetString("Res_PleaseSelectAtLeastOneProposalToVote", resourceCulture);
        }
    }

    public static string Res_PleaseSelectBasket {
        get {
            return ResourceManager.GetString("Res_PleaseSelectBasket", resourceCulture);
        }
    }

    public static string Res_PleaseSelectBasketAccount {
        get {
            return ResourceManager.GetString("Res_PleaseSelectBasketAccount", resourceCulture);
        }
    }

    public static string Res_PleaseSelectBasketB {
        get {
            return ResourceManager.GetString("Res_PleaseSelectBasketB", resourceCulture);
        }
    }

    public static string Res_PleaseSelectBasketBAccount {
        get {
            return ResourceManager.GetString("Res_PleaseSelectBasketBAccount", resourceCulture);
        }
    }

    public static string Res_PleaseSelectBasketBTrackingIndex {
        get {
            return ResourceManager.GetString("Res_PleaseSelectBasketBTrackingIndex", resourceCulture);
        }
    }

    public static string Res_PleaseSelectBasketTrackingIndex {
        get {
            return ResourceManager.GetString("Res_PleaseSelectBasketTrackingIndex", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectCallOptions {
        get {
            return ResourceManager.GetString("Res_PleaseSelectCallOptions", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectClass {
        get {
            return ResourceManager.GetString("Res_PleaseSelectClass", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectContactInformation {
        get {
            return ResourceManager.GetString("Res_PleaseSelectContactInformation", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectContract {
        get {
            return ResourceManager.GetString("Res_PleaseSelectContract", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectContract1 {
        get {
            return ResourceManager.GetString("Res_PleaseSelectContract1", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectContract2 {
        get {
            return ResourceManager.GetString("Res_PleaseSelectContract2", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectCorrespondingItemToDelete {
        get {
            return ResourceManager.GetString("Res_PleaseSelectCorrespondingItemToDelete", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectCorrespondingItemToResumeRunning {
        get {
            return ResourceManager.GetString("Res_PleaseSelectCorrespondingItemToResumeRunning", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectCreditAccount {
        get {
            return ResourceManager.GetString("Res_PleaseSelectCreditAccount", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectCreditAccountFirst {
        get {
            return ResourceManager.GetString("Res_PleaseSelectCreditAccountFirst", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectDerivativeAccount {
        get {
            return ResourceManager.GetString("Res_PleaseSelectDerivativeAccount", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectETF {
        get {
            return ResourceManager.GetString("Res_PleaseSelectETF", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectETFAccount {
        get {
            return ResourceManager.GetString("Res_PleaseSelectETFAccount", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectETFPortType {
        get {
            return ResourceManager.GetString("Res_PleaseSelectETFPortType", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectFundAccountNumberFirst {
        get {
            return ResourceManager.GetString("Res_PleaseSelectFundAccountNumberFirst", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectFXFuturesAccount {
        get {
            return ResourceManager.GetString("Res_PleaseSelectFXFuturesAccount", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectIndexFuturesAccount {
        get {
            return ResourceManager.GetString("Res_PleaseSelectIndexFuturesAccount", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectLongTradingAccount {
        get {
            return ResourceManager.GetString("Res_PleaseSelectLongTradingAccount", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectNormalAccount {
        get {
            return ResourceManager.GetString("Res_PleaseSelectNormalAccount", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectOptionsTradingAccount {
        get {
            return ResourceManager.GetString("Res_PleaseSelectOptionsTradingAccount", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectOrderType {
        get {
            return ResourceManager.GetString("Res_PleaseSelectOrderType", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectPolicyType {
        get {
            return ResourceManager.GetString("Res_PleaseSelectPolicyType", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectPosition {
        get {
            return ResourceManager.GetString("Res_PleaseSelectPosition", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectPriceType {
        get {
            return ResourceManager.GetString("Res_PleaseSelectPriceType", resourceCulture);
        }
    }

    public static string Res_PleaseSelectPriceType_QingXuanZeJiaGeLeiXing {
        get {
            return ResourceManager.GetString("Res_PleaseSelectPriceType_QingXuanZeJiaGeLeiXing", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectProductCode {
        get {
            return ResourceManager.GetString("Res_PleaseSelectProductCode", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectProductCodeToBeMonitiored {
        get {
            return ResourceManager.GetString("Res_PleaseSelectProductCodeToBeMonitiored", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectPutOptions {
        get {
            return ResourceManager.GetString("Res_PleaseSelectPutOptions", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectRatioOfBuyingETF {
        get {
            return ResourceManager.GetString("Res_PleaseSelectRatioOfBuyingETF", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectRatioOfSellingETF {
        get {
            return ResourceManager.GetString("Res_PleaseSelectRatioOfSellingETF", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectRolloverRecord {
        get {
            return ResourceManager.GetString("Res_PleaseSelectRolloverRecord", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectShortTradingAccount {
        get {
            return ResourceManager.GetString("Res_PleaseSelectShortTradingAccount", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectSpecificAccountTheSummaryAccountDoesNotSupportThis {
        get {
            return ResourceManager.GetString("Res_PleaseSelectSpecificAccountTheSummaryAccountDoesNotSupportThis", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectStrategyFirst {
        get {
            return ResourceManager.GetString("Res_PleaseSelectStrategyFirst", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectSupplementaryPriceType {
        get {
            return ResourceManager.GetString("Res_PleaseSelectSupplementaryPriceType", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheAccountOfHongKongStockConnectForTradingHongKong {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheAccountOfHongKongStockConnectForTradingHongKong", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheCommissionPrice {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheCommissionPrice", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheCommissionPriceForTheReplenishment {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheCommissionPriceForTheReplenishment", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheDirectionOfMultiEntrustment {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheDirectionOfMultiEntrustment", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheDirectionOfShortOrder {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheDirectionOfShortOrder", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheExecutionMethod {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheExecutionMethod", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheInstanceYouWantToDisplayThatIsNotBootedByThis {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheInstanceYouWantToDisplayThatIsNotBootedByThis", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheItemToBeTagged {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheItemToBeTagged", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheMarkOfSpeculativeHedging {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheMarkOfSpeculativeHedging", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheNumberOfConstituentShares {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheNumberOfConstituentShares", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectThePriceDifferenceCalculationMethod {
        get {
            return ResourceManager.GetString("Res_PleaseSelectThePriceDifferenceCalculationMethod", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectThePriceTypeOfSellingParameter {
        get {
            return ResourceManager.GetString("Res_PleaseSelectThePriceTypeOfSellingParameter", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectThePriceTypeOfTheBuyParameter {
        get {
            return ResourceManager.GetString("Res_PleaseSelectThePriceTypeOfTheBuyParameter", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectThePriceTypeUnderCancellation {
        get {
            return ResourceManager.GetString("Res_PleaseSelectThePriceTypeUnderCancellation", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheReplenishmentPriceTypeOfPurchaseParameter {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheReplenishmentPriceTypeOfPurchaseParameter", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheReplenishmentPriceTypeOfSellingParameter {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheReplenishmentPriceTypeOfSellingParameter", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheStockOpeningType {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheStockOpeningType", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheStrategyToBeExecuted {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheStrategyToBeExecuted", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTheTradingDirection {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheTradingDirection", resourceCulture);
        }
    }

    public static string Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTradeUnderlying {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTradeUnderlying", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTradingAccount {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTradingAccount", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectTransactionPriceType {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTransactionPriceType", resourceCulture);
        }
    }

    public static string Res_PleaseSelectTransactionPriceType_QingXuanZeChengJiaoJiaGeLeiXing {
        get {
            return ResourceManager.GetString("Res_PleaseSelectTransactionPriceType_QingXuanZeChengJiaoJiaGeLeiXing", resourceCulture);
        }
    }
    
    public static string Res_PleaseSelectType {
        get {
            return ResourceManager.GetString("Res_PleaseSelectType", resourceCulture);
        }
    }
    
    public static string Res_PleaseSpecifyTheDBFFile {
        get {
            return ResourceManager.GetString("Res_PleaseSpecifyTheDBFFile", resourceCulture);
        }
    }
    
    public static string Res_PleaseSpecifyTheDirectoryWhereTheCSVFileIsLocated {
        get {
            return ResourceManager.GetString("Res_PleaseSpecifyTheDirectoryWhereTheCSVFileIsLocated", resourceCulture);
        }
    }
    
    public static string Res_PleaseTryAgainDatabaseCannotBeClosed {
        get {
            return ResourceManager.GetString("Res_PleaseTryAgainDatabaseCannotBeClosed", resourceCulture);
        }
    }
    
    public static string Res_PleaseUploadTheAccountNoListWhichNeedToTrade {
        get {
            return ResourceManager.GetString("Res_PleaseUploadTheAccountNoListWhichNeedToTrade", resourceCulture);
        }
    }
    
    public static string Res_PledgeAlgoClosePosition {
        get {
            return ResourceManager.GetString("Res_PledgeAlgoClosePosition", resourceCulture);
        }
    }
    
    public static string Res_Point {
        get {
            return ResourceManager.GetString("Res_Point", resourceCulture);
        }
    }
    
    public static string Res_PoliceOfficerCertificate {
        get {
            return ResourceManager.GetString("Res_PoliceOfficerCertificate", resourceCulture);
        }
    }
    
    public static string Res_PolicyDefaultParameters {
        get {
            return ResourceManager.GetString("Res_PolicyDefaultParameters", resourceCulture);
        }
    }
    
    public static string Res_PolicyExecutionStatistics {
        get {
            return ResourceManager.GetString("Res_PolicyExecutionStatistics", resourceCulture);
        }
    }
    
    public static string Res_PolicyFile {
        get {
            return ResourceManager.GetString("Res_PolicyFile", resourceCulture);
        }
    }
    
    public static string Res_PolicyInstanceFailedToStart {
        get {
            return ResourceManager.GetString("Res_PolicyInstanceFailedToStart", resourceCulture);
        }
    }
    
    public static string Res_PolicyInstances {
        get {
            return ResourceManager.GetString("Res_PolicyInstances", resourceCulture);
        }
    }
    
    public static string Res_PolicyOperationFailed {
        get {
            return ResourceManager.GetString("Res_PolicyOperationFailed", resourceCulture);
        }
    }
    
    public static string Res_PolicyTypeCannotBeEmpty {
        get {
            return ResourceManager.GetString("Res_PolicyTypeCannotBeEmpty", resourceCulture);
        }
    }
    
    public static string Res_PortfolioAlgoTips {
        get {
            return ResourceManager.GetString("Res_PortfolioAlgoTips", resourceCulture);
        }
    }
    
    public static string Res_PortfolioDirection {
        get {
            return ResourceManager.GetString("Res_PortfolioDirection", resourceCulture);
        }
    }
    
    public static string Res_PortfolioExercise {
        get {
            return ResourceManager.GetString("Res_PortfolioExercise", resourceCulture);
        }
    }
    
    public static string Res_PortfolioMargin {
        get {
            return ResourceManager.GetString("Res_PortfolioMargin", resourceCulture);
        }
    }
    
    public static string Res_PortfolioNo {
        get {
            return ResourceManager.GetString("Res_PortfolioNo", resourceCulture);
        }
    }
    
    public static string Res_PortfolioQuota {
        get {
            return ResourceManager.GetString("Res_PortfolioQuota", resourceCulture);
        }
    }
    
    public static string Res_PortfolioReduceStockTips {
        get {
            return ResourceManager.GetString("Res_PortfolioReduceStockTips", resourceCulture);
        }
    }
    
    public static string Res_PortfolioService {
        get {
            return ResourceManager.GetString("Res_PortfolioService", resourceCulture);
        }
    }
    
    public static string Res_PortfolioStockPositionIncreaseTips {
        get {
            return ResourceManager.GetString("Res_PortfolioStockPositionIncreaseTips", resourceCulture);
        }
    }
    
    public static string Res_PortfolioStrategyCode {
        get {
            return ResourceManager.GetString("Res_PortfolioStrategyCode", resourceCulture);
        }
    }
    
    public static string Res_PortfolioStrategyName {
        get {
            return ResourceManager.GetString("Res_PortfolioStrategyName", resourceCulture);
        }
    }
    
    public static string Res_PositionBalanceControlMaximumNumberOfTransactions {
        get {
            return ResourceManager.GetString("Res_PositionBalanceControlMaximumNumberOfTransactions", resourceCulture);
        }
    }
    
    public static string Res_PositionBalanceControlValueRange24 {
        get {
            return ResourceManager.GetString("Res_PositionBalanceControlValueRange24", resourceCulture);
        }
    }
    
    public static string Res_PositionDirection {
        get {
            return ResourceManager.GetString("Res_PositionDirection", resourceCulture);
        }
    }
    
    public static string Res_PositionHoldingRatio {
        get {
            return ResourceManager.GetString("Res_PositionHoldingRatio", resourceCulture);
        }
    }
    
    public static string Res_PositionInformationInquiry {
        get {
            return ResourceManager.GetString("Res_PositionInformationInquiry", resourceCulture);
        }
    }
    
    public static string Res_PositionIsEmpty {
        get {
            return ResourceManager.GetString("Res_PositionIsEmpty", resourceCulture);
        }
    }
    
    public static string Res_PositionList {
        get {
            return ResourceManager.GetString("Res_PositionList", resourceCulture);
        }
    }
    
    public static string Res_PositionNature {
        get {
            return ResourceManager.GetString("Res_PositionNature", resourceCulture);
        }
    }
    
    public static string Res_PositionProportionCannotBeNegative {
        get {
            return ResourceManager.GetString("Res_PositionProportionCannotBeNegative", resourceCulture);
        }
    }
    
    public static string Res_PositionRecord {
        get {
            return ResourceManager.GetString("Res_PositionRecord", resourceCulture);
        }
    }
    
    public static string Res_PositionReduction {
        get {
            return ResourceManager.GetString("Res_PositionReduction", resourceCulture);
        }
    }
    
    public static string Res_PositionTransferIn {
        get {
            return ResourceManager.GetString("Res_PositionTransferIn", resourceCulture);
        }
    }
    
    public static string Res_PositionType {
        get {
            return ResourceManager.GetString("Res_PositionType", resourceCulture);
        }
    }
    
    public static string Res_PositionTypeValueGeneralBusinessPosition1SpecialBusinessPosition {
        get {
            return ResourceManager.GetString("Res_PositionTypeValueGeneralBusinessPosition1SpecialBusinessPosition", resourceCulture);
        }
    }
    
    public static string Res_Pound {
        get {
            return ResourceManager.GetString("Res_Pound", resourceCulture);
        }
    }
    
    public static string Res_PreAllocatedQuantity {
        get {
            return ResourceManager.GetString("Res_PreAllocatedQuantity", resourceCulture);
        }
    }
    
    public static string Res_PreAllocatedTimeForThisBatch {
        get {
            return ResourceManager.GetString("Res_PreAllocatedTimeForThisBatch", resourceCulture);
        }
    }
    
    public static string Res_Precautions {
        get {
            return ResourceManager.GetString("Res_Precautions", resourceCulture);
        }
    }
    
    public static string Res_PreDistribution {
        get {
            return ResourceManager.GetString("Res_PreDistribution", resourceCulture);
        }
    }
    
    public static string Res_Premium_YiJia {
        get {
            return ResourceManager.GetString("Res_Premium_YiJia", resourceCulture);
        }
    }
    
    public static string Res_PremiumArbitrage {
        get {
            return ResourceManager.GetString("Res_PremiumArbitrage", resourceCulture);
        }
    }
    
    public static string Res_PremiumArbitrageAutomaticSubscription {
        get {
            return ResourceManager.GetString("Res_PremiumArbitrageAutomaticSubscription", resourceCulture);
        }
    }
    
    public static string Res_PremiumRate {
        get {
            return ResourceManager.GetString("Res_PremiumRate", resourceCulture);
        }
    }
    
    public static string Res_PremiumRatio {
        get {
            return ResourceManager.GetString("Res_PremiumRatio", resourceCulture);
        }
    }
    
    public static string Res_PremiumRatioUnderlyingAssetPurchase {
        get {
            return ResourceManager.GetString("Res_PremiumRatioUnderlyingAssetPurchase", resourceCulture);
        }
    }
    
    public static string Res_PrePurchaseAmountMustBe0 {
        get {
            return ResourceManager.GetString("Res_PrePurchaseAmountMustBe0", resourceCulture);
        }
    }
    
    public static string Res_PresentRightsAndInterests {
        get {
            return ResourceManager.GetString("Res_PresentRightsAndInterests", resourceCulture);
        }
    }
    
    public static string Res_PreSplitInstructionsGeneratedSuccessfully {
        get {
            return ResourceManager.GetString("Res_PreSplitInstructionsGeneratedSuccessfully", resourceCulture);
        }
    }
    
    public static string Res_PressAndHoldCtrlOrShiftAndClickToSelectMultipleLines {
        get {
            return ResourceManager.GetString("Res_PressAndHoldCtrlOrShiftAndClickToSelectMultipleLines", resourceCulture);
        }
    }
    
    public static string Res_Preview {
        get {
            return ResourceManager.GetString("Res_Preview", resourceCulture);
        }
    }
    
    public static string Res_PreviousClosingPrice {
        get {
            return ResourceManager.GetString("Res_PreviousClosingPrice", resourceCulture);
        }
    }

    public static string Res_PreviousClosingPrice_ZuoJie {
        get {
            return ResourceManager.GetString("Res_PreviousClosingPrice_ZuoJie", resourceCulture);
        }
    }

    public static string Res_PreviousClosingPrice_ZuoShou {
        get {
            return ResourceManager.GetString("Res_PreviousClosingPrice_ZuoShou", resourceCulture);
        }
    }
    
    public static string Res_PreviousContractNumber {
        get {
            return ResourceManager.GetString("Res_PreviousContractNumber", resourceCulture);
        }
    }
    
    public static string Res_Price {
        get {
            return ResourceManager.GetString("Res_Price", resourceCulture);
        }
    }

    public static string Res_Price_DingJia {
        get {
            return ResourceManager.GetString("Res_Price_DingJia", resourceCulture);
        }
    }

    public static string Res_Price_Jia {
        get {
            return ResourceManager.GetString("Res_Price_Jia", resourceCulture);
        }
    }

    public static string Res_Price_JiaWei {
        get {
            return ResourceManager.GetString("Res_Price_JiaWei", resourceCulture);
        }
    }

    public static string Res_Price_WeiTuoJiaGe {
        get {
            return ResourceManager.GetString("Res_Price_WeiTuoJiaGe", resourceCulture);
        }
    }
    
    public static string Res_Pricecagelimitpercentage {
        get {
            return ResourceManager.GetString("Res_Pricecagelimitpercentage", resourceCulture);
        }
    }
    
    public static string Res_Pricecagelimitpercentagecannotempty {
        get {
            return ResourceManager.GetString("Res_Pricecagelimitpercentagecannotempty", resourceCulture);
        }
    }
    
    public static string Res_Pricecagelimitsthenumberofticksizes {
        get {
            return ResourceManager.GetString("Res_Pricecagelimitsthenumberofticksizes", resourceCulture);
        }
    }
    
    public static string Res_Pricecagelimitticksizecannotbeempty {
        get {
            return ResourceManager.GetString("Res_Pricecagelimitticksizecannotbeempty", resourceCulture);
        }
    }
    
    public static string Res_PricecagerestrictionTicksizemustbegreaterthan0 {
        get {
            return ResourceManager.GetString("Res_PricecagerestrictionTicksizemustbegreaterthan0", resourceCulture);
        }
    }
    
    public static string Res_PriceCeiling {
        get {
            return ResourceManager.GetString("Res_PriceCeiling", resourceCulture);
        }
    }
    
    public static string Res_PriceCustomAmountPriceOtherOffset_Percentage {
        get {
            return ResourceManager.GetString("Res_PriceCustomAmountPriceOtherOffset_Percentage", resourceCulture);
        }
    }
    
    public static string Res_PriceDeviation {
        get {
            return ResourceManager.GetString("Res_PriceDeviation", resourceCulture);
        }
    }
    
    public static string Res_PriceDeviationBasedOnTheLatestPriceIfNotCheckedItWillBeCalculatedBasedOnThePriceReceivedYesterday {
        get {
            return ResourceManager.GetString("Res_PriceDeviationBasedOnTheLatestPriceIfNotCheckedItWillBeCalculatedBasedOnThePriceReceivedYesterday", resourceCulture);
        }
    }
    
    public static string Res_PriceDeviationIsNotAValidValue {
        get {
            return ResourceManager.GetString("Res_PriceDeviationIsNotAValidValue", resourceCulture);
        }
    }
    
    public static string Res_PriceDifferenceType {
        get {
            return ResourceManager.GetString("Res_PriceDifferenceType", resourceCulture);
        }
    }
    
    public static string Res_PriceDifferenceValue {
        get {
            return ResourceManager.GetString("Res_PriceDifferenceValue", resourceCulture);
        }
    }
    
    public static string Res_PriceDownPoints_JiaGeXiaFuFen {
        get {
            return ResourceManager.GetString("Res_PriceDownPoints_JiaGeXiaFuFen", resourceCulture);
        }
    }
    
    public static string Res_Pricegreaterthanzero {
        get {
            return ResourceManager.GetString("Res_Pricegreaterthanzero", resourceCulture);
        }
    }
    
    public static string Res_PriceIntervalSetting {
        get {
            return ResourceManager.GetString("Res_PriceIntervalSetting", resourceCulture);
        }
    }
    
    public static string Res_PriceLimit0MeansNoPriceLimitTheDefaultIs0 {
        get {
            return ResourceManager.GetString("Res_PriceLimit0MeansNoPriceLimitTheDefaultIs0", resourceCulture);
        }
    }
    
    public static string Res_PriceLimitFillInPrice {
        get {
            return ResourceManager.GetString("Res_PriceLimitFillInPrice", resourceCulture);
        }
    }
    
    public static string Res_PriceLimitGFD {
        get {
            return ResourceManager.GetString("Res_PriceLimitGFD", resourceCulture);
        }
    }
    
    public static string Res_PriceLimitRatioOfCallAuction {
        get {
            return ResourceManager.GetString("Res_PriceLimitRatioOfCallAuction", resourceCulture);
        }
    }
    
    public static string Res_PriceLimitRatioOfContinuousBidding {
        get {
            return ResourceManager.GetString("Res_PriceLimitRatioOfContinuousBidding", resourceCulture);
        }
    }
    
    public static string Res_PriceMovement {
        get {
            return ResourceManager.GetString("Res_PriceMovement", resourceCulture);
        }
    }

    public static string Res_PriceMovement_ZhangDieFu {
        get {
            return ResourceManager.GetString("Res_PriceMovement_ZhangDieFu", resourceCulture);
        }
    }
    
    public static string Res_PriceMovementOfIntraday_Percentage {
        get {
            return ResourceManager.GetString("Res_PriceMovementOfIntraday_Percentage", resourceCulture);
        }
    }
    
    public static string Res_PriceMustBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_PriceMustBeGreaterThan0", resourceCulture);
        }
    }
    
    public static string Res_Pricenodesaresetincorrectlyarrangetheminorderfromhightolow {
        get {
            return ResourceManager.GetString("Res_Pricenodesaresetincorrectlyarrangetheminorderfromhightolow", resourceCulture);
        }
    }
    
    public static string Res_Pricenodesaresetincorrectlygreaterthanthegridhighprice {
        get {
            return ResourceManager.GetString("Res_Pricenodesaresetincorrectlygreaterthanthegridhighprice", resourceCulture);
        }
    }
}
