namespace System {
    public partial class Ui_zh_Hans {
        
        public static string Res_RealTimeSubscriptionPercentage {
            get {
                return ResourceManager.GetString("Res_RealTimeSubscriptionPercentage", resourceCulture);
            }
        }
        
        public static string Res_RealTimeSubscriptionQuantity {
            get {
                return ResourceManager.GetString("Res_RealTimeSubscriptionQuantity", resourceCulture);
            }
        }
        
        public static string Res_ReasonForEarlyRepayment {
            get {
                return ResourceManager.GetString("Res_ReasonForEarlyRepayment", resourceCulture);
            }
        }
        
        public static string Res_Rebalancing {
            get {
                return ResourceManager.GetString("Res_Rebalancing", resourceCulture);
            }
        }
        
        public static string Res_RebalancingTips {
            get {
                return ResourceManager.GetString("Res_RebalancingTips", resourceCulture);
            }
        }
        
        public static string Res_ReboundAmountShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_ReboundAmountShouldBeGreaterThan0", resourceCulture);
            }
        }
        
        public static string Res_ReboundVolume {
            get {
                return ResourceManager.GetString("Res_ReboundVolume", resourceCulture);
            }
        }
        
        public static string Res_ReboundVolumeType {
            get {
                return ResourceManager.GetString("Res_ReboundVolumeType", resourceCulture);
            }
        }
        
        public static string Res_Received {
            get {
                return ResourceManager.GetString("Res_Received", resourceCulture);
            }
        }
        
        public static string Res_RecentNews {
            get {
                return ResourceManager.GetString("Res_RecentNews", resourceCulture);
            }
        }
        
        public static string Res_Recommendedstock {
            get {
                return ResourceManager.GetString("Res_Recommendedstock", resourceCulture);
            }
        }
        
        public static string Res_Record {
            get {
                return ResourceManager.GetString("Res_Record", resourceCulture);
            }
        }
        
        public static string Res_Recovery {
            get {
                return ResourceManager.GetString("Res_Recovery", resourceCulture);
            }
        }
        
        public static string Res_RecoveryHistoryStrategy_ {
            get {
                return ResourceManager.GetString("Res_RecoveryHistoryStrategy_", resourceCulture);
            }
        }
        
        public static string Res_RedAreaInList {
            get {
                return ResourceManager.GetString("Res_RedAreaInList", resourceCulture);
            }
        }
        
        public static string Res_Redeem {
            get {
                return ResourceManager.GetString("Res_Redeem", resourceCulture);
            }
        }
        
        public static string Res_RedeemedShares {
            get {
                return ResourceManager.GetString("Res_RedeemedShares", resourceCulture);
            }
        }
        
        public static string Res_RedemptionCap {
            get {
                return ResourceManager.GetString("Res_RedemptionCap", resourceCulture);
            }
        }
        
        public static string Res_Redemptionlimitconfirmpurchase {
            get {
                return ResourceManager.GetString("Res_Redemptionlimitconfirmpurchase", resourceCulture);
            }
        }
        
        public static string Res_RedemptionlimitemptyTips {
            get {
                return ResourceManager.GetString("Res_RedemptionlimitemptyTips", resourceCulture);
            }
        }
        
        public static string Res_RedemptionOnlyAllowed {
            get {
                return ResourceManager.GetString("Res_RedemptionOnlyAllowed", resourceCulture);
            }
        }
        
        public static string Res_RedemptionUnit {
            get {
                return ResourceManager.GetString("Res_RedemptionUnit", resourceCulture);
            }
        }
        
        public static string Res_ReDownload {
            get {
                return ResourceManager.GetString("Res_ReDownload", resourceCulture);
            }
        }
        
        public static string Res_ReducedMarketValueEstimated {
            get {
                return ResourceManager.GetString("Res_ReducedMarketValueEstimated", resourceCulture);
            }
        }
        
        public static string Res_ReduceOnePositionSize {
            get {
                return ResourceManager.GetString("Res_ReduceOnePositionSize", resourceCulture);
            }
        }
        
        public static string Res_ReduceOnePositionTips {
            get {
                return ResourceManager.GetString("Res_ReduceOnePositionTips", resourceCulture);
            }
        }
        
        public static string Res_ReduceOneSharesInListedCompany {
            get {
                return ResourceManager.GetString("Res_ReduceOneSharesInListedCompany", resourceCulture);
            }
        }
        
        public static string Res_ReduceRatio {
            get {
                return ResourceManager.GetString("Res_ReduceRatio", resourceCulture);
            }
        }
        
        public static string Res_ReduceRatio_Percentage {
            get {
                return ResourceManager.GetString("Res_ReduceRatio_Percentage", resourceCulture);
            }
        }
        
        public static string Res_ReduceThePrice {
            get {
                return ResourceManager.GetString("Res_ReduceThePrice", resourceCulture);
            }
        }
        
        public static string Res_ReducingQuantity {
            get {
                return ResourceManager.GetString("Res_ReducingQuantity", resourceCulture);
            }
        }
        
        public static string Res_ReducingRatio_Percentage {
            get {
                return ResourceManager.GetString("Res_ReducingRatio_Percentage", resourceCulture);
            }
        }
        
        public static string Res_ReductionAmountYuan {
            get {
                return ResourceManager.GetString("Res_ReductionAmountYuan", resourceCulture);
            }
        }
        
        public static string Res_ReductionRatioOfSealSheet {
            get {
                return ResourceManager.GetString("Res_ReductionRatioOfSealSheet", resourceCulture);
            }
        }
        
        public static string Res_ReductionStrategy_JianChiCeLue {
            get {
                return ResourceManager.GetString("Res_ReductionStrategy_JianChiCeLue", resourceCulture);
            }
        }
        
        public static string Res_ReferenceAmount {
            get {
                return ResourceManager.GetString("Res_ReferenceAmount", resourceCulture);
            }
        }
        
        public static string Res_ReferenceAmountPurchase {
            get {
                return ResourceManager.GetString("Res_ReferenceAmountPurchase", resourceCulture);
            }
        }
        
        public static string Res_ReferenceAmountPurchase_CanKaoJinEMaiRu {
            get {
                return ResourceManager.GetString("Res_ReferenceAmountPurchase_CanKaoJinEMaiRu", resourceCulture);
            }
        }
        
        public static string Res_ReferenceMarketValue {
            get {
                return ResourceManager.GetString("Res_ReferenceMarketValue", resourceCulture);
            }
        }
        
        public static string Res_ReferencePrice {
            get {
                return ResourceManager.GetString("Res_ReferencePrice", resourceCulture);
            }
        }
        
        public static string Res_ReferencePrice_CanKaoJiaGe {
            get {
                return ResourceManager.GetString("Res_ReferencePrice_CanKaoJiaGe", resourceCulture);
            }
        }
        
        public static string Res_ReferenceProfitAndLoss {
            get {
                return ResourceManager.GetString("Res_ReferenceProfitAndLoss", resourceCulture);
            }
        }
        
        public static string Res_ReferenceProfitAndLossUSD {
            get {
                return ResourceManager.GetString("Res_ReferenceProfitAndLossUSD", resourceCulture);
            }
        }
        
        public static string Res_ReferenceRatio {
            get {
                return ResourceManager.GetString("Res_ReferenceRatio", resourceCulture);
            }
        }
        
        public static string Res_ReferenceToExpensesIncurred {
            get {
                return ResourceManager.GetString("Res_ReferenceToExpensesIncurred", resourceCulture);
            }
        }
        
        public static string Res_Refill {
            get {
                return ResourceManager.GetString("Res_Refill", resourceCulture);
            }
        }
        
        public static string Res_Refresh {
            get {
                return ResourceManager.GetString("Res_Refresh", resourceCulture);
            }
        }
        
        public static string Res_RefreshAuthorizationInformation {
            get {
                return ResourceManager.GetString("Res_RefreshAuthorizationInformation", resourceCulture);
            }
        }
        
        public static string Res_RefreshPositionHolding {
            get {
                return ResourceManager.GetString("Res_RefreshPositionHolding", resourceCulture);
            }
        }
        
        public static string Res_RefreshTime {
            get {
                return ResourceManager.GetString("Res_RefreshTime", resourceCulture);
            }
        }
        
        public static string Res_RefreshToBoostLoadSpeed {
            get {
                return ResourceManager.GetString("Res_RefreshToBoostLoadSpeed", resourceCulture);
            }
        }
        
        public static string Res_Refuse {
            get {
                return ResourceManager.GetString("Res_Refuse", resourceCulture);
            }
        }
        
        public static string Res_RejectAmountNotValidTip {
            get {
                return ResourceManager.GetString("Res_RejectAmountNotValidTip", resourceCulture);
            }
        }
        
        public static string Res_Rejected {
            get {
                return ResourceManager.GetString("Res_Rejected", resourceCulture);
            }
        }
        
        public static string Res_Rejection {
            get {
                return ResourceManager.GetString("Res_Rejection", resourceCulture);
            }
        }
        
        public static string Res_RejectionRatio {
            get {
                return ResourceManager.GetString("Res_RejectionRatio", resourceCulture);
            }
        }
        
        public static string Res_RejectionRatioReachesTheUpperLimit {
            get {
                return ResourceManager.GetString("Res_RejectionRatioReachesTheUpperLimit", resourceCulture);
            }
        }
        
        public static string Res_RejectionTimes {
            get {
                return ResourceManager.GetString("Res_RejectionTimes", resourceCulture);
            }
        }
        
        public static string Res_RejectionTimesReachedTheUpperLimit {
            get {
                return ResourceManager.GetString("Res_RejectionTimesReachedTheUpperLimit", resourceCulture);
            }
        }
        
        public static string Res_RejectQuantity {
            get {
                return ResourceManager.GetString("Res_RejectQuantity", resourceCulture);
            }
        }
        
        public static string Res_RejectQuantityNotValidTip {
            get {
                return ResourceManager.GetString("Res_RejectQuantityNotValidTip", resourceCulture);
            }
        }
        
        public static string Res_RejectTheMaximumCommissionAmountForManualCommissionSetTheMaximumCommissionAmountThatNeedsToBeRejected {
            get {
                return ResourceManager.GetString("Res_RejectTheMaximumCommissionAmountForManualCommissionSetTheMaximumCommissionAmountThatNeedsToBeRejected", resourceCulture);
            }
        }
        
        public static string Res_RejectTheMaximumCommissionQuantityForManualCommissionSetTheMaximumCommissionQuantityThatNeedsToBeRejected {
            get {
                return ResourceManager.GetString("Res_RejectTheMaximumCommissionQuantityForManualCommissionSetTheMaximumCommissionQuantityThatNeedsToBeRejected", resourceCulture);
            }
        }
        
        public static string Res_RelatedFlush {
            get {
                return ResourceManager.GetString("Res_RelatedFlush", resourceCulture);
            }
        }
        
        public static string Res_RelativeToYesterdayPriceOffset {
            get {
                return ResourceManager.GetString("Res_RelativeToYesterdayPriceOffset", resourceCulture);
            }
        }
        
        public static string Res_Release {
            get {
                return ResourceManager.GetString("Res_Release", resourceCulture);
            }
        }
        
        public static string Res_Reload {
            get {
                return ResourceManager.GetString("Res_Reload", resourceCulture);
            }
        }
        
        public static string Res_RemainingAmountFromSecuritiesLendingSales {
            get {
                return ResourceManager.GetString("Res_RemainingAmountFromSecuritiesLendingSales", resourceCulture);
            }
        }
        
        public static string Res_RemainingContractAmount {
            get {
                return ResourceManager.GetString("Res_RemainingContractAmount", resourceCulture);
            }
        }
        
        public static string Res_RemainingInterestOnTheContract {
            get {
                return ResourceManager.GetString("Res_RemainingInterestOnTheContract", resourceCulture);
            }
        }
        
        public static string Res_RemainingOtherFeesInTheContract {
            get {
                return ResourceManager.GetString("Res_RemainingOtherFeesInTheContract", resourceCulture);
            }
        }
        
        public static string Res_RemainingPenaltyInterestOnTheContract {
            get {
                return ResourceManager.GetString("Res_RemainingPenaltyInterestOnTheContract", resourceCulture);
            }
        }
        
        public static string Res_RemainingPrincipalOfTheContract {
            get {
                return ResourceManager.GetString("Res_RemainingPrincipalOfTheContract", resourceCulture);
            }
        }
        
        public static string Res_RemainingQuantityOfContract {
            get {
                return ResourceManager.GetString("Res_RemainingQuantityOfContract", resourceCulture);
            }
        }
        
        public static string Res_RemainingTargetQuantityAmount {
            get {
                return ResourceManager.GetString("Res_RemainingTargetQuantityAmount", resourceCulture);
            }
        }
        
        public static string Res_RemarkModificationFailed {
            get {
                return ResourceManager.GetString("Res_RemarkModificationFailed", resourceCulture);
            }
        }
        
        public static string Res_Remarks {
            get {
                return ResourceManager.GetString("Res_Remarks", resourceCulture);
            }
        }
        
        public static string Res_RememberAccountNo {
            get {
                return ResourceManager.GetString("Res_RememberAccountNo", resourceCulture);
            }
        }
        
        public static string Res_Remind {
            get {
                return ResourceManager.GetString("Res_Remind", resourceCulture);
            }
        }
        
        public static string Res_RemindAccumulationHand {
            get {
                return ResourceManager.GetString("Res_RemindAccumulationHand", resourceCulture);
            }
        }
        
        public static string Res_ReminderLevel {
            get {
                return ResourceManager.GetString("Res_ReminderLevel", resourceCulture);
            }
        }
        
        public static string Res_ReminderMethod {
            get {
                return ResourceManager.GetString("Res_ReminderMethod", resourceCulture);
            }
        }
        
        public static string Res_Remnant {
            get {
                return ResourceManager.GetString("Res_Remnant", resourceCulture);
            }
        }
        
        public static string Res_Remove {
            get {
                return ResourceManager.GetString("Res_Remove", resourceCulture);
            }
        }
        
        public static string Res_RemoveAccount {
            get {
                return ResourceManager.GetString("Res_RemoveAccount", resourceCulture);
            }
        }
        
        public static string Res_RemoveFromOptionalShares {
            get {
                return ResourceManager.GetString("Res_RemoveFromOptionalShares", resourceCulture);
            }
        }
        
        public static string Res_RemoveSubjectMatter {
            get {
                return ResourceManager.GetString("Res_RemoveSubjectMatter", resourceCulture);
            }
        }
        
        public static string Res_Repay {
            get {
                return ResourceManager.GetString("Res_Repay", resourceCulture);
            }
        }
        
        public static string Res_RepaymentAccordingToTheAmount {
            get {
                return ResourceManager.GetString("Res_RepaymentAccordingToTheAmount", resourceCulture);
            }
        }
        
        public static string Res_RepaymentAmount {
            get {
                return ResourceManager.GetString("Res_RepaymentAmount", resourceCulture);
            }
        }
        
        public static string Res_RepaymentBySellingBonds {
            get {
                return ResourceManager.GetString("Res_RepaymentBySellingBonds", resourceCulture);
            }
        }
        
        public static string Res_RepaymentImportTemplate {
            get {
                return ResourceManager.GetString("Res_RepaymentImportTemplate", resourceCulture);
            }
        }
        
        public static string Res_RepaymentMethod {
            get {
                return ResourceManager.GetString("Res_RepaymentMethod", resourceCulture);
            }
        }
        
        public static string Res_RepeatedCancellationTimesReachedTheUpperLimit {
            get {
                return ResourceManager.GetString("Res_RepeatedCancellationTimesReachedTheUpperLimit", resourceCulture);
            }
        }
        
        public static string Res_Replaced {
            get {
                return ResourceManager.GetString("Res_Replaced", resourceCulture);
            }
        }
        
        public static string Res_ReplacementAmount {
            get {
                return ResourceManager.GetString("Res_ReplacementAmount", resourceCulture);
            }
        }
        
        public static string Res_ReplacePriceOrOffset {
            get {
                return ResourceManager.GetString("Res_ReplacePriceOrOffset", resourceCulture);
            }
        }
        
        public static string Res_ReplacePriceType {
            get {
                return ResourceManager.GetString("Res_ReplacePriceType", resourceCulture);
            }
        }
        
        public static string Res_ReplaceReject {
            get {
                return ResourceManager.GetString("Res_ReplaceReject", resourceCulture);
            }
        }
        
        public static string Res_ReplenishmentPriceType {
            get {
                return ResourceManager.GetString("Res_ReplenishmentPriceType", resourceCulture);
            }
        }
        
        public static string Res_RepoMarketValue {
            get {
                return ResourceManager.GetString("Res_RepoMarketValue", resourceCulture);
            }
        }
        
        public static string Res_Reported {
            get {
                return ResourceManager.GetString("Res_Reported", resourceCulture);
            }
        }
        
        public static string Res_RequestEqdContractListError {
            get {
                return ResourceManager.GetString("Res_RequestEqdContractListError", resourceCulture);
            }
        }
        
        public static string Res_RequestPleaseWait_Ellipsis {
            get {
                return ResourceManager.GetString("Res_RequestPleaseWait_Ellipsis", resourceCulture);
            }
        }
        
        public static string Res_RequiredCashSubstitutionAmountDesc {
            get {
                return ResourceManager.GetString("Res_RequiredCashSubstitutionAmountDesc", resourceCulture);
            }
        }
        
        public static string Res_Rescinded {
            get {
                return ResourceManager.GetString("Res_Rescinded", resourceCulture);
            }
        }
        
        public static string Res_Resend {
            get {
                return ResourceManager.GetString("Res_Resend", resourceCulture);
            }
        }
        
        public static string Res_Reservationoftargetsecurities {
            get {
                return ResourceManager.GetString("Res_Reservationoftargetsecurities", resourceCulture);
            }
        }
        
        public static string Res_ReserveWarehouse {
            get {
                return ResourceManager.GetString("Res_ReserveWarehouse", resourceCulture);
            }
        }
        
        public static string Res_Reset {
            get {
                return ResourceManager.GetString("Res_Reset", resourceCulture);
            }
        }
        
        public static string Res_Reset_FuWei {
            get {
                return ResourceManager.GetString("Res_Reset_FuWei", resourceCulture);
            }
        }
        
        public static string Res_ResetPassword {
            get {
                return ResourceManager.GetString("Res_ResetPassword", resourceCulture);
            }
        }
        
        public static string Res_ResetPasswordTips {
            get {
                return ResourceManager.GetString("Res_ResetPasswordTips", resourceCulture);
            }
        }
        
        public static string Res_ResidenceBooklet {
            get {
                return ResourceManager.GetString("Res_ResidenceBooklet", resourceCulture);
            }
        }
        
        public static string Res_ResidualInstruction {
            get {
                return ResourceManager.GetString("Res_ResidualInstruction", resourceCulture);
            }
        }
        
        public static string Res_ResidualMarketValueSubstitution {
            get {
                return ResourceManager.GetString("Res_ResidualMarketValueSubstitution", resourceCulture);
            }
        }
        
        public static string Res_RestartNow {
            get {
                return ResourceManager.GetString("Res_RestartNow", resourceCulture);
            }
        }
        
        public static string Res_RestoreDefaultParameters {
            get {
                return ResourceManager.GetString("Res_RestoreDefaultParameters", resourceCulture);
            }
        }
        
        public static string Res_RestoreWindow {
            get {
                return ResourceManager.GetString("Res_RestoreWindow", resourceCulture);
            }
        }
        
        public static string Res_RestrictedSubscriptionMarket {
            get {
                return ResourceManager.GetString("Res_RestrictedSubscriptionMarket", resourceCulture);
            }
        }
        
        public static string Res_ResultDetection {
            get {
                return ResourceManager.GetString("Res_ResultDetection", resourceCulture);
            }
        }
        
        public static string Res_ResumeExecutionRePlanTheResidualParameters {
            get {
                return ResourceManager.GetString("Res_ResumeExecutionRePlanTheResidualParameters", resourceCulture);
            }
        }
        
        public static string Res_ResumeHistoricalFirmOffer {
            get {
                return ResourceManager.GetString("Res_ResumeHistoricalFirmOffer", resourceCulture);
            }
        }
        
        public static string Res_ResumeRun {
            get {
                return ResourceManager.GetString("Res_ResumeRun", resourceCulture);
            }
        }
        
        public static string Res_ResumptionOfExecution {
            get {
                return ResourceManager.GetString("Res_ResumptionOfExecution", resourceCulture);
            }
        }
        
        public static string Res_Retry {
            get {
                return ResourceManager.GetString("Res_Retry", resourceCulture);
            }
        }
        
        public static string Res_Return_FanHui {
            get {
                return ResourceManager.GetString("Res_Return_FanHui", resourceCulture);
            }
        }
        
        public static string Res_ReturnApplicationSubmitted {
            get {
                return ResourceManager.GetString("Res_ReturnApplicationSubmitted", resourceCulture);
            }
        }
        
        public static string Res_ReturnByPen {
            get {
                return ResourceManager.GetString("Res_ReturnByPen", resourceCulture);
            }
        }
        
        public static string Res_ReturnCategory {
            get {
                return ResourceManager.GetString("Res_ReturnCategory", resourceCulture);
            }
        }
        
        public static string Res_ReturnDate {
            get {
                return ResourceManager.GetString("Res_ReturnDate", resourceCulture);
            }
        }
        
        public static string Res_ReturnDueDate {
            get {
                return ResourceManager.GetString("Res_ReturnDueDate", resourceCulture);
            }
        }
        
        public static string Res_ReturnedInterest {
            get {
                return ResourceManager.GetString("Res_ReturnedInterest", resourceCulture);
            }
        }
        
        public static string Res_ReturnedSuccessfully {
            get {
                return ResourceManager.GetString("Res_ReturnedSuccessfully", resourceCulture);
            }
        }
        
        public static string Res_ReturnFrozenAmount {
            get {
                return ResourceManager.GetString("Res_ReturnFrozenAmount", resourceCulture);
            }
        }
        
        public static string Res_ReturnFrozenQuantity {
            get {
                return ResourceManager.GetString("Res_ReturnFrozenQuantity", resourceCulture);
            }
        }
        
        public static string Res_Returninformation {
            get {
                return ResourceManager.GetString("Res_Returninformation", resourceCulture);
            }
        }
        
        public static string Res_ReturnInOrder {
            get {
                return ResourceManager.GetString("Res_ReturnInOrder", resourceCulture);
            }
        }
        
        public static string Res_ReturnList {
            get {
                return ResourceManager.GetString("Res_ReturnList", resourceCulture);
            }
        }
        
        public static string Res_ReturnOfFrozenFunds {
            get {
                return ResourceManager.GetString("Res_ReturnOfFrozenFunds", resourceCulture);
            }
        }
        
        public static string Res_ReturnOfSecurityBonds {
            get {
                return ResourceManager.GetString("Res_ReturnOfSecurityBonds", resourceCulture);
            }
        }
        
        public static string Res_ReturnQuantity {
            get {
                return ResourceManager.GetString("Res_ReturnQuantity", resourceCulture);
            }
        }
        
        public static string Res_ReversalBuyAmplitude {
            get {
                return ResourceManager.GetString("Res_ReversalBuyAmplitude", resourceCulture);
            }
        }
        
        public static string Res_Reverse {
            get {
                return ResourceManager.GetString("Res_Reverse", resourceCulture);
            }
        }
        
        public static string Res_ReverseFormula {
            get {
                return ResourceManager.GetString("Res_ReverseFormula", resourceCulture);
            }
        }
        
        public static string Res_ReverseTimeOrder {
            get {
                return ResourceManager.GetString("Res_ReverseTimeOrder", resourceCulture);
            }
        }
        
        public static string Res_ReverseTradeDirection {
            get {
                return ResourceManager.GetString("Res_ReverseTradeDirection", resourceCulture);
            }
        }
        
        public static string Res_Reviewed {
            get {
                return ResourceManager.GetString("Res_Reviewed", resourceCulture);
            }
        }
        
        public static string Res_Reviewfailed {
            get {
                return ResourceManager.GetString("Res_Reviewfailed", resourceCulture);
            }
        }
        
        public static string Res_Revocationinprogress {
            get {
                return ResourceManager.GetString("Res_Revocationinprogress", resourceCulture);
            }
        }
        
        public static string Res_RightsAndInterests {
            get {
                return ResourceManager.GetString("Res_RightsAndInterests", resourceCulture);
            }
        }
        
        public static string Res_RightsIssue {
            get {
                return ResourceManager.GetString("Res_RightsIssue", resourceCulture);
            }
        }
        
        public static string Res_RightsIssueWithDebt {
            get {
                return ResourceManager.GetString("Res_RightsIssueWithDebt", resourceCulture);
            }
        }
        
        public static string Res_Rise {
            get {
                return ResourceManager.GetString("Res_Rise", resourceCulture);
            }
        }
        
        public static string Res_RiseAndFallInThePast6Months {
            get {
                return ResourceManager.GetString("Res_RiseAndFallInThePast6Months", resourceCulture);
            }
        }
        
        public static string Res_RiseIncrement {
            get {
                return ResourceManager.GetString("Res_RiseIncrement", resourceCulture);
            }
        }
        
        public static string Res_RiseIncrementGroupingSetup {
            get {
                return ResourceManager.GetString("Res_RiseIncrementGroupingSetup", resourceCulture);
            }
        }
        
        public static string Res_RiseThreshold {
            get {
                return ResourceManager.GetString("Res_RiseThreshold", resourceCulture);
            }
        }
        
        public static string Res_RiseThreshold_Format {
            get {
                return ResourceManager.GetString("Res_RiseThreshold_Format", resourceCulture);
            }
        }
        
        public static string Res_RiseThreshold_ZhangFuYuZhi {
            get {
                return ResourceManager.GetString("Res_RiseThreshold_ZhangFuYuZhi", resourceCulture);
            }
        }
        
        public static string Res_RiseToTakeProfitPrice {
            get {
                return ResourceManager.GetString("Res_RiseToTakeProfitPrice", resourceCulture);
            }
        }
        
        public static string Res_RisingRange {
            get {
                return ResourceManager.GetString("Res_RisingRange", resourceCulture);
            }
        }
        
        public static string Res_RisingTrendWhenThePriceOfTheMonitoringObjectRisesMoreThanCertain {
            get {
                return ResourceManager.GetString("Res_RisingTrendWhenThePriceOfTheMonitoringObjectRisesMoreThanCertain", resourceCulture);
            }
        }
        
        public static string Res_RiskControlIndex {
            get {
                return ResourceManager.GetString("Res_RiskControlIndex", resourceCulture);
            }
        }
        
        public static string Res_RiskControlIndexOf {
            get {
                return ResourceManager.GetString("Res_RiskControlIndexOf", resourceCulture);
            }
        }
        
        public static string Res_RiskControlMessage {
            get {
                return ResourceManager.GetString("Res_RiskControlMessage", resourceCulture);
            }
        }
        
        public static string Res_RiskControlOfSweepTransaction {
            get {
                return ResourceManager.GetString("Res_RiskControlOfSweepTransaction", resourceCulture);
            }
        }
        
        public static string Res_RiskControlParameters {
            get {
                return ResourceManager.GetString("Res_RiskControlParameters", resourceCulture);
            }
        }
        
        public static string Res_RiskDegree {
            get {
                return ResourceManager.GetString("Res_RiskDegree", resourceCulture);
            }
        }
        
        public static string Res_RiskDisclosure {
            get {
                return ResourceManager.GetString("Res_RiskDisclosure", resourceCulture);
            }
        }
        
        public static string Res_RiskFreeInterestRateDesc {
            get {
                return ResourceManager.GetString("Res_RiskFreeInterestRateDesc", resourceCulture);
            }
        }
        
        public static string Res_RiskGradeTips {
            get {
                return ResourceManager.GetString("Res_RiskGradeTips", resourceCulture);
            }
        }
        
        public static string Res_RiskManager {
            get {
                return ResourceManager.GetString("Res_RiskManager", resourceCulture);
            }
        }
        
        public static string Res_RiskRate {
            get {
                return ResourceManager.GetString("Res_RiskRate", resourceCulture);
            }
        }
        
        public static string Res_RiskSetting {
            get {
                return ResourceManager.GetString("Res_RiskSetting", resourceCulture);
            }
        }
        
        public static string Res_RiskTipsOrdersEntrustedOvernightWillNormallyBeExecutedAtThe {
            get {
                return ResourceManager.GetString("Res_RiskTipsOrdersEntrustedOvernightWillNormallyBeExecutedAtThe", resourceCulture);
            }
        }
        
        public static string Res_RMB {
            get {
                return ResourceManager.GetString("Res_RMB", resourceCulture);
            }
        }
        
        public static string Res_RMB005Continue {
            get {
                return ResourceManager.GetString("Res_RMB005Continue", resourceCulture);
            }
        }
        
        public static string Res_RolloverApplicationIsStillProcessingPleaseTryAgainLater {
            get {
                return ResourceManager.GetString("Res_RolloverApplicationIsStillProcessingPleaseTryAgainLater", resourceCulture);
            }
        }
        
        public static string Res_RolloverSubmissionIsAlreadySubmittedPleaseCheckInOrderInquiry {
            get {
                return ResourceManager.GetString("Res_RolloverSubmissionIsAlreadySubmittedPleaseCheckInOrderInquiry", resourceCulture);
            }
        }
        
        public static string Res_Round {
            get {
                return ResourceManager.GetString("Res_Round", resourceCulture);
            }
        }
        
        public static string Res_RowIndexDataOTC {
            get {
                return ResourceManager.GetString("Res_RowIndexDataOTC", resourceCulture);
            }
        }
        
        public static string Res_Royalty {
            get {
                return ResourceManager.GetString("Res_Royalty", resourceCulture);
            }
        }
        
        public static string Res_RunBacktest {
            get {
                return ResourceManager.GetString("Res_RunBacktest", resourceCulture);
            }
        }
        
        public static string Res_Running {
            get {
                return ResourceManager.GetString("Res_Running", resourceCulture);
            }
        }
        
        public static string Res_RunningTime {
            get {
                return ResourceManager.GetString("Res_RunningTime", resourceCulture);
            }
        }
        
        public static string Res_RunProduction {
            get {
                return ResourceManager.GetString("Res_RunProduction", resourceCulture);
            }
        }
        
        public static string Res_RunStatisticsFile {
            get {
                return ResourceManager.GetString("Res_RunStatisticsFile", resourceCulture);
            }
        }
        
        public static string Res_RunStatisticsFileAll {
            get {
                return ResourceManager.GetString("Res_RunStatisticsFileAll", resourceCulture);
            }
        }
        
        public static string Res_RushUpAndFallWhenThePriceOfTheMonitoringObjectRisesMoreThanThe {
            get {
                return ResourceManager.GetString("Res_RushUpAndFallWhenThePriceOfTheMonitoringObjectRisesMoreThanThe", resourceCulture);
            }
        }
        
        public static string Res_SaleBalanceBuy {
            get {
                return ResourceManager.GetString("Res_SaleBalanceBuy", resourceCulture);
            }
        }
        
        public static string Res_SaleQuantityOfSecuritiesLending {
            get {
                return ResourceManager.GetString("Res_SaleQuantityOfSecuritiesLending", resourceCulture);
            }
        }
        
        public static string Res_SalesAmount_MaiChuJinE {
            get {
                return ResourceManager.GetString("Res_SalesAmount_MaiChuJinE", resourceCulture);
            }
        }
        
        public static string Res_SalesAtPingjin {
            get {
                return ResourceManager.GetString("Res_SalesAtPingjin", resourceCulture);
            }
        }
        
        public static string Res_SalesDepartment {
            get {
                return ResourceManager.GetString("Res_SalesDepartment", resourceCulture);
            }
        }
        
        public static string Res_SalesDepartment_SuoZaiYingYeBu {
            get {
                return ResourceManager.GetString("Res_SalesDepartment_SuoZaiYingYeBu", resourceCulture);
            }
        }
        
        public static string Res_SalesManager {
            get {
                return ResourceManager.GetString("Res_SalesManager", resourceCulture);
            }
        }
        
        public static string Res_SalesOfLocalQiangping {
            get {
                return ResourceManager.GetString("Res_SalesOfLocalQiangping", resourceCulture);
            }
        }
        
        public static string Res_SalesOfQiangping {
            get {
                return ResourceManager.GetString("Res_SalesOfQiangping", resourceCulture);
            }
        }
        
        public static string Res_SalesOfReducedProportionOfSealedOrders {
            get {
                return ResourceManager.GetString("Res_SalesOfReducedProportionOfSealedOrders", resourceCulture);
            }
        }
        
        public static string Res_SalesQuantityOfFastDeliverySecurities {
            get {
                return ResourceManager.GetString("Res_SalesQuantityOfFastDeliverySecurities", resourceCulture);
            }
        }
        
        public static string Res_SalesRatio {
            get {
                return ResourceManager.GetString("Res_SalesRatio", resourceCulture);
            }
        }
    }
}
