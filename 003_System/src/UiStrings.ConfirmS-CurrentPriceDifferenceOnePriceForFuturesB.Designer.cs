public partial class UiStrings {
    
    public static string Res_ConfirmStartAlgorithm {
        get {
            return ResourceManager.GetString("Res_ConfirmStartAlgorithm", resourceCulture);
        }
    }
    
    public static string Res_ConfirmStatus {
        get {
            return ResourceManager.GetString("Res_ConfirmStatus", resourceCulture);
        }
    }
    
    public static string Res_ConfirmSubmission {
        get {
            return ResourceManager.GetString("Res_ConfirmSubmission", resourceCulture);
        }
    }
    
    public static string Res_ConfirmTheMaximumTransactionAmountManuallyCommissionedSetTheMaximumCommissionAmount {
        get {
            return ResourceManager.GetString("Res_ConfirmTheMaximumTransactionAmountManuallyCommissionedSetTheMaximumCommission" +
                    "Amount", resourceCulture);
        }
    }
    
    public static string Res_ConfirmTheMaximumTransactionQuantityManuallyCommissionedSetTheMaximumCommissionQuantity {
        get {
            return ResourceManager.GetString("Res_ConfirmTheMaximumTransactionQuantityManuallyCommissionedSetTheMaximumCommission" +
                    "Quantity", resourceCulture);
        }
    }
    
    public static string Res_ConfirmToCancelSelectedCombination {
        get {
            return ResourceManager.GetString("Res_ConfirmToCancelSelectedCombination", resourceCulture);
        }
    }
    
    public static string Res_ConfirmToRemoveAccount {
        get {
            return ResourceManager.GetString("Res_ConfirmToRemoveAccount", resourceCulture);
        }
    }
    
    public static string Res_ConfirmToSubmitCashInterestRepayment {
        get {
            return ResourceManager.GetString("Res_ConfirmToSubmitCashInterestRepayment", resourceCulture);
        }
    }
    
    public static string Res_ConfirmToSubmitCashRepayment {
        get {
            return ResourceManager.GetString("Res_ConfirmToSubmitCashRepayment", resourceCulture);
        }
    }
    
    public static string Res_ConfirmToSubmitCollateralTransfer {
        get {
            return ResourceManager.GetString("Res_ConfirmToSubmitCollateralTransfer", resourceCulture);
        }
    }
    
    public static string Res_ConfirmToSubmitOtherLiabilities {
        get {
            return ResourceManager.GetString("Res_ConfirmToSubmitOtherLiabilities", resourceCulture);
        }
    }
    
    public static string Res_ConfirmToSubmitSellingSecuritiesToRepayInterest {
        get {
            return ResourceManager.GetString("Res_ConfirmToSubmitSellingSecuritiesToRepayInterest", resourceCulture);
        }
    }
    
    public static string Res_ConfirmToSubmitToBeDeducted {
        get {
            return ResourceManager.GetString("Res_ConfirmToSubmitToBeDeducted", resourceCulture);
        }
    }
    
    public static string Res_ConfirmWhetherToSubmit {
        get {
            return ResourceManager.GetString("Res_ConfirmWhetherToSubmit", resourceCulture);
        }
    }
    
    public static string Res_ConfirmWithdrawal {
        get {
            return ResourceManager.GetString("Res_ConfirmWithdrawal", resourceCulture);
        }
    }
    
    public static string Res_ConnectionAssignment {
        get {
            return ResourceManager.GetString("Res_ConnectionAssignment", resourceCulture);
        }
    }
    
    public static string Res_ConnectionTimeoutSecondsDesc {
        get {
            return ResourceManager.GetString("Res_ConnectionTimeoutSecondsDesc", resourceCulture);
        }
    }
    
    public static string Res_ConnectToTheServer {
        get {
            return ResourceManager.GetString("Res_ConnectToTheServer", resourceCulture);
        }
    }
    
    public static string Res_ConsentLetter {
        get {
            return ResourceManager.GetString("Res_ConsentLetter", resourceCulture);
        }
    }
    
    public static string Res_ContactInformation {
        get {
            return ResourceManager.GetString("Res_ContactInformation", resourceCulture);
        }
    }
    
    public static string Res_Contain {
        get {
            return ResourceManager.GetString("Res_Contain", resourceCulture);
        }
    }
    
    public static string Res_Continue {
        get {
            return ResourceManager.GetString("Res_Continue", resourceCulture);
        }
    }
    
    public static string Res_ContinueImporting {
        get {
            return ResourceManager.GetString("Res_ContinueImporting", resourceCulture);
        }
    }
    
    public static string Res_ContinueToDropDown {
        get {
            return ResourceManager.GetString("Res_ContinueToDropDown", resourceCulture);
        }
    }
    
    public static string Res_ContinueToRise {
        get {
            return ResourceManager.GetString("Res_ContinueToRise", resourceCulture);
        }
    }
    
    public static string Res_Contract {
        get {
            return ResourceManager.GetString("Res_Contract", resourceCulture);
        }
    }
    
    public static string Res_Contract_BiHeTong {
        get {
            return ResourceManager.GetString("Res_Contract_BiHeTong", resourceCulture);
        }
    }
    
    public static string Res_ContractA {
        get {
            return ResourceManager.GetString("Res_ContractA", resourceCulture);
        }
    }
    
    public static string Res_ContractAmount {
        get {
            return ResourceManager.GetString("Res_ContractAmount", resourceCulture);
        }
    }
    
    public static string Res_ContractB {
        get {
            return ResourceManager.GetString("Res_ContractB", resourceCulture);
        }
    }
    
    public static string Res_ContractC {
        get {
            return ResourceManager.GetString("Res_ContractC", resourceCulture);
        }
    }
    
    public static string Res_ContractCannotBeMatchedOrContractIdIsEmpty {
        get {
            return ResourceManager.GetString("Res_ContractCannotBeMatchedOrContractIdIsEmpty", resourceCulture);
        }
    }
    
    public static string Res_ContractCategoryError {
        get {
            return ResourceManager.GetString("Res_ContractCategoryError", resourceCulture);
        }
    }
    
    public static string Res_ContractCode {
        get {
            return ResourceManager.GetString("Res_ContractCode", resourceCulture);
        }
    }
    
    public static string Res_ContractCode_HeYueBianMa {
        get {
            return ResourceManager.GetString("Res_ContractCode_HeYueBianMa", resourceCulture);
        }
    }
    
    public static string Res_ContractD {
        get {
            return ResourceManager.GetString("Res_ContractD", resourceCulture);
        }
    }
    
    public static string Res_ContractE {
        get {
            return ResourceManager.GetString("Res_ContractE", resourceCulture);
        }
    }
    
    public static string Res_ContractEntrustmentInquiry {
        get {
            return ResourceManager.GetString("Res_ContractEntrustmentInquiry", resourceCulture);
        }
    }
    
    public static string Res_ContractExpiryDay {
        get {
            return ResourceManager.GetString("Res_ContractExpiryDay", resourceCulture);
        }
    }
    
    public static string Res_ContractExtension {
        get {
            return ResourceManager.GetString("Res_ContractExtension", resourceCulture);
        }
    }
    
    public static string Res_ContractF {
        get {
            return ResourceManager.GetString("Res_ContractF", resourceCulture);
        }
    }
    
    public static string Res_ContractFailure {
        get {
            return ResourceManager.GetString("Res_ContractFailure", resourceCulture);
        }
    }
    
    public static string Res_ContractG {
        get {
            return ResourceManager.GetString("Res_ContractG", resourceCulture);
        }
    }
    
    public static string Res_ContractH {
        get {
            return ResourceManager.GetString("Res_ContractH", resourceCulture);
        }
    }
    
    public static string Res_ContractID {
        get {
            return ResourceManager.GetString("Res_ContractID", resourceCulture);
        }
    }
    
    public static string Res_ContractIDCannotBeEmpty {
        get {
            return ResourceManager.GetString("Res_ContractIDCannotBeEmpty", resourceCulture);
        }
    }
    
    public static string Res_ContractIdDoesNotExistOrIsNotLoggedIn {
        get {
            return ResourceManager.GetString("Res_ContractIdDoesNotExistOrIsNotLoggedIn", resourceCulture);
        }
    }
    
    public static string Res_ContractInquiry {
        get {
            return ResourceManager.GetString("Res_ContractInquiry", resourceCulture);
        }
    }
    
    public static string Res_ContractInquiry1 {
        get {
            return ResourceManager.GetString("Res_ContractInquiry1", resourceCulture);
        }
    }
    
    public static string Res_ContractInterest {
        get {
            return ResourceManager.GetString("Res_ContractInterest", resourceCulture);
        }
    }
    
    public static string Res_ContractMode {
        get {
            return ResourceManager.GetString("Res_ContractMode", resourceCulture);
        }
    }
    
    public static string Res_ContractModeCannotBeEmpty {
        get {
            return ResourceManager.GetString("Res_ContractModeCannotBeEmpty", resourceCulture);
        }
    }
    
    public static string Res_ContractName {
        get {
            return ResourceManager.GetString("Res_ContractName", resourceCulture);
        }
    }
    
    public static string Res_ContractNo {
        get {
            return ResourceManager.GetString("Res_ContractNo", resourceCulture);
        }
    }
    
    public static string Res_ContractNo_YueDingHeYueBianHao {
        get {
            return ResourceManager.GetString("Res_ContractNo_YueDingHeYueBianHao", resourceCulture);
        }
    }
    
    public static string Res_ContractNoString {
        get {
            return ResourceManager.GetString("Res_ContractNoString", resourceCulture);
        }
    }
    
    public static string Res_ContractNumberAndContractNumberStringCannotBeEmpty {
        get {
            return ResourceManager.GetString("Res_ContractNumberAndContractNumberStringCannotBeEmpty", resourceCulture);
        }
    }
    
    public static string Res_ContractNumberToBeDeducted {
        get {
            return ResourceManager.GetString("Res_ContractNumberToBeDeducted", resourceCulture);
        }
    }
    
    public static string Res_ContractOfMarginFinancingAndStockBorrowing {
        get {
            return ResourceManager.GetString("Res_ContractOfMarginFinancingAndStockBorrowing", resourceCulture);
        }
    }
    
    public static string Res_ContractOfStockBorrowing {
        get {
            return ResourceManager.GetString("Res_ContractOfStockBorrowing", resourceCulture);
        }
    }
    
    public static string Res_ContractPeriod {
        get {
            return ResourceManager.GetString("Res_ContractPeriod", resourceCulture);
        }
    }
    
    public static string Res_ContractPeriodDays {
        get {
            return ResourceManager.GetString("Res_ContractPeriodDays", resourceCulture);
        }
    }
    
    public static string Res_ContractPeriodExtension {
        get {
            return ResourceManager.GetString("Res_ContractPeriodExtension", resourceCulture);
        }
    }
    
    public static string Res_ContractPhysicalDays {
        get {
            return ResourceManager.GetString("Res_ContractPhysicalDays", resourceCulture);
        }
    }
    
    public static string Res_ContractQuantity {
        get {
            return ResourceManager.GetString("Res_ContractQuantity", resourceCulture);
        }
    }
    
    public static string Res_ContractQueryFailed {
        get {
            return ResourceManager.GetString("Res_ContractQueryFailed", resourceCulture);
        }
    }
    
    public static string Res_ContractQuotaTransferFailed {
        get {
            return ResourceManager.GetString("Res_ContractQuotaTransferFailed", resourceCulture);
        }
    }
    
    public static string Res_ContractQuotaTransferSuccessful {
        get {
            return ResourceManager.GetString("Res_ContractQuotaTransferSuccessful", resourceCulture);
        }
    }
    
    public static string Res_ContractRate {
        get {
            return ResourceManager.GetString("Res_ContractRate", resourceCulture);
        }
    }
    
    public static string Res_ContractReturnError {
        get {
            return ResourceManager.GetString("Res_ContractReturnError", resourceCulture);
        }
    }
    
    public static string Res_ContractSettlementDate {
        get {
            return ResourceManager.GetString("Res_ContractSettlementDate", resourceCulture);
        }
    }
    
    public static string Res_ContractsInvolvedInHedging {
        get {
            return ResourceManager.GetString("Res_ContractsInvolvedInHedging", resourceCulture);
        }
    }
    
    public static string Res_ContractsNotInvolvedInHedging {
        get {
            return ResourceManager.GetString("Res_ContractsNotInvolvedInHedging", resourceCulture);
        }
    }
    
    public static string Res_ContractsSelectedForHedging {
        get {
            return ResourceManager.GetString("Res_ContractsSelectedForHedging", resourceCulture);
        }
    }
    
    public static string Res_ContractStartDate {
        get {
            return ResourceManager.GetString("Res_ContractStartDate", resourceCulture);
        }
    }
    
    public static string Res_ContractStatus {
        get {
            return ResourceManager.GetString("Res_ContractStatus", resourceCulture);
        }
    }
    
    public static string Res_ContractType {
        get {
            return ResourceManager.GetString("Res_ContractType", resourceCulture);
        }
    }
    
    public static string Res_ContractTypeCannotBeEmpty {
        get {
            return ResourceManager.GetString("Res_ContractTypeCannotBeEmpty", resourceCulture);
        }
    }
    
    public static string Res_ContractTypeOTCCsv {
        get {
            return ResourceManager.GetString("Res_ContractTypeOTCCsv", resourceCulture);
        }
    }
    
    public static string Res_ContractualAgreement {
        get {
            return ResourceManager.GetString("Res_ContractualAgreement", resourceCulture);
        }
    }
    
    public static string Res_ContractualConversion {
        get {
            return ResourceManager.GetString("Res_ContractualConversion", resourceCulture);
        }
    }
    
    public static string Res_ContractualFinancing {
        get {
            return ResourceManager.GetString("Res_ContractualFinancing", resourceCulture);
        }
    }
    
    public static string Res_ContractualReturn {
        get {
            return ResourceManager.GetString("Res_ContractualReturn", resourceCulture);
        }
    }
    
    public static string Res_ContractUnit {
        get {
            return ResourceManager.GetString("Res_ContractUnit", resourceCulture);
        }
    }
    
    public static string Res_ContractVoucher {
        get {
            return ResourceManager.GetString("Res_ContractVoucher", resourceCulture);
        }
    }
    
    public static string Res_ConversionFromReserveToGeneral {
        get {
            return ResourceManager.GetString("Res_ConversionFromReserveToGeneral", resourceCulture);
        }
    }
    
    public static string Res_ConversionOfHShares {
        get {
            return ResourceManager.GetString("Res_ConversionOfHShares", resourceCulture);
        }
    }
    
    public static string Res_ConversionQuantity {
        get {
            return ResourceManager.GetString("Res_ConversionQuantity", resourceCulture);
        }
    }
    
    public static string Res_ConversionRatio {
        get {
            return ResourceManager.GetString("Res_ConversionRatio", resourceCulture);
        }
    }
    
    public static string Res_ConvertibleAmount {
        get {
            return ResourceManager.GetString("Res_ConvertibleAmount", resourceCulture);
        }
    }
    
    public static string Res_ConvertibleBonds {
        get {
            return ResourceManager.GetString("Res_ConvertibleBonds", resourceCulture);
        }
    }
    
    public static string Res_Convertiblefunds {
        get {
            return ResourceManager.GetString("Res_Convertiblefunds", resourceCulture);
        }
    }
    
    public static string Res_ConvertibleLendingBusiness {
        get {
            return ResourceManager.GetString("Res_ConvertibleLendingBusiness", resourceCulture);
        }
    }
    
    public static string Res_Copy {
        get {
            return ResourceManager.GetString("Res_Copy", resourceCulture);
        }
    }
    
    public static string Res_CopySucceeded {
        get {
            return ResourceManager.GetString("Res_CopySucceeded", resourceCulture);
        }
    }
    
    public static string Res_CorrectParameterIsNotSetUpYet {
        get {
            return ResourceManager.GetString("Res_CorrectParameterIsNotSetUpYet", resourceCulture);
        }
    }
    
    public static string Res_Cost {
        get {
            return ResourceManager.GetString("Res_Cost", resourceCulture);
        }
    }
    
    public static string Res_CostPrice {
        get {
            return ResourceManager.GetString("Res_CostPrice", resourceCulture);
        }
    }
    
    public static string Res_CostSharing {
        get {
            return ResourceManager.GetString("Res_CostSharing", resourceCulture);
        }
    }
    
    public static string Res_CostUpToDate {
        get {
            return ResourceManager.GetString("Res_CostUpToDate", resourceCulture);
        }
    }
    
    public static string Res_CostYuanDesc {
        get {
            return ResourceManager.GetString("Res_CostYuanDesc", resourceCulture);
        }
    }
    
    public static string Res_Count {
        get {
            return ResourceManager.GetString("Res_Count", resourceCulture);
        }
    }
    
    public static string Res_CounterPerformance {
        get {
            return ResourceManager.GetString("Res_CounterPerformance", resourceCulture);
        }
    }
    
    public static string Res_CouponRelationshipManagement {
        get {
            return ResourceManager.GetString("Res_CouponRelationshipManagement", resourceCulture);
        }
    }
    
    public static string Res_Coupons {
        get {
            return ResourceManager.GetString("Res_Coupons", resourceCulture);
        }
    }
    
    public static string Res_CouponSourceParty {
        get {
            return ResourceManager.GetString("Res_CouponSourceParty", resourceCulture);
        }
    }
    
    public static string Res_Couponsourceselection {
        get {
            return ResourceManager.GetString("Res_Couponsourceselection", resourceCulture);
        }
    }
    
    public static string Res_CreateInstance {
        get {
            return ResourceManager.GetString("Res_CreateInstance", resourceCulture);
        }
    }
    
    public static string Res_CreatePortfolio {
        get {
            return ResourceManager.GetString("Res_CreatePortfolio", resourceCulture);
        }
    }
    
    public static string Res_CreationTime {
        get {
            return ResourceManager.GetString("Res_CreationTime", resourceCulture);
        }
    }
    
    public static string Res_Credit {
        get {
            return ResourceManager.GetString("Res_Credit", resourceCulture);
        }
    }
    
    public static string Res_CreditAccount {
        get {
            return ResourceManager.GetString("Res_CreditAccount", resourceCulture);
        }
    }
    
    public static string Res_CreditAccountCannotBeEmpty {
        get {
            return ResourceManager.GetString("Res_CreditAccountCannotBeEmpty", resourceCulture);
        }
    }
    
    public static string Res_CreditAccountFunds {
        get {
            return ResourceManager.GetString("Res_CreditAccountFunds", resourceCulture);
        }
    }
    
    public static string Res_CreditAccountType {
        get {
            return ResourceManager.GetString("Res_CreditAccountType", resourceCulture);
        }
    }
    
    public static string Res_CreditAccountTypeCannotBeEmpty {
        get {
            return ResourceManager.GetString("Res_CreditAccountTypeCannotBeEmpty", resourceCulture);
        }
    }
    
    public static string Res_CreditAlgoClosePosition {
        get {
            return ResourceManager.GetString("Res_CreditAlgoClosePosition", resourceCulture);
        }
    }
    
    public static string Res_CreditAssetInfo {
        get {
            return ResourceManager.GetString("Res_CreditAssetInfo", resourceCulture);
        }
    }
    
    public static string Res_CreditClosePositionImportForamtDesc {
        get {
            return ResourceManager.GetString("Res_CreditClosePositionImportForamtDesc", resourceCulture);
        }
    }
    
    public static string Res_CreditLimitAdjustTips {
        get {
            return ResourceManager.GetString("Res_CreditLimitAdjustTips", resourceCulture);
        }
    }
    
    public static string Res_CreditPosition {
        get {
            return ResourceManager.GetString("Res_CreditPosition", resourceCulture);
        }
    }
    
    public static string Res_CreditTargetClosePosition {
        get {
            return ResourceManager.GetString("Res_CreditTargetClosePosition", resourceCulture);
        }
    }
    
    public static string Res_CreditTrading {
        get {
            return ResourceManager.GetString("Res_CreditTrading", resourceCulture);
        }
    }
    
    public static string Res_CrossExpectationLaunch {
        get {
            return ResourceManager.GetString("Res_CrossExpectationLaunch", resourceCulture);
        }
    }
    
    public static string Res_CrossMarketLimitUpStockMarketValue {
        get {
            return ResourceManager.GetString("Res_CrossMarketLimitUpStockMarketValue", resourceCulture);
        }
    }
    
    public static string Res_CYMERELUserLoginEQDTipInfo {
        get {
            return ResourceManager.GetString("Res_CYMERELUserLoginEQDTipInfo", resourceCulture);
        }
    }
    
    public static string Res_CSI300 {
        get {
            return ResourceManager.GetString("Res_CSI300", resourceCulture);
        }
    }
    
    public static string Res_CSVBatchCashBondRepayment {
        get {
            return ResourceManager.GetString("Res_CSVBatchCashBondRepayment", resourceCulture);
        }
    }
    
    public static string Res_CSVBatchCashInterestRepayment {
        get {
            return ResourceManager.GetString("Res_CSVBatchCashInterestRepayment", resourceCulture);
        }
    }
    
    public static string Res_CSVBatchDirectRepayment {
        get {
            return ResourceManager.GetString("Res_CSVBatchDirectRepayment", resourceCulture);
        }
    }
    
    public static string Res_CsvBatchImport {
        get {
            return ResourceManager.GetString("Res_CsvBatchImport", resourceCulture);
        }
    }
    
    public static string Res_CSVBatchOrder {
        get {
            return ResourceManager.GetString("Res_CSVBatchOrder", resourceCulture);
        }
    }
    
    public static string Res_CSVBatchOtherLiabilities {
        get {
            return ResourceManager.GetString("Res_CSVBatchOtherLiabilities", resourceCulture);
        }
    }
    
    public static string Res_CSVBatchReturnToBeDeducted {
        get {
            return ResourceManager.GetString("Res_CSVBatchReturnToBeDeducted", resourceCulture);
        }
    }
    
    public static string Res_CSVBatchSellingSecuritiesToRepayInterest {
        get {
            return ResourceManager.GetString("Res_CSVBatchSellingSecuritiesToRepayInterest", resourceCulture);
        }
    }
    
    public static string Res_CSVFileDirectory {
        get {
            return ResourceManager.GetString("Res_CSVFileDirectory", resourceCulture);
        }
    }
    
    public static string Res_CSVFileScanningRepaymentFormatInstructionsXls {
        get {
            return ResourceManager.GetString("Res_CSVFileScanningRepaymentFormatInstructionsXls", resourceCulture);
        }
    }
    
    public static string Res_CSVHasNoData {
        get {
            return ResourceManager.GetString("Res_CSVHasNoData", resourceCulture);
        }
    }
    
    public static string Res_CSVHasNoData_Format {
        get {
            return ResourceManager.GetString("Res_CSVHasNoData_Format", resourceCulture);
        }
    }
    
    public static string Res_CSVSImportCashBondRepayment {
        get {
            return ResourceManager.GetString("Res_CSVSImportCashBondRepayment", resourceCulture);
        }
    }
    
    public static string Res_CSVSImportCashInterestRepayment {
        get {
            return ResourceManager.GetString("Res_CSVSImportCashInterestRepayment", resourceCulture);
        }
    }
    
    public static string Res_CSVSImportDirectRepayment {
        get {
            return ResourceManager.GetString("Res_CSVSImportDirectRepayment", resourceCulture);
        }
    }
    
    public static string Res_CSVSImportOtherLiabilities {
        get {
            return ResourceManager.GetString("Res_CSVSImportOtherLiabilities", resourceCulture);
        }
    }
    
    public static string Res_CSVSImportSalesOfCouponsForInterestRepayment {
        get {
            return ResourceManager.GetString("Res_CSVSImportSalesOfCouponsForInterestRepayment", resourceCulture);
        }
    }
    
    public static string Res_CSVSImportToBeDeducted {
        get {
            return ResourceManager.GetString("Res_CSVSImportToBeDeducted", resourceCulture);
        }
    }
    
    public static string Res_CumulativeMotion {
        get {
            return ResourceManager.GetString("Res_CumulativeMotion", resourceCulture);
        }
    }
    
    public static string Res_CumulativeNumberOfTransactions {
        get {
            return ResourceManager.GetString("Res_CumulativeNumberOfTransactions", resourceCulture);
        }
    }
    
    public static string Res_CumulativeProfitAndLossRatio {
        get {
            return ResourceManager.GetString("Res_CumulativeProfitAndLossRatio", resourceCulture);
        }
    }
    
    public static string Res_CumulativePurchase {
        get {
            return ResourceManager.GetString("Res_CumulativePurchase", resourceCulture);
        }
    }
    
    public static string Res_CumulativeRateOfReturn {
        get {
            return ResourceManager.GetString("Res_CumulativeRateOfReturn", resourceCulture);
        }
    }
    
    public static string Res_CurentAsk1Size {
        get {
            return ResourceManager.GetString("Res_CurentAsk1Size", resourceCulture);
        }
    }
    
    public static string Res_CurrecnyExchangeFee {
        get {
            return ResourceManager.GetString("Res_CurrecnyExchangeFee", resourceCulture);
        }
    }
    
    public static string Res_Currency {
        get {
            return ResourceManager.GetString("Res_Currency", resourceCulture);
        }
    }
    
    public static string Res_CurrencyCategory {
        get {
            return ResourceManager.GetString("Res_CurrencyCategory", resourceCulture);
        }
    }
    
    public static string Res_CurrentAccountName {
        get {
            return ResourceManager.GetString("Res_CurrentAccountName", resourceCulture);
        }
    }
    
    public static string Res_CurrentAsk1Price_NumberUpper {
        get {
            return ResourceManager.GetString("Res_CurrentAsk1Price_NumberUpper", resourceCulture);
        }
    }
    
    public static string Res_CurrentBalance {
        get {
            return ResourceManager.GetString("Res_CurrentBalance", resourceCulture);
        }
    }
    
    public static string Res_CurrentBasePrice {
        get {
            return ResourceManager.GetString("Res_CurrentBasePrice", resourceCulture);
        }
    }
    
    public static string Res_CurrentBasis {
        get {
            return ResourceManager.GetString("Res_CurrentBasis", resourceCulture);
        }
    }
    
    public static string Res_CurrentBasisBuyOneFuturesSellETF {
        get {
            return ResourceManager.GetString("Res_CurrentBasisBuyOneFuturesSellETF", resourceCulture);
        }
    }
    
    public static string Res_CurrentBasisFirstSellingPriceOfFuturesLatestPriceOfIndex {
        get {
            return ResourceManager.GetString("Res_CurrentBasisFirstSellingPriceOfFuturesLatestPriceOfIndex", resourceCulture);
        }
    }
    
    public static string Res_CurrentBasisFuturesBuyingPriceLatestIndexPrice_NumberUpper {
        get {
            return ResourceManager.GetString("Res_CurrentBasisFuturesBuyingPriceLatestIndexPrice_NumberUpper", resourceCulture);
        }
    }
    
    public static string Res_CurrentBasisOnePriceForFuturesETFBuy {
        get {
            return ResourceManager.GetString("Res_CurrentBasisOnePriceForFuturesETFBuy", resourceCulture);
        }
    }
    
    public static string Res_CurrentBenchmarkRatio {
        get {
            return ResourceManager.GetString("Res_CurrentBenchmarkRatio", resourceCulture);
        }
    }
    
    public static string Res_CurrentCatsAccountDoesNotExist {
        get {
            return ResourceManager.GetString("Res_CurrentCatsAccountDoesNotExist", resourceCulture);
        }
    }
    
    public static string Res_CurrentClosingOrder {
        get {
            return ResourceManager.GetString("Res_CurrentClosingOrder", resourceCulture);
        }
    }
    
    public static string Res_CurrentClosingPosition {
        get {
            return ResourceManager.GetString("Res_CurrentClosingPosition", resourceCulture);
        }
    }
    
    public static string Res_CurrentContract {
        get {
            return ResourceManager.GetString("Res_CurrentContract", resourceCulture);
        }
    }
    
    public static string Res_CurrentContractExpirationDate {
        get {
            return ResourceManager.GetString("Res_CurrentContractExpirationDate", resourceCulture);
        }
    }
    
    public static string Res_CurrentContractQuantity {
        get {
            return ResourceManager.GetString("Res_CurrentContractQuantity", resourceCulture);
        }
    }
    
    public static string Res_Currentcontractrate {
        get {
            return ResourceManager.GetString("Res_Currentcontractrate", resourceCulture);
        }
    }
    
    public static string Res_CurrentCursor {
        get {
            return ResourceManager.GetString("Res_CurrentCursor", resourceCulture);
        }
    }
    
    public static string Res_CurrentEmptyPositi {
        get {
            return ResourceManager.GetString("Res_CurrentEmptyPositi", resourceCulture);
        }
    }
    
    public static string Res_Currentfinancingfacility {
        get {
            return ResourceManager.GetString("Res_Currentfinancingfacility", resourceCulture);
        }
    }
    
    public static string Res_CurrentImage {
        get {
            return ResourceManager.GetString("Res_CurrentImage", resourceCulture);
        }
    }
    
    public static string Res_CurrentInventory {
        get {
            return ResourceManager.GetString("Res_CurrentInventory", resourceCulture);
        }
    }
    
    public static string Res_CurrentLeverageRatio {
        get {
            return ResourceManager.GetString("Res_CurrentLeverageRatio", resourceCulture);
        }
    }
    
    public static string Res_CurrentLoginCustomerNumber {
        get {
            return ResourceManager.GetString("Res_CurrentLoginCustomerNumber", resourceCulture);
        }
    }
    
    public static string Res_CurrentlyLoggedOperator {
        get {
            return ResourceManager.GetString("Res_CurrentlyLoggedOperator", resourceCulture);
        }
    }
    
    public static string Res_CurrentlyOnlySupportsSELREVEXAccounts {
        get {
            return ResourceManager.GetString("Res_CurrentlyOnlySupportsSELREVEXAccounts", resourceCulture);
        }
    }
    
    public static string Res_Currentmarginlimit {
        get {
            return ResourceManager.GetString("Res_Currentmarginlimit", resourceCulture);
        }
    }
    
    public static string Res_CurrentMarketBalance {
        get {
            return ResourceManager.GetString("Res_CurrentMarketBalance", resourceCulture);
        }
    }
    
    public static string Res_CurrentMultiWarehouse {
        get {
            return ResourceManager.GetString("Res_CurrentMultiWarehouse", resourceCulture);
        }
    }
    
    public static string Res_CurrentPosition {
        get {
            return ResourceManager.GetString("Res_CurrentPosition", resourceCulture);
        }
    }
    
    public static string Res_CurrentPosition_DangQianChiCangLiang {
        get {
            return ResourceManager.GetString("Res_CurrentPosition_DangQianChiCangLiang", resourceCulture);
        }
    }
    
    public static string Res_CurrentPrice {
        get {
            return ResourceManager.GetString("Res_CurrentPrice", resourceCulture);
        }
    }
    
    public static string Res_CurrentPrice_DangQianJia {
        get {
            return ResourceManager.GetString("Res_CurrentPrice_DangQianJia", resourceCulture);
        }
    }
    
    public static string Res_CurrentPrice_DangQianJiaGe {
        get {
            return ResourceManager.GetString("Res_CurrentPrice_DangQianJiaGe", resourceCulture);
        }
    }
    
    public static string Res_CurrentPrice_MuQianZuiXinJia {
        get {
            return ResourceManager.GetString("Res_CurrentPrice_MuQianZuiXinJia", resourceCulture);
        }
    }
    
    public static string Res_CurrentPrice_XianJia {
        get {
            return ResourceManager.GetString("Res_CurrentPrice_XianJia", resourceCulture);
        }
    }
    
    public static string Res_CurrentPriceDifferenceBuyOnePriceOfShortContractNumberOfShort {
        get {
            return ResourceManager.GetString("Res_CurrentPriceDifferenceBuyOnePriceOfShortContractNumberOfShort", resourceCulture);
        }
    }
    
    public static string Res_CurrentPriceDifferenceForwardPurchasePriceRecentSalePrice {
        get {
            return ResourceManager.GetString("Res_CurrentPriceDifferenceForwardPurchasePriceRecentSalePrice", resourceCulture);
        }
    }
    
    public static string Res_CurrentPriceDifferenceForwardSalePriceRecentPurchasePrice {
        get {
            return ResourceManager.GetString("Res_CurrentPriceDifferenceForwardSalePriceRecentPurchasePrice", resourceCulture);
        }
    }
    
    public static string Res_CurrentPriceDifferenceFuturesPurchasePriceLatestIndexPrice {
        get {
            return ResourceManager.GetString("Res_CurrentPriceDifferenceFuturesPurchasePriceLatestIndexPrice", resourceCulture);
        }
    }
    
    public static string Res_CurrentPriceDifferenceOnePriceForFuturesBuyOnePriceForETF {
        get {
            return ResourceManager.GetString("Res_CurrentPriceDifferenceOnePriceForFuturesBuyOnePriceForETF", resourceCulture);
        }
    }
}
