namespace System {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    public partial class Ui_zh_Hans {
        
        public static string Res_AfterAddingTagsToAlgorithmStrategiesOrOrdersTheyCanBeAggregatedAccordingToTheTags {
            get {
                return ResourceManager.GetString("Res_AfterAddingTagsToAlgorithmStrategiesOrOrdersTheyCanBeAggregatedAccordingToTheTags", resourceCulture);
            }
        }
        
        public static string Res_AfterCheckingThisBoxTheConstituentStockWillBeRetainedAndWillNot {
            get {
                return ResourceManager.GetString("Res_AfterCheckingThisBoxTheConstituentStockWillBeRetainedAndWillNot", resourceCulture);
            }
        }
        
        public static string Res_AfterClosingTheConfirmationPromptTheOperationShortcutKeyWill {
            get {
                return ResourceManager.GetString("Res_AfterClosingTheConfirmationPromptTheOperationShortcutKeyWill", resourceCulture);
            }
        }
        
        public static string Res_AfterConfirmingThatTheTargetPositionInformationIsCorrectClickNext {
            get {
                return ResourceManager.GetString("Res_AfterConfirmingThatTheTargetPositionInformationIsCorrectClickNext", resourceCulture);
            }
        }
        
        public static string Res_AfterDeductingTheAmountOfOrders {
            get {
                return ResourceManager.GetString("Res_AfterDeductingTheAmountOfOrders", resourceCulture);
            }
        }
        
        public static string Res_AfterDeductingTheAmountOfTransactionsAndOrdersTheRemainingTarget {
            get {
                return ResourceManager.GetString("Res_AfterDeductingTheAmountOfTransactionsAndOrdersTheRemainingTarget", resourceCulture);
            }
        }
        
        public static string Res_AfterHoursFixedPriceTradingMustBeScienceAndTechnologyInnovation {
            get {
                return ResourceManager.GetString("Res_AfterHoursFixedPriceTradingMustBeScienceAndTechnologyInnovation", resourceCulture);
            }
        }
        
        public static string Res_AfterSelectingTargetInTheIncreaseListPressF1ToStartFollowUpBy {
            get {
                return ResourceManager.GetString("Res_AfterSelectingTargetInTheIncreaseListPressF1ToStartFollowUpBy", resourceCulture);
            }
        }
        
        public static string Res_AfterThatClearTheWarehouseAndSellIt {
            get {
                return ResourceManager.GetString("Res_AfterThatClearTheWarehouseAndSellIt", resourceCulture);
            }
        }
        
        public static string Res_AfterTheOrderMonitoringIsCancelledTheBackhandTransactionOfThe {
            get {
                return ResourceManager.GetString("Res_AfterTheOrderMonitoringIsCancelledTheBackhandTransactionOfThe", resourceCulture);
            }
        }
        
        public static string Res_AggressiveLevelTips {
            get {
                return ResourceManager.GetString("Res_AggressiveLevelTips", resourceCulture);
            }
        }
        
        public static string Res_Agree {
            get {
                return ResourceManager.GetString("Res_Agree", resourceCulture);
            }
        }
        
        public static string Res_Agree1 {
            get {
                return ResourceManager.GetString("Res_Agree1", resourceCulture);
            }
        }
        
        public static string Res_AgreedDate {
            get {
                return ResourceManager.GetString("Res_AgreedDate", resourceCulture);
            }
        }
        
        public static string Res_AgreedFeesToBeRepaid {
            get {
                return ResourceManager.GetString("Res_AgreedFeesToBeRepaid", resourceCulture);
            }
        }
        
        public static string Res_AgreedFinancingExtension {
            get {
                return ResourceManager.GetString("Res_AgreedFinancingExtension", resourceCulture);
            }
        }
        
        public static string Res_AgreedFinancingSettlement {
            get {
                return ResourceManager.GetString("Res_AgreedFinancingSettlement", resourceCulture);
            }
        }
        
        public static string Res_AgreedMargin {
            get {
                return ResourceManager.GetString("Res_AgreedMargin", resourceCulture);
            }
        }
        
        public static string Res_AgreedMarginPrice {
            get {
                return ResourceManager.GetString("Res_AgreedMarginPrice", resourceCulture);
            }
        }
        
        public static string Res_AgreedPeriod {
            get {
                return ResourceManager.GetString("Res_AgreedPeriod", resourceCulture);
            }
        }
        
        public static string Res_AgreedQuantity {
            get {
                return ResourceManager.GetString("Res_AgreedQuantity", resourceCulture);
            }
        }
        
        public static string Res_AgreedQuantity_KeYueDingShuLiang {
            get {
                return ResourceManager.GetString("Res_AgreedQuantity_KeYueDingShuLiang", resourceCulture);
            }
        }
        
        public static string Res_AgreedSecuritiesLending {
            get {
                return ResourceManager.GetString("Res_AgreedSecuritiesLending", resourceCulture);
            }
        }
        
        public static string Res_AgreedSecuritiesLendingContract {
            get {
                return ResourceManager.GetString("Res_AgreedSecuritiesLendingContract", resourceCulture);
            }
        }
        
        public static string Res_AgreedSecuritiesLendingExtension {
            get {
                return ResourceManager.GetString("Res_AgreedSecuritiesLendingExtension", resourceCulture);
            }
        }
        
        public static string Res_AgreedSecuritiesLendingRate {
            get {
                return ResourceManager.GetString("Res_AgreedSecuritiesLendingRate", resourceCulture);
            }
        }
        
        public static string Res_AgreedSecuritiesLendingRightsAndInterests {
            get {
                return ResourceManager.GetString("Res_AgreedSecuritiesLendingRightsAndInterests", resourceCulture);
            }
        }
        
        public static string Res_AgreedSerialNumber {
            get {
                return ResourceManager.GetString("Res_AgreedSerialNumber", resourceCulture);
            }
        }
        
        public static string Res_AgreedShareInformation {
            get {
                return ResourceManager.GetString("Res_AgreedShareInformation", resourceCulture);
            }
        }
        
        public static string Res_AgreedTotalAmountOfSecuritiesLending {
            get {
                return ResourceManager.GetString("Res_AgreedTotalAmountOfSecuritiesLending", resourceCulture);
            }
        }
        
        public static string Res_AgreeExtension {
            get {
                return ResourceManager.GetString("Res_AgreeExtension", resourceCulture);
            }
        }
        
        public static string Res_AgreeExtensionConfirmTip {
            get {
                return ResourceManager.GetString("Res_AgreeExtensionConfirmTip", resourceCulture);
            }
        }
        
        public static string Res_AgreeMarginSubmitConfirm {
            get {
                return ResourceManager.GetString("Res_AgreeMarginSubmitConfirm", resourceCulture);
            }
        }
        
        public static string Res_AgreementNumber {
            get {
                return ResourceManager.GetString("Res_AgreementNumber", resourceCulture);
            }
        }
        
        public static string Res_AgreementType {
            get {
                return ResourceManager.GetString("Res_AgreementType", resourceCulture);
            }
        }
        
        public static string Res_AgreeToEntrustCancellation {
            get {
                return ResourceManager.GetString("Res_AgreeToEntrustCancellation", resourceCulture);
            }
        }
        
        public static string Res_AirExchange {
            get {
                return ResourceManager.GetString("Res_AirExchange", resourceCulture);
            }
        }
        
        public static string Res_AKindOfFractionalShares {
            get {
                return ResourceManager.GetString("Res_AKindOfFractionalShares", resourceCulture);
            }
        }
        
        public static string Res_Alert {
            get {
                return ResourceManager.GetString("Res_Alert", resourceCulture);
            }
        }
        
        public static string Res_AlertPlaceOrder {
            get {
                return ResourceManager.GetString("Res_AlertPlaceOrder", resourceCulture);
            }
        }
        
        public static string Res_AlertThresholdRatioShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_AlertThresholdRatioShouldBeGreaterThan0", resourceCulture);
            }
        }
        
        public static string Res_Algo {
            get {
                return ResourceManager.GetString("Res_Algo", resourceCulture);
            }
        }
        
        public static string Res_Algocapacitycannotbeempty {
            get {
                return ResourceManager.GetString("Res_Algocapacitycannotbeempty", resourceCulture);
            }
        }
        
        public static string Res_Algocapacityissetincorrectly {
            get {
                return ResourceManager.GetString("Res_Algocapacityissetincorrectly", resourceCulture);
            }
        }
        
        public static string Res_Algocapacityissetincorrectlyshouldbeequaltothetargetvolume {
            get {
                return ResourceManager.GetString("Res_Algocapacityissetincorrectlyshouldbeequaltothetargetvolume", resourceCulture);
            }
        }
        
        public static string Res_AlgoidOfUnknownType {
            get {
                return ResourceManager.GetString("Res_AlgoidOfUnknownType", resourceCulture);
            }
        }
        
        public static string Res_AlgoInstance {
            get {
                return ResourceManager.GetString("Res_AlgoInstance", resourceCulture);
            }
        }
        
        public static string Res_AlgoOrder {
            get {
                return ResourceManager.GetString("Res_AlgoOrder", resourceCulture);
            }
        }
        
        public static string Res_AlgoOrderList {
            get {
                return ResourceManager.GetString("Res_AlgoOrderList", resourceCulture);
            }
        }
        
        public static string Res_AlgoOrders {
            get {
                return ResourceManager.GetString("Res_AlgoOrders", resourceCulture);
            }
        }
        
        public static string Res_AlgoOrderStrategyAndOrderDataIsImportedAlready {
            get {
                return ResourceManager.GetString("Res_AlgoOrderStrategyAndOrderDataIsImportedAlready", resourceCulture);
            }
        }
        
        public static string Res_AlgorithmAlarm {
            get {
                return ResourceManager.GetString("Res_AlgorithmAlarm", resourceCulture);
            }
        }
        
        public static string Res_AlgorithmAlarmInformation {
            get {
                return ResourceManager.GetString("Res_AlgorithmAlarmInformation", resourceCulture);
            }
        }
        
        public static string Res_AlgorithmFailedToStart {
            get {
                return ResourceManager.GetString("Res_AlgorithmFailedToStart", resourceCulture);
            }
        }
        
        public static string Res_AlgorithmicTrading {
            get {
                return ResourceManager.GetString("Res_AlgorithmicTrading", resourceCulture);
            }
        }
        
        public static string Res_AlgorithmicTransactionsAreOnlyApplicableToFixEqdAccount {
            get {
                return ResourceManager.GetString("Res_AlgorithmicTransactionsAreOnlyApplicableToFixEqdAccount", resourceCulture);
            }
        }
        
        public static string Res_AlgorithmID {
            get {
                return ResourceManager.GetString("Res_AlgorithmID", resourceCulture);
            }
        }
        
        public static string Res_AlgorithmInstruction {
            get {
                return ResourceManager.GetString("Res_AlgorithmInstruction", resourceCulture);
            }
        }
        
        public static string Res_AlgorithmNameCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_AlgorithmNameCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string Res_AlgorithmNameCannotBeEmptyPleaseEnterAlgotypeTwapAsFollows {
            get {
                return ResourceManager.GetString("Res_AlgorithmNameCannotBeEmptyPleaseEnterAlgotypeTwapAsFollows", resourceCulture);
            }
        }
        
        public static string Res_algorithmsheets {
            get {
                return ResourceManager.GetString("Res_algorithmsheets", resourceCulture);
            }
        }
        
        public static string Res_Algorithmsinglecapacity {
            get {
                return ResourceManager.GetString("Res_Algorithmsinglecapacity", resourceCulture);
            }
        }
        
        public static string Res_AlgorithmStoppedAbnormally {
            get {
                return ResourceManager.GetString("Res_AlgorithmStoppedAbnormally", resourceCulture);
            }
        }
        
        public static string Res_AlgorithmTransactionPreview {
            get {
                return ResourceManager.GetString("Res_AlgorithmTransactionPreview", resourceCulture);
            }
        }
        
        public static string Res_AlgorithmVolume {
            get {
                return ResourceManager.GetString("Res_AlgorithmVolume", resourceCulture);
            }
        }
        
        public static string Res_AlgorithmVWAP {
            get {
                return ResourceManager.GetString("Res_AlgorithmVWAP", resourceCulture);
            }
        }
        
        public static string Res_AlgoType {
            get {
                return ResourceManager.GetString("Res_AlgoType", resourceCulture);
            }
        }
        
        public static string Res_AlgoVolumeTip {
            get {
                return ResourceManager.GetString("Res_AlgoVolumeTip", resourceCulture);
            }
        }
        
        public static string Res_All {
            get {
                return ResourceManager.GetString("Res_All", resourceCulture);
            }
        }
        
        public static string Res_AllAboveCancel {
            get {
                return ResourceManager.GetString("Res_AllAboveCancel", resourceCulture);
            }
        }
        
        public static string Res_AllAccount {
            get {
                return ResourceManager.GetString("Res_AllAccount", resourceCulture);
            }
        }
        
        public static string Res_AllAccountHedging {
            get {
                return ResourceManager.GetString("Res_AllAccountHedging", resourceCulture);
            }
        }
        
        public static string Res_AllBottomBins {
            get {
                return ResourceManager.GetString("Res_AllBottomBins", resourceCulture);
            }
        }
        
        public static string Res_Allconfirmed {
            get {
                return ResourceManager.GetString("Res_Allconfirmed", resourceCulture);
            }
        }
        
        public static string Res_AllGroupingTypesAreAlreadyAdded {
            get {
                return ResourceManager.GetString("Res_AllGroupingTypesAreAlreadyAdded", resourceCulture);
            }
        }
        
        public static string Res_AllMonths {
            get {
                return ResourceManager.GetString("Res_AllMonths", resourceCulture);
            }
        }
        
        public static string Res_Allocated {
            get {
                return ResourceManager.GetString("Res_Allocated", resourceCulture);
            }
        }
        
        public static string Res_AllocatedQuantity {
            get {
                return ResourceManager.GetString("Res_AllocatedQuantity", resourceCulture);
            }
        }
        
        public static string Res_AllocatedUserID {
            get {
                return ResourceManager.GetString("Res_AllocatedUserID", resourceCulture);
            }
        }
        
        public static string Res_AllocateFunds {
            get {
                return ResourceManager.GetString("Res_AllocateFunds", resourceCulture);
            }
        }
        
        public static string Res_AllocateQuantity {
            get {
                return ResourceManager.GetString("Res_AllocateQuantity", resourceCulture);
            }
        }
        
        public static string Res_AllOrdersType {
            get {
                return ResourceManager.GetString("Res_AllOrdersType", resourceCulture);
            }
        }
        
        public static string Res_Allow {
            get {
                return ResourceManager.GetString("Res_Allow", resourceCulture);
            }
        }
        
        public static string Res_AllowedTradingDirection {
            get {
                return ResourceManager.GetString("Res_AllowedTradingDirection", resourceCulture);
            }
        }
        
        public static string Res_AllowExcess {
            get {
                return ResourceManager.GetString("Res_AllowExcess", resourceCulture);
            }
        }
        
        public static string Res_AllowToOrder {
            get {
                return ResourceManager.GetString("Res_AllowToOrder", resourceCulture);
            }
        }
        
        public static string Res_AllowTradeDirection {
            get {
                return ResourceManager.GetString("Res_AllowTradeDirection", resourceCulture);
            }
        }
        
        public static string Res_AllowTransactionDate {
            get {
                return ResourceManager.GetString("Res_AllowTransactionDate", resourceCulture);
            }
        }
        
        public static string Res_AllowTransactionTime {
            get {
                return ResourceManager.GetString("Res_AllowTransactionTime", resourceCulture);
            }
        }
        
        public static string Res_AllParameter {
            get {
                return ResourceManager.GetString("Res_AllParameter", resourceCulture);
            }
        }
        
        public static string Res_AllRightsReservedByTORRORENSecurities {
            get {
                return ResourceManager.GetString("Res_AllRightsReservedByTORRORENSecurities", resourceCulture);
            }
        }
        
        public static string Res_AllRightsReservedByTORRORENSecuritiesBrokersHongKong {
            get {
                return ResourceManager.GetString("Res_AllRightsReservedByTORRORENSecuritiesBrokersHongKong", resourceCulture);
            }
        }
        
        public static string Res_AllSold {
            get {
                return ResourceManager.GetString("Res_AllSold", resourceCulture);
            }
        }
        
        public static string Res_AllStatus {
            get {
                return ResourceManager.GetString("Res_AllStatus", resourceCulture);
            }
        }
        
        public static string Res_AllTasksHaveTimedOut_Format {
            get {
                return ResourceManager.GetString("Res_AllTasksHaveTimedOut_Format", resourceCulture);
            }
        }
        
        public static string Res_AllTheSelectedTasksHaveBeenTriggered {
            get {
                return ResourceManager.GetString("Res_AllTheSelectedTasksHaveBeenTriggered", resourceCulture);
            }
        }
        
        public static string Res_AllTrades {
            get {
                return ResourceManager.GetString("Res_AllTrades", resourceCulture);
            }
        }
        
        public static string Res_AllTransactionsReachedTheUpperLimit_Format {
            get {
                return ResourceManager.GetString("Res_AllTransactionsReachedTheUpperLimit_Format", resourceCulture);
            }
        }
        
        public static string Res_Alpha {
            get {
                return ResourceManager.GetString("Res_Alpha", resourceCulture);
            }
        }
        
        public static string Res_AlreadyBoundToCatsAccount {
            get {
                return ResourceManager.GetString("Res_AlreadyBoundToCatsAccount", resourceCulture);
            }
        }
        
        public static string Res_AlreadyIn {
            get {
                return ResourceManager.GetString("Res_AlreadyIn", resourceCulture);
            }
        }
        
        public static string Res_AlternativeMarketValue {
            get {
                return ResourceManager.GetString("Res_AlternativeMarketValue", resourceCulture);
            }
        }
        
        public static string Res_Alternatives {
            get {
                return ResourceManager.GetString("Res_Alternatives", resourceCulture);
            }
        }
        
        public static string Res_Amend {
            get {
                return ResourceManager.GetString("Res_Amend", resourceCulture);
            }
        }
        
        public static string Res_AmericanIntercontinentalExchange {
            get {
                return ResourceManager.GetString("Res_AmericanIntercontinentalExchange", resourceCulture);
            }
        }
        
        public static string Res_Amount {
            get {
                return ResourceManager.GetString("Res_Amount", resourceCulture);
            }
        }
        
        public static string Res_Amount_Liang {
            get {
                return ResourceManager.GetString("Res_Amount_Liang", resourceCulture);
            }
        }
        
        public static string Res_AmountIncurred {
            get {
                return ResourceManager.GetString("Res_AmountIncurred", resourceCulture);
            }
        }
        
        public static string Res_AmountInTransit {
            get {
                return ResourceManager.GetString("Res_AmountInTransit", resourceCulture);
            }
        }
        
        public static string Res_AmountIsNotAValidValue {
            get {
                return ResourceManager.GetString("Res_AmountIsNotAValidValue", resourceCulture);
            }
        }
        
        public static string Res_AmountMustBeGreaterThan {
            get {
                return ResourceManager.GetString("Res_AmountMustBeGreaterThan", resourceCulture);
            }
        }
        
        public static string Res_AmountOfConstituentStocks {
            get {
                return ResourceManager.GetString("Res_AmountOfConstituentStocks", resourceCulture);
            }
        }
        
        public static string Res_AmountOfDecline {
            get {
                return ResourceManager.GetString("Res_AmountOfDecline", resourceCulture);
            }
        }
        
        public static string Res_AmountOfOpeningPosition {
            get {
                return ResourceManager.GetString("Res_AmountOfOpeningPosition", resourceCulture);
            }
        }
        
        public static string Res_AmountOfOutstandingPosition {
            get {
                return ResourceManager.GetString("Res_AmountOfOutstandingPosition", resourceCulture);
            }
        }
        
        public static string Res_AmountOfSecuritiesLendingContract {
            get {
                return ResourceManager.GetString("Res_AmountOfSecuritiesLendingContract", resourceCulture);
            }
        }
        
        public static string Res_AmountPerOrder {
            get {
                return ResourceManager.GetString("Res_AmountPerOrder", resourceCulture);
            }
        }
        
        public static string Res_AmountProportion_Percentage {
            get {
                return ResourceManager.GetString("Res_AmountProportion_Percentage", resourceCulture);
            }
        }
        
        public static string Res_AmountToBeAllocated {
            get {
                return ResourceManager.GetString("Res_AmountToBeAllocated", resourceCulture);
            }
        }
        
        public static string Res_AmountToBeRepaid {
            get {
                return ResourceManager.GetString("Res_AmountToBeRepaid", resourceCulture);
            }
        }
        
        public static string Res_AmountTransferred {
            get {
                return ResourceManager.GetString("Res_AmountTransferred", resourceCulture);
            }
        }
        
        public static string Res_AmountUsed {
            get {
                return ResourceManager.GetString("Res_AmountUsed", resourceCulture);
            }
        }
        
        public static string Res_AmoutIsNeededToRepay {
            get {
                return ResourceManager.GetString("Res_AmoutIsNeededToRepay", resourceCulture);
            }
        }
        
        public static string Res_Amplitude {
            get {
                return ResourceManager.GetString("Res_Amplitude", resourceCulture);
            }
        }
        
        public static string Res_AndTheSubject {
            get {
                return ResourceManager.GetString("Res_AndTheSubject", resourceCulture);
            }
        }
        
        public static string Res_AnExceptionOccurredInTheThreadProcessingTheClientTransaction {
            get {
                return ResourceManager.GetString("Res_AnExceptionOccurredInTheThreadProcessingTheClientTransaction", resourceCulture);
            }
        }
        
        public static string Res_AnnouncementInformation {
            get {
                return ResourceManager.GetString("Res_AnnouncementInformation", resourceCulture);
            }
        }
        
        public static string Res_AnnualizedInterest {
            get {
                return ResourceManager.GetString("Res_AnnualizedInterest", resourceCulture);
            }
        }
        
        public static string Res_AnnualReturnRate {
            get {
                return ResourceManager.GetString("Res_AnnualReturnRate", resourceCulture);
            }
        }
        
        public static string Res_Answer {
            get {
                return ResourceManager.GetString("Res_Answer", resourceCulture);
            }
        }
        
        public static string Res_AnswerSecurityQuestions {
            get {
                return ResourceManager.GetString("Res_AnswerSecurityQuestions", resourceCulture);
            }
        }
        
        public static string Res_AnticipatedInterest {
            get {
                return ResourceManager.GetString("Res_AnticipatedInterest", resourceCulture);
            }
        }
        
        public static string Res_APolicyWithTheSameNameIsAlreadyRunningWhetherToContinueRunning {
            get {
                return ResourceManager.GetString("Res_APolicyWithTheSameNameIsAlreadyRunningWhetherToContinueRunning", resourceCulture);
            }
        }
        
        public static string Res_Application {
            get {
                return ResourceManager.GetString("Res_Application", resourceCulture);
            }
        }
        
        public static string Res_ApplicationDate {
            get {
                return ResourceManager.GetString("Res_ApplicationDate", resourceCulture);
            }
        }
        
        public static string Res_ApplicationError {
            get {
                return ResourceManager.GetString("Res_ApplicationError", resourceCulture);
            }
        }
        
        public static string Res_ApplicationErrorFor {
            get {
                return ResourceManager.GetString("Res_ApplicationErrorFor", resourceCulture);
            }
        }
        
        public static string Res_ApplicationForExtention {
            get {
                return ResourceManager.GetString("Res_ApplicationForExtention", resourceCulture);
            }
        }
        
        public static string Res_ApplicationIsStillProcessingPleaseTryAgainLater {
            get {
                return ResourceManager.GetString("Res_ApplicationIsStillProcessingPleaseTryAgainLater", resourceCulture);
            }
        }
        
        public static string Res_ApplicationOfClientPolicyFrameworkOfCatsSystemBasedOnJava {
            get {
                return ResourceManager.GetString("Res_ApplicationOfClientPolicyFrameworkOfCatsSystemBasedOnJava", resourceCulture);
            }
        }
        
        public static string Res_ApplicationQuota {
            get {
                return ResourceManager.GetString("Res_ApplicationQuota", resourceCulture);
            }
        }
        
        public static string Res_Applicationsexceedslimit {
            get {
                return ResourceManager.GetString("Res_Applicationsexceedslimit", resourceCulture);
            }
        }
        
        public static string Res_ApplicationStatus {
            get {
                return ResourceManager.GetString("Res_ApplicationStatus", resourceCulture);
            }
        }
        
        public static string Res_AppliedQuantity {
            get {
                return ResourceManager.GetString("Res_AppliedQuantity", resourceCulture);
            }
        }
        
        public static string Res_Apply {
            get {
                return ResourceManager.GetString("Res_Apply", resourceCulture);
            }
        }
        
        public static string Res_ApplyFail {
            get {
                return ResourceManager.GetString("Res_ApplyFail", resourceCulture);
            }
        }
        
        public static string Res_ApplyForAllocation {
            get {
                return ResourceManager.GetString("Res_ApplyForAllocation", resourceCulture);
            }
        }
        
        public static string Res_ApplyForBulkSecurities {
            get {
                return ResourceManager.GetString("Res_ApplyForBulkSecurities", resourceCulture);
            }
        }
        
        public static string Res_Applyformaximummarginlending {
            get {
                return ResourceManager.GetString("Res_Applyformaximummarginlending", resourceCulture);
            }
        }
        
        public static string Res_ApplyForSecurities {
            get {
                return ResourceManager.GetString("Res_ApplyForSecurities", resourceCulture);
            }
        }
        
        public static string Res_Applyforthefinancinglimit {
            get {
                return ResourceManager.GetString("Res_Applyforthefinancinglimit", resourceCulture);
            }
        }
        
        public static string Res_Applyforthelowerlimitoffinancing {
            get {
                return ResourceManager.GetString("Res_Applyforthelowerlimitoffinancing", resourceCulture);
            }
        }
        
        public static string Res_Applyforthelowerlimitofmarginlending {
            get {
                return ResourceManager.GetString("Res_Applyforthelowerlimitofmarginlending", resourceCulture);
            }
        }
        
        public static string Res_ApplyForThePurchase {
            get {
                return ResourceManager.GetString("Res_ApplyForThePurchase", resourceCulture);
            }
        }
        
        public static string Res_ApplyQuantity {
            get {
                return ResourceManager.GetString("Res_ApplyQuantity", resourceCulture);
            }
        }
        
        public static string Res_ApplyQuantityCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_ApplyQuantityCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string Res_ApplyQuantityMustBeAnInteger {
            get {
                return ResourceManager.GetString("Res_ApplyQuantityMustBeAnInteger", resourceCulture);
            }
        }
        
        public static string Res_ApplySuccess {
            get {
                return ResourceManager.GetString("Res_ApplySuccess", resourceCulture);
            }
        }
        
        public static string Res_AppointmentDateType {
            get {
                return ResourceManager.GetString("Res_AppointmentDateType", resourceCulture);
            }
        }
        
        public static string Res_ApprovalQuantities {
            get {
                return ResourceManager.GetString("Res_ApprovalQuantities", resourceCulture);
            }
        }
        
        public static string Res_ApprovedByReview {
            get {
                return ResourceManager.GetString("Res_ApprovedByReview", resourceCulture);
            }
        }
        
        public static string Res_Arbitrage {
            get {
                return ResourceManager.GetString("Res_Arbitrage", resourceCulture);
            }
        }
        
        public static string Res_Arbitrage_GeTaoLi {
            get {
                return ResourceManager.GetString("Res_Arbitrage_GeTaoLi", resourceCulture);
            }
        }
        
        public static string Res_ArbitrageInstanceOfTheSameETFTargetIsBeingCreatedPleaseWait {
            get {
                return ResourceManager.GetString("Res_ArbitrageInstanceOfTheSameETFTargetIsBeingCreatedPleaseWait", resourceCulture);
            }
        }
        
        public static string Res_ArbitrageNumber {
            get {
                return ResourceManager.GetString("Res_ArbitrageNumber", resourceCulture);
            }
        }
        
        public static string Res_ArbitrageOrder {
            get {
                return ResourceManager.GetString("Res_ArbitrageOrder", resourceCulture);
            }
        }
        
        public static string Res_ArbitraryPrice {
            get {
                return ResourceManager.GetString("Res_ArbitraryPrice", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureNotToSwitchToTheNewVersionOfTheAssetOutputFormat {
            get {
                return ResourceManager.GetString("Res_AreYouSureNotToSwitchToTheNewVersionOfTheAssetOutputFormat", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureTheAboveAgreedSecuritiesLending {
            get {
                return ResourceManager.GetString("Res_AreYouSureTheAboveAgreedSecuritiesLending", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureTheAboveCollateralTransferTransaction {
            get {
                return ResourceManager.GetString("Res_AreYouSureTheAboveCollateralTransferTransaction", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureTheAboveReturnIssueCommission {
            get {
                return ResourceManager.GetString("Res_AreYouSureTheAboveReturnIssueCommission", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureToCancelAllEntrustments {
            get {
                return ResourceManager.GetString("Res_AreYouSureToCancelAllEntrustments", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureToCancelTheOrder {
            get {
                return ResourceManager.GetString("Res_AreYouSureToCancelTheOrder", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureToCancelTheOrderAgain {
            get {
                return ResourceManager.GetString("Res_AreYouSureToCancelTheOrderAgain", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureToDelete {
            get {
                return ResourceManager.GetString("Res_AreYouSureToDelete", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureToExecuteTheInstruction {
            get {
                return ResourceManager.GetString("Res_AreYouSureToExecuteTheInstruction", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureToLogoutOfThisCustomerID {
            get {
                return ResourceManager.GetString("Res_AreYouSureToLogoutOfThisCustomerID", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureToStartTheSelected {
            get {
                return ResourceManager.GetString("Res_AreYouSureToStartTheSelected", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureToSubmitCashBondsForRepayment {
            get {
                return ResourceManager.GetString("Res_AreYouSureToSubmitCashBondsForRepayment", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureToSwitchToTheNewVersionOfTheAssetOutputFormat {
            get {
                return ResourceManager.GetString("Res_AreYouSureToSwitchToTheNewVersionOfTheAssetOutputFormat", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouNotWantWriteInstanceIdToRunStatisticsFile {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouNotWantWriteInstanceIdToRunStatisticsFile", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToAddTheTag {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToAddTheTag", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToCancelTheLatestCommission {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToCancelTheLatestCommission", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToCheckTheSelected {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToCheckTheSelected", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClearAllBidTargets {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearAllBidTargets", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClearAllSoldTargets {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearAllSoldTargets", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClearAllTheTargets {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearAllTheTargets", resourceCulture);
            }
        }
    }
}
