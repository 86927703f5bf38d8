public partial class UiStrings {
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

    public static string Res_Loaddirectory {
        get {
            return ResourceManager.GetString("Res_Loaddirectory", resourceCulture);
        }
    }

    public static string Res_LoadFileFailed {
        get {
            return ResourceManager.GetString("Res_LoadFileFailed", resourceCulture);
        }
    }

    public static string Res_LoadInBlackAndWhiteList_Ellipsis {
        get {
            return ResourceManager.GetString("Res_LoadInBlackAndWhiteList_Ellipsis", resourceCulture);
        }
    }

    public static string Res_LoadInformationOfAccount {
        get {
            return ResourceManager.GetString("Res_LoadInformationOfAccount", resourceCulture);
        }
    }

    public static string Res_LoadInformationOfAlgo {
        get {
            return ResourceManager.GetString("Res_LoadInformationOfAlgo", resourceCulture);
        }
    }

    public static string Res_LoadInformationOfAlgoType {
        get {
            return ResourceManager.GetString("Res_LoadInformationOfAlgoType", resourceCulture);
        }
    }

    public static string Res_LoadInformationOfFunctionPermissions {
        get {
            return ResourceManager.GetString("Res_LoadInformationOfFunctionPermissions", resourceCulture);
        }
    }

    public static string Res_LoadInformationOfProductsOnMarginFinancingAndStockBorrowing {
        get {
            return ResourceManager.GetString("Res_LoadInformationOfProductsOnMarginFinancingAndStockBorrowing", resourceCulture);
        }
    }

    public static string Res_Loading_Ellipsis {
        get {
            return ResourceManager.GetString("Res_Loading_Ellipsis", resourceCulture);
        }
    }

    public static string Res_LoadingAlgorithmTypeInformationFailed {
        get {
            return ResourceManager.GetString("Res_LoadingAlgorithmTypeInformationFailed", resourceCulture);
        }
    }

    public static string Res_LoadingExamples {
        get {
            return ResourceManager.GetString("Res_LoadingExamples", resourceCulture);
        }
    }

    public static string Res_LoadingParameter1 {
        get {
            return ResourceManager.GetString("Res_LoadingParameter1", resourceCulture);
        }
    }

    public static string Res_LoadingParameter2 {
        get {
            return ResourceManager.GetString("Res_LoadingParameter2", resourceCulture);
        }
    }

    public static string Res_LoadingTarget {
        get {
            return ResourceManager.GetString("Res_LoadingTarget", resourceCulture);
        }
    }

    public static string Res_LoadPolicyFile {
        get {
            return ResourceManager.GetString("Res_LoadPolicyFile", resourceCulture);
        }
    }

    public static string Res_LoadProfile {
        get {
            return ResourceManager.GetString("Res_LoadProfile", resourceCulture);
        }
    }

    public static string Res_LoadTemplate {
        get {
            return ResourceManager.GetString("Res_LoadTemplate", resourceCulture);
        }
    }

    public static string Res_LoadTransactionAccount {
        get {
            return ResourceManager.GetString("Res_LoadTransactionAccount", resourceCulture);
        }
    }

    public static string Res_LoadWhitelist {
        get {
            return ResourceManager.GetString("Res_LoadWhitelist", resourceCulture);
        }
    }

    public static string Res_LoanCommissionInquiry {
        get {
            return ResourceManager.GetString("Res_LoanCommissionInquiry", resourceCulture);
        }
    }

    public static string Res_LoanDays {
        get {
            return ResourceManager.GetString("Res_LoanDays", resourceCulture);
        }
    }

    public static string Res_LoanRate {
        get {
            return ResourceManager.GetString("Res_LoanRate", resourceCulture);
        }
    }

    public static string Res_Localloading {
        get {
            return ResourceManager.GetString("Res_Localloading", resourceCulture);
        }
    }

    public static string Res_LocalQiangping {
        get {
            return ResourceManager.GetString("Res_LocalQiangping", resourceCulture);
        }
    }

    public static string Res_LocalStrategy {
        get {
            return ResourceManager.GetString("Res_LocalStrategy", resourceCulture);
        }
    }

    public static string Res_LocalStrongFlatPurchase {
        get {
            return ResourceManager.GetString("Res_LocalStrongFlatPurchase", resourceCulture);
        }
    }

    public static string Res_LocalTickBacktesting {
        get {
            return ResourceManager.GetString("Res_LocalTickBacktesting", resourceCulture);
        }
    }

    public static string Res_LocalTickLiveTrading {
        get {
            return ResourceManager.GetString("Res_LocalTickLiveTrading", resourceCulture);
        }
    }

    public static string Res_Lock {
        get {
            return ResourceManager.GetString("Res_Lock", resourceCulture);
        }
    }

    public static string Res_LockAndUnLock {
        get {
            return ResourceManager.GetString("Res_LockAndUnLock", resourceCulture);
        }
    }

    public static string Res_Locked0NotLocked1 {
        get {
            return ResourceManager.GetString("Res_Locked0NotLocked1", resourceCulture);
        }
    }

    public static string Res_LockPrice {
        get {
            return ResourceManager.GetString("Res_LockPrice", resourceCulture);
        }
    }

    public static string Res_LOFFunds {
        get {
            return ResourceManager.GetString("Res_LOFFunds", resourceCulture);
        }
    }

    public static string Res_Log {
        get {
            return ResourceManager.GetString("Res_Log", resourceCulture);
        }
    }

    public static string Res_Logging {
        get {
            return ResourceManager.GetString("Res_Logging", resourceCulture);
        }
    }

    public static string Res_Logic {
        get {
            return ResourceManager.GetString("Res_Logic", resourceCulture);
        }
    }

    public static string Res_Login {
        get {
            return ResourceManager.GetString("Res_Login", resourceCulture);
        }
    }

    public static string Res_LoginDeviceMACAddressInformation {
        get {
            return ResourceManager.GetString("Res_LoginDeviceMACAddressInformation", resourceCulture);
        }
    }

    public static string Res_LoginError {
        get {
            return ResourceManager.GetString("Res_LoginError", resourceCulture);
        }
    }

    public static string Res_LoginFailed {
        get {
            return ResourceManager.GetString("Res_LoginFailed", resourceCulture);
        }
    }

    public static string Res_LoginTime {
        get {
            return ResourceManager.GetString("Res_LoginTime", resourceCulture);
        }
    }

    public static string Res_LogInToITRADESystemToChangeYourInitialPassword {
        get {
            return ResourceManager.GetString("Res_LogInToITRADESystemToChangeYourInitialPassword", resourceCulture);
        }
    }

    public static string Res_LoginToken {
        get {
            return ResourceManager.GetString("Res_LoginToken", resourceCulture);
        }
    }

    public static string Res_LoginTokenTipInfo {
        get {
            return ResourceManager.GetString("Res_LoginTokenTipInfo", resourceCulture);
        }
    }

    public static string Res_LogInToOtherTellerAccounts {
        get {
            return ResourceManager.GetString("Res_LogInToOtherTellerAccounts", resourceCulture);
        }
    }

    public static string Res_LogOutput {
        get {
            return ResourceManager.GetString("Res_LogOutput", resourceCulture);
        }
    }

    public static string Res_LondonMetalExchange {
        get {
            return ResourceManager.GetString("Res_LondonMetalExchange", resourceCulture);
        }
    }

    public static string Res_LondonStockExchange {
        get {
            return ResourceManager.GetString("Res_LondonStockExchange", resourceCulture);
        }
    }

    public static string Res_LongAccount {
        get {
            return ResourceManager.GetString("Res_LongAccount", resourceCulture);
        }
    }

    public static string Res_LongAccountType {
        get {
            return ResourceManager.GetString("Res_LongAccountType", resourceCulture);
        }
    }

    public static string Res_LongAvailableFunds {
        get {
            return ResourceManager.GetString("Res_LongAvailableFunds", resourceCulture);
        }
    }

    public static string Res_LongBalance {
        get {
            return ResourceManager.GetString("Res_LongBalance", resourceCulture);
        }
    }

    public static string Res_LongChangeFunds {
        get {
            return ResourceManager.GetString("Res_LongChangeFunds", resourceCulture);
        }
    }

    public static string Res_LongCompletionRate {
        get {
            return ResourceManager.GetString("Res_LongCompletionRate", resourceCulture);
        }
    }

    public static string Res_LongContract {
        get {
            return ResourceManager.GetString("Res_LongContract", resourceCulture);
        }
    }

    public static string Res_LongFrozenFunds {
        get {
            return ResourceManager.GetString("Res_LongFrozenFunds", resourceCulture);
        }
    }

    public static string Res_LongHeadKaiping {
        get {
            return ResourceManager.GetString("Res_LongHeadKaiping", resourceCulture);
        }
    }

    public static string Res_LongInitAmount {
        get {
            return ResourceManager.GetString("Res_LongInitAmount", resourceCulture);
        }
    }

    public static string Res_LongInitialMarginRate {
        get {
            return ResourceManager.GetString("Res_LongInitialMarginRate", resourceCulture);
        }
    }

    public static string Res_LongLatestMarketValue {
        get {
            return ResourceManager.GetString("Res_LongLatestMarketValue", resourceCulture);
        }
    }

    public static string Res_LongLiquidationFunds {
        get {
            return ResourceManager.GetString("Res_LongLiquidationFunds", resourceCulture);
        }
    }

    public static string Res_LongLossConversionRate_Guarantee {
        get {
            return ResourceManager.GetString("Res_LongLossConversionRate_Guarantee", resourceCulture);
        }
    }

    public static string Res_LongMaintenanceMarginRate {
        get {
            return ResourceManager.GetString("Res_LongMaintenanceMarginRate", resourceCulture);
        }
    }

    public static string Res_LongPosition {
        get {
            return ResourceManager.GetString("Res_LongPosition", resourceCulture);
        }
    }

    public static string Res_LongPosition_DuoTouChiCang {
        get {
            return ResourceManager.GetString("Res_LongPosition_DuoTouChiCang", resourceCulture);
        }
    }

    public static string Res_LongPositionLimit {
        get {
            return ResourceManager.GetString("Res_LongPositionLimit", resourceCulture);
        }
    }

    public static string Res_LongPositionMargin {
        get {
            return ResourceManager.GetString("Res_LongPositionMargin", resourceCulture);
        }
    }

    public static string Res_Longpositionopeningbalance {
        get {
            return ResourceManager.GetString("Res_Longpositionopeningbalance", resourceCulture);
        }
    }

    public static string Res_LongPositionTradingList {
        get {
            return ResourceManager.GetString("Res_LongPositionTradingList", resourceCulture);
        }
    }

    public static string Res_LongPositionTransactionAmount {
        get {
            return ResourceManager.GetString("Res_LongPositionTransactionAmount", resourceCulture);
        }
    }

    public static string Res_LongProfitConversionRate_Guarantee {
        get {
            return ResourceManager.GetString("Res_LongProfitConversionRate_Guarantee", resourceCulture);
        }
    }

    public static string Res_LongProfitFunds {
        get {
            return ResourceManager.GetString("Res_LongProfitFunds", resourceCulture);
        }
    }

    public static string Res_LongShareholderAccount {
        get {
            return ResourceManager.GetString("Res_LongShareholderAccount", resourceCulture);
        }
    }

    public static string Res_LongShortExposureAmount {
        get {
            return ResourceManager.GetString("Res_LongShortExposureAmount", resourceCulture);
        }
    }

    public static string Res_LongShortFlag {
        get {
            return ResourceManager.GetString("Res_LongShortFlag", resourceCulture);
        }
    }

    public static string Res_LongShortStrategy {
        get {
            return ResourceManager.GetString("Res_LongShortStrategy", resourceCulture);
        }
    }

    public static string Res_LongShortTransactionAmountDifference {
        get {
            return ResourceManager.GetString("Res_LongShortTransactionAmountDifference", resourceCulture);
        }
    }

    public static string Res_LongTargetQuantityAmount {
        get {
            return ResourceManager.GetString("Res_LongTargetQuantityAmount", resourceCulture);
        }
    }

    public static string Res_LongTermAndShortTerm {
        get {
            return ResourceManager.GetString("Res_LongTermAndShortTerm", resourceCulture);
        }
    }

    public static string Res_LongTermFloatingLossFreeze {
        get {
            return ResourceManager.GetString("Res_LongTermFloatingLossFreeze", resourceCulture);
        }
    }

    public static string Res_LongTotalAssets {
        get {
            return ResourceManager.GetString("Res_LongTotalAssets", resourceCulture);
        }
    }

    public static string Res_LongTradingDirection {
        get {
            return ResourceManager.GetString("Res_LongTradingDirection", resourceCulture);
        }
    }

    public static string Res_Lot {
        get {
            return ResourceManager.GetString("Res_Lot", resourceCulture);
        }
    }

    public static string Res_Low {
        get {
            return ResourceManager.GetString("Res_Low", resourceCulture);
        }
    }

    public static string Res_LowercaseCannotBeEmpty {
        get {
            return ResourceManager.GetString("Res_LowercaseCannotBeEmpty", resourceCulture);
        }
    }

    public static string Res_LowerLimit {
        get {
            return ResourceManager.GetString("Res_LowerLimit", resourceCulture);
        }
    }

    public static string Res_LowerLimitOfIncrease {
        get {
            return ResourceManager.GetString("Res_LowerLimitOfIncrease", resourceCulture);
        }
    }

    public static string Res_LowerLimitOfIncrease_ZhangFuXiaXian {
        get {
            return ResourceManager.GetString("Res_LowerLimitOfIncrease_ZhangFuXiaXian", resourceCulture);
        }
    }

    public static string Res_LowerLimitOfPriceRange_Percentage {
        get {
            return ResourceManager.GetString("Res_LowerLimitOfPriceRange_Percentage", resourceCulture);
        }
    }

    public static string Res_LowestPrice {
        get {
            return ResourceManager.GetString("Res_LowestPrice", resourceCulture);
        }
    }

    public static string Res_LowExercisePrice {
        get {
            return ResourceManager.GetString("Res_LowExercisePrice", resourceCulture);
        }
    }

    public static string Res_LowPrice {
        get {
            return ResourceManager.GetString("Res_LowPrice", resourceCulture);
        }
    }

    public static string Res_MainLandAcct {
        get {
            return ResourceManager.GetString("Res_MainLandAcct", resourceCulture);
        }
    }

    public static string Res_MainShareholder {
        get {
            return ResourceManager.GetString("Res_MainShareholder", resourceCulture);
        }
    }

    public static string Res_MainShareholderFlag {
        get {
            return ResourceManager.GetString("Res_MainShareholderFlag", resourceCulture);
        }
    }

    public static string Res_MainStockAcct {
        get {
            return ResourceManager.GetString("Res_MainStockAcct", resourceCulture);
        }
    }

    public static string Res_MaintenanceGuaranteeRatio {
        get {
            return ResourceManager.GetString("Res_MaintenanceGuaranteeRatio", resourceCulture);
        }
    }

    public static string Res_MaintenanceMargin {
        get {
            return ResourceManager.GetString("Res_MaintenanceMargin", resourceCulture);
        }
    }

    public static string Res_MakeWine {
        get {
            return ResourceManager.GetString("Res_MakeWine", resourceCulture);
        }
    }

    public static string Res_Malaysia {
        get {
            return ResourceManager.GetString("Res_Malaysia", resourceCulture);
        }
    }

    public static string Res_MalaysiaRinggit {
        get {
            return ResourceManager.GetString("Res_MalaysiaRinggit", resourceCulture);
        }
    }

    public static string Res_MalaysiaShares {
        get {
            return ResourceManager.GetString("Res_MalaysiaShares", resourceCulture);
        }
    }

    public static string Res_Manage {
        get {
            return ResourceManager.GetString("Res_Manage", resourceCulture);
        }
    }

    public static string Res_ManageAccount {
        get {
            return ResourceManager.GetString("Res_ManageAccount", resourceCulture);
        }
    }

    public static string Res_ManagedProducts {
        get {
            return ResourceManager.GetString("Res_ManagedProducts", resourceCulture);
        }
    }

    public static string Res_Manual {
        get {
            return ResourceManager.GetString("Res_Manual", resourceCulture);
        }
    }

    public static string Res_ManualAddition {
        get {
            return ResourceManager.GetString("Res_ManualAddition", resourceCulture);
        }
    }

    public static string Res_ManualCancellation {
        get {
            return ResourceManager.GetString("Res_ManualCancellation", resourceCulture);
        }
    }

    public static string Res_ManuallyLoadTheFullProductCodeTable {
        get {
            return ResourceManager.GetString("Res_ManuallyLoadTheFullProductCodeTable", resourceCulture);
        }
    }

    public static string Res_ManualOrder {
        get {
            return ResourceManager.GetString("Res_ManualOrder", resourceCulture);
        }
    }

    public static string Res_ManualOrderAccordingToAmountSetUpMaximumAmountPerSingleOrder {
        get {
            return ResourceManager.GetString("Res_ManualOrderAccordingToAmountSetUpMaximumAmountPerSingleOrder", resourceCulture);
        }
    }

    public static string Res_ManualOrderAccordingToQuantitySetUpMaximumQuantityPerSingleOrder {
        get {
            return ResourceManager.GetString("Res_ManualOrderAccordingToQuantitySetUpMaximumQuantityPerSingleOrder", resourceCulture);
        }
    }

    public static string Res_ManualOrderConfirmation {
        get {
            return ResourceManager.GetString("Res_ManualOrderConfirmation", resourceCulture);
        }
    }

    public static string Res_ManualOrderForAlgorithmicTransaction {
        get {
            return ResourceManager.GetString("Res_ManualOrderForAlgorithmicTransaction", resourceCulture);
        }
    }

    public static string Res_ManualOrderForOrdinaryTransaction {
        get {
            return ResourceManager.GetString("Res_ManualOrderForOrdinaryTransaction", resourceCulture);
        }
    }

    public static string Res_ManualOrderSupportsTheSelectionOfShareholderAccounts {
        get {
            return ResourceManager.GetString("Res_ManualOrderSupportsTheSelectionOfShareholderAccounts", resourceCulture);
        }
    }

    public static string Res_ManualPlaceOrder {
        get {
            return ResourceManager.GetString("Res_ManualPlaceOrder", resourceCulture);
        }
    }

    public static string Res_ManualReplacementIsAllowed {
        get {
            return ResourceManager.GetString("Res_ManualReplacementIsAllowed", resourceCulture);
        }
    }

    public static string Res_ManualStopTips {
        get {
            return ResourceManager.GetString("Res_ManualStopTips", resourceCulture);
        }
    }

    public static string Res_ManualTransactionCategory {
        get {
            return ResourceManager.GetString("Res_ManualTransactionCategory", resourceCulture);
        }
    }

    public static string Res_Many {
        get {
            return ResourceManager.GetString("Res_Many", resourceCulture);
        }
    }

    public static string Res_Margin {
        get {
            return ResourceManager.GetString("Res_Margin", resourceCulture);
        }
    }

    public static string Res_MarginAmountUsed {
        get {
            return ResourceManager.GetString("Res_MarginAmountUsed", resourceCulture);
        }
    }

    public static string Res_Marginapplicationquota {
        get {
            return ResourceManager.GetString("Res_Marginapplicationquota", resourceCulture);
        }
    }

    public static string Res_Marginapprovalquota {
        get {
            return ResourceManager.GetString("Res_Marginapprovalquota", resourceCulture);
        }
    }

    public static string Res_MarginBuy {
        get {
            return ResourceManager.GetString("Res_MarginBuy", resourceCulture);
        }
    }

    public static string Res_MarginBuyBuyPriorityBuy {
        get {
            return ResourceManager.GetString("Res_MarginBuyBuyPriorityBuy", resourceCulture);
        }
    }

    public static string Res_MarginBuyBuyPriorityMarginBuy {
        get {
            return ResourceManager.GetString("Res_MarginBuyBuyPriorityMarginBuy", resourceCulture);
        }
    }

    public static string Res_MarginFinancing {
        get {
            return ResourceManager.GetString("Res_MarginFinancing", resourceCulture);
        }
    }

    public static string Res_MarginFinancingAmount {
        get {
            return ResourceManager.GetString("Res_MarginFinancingAmount", resourceCulture);
        }
    }

    public static string Res_MarginFinancingStockBorrowing {
        get {
            return ResourceManager.GetString("Res_MarginFinancingStockBorrowing", resourceCulture);
        }
    }

    public static string Res_MarginOTC {
        get {
            return ResourceManager.GetString("Res_MarginOTC", resourceCulture);
        }
    }

    public static string Res_MarginRatio {
        get {
            return ResourceManager.GetString("Res_MarginRatio", resourceCulture);
        }
    }

    public static string Res_Marginratioofsecuritieslending {
        get {
            return ResourceManager.GetString("Res_Marginratioofsecuritieslending", resourceCulture);
        }
    }

    public static string Res_MarginRiskLevel {
        get {
            return ResourceManager.GetString("Res_MarginRiskLevel", resourceCulture);
        }
    }

    public static string Res_MarginTradingAccountCanOnlyBeUsedForFinancingPurchase {
        get {
            return ResourceManager.GetString("Res_MarginTradingAccountCanOnlyBeUsedForFinancingPurchase", resourceCulture);
        }
    }

    public static string Res_MarginTransferFailed {
        get {
            return ResourceManager.GetString("Res_MarginTransferFailed", resourceCulture);
        }
    }

    public static string Res_MarginTransferSuccessful {
        get {
            return ResourceManager.GetString("Res_MarginTransferSuccessful", resourceCulture);
        }
    }

    public static string Res_MarkedWithLineRepeatedWithLine {
        get {
            return ResourceManager.GetString("Res_MarkedWithLineRepeatedWithLine", resourceCulture);
        }
    }

    public static string Res_Market {
        get {
            return ResourceManager.GetString("Res_Market", resourceCulture);
        }
    }

    public static string Res_MarketAustralia {
        get {
            return ResourceManager.GetString("Res_MarketAustralia", resourceCulture);
        }
    }

    public static string Res_MarketBackhand {
        get {
            return ResourceManager.GetString("Res_MarketBackhand", resourceCulture);
        }
    }

    public static string Res_MarketBuy {
        get {
            return ResourceManager.GetString("Res_MarketBuy", resourceCulture);
        }
    }

    public static string Res_MarketBuyingAndReturningBonds {
        get {
            return ResourceManager.GetString("Res_MarketBuyingAndReturningBonds", resourceCulture);
        }
    }

    public static string Res_MarketClosing {
        get {
            return ResourceManager.GetString("Res_MarketClosing", resourceCulture);
        }
    }

    public static string Res_MarketDataManagement {
        get {
            return ResourceManager.GetString("Res_MarketDataManagement", resourceCulture);
        }
    }

    public static string Res_MarketDataTimeDiffCheck {
        get {
            return ResourceManager.GetString("Res_MarketDataTimeDiffCheck", resourceCulture);
        }
    }

    public static string Res_MarketEurope {
        get {
            return ResourceManager.GetString("Res_MarketEurope", resourceCulture);
        }
    }

    public static string Res_MarketFinancingBuy {
        get {
            return ResourceManager.GetString("Res_MarketFinancingBuy", resourceCulture);
        }
    }

    public static string Res_MarketJapanKorea {
        get {
            return ResourceManager.GetString("Res_MarketJapanKorea", resourceCulture);
        }
    }

    public static string Res_MarketMakerCount {
        get {
            return ResourceManager.GetString("Res_MarketMakerCount", resourceCulture);
        }
    }

    public static string Res_MarketNotAvailable {
        get {
            return ResourceManager.GetString("Res_MarketNotAvailable", resourceCulture);
        }
    }

    public static string Res_MarketOrder {
        get {
            return ResourceManager.GetString("Res_MarketOrder", resourceCulture);
        }
    }

    public static string Res_MarketOrientedStockRateModel {
        get {
            return ResourceManager.GetString("Res_MarketOrientedStockRateModel", resourceCulture);
        }
    }

    public static string Res_MarketOthers {
        get {
            return ResourceManager.GetString("Res_MarketOthers", resourceCulture);
        }
    }

    public static string Res_MarketOvertime {
        get {
            return ResourceManager.GetString("Res_MarketOvertime", resourceCulture);
        }
    }

    public static string Res_MarketOvertime_XingQingChaoShiShiJian {
        get {
            return ResourceManager.GetString("Res_MarketOvertime_XingQingChaoShiShiJian", resourceCulture);
        }
    }

    public static string Res_MarketParticipationAlgorithm {
        get {
            return ResourceManager.GetString("Res_MarketParticipationAlgorithm", resourceCulture);
        }
    }

    public static string Res_MarketParticipationRate {
        get {
            return ResourceManager.GetString("Res_MarketParticipationRate", resourceCulture);
        }
    }

    public static string Res_MarketPrice {
        get {
            return ResourceManager.GetString("Res_MarketPrice", resourceCulture);
        }
    }

    public static string Res_MarketPriceFok {
        get {
            return ResourceManager.GetString("Res_MarketPriceFok", resourceCulture);
        }
    }

    public static string Res_MarketPriceIOC {
        get {
            return ResourceManager.GetString("Res_MarketPriceIOC", resourceCulture);
        }
    }

    public static string Res_MarketPriceSurplusToLimitPriceGFD {
        get {
            return ResourceManager.GetString("Res_MarketPriceSurplusToLimitPriceGFD", resourceCulture);
        }
    }

    public static string Res_MarketPriceType {
        get {
            return ResourceManager.GetString("Res_MarketPriceType", resourceCulture);
        }
    }

    public static string Res_MarketRefreshFailedETFSelfServiceCommissionAndOtherFunctionsOf {
        get {
            return ResourceManager.GetString("Res_MarketRefreshFailedETFSelfServiceCommissionAndOtherFunctionsOf", resourceCulture);
        }
    }

    public static string Res_MarketRepaymentBySellingBonds {
        get {
            return ResourceManager.GetString("Res_MarketRepaymentBySellingBonds", resourceCulture);
        }
    }

    public static string Res_MarketSell {
        get {
            return ResourceManager.GetString("Res_MarketSell", resourceCulture);
        }
    }

    public static string Res_MarketServerConnectionRecovery {
        get {
            return ResourceManager.GetString("Res_MarketServerConnectionRecovery", resourceCulture);
        }
    }

    public static string Res_MarketShortSell {
        get {
            return ResourceManager.GetString("Res_MarketShortSell", resourceCulture);
        }
    }

    public static string Res_MarketSoutheastAsia {
        get {
            return ResourceManager.GetString("Res_MarketSoutheastAsia", resourceCulture);
        }
    }

    public static string Res_MarketStopLoss {
        get {
            return ResourceManager.GetString("Res_MarketStopLoss", resourceCulture);
        }
    }

    public static string Res_MarketTrackingOrder {
        get {
            return ResourceManager.GetString("Res_MarketTrackingOrder", resourceCulture);
        }
    }

    public static string Res_Markettransactionvolume {
        get {
            return ResourceManager.GetString("Res_Markettransactionvolume", resourceCulture);
        }
    }

    public static string Res_MarketType {
        get {
            return ResourceManager.GetString("Res_MarketType", resourceCulture);
        }
    }

    public static string Res_MarketValue {
        get {
            return ResourceManager.GetString("Res_MarketValue", resourceCulture);
        }
    }

    public static string Res_MarketValue_ChiCangShiZhi {
        get {
            return ResourceManager.GetString("Res_MarketValue_ChiCangShiZhi", resourceCulture);
        }
    }

    public static string Res_MarketValueAsOfPreviousClosingPrice {
        get {
            return ResourceManager.GetString("Res_MarketValueAsOfPreviousClosingPrice", resourceCulture);
        }
    }

    public static string Res_MarketValueOfSecuritiesLending {
        get {
            return ResourceManager.GetString("Res_MarketValueOfSecuritiesLending", resourceCulture);
        }
    }

    public static string Res_MarketValueOfSuspendedTrading {
        get {
            return ResourceManager.GetString("Res_MarketValueOfSuspendedTrading", resourceCulture);
        }
    }

    public static string Res_MarketValueOfThePositionOfTheFinancingTarget {
        get {
            return ResourceManager.GetString("Res_MarketValueOfThePositionOfTheFinancingTarget", resourceCulture);
        }
    }

    public static string Res_Marketvalueofunderlyingsecuritiesinportfoliofinancing {
        get {
            return ResourceManager.GetString("Res_Marketvalueofunderlyingsecuritiesinportfoliofinancing", resourceCulture);
        }
    }

    public static string Res_MarketValueRatio {
        get {
            return ResourceManager.GetString("Res_MarketValueRatio", resourceCulture);
        }
    }

    public static string Res_MarketVolume {
        get {
            return ResourceManager.GetString("Res_MarketVolume", resourceCulture);
        }
    }

    public static string Res_MarketVWAP {
        get {
            return ResourceManager.GetString("Res_MarketVWAP", resourceCulture);
        }
    }

    public static string Res_Markup {
        get {
            return ResourceManager.GetString("Res_Markup", resourceCulture);
        }
    }

    public static string Res_MatchingDeviation {
        get {
            return ResourceManager.GetString("Res_MatchingDeviation", resourceCulture);
        }
    }
}
