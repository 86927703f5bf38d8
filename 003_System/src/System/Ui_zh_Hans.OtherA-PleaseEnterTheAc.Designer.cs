namespace System {
    using System.CodeDom.Compiler;
    
    
    public partial class Ui_zh_Hans {

        public static string Res_OtherAccounts {
            get {
                return ResourceManager.GetString("Res_OtherAccounts", resourceCulture);
            }
        }
        
        public static string Res_OtherBusiness {
            get {
                return ResourceManager.GetString("Res_OtherBusiness", resourceCulture);
            }
        }
        
        public static string Res_OtherFee {
            get {
                return ResourceManager.GetString("Res_OtherFee", resourceCulture);
            }
        }
        
        public static string Res_OtherFutures {
            get {
                return ResourceManager.GetString("Res_OtherFutures", resourceCulture);
            }
        }
        
        public static string Res_OtherLiabilities {
            get {
                return ResourceManager.GetString("Res_OtherLiabilities", resourceCulture);
            }
        }
        
        public static string Res_OtherLiabilitiesAmount {
            get {
                return ResourceManager.GetString("Res_OtherLiabilitiesAmount", resourceCulture);
            }
        }
        
        public static string Res_OtherParameters {
            get {
                return ResourceManager.GetString("Res_OtherParameters", resourceCulture);
            }
        }
        
        public static string Res_Otherpricenodes {
            get {
                return ResourceManager.GetString("Res_Otherpricenodes", resourceCulture);
            }
        }
        
        public static string Res_OtherpricenodeTip {
            get {
                return ResourceManager.GetString("Res_OtherpricenodeTip", resourceCulture);
            }
        }
        
        public static string Res_OtherStrategies {
            get {
                return ResourceManager.GetString("Res_OtherStrategies", resourceCulture);
            }
        }
        
        public static string Res_OurBestPrice {
            get {
                return ResourceManager.GetString("Res_OurBestPrice", resourceCulture);
            }
        }
        
        public static string Res_OurPankou1 {
            get {
                return ResourceManager.GetString("Res_OurPankou1", resourceCulture);
            }
        }
        
        public static string Res_OurPankou2 {
            get {
                return ResourceManager.GetString("Res_OurPankou2", resourceCulture);
            }
        }
        
        public static string Res_OurPankou3 {
            get {
                return ResourceManager.GetString("Res_OurPankou3", resourceCulture);
            }
        }
        
        public static string Res_OurPankou4 {
            get {
                return ResourceManager.GetString("Res_OurPankou4", resourceCulture);
            }
        }
        
        public static string Res_OurPankou5 {
            get {
                return ResourceManager.GetString("Res_OurPankou5", resourceCulture);
            }
        }
        
        public static string Res_OutputAllExistingTransactionsOneByOneIfCheckedIfThereAreTooMany {
            get {
                return ResourceManager.GetString("Res_OutputAllExistingTransactionsOneByOneIfCheckedIfThereAreTooMany", resourceCulture);
            }
        }
        
        public static string Res_OutputAllFieldsOfAssetInformation {
            get {
                return ResourceManager.GetString("Res_OutputAllFieldsOfAssetInformation", resourceCulture);
            }
        }
        
        public static string Res_OutputAllTheExistingOrderLinesIfCheckedIfThereAreTooManyExisting {
            get {
                return ResourceManager.GetString("Res_OutputAllTheExistingOrderLinesIfCheckedIfThereAreTooManyExisting", resourceCulture);
            }
        }
        
        public static string Res_OutputAllTheExistingOrderLinesIfCheckedIfThereAreTooManyExisting_JiangYiYouDingDanLiuShuiQuanBuShuChuGouXuanHouRuGuoYiYouDingDanLiuShuiTeBieDuoKeNengYingXiangXinZengDingDanDeShuChuShiXiao {
            get {
                return ResourceManager.GetString("Res_OutputAllTheExistingOrderLinesIfCheckedIfThereAreTooManyExisting_JiangYiYouDingDanLiuShuiQuanBuShuChuGouXuanHouRuGuoYiYouDingDanLiuShuiTeBieDuoKeNengYingXiangXinZengDingDanDeShuChuShiXiao", resourceCulture);
            }
        }
        
        public static string Res_OutputDirectory {
            get {
                return ResourceManager.GetString("Res_OutputDirectory", resourceCulture);
            }
        }
        
        public static string Res_OutputNewEQDAssetInformation {
            get {
                return ResourceManager.GetString("Res_OutputNewEQDAssetInformation", resourceCulture);
            }
        }
        
        public static string Res_OutsideRegularTradingHours {
            get {
                return ResourceManager.GetString("Res_OutsideRegularTradingHours", resourceCulture);
            }
        }
        
        public static string Res_OutstandingContract {
            get {
                return ResourceManager.GetString("Res_OutstandingContract", resourceCulture);
            }
        }
        
        public static string Res_OutstandingOrders {
            get {
                return ResourceManager.GetString("Res_OutstandingOrders", resourceCulture);
            }
        }
        
        public static string Res_OutstandingQuantity {
            get {
                return ResourceManager.GetString("Res_OutstandingQuantity", resourceCulture);
            }
        }
        
        public static string Res_OverallStopLossConditionTriggeredStopLossRatio {
            get {
                return ResourceManager.GetString("Res_OverallStopLossConditionTriggeredStopLossRatio", resourceCulture);
            }
        }
        
        public static string Res_OverallStopProfitAndStopLoss {
            get {
                return ResourceManager.GetString("Res_OverallStopProfitAndStopLoss", resourceCulture);
            }
        }
        
        public static string Res_OverallStopProfitStopLossTimeConditionTriggerClearanceTime {
            get {
                return ResourceManager.GetString("Res_OverallStopProfitStopLossTimeConditionTriggerClearanceTime", resourceCulture);
            }
        }
        
        public static string Res_Overdue {
            get {
                return ResourceManager.GetString("Res_Overdue", resourceCulture);
            }
        }
        
        public static string Res_OverdueQuantity {
            get {
                return ResourceManager.GetString("Res_OverdueQuantity", resourceCulture);
            }
        }
        
        public static string Res_OverdueRate {
            get {
                return ResourceManager.GetString("Res_OverdueRate", resourceCulture);
            }
        }
        
        public static string Res_OvernightOrder {
            get {
                return ResourceManager.GetString("Res_OvernightOrder", resourceCulture);
            }
        }
        
        public static string Res_OvernightWarehouseQuantity {
            get {
                return ResourceManager.GetString("Res_OvernightWarehouseQuantity", resourceCulture);
            }
        }
        
        public static string Res_Overpriced {
            get {
                return ResourceManager.GetString("Res_Overpriced", resourceCulture);
            }
        }
        
        public static string Res_OverseasCustomerNumber {
            get {
                return ResourceManager.GetString("Res_OverseasCustomerNumber", resourceCulture);
            }
        }
        
        public static string Res_OverseasFutures {
            get {
                return ResourceManager.GetString("Res_OverseasFutures", resourceCulture);
            }
        }
        
        public static string Res_OverseasFuturesContent {
            get {
                return ResourceManager.GetString("Res_OverseasFuturesContent", resourceCulture);
            }
        }
        
        public static string Res_OverseasIDCard {
            get {
                return ResourceManager.GetString("Res_OverseasIDCard", resourceCulture);
            }
        }
        
        public static string Res_OverseasMarket {
            get {
                return ResourceManager.GetString("Res_OverseasMarket", resourceCulture);
            }
        }
        
        public static string Res_OverseasOptions {
            get {
                return ResourceManager.GetString("Res_OverseasOptions", resourceCulture);
            }
        }
        
        public static string Res_OverTheCounter {
            get {
                return ResourceManager.GetString("Res_OverTheCounter", resourceCulture);
            }
        }
        
        public static string Res_Overtime {
            get {
                return ResourceManager.GetString("Res_Overtime", resourceCulture);
            }
        }
        
        public static string Res_OwnAvailable {
            get {
                return ResourceManager.GetString("Res_OwnAvailable", resourceCulture);
            }
        }
        
        public static string Res_Owner {
            get {
                return ResourceManager.GetString("Res_Owner", resourceCulture);
            }
        }
        
        public static string Res_PaginationOfTransactionPanelByTransactionDirection {
            get {
                return ResourceManager.GetString("Res_PaginationOfTransactionPanelByTransactionDirection", resourceCulture);
            }
        }
        
        public static string Res_PairId {
            get {
                return ResourceManager.GetString("Res_PairId", resourceCulture);
            }
        }
        
        public static string Res_Pairs3PairingTransaction {
            get {
                return ResourceManager.GetString("Res_Pairs3PairingTransaction", resourceCulture);
            }
        }
        
        public static string Res_PairTrading3 {
            get {
                return ResourceManager.GetString("Res_PairTrading3", resourceCulture);
            }
        }
        
        public static string Res_PairTrading3Id {
            get {
                return ResourceManager.GetString("Res_PairTrading3Id", resourceCulture);
            }
        }
        
        public static string Res_PairTrading3Tip1 {
            get {
                return ResourceManager.GetString("Res_PairTrading3Tip1", resourceCulture);
            }
        }
        
        public static string Res_PairTrading3Tip2 {
            get {
                return ResourceManager.GetString("Res_PairTrading3Tip2", resourceCulture);
            }
        }
        
        public static string Res_Parameter1 {
            get {
                return ResourceManager.GetString("Res_Parameter1", resourceCulture);
            }
        }
        
        public static string Res_Parameter2 {
            get {
                return ResourceManager.GetString("Res_Parameter2", resourceCulture);
            }
        }
        
        public static string Res_Parameter3 {
            get {
                return ResourceManager.GetString("Res_Parameter3", resourceCulture);
            }
        }
        
        public static string Res_ParameterBuy {
            get {
                return ResourceManager.GetString("Res_ParameterBuy", resourceCulture);
            }
        }
        
        public static string Res_ParameterDescription {
            get {
                return ResourceManager.GetString("Res_ParameterDescription", resourceCulture);
            }
        }
        
        public static string Res_ParameterError {
            get {
                return ResourceManager.GetString("Res_ParameterError", resourceCulture);
            }
        }
        
        public static string Res_ParameterExample {
            get {
                return ResourceManager.GetString("Res_ParameterExample", resourceCulture);
            }
        }
        
        public static string Res_ParameterExample_CanShuShiLi {
            get {
                return ResourceManager.GetString("Res_ParameterExample_CanShuShiLi", resourceCulture);
            }
        }
        
        public static string Res_ParameterFile {
            get {
                return ResourceManager.GetString("Res_ParameterFile", resourceCulture);
            }
        }
        
        public static string Res_ParameterIsCopiedToClipboard {
            get {
                return ResourceManager.GetString("Res_ParameterIsCopiedToClipboard", resourceCulture);
            }
        }
        
        public static string Res_ParameterIsSetUpSuccessfully {
            get {
                return ResourceManager.GetString("Res_ParameterIsSetUpSuccessfully", resourceCulture);
            }
        }
        
        public static string Res_ParameterList {
            get {
                return ResourceManager.GetString("Res_ParameterList", resourceCulture);
            }
        }
        
        public static string Res_ParameterModificationFailed {
            get {
                return ResourceManager.GetString("Res_ParameterModificationFailed", resourceCulture);
            }
        }
        
        public static string Res_ParameterName {
            get {
                return ResourceManager.GetString("Res_ParameterName", resourceCulture);
            }
        }
        
        public static string Res_ParameterNameDesc {
            get {
                return ResourceManager.GetString("Res_ParameterNameDesc", resourceCulture);
            }
        }
        
        public static string Res_ParameterNotSet {
            get {
                return ResourceManager.GetString("Res_ParameterNotSet", resourceCulture);
            }
        }
        
        public static string Res_ParameterReplication {
            get {
                return ResourceManager.GetString("Res_ParameterReplication", resourceCulture);
            }
        }
        
        public static string Res_Parameters {
            get {
                return ResourceManager.GetString("Res_Parameters", resourceCulture);
            }
        }
        
        public static string Res_ParameterSavedSuccessfully {
            get {
                return ResourceManager.GetString("Res_ParameterSavedSuccessfully", resourceCulture);
            }
        }
        
        public static string Res_ParameterSaveFailed {
            get {
                return ResourceManager.GetString("Res_ParameterSaveFailed", resourceCulture);
            }
        }
        
        public static string Res_ParametersCannotBeModified {
            get {
                return ResourceManager.GetString("Res_ParametersCannotBeModified", resourceCulture);
            }
        }
        
        public static string Res_ParameterSell {
            get {
                return ResourceManager.GetString("Res_ParameterSell", resourceCulture);
            }
        }
        
        public static string Res_ParameterSetting {
            get {
                return ResourceManager.GetString("Res_ParameterSetting", resourceCulture);
            }
        }
        
        public static string Res_ParameterSetUpFailed {
            get {
                return ResourceManager.GetString("Res_ParameterSetUpFailed", resourceCulture);
            }
        }
        
        public static string Res_ParametersSaveSuccessfully {
            get {
                return ResourceManager.GetString("Res_ParametersSaveSuccessfully", resourceCulture);
            }
        }
        
        public static string Res_ParametersSetting {
            get {
                return ResourceManager.GetString("Res_ParametersSetting", resourceCulture);
            }
        }
        
        public static string Res_ParameterValue {
            get {
                return ResourceManager.GetString("Res_ParameterValue", resourceCulture);
            }
        }
        
        public static string Res_ParameterValueDesc {
            get {
                return ResourceManager.GetString("Res_ParameterValueDesc", resourceCulture);
            }
        }
        
        public static string Res_ParentElementNotFoundInLogicalTree {
            get {
                return ResourceManager.GetString("Res_ParentElementNotFoundInLogicalTree", resourceCulture);
            }
        }
        
        public static string Res_PartialConfirmed {
            get {
                return ResourceManager.GetString("Res_PartialConfirmed", resourceCulture);
            }
        }
        
        public static string Res_PartialReturn {
            get {
                return ResourceManager.GetString("Res_PartialReturn", resourceCulture);
            }
        }
        
        public static string Res_PartialSuccess {
            get {
                return ResourceManager.GetString("Res_PartialSuccess", resourceCulture);
            }
        }
        
        public static string Res_PartialWithdrawal {
            get {
                return ResourceManager.GetString("Res_PartialWithdrawal", resourceCulture);
            }
        }
        
        public static string Res_ParticipateInPreMarketTrading {
            get {
                return ResourceManager.GetString("Res_ParticipateInPreMarketTrading", resourceCulture);
            }
        }
        
        public static string Res_ParticipateTips {
            get {
                return ResourceManager.GetString("Res_ParticipateTips", resourceCulture);
            }
        }
        
        public static string Res_ParticipatingOwnFunds {
            get {
                return ResourceManager.GetString("Res_ParticipatingOwnFunds", resourceCulture);
            }
        }
        
        public static string Res_Participation {
            get {
                return ResourceManager.GetString("Res_Participation", resourceCulture);
            }
        }
        
        public static string Res_ParticipationFundsTips {
            get {
                return ResourceManager.GetString("Res_ParticipationFundsTips", resourceCulture);
            }
        }
        
        public static string Res_ParticipationMode {
            get {
                return ResourceManager.GetString("Res_ParticipationMode", resourceCulture);
            }
        }
        
        public static string Res_ParticipationScaleRange {
            get {
                return ResourceManager.GetString("Res_ParticipationScaleRange", resourceCulture);
            }
        }
        
        public static string Res_Passive {
            get {
                return ResourceManager.GetString("Res_Passive", resourceCulture);
            }
        }
        
        public static string Res_Password {
            get {
                return ResourceManager.GetString("Res_Password", resourceCulture);
            }
        }
        
        public static string Res_PasswordCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_PasswordCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string Res_PasswordError {
            get {
                return ResourceManager.GetString("Res_PasswordError", resourceCulture);
            }
        }
        
        public static string Res_PasswordIsChangedSuccessfully {
            get {
                return ResourceManager.GetString("Res_PasswordIsChangedSuccessfully", resourceCulture);
            }
        }
        
        public static string Res_PasswordIsIncorrect {
            get {
                return ResourceManager.GetString("Res_PasswordIsIncorrect", resourceCulture);
            }
        }
        
        public static string Res_PasswordResetSuccessful {
            get {
                return ResourceManager.GetString("Res_PasswordResetSuccessful", resourceCulture);
            }
        }
        
        public static string Res_PasswordTextBlock {
            get {
                return ResourceManager.GetString("Res_PasswordTextBlock", resourceCulture);
            }
        }
        
        public static string Res_PathDoesNotExist {
            get {
                return ResourceManager.GetString("Res_PathDoesNotExist", resourceCulture);
            }
        }
        
        public static string Res_Pause {
            get {
                return ResourceManager.GetString("Res_Pause", resourceCulture);
            }
        }
        
        public static string Res_PauseToStart {
            get {
                return ResourceManager.GetString("Res_PauseToStart", resourceCulture);
            }
        }
        
        public static string Res_PayInAdvance {
            get {
                return ResourceManager.GetString("Res_PayInAdvance", resourceCulture);
            }
        }
        
        public static string Res_PB {
            get {
                return ResourceManager.GetString("Res_PB", resourceCulture);
            }
        }
        
        public static string Res_PE {
            get {
                return ResourceManager.GetString("Res_PE", resourceCulture);
            }
        }
        
        public static string Res_Penalty {
            get {
                return ResourceManager.GetString("Res_Penalty", resourceCulture);
            }
        }
        
        public static string Res_PenaltyInterestRate {
            get {
                return ResourceManager.GetString("Res_PenaltyInterestRate", resourceCulture);
            }
        }
        
        public static string Res_PenaltyRate {
            get {
                return ResourceManager.GetString("Res_PenaltyRate", resourceCulture);
            }
        }
        
        public static string Res_PendFeeQuery {
            get {
                return ResourceManager.GetString("Res_PendFeeQuery", resourceCulture);
            }
        }
        
        public static string Res_PendingDeductionAmount {
            get {
                return ResourceManager.GetString("Res_PendingDeductionAmount", resourceCulture);
            }
        }
        
        public static string Res_PendingDeductionFeeFlowString {
            get {
                return ResourceManager.GetString("Res_PendingDeductionFeeFlowString", resourceCulture);
            }
        }
        
        public static string Res_PendingExpenseStatement {
            get {
                return ResourceManager.GetString("Res_PendingExpenseStatement", resourceCulture);
            }
        }
        
        public static string Res_PendingQty {
            get {
                return ResourceManager.GetString("Res_PendingQty", resourceCulture);
            }
        }
        
        public static string Res_PendingReview {
            get {
                return ResourceManager.GetString("Res_PendingReview", resourceCulture);
            }
        }
        
        public static string Res_PendingToExecute {
            get {
                return ResourceManager.GetString("Res_PendingToExecute", resourceCulture);
            }
        }
        
        public static string Res_PendingTrial {
            get {
                return ResourceManager.GetString("Res_PendingTrial", resourceCulture);
            }
        }
        
        public static string Res_Per {
            get {
                return ResourceManager.GetString("Res_Per", resourceCulture);
            }
        }
        
        public static string Res_Percentage_BaiFenBi {
            get {
                return ResourceManager.GetString("Res_Percentage_BaiFenBi", resourceCulture);
            }
        }
        
        public static string Res_PercentageOfSpread {
            get {
                return ResourceManager.GetString("Res_PercentageOfSpread", resourceCulture);
            }
        }
        
        public static string Res_PercentageWithMark {
            get {
                return ResourceManager.GetString("Res_PercentageWithMark", resourceCulture);
            }
        }
        
        public static string Res_Performance {
            get {
                return ResourceManager.GetString("Res_Performance", resourceCulture);
            }
        }
        
        public static string Res_PerformanceDetails {
            get {
                return ResourceManager.GetString("Res_PerformanceDetails", resourceCulture);
            }
        }
        
        public static string Res_PerformanceInformation {
            get {
                return ResourceManager.GetString("Res_PerformanceInformation", resourceCulture);
            }
        }
        
        public static string Res_PerformanceSummary {
            get {
                return ResourceManager.GetString("Res_PerformanceSummary", resourceCulture);
            }
        }
        
        public static string Res_PerformStatistics {
            get {
                return ResourceManager.GetString("Res_PerformStatistics", resourceCulture);
            }
        }
        
        public static string Res_PerformStatisticsExport {
            get {
                return ResourceManager.GetString("Res_PerformStatisticsExport", resourceCulture);
            }
        }
        
        public static string Res_PeriodMarketVWAP {
            get {
                return ResourceManager.GetString("Res_PeriodMarketVWAP", resourceCulture);
            }
        }
        
        public static string Res_PerPrice {
            get {
                return ResourceManager.GetString("Res_PerPrice", resourceCulture);
            }
        }
        
        public static string Res_PerQuantity {
            get {
                return ResourceManager.GetString("Res_PerQuantity", resourceCulture);
            }
        }
        
        public static string Res_PersonalGuaranteeMaintenanceRatio {
            get {
                return ResourceManager.GetString("Res_PersonalGuaranteeMaintenanceRatio", resourceCulture);
            }
        }
        
        public static string Res_PersonalizedParameterSettings {
            get {
                return ResourceManager.GetString("Res_PersonalizedParameterSettings", resourceCulture);
            }
        }
        
        public static string Res_PerviousLuanchTime {
            get {
                return ResourceManager.GetString("Res_PerviousLuanchTime", resourceCulture);
            }
        }
        
        public static string Res_PerviousPage {
            get {
                return ResourceManager.GetString("Res_PerviousPage", resourceCulture);
            }
        }
        
        public static string Res_PhilippinePeso {
            get {
                return ResourceManager.GetString("Res_PhilippinePeso", resourceCulture);
            }
        }
        
        public static string Res_PhilippineShares {
            get {
                return ResourceManager.GetString("Res_PhilippineShares", resourceCulture);
            }
        }
        
        public static string Res_PhysicalRedemption {
            get {
                return ResourceManager.GetString("Res_PhysicalRedemption", resourceCulture);
            }
        }
        
        public static string Res_PingSoldYesterday {
            get {
                return ResourceManager.GetString("Res_PingSoldYesterday", resourceCulture);
            }
        }
        
        public static string Res_PingYesterday {
            get {
                return ResourceManager.GetString("Res_PingYesterday", resourceCulture);
            }
        }
        
        public static string Res_PingYesterdayBuy {
            get {
                return ResourceManager.GetString("Res_PingYesterdayBuy", resourceCulture);
            }
        }
        
        public static string Res_Pingying {
            get {
                return ResourceManager.GetString("Res_Pingying", resourceCulture);
            }
        }
        
        public static string Res_Pioneer {
            get {
                return ResourceManager.GetString("Res_Pioneer", resourceCulture);
            }
        }
        
        public static string Res_PioneerC {
            get {
                return ResourceManager.GetString("Res_PioneerC", resourceCulture);
            }
        }
        
        public static string Res_PioneerD {
            get {
                return ResourceManager.GetString("Res_PioneerD", resourceCulture);
            }
        }
        
        public static string Res_PlaceAnOrderAtThePrice {
            get {
                return ResourceManager.GetString("Res_PlaceAnOrderAtThePrice", resourceCulture);
            }
        }
        
        public static string Res_PlaceAnOrderAtThePrice_DaoJiaXiaDanDieFuChaoGuo {
            get {
                return ResourceManager.GetString("Res_PlaceAnOrderAtThePrice_DaoJiaXiaDanDieFuChaoGuo", resourceCulture);
            }
        }
        
        public static string Res_PlaceBatchOrderOnPortfolioOfStocksPleaseClickTheButtonOnTheRight {
            get {
                return ResourceManager.GetString("Res_PlaceBatchOrderOnPortfolioOfStocksPleaseClickTheButtonOnTheRight", resourceCulture);
            }
        }
        
        public static string Res_PlaceOrder {
            get {
                return ResourceManager.GetString("Res_PlaceOrder", resourceCulture);
            }
        }
        
        public static string Res_PlaceOrdersBasedOnAvailability {
            get {
                return ResourceManager.GetString("Res_PlaceOrdersBasedOnAvailability", resourceCulture);
            }
        }
        
        public static string Res_PlaceOrdersBasedOnWeight {
            get {
                return ResourceManager.GetString("Res_PlaceOrdersBasedOnWeight", resourceCulture);
            }
        }
        
        public static string Res_PlaceOrderWhenTriggerCertainVolume {
            get {
                return ResourceManager.GetString("Res_PlaceOrderWhenTriggerCertainVolume", resourceCulture);
            }
        }
        
        public static string Res_PlacingAnOrder {
            get {
                return ResourceManager.GetString("Res_PlacingAnOrder", resourceCulture);
            }
        }
        
        public static string Res_PLACivilianCadreCertificate {
            get {
                return ResourceManager.GetString("Res_PLACivilianCadreCertificate", resourceCulture);
            }
        }
        
        public static string Res_PLASoldierCertificate {
            get {
                return ResourceManager.GetString("Res_PLASoldierCertificate", resourceCulture);
            }
        }
        
        public static string Res_Plate {
            get {
                return ResourceManager.GetString("Res_Plate", resourceCulture);
            }
        }
        
        public static string Res_PlatinumFrozenFunds {
            get {
                return ResourceManager.GetString("Res_PlatinumFrozenFunds", resourceCulture);
            }
        }
        
        public static string Res_PleaseAgreeAndCheckTheRelevantCommitmentOnTheRight {
            get {
                return ResourceManager.GetString("Res_PleaseAgreeAndCheckTheRelevantCommitmentOnTheRight", resourceCulture);
            }
        }
        
        public static string Res_PleaseCheckTheOrderMonitoringAffectedByParameterModificationIn {
            get {
                return ResourceManager.GetString("Res_PleaseCheckTheOrderMonitoringAffectedByParameterModificationIn", resourceCulture);
            }
        }
        
        public static string Res_PleaseCheckThePositionAndTargetTradingVolumeCarefully {
            get {
                return ResourceManager.GetString("Res_PleaseCheckThePositionAndTargetTradingVolumeCarefully", resourceCulture);
            }
        }
        
        public static string Res_PleaseCheckThePositionQuantityAndTradingTargetVolumeCarefully {
            get {
                return ResourceManager.GetString("Res_PleaseCheckThePositionQuantityAndTradingTargetVolumeCarefully", resourceCulture);
            }
        }
        
        public static string Res_PleaseCheckTheSpecificReason {
            get {
                return ResourceManager.GetString("Res_PleaseCheckTheSpecificReason", resourceCulture);
            }
        }
        
        public static string Res_PleaseCheckWhetherSomeParametersAreMissingWhetherTheParameter {
            get {
                return ResourceManager.GetString("Res_PleaseCheckWhetherSomeParametersAreMissingWhetherTheParameter", resourceCulture);
            }
        }
        
        public static string Res_PleaseChooseBasket {
            get {
                return ResourceManager.GetString("Res_PleaseChooseBasket", resourceCulture);
            }
        }
        
        public static string Res_PleaseChooseBasketBTradingDirection {
            get {
                return ResourceManager.GetString("Res_PleaseChooseBasketBTradingDirection", resourceCulture);
            }
        }
        
        public static string Res_PleaseChooseBasketTradingDirection {
            get {
                return ResourceManager.GetString("Res_PleaseChooseBasketTradingDirection", resourceCulture);
            }
        }
        
        public static string Res_PleaseChooseTheTradingDirectionOfDerivatives {
            get {
                return ResourceManager.GetString("Res_PleaseChooseTheTradingDirectionOfDerivatives", resourceCulture);
            }
        }
        
        public static string Res_PleaseClickTheButtonOnTheRightToSetTheFileTemplateAndFormat {
            get {
                return ResourceManager.GetString("Res_PleaseClickTheButtonOnTheRightToSetTheFileTemplateAndFormat", resourceCulture);
            }
        }
        
        public static string Res_PleaseClickToInputRemarks {
            get {
                return ResourceManager.GetString("Res_PleaseClickToInputRemarks", resourceCulture);
            }
        }
        
        public static string Res_PleaseCloseQuickTradeWindowFirst {
            get {
                return ResourceManager.GetString("Res_PleaseCloseQuickTradeWindowFirst", resourceCulture);
            }
        }
        
        public static string Res_PleaseDoubleClickOneItemForSingleCashCouponReturn {
            get {
                return ResourceManager.GetString("Res_PleaseDoubleClickOneItemForSingleCashCouponReturn", resourceCulture);
            }
        }
        
        public static string Res_PleaseDoubleClickOneItemForSingleDirectRepayment {
            get {
                return ResourceManager.GetString("Res_PleaseDoubleClickOneItemForSingleDirectRepayment", resourceCulture);
            }
        }
        
        public static string Res_PleaseDoubleClickOnSingleCashInterestRepaymentItem {
            get {
                return ResourceManager.GetString("Res_PleaseDoubleClickOnSingleCashInterestRepaymentItem", resourceCulture);
            }
        }
        
        public static string Res_PleaseDoubleClickOnSingleForCouponSalesAndInterestRepayment {
            get {
                return ResourceManager.GetString("Res_PleaseDoubleClickOnSingleForCouponSalesAndInterestRepayment", resourceCulture);
            }
        }
        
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
    }
}
