namespace System {
    public partial class Ui_zh_Hans {
        
        public static string Res_NetPurchaseAmount_JingMaiJinE {
            get {
                return ResourceManager.GetString("Res_NetPurchaseAmount_JingMaiJinE", resourceCulture);
            }
        }
        
        public static string Res_NetPurchaseQuantity_JingMaiShuLiang {
            get {
                return ResourceManager.GetString("Res_NetPurchaseQuantity_JingMaiShuLiang", resourceCulture);
            }
        }
        
        public static string Res_NetQuantity {
            get {
                return ResourceManager.GetString("Res_NetQuantity", resourceCulture);
            }
        }
        
        public static string Res_NetTransactionAmount {
            get {
                return ResourceManager.GetString("Res_NetTransactionAmount", resourceCulture);
            }
        }
        
        public static string Res_NetTransactionPrice {
            get {
                return ResourceManager.GetString("Res_NetTransactionPrice", resourceCulture);
            }
        }
        
        public static string Res_NetValueOfDailyPurchaseAndRedemptionBenchmarkUnit {
            get {
                return ResourceManager.GetString("Res_NetValueOfDailyPurchaseAndRedemptionBenchmarkUnit", resourceCulture);
            }
        }
        
        public static string Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater {
            get {
                return ResourceManager.GetString("Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater", resourceCulture);
            }
        }
        
        public static string Res_Neutral {
            get {
                return ResourceManager.GetString("Res_Neutral", resourceCulture);
            }
        }
        
        public static string Res_Newapplicationfortheamountofsecurities {
            get {
                return ResourceManager.GetString("Res_Newapplicationfortheamountofsecurities", resourceCulture);
            }
        }
        
        public static string Res_NewInstructionsForScanningTransaction {
            get {
                return ResourceManager.GetString("Res_NewInstructionsForScanningTransaction", resourceCulture);
            }
        }
        
        public static string Res_Newlyappliedfinancingquota {
            get {
                return ResourceManager.GetString("Res_Newlyappliedfinancingquota", resourceCulture);
            }
        }
        
        public static string Res_NewlyBuild {
            get {
                return ResourceManager.GetString("Res_NewlyBuild", resourceCulture);
            }
        }
        
        public static string Res_NewOrderStatusDict {
            get {
                return ResourceManager.GetString("Res_NewOrderStatusDict", resourceCulture);
            }
        }
        
        public static string Res_NewPassword {
            get {
                return ResourceManager.GetString("Res_NewPassword", resourceCulture);
            }
        }
        
        public static string Res_NewPasswordCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_NewPasswordCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string Res_NewPasswordConfirmation {
            get {
                return ResourceManager.GetString("Res_NewPasswordConfirmation", resourceCulture);
            }
        }
        
        public static string Res_NewPosition {
            get {
                return ResourceManager.GetString("Res_NewPosition", resourceCulture);
            }
        }
        
        public static string Res_News {
            get {
                return ResourceManager.GetString("Res_News", resourceCulture);
            }
        }
        
        public static string Res_NewSharesNewBondsAndAdditionalIssuanceCanAllBeEntrustedInThisMenu {
            get {
                return ResourceManager.GetString("Res_NewSharesNewBondsAndAdditionalIssuanceCanAllBeEntrustedInThisMenu", resourceCulture);
            }
        }
        
        public static string Res_NewSinglePanel {
            get {
                return ResourceManager.GetString("Res_NewSinglePanel", resourceCulture);
            }
        }
        
        public static string Res_NewTaiwanCurrency {
            get {
                return ResourceManager.GetString("Res_NewTaiwanCurrency", resourceCulture);
            }
        }
        
        public static string Res_NewTestament {
            get {
                return ResourceManager.GetString("Res_NewTestament", resourceCulture);
            }
        }
        
        public static string Res_NewThirdBoard {
            get {
                return ResourceManager.GetString("Res_NewThirdBoard", resourceCulture);
            }
        }
        
        public static string Res_NewTransactionWindow {
            get {
                return ResourceManager.GetString("Res_NewTransactionWindow", resourceCulture);
            }
        }
        
        public static string Res_NewYorkCommodityExchange {
            get {
                return ResourceManager.GetString("Res_NewYorkCommodityExchange", resourceCulture);
            }
        }
        
        public static string Res_NewYorkMercantileExchange {
            get {
                return ResourceManager.GetString("Res_NewYorkMercantileExchange", resourceCulture);
            }
        }
        
        public static string Res_NewYorkStockExchange {
            get {
                return ResourceManager.GetString("Res_NewYorkStockExchange", resourceCulture);
            }
        }
        
        public static string Res_NextPage {
            get {
                return ResourceManager.GetString("Res_NextPage", resourceCulture);
            }
        }
        
        public static string Res_NextStep {
            get {
                return ResourceManager.GetString("Res_NextStep", resourceCulture);
            }
        }
        
        public static string Res_NicheMarket {
            get {
                return ResourceManager.GetString("Res_NicheMarket", resourceCulture);
            }
        }
        
        public static string Res_Nine {
            get {
                return ResourceManager.GetString("Res_Nine", resourceCulture);
            }
        }
        
        public static string Res_No {
            get {
                return ResourceManager.GetString("Res_No", resourceCulture);
            }
        }
        
        public static string Res_NoAbnormity {
            get {
                return ResourceManager.GetString("Res_NoAbnormity", resourceCulture);
            }
        }
        
        public static string Res_NoAvailableFunds {
            get {
                return ResourceManager.GetString("Res_NoAvailableFunds", resourceCulture);
            }
        }
        
        public static string Res_NoColumnPosition {
            get {
                return ResourceManager.GetString("Res_NoColumnPosition", resourceCulture);
            }
        }
        
        public static string Res_NoCommentsHaveBeenAdded {
            get {
                return ResourceManager.GetString("Res_NoCommentsHaveBeenAdded", resourceCulture);
            }
        }
        
        public static string Res_NoDataToImport {
            get {
                return ResourceManager.GetString("Res_NoDataToImport", resourceCulture);
            }
        }
        
        public static string Res_NoDeal {
            get {
                return ResourceManager.GetString("Res_NoDeal", resourceCulture);
            }
        }
        
        public static string Res_NodeContractQuotaTransfer {
            get {
                return ResourceManager.GetString("Res_NodeContractQuotaTransfer", resourceCulture);
            }
        }
        
        public static string Res_NodeCreditAssets {
            get {
                return ResourceManager.GetString("Res_NodeCreditAssets", resourceCulture);
            }
        }
        
        public static string Res_NodeFundTransfer {
            get {
                return ResourceManager.GetString("Res_NodeFundTransfer", resourceCulture);
            }
        }
        
        public static string Res_NodeMarginTransfer {
            get {
                return ResourceManager.GetString("Res_NodeMarginTransfer", resourceCulture);
            }
        }
        
        public static string Res_NodeSharesTransfer {
            get {
                return ResourceManager.GetString("Res_NodeSharesTransfer", resourceCulture);
            }
        }
        
        public static string Res_NoFeaturesFound {
            get {
                return ResourceManager.GetString("Res_NoFeaturesFound", resourceCulture);
            }
        }
        
        public static string Res_NoInstanceData {
            get {
                return ResourceManager.GetString("Res_NoInstanceData", resourceCulture);
            }
        }
        
        public static string Res_NoLiabilityFormed {
            get {
                return ResourceManager.GetString("Res_NoLiabilityFormed", resourceCulture);
            }
        }
        
        public static string Res_NoLimit {
            get {
                return ResourceManager.GetString("Res_NoLimit", resourceCulture);
            }
        }
        
        public static string Res_NoLogMessage {
            get {
                return ResourceManager.GetString("Res_NoLogMessage", resourceCulture);
            }
        }
        
        public static string Res_NoMorePopUpPrompts {
            get {
                return ResourceManager.GetString("Res_NoMorePopUpPrompts", resourceCulture);
            }
        }
        
        public static string Res_NoMoreTrading {
            get {
                return ResourceManager.GetString("Res_NoMoreTrading", resourceCulture);
            }
        }
        
        public static string Res_NonCreditAccountCannotCarryOutTheRepaymentTransactionOfSelling {
            get {
                return ResourceManager.GetString("Res_NonCreditAccountCannotCarryOutTheRepaymentTransactionOfSelling", resourceCulture);
            }
        }
        
        public static string Res_NonMarketStockRateModel {
            get {
                return ResourceManager.GetString("Res_NonMarketStockRateModel", resourceCulture);
            }
        }
        
        public static string Res_NonOneAccountWithTwoLocationsTransferNotSupported {
            get {
                return ResourceManager.GetString("Res_NonOneAccountWithTwoLocationsTransferNotSupported", resourceCulture);
            }
        }
        
        public static string Res_NonShanghaiRefund {
            get {
                return ResourceManager.GetString("Res_NonShanghaiRefund", resourceCulture);
            }
        }
        
        public static string Res_NonShanghaiShenzhenRefund {
            get {
                return ResourceManager.GetString("Res_NonShanghaiShenzhenRefund", resourceCulture);
            }
        }
        
        public static string Res_NonTradingBusiness {
            get {
                return ResourceManager.GetString("Res_NonTradingBusiness", resourceCulture);
            }
        }
        
        public static string Res_NoOfActualBacktestDays {
            get {
                return ResourceManager.GetString("Res_NoOfActualBacktestDays", resourceCulture);
            }
        }
        
        public static string Res_NoOfBasket {
            get {
                return ResourceManager.GetString("Res_NoOfBasket", resourceCulture);
            }
        }
        
        public static string Res_NoOfDaysBorrowing {
            get {
                return ResourceManager.GetString("Res_NoOfDaysBorrowing", resourceCulture);
            }
        }
        
        public static string Res_NoOfDaysRemaining {
            get {
                return ResourceManager.GetString("Res_NoOfDaysRemaining", resourceCulture);
            }
        }
        
        public static string Res_NoOfExecutionTimes {
            get {
                return ResourceManager.GetString("Res_NoOfExecutionTimes", resourceCulture);
            }
        }
        
        public static string Res_NoOfLoginTimes {
            get {
                return ResourceManager.GetString("Res_NoOfLoginTimes", resourceCulture);
            }
        }
        
        public static string Res_NoOfOrderCancellation {
            get {
                return ResourceManager.GetString("Res_NoOfOrderCancellation", resourceCulture);
            }
        }
        
        public static string Res_NoOfOrderRejection {
            get {
                return ResourceManager.GetString("Res_NoOfOrderRejection", resourceCulture);
            }
        }
        
        public static string Res_NoOfOrders {
            get {
                return ResourceManager.GetString("Res_NoOfOrders", resourceCulture);
            }
        }
        
        public static string Res_NoOfPositions {
            get {
                return ResourceManager.GetString("Res_NoOfPositions", resourceCulture);
            }
        }
        
        public static string Res_NoOfSharesBorrowing {
            get {
                return ResourceManager.GetString("Res_NoOfSharesBorrowing", resourceCulture);
            }
        }
        
        public static string Res_NoOfSharesCanBeTransferred {
            get {
                return ResourceManager.GetString("Res_NoOfSharesCanBeTransferred", resourceCulture);
            }
        }
        
        public static string Res_NoOfSharesReturn {
            get {
                return ResourceManager.GetString("Res_NoOfSharesReturn", resourceCulture);
            }
        }
        
        public static string Res_NoOfTargetTimes {
            get {
                return ResourceManager.GetString("Res_NoOfTargetTimes", resourceCulture);
            }
        }
        
        public static string Res_NoOfWeights {
            get {
                return ResourceManager.GetString("Res_NoOfWeights", resourceCulture);
            }
        }
        
        public static string Res_NoOnlyStockAccount {
            get {
                return ResourceManager.GetString("Res_NoOnlyStockAccount", resourceCulture);
            }
        }
        
        public static string Res_NoOrder {
            get {
                return ResourceManager.GetString("Res_NoOrder", resourceCulture);
            }
        }
        
        public static string Res_NoOutstandingOrder {
            get {
                return ResourceManager.GetString("Res_NoOutstandingOrder", resourceCulture);
            }
        }
        
        public static string Res_NoOutstandingOrdersCanBeCancelled {
            get {
                return ResourceManager.GetString("Res_NoOutstandingOrdersCanBeCancelled", resourceCulture);
            }
        }
        
        public static string Res_NoOutstandingPosition {
            get {
                return ResourceManager.GetString("Res_NoOutstandingPosition", resourceCulture);
            }
        }
        
        public static string Res_NoOutstandingPosition_DangQianMeiYouGuPiaoChiCang {
            get {
                return ResourceManager.GetString("Res_NoOutstandingPosition_DangQianMeiYouGuPiaoChiCang", resourceCulture);
            }
        }
        
        public static string Res_NoParameterIsCheckedIsItEmpty {
            get {
                return ResourceManager.GetString("Res_NoParameterIsCheckedIsItEmpty", resourceCulture);
            }
        }
        
        public static string Res_NoPosition {
            get {
                return ResourceManager.GetString("Res_NoPosition", resourceCulture);
            }
        }
        
        public static string Res_NoPosition_WuChiCang {
            get {
                return ResourceManager.GetString("Res_NoPosition_WuChiCang", resourceCulture);
            }
        }
        
        public static string Res_NoPurchaseRedemptionCodeFoundContinue {
            get {
                return ResourceManager.GetString("Res_NoPurchaseRedemptionCodeFoundContinue", resourceCulture);
            }
        }
        
        public static string Res_NoQtyAvailable_Format {
            get {
                return ResourceManager.GetString("Res_NoQtyAvailable_Format", resourceCulture);
            }
        }
        
        public static string Res_NoResult {
            get {
                return ResourceManager.GetString("Res_NoResult", resourceCulture);
            }
        }
        
        public static string Res_Normal {
            get {
                return ResourceManager.GetString("Res_Normal", resourceCulture);
            }
        }
        
        public static string Res_Normal_ZhengChang {
            get {
                return ResourceManager.GetString("Res_Normal_ZhengChang", resourceCulture);
            }
        }
        
        public static string Res_NormalAccount {
            get {
                return ResourceManager.GetString("Res_NormalAccount", resourceCulture);
            }
        }
        
        public static string Res_NormalBorrowSecurities {
            get {
                return ResourceManager.GetString("Res_NormalBorrowSecurities", resourceCulture);
            }
        }
        
        public static string Res_NormalCommission {
            get {
                return ResourceManager.GetString("Res_NormalCommission", resourceCulture);
            }
        }
        
        public static string Res_NormalOrder {
            get {
                return ResourceManager.GetString("Res_NormalOrder", resourceCulture);
            }
        }
        
        public static string Res_NormalUser {
            get {
                return ResourceManager.GetString("Res_NormalUser", resourceCulture);
            }
        }
        
        public static string Res_NoSelectAnyStocks {
            get {
                return ResourceManager.GetString("Res_NoSelectAnyStocks", resourceCulture);
            }
        }
        
        public static string Res_NoStrategicFrameworkTradingAuthority {
            get {
                return ResourceManager.GetString("Res_NoStrategicFrameworkTradingAuthority", resourceCulture);
            }
        }
        
        public static string Res_NoSubscriptionRedemptionAllowed {
            get {
                return ResourceManager.GetString("Res_NoSubscriptionRedemptionAllowed", resourceCulture);
            }
        }
        
        public static string Res_NoSubstitution {
            get {
                return ResourceManager.GetString("Res_NoSubstitution", resourceCulture);
            }
        }
        
        public static string Res_NoSuitableStrategyCanBeUsed {
            get {
                return ResourceManager.GetString("Res_NoSuitableStrategyCanBeUsed", resourceCulture);
            }
        }
        
        public static string Res_NotAccepted {
            get {
                return ResourceManager.GetString("Res_NotAccepted", resourceCulture);
            }
        }
        
        public static string Res_NotApplyForCreditLimits {
            get {
                return ResourceManager.GetString("Res_NotApplyForCreditLimits", resourceCulture);
            }
        }
        
        public static string Res_NoTargetSet {
            get {
                return ResourceManager.GetString("Res_NoTargetSet", resourceCulture);
            }
        }
        
        public static string Res_NotAtAll {
            get {
                return ResourceManager.GetString("Res_NotAtAll", resourceCulture);
            }
        }
        
        public static string Res_NotAuthorizedPleaseContactTheStaffForAuthorization {
            get {
                return ResourceManager.GetString("Res_NotAuthorizedPleaseContactTheStaffForAuthorization", resourceCulture);
            }
        }
        
        public static string Res_NotCalculatingTheLatestRoundOfFloatingProfits {
            get {
                return ResourceManager.GetString("Res_NotCalculatingTheLatestRoundOfFloatingProfits", resourceCulture);
            }
        }
        
        public static string Res_NotDuringTradingHours {
            get {
                return ResourceManager.GetString("Res_NotDuringTradingHours", resourceCulture);
            }
        }
        
        public static string Res_NotEditable {
            get {
                return ResourceManager.GetString("Res_NotEditable", resourceCulture);
            }
        }
        
        public static string Res_NotEqualTo {
            get {
                return ResourceManager.GetString("Res_NotEqualTo", resourceCulture);
            }
        }
        
        public static string Res_NoteSelectUpTo10 {
            get {
                return ResourceManager.GetString("Res_NoteSelectUpTo10", resourceCulture);
            }
        }
        
        public static string Res_NoteSingleParameter1IsLoadedByDefaultInTheSingleOrderInterface {
            get {
                return ResourceManager.GetString("Res_NoteSingleParameter1IsLoadedByDefaultInTheSingleOrderInterface", resourceCulture);
            }
        }
        
        public static string Res_NoteThatTheTransactionAmountHasBeenUpdatedInDBFFormat {
            get {
                return ResourceManager.GetString("Res_NoteThatTheTransactionAmountHasBeenUpdatedInDBFFormat", resourceCulture);
            }
        }
        
        public static string Res_NoteTheMarketConnectionIsDisconnectedTheLocalMarketUpdateIsNot {
            get {
                return ResourceManager.GetString("Res_NoteTheMarketConnectionIsDisconnectedTheLocalMarketUpdateIsNot", resourceCulture);
            }
        }
        
        public static string Res_NotForSaleList {
            get {
                return ResourceManager.GetString("Res_NotForSaleList", resourceCulture);
            }
        }
        
        public static string Res_NotGrouped {
            get {
                return ResourceManager.GetString("Res_NotGrouped", resourceCulture);
            }
        }
        
        public static string Res_Nothing {
            get {
                return ResourceManager.GetString("Res_Nothing", resourceCulture);
            }
        }
        
        public static string Res_Nothing_PingKong {
            get {
                return ResourceManager.GetString("Res_Nothing_PingKong", resourceCulture);
            }
        }
        
        public static string Res_NotInPositionListPleaseReEnter {
            get {
                return ResourceManager.GetString("Res_NotInPositionListPleaseReEnter", resourceCulture);
            }
        }
        
        public static string Res_NotInstalledJavaYet {
            get {
                return ResourceManager.GetString("Res_NotInstalledJavaYet", resourceCulture);
            }
        }
        
        public static string Res_NotLoggedIn {
            get {
                return ResourceManager.GetString("Res_NotLoggedIn", resourceCulture);
            }
        }
        
        public static string Res_NotLoggedInAccountYetNoNeecdToLogOut {
            get {
                return ResourceManager.GetString("Res_NotLoggedInAccountYetNoNeecdToLogOut", resourceCulture);
            }
        }
        
        public static string Res_NotLoggedInOrNotAuthorized {
            get {
                return ResourceManager.GetString("Res_NotLoggedInOrNotAuthorized", resourceCulture);
            }
        }
        
        public static string Res_NotNecessaryForShanghaiAndShenzhen {
            get {
                return ResourceManager.GetString("Res_NotNecessaryForShanghaiAndShenzhen", resourceCulture);
            }
        }
        
        public static string Res_NotNecessaryForShanghaiStockMarket {
            get {
                return ResourceManager.GetString("Res_NotNecessaryForShanghaiStockMarket", resourceCulture);
            }
        }
        
        public static string Res_NotOverdue {
            get {
                return ResourceManager.GetString("Res_NotOverdue", resourceCulture);
            }
        }
        
        public static string Res_NoTransactionCancellationIntervalSec {
            get {
                return ResourceManager.GetString("Res_NoTransactionCancellationIntervalSec", resourceCulture);
            }
        }
        
        public static string Res_NoTransactionCancellationIntervalSeconds0_Format {
            get {
                return ResourceManager.GetString("Res_NoTransactionCancellationIntervalSeconds0_Format", resourceCulture);
            }
        }
        
        public static string Res_NotSatisfiedWithSelling_Format {
            get {
                return ResourceManager.GetString("Res_NotSatisfiedWithSelling_Format", resourceCulture);
            }
        }
        
        public static string Res_NotSelectingTheEndDateOfTheExtensionMeansThatTheExtensionWillBeAppliedForAccordingToTheOriginalDeadlineOfTheAgreedContract {
            get {
                return ResourceManager.GetString("Res_NotSelectingTheEndDateOfTheExtensionMeansThatTheExtensionWillBeAppliedForAccordingToTheOriginalDeadlineOfTheAgreedContract", resourceCulture);
            }
        }
        
        public static string Res_NotStarted {
            get {
                return ResourceManager.GetString("Res_NotStarted", resourceCulture);
            }
        }
        
        public static string Res_NotTimeToApplyForSecuritiesTips {
            get {
                return ResourceManager.GetString("Res_NotTimeToApplyForSecuritiesTips", resourceCulture);
            }
        }
        
        public static string Res_NotTriggered {
            get {
                return ResourceManager.GetString("Res_NotTriggered", resourceCulture);
            }
        }
        
        public static string Res_NotValidNumber {
            get {
                return ResourceManager.GetString("Res_NotValidNumber", resourceCulture);
            }
        }
        
        public static string Res_NotVote {
            get {
                return ResourceManager.GetString("Res_NotVote", resourceCulture);
            }
        }
        
        public static string Res_NotYetLoggedIn {
            get {
                return ResourceManager.GetString("Res_NotYetLoggedIn", resourceCulture);
            }
        }
        
        public static string Res_NoValidTradingOrderHasBeenGeneratedPleaseCheckThePositionAnd {
            get {
                return ResourceManager.GetString("Res_NoValidTradingOrderHasBeenGeneratedPleaseCheckThePositionAnd", resourceCulture);
            }
        }
        
        public static string Res_NowUpdateTheOldFormatDBFFileToTheNewFormatIfYouNeedToKeepTheOld {
            get {
                return ResourceManager.GetString("Res_NowUpdateTheOldFormatDBFFileToTheNewFormatIfYouNeedToKeepTheOld", resourceCulture);
            }
        }
        
        public static string Res_NullValue {
            get {
                return ResourceManager.GetString("Res_NullValue", resourceCulture);
            }
        }
        
        public static string Res_Number {
            get {
                return ResourceManager.GetString("Res_Number", resourceCulture);
            }
        }
        
        public static string Res_NumberOfAlgorithms {
            get {
                return ResourceManager.GetString("Res_NumberOfAlgorithms", resourceCulture);
            }
        }
        
        public static string Res_NumberOfAppointments {
            get {
                return ResourceManager.GetString("Res_NumberOfAppointments", resourceCulture);
            }
        }
        
        public static string Res_NumberOfBondsThatCanBeReturnedInCash {
            get {
                return ResourceManager.GetString("Res_NumberOfBondsThatCanBeReturnedInCash", resourceCulture);
            }
        }
        
        public static string Res_NumberOfCancellations {
            get {
                return ResourceManager.GetString("Res_NumberOfCancellations", resourceCulture);
            }
        }
        
        public static string Res_NumberOfCommissions {
            get {
                return ResourceManager.GetString("Res_NumberOfCommissions", resourceCulture);
            }
        }
        
        public static string Res_NumberOfConsignments {
            get {
                return ResourceManager.GetString("Res_NumberOfConsignments", resourceCulture);
            }
        }
        
        public static string Res_NumberOfConstituentStocks {
            get {
                return ResourceManager.GetString("Res_NumberOfConstituentStocks", resourceCulture);
            }
        }
        
        public static string Res_NumberOfConstituentStocks_ChengFenGuShuLiangFangShi {
            get {
                return ResourceManager.GetString("Res_NumberOfConstituentStocks_ChengFenGuShuLiangFangShi", resourceCulture);
            }
        }
        
        public static string Res_NumberOfConstituentStocks1 {
            get {
                return ResourceManager.GetString("Res_NumberOfConstituentStocks1", resourceCulture);
            }
        }
        
        public static string Res_NumberOfCopies {
            get {
                return ResourceManager.GetString("Res_NumberOfCopies", resourceCulture);
            }
        }
        
        public static string Res_NumberOfCouponsReturnedOnTheSameDay {
            get {
                return ResourceManager.GetString("Res_NumberOfCouponsReturnedOnTheSameDay", resourceCulture);
            }
        }
        
        public static string Res_NumberOfCurrentCombinations {
            get {
                return ResourceManager.GetString("Res_NumberOfCurrentCombinations", resourceCulture);
            }
        }
        
        public static string Res_NumberOfDeclarations {
            get {
                return ResourceManager.GetString("Res_NumberOfDeclarations", resourceCulture);
            }
        }
        
        public static string Res_NumberOfDetachableCombinations {
            get {
                return ResourceManager.GetString("Res_NumberOfDetachableCombinations", resourceCulture);
            }
        }
        
        public static string Res_NumberOfExhibitions {
            get {
                return ResourceManager.GetString("Res_NumberOfExhibitions", resourceCulture);
            }
        }
        
        public static string Res_NumberOfExhibitions_ZhanQiCiShu {
            get {
                return ResourceManager.GetString("Res_NumberOfExhibitions_ZhanQiCiShu", resourceCulture);
            }
        }
        
        public static string Res_NumberOfExtendedPeriodsAlreadyProposed {
            get {
                return ResourceManager.GetString("Res_NumberOfExtendedPeriodsAlreadyProposed", resourceCulture);
            }
        }
        
        public static string Res_NumberOfExtensionApplications {
            get {
                return ResourceManager.GetString("Res_NumberOfExtensionApplications", resourceCulture);
            }
        }
        
        public static string Res_NumberOfFuturesCorrespondingToBasket {
            get {
                return ResourceManager.GetString("Res_NumberOfFuturesCorrespondingToBasket", resourceCulture);
            }
        }
        
        public static string Res_NumberOfLatestStartupAlgorithms {
            get {
                return ResourceManager.GetString("Res_NumberOfLatestStartupAlgorithms", resourceCulture);
            }
        }
        
        public static string Res_NumberOfOrdersEndPriceStartingPricePriceDifference1 {
            get {
                return ResourceManager.GetString("Res_NumberOfOrdersEndPriceStartingPricePriceDifference1", resourceCulture);
            }
        }
        
        public static string Res_NumberOfPortfolioHoldings {
            get {
                return ResourceManager.GetString("Res_NumberOfPortfolioHoldings", resourceCulture);
            }
        }
        
        public static string Res_NumberOfPositions {
            get {
                return ResourceManager.GetString("Res_NumberOfPositions", resourceCulture);
            }
        }
        
        public static string Res_NumberOfRejectedTransactions {
            get {
                return ResourceManager.GetString("Res_NumberOfRejectedTransactions", resourceCulture);
            }
        }
        
        public static string Res_NumberOfSharesAllocated_FenPeiGuPiaoShu {
            get {
                return ResourceManager.GetString("Res_NumberOfSharesAllocated_FenPeiGuPiaoShu", resourceCulture);
            }
        }
        
        public static string Res_NumberOfSharesDeclared {
            get {
                return ResourceManager.GetString("Res_NumberOfSharesDeclared", resourceCulture);
            }
        }
        
        public static string Res_NumberOfSingleTransaction {
            get {
                return ResourceManager.GetString("Res_NumberOfSingleTransaction", resourceCulture);
            }
        }
        
        public static string Res_NumberOfSingleTransactions10000Shares {
            get {
                return ResourceManager.GetString("Res_NumberOfSingleTransactions10000Shares", resourceCulture);
            }
        }
        
        public static string Res_NumberOfStartupFailures {
            get {
                return ResourceManager.GetString("Res_NumberOfStartupFailures", resourceCulture);
            }
        }
        
        public static string Res_NumberOfTransactions {
            get {
                return ResourceManager.GetString("Res_NumberOfTransactions", resourceCulture);
            }
        }
        
        public static string Res_NumberOfTransactions_YiChengJiaoShuLiang {
            get {
                return ResourceManager.GetString("Res_NumberOfTransactions_YiChengJiaoShuLiang", resourceCulture);
            }
        }
        
        public static string Res_NumberOfWeightedShares {
            get {
                return ResourceManager.GetString("Res_NumberOfWeightedShares", resourceCulture);
            }
        }
        
        public static string Res_NumberWithdrawn {
            get {
                return ResourceManager.GetString("Res_NumberWithdrawn", resourceCulture);
            }
        }
        
        public static string Res_NumericalValue {
            get {
                return ResourceManager.GetString("Res_NumericalValue", resourceCulture);
            }
        }
        
        public static string Res_Obtain {
            get {
                return ResourceManager.GetString("Res_Obtain", resourceCulture);
            }
        }
        
        public static string Res_ObtainETFFeeParametersFailed {
            get {
                return ResourceManager.GetString("Res_ObtainETFFeeParametersFailed", resourceCulture);
            }
        }
        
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
    }
}
