public partial class UiStrings {
    
    public static string Res_TwoTicksFloatingOnTheFirstPrice_NumberUpper {
        get {
            return ResourceManager.GetString("Res_TwoTicksFloatingOnTheFirstPrice_NumberUpper", resourceCulture);
        }
    }
    
    public static string Res_Type {
        get {
            return ResourceManager.GetString("Res_Type", resourceCulture);
        }
    }
    
    public static string Res_Type_LeiXing {
        get {
            return ResourceManager.GetString("Res_Type_LeiXing", resourceCulture);
        }
    }
    
    public static string Res_TypeOfCirculationNatureOfShares {
        get {
            return ResourceManager.GetString("Res_TypeOfCirculationNatureOfShares", resourceCulture);
        }
    }
    
    public static string Res_UKShares {
        get {
            return ResourceManager.GetString("Res_UKShares", resourceCulture);
        }
    }
    
    public static string Res_UnableToClearSectionInINIFile {
        get {
            return ResourceManager.GetString("Res_UnableToClearSectionInINIFile", resourceCulture);
        }
    }
    
    public static string Res_UnableToGetHistoricalMovingAverage {
        get {
            return ResourceManager.GetString("Res_UnableToGetHistoricalMovingAverage", resourceCulture);
        }
    }
    
    public static string Res_UnableToObtainAccountConnectionIPInformationPleaseConfirmWhether {
        get {
            return ResourceManager.GetString("Res_UnableToObtainAccountConnectionIPInformationPleaseConfirmWhether", resourceCulture);
        }
    }
    
    public static string Res_UnableToObtainAccountConnectionIPInformationPleaseConfirmWhether_WuFaHuoQuZhangHuLianJieXinXiQingQueRenZhangHuShiFouYouWuWangLuoShiFouZhengChang {
        get {
            return ResourceManager.GetString("Res_UnableToObtainAccountConnectionIPInformationPleaseConfirmWhether_WuFaHuoQuZhangH" +
                    "uLianJieXinXiQingQueRenZhangHuShiFouYouWuWangLuoShiFouZhengChang", resourceCulture);
        }
    }
    
    public static string Res_UnableToObtainYesterdayLowestPrice {
        get {
            return ResourceManager.GetString("Res_UnableToObtainYesterdayLowestPrice", resourceCulture);
        }
    }
    
    public static string Res_UnableToStart {
        get {
            return ResourceManager.GetString("Res_UnableToStart", resourceCulture);
        }
    }
    
    public static string Res_UnallocatedQuantity {
        get {
            return ResourceManager.GetString("Res_UnallocatedQuantity", resourceCulture);
        }
    }
    
    public static string Res_Unauthorized {
        get {
            return ResourceManager.GetString("Res_Unauthorized", resourceCulture);
        }
    }
    
    public static string Res_Unauthorized_WeiShouQuan {
        get {
            return ResourceManager.GetString("Res_Unauthorized_WeiShouQuan", resourceCulture);
        }
    }
    
    public static string Res_UnauthorizedInvestmentAdviser {
        get {
            return ResourceManager.GetString("Res_UnauthorizedInvestmentAdviser", resourceCulture);
        }
    }
    
    public static string Res_UnauthorizedPleaseContactAdministrator {
        get {
            return ResourceManager.GetString("Res_UnauthorizedPleaseContactAdministrator", resourceCulture);
        }
    }
    
    public static string Res_Unclassified {
        get {
            return ResourceManager.GetString("Res_Unclassified", resourceCulture);
        }
    }
    
    public static string Res_UnclearPleaseSpecifyTheMarket {
        get {
            return ResourceManager.GetString("Res_UnclearPleaseSpecifyTheMarket", resourceCulture);
        }
    }
    
    public static string Res_Under {
        get {
            return ResourceManager.GetString("Res_Under", resourceCulture);
        }
    }
    
    public static string Res_UnderCostPrice {
        get {
            return ResourceManager.GetString("Res_UnderCostPrice", resourceCulture);
        }
    }
    
    public static string Res_Underlying {
        get {
            return ResourceManager.GetString("Res_Underlying", resourceCulture);
        }
    }
    
    public static string Res_UnderlyingCodeAndAccountTypeAreNotMatchedCanTTrade {
        get {
            return ResourceManager.GetString("Res_UnderlyingCodeAndAccountTypeAreNotMatchedCanTTrade", resourceCulture);
        }
    }
    
    public static string Res_UnderlyingIndex {
        get {
            return ResourceManager.GetString("Res_UnderlyingIndex", resourceCulture);
        }
    }
    
    public static string Res_UnderlyingSummary {
        get {
            return ResourceManager.GetString("Res_UnderlyingSummary", resourceCulture);
        }
    }
    
    public static string Res_Underlyingtargetstockquery {
        get {
            return ResourceManager.GetString("Res_Underlyingtargetstockquery", resourceCulture);
        }
    }
    
    public static string Res_Unequal {
        get {
            return ResourceManager.GetString("Res_Unequal", resourceCulture);
        }
    }
    
    public static string Res_Unexecuted {
        get {
            return ResourceManager.GetString("Res_Unexecuted", resourceCulture);
        }
    }
    
    public static string Res_Unfinished {
        get {
            return ResourceManager.GetString("Res_Unfinished", resourceCulture);
        }
    }
    
    public static string Res_UnfinishedContractQuery {
        get {
            return ResourceManager.GetString("Res_UnfinishedContractQuery", resourceCulture);
        }
    }
    
    public static string Res_UnfinishedOTC {
        get {
            return ResourceManager.GetString("Res_UnfinishedOTC", resourceCulture);
        }
    }
    
    public static string Res_UnforzenBalance {
        get {
            return ResourceManager.GetString("Res_UnforzenBalance", resourceCulture);
        }
    }
    
    public static string Res_Unit {
        get {
            return ResourceManager.GetString("Res_Unit", resourceCulture);
        }
    }
    
    public static string Res_UnitNetValueOfDailyFund {
        get {
            return ResourceManager.GetString("Res_UnitNetValueOfDailyFund", resourceCulture);
        }
    }
    
    public static string Res_UnitOfQuantityAdjustment {
        get {
            return ResourceManager.GetString("Res_UnitOfQuantityAdjustment", resourceCulture);
        }
    }
    
    public static string Res_UnitQuantityPrompt {
        get {
            return ResourceManager.GetString("Res_UnitQuantityPrompt", resourceCulture);
        }
    }
    
    public static string Res_Unknown {
        get {
            return ResourceManager.GetString("Res_Unknown", resourceCulture);
        }
    }
    
    public static string Res_UnknownState {
        get {
            return ResourceManager.GetString("Res_UnknownState", resourceCulture);
        }
    }
    
    public static string Res_UnknownType {
        get {
            return ResourceManager.GetString("Res_UnknownType", resourceCulture);
        }
    }
    
    public static string Res_UnknownTypeOfCertificate {
        get {
            return ResourceManager.GetString("Res_UnknownTypeOfCertificate", resourceCulture);
        }
    }
    
    public static string Res_UnlimitedPrice {
        get {
            return ResourceManager.GetString("Res_UnlimitedPrice", resourceCulture);
        }
    }
    
    public static string Res_UnlimitedTimes {
        get {
            return ResourceManager.GetString("Res_UnlimitedTimes", resourceCulture);
        }
    }
    
    public static string Res_UnLock {
        get {
            return ResourceManager.GetString("Res_UnLock", resourceCulture);
        }
    }
    
    public static string Res_Unnamed {
        get {
            return ResourceManager.GetString("Res_Unnamed", resourceCulture);
        }
    }
    
    public static string Res_UnpaidInterest {
        get {
            return ResourceManager.GetString("Res_UnpaidInterest", resourceCulture);
        }
    }
    
    public static string Res_UnpaidPrincipal {
        get {
            return ResourceManager.GetString("Res_UnpaidPrincipal", resourceCulture);
        }
    }
    
    public static string Res_UnProtect {
        get {
            return ResourceManager.GetString("Res_UnProtect", resourceCulture);
        }
    }
    
    public static string Res_UnrecognizedPolicyName {
        get {
            return ResourceManager.GetString("Res_UnrecognizedPolicyName", resourceCulture);
        }
    }
    
    public static string Res_UnrecognizedPolicyState {
        get {
            return ResourceManager.GetString("Res_UnrecognizedPolicyState", resourceCulture);
        }
    }
    
    public static string Res_UnsatisfiedAverage_Format {
        get {
            return ResourceManager.GetString("Res_UnsatisfiedAverage_Format", resourceCulture);
        }
    }
    
    public static string Res_UnsatisfiedQty_Format {
        get {
            return ResourceManager.GetString("Res_UnsatisfiedQty_Format", resourceCulture);
        }
    }
    
    public static string Res_UnsatisfiedZDF_Format {
        get {
            return ResourceManager.GetString("Res_UnsatisfiedZDF_Format", resourceCulture);
        }
    }
    
    public static string Res_Unsent {
        get {
            return ResourceManager.GetString("Res_Unsent", resourceCulture);
        }
    }
    
    public static string Res_UnSharing {
        get {
            return ResourceManager.GetString("Res_UnSharing", resourceCulture);
        }
    }
    
    public static string Res_UnsplitCount {
        get {
            return ResourceManager.GetString("Res_UnsplitCount", resourceCulture);
        }
    }
    
    public static string Res_UnsupportedPolicyType {
        get {
            return ResourceManager.GetString("Res_UnsupportedPolicyType", resourceCulture);
        }
    }
    
    public static string Res_UntilTheExpirationDateOfTheContract {
        get {
            return ResourceManager.GetString("Res_UntilTheExpirationDateOfTheContract", resourceCulture);
        }
    }
    
    public static string Res_Up_ZhangFu {
        get {
            return ResourceManager.GetString("Res_Up_ZhangFu", resourceCulture);
        }
    }
    
    public static string Res_UpAndDownTicks {
        get {
            return ResourceManager.GetString("Res_UpAndDownTicks", resourceCulture);
        }
    }
    
    public static string Res_Update {
        get {
            return ResourceManager.GetString("Res_Update", resourceCulture);
        }
    }
    
    public static string Res_UpdateOfCommodityCodeTable {
        get {
            return ResourceManager.GetString("Res_UpdateOfCommodityCodeTable", resourceCulture);
        }
    }
    
    public static string Res_UpdatePriceParameters {
        get {
            return ResourceManager.GetString("Res_UpdatePriceParameters", resourceCulture);
        }
    }
    
    public static string Res_UpdateQuotation {
        get {
            return ResourceManager.GetString("Res_UpdateQuotation", resourceCulture);
        }
    }
    
    public static string Res_UpdateTheWhitelistListOfThePolicyAndTheNewWhitelistListWillBe {
        get {
            return ResourceManager.GetString("Res_UpdateTheWhitelistListOfThePolicyAndTheNewWhitelistListWillBe", resourceCulture);
        }
    }
    
    public static string Res_UpdateToLastestDate {
        get {
            return ResourceManager.GetString("Res_UpdateToLastestDate", resourceCulture);
        }
    }
    
    public static string Res_UpDownFloating {
        get {
            return ResourceManager.GetString("Res_UpDownFloating", resourceCulture);
        }
    }
    
    public static string Res_UpDownFloating_ShangXiaFu {
        get {
            return ResourceManager.GetString("Res_UpDownFloating_ShangXiaFu", resourceCulture);
        }
    }
    
    public static string Res_UpLimitBoardAndBuyInstructions {
        get {
            return ResourceManager.GetString("Res_UpLimitBoardAndBuyInstructions", resourceCulture);
        }
    }
    
    public static string Res_UpLimitPrice {
        get {
            return ResourceManager.GetString("Res_UpLimitPrice", resourceCulture);
        }
    }
    
    public static string Res_UploadASingleFile {
        get {
            return ResourceManager.GetString("Res_UploadASingleFile", resourceCulture);
        }
    }
    
    public static string Res_UploadCompletedTransactionDataIsEmpty {
        get {
            return ResourceManager.GetString("Res_UploadCompletedTransactionDataIsEmpty", resourceCulture);
        }
    }
    
    public static string Res_UploadFiles {
        get {
            return ResourceManager.GetString("Res_UploadFiles", resourceCulture);
        }
    }
    
    public static string Res_UploadProductCodeList {
        get {
            return ResourceManager.GetString("Res_UploadProductCodeList", resourceCulture);
        }
    }
    
    public static string Res_UploadUpperDirectory {
        get {
            return ResourceManager.GetString("Res_UploadUpperDirectory", resourceCulture);
        }
    }
    
    public static string Res_UplodaBacktestResultOfDailyChart {
        get {
            return ResourceManager.GetString("Res_UplodaBacktestResultOfDailyChart", resourceCulture);
        }
    }
    
    public static string Res_UplodaBacktestResultOfMinuteChart {
        get {
            return ResourceManager.GetString("Res_UplodaBacktestResultOfMinuteChart", resourceCulture);
        }
    }
    
    public static string Res_UpperAndLowerLimitsOfCommissionPriceDetail {
        get {
            return ResourceManager.GetString("Res_UpperAndLowerLimitsOfCommissionPriceDetail", resourceCulture);
        }
    }
    
    public static string Res_UpperLeverageLimit {
        get {
            return ResourceManager.GetString("Res_UpperLeverageLimit", resourceCulture);
        }
    }
    
    public static string Res_UpperLimitOfCashSubstitutionRatio {
        get {
            return ResourceManager.GetString("Res_UpperLimitOfCashSubstitutionRatio", resourceCulture);
        }
    }
    
    public static string Res_UpperLimitOfIncrease {
        get {
            return ResourceManager.GetString("Res_UpperLimitOfIncrease", resourceCulture);
        }
    }
    
    public static string Res_UpperLimitOfIndividualShares10000Yuan {
        get {
            return ResourceManager.GetString("Res_UpperLimitOfIndividualShares10000Yuan", resourceCulture);
        }
    }
    
    public static string Res_UpperLimitPrice {
        get {
            return ResourceManager.GetString("Res_UpperLimitPrice", resourceCulture);
        }
    }
    
    public static string Res_UpperLimt {
        get {
            return ResourceManager.GetString("Res_UpperLimt", resourceCulture);
        }
    }
    
    public static string Res_UpRatio {
        get {
            return ResourceManager.GetString("Res_UpRatio", resourceCulture);
        }
    }
    
    public static string Res_UpstreamMatchingQuantity {
        get {
            return ResourceManager.GetString("Res_UpstreamMatchingQuantity", resourceCulture);
        }
    }
    
    public static string Res_UpToProfitStopPriceWhenThePriceOfTheMonitoringObjectRisesMore {
        get {
            return ResourceManager.GetString("Res_UpToProfitStopPriceWhenThePriceOfTheMonitoringObjectRisesMore", resourceCulture);
        }
    }
    
    public static string Res_UpTrend {
        get {
            return ResourceManager.GetString("Res_UpTrend", resourceCulture);
        }
    }
    
    public static string Res_USA {
        get {
            return ResourceManager.GetString("Res_USA", resourceCulture);
        }
    }
    
    public static string Res_USD {
        get {
            return ResourceManager.GetString("Res_USD", resourceCulture);
        }
    }
    
    public static string Res_UseBalance {
        get {
            return ResourceManager.GetString("Res_UseBalance", resourceCulture);
        }
    }
    
    public static string Res_UsedMargin {
        get {
            return ResourceManager.GetString("Res_UsedMargin", resourceCulture);
        }
    }
    
    public static string Res_UsedMarginForSecuritiesLending {
        get {
            return ResourceManager.GetString("Res_UsedMarginForSecuritiesLending", resourceCulture);
        }
    }
    
    public static string Res_UsedMarginOfPortfolioStrategy {
        get {
            return ResourceManager.GetString("Res_UsedMarginOfPortfolioStrategy", resourceCulture);
        }
    }
    
    public static string Res_UseDynamicIopvValueToEstimatePurchaseAmount {
        get {
            return ResourceManager.GetString("Res_UseDynamicIopvValueToEstimatePurchaseAmount", resourceCulture);
        }
    }
    
    public static string Res_UseIopvToCalculateFormulaValue {
        get {
            return ResourceManager.GetString("Res_UseIopvToCalculateFormulaValue", resourceCulture);
        }
    }
    
    public static string Res_UseNewOrderUpdateFileCheckTip {
        get {
            return ResourceManager.GetString("Res_UseNewOrderUpdateFileCheckTip", resourceCulture);
        }
    }
    
    public static string Res_UseNewOrderUpdateFileUnCheckTip {
        get {
            return ResourceManager.GetString("Res_UseNewOrderUpdateFileUnCheckTip", resourceCulture);
        }
    }
    
    public static string Res_UseOfSpecialPositionCreditAccountOnly {
        get {
            return ResourceManager.GetString("Res_UseOfSpecialPositionCreditAccountOnly", resourceCulture);
        }
    }
    
    public static string Res_UseOfSpecialPositions {
        get {
            return ResourceManager.GetString("Res_UseOfSpecialPositions", resourceCulture);
        }
    }
    
    public static string Res_UseOnlyThisPriceParameter {
        get {
            return ResourceManager.GetString("Res_UseOnlyThisPriceParameter", resourceCulture);
        }
    }
    
    public static string Res_UseQuantity {
        get {
            return ResourceManager.GetString("Res_UseQuantity", resourceCulture);
        }
    }
    
    public static string Res_UserManual {
        get {
            return ResourceManager.GetString("Res_UserManual", resourceCulture);
        }
    }
    
    public static string Res_UserParameters {
        get {
            return ResourceManager.GetString("Res_UserParameters", resourceCulture);
        }
    }
    
    public static string Res_UseTdayMode {
        get {
            return ResourceManager.GetString("Res_UseTdayMode", resourceCulture);
        }
    }
    
    public static string Res_UseTheAmountEstimatedFromYesterdayClosingPriceFuturesCalculate {
        get {
            return ResourceManager.GetString("Res_UseTheAmountEstimatedFromYesterdayClosingPriceFuturesCalculate", resourceCulture);
        }
    }
    
    public static string Res_UseTheQuantityOfPosition {
        get {
            return ResourceManager.GetString("Res_UseTheQuantityOfPosition", resourceCulture);
        }
    }
    
    public static string Res_USShares {
        get {
            return ResourceManager.GetString("Res_USShares", resourceCulture);
        }
    }
    
    public static string Res_ValidationException {
        get {
            return ResourceManager.GetString("Res_ValidationException", resourceCulture);
        }
    }
    
    public static string Res_Validdate {
        get {
            return ResourceManager.GetString("Res_Validdate", resourceCulture);
        }
    }
    
    public static string Res_ValidUntilToday {
        get {
            return ResourceManager.GetString("Res_ValidUntilToday", resourceCulture);
        }
    }
    
    public static string Res_Value {
        get {
            return ResourceManager.GetString("Res_Value", resourceCulture);
        }
    }
    
    public static string Res_ValueRange {
        get {
            return ResourceManager.GetString("Res_ValueRange", resourceCulture);
        }
    }
    
    public static string Res_ValueRangeOfOpeningProportion0100 {
        get {
            return ResourceManager.GetString("Res_ValueRangeOfOpeningProportion0100", resourceCulture);
        }
    }
    
    public static string Res_ValueRangeOfSingleAssetProportion0100 {
        get {
            return ResourceManager.GetString("Res_ValueRangeOfSingleAssetProportion0100", resourceCulture);
        }
    }
    
    public static string Res_VenueDetails {
        get {
            return ResourceManager.GetString("Res_VenueDetails", resourceCulture);
        }
    }
    
    public static string Res_Verification {
        get {
            return ResourceManager.GetString("Res_Verification", resourceCulture);
        }
    }
    
    public static string Res_VerificationCode {
        get {
            return ResourceManager.GetString("Res_VerificationCode", resourceCulture);
        }
    }
    
    public static string Res_VerificationCodeHasBeenSentToMobilePhoneOrEmailPleaseCheck {
        get {
            return ResourceManager.GetString("Res_VerificationCodeHasBeenSentToMobilePhoneOrEmailPleaseCheck", resourceCulture);
        }
    }
    
    public static string Res_VerificationCodeInputError {
        get {
            return ResourceManager.GetString("Res_VerificationCodeInputError", resourceCulture);
        }
    }
    
    public static string Res_VerificationCodeIsIncorrectPleaseTryAgain {
        get {
            return ResourceManager.GetString("Res_VerificationCodeIsIncorrectPleaseTryAgain", resourceCulture);
        }
    }
    
    public static string Res_VerificationCodeSentToPhoneEndingIn {
        get {
            return ResourceManager.GetString("Res_VerificationCodeSentToPhoneEndingIn", resourceCulture);
        }
    }
    
    public static string Res_VerifySubAccount {
        get {
            return ResourceManager.GetString("Res_VerifySubAccount", resourceCulture);
        }
    }
    
    public static string Res_ViceShareholder {
        get {
            return ResourceManager.GetString("Res_ViceShareholder", resourceCulture);
        }
    }
    
    public static string Res_ViceStockAcct {
        get {
            return ResourceManager.GetString("Res_ViceStockAcct", resourceCulture);
        }
    }
    
    public static string Res_VietnamExchange {
        get {
            return ResourceManager.GetString("Res_VietnamExchange", resourceCulture);
        }
    }
    
    public static string Res_View {
        get {
            return ResourceManager.GetString("Res_View", resourceCulture);
        }
    }
    
    public static string Res_ViewAlarmInformation {
        get {
            return ResourceManager.GetString("Res_ViewAlarmInformation", resourceCulture);
        }
    }
    
    public static string Res_ViewAlgorithmParameters {
        get {
            return ResourceManager.GetString("Res_ViewAlgorithmParameters", resourceCulture);
        }
    }
    
    public static string Res_ViewAlgorithmPerformanceAndOrders {
        get {
            return ResourceManager.GetString("Res_ViewAlgorithmPerformanceAndOrders", resourceCulture);
        }
    }
    
    public static string Res_ViewAll {
        get {
            return ResourceManager.GetString("Res_ViewAll", resourceCulture);
        }
    }
    
    public static string Res_ViewAllTransactionsOfTheCurrentPolicyFileOnly {
        get {
            return ResourceManager.GetString("Res_ViewAllTransactionsOfTheCurrentPolicyFileOnly", resourceCulture);
        }
    }
    
    public static string Res_ViewAndSetAutoScanParameters {
        get {
            return ResourceManager.GetString("Res_ViewAndSetAutoScanParameters", resourceCulture);
        }
    }
    
    public static string Res_ViewAndSetParameters {
        get {
            return ResourceManager.GetString("Res_ViewAndSetParameters", resourceCulture);
        }
    }
    
    public static string Res_ViewAndSetScanParameters {
        get {
            return ResourceManager.GetString("Res_ViewAndSetScanParameters", resourceCulture);
        }
    }
    
    public static string Res_ViewAuctionNoticeLetter {
        get {
            return ResourceManager.GetString("Res_ViewAuctionNoticeLetter", resourceCulture);
        }
    }
    
    public static string Res_ViewAutoFollowParameters {
        get {
            return ResourceManager.GetString("Res_ViewAutoFollowParameters", resourceCulture);
        }
    }
    
    public static string Res_ViewAutoScanParameters {
        get {
            return ResourceManager.GetString("Res_ViewAutoScanParameters", resourceCulture);
        }
    }
    
    public static string Res_ViewBasketSubCommissionDetails {
        get {
            return ResourceManager.GetString("Res_ViewBasketSubCommissionDetails", resourceCulture);
        }
    }
    
    public static string Res_ViewBasketSubContracts {
        get {
            return ResourceManager.GetString("Res_ViewBasketSubContracts", resourceCulture);
        }
    }
    
    public static string Res_Viewdetails {
        get {
            return ResourceManager.GetString("Res_Viewdetails", resourceCulture);
        }
    }
    
    public static string Res_ViewETF {
        get {
            return ResourceManager.GetString("Res_ViewETF", resourceCulture);
        }
    }
    
    public static string Res_ViewFileScanParameters {
        get {
            return ResourceManager.GetString("Res_ViewFileScanParameters", resourceCulture);
        }
    }
    
    public static string Res_ViewFormulaTable {
        get {
            return ResourceManager.GetString("Res_ViewFormulaTable", resourceCulture);
        }
    }
    
    public static string Res_ViewHistoricaldetails {
        get {
            return ResourceManager.GetString("Res_ViewHistoricaldetails", resourceCulture);
        }
    }
    
    public static string Res_ViewInstance {
        get {
            return ResourceManager.GetString("Res_ViewInstance", resourceCulture);
        }
    }
    
    public static string Res_ViewOnlyAllOrdersInTheCurrentPolicyFile {
        get {
            return ResourceManager.GetString("Res_ViewOnlyAllOrdersInTheCurrentPolicyFile", resourceCulture);
        }
    }
    
    public static string Res_ViewParameters {
        get {
            return ResourceManager.GetString("Res_ViewParameters", resourceCulture);
        }
    }
    
    public static string Res_ViewPolicyOrder {
        get {
            return ResourceManager.GetString("Res_ViewPolicyOrder", resourceCulture);
        }
    }
    
    public static string Res_ViewPortfolioDetails {
        get {
            return ResourceManager.GetString("Res_ViewPortfolioDetails", resourceCulture);
        }
    }
    
    public static string Res_ViewQuota {
        get {
            return ResourceManager.GetString("Res_ViewQuota", resourceCulture);
        }
    }
    
    public static string Res_ViewResults {
        get {
            return ResourceManager.GetString("Res_ViewResults", resourceCulture);
        }
    }
    
    public static string Res_ViewRunningParameters {
        get {
            return ResourceManager.GetString("Res_ViewRunningParameters", resourceCulture);
        }
    }
    
    public static string Res_ViewScanningParameters {
        get {
            return ResourceManager.GetString("Res_ViewScanningParameters", resourceCulture);
        }
    }
    
    public static string Res_ViewSpecificParameters {
        get {
            return ResourceManager.GetString("Res_ViewSpecificParameters", resourceCulture);
        }
    }
    
    public static string Res_ViewStrategicTransactions {
        get {
            return ResourceManager.GetString("Res_ViewStrategicTransactions", resourceCulture);
        }
    }
    
    public static string Res_ViewStrategyFrameworkRiskControlParameters {
        get {
            return ResourceManager.GetString("Res_ViewStrategyFrameworkRiskControlParameters", resourceCulture);
        }
    }
    
    public static string Res_ViewTheCorrespondingETFBasedOnTheTarget {
        get {
            return ResourceManager.GetString("Res_ViewTheCorrespondingETFBasedOnTheTarget", resourceCulture);
        }
    }
    
    public static string Res_ViewTheErrorPrompt {
        get {
            return ResourceManager.GetString("Res_ViewTheErrorPrompt", resourceCulture);
        }
    }
    
    public static string Res_ViewTheWhitelist {
        get {
            return ResourceManager.GetString("Res_ViewTheWhitelist", resourceCulture);
        }
    }
    
    public static string Res_ViewUpstreamRefinancingBorrowingCommission {
        get {
            return ResourceManager.GetString("Res_ViewUpstreamRefinancingBorrowingCommission", resourceCulture);
        }
    }
    
    public static string Res_ViewUpstreamRefinancingContracts {
        get {
            return ResourceManager.GetString("Res_ViewUpstreamRefinancingContracts", resourceCulture);
        }
    }
    
    public static string Res_Viewwhitelistlist {
        get {
            return ResourceManager.GetString("Res_Viewwhitelistlist", resourceCulture);
        }
    }
    
    public static string Res_Viewwhitelistrunninginstances {
        get {
            return ResourceManager.GetString("Res_Viewwhitelistrunninginstances", resourceCulture);
        }
    }
    
    public static string Res_VirtualAndRealDegree {
        get {
            return ResourceManager.GetString("Res_VirtualAndRealDegree", resourceCulture);
        }
    }
    
    public static string Res_VoiceMessageWhenTheTradeIsExectued {
        get {
            return ResourceManager.GetString("Res_VoiceMessageWhenTheTradeIsExectued", resourceCulture);
        }
    }
    
    public static string Res_Volatility {
        get {
            return ResourceManager.GetString("Res_Volatility", resourceCulture);
        }
    }
    
    public static string Res_VolT0 {
        get {
            return ResourceManager.GetString("Res_VolT0", resourceCulture);
        }
    }
    
    public static string Res_Volume {
        get {
            return ResourceManager.GetString("Res_Volume", resourceCulture);
        }
    }
    
    public static string Res_VolumeFollowingRatioThreshold {
        get {
            return ResourceManager.GetString("Res_VolumeFollowingRatioThreshold", resourceCulture);
        }
    }
    
    public static string Res_VolumeInlineAlgo {
        get {
            return ResourceManager.GetString("Res_VolumeInlineAlgo", resourceCulture);
        }
    }
    
    public static string Res_VolumeOfTurnoverCommission {
        get {
            return ResourceManager.GetString("Res_VolumeOfTurnoverCommission", resourceCulture);
        }
    }
    
    public static string Res_Vote {
        get {
            return ResourceManager.GetString("Res_Vote", resourceCulture);
        }
    }
    
    public static string Res_VoteCode {
        get {
            return ResourceManager.GetString("Res_VoteCode", resourceCulture);
        }
    }
    
    public static string Res_VoteFailed {
        get {
            return ResourceManager.GetString("Res_VoteFailed", resourceCulture);
        }
    }
    
    public static string Res_VoteResult {
        get {
            return ResourceManager.GetString("Res_VoteResult", resourceCulture);
        }
    }
    
    public static string Res_VWAPAlgo {
        get {
            return ResourceManager.GetString("Res_VWAPAlgo", resourceCulture);
        }
    }
    
    public static string Res_WaitingTimeout {
        get {
            return ResourceManager.GetString("Res_WaitingTimeout", resourceCulture);
        }
    }
    
    public static string Res_Warehouse {
        get {
            return ResourceManager.GetString("Res_Warehouse", resourceCulture);
        }
    }
    
    public static string Res_WarehouseAdditionMethod {
        get {
            return ResourceManager.GetString("Res_WarehouseAdditionMethod", resourceCulture);
        }
    }
    
    public static string Res_WarehouseFeeDeposit {
        get {
            return ResourceManager.GetString("Res_WarehouseFeeDeposit", resourceCulture);
        }
    }
    
    public static string Res_WarehouseTransferRecord {
        get {
            return ResourceManager.GetString("Res_WarehouseTransferRecord", resourceCulture);
        }
    }
    
    public static string Res_Warn {
        get {
            return ResourceManager.GetString("Res_Warn", resourceCulture);
        }
    }
    
    public static string Res_WarningInformation {
        get {
            return ResourceManager.GetString("Res_WarningInformation", resourceCulture);
        }
    }
    
    public static string Res_WarningMessage {
        get {
            return ResourceManager.GetString("Res_WarningMessage", resourceCulture);
        }
    }
    
    public static string Res_WeHavePlacedAnOrder {
        get {
            return ResourceManager.GetString("Res_WeHavePlacedAnOrder", resourceCulture);
        }
    }
    
    public static string Res_WeightCannotBeEmptyOrLessThan0 {
        get {
            return ResourceManager.GetString("Res_WeightCannotBeEmptyOrLessThan0", resourceCulture);
        }
    }
    
    public static string Res_WeightDataDate {
        get {
            return ResourceManager.GetString("Res_WeightDataDate", resourceCulture);
        }
    }
    
    public static string Res_weightdatadateformatTips {
        get {
            return ResourceManager.GetString("Res_weightdatadateformatTips", resourceCulture);
        }
    }
    
    public static string Res_WeightDataDateTips {
        get {
            return ResourceManager.GetString("Res_WeightDataDateTips", resourceCulture);
        }
    }
    
    public static string Res_WeightdataemptyTips {
        get {
            return ResourceManager.GetString("Res_WeightdataemptyTips", resourceCulture);
        }
    }
    
    public static string Res_weightemptyTips {
        get {
            return ResourceManager.GetString("Res_weightemptyTips", resourceCulture);
        }
    }
    
    public static string Res_WeightP {
        get {
            return ResourceManager.GetString("Res_WeightP", resourceCulture);
        }
    }
    
    public static string Res_Weights {
        get {
            return ResourceManager.GetString("Res_Weights", resourceCulture);
        }
    }
    
    public static string Res_weightTypeTips {
        get {
            return ResourceManager.GetString("Res_weightTypeTips", resourceCulture);
        }
    }
    
    public static string Res_WhatDoYouWantToDoWithTheExistingInstructions {
        get {
            return ResourceManager.GetString("Res_WhatDoYouWantToDoWithTheExistingInstructions", resourceCulture);
        }
    }
    
    public static string Res_Whatever {
        get {
            return ResourceManager.GetString("Res_Whatever", resourceCulture);
        }
    }
    
    public static string Res_WhatIsTheFirstArbitrage {
        get {
            return ResourceManager.GetString("Res_WhatIsTheFirstArbitrage", resourceCulture);
        }
    }
    
    public static string Res_WhatNew {
        get {
            return ResourceManager.GetString("Res_WhatNew", resourceCulture);
        }
    }
}
