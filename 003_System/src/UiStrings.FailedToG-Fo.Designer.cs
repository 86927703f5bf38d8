public partial class UiStrings {

    public static string Res_FailedToGeneratePreAllocationListForSplitOrder {
        get {
            return ResourceManager.GetString("Res_FailedToGeneratePreAllocationListForSplitOrder", resourceCulture);
        }
    }
    
    public static string Res_FailedToGeneratePreSplitInstruction {
        get {
            return ResourceManager.GetString("Res_FailedToGeneratePreSplitInstruction", resourceCulture);
        }
    }
    
    public static string Res_FailedToGetTheVerificationCode {
        get {
            return ResourceManager.GetString("Res_FailedToGetTheVerificationCode", resourceCulture);
        }
    }
    
    public static string Res_FailedToImportFilePleaseTryAgainLater {
        get {
            return ResourceManager.GetString("Res_FailedToImportFilePleaseTryAgainLater", resourceCulture);
        }
    }
    
    public static string Res_FailedToImportFilePleaseTryAgainLater_DaoRuWenJianShiBaiQingShaoHouZhongShi {
        get {
            return ResourceManager.GetString("Res_FailedToImportFilePleaseTryAgainLater_DaoRuWenJianShiBaiQingShaoHouZhongShi", resourceCulture);
        }
    }
    
    public static string Res_FailedToInitializeQuotationConnection {
        get {
            return ResourceManager.GetString("Res_FailedToInitializeQuotationConnection", resourceCulture);
        }
    }
    
    public static string Res_FailedToInitializeTCAConnection {
        get {
            return ResourceManager.GetString("Res_FailedToInitializeTCAConnection", resourceCulture);
        }
    }
    
    public static string Res_FailedToLoadAccountTypeDigitalDictionary {
        get {
            return ResourceManager.GetString("Res_FailedToLoadAccountTypeDigitalDictionary", resourceCulture);
        }
    }
    
    public static string Res_FailedToLoadAlgorithmTypeInformation {
        get {
            return ResourceManager.GetString("Res_FailedToLoadAlgorithmTypeInformation", resourceCulture);
        }
    }
    
    public static string Res_FailedToLoadCombinationList {
        get {
            return ResourceManager.GetString("Res_FailedToLoadCombinationList", resourceCulture);
        }
    }
    
    public static string Res_FailedToLoadCommodityCodeTable {
        get {
            return ResourceManager.GetString("Res_FailedToLoadCommodityCodeTable", resourceCulture);
        }
    }
    
    public static string Res_FailedToLoadFunctionPermissionInformation {
        get {
            return ResourceManager.GetString("Res_FailedToLoadFunctionPermissionInformation", resourceCulture);
        }
    }
    
    public static string Res_FailedToLoadItemType {
        get {
            return ResourceManager.GetString("Res_FailedToLoadItemType", resourceCulture);
        }
    }
    
    public static string Res_FailedToLoadMenuPermissionTable {
        get {
            return ResourceManager.GetString("Res_FailedToLoadMenuPermissionTable", resourceCulture);
        }
    }
    
    public static string Res_FailedToLoadParameterFile {
        get {
            return ResourceManager.GetString("Res_FailedToLoadParameterFile", resourceCulture);
        }
    }
    
    public static string Res_FailedToLoadSystemSettingsParameters {
        get {
            return ResourceManager.GetString("Res_FailedToLoadSystemSettingsParameters", resourceCulture);
        }
    }
    
    public static string Res_FailedToModifyPolicy {
        get {
            return ResourceManager.GetString("Res_FailedToModifyPolicy", resourceCulture);
        }
    }
    
    public static string Res_FailedToObtainTCAServiceIPPleaseCheckTheConfigurationFileFor {
        get {
            return ResourceManager.GetString("Res_FailedToObtainTCAServiceIPPleaseCheckTheConfigurationFileFor", resourceCulture);
        }
    }
    
    public static string Res_FailedToOpenConfigurationFile {
        get {
            return ResourceManager.GetString("Res_FailedToOpenConfigurationFile", resourceCulture);
        }
    }
    
    public static string Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther {
        get {
            return ResourceManager.GetString("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther", resourceCulture);
        }
    }
    
    public static string Res_FailedToPlaceAnOrderYouCanTTradeOverseasFutures {
        get {
            return ResourceManager.GetString("Res_FailedToPlaceAnOrderYouCanTTradeOverseasFutures", resourceCulture);
        }
    }
    
    public static string Res_FailedToQueryAccountRiskControlInformation {
        get {
            return ResourceManager.GetString("Res_FailedToQueryAccountRiskControlInformation", resourceCulture);
        }
    }
    
    public static string Res_FailedToQueryContract {
        get {
            return ResourceManager.GetString("Res_FailedToQueryContract", resourceCulture);
        }
    }
    
    public static string Res_FailedToQueryDigitalDictionary {
        get {
            return ResourceManager.GetString("Res_FailedToQueryDigitalDictionary", resourceCulture);
        }
    }
    
    public static string Res_FailedToQueryETFMultipleInformationPleaseContactTechnical {
        get {
            return ResourceManager.GetString("Res_FailedToQueryETFMultipleInformationPleaseContactTechnical", resourceCulture);
        }
    }
    
    public static string Res_FailedToQueryProductAccountInformation_ChaXunChanPinZhangHuXinXiShiBai {
        get {
            return ResourceManager.GetString("Res_FailedToQueryProductAccountInformation_ChaXunChanPinZhangHuXinXiShiBai", resourceCulture);
        }
    }
    
    public static string Res_FailedToQueryProductAuthorizationInformation_ChaXunChanPinShouQuanXinXiShiBai {
        get {
            return ResourceManager.GetString("Res_FailedToQueryProductAuthorizationInformation_ChaXunChanPinShouQuanXinXiShiBai", resourceCulture);
        }
    }
    
    public static string Res_FailedToQueryProductDetails_ChaXunChanPinXiangXiXinXiShiBai {
        get {
            return ResourceManager.GetString("Res_FailedToQueryProductDetails_ChaXunChanPinXiangXiXinXiShiBai", resourceCulture);
        }
    }
    
    public static string Res_FailedToQueryProductRiskControlIndexInformation_ChaXunChanPinFengKongZhiBiaoXinXiShiBai {
        get {
            return ResourceManager.GetString("Res_FailedToQueryProductRiskControlIndexInformation_ChaXunChanPinFengKongZhiBiaoXinXiShiBai", resourceCulture);
        }
    }
    
    public static string Res_FailedToQuerySeatInformation {
        get {
            return ResourceManager.GetString("Res_FailedToQuerySeatInformation", resourceCulture);
        }
    }
    
    public static string Res_FailedToQueryTCADetails {
        get {
            return ResourceManager.GetString("Res_FailedToQueryTCADetails", resourceCulture);
        }
    }
    
    public static string Res_FailedToQueryTCASummaryInformation {
        get {
            return ResourceManager.GetString("Res_FailedToQueryTCASummaryInformation", resourceCulture);
        }
    }
    
    public static string Res_FailedToQueryTheInformationOfTradableShares {
        get {
            return ResourceManager.GetString("Res_FailedToQueryTheInformationOfTradableShares", resourceCulture);
        }
    }
    
    public static string Res_FailedToQueryTheOutboundContractToBeReturned {
        get {
            return ResourceManager.GetString("Res_FailedToQueryTheOutboundContractToBeReturned", resourceCulture);
        }
    }
    
    public static string Res_FailedToReadSecurityLoginSettingsErrorMessage {
        get {
            return ResourceManager.GetString("Res_FailedToReadSecurityLoginSettingsErrorMessage", resourceCulture);
        }
    }
    
    public static string Res_FailedToReadSecurityLoginSettingsPleaseTryAgainLaterErrorMessage {
        get {
            return ResourceManager.GetString("Res_FailedToReadSecurityLoginSettingsPleaseTryAgainLaterErrorMessage", resourceCulture);
        }
    }
    
    public static string Res_FailedToReadTheResultFilePleaseTryAgainLater {
        get {
            return ResourceManager.GetString("Res_FailedToReadTheResultFilePleaseTryAgainLater", resourceCulture);
        }
    }
    
    public static string Res_FailedToSaveCombination_BaoCunZuHeShiBai {
        get {
            return ResourceManager.GetString("Res_FailedToSaveCombination_BaoCunZuHeShiBai", resourceCulture);
        }
    }
    
    public static string Res_FailedToSaveSecurityLoginSettingsPleaseTryAgainLater {
        get {
            return ResourceManager.GetString("Res_FailedToSaveSecurityLoginSettingsPleaseTryAgainLater", resourceCulture);
        }
    }
    
    public static string Res_FailedToSetAccountRiskControlInformation {
        get {
            return ResourceManager.GetString("Res_FailedToSetAccountRiskControlInformation", resourceCulture);
        }
    }
    
    public static string Res_FailedToSetProductLicenseInformation {
        get {
            return ResourceManager.GetString("Res_FailedToSetProductLicenseInformation", resourceCulture);
        }
    }
    
    public static string Res_FailedToSetRiskControlParameters {
        get {
            return ResourceManager.GetString("Res_FailedToSetRiskControlParameters", resourceCulture);
        }
    }
    
    public static string Res_FailedToSetTransactionFeeRateOfFundCompany {
        get {
            return ResourceManager.GetString("Res_FailedToSetTransactionFeeRateOfFundCompany", resourceCulture);
        }
    }
    
    public static string Res_FailedToStart {
        get {
            return ResourceManager.GetString("Res_FailedToStart", resourceCulture);
        }
    }
    
    public static string Res_FailedToStartPolicyInstanceFor {
        get {
            return ResourceManager.GetString("Res_FailedToStartPolicyInstanceFor", resourceCulture);
        }
    }
    
    public static string Res_FailedToSubscribeCEPToTransactionDetails {
        get {
            return ResourceManager.GetString("Res_FailedToSubscribeCEPToTransactionDetails", resourceCulture);
        }
    }
    
    public static string Res_FailedToSubscribeToArbitrageDetails {
        get {
            return ResourceManager.GetString("Res_FailedToSubscribeToArbitrageDetails", resourceCulture);
        }
    }
    
    public static string Res_FailedToSubscribeToSystemMessagePleaseLogInAgainDetailed {
        get {
            return ResourceManager.GetString("Res_FailedToSubscribeToSystemMessagePleaseLogInAgainDetailed", resourceCulture);
        }
    }
    
    public static string Res_FailedToSubscribeToTransactionDetails {
        get {
            return ResourceManager.GetString("Res_FailedToSubscribeToTransactionDetails", resourceCulture);
        }
    }
    
    public static string Res_FailedToUpdateDBFFileOfTransactionByTransaction {
        get {
            return ResourceManager.GetString("Res_FailedToUpdateDBFFileOfTransactionByTransaction", resourceCulture);
        }
    }
    
    public static string Res_FailedToUpdateWhitelistListToServer {
        get {
            return ResourceManager.GetString("Res_FailedToUpdateWhitelistListToServer", resourceCulture);
        }
    }
    
    public static string Res_FailedWhitelistList {
        get {
            return ResourceManager.GetString("Res_FailedWhitelistList", resourceCulture);
        }
    }
    
    public static string Res_FailLowercase {
        get {
            return ResourceManager.GetString("Res_FailLowercase", resourceCulture);
        }
    }
    
    public static string Res_FailureInLoadingMarginTradingSubjectMatter {
        get {
            return ResourceManager.GetString("Res_FailureInLoadingMarginTradingSubjectMatter", resourceCulture);
        }
    }
    
    public static string Res_FailureInSecuritiesLendingAgreement {
        get {
            return ResourceManager.GetString("Res_FailureInSecuritiesLendingAgreement", resourceCulture);
        }
    }
    
    public static string Res_FailureToLoadMarginTradingSubject {
        get {
            return ResourceManager.GetString("Res_FailureToLoadMarginTradingSubject", resourceCulture);
        }
    }
    
    public static string Res_Fairprice {
        get {
            return ResourceManager.GetString("Res_Fairprice", resourceCulture);
        }
    }
    
    public static string Res_Fairpriceenabledmark {
        get {
            return ResourceManager.GetString("Res_Fairpriceenabledmark", resourceCulture);
        }
    }
    
    public static string Res_FallingVolumeType {
        get {
            return ResourceManager.GetString("Res_FallingVolumeType", resourceCulture);
        }
    }
    
    public static string Res_FareRatio {
        get {
            return ResourceManager.GetString("Res_FareRatio", resourceCulture);
        }
    }
    
    public static string Res_FastSell {
        get {
            return ResourceManager.GetString("Res_FastSell", resourceCulture);
        }
    }
    
    public static string Res_Fasttofocus {
        get {
            return ResourceManager.GetString("Res_Fasttofocus", resourceCulture);
        }
    }
    
    public static string Res_FastTradingCounterCreditExportLimitInfo {
        get {
            return ResourceManager.GetString("Res_FastTradingCounterCreditExportLimitInfo", resourceCulture);
        }
    }
    
    public static string Res_FastTradingMutualTransferOfBankFunds {
        get {
            return ResourceManager.GetString("Res_FastTradingMutualTransferOfBankFunds", resourceCulture);
        }
    }
    
    public static string Res_FastTransactionToBank {
        get {
            return ResourceManager.GetString("Res_FastTransactionToBank", resourceCulture);
        }
    }
    
    public static string Res_FeasibleWeight {
        get {
            return ResourceManager.GetString("Res_FeasibleWeight", resourceCulture);
        }
    }
    
    public static string Res_FeeChargesOnOutstandingPosition {
        get {
            return ResourceManager.GetString("Res_FeeChargesOnOutstandingPosition", resourceCulture);
        }
    }
    
    public static string Res_FeeOfOpeningPosition {
        get {
            return ResourceManager.GetString("Res_FeeOfOpeningPosition", resourceCulture);
        }
    }
    
    public static string Res_FeesOfSecuritiesLendingContract {
        get {
            return ResourceManager.GetString("Res_FeesOfSecuritiesLendingContract", resourceCulture);
        }
    }
    
    public static string Res_FeeToBillRatio {
        get {
            return ResourceManager.GetString("Res_FeeToBillRatio", resourceCulture);
        }
    }
    
    public static string Res_FieldDescription {
        get {
            return ResourceManager.GetString("Res_FieldDescription", resourceCulture);
        }
    }
    
    public static string Res_FieldStatus {
        get {
            return ResourceManager.GetString("Res_FieldStatus", resourceCulture);
        }
    }
    
    public static string Res_File {
        get {
            return ResourceManager.GetString("Res_File", resourceCulture);
        }
    }
    
    public static string Res_FileContentList {
        get {
            return ResourceManager.GetString("Res_FileContentList", resourceCulture);
        }
    }
    
    public static string Res_FileDoesNotExist {
        get {
            return ResourceManager.GetString("Res_FileDoesNotExist", resourceCulture);
        }
    }
    
    public static string Res_FileExportedSuccessfullyDoYouWantToOpenIt {
        get {
            return ResourceManager.GetString("Res_FileExportedSuccessfullyDoYouWantToOpenIt", resourceCulture);
        }
    }
    
    public static string Res_FileImportCombination {
        get {
            return ResourceManager.GetString("Res_FileImportCombination", resourceCulture);
        }
    }
    
    public static string Res_FileName {
        get {
            return ResourceManager.GetString("Res_FileName", resourceCulture);
        }
    }
    
    public static string Res_FileOfMarginTradeAndShortSellTradeMustBeDBFFile {
        get {
            return ResourceManager.GetString("Res_FileOfMarginTradeAndShortSellTradeMustBeDBFFile", resourceCulture);
        }
    }
    
    public static string Res_FilePath {
        get {
            return ResourceManager.GetString("Res_FilePath", resourceCulture);
        }
    }
    
    public static string Res_FilesAvailableByPosition {
        get {
            return ResourceManager.GetString("Res_FilesAvailableByPosition", resourceCulture);
        }
    }
    
    public static string Res_FileSaveFailed {
        get {
            return ResourceManager.GetString("Res_FileSaveFailed", resourceCulture);
        }
    }
    
    public static string Res_FileScanningRepaymentAndInterestRepayment {
        get {
            return ResourceManager.GetString("Res_FileScanningRepaymentAndInterestRepayment", resourceCulture);
        }
    }
    
    public static string Res_FileScanNotStarted {
        get {
            return ResourceManager.GetString("Res_FileScanNotStarted", resourceCulture);
        }
    }
    
    public static string Res_FileTemplate {
        get {
            return ResourceManager.GetString("Res_FileTemplate", resourceCulture);
        }
    }
    
    public static string Res_Filled {
        get {
            return ResourceManager.GetString("Res_Filled", resourceCulture);
        }
    }
    
    public static string Res_FillInBuy10Price {
        get {
            return ResourceManager.GetString("Res_FillInBuy10Price", resourceCulture);
        }
    }
    
    public static string Res_FillInBuy1Price {
        get {
            return ResourceManager.GetString("Res_FillInBuy1Price", resourceCulture);
        }
    }
    
    public static string Res_FillInBuy2Price {
        get {
            return ResourceManager.GetString("Res_FillInBuy2Price", resourceCulture);
        }
    }
    
    public static string Res_FillInBuy3Price {
        get {
            return ResourceManager.GetString("Res_FillInBuy3Price", resourceCulture);
        }
    }
    
    public static string Res_FillInBuy4Price {
        get {
            return ResourceManager.GetString("Res_FillInBuy4Price", resourceCulture);
        }
    }
    
    public static string Res_FillInBuy5Price {
        get {
            return ResourceManager.GetString("Res_FillInBuy5Price", resourceCulture);
        }
    }
    
    public static string Res_FillInBuy6Price {
        get {
            return ResourceManager.GetString("Res_FillInBuy6Price", resourceCulture);
        }
    }
    
    public static string Res_FillInBuy7Price {
        get {
            return ResourceManager.GetString("Res_FillInBuy7Price", resourceCulture);
        }
    }
    
    public static string Res_FillInBuy8Price {
        get {
            return ResourceManager.GetString("Res_FillInBuy8Price", resourceCulture);
        }
    }
    
    public static string Res_FillInBuy9Price {
        get {
            return ResourceManager.GetString("Res_FillInBuy9Price", resourceCulture);
        }
    }
    
    public static string Res_FillInSell10Price {
        get {
            return ResourceManager.GetString("Res_FillInSell10Price", resourceCulture);
        }
    }
    
    public static string Res_FillInSell1Price {
        get {
            return ResourceManager.GetString("Res_FillInSell1Price", resourceCulture);
        }
    }
    
    public static string Res_FillInSell2Price {
        get {
            return ResourceManager.GetString("Res_FillInSell2Price", resourceCulture);
        }
    }
    
    public static string Res_FillInSell3Price {
        get {
            return ResourceManager.GetString("Res_FillInSell3Price", resourceCulture);
        }
    }
    
    public static string Res_FillInSell4Price {
        get {
            return ResourceManager.GetString("Res_FillInSell4Price", resourceCulture);
        }
    }
    
    public static string Res_FillInSell5Price {
        get {
            return ResourceManager.GetString("Res_FillInSell5Price", resourceCulture);
        }
    }
    
    public static string Res_FillInSell6Price {
        get {
            return ResourceManager.GetString("Res_FillInSell6Price", resourceCulture);
        }
    }
    
    public static string Res_FillInSell7Price {
        get {
            return ResourceManager.GetString("Res_FillInSell7Price", resourceCulture);
        }
    }
    
    public static string Res_FillInSell8Price {
        get {
            return ResourceManager.GetString("Res_FillInSell8Price", resourceCulture);
        }
    }
    
    public static string Res_FillInSell9Price {
        get {
            return ResourceManager.GetString("Res_FillInSell9Price", resourceCulture);
        }
    }
    
    public static string Res_FillInThePriceInHalfWarehouse {
        get {
            return ResourceManager.GetString("Res_FillInThePriceInHalfWarehouse", resourceCulture);
        }
    }
    
    public static string Res_FillInThePriceOfTheWholeWarehouse {
        get {
            return ResourceManager.GetString("Res_FillInThePriceOfTheWholeWarehouse", resourceCulture);
        }
    }
    
    public static string Res_FillIsRequired {
        get {
            return ResourceManager.GetString("Res_FillIsRequired", resourceCulture);
        }
    }
    
    public static string Res_FilterByOrderTime {
        get {
            return ResourceManager.GetString("Res_FilterByOrderTime", resourceCulture);
        }
    }
    
    public static string Res_FilterByOrderTimePeriod {
        get {
            return ResourceManager.GetString("Res_FilterByOrderTimePeriod", resourceCulture);
        }
    }
    
    public static string Res_FilteringMarkOfMarginTrading {
        get {
            return ResourceManager.GetString("Res_FilteringMarkOfMarginTrading", resourceCulture);
        }
    }
    
    public static string Res_FilterOrdersByOperatorNumber {
        get {
            return ResourceManager.GetString("Res_FilterOrdersByOperatorNumber", resourceCulture);
        }
    }
    
    public static string Res_FinancialFutures {
        get {
            return ResourceManager.GetString("Res_FinancialFutures", resourceCulture);
        }
    }
    
    public static string Res_Financing {
        get {
            return ResourceManager.GetString("Res_Financing", resourceCulture);
        }
    }
    
    public static string Res_FinancingAmountUsed {
        get {
            return ResourceManager.GetString("Res_FinancingAmountUsed", resourceCulture);
        }
    }
    
    public static string Res_Financingapplication {
        get {
            return ResourceManager.GetString("Res_Financingapplication", resourceCulture);
        }
    }
    
    public static string Res_Financingapprovalquota {
        get {
            return ResourceManager.GetString("Res_Financingapprovalquota", resourceCulture);
        }
    }
    
    public static string Res_FinancingAvailable {
        get {
            return ResourceManager.GetString("Res_FinancingAvailable", resourceCulture);
        }
    }
    
    public static string Res_FinancingCompactBalance {
        get {
            return ResourceManager.GetString("Res_FinancingCompactBalance", resourceCulture);
        }
    }
    
    public static string Res_FinancingCompactFare {
        get {
            return ResourceManager.GetString("Res_FinancingCompactFare", resourceCulture);
        }
    }
    
    public static string Res_FinancingCompactInfo {
        get {
            return ResourceManager.GetString("Res_FinancingCompactInfo", resourceCulture);
        }
    }
    
    public static string Res_FinancingCompactInterest {
        get {
            return ResourceManager.GetString("Res_FinancingCompactInterest", resourceCulture);
        }
    }
    
    public static string Res_FinancingContractAmount {
        get {
            return ResourceManager.GetString("Res_FinancingContractAmount", resourceCulture);
        }
    }
    
    public static string Res_FinancingContractFees {
        get {
            return ResourceManager.GetString("Res_FinancingContractFees", resourceCulture);
        }
    }
    
    public static string Res_FinancingContractInterest {
        get {
            return ResourceManager.GetString("Res_FinancingContractInterest", resourceCulture);
        }
    }
    
    public static string Res_FinancingEnableQuota {
        get {
            return ResourceManager.GetString("Res_FinancingEnableQuota", resourceCulture);
        }
    }
    
    public static string Res_FinancingIncome {
        get {
            return ResourceManager.GetString("Res_FinancingIncome", resourceCulture);
        }
    }
    
    public static string Res_FinancingInfo {
        get {
            return ResourceManager.GetString("Res_FinancingInfo", resourceCulture);
        }
    }
    
    public static string Res_FinancingInterestRate {
        get {
            return ResourceManager.GetString("Res_FinancingInterestRate", resourceCulture);
        }
    }
    
    public static string Res_Financingmarginratio {
        get {
            return ResourceManager.GetString("Res_Financingmarginratio", resourceCulture);
        }
    }
    
    public static string Res_FinancingMarketValue {
        get {
            return ResourceManager.GetString("Res_FinancingMarketValue", resourceCulture);
        }
    }
    
    public static string Res_FinancingMaxQuota {
        get {
            return ResourceManager.GetString("Res_FinancingMaxQuota", resourceCulture);
        }
    }
    
    public static string Res_FinancingQuantity {
        get {
            return ResourceManager.GetString("Res_FinancingQuantity", resourceCulture);
        }
    }
    
    public static string Res_FinancingQuota {
        get {
            return ResourceManager.GetString("Res_FinancingQuota", resourceCulture);
        }
    }
    
    public static string Res_FinancingQuota1SecuritiesLendingQuota2 {
        get {
            return ResourceManager.GetString("Res_FinancingQuota1SecuritiesLendingQuota2", resourceCulture);
        }
    }
    
    public static string Res_FinancingUsed {
        get {
            return ResourceManager.GetString("Res_FinancingUsed", resourceCulture);
        }
    }
    
    public static string Res_FinancingUsedBail {
        get {
            return ResourceManager.GetString("Res_FinancingUsedBail", resourceCulture);
        }
    }
    
    public static string Res_FinancingUsedGuaranteeAmount {
        get {
            return ResourceManager.GetString("Res_FinancingUsedGuaranteeAmount", resourceCulture);
        }
    }
    
    public static string Res_FinancingUsedQuota {
        get {
            return ResourceManager.GetString("Res_FinancingUsedQuota", resourceCulture);
        }
    }
    
    public static string Res_FinancingWrongTips {
        get {
            return ResourceManager.GetString("Res_FinancingWrongTips", resourceCulture);
        }
    }
    
    public static string Res_Find {
        get {
            return ResourceManager.GetString("Res_Find", resourceCulture);
        }
    }
    
    public static string Res_FineRatio {
        get {
            return ResourceManager.GetString("Res_FineRatio", resourceCulture);
        }
    }
    
    public static string Res_Finished {
        get {
            return ResourceManager.GetString("Res_Finished", resourceCulture);
        }
    }
    
    public static string Res_FinishedContractQuery {
        get {
            return ResourceManager.GetString("Res_FinishedContractQuery", resourceCulture);
        }
    }
    
    public static string Res_FinishedOTC {
        get {
            return ResourceManager.GetString("Res_FinishedOTC", resourceCulture);
        }
    }
    
    public static string Res_FirstB {
        get {
            return ResourceManager.GetString("Res_FirstB", resourceCulture);
        }
    }
    
    public static string Res_FirstLuanchTime {
        get {
            return ResourceManager.GetString("Res_FirstLuanchTime", resourceCulture);
        }
    }
    
    public static string Res_FirstOfAllTheRecent {
        get {
            return ResourceManager.GetString("Res_FirstOfAllTheRecent", resourceCulture);
        }
    }
    
    public static string Res_Five {
        get {
            return ResourceManager.GetString("Res_Five", resourceCulture);
        }
    }
    
    public static string Res_FiveLevelCostDilution {
        get {
            return ResourceManager.GetString("Res_FiveLevelCostDilution", resourceCulture);
        }
    }
    
    public static string Res_FixedCost {
        get {
            return ResourceManager.GetString("Res_FixedCost", resourceCulture);
        }
    }
    
    public static string Res_FixedPreferentialRateMarketOriented {
        get {
            return ResourceManager.GetString("Res_FixedPreferentialRateMarketOriented", resourceCulture);
        }
    }
    
    public static string Res_FixedPreferentialRateNonmarketOriented {
        get {
            return ResourceManager.GetString("Res_FixedPreferentialRateNonmarketOriented", resourceCulture);
        }
    }
    
    public static string Res_FixedPriceAfterHours {
        get {
            return ResourceManager.GetString("Res_FixedPriceAfterHours", resourceCulture);
        }
    }
    
    public static string Res_FixedPriceMustBe0 {
        get {
            return ResourceManager.GetString("Res_FixedPriceMustBe0", resourceCulture);
        }
    }
    
    public static string Res_FixedQuantity {
        get {
            return ResourceManager.GetString("Res_FixedQuantity", resourceCulture);
        }
    }
    
    public static string Res_FlashTrade {
        get {
            return ResourceManager.GetString("Res_FlashTrade", resourceCulture);
        }
    }
    
    public static string Res_Flat {
        get {
            return ResourceManager.GetString("Res_Flat", resourceCulture);
        }
    }
    
    public static string Res_Floating {
        get {
            return ResourceManager.GetString("Res_Floating", resourceCulture);
        }
    }
    
    public static string Res_FloatingMarketValueOfCurrentPosition {
        get {
            return ResourceManager.GetString("Res_FloatingMarketValueOfCurrentPosition", resourceCulture);
        }
    }
    
    public static string Res_FloatingProfit {
        get {
            return ResourceManager.GetString("Res_FloatingProfit", resourceCulture);
        }
    }
    
    public static string Res_FloatingProfitAndLoss {
        get {
            return ResourceManager.GetString("Res_FloatingProfitAndLoss", resourceCulture);
        }
    }
    
    public static string Res_FloatingProfitMargin {
        get {
            return ResourceManager.GetString("Res_FloatingProfitMargin", resourceCulture);
        }
    }
    
    public static string Res_FloatingProfitOfCurrentPosition {
        get {
            return ResourceManager.GetString("Res_FloatingProfitOfCurrentPosition", resourceCulture);
        }
    }
    
    public static string Res_FloatingProfitSettlement {
        get {
            return ResourceManager.GetString("Res_FloatingProfitSettlement", resourceCulture);
        }
    }
    
    public static string Res_FloatingRatio {
        get {
            return ResourceManager.GetString("Res_FloatingRatio", resourceCulture);
        }
    }
    
    public static string Res_FloatingStepSizeShouldBeGreaterThanOrEqualTo0And {
        get {
            return ResourceManager.GetString("Res_FloatingStepSizeShouldBeGreaterThanOrEqualTo0And", resourceCulture);
        }
    }
    
    public static string Res_FloatingSurplus {
        get {
            return ResourceManager.GetString("Res_FloatingSurplus", resourceCulture);
        }
    }
    
    public static string Res_FloatingType {
        get {
            return ResourceManager.GetString("Res_FloatingType", resourceCulture);
        }
    }
    
    public static string Res_FloatingUp1Tick_NumberUpper {
        get {
            return ResourceManager.GetString("Res_FloatingUp1Tick_NumberUpper", resourceCulture);
        }
    }
    
    public static string Res_FloatingValue_Percentage {
        get {
            return ResourceManager.GetString("Res_FloatingValue_Percentage", resourceCulture);
        }
    }
    
    public static string Res_FloorPrice {
        get {
            return ResourceManager.GetString("Res_FloorPrice", resourceCulture);
        }
    }
    
    public static string Res_FlowQuery {
        get {
            return ResourceManager.GetString("Res_FlowQuery", resourceCulture);
        }
    }
    
    public static string Res_Focustofast {
        get {
            return ResourceManager.GetString("Res_Focustofast", resourceCulture);
        }
    }
    
    public static string Res_FoldingBasket {
        get {
            return ResourceManager.GetString("Res_FoldingBasket", resourceCulture);
        }
    }
    
    public static string Res_FoldUpTheBottom {
        get {
            return ResourceManager.GetString("Res_FoldUpTheBottom", resourceCulture);
        }
    }
    
    public static string Res_FoldUpTheTop {
        get {
            return ResourceManager.GetString("Res_FoldUpTheTop", resourceCulture);
        }
    }
    
    public static string Res_Follow {
        get {
            return ResourceManager.GetString("Res_Follow", resourceCulture);
        }
    }
    
    public static string Res_Following {
        get {
            return ResourceManager.GetString("Res_Following", resourceCulture);
        }
    }
    
    public static string Res_FollowUp {
        get {
            return ResourceManager.GetString("Res_FollowUp", resourceCulture);
        }
    }
    
    public static string Res_FollowUpIntradayTrading {
        get {
            return ResourceManager.GetString("Res_FollowUpIntradayTrading", resourceCulture);
        }
    }
    
    public static string Res_FollowUpProportion_Percentage {
        get {
            return ResourceManager.GetString("Res_FollowUpProportion_Percentage", resourceCulture);
        }
    }
    
    public static string Res_FollowUpRatio {
        get {
            return ResourceManager.GetString("Res_FollowUpRatio", resourceCulture);
        }
    }
    
    public static string Res_Followvolumecombinationtrading {
        get {
            return ResourceManager.GetString("Res_Followvolumecombinationtrading", resourceCulture);
        }
    }
    
    public static string Res_FontStyle {
        get {
            return ResourceManager.GetString("Res_FontStyle", resourceCulture);
        }
    }
    
    public static string Res_FoodAndBeverage {
        get {
            return ResourceManager.GetString("Res_FoodAndBeverage", resourceCulture);
        }
    }
    
    public static string Res_ForcedBuy {
        get {
            return ResourceManager.GetString("Res_ForcedBuy", resourceCulture);
        }
    }
    
    public static string Res_ForcedReduction {
        get {
            return ResourceManager.GetString("Res_ForcedReduction", resourceCulture);
        }
    }
    
    public static string Res_ForceRelogin {
        get {
            return ResourceManager.GetString("Res_ForceRelogin", resourceCulture);
        }
    }
}
