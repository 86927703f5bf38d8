public partial class UiStrings {

    public static string Res_PleaseDoubleClickOnSingleItemForOtherLiabilities {
        get {
            return ResourceManager.GetString("Res_PleaseDoubleClickOnSingleItemForOtherLiabilities", resourceCulture);
        }
    }


    public static string Res_PleaseEditTheReductionQuantityToAdjust {
        get {
            return ResourceManager.GetString("Res_PleaseEditTheReductionQuantityToAdjust", resourceCulture);
        }
    }


    public static string Res_PleaseEditYourPolicyHereOrClickTheButtonAboveToLoadThePolicyFile {
        get {
            return ResourceManager.GetString("Res_PleaseEditYourPolicyHereOrClickTheButtonAboveToLoadThePolicyFile", resourceCulture);
        }
    }

    public static string Res_PleaseEditYourPolicyHereOrClickTheButtonAboveToLoadThePolicyFile_QingZaiCiBianJiNinDeCeLueHuoZheDianJiShangMianDeAnNiuJiaZaiCeLueWenJianKuaiJieJianJianYunXingCeLueSuFangCeLueBianJiKuang {
        get {
            return ResourceManager.GetString("Res_PleaseEditYourPolicyHereOrClickTheButtonAboveToLoadThePolicyFile_QingZaiCiBianJiNinDeCeLueHuoZheDianJiShangMianDeAnNiuJiaZaiCeLueWenJianKuaiJieJianJianYunXingCeLueSuFangCeLueBianJiKuang", resourceCulture);
        }
    }


    public static string Res_PleaseEnterAGroupName {
        get {
            return ResourceManager.GetString("Res_PleaseEnterAGroupName", resourceCulture);
        }
    }


    public static string Res_PleaseEnterANumericalValue {
        get {
            return ResourceManager.GetString("Res_PleaseEnterANumericalValue", resourceCulture);
        }
    }


    public static string Res_PleaseEnterAPositiveInteger {
        get {
            return ResourceManager.GetString("Res_PleaseEnterAPositiveInteger", resourceCulture);
        }
    }


    public static string Res_PleaseEnterAValid {
        get {
            return ResourceManager.GetString("Res_PleaseEnterAValid", resourceCulture);
        }
    }


    public static string Res_PleaseEnterAValidSecurityCode {
        get {
            return ResourceManager.GetString("Res_PleaseEnterAValidSecurityCode", resourceCulture);
        }
    }


    public static string Res_PleaseEnterCombinationID {
        get {
            return ResourceManager.GetString("Res_PleaseEnterCombinationID", resourceCulture);
        }
    }


    public static string Res_PleaseEnterCurrentPassword {
        get {
            return ResourceManager.GetString("Res_PleaseEnterCurrentPassword", resourceCulture);
        }
    }


    public static string Res_PleaseEnterNewPassword {
        get {
            return ResourceManager.GetString("Res_PleaseEnterNewPassword", resourceCulture);
        }
    }


    public static string Res_PleaseEnterOneOfThem {
        get {
            return ResourceManager.GetString("Res_PleaseEnterOneOfThem", resourceCulture);
        }
    }


    public static string Res_PleaseEnterPassword {
        get {
            return ResourceManager.GetString("Res_PleaseEnterPassword", resourceCulture);
        }
    }


    public static string Res_PleaseEnterPeriodDays {
        get {
            return ResourceManager.GetString("Res_PleaseEnterPeriodDays", resourceCulture);
        }
    }


    public static string Res_PleaseEnterSecurityCode {
        get {
            return ResourceManager.GetString("Res_PleaseEnterSecurityCode", resourceCulture);
        }
    }


    public static string Res_PleaseEnterShortTradingDirection {
        get {
            return ResourceManager.GetString("Res_PleaseEnterShortTradingDirection", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheAccountNumber {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheAccountNumber", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheAmount {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheAmount", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheCodePinyinInitialsNameOfTheSecurity {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheCodePinyinInitialsNameOfTheSecurity", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheCommissionPriceFormula {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheCommissionPriceFormula", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheCompletionRatio {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheCompletionRatio", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheCorrectContractPeriodDays {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheCorrectContractPeriodDays", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheCorrectRange {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheCorrectRange", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheCustomerNumber {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheCustomerNumber", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheEndTime {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheEndTime", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheFloorPrice {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheFloorPrice", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheFullParameters {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheFullParameters", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheFullVerificationCode {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheFullVerificationCode", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheFuturesVarietyCode {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheFuturesVarietyCode", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheLoginToken {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheLoginToken", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheLongTradingDirection {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheLongTradingDirection", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheMaximumLossAmount {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheMaximumLossAmount", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheNewPasswordAgain {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheNewPasswordAgain", resourceCulture);
        }
    }


    public static string Res_PleaseEnterThePriceFormulaForSupplementaryOrders {
        get {
            return ResourceManager.GetString("Res_PleaseEnterThePriceFormulaForSupplementaryOrders", resourceCulture);
        }
    }


    public static string Res_PleaseEnterThePriceTypeOfPurchaseParameter {
        get {
            return ResourceManager.GetString("Res_PleaseEnterThePriceTypeOfPurchaseParameter", resourceCulture);
        }
    }


    public static string Res_PleaseEnterThePriceTypeOfSellingParameter {
        get {
            return ResourceManager.GetString("Res_PleaseEnterThePriceTypeOfSellingParameter", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheProductCode {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheProductCode", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheProportionOfTheDecreaseOver {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheProportionOfTheDecreaseOver", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheReplenishmentPriceTypeOfPurchaseParameter {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheReplenishmentPriceTypeOfPurchaseParameter", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheResidualMarketValueSubstitutionCode {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheResidualMarketValueSubstitutionCode", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheStartTime {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheStartTime", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheTargetAmount {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheTargetAmount", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheTargetQuantity {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheTargetQuantity", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheTotalSalesThresholdValueGreaterThanZero {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheTotalSalesThresholdValueGreaterThanZero", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheUpperPrice {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheUpperPrice", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheValidCancellationTimeoutSecondsWhichMustBeGreater {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheValidCancellationTimeoutSecondsWhichMustBeGreater", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheValidMaximumAcctUnilateralPositionQuantityWhichMustBe {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheValidMaximumAcctUnilateralPositionQuantityWhichMustBe", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheValidMaximumNetPurchaseQuantity {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheValidMaximumNetPurchaseQuantity", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheValidMaximumNetSellingQuantity {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheValidMaximumNetSellingQuantity", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheValidMaximumSellingPosition {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheValidMaximumSellingPosition", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheValidMaximumUnilateralPositionQuantityWhichMustBe {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheValidMaximumUnilateralPositionQuantityWhichMustBe", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheValidNumberOfPositionsToBeUsed {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheValidNumberOfPositionsToBeUsed", resourceCulture);
        }
    }


    public static string Res_PleaseEnterTheVerificationCode {
        get {
            return ResourceManager.GetString("Res_PleaseEnterTheVerificationCode", resourceCulture);
        }
    }


    public static string Res_PleaseEnterValidBaseRatio {
        get {
            return ResourceManager.GetString("Res_PleaseEnterValidBaseRatio", resourceCulture);
        }
    }


    public static string Res_PleaseEnterValidBenchmarkPrice {
        get {
            return ResourceManager.GetString("Res_PleaseEnterValidBenchmarkPrice", resourceCulture);
        }
    }


    public static string Res_PleaseEnterValidDropRatioDifference {
        get {
            return ResourceManager.GetString("Res_PleaseEnterValidDropRatioDifference", resourceCulture);
        }
    }


    public static string Res_PleaseEnterValidEndTime {
        get {
            return ResourceManager.GetString("Res_PleaseEnterValidEndTime", resourceCulture);
        }
    }


    public static string Res_PleaseEnterValidMaximumBuyPosition {
        get {
            return ResourceManager.GetString("Res_PleaseEnterValidMaximumBuyPosition", resourceCulture);
        }
    }


    public static string Res_PleaseEnterValidPriceDifference {
        get {
            return ResourceManager.GetString("Res_PleaseEnterValidPriceDifference", resourceCulture);
        }
    }


    public static string Res_PleaseEnterValidRiseMargin {
        get {
            return ResourceManager.GetString("Res_PleaseEnterValidRiseMargin", resourceCulture);
        }
    }


    public static string Res_PleaseEnterValidSingleDelegationQuantity {
        get {
            return ResourceManager.GetString("Res_PleaseEnterValidSingleDelegationQuantity", resourceCulture);
        }
    }


    public static string Res_PleaseEnterValidStartTime {
        get {
            return ResourceManager.GetString("Res_PleaseEnterValidStartTime", resourceCulture);
        }
    }


    public static string Res_PleaseEnterYourMobilePhoneNumber {
        get {
            return ResourceManager.GetString("Res_PleaseEnterYourMobilePhoneNumber", resourceCulture);
        }
    }


    public static string Res_PleaseExitTheProgramAndTryAgain {
        get {
            return ResourceManager.GetString("Res_PleaseExitTheProgramAndTryAgain", resourceCulture);
        }
    }


    public static string Res_PleaseFeedBackTheAboveTestResultsToTheCatsTeamViaBusiness {
        get {
            return ResourceManager.GetString("Res_PleaseFeedBackTheAboveTestResultsToTheCatsTeamViaBusiness", resourceCulture);
        }
    }


    public static string Res_PleaseFeedbackTheFollowingOutputToTheCatsTeam {
        get {
            return ResourceManager.GetString("Res_PleaseFeedbackTheFollowingOutputToTheCatsTeam", resourceCulture);
        }
    }


    public static string Res_PleaseFillInProductCode {
        get {
            return ResourceManager.GetString("Res_PleaseFillInProductCode", resourceCulture);
        }
    }


    public static string Res_PleaseFindOutTheProblemBeforeYouDo {
        get {
            return ResourceManager.GetString("Res_PleaseFindOutTheProblemBeforeYouDo", resourceCulture);
        }
    }


    public static string Res_PleaseImportOptionalShares {
        get {
            return ResourceManager.GetString("Res_PleaseImportOptionalShares", resourceCulture);
        }
    }


    public static string Res_PleaseInformTheCatsTeamToConfirmWhetherTheBackgroundComponents {
        get {
            return ResourceManager.GetString("Res_PleaseInformTheCatsTeamToConfirmWhetherTheBackgroundComponents", resourceCulture);
        }
    }


    public static string Res_PleaseInputAtuoStopLossProfitValueShouldBeLessThan0 {
        get {
            return ResourceManager.GetString("Res_PleaseInputAtuoStopLossProfitValueShouldBeLessThan0", resourceCulture);
        }
    }


    public static string Res_PleaseInputBasePrice {
        get {
            return ResourceManager.GetString("Res_PleaseInputBasePrice", resourceCulture);
        }
    }


    public static string Res_PleaseInputBidSpreadRatio {
        get {
            return ResourceManager.GetString("Res_PleaseInputBidSpreadRatio", resourceCulture);
        }
    }


    public static string Res_PleaseInputCeilingPrice {
        get {
            return ResourceManager.GetString("Res_PleaseInputCeilingPrice", resourceCulture);
        }
    }


    public static string Res_PleaseInputCombinationID {
        get {
            return ResourceManager.GetString("Res_PleaseInputCombinationID", resourceCulture);
        }
    }


    public static string Res_PleaseInputCorrectBuyPrice {
        get {
            return ResourceManager.GetString("Res_PleaseInputCorrectBuyPrice", resourceCulture);
        }
    }


    public static string Res_PleaseInputCorrectMaximumQuantityCanBuy {
        get {
            return ResourceManager.GetString("Res_PleaseInputCorrectMaximumQuantityCanBuy", resourceCulture);
        }
    }


    public static string Res_PleaseInputCorrectSellPrice {
        get {
            return ResourceManager.GetString("Res_PleaseInputCorrectSellPrice", resourceCulture);
        }
    }


    public static string Res_PleaseInputCorrectStockCode {
        get {
            return ResourceManager.GetString("Res_PleaseInputCorrectStockCode", resourceCulture);
        }
    }


    public static string Res_PleaseInputCorrectWeightValue {
        get {
            return ResourceManager.GetString("Res_PleaseInputCorrectWeightValue", resourceCulture);
        }
    }


    public static string Res_PleaseInputETFLockPrice {
        get {
            return ResourceManager.GetString("Res_PleaseInputETFLockPrice", resourceCulture);
        }
    }


    public static string Res_PleaseInputFuturesCode {
        get {
            return ResourceManager.GetString("Res_PleaseInputFuturesCode", resourceCulture);
        }
    }


    public static string Res_PleaseInputFXFuturesCode {
        get {
            return ResourceManager.GetString("Res_PleaseInputFXFuturesCode", resourceCulture);
        }
    }


    public static string Res_PleaseInputIndexFuturesCode {
        get {
            return ResourceManager.GetString("Res_PleaseInputIndexFuturesCode", resourceCulture);
        }
    }


    public static string Res_PleaseInputLowerPrice {
        get {
            return ResourceManager.GetString("Res_PleaseInputLowerPrice", resourceCulture);
        }
    }


    public static string Res_PleaseInputMaximumSellQuantity {
        get {
            return ResourceManager.GetString("Res_PleaseInputMaximumSellQuantity", resourceCulture);
        }
    }


    public static string Res_PleaseInputMimimumQuantityMustBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_PleaseInputMimimumQuantityMustBeGreaterThan0", resourceCulture);
        }
    }


    public static string Res_PleaseInputMonitoringAmount {
        get {
            return ResourceManager.GetString("Res_PleaseInputMonitoringAmount", resourceCulture);
        }
    }


    public static string Res_PleaseInputPurchaseRate {
        get {
            return ResourceManager.GetString("Res_PleaseInputPurchaseRate", resourceCulture);
        }
    }


    public static string Res_PleaseInputQuantity {
        get {
            return ResourceManager.GetString("Res_PleaseInputQuantity", resourceCulture);
        }
    }


    public static string Res_PleaseInputQuantityOfBasket {
        get {
            return ResourceManager.GetString("Res_PleaseInputQuantityOfBasket", resourceCulture);
        }
    }


    public static string Res_PleaseInputRandomFloatingValue0 {
        get {
            return ResourceManager.GetString("Res_PleaseInputRandomFloatingValue0", resourceCulture);
        }
    }


    public static string Res_PleaseInputReboundAmount {
        get {
            return ResourceManager.GetString("Res_PleaseInputReboundAmount", resourceCulture);
        }
    }


    public static string Res_PleaseInputReducingAmount {
        get {
            return ResourceManager.GetString("Res_PleaseInputReducingAmount", resourceCulture);
        }
    }


    public static string Res_PleaseInputReducingRatio {
        get {
            return ResourceManager.GetString("Res_PleaseInputReducingRatio", resourceCulture);
        }
    }


    public static string Res_PleaseInputReducingRatio0100 {
        get {
            return ResourceManager.GetString("Res_PleaseInputReducingRatio0100", resourceCulture);
        }
    }


    public static string Res_PleaseInputReducingRatioMustBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_PleaseInputReducingRatioMustBeGreaterThan0", resourceCulture);
        }
    }


    public static string Res_PleaseInputScaleThreshold {
        get {
            return ResourceManager.GetString("Res_PleaseInputScaleThreshold", resourceCulture);
        }
    }


    public static string Res_PleaseInputSellingRate {
        get {
            return ResourceManager.GetString("Res_PleaseInputSellingRate", resourceCulture);
        }
    }


    public static string Res_PleaseInputSingleOrderQuantitiy {
        get {
            return ResourceManager.GetString("Res_PleaseInputSingleOrderQuantitiy", resourceCulture);
        }
    }


    public static string Res_PleaseInputSMSVerificationCode {
        get {
            return ResourceManager.GetString("Res_PleaseInputSMSVerificationCode", resourceCulture);
        }
    }


    public static string Res_PleaseInputSpecifiedPrice {
        get {
            return ResourceManager.GetString("Res_PleaseInputSpecifiedPrice", resourceCulture);
        }
    }


    public static string Res_PleaseInputSpreadPriceBuy {
        get {
            return ResourceManager.GetString("Res_PleaseInputSpreadPriceBuy", resourceCulture);
        }
    }


    public static string Res_PleaseInputSpreadPriceSell {
        get {
            return ResourceManager.GetString("Res_PleaseInputSpreadPriceSell", resourceCulture);
        }
    }


    public static string Res_PleaseInputStockCode {
        get {
            return ResourceManager.GetString("Res_PleaseInputStockCode", resourceCulture);
        }
    }


    public static string Res_PleaseInputSubstitutionCode {
        get {
            return ResourceManager.GetString("Res_PleaseInputSubstitutionCode", resourceCulture);
        }
    }


    public static string Res_PleaseInputTargetAmount {
        get {
            return ResourceManager.GetString("Res_PleaseInputTargetAmount", resourceCulture);
        }
    }


    public static string Res_PleaseInputTargetAmountMustBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_PleaseInputTargetAmountMustBeGreaterThan0", resourceCulture);
        }
    }


    public static string Res_PleaseInputTargetVolume {
        get {
            return ResourceManager.GetString("Res_PleaseInputTargetVolume", resourceCulture);
        }
    }


    public static string Res_PleaseInputTemplateName {
        get {
            return ResourceManager.GetString("Res_PleaseInputTemplateName", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheCompletedParameters {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheCompletedParameters", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheDerivativeSubject {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheDerivativeSubject", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheDropAmount {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheDropAmount", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheFallingAmount {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheFallingAmount", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheFollowingProportion {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheFollowingProportion", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheIncrease {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheIncrease", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheMaximumNetPurchaseQuantity {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheMaximumNetPurchaseQuantity", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheMaximumOccupiedQuantityOfBottomBin {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheMaximumOccupiedQuantityOfBottomBin", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheMaximumOffsetQuantity {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheMaximumOffsetQuantity", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheMaximumPurchaseQuantity {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheMaximumPurchaseQuantity", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheMaximumTradeOffset {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheMaximumTradeOffset", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheProportionOfIncreaseOver {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheProportionOfIncreaseOver", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheReplenishmentPriceTypeOfSellingParameter {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheReplenishmentPriceTypeOfSellingParameter", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheSellingSpreadRatio {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheSellingSpreadRatio", resourceCulture);
        }
    }


    public static string Res_PleaseInputTheTargetVolumeWhichIsGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_PleaseInputTheTargetVolumeWhichIsGreaterThan0", resourceCulture);
        }
    }


    public static string Res_PleaseInputUndelyingCode {
        get {
            return ResourceManager.GetString("Res_PleaseInputUndelyingCode", resourceCulture);
        }
    }


    public static string Res_PleaseInputVaildETFCode {
        get {
            return ResourceManager.GetString("Res_PleaseInputVaildETFCode", resourceCulture);
        }
    }


    public static string Res_PleaseInputVaildETFUnit {
        get {
            return ResourceManager.GetString("Res_PleaseInputVaildETFUnit", resourceCulture);
        }
    }


    public static string Res_PleaseInputValidOrderLotSizeMustBeGreaterThan0AndLessThan1000 {
        get {
            return ResourceManager.GetString("Res_PleaseInputValidOrderLotSizeMustBeGreaterThan0AndLessThan1000", resourceCulture);
        }
    }


    public static string Res_PleaseInputValidOrderQuantity {
        get {
            return ResourceManager.GetString("Res_PleaseInputValidOrderQuantity", resourceCulture);
        }
    }


    public static string Res_PleaseInputValidRunningTime {
        get {
            return ResourceManager.GetString("Res_PleaseInputValidRunningTime", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheDTradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheDTradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheFTT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheFTT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheGeneralPolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheGeneralPolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheGridTradeInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheGridTradeInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheGXPair3InterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheGXPair3InterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheHJT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheHJT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheHXSTableT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheHXSTableT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheHXT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheHXT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheJGT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheJGT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheKFGYPlusT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheKFGYPlusT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheKFGYT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheKFGYT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheKFPlusT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheKFPlusT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheKFT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheKFT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheQNDT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheQNDT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheSYWT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheSYWT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheTLT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheTLT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheTLT0ZYTradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheTLT0ZYTradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheTTradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheTTradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }


    public static string Res_PleaseKeepTheXHT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
        get {
            return ResourceManager.GetString("Res_PleaseKeepTheXHT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
        }
    }
}
