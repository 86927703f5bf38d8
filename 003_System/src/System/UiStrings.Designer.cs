namespace System {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class UiStrings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UiStrings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WCATSThemes.Localization.Ui", typeof(UiStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string ETFTradingOnlyIncursTransactionFeesTips {
            get {
                return ResourceManager.GetString("ETFTradingOnlyIncursTransactionFeesTips", resourceCulture);
            }
        }

        public static string IllegalStartTimeTheCurrentTimeIsBefore905AM {
            get {
                return ResourceManager.GetString("IllegalStartTimeTheCurrentTimeIsBefore905AM", resourceCulture);
            }
        }

        public static string Res__0 {
            get {
                return ResourceManager.GetString("Res__0", resourceCulture);
            }
        }

        public static string Res__005MoreThanTheInputPriceContinue {
            get {
                return ResourceManager.GetString("Res__005MoreThanTheInputPriceContinue", resourceCulture);
            }
        }

        public static string Res__0830OnT1 {
            get {
                return ResourceManager.GetString("Res__0830OnT1", resourceCulture);
            }
        }

        public static string Res__10DaysMovingAverageLineChart {
            get {
                return ResourceManager.GetString("Res__10DaysMovingAverageLineChart", resourceCulture);
            }
        }

        public static string Res__121Million450Thousand {
            get {
                return ResourceManager.GetString("Res__121Million450Thousand", resourceCulture);
            }
        }

        public static string Res__12BottomBin {
            get {
                return ResourceManager.GetString("Res__12BottomBin", resourceCulture);
            }
        }

        public static string Res__13BottomBin {
            get {
                return ResourceManager.GetString("Res__13BottomBin", resourceCulture);
            }
        }

        public static string Res__141Million330Thousand {
            get {
                return ResourceManager.GetString("Res__141Million330Thousand", resourceCulture);
            }
        }

        public static string Res__14BottomBin {
            get {
                return ResourceManager.GetString("Res__14BottomBin", resourceCulture);
            }
        }

        public static string Res__14DaysPeriod {
            get {
                return ResourceManager.GetString("Res__14DaysPeriod", resourceCulture);
            }
        }

        public static string Res__1800OnTDay {
            get {
                return ResourceManager.GetString("Res__1800OnTDay", resourceCulture);
            }
        }

        public static string Res__182DaysPeriod {
            get {
                return ResourceManager.GetString("Res__182DaysPeriod", resourceCulture);
            }
        }

        public static string Res__1AfterSelectingTargetStockFromTheStockSelectionPressF3ToStartThe {
            get {
                return ResourceManager.GetString("Res__1AfterSelectingTargetStockFromTheStockSelectionPressF3ToStartThe", resourceCulture);
            }
        }

        public static string Res__1PleaseImportTheStockListToBeTradedAndClickLoad {
            get {
                return ResourceManager.GetString("Res__1PleaseImportTheStockListToBeTradedAndClickLoad", resourceCulture);
            }
        }

        public static string Res__1PleaseSetTheAnswer {
            get {
                return ResourceManager.GetString("Res__1PleaseSetTheAnswer", resourceCulture);
            }
        }

        public static string Res__1PleaseTryToDisable360AndOtherMonitoringSoftwareOrJoinThe {
            get {
                return ResourceManager.GetString("Res__1PleaseTryToDisable360AndOtherMonitoringSoftwareOrJoinThe", resourceCulture);
            }
        }

        public static string Res__1ScanTheAutoportfolioInSubdirectoryAndPlaceAnOrderAccordingToThe {
            get {
                return ResourceManager.GetString("Res__1ScanTheAutoportfolioInSubdirectoryAndPlaceAnOrderAccordingToThe", resourceCulture);
            }
        }

        public static string Res__1TestToObtainAccessServerInformation_Ellipsis {
            get {
                return ResourceManager.GetString("Res__1TestToObtainAccessServerInformation_Ellipsis", resourceCulture);
            }
        }

        public static string Res__1TheShortcutKeyF11CreatesNewTransactionWindow {
            get {
                return ResourceManager.GetString("Res__1TheShortcutKeyF11CreatesNewTransactionWindow", resourceCulture);
            }
        }

        public static string Res__20Million300Thousand {
            get {
                return ResourceManager.GetString("Res__20Million300Thousand", resourceCulture);
            }
        }

        public static string Res__28DaysPeriod {
            get {
                return ResourceManager.GetString("Res__28DaysPeriod", resourceCulture);
            }
        }

        public static string Res__2AfterThePolicyIsStartedAddTheSuffixReadToTheCorrespondingCSV {
            get {
                return ResourceManager.GetString("Res__2AfterThePolicyIsStartedAddTheSuffixReadToTheCorrespondingCSV", resourceCulture);
            }
        }

        public static string Res__2CheckTheConnectionQualityOfCatsServer_Ellipsis {
            get {
                return ResourceManager.GetString("Res__2CheckTheConnectionQualityOfCatsServer_Ellipsis", resourceCulture);
            }
        }

        public static string Res__2InTheTradingWindowPressF1F2F3F4F5F6ToSwitchToBuyingSelling {
            get {
                return ResourceManager.GetString("Res__2InTheTradingWindowPressF1F2F3F4F5F6ToSwitchToBuyingSelling", resourceCulture);
            }
        }

        public static string Res__2PleaseImportTransactionLimitAndRateInformationOfTransaction {
            get {
                return ResourceManager.GetString("Res__2PleaseImportTransactionLimitAndRateInformationOfTransaction", resourceCulture);
            }
        }

        public static string Res__2PleaseSetTheReservedMobilePhoneNumberToObtainTheVerification {
            get {
                return ResourceManager.GetString("Res__2PleaseSetTheReservedMobilePhoneNumberToObtainTheVerification", resourceCulture);
            }
        }

        public static string Res__2RightClickToDisplayTheConvenientStartupMenu {
            get {
                return ResourceManager.GetString("Res__2RightClickToDisplayTheConvenientStartupMenu", resourceCulture);
            }
        }

        public static string Res__36Million {
            get {
                return ResourceManager.GetString("Res__36Million", resourceCulture);
            }
        }

        public static string Res__3DaysPeriod {
            get {
                return ResourceManager.GetString("Res__3DaysPeriod", resourceCulture);
            }
        }

        public static string Res__3InTheTradingWindowTheTopAndBottomButtonsAdjustTheCommission {
            get {
                return ResourceManager.GetString("Res__3InTheTradingWindowTheTopAndBottomButtonsAdjustTheCommission", resourceCulture);
            }
        }

        public static string Res__3TheDetailsOfTheCombinedOrderWillBeOutputToAutoportfolioOutStats {
            get {
                return ResourceManager.GetString("Res__3TheDetailsOfTheCombinedOrderWillBeOutputToAutoportfolioOutStats", resourceCulture);
            }
        }

        public static string Res__4InTheTradingWindowTheLeftAndRightButtonsAdjustTheNumberOfOrders {
            get {
                return ResourceManager.GetString("Res__4InTheTradingWindowTheLeftAndRightButtonsAdjustTheNumberOfOrders", resourceCulture);
            }
        }

        public static string Res__55Million880Thousand {
            get {
                return ResourceManager.GetString("Res__55Million880Thousand", resourceCulture);
            }
        }

        public static string Res__5DaysAveragePrice {
            get {
                return ResourceManager.GetString("Res__5DaysAveragePrice", resourceCulture);
            }
        }

        public static string Res__5DaysMovingAverageLineChart {
            get {
                return ResourceManager.GetString("Res__5DaysMovingAverageLineChart", resourceCulture);
            }
        }

        public static string Res__5InTheTradingWindowPressEnterToPlaceAnOrderQuickly {
            get {
                return ResourceManager.GetString("Res__5InTheTradingWindowPressEnterToPlaceAnOrderQuickly", resourceCulture);
            }
        }

        public static string Res__6InTheTransactionWindowTheSpaceBarQuicklyRevokesTheLast {
            get {
                return ResourceManager.GetString("Res__6InTheTransactionWindowTheSpaceBarQuicklyRevokesTheLast", resourceCulture);
            }
        }

        public static string Res__7DaysPeriod {
            get {
                return ResourceManager.GetString("Res__7DaysPeriod", resourceCulture);
            }
        }

        public static string Res__7ShortcutF10MinimizesOrRestoresAllWindows {
            get {
                return ResourceManager.GetString("Res__7ShortcutF10MinimizesOrRestoresAllWindows", resourceCulture);
            }
        }

        public static string Res__8HoldDownTheCTRLKeyAndThenPressTheNumberKeyToQuicklySwitchToThe {
            get {
                return ResourceManager.GetString("Res__8HoldDownTheCTRLKeyAndThenPressTheNumberKeyToQuicklySwitchToThe", resourceCulture);
            }
        }

        public static string Res_A5CreditAlgoClosePosition {
            get {
                return ResourceManager.GetString("Res_A5CreditAlgoClosePosition", resourceCulture);
            }
        }

        public static string Res_A5PledgeAlgoClosePosition {
            get {
                return ResourceManager.GetString("Res_A5PledgeAlgoClosePosition", resourceCulture);
            }
        }

        public static string Res_A5TradeService {
            get {
                return ResourceManager.GetString("Res_A5TradeService", resourceCulture);
            }
        }

        public static string Res_Abbreviation {
            get {
                return ResourceManager.GetString("Res_Abbreviation", resourceCulture);
            }
        }

        public static string Res_Abnormal {
            get {
                return ResourceManager.GetString("Res_Abnormal", resourceCulture);
            }
        }

        public static string Res_AbnormalInformation {
            get {
                return ResourceManager.GetString("Res_AbnormalInformation", resourceCulture);
            }
        }

        public static string Res_AbnormalQueryOfTCADetails {
            get {
                return ResourceManager.GetString("Res_AbnormalQueryOfTCADetails", resourceCulture);
            }
        }

        public static string Res_AbnormalQueryOfTCASummaryInformation {
            get {
                return ResourceManager.GetString("Res_AbnormalQueryOfTCASummaryInformation", resourceCulture);
            }
        }

        public static string Res_AbnormalSituationOccurred {
            get {
                return ResourceManager.GetString("Res_AbnormalSituationOccurred", resourceCulture);
            }
        }

        public static string Res_AbnormalSituationOccurredOnTheFlowHandlingClientOrderExport {
            get {
                return ResourceManager.GetString("Res_AbnormalSituationOccurredOnTheFlowHandlingClientOrderExport", resourceCulture);
            }
        }

        public static string Res_AbnormalSituationOccurredOnTheFlowOfHandlingClientTrade {
            get {
                return ResourceManager.GetString("Res_AbnormalSituationOccurredOnTheFlowOfHandlingClientTrade", resourceCulture);
            }
        }

        public static string Res_AbnormalSituationOccurredOnTheFlowOfHandlingGeneralTransation {
            get {
                return ResourceManager.GetString("Res_AbnormalSituationOccurredOnTheFlowOfHandlingGeneralTransation", resourceCulture);
            }
        }

        public static string Res_About {
            get {
                return ResourceManager.GetString("Res_About", resourceCulture);
            }
        }

        public static string Res_Above {
            get {
                return ResourceManager.GetString("Res_Above", resourceCulture);
            }
        }

        public static string Res_AboveCostPrice {
            get {
                return ResourceManager.GetString("Res_AboveCostPrice", resourceCulture);
            }
        }

        public static string Res_AbsoluteValue {
            get {
                return ResourceManager.GetString("Res_AbsoluteValue", resourceCulture);
            }
        }

        public static string Res_AbsoluteValue1OffsetScale2 {
            get {
                return ResourceManager.GetString("Res_AbsoluteValue1OffsetScale2", resourceCulture);
            }
        }

        public static string Res_AbsoluteValueOffsetScale {
            get {
                return ResourceManager.GetString("Res_AbsoluteValueOffsetScale", resourceCulture);
            }
        }

        public static string Res_Abstain {
            get {
                return ResourceManager.GetString("Res_Abstain", resourceCulture);
            }
        }

        public static string Res_Accepted {
            get {
                return ResourceManager.GetString("Res_Accepted", resourceCulture);
            }
        }

        public static string Res_AccordingToAssetRatio {
            get {
                return ResourceManager.GetString("Res_AccordingToAssetRatio", resourceCulture);
            }
        }

        public static string Res_AccordingToBasketQuantity {
            get {
                return ResourceManager.GetString("Res_AccordingToBasketQuantity", resourceCulture);
            }
        }

        public static string Res_AccordingToBasketRatio {
            get {
                return ResourceManager.GetString("Res_AccordingToBasketRatio", resourceCulture);
            }
        }

        public static string Res_AccordingToGridPrice {
            get {
                return ResourceManager.GetString("Res_AccordingToGridPrice", resourceCulture);
            }
        }

        public static string Res_AccordingToTargetAmount {
            get {
                return ResourceManager.GetString("Res_AccordingToTargetAmount", resourceCulture);
            }
        }

        public static string Res_AccordingToTargetHoldingRatio {
            get {
                return ResourceManager.GetString("Res_AccordingToTargetHoldingRatio", resourceCulture);
            }
        }

        public static string Res_AccordingToTargetVolume {
            get {
                return ResourceManager.GetString("Res_AccordingToTargetVolume", resourceCulture);
            }
        }

        public static string Res_AccordingToTargetVolumeOfHoldingPosition {
            get {
                return ResourceManager.GetString("Res_AccordingToTargetVolumeOfHoldingPosition", resourceCulture);
            }
        }

        public static string Res_AccordingToTheAccumulationAmount {
            get {
                return ResourceManager.GetString("Res_AccordingToTheAccumulationAmount", resourceCulture);
            }
        }

        public static string Res_AccordingToTheFallingAmountType {
            get {
                return ResourceManager.GetString("Res_AccordingToTheFallingAmountType", resourceCulture);
            }
        }

        public static string Res_AccordingToTheMinimumVolumeOfSingleTransaction {
            get {
                return ResourceManager.GetString("Res_AccordingToTheMinimumVolumeOfSingleTransaction", resourceCulture);
            }
        }

        public static string Res_AccordingToTheSpecifiedAmount {
            get {
                return ResourceManager.GetString("Res_AccordingToTheSpecifiedAmount", resourceCulture);
            }
        }

        public static string Res_AccordingToTheValueOfContinuedDecline {
            get {
                return ResourceManager.GetString("Res_AccordingToTheValueOfContinuedDecline", resourceCulture);
            }
        }

        public static string Res_AccordingToTheValueOfContinuedRising {
            get {
                return ResourceManager.GetString("Res_AccordingToTheValueOfContinuedRising", resourceCulture);
            }
        }

        public static string Res_AccordingToTheValueOfReboundType {
            get {
                return ResourceManager.GetString("Res_AccordingToTheValueOfReboundType", resourceCulture);
            }
        }

        public static string Res_AccordingToThis {
            get {
                return ResourceManager.GetString("Res_AccordingToThis", resourceCulture);
            }
        }

        public static string Res_Account {
            get {
                return ResourceManager.GetString("Res_Account", resourceCulture);
            }
        }

        public static string Res_AccountAdjustment {
            get {
                return ResourceManager.GetString("Res_AccountAdjustment", resourceCulture);
            }
        }

        public static string Res_AccountAsset {
            get {
                return ResourceManager.GetString("Res_AccountAsset", resourceCulture);
            }
        }

        public static string Res_AccountBalance {
            get {
                return ResourceManager.GetString("Res_AccountBalance", resourceCulture);
            }
        }

        public static string Res_AccountCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_AccountCannotBeEmpty", resourceCulture);
            }
        }

        public static string Res_AccountDesc {
            get {
                return ResourceManager.GetString("Res_AccountDesc", resourceCulture);
            }
        }

        public static string Res_AccountException {
            get {
                return ResourceManager.GetString("Res_AccountException", resourceCulture);
            }
        }

        public static string Res_AccountForImportingFiles {
            get {
                return ResourceManager.GetString("Res_AccountForImportingFiles", resourceCulture);
            }
        }

        public static string Res_AccountHavenTLoggedInOrNotAuthorizedItIsNotAllowedToSetUpRisk {
            get {
                return ResourceManager.GetString("Res_AccountHavenTLoggedInOrNotAuthorizedItIsNotAllowedToSetUpRisk", resourceCulture);
            }
        }

        public static string Res_AccountingTable {
            get {
                return ResourceManager.GetString("Res_AccountingTable", resourceCulture);
            }
        }

        public static string Res_AccountList {
            get {
                return ResourceManager.GetString("Res_AccountList", resourceCulture);
            }
        }

        public static string Res_AccountLoginFailed {
            get {
                return ResourceManager.GetString("Res_AccountLoginFailed", resourceCulture);
            }
        }

        public static string Res_AccountLogout {
            get {
                return ResourceManager.GetString("Res_AccountLogout", resourceCulture);
            }
        }

        public static string Res_AccountName {
            get {
                return ResourceManager.GetString("Res_AccountName", resourceCulture);
            }
        }

        public static string Res_AccountNo {
            get {
                return ResourceManager.GetString("Res_AccountNo", resourceCulture);
            }
        }

        public static string Res_AccountNo_ZiJinZhangHu {
            get {
                return ResourceManager.GetString("Res_AccountNo_ZiJinZhangHu", resourceCulture);
            }
        }

        public static string Res_AccountNoIsDupliactedInThisFile {
            get {
                return ResourceManager.GetString("Res_AccountNoIsDupliactedInThisFile", resourceCulture);
            }
        }

        public static string Res_AccountNotLoggedIn {
            get {
                return ResourceManager.GetString("Res_AccountNotLoggedIn", resourceCulture);
            }
        }

        public static string Res_AccountNumberCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_AccountNumberCannotBeEmpty", resourceCulture);
            }
        }

        public static string Res_AccountOddLots {
            get {
                return ResourceManager.GetString("Res_AccountOddLots", resourceCulture);
            }
        }

        public static string Res_AccountPortfolio {
            get {
                return ResourceManager.GetString("Res_AccountPortfolio", resourceCulture);
            }
        }

        public static string Res_AccountsHaveNotBeenLoggedInPleaseClickTheAccountIconToLoginInThe {
            get {
                return ResourceManager.GetString("Res_AccountsHaveNotBeenLoggedInPleaseClickTheAccountIconToLoginInThe", resourceCulture);
            }
        }

        public static string Res_AccountSummary {
            get {
                return ResourceManager.GetString("Res_AccountSummary", resourceCulture);
            }
        }

        public static string Res_AccountSummaryInformation {
            get {
                return ResourceManager.GetString("Res_AccountSummaryInformation", resourceCulture);
            }
        }

        public static string Res_AccountTranslateFailed {
            get {
                return ResourceManager.GetString("Res_AccountTranslateFailed", resourceCulture);
            }
        }

        public static string Res_AccountType {
            get {
                return ResourceManager.GetString("Res_AccountType", resourceCulture);
            }
        }

        public static string Res_AccountType_ZhangHaoLeiXing {
            get {
                return ResourceManager.GetString("Res_AccountType_ZhangHaoLeiXing", resourceCulture);
            }
        }

        public static string Res_AccountTypeCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_AccountTypeCannotBeEmpty", resourceCulture);
            }
        }

        public static string Res_AccountTypeCannotBeEmpty_ZhangHuLeiXingBuNengWeiKong {
            get {
                return ResourceManager.GetString("Res_AccountTypeCannotBeEmpty_ZhangHuLeiXingBuNengWeiKong", resourceCulture);
            }
        }

        public static string Res_AccountTypeDataDictionaryIsEmptyPleaseContactTechnicalSupport {
            get {
                return ResourceManager.GetString("Res_AccountTypeDataDictionaryIsEmptyPleaseContactTechnicalSupport", resourceCulture);
            }
        }

        public static string Res_AccountTypeDesc {
            get {
                return ResourceManager.GetString("Res_AccountTypeDesc", resourceCulture);
            }
        }

        public static string Res_AccountTypeException {
            get {
                return ResourceManager.GetString("Res_AccountTypeException", resourceCulture);
            }
        }

        public static string Res_AccountVerification {
            get {
                return ResourceManager.GetString("Res_AccountVerification", resourceCulture);
            }
        }

        public static string Res_AccruedInterest {
            get {
                return ResourceManager.GetString("Res_AccruedInterest", resourceCulture);
            }
        }

        public static string Res_AccumulatedProfitAndLossAmount {
            get {
                return ResourceManager.GetString("Res_AccumulatedProfitAndLossAmount", resourceCulture);
            }
        }

        public static string Res_AccumulatedProfitAndLossAmounts {
            get {
                return ResourceManager.GetString("Res_AccumulatedProfitAndLossAmounts", resourceCulture);
            }
        }

        public static string Res_AccumulatedProfitAndLossRatio {
            get {
                return ResourceManager.GetString("Res_AccumulatedProfitAndLossRatio", resourceCulture);
            }
        }

        public static string Res_AccumulatedSales {
            get {
                return ResourceManager.GetString("Res_AccumulatedSales", resourceCulture);
            }
        }

        public static string Res_AcknowledgementOfOrder {
            get {
                return ResourceManager.GetString("Res_AcknowledgementOfOrder", resourceCulture);
            }
        }

        public static string Res_AcquirerCode {
            get {
                return ResourceManager.GetString("Res_AcquirerCode", resourceCulture);
            }
        }

        public static string Res_AcquisitionComplete {
            get {
                return ResourceManager.GetString("Res_AcquisitionComplete", resourceCulture);
            }
        }

        public static string Res_Active {
            get {
                return ResourceManager.GetString("Res_Active", resourceCulture);
            }
        }

        public static string Res_ActiveLeg {
            get {
                return ResourceManager.GetString("Res_ActiveLeg", resourceCulture);
            }
        }

        public static string Res_ActiveLegB {
            get {
                return ResourceManager.GetString("Res_ActiveLegB", resourceCulture);
            }
        }

        public static string Res_ActiveLegC {
            get {
                return ResourceManager.GetString("Res_ActiveLegC", resourceCulture);
            }
        }

        public static string Res_ActiveLegD {
            get {
                return ResourceManager.GetString("Res_ActiveLegD", resourceCulture);
            }
        }

        public static string Res_ActiveListing {
            get {
                return ResourceManager.GetString("Res_ActiveListing", resourceCulture);
            }
        }

        public static string Res_ActualLeverage {
            get {
                return ResourceManager.GetString("Res_ActualLeverage", resourceCulture);
            }
        }

        public static string Res_ActualNumberShares {
            get {
                return ResourceManager.GetString("Res_ActualNumberShares", resourceCulture);
            }
        }

        public static string Res_ActualProfit {
            get {
                return ResourceManager.GetString("Res_ActualProfit", resourceCulture);
            }
        }

        public static string Res_Add {
            get {
                return ResourceManager.GetString("Res_Add", resourceCulture);
            }
        }

        public static string Res_Add_JinXingTianJia {
            get {
                return ResourceManager.GetString("Res_Add_JinXingTianJia", resourceCulture);
            }
        }

        public static string Res_AddAccount {
            get {
                return ResourceManager.GetString("Res_AddAccount", resourceCulture);
            }
        }

        public static string Res_AddAll {
            get {
                return ResourceManager.GetString("Res_AddAll", resourceCulture);
            }
        }

        public static string Res_AddAndEnable {
            get {
                return ResourceManager.GetString("Res_AddAndEnable", resourceCulture);
            }
        }

        public static string Res_AddAndVerify {
            get {
                return ResourceManager.GetString("Res_AddAndVerify", resourceCulture);
            }
        }

        public static string Res_AddBasket {
            get {
                return ResourceManager.GetString("Res_AddBasket", resourceCulture);
            }
        }

        public static string Res_AddEqualGridInstance {
            get {
                return ResourceManager.GetString("Res_AddEqualGridInstance", resourceCulture);
            }
        }

        public static string Res_AddExtension {
            get {
                return ResourceManager.GetString("Res_AddExtension", resourceCulture);
            }
        }

        public static string Res_AddFailed {
            get {
                return ResourceManager.GetString("Res_AddFailed", resourceCulture);
            }
        }

        public static string Res_AddGoodTillOrder {
            get {
                return ResourceManager.GetString("Res_AddGoodTillOrder", resourceCulture);
            }
        }

        public static string Res_AddGroup {
            get {
                return ResourceManager.GetString("Res_AddGroup", resourceCulture);
            }
        }

        public static string Res_AddGroupMembers {
            get {
                return ResourceManager.GetString("Res_AddGroupMembers", resourceCulture);
            }
        }

        public static string Res_AddInstance {
            get {
                return ResourceManager.GetString("Res_AddInstance", resourceCulture);
            }
        }

        public static string Res_AddInterval {
            get {
                return ResourceManager.GetString("Res_AddInterval", resourceCulture);
            }
        }

        public static string Res_AdditionalNotes {
            get {
                return ResourceManager.GetString("Res_AdditionalNotes", resourceCulture);
            }
        }

        public static string Res_AddManualOrderPlacementRiskControlSettings {
            get {
                return ResourceManager.GetString("Res_AddManualOrderPlacementRiskControlSettings", resourceCulture);
            }
        }

        public static string Res_AddMaximumSellableQuantityAmount {
            get {
                return ResourceManager.GetString("Res_AddMaximumSellableQuantityAmount", resourceCulture);
            }
        }

        public static string Res_AddMaxSellableQuantity {
            get {
                return ResourceManager.GetString("Res_AddMaxSellableQuantity", resourceCulture);
            }
        }

        public static string Res_AddPositionMarkToBeAdjusted {
            get {
                return ResourceManager.GetString("Res_AddPositionMarkToBeAdjusted", resourceCulture);
            }
        }

        public static string Res_AddReturn {
            get {
                return ResourceManager.GetString("Res_AddReturn", resourceCulture);
            }
        }

        public static string Res_AddSearchStockCode {
            get {
                return ResourceManager.GetString("Res_AddSearchStockCode", resourceCulture);
            }
        }

        public static string Res_AddSelfOwnedFundsToTheWarehouseTips {
            get {
                return ResourceManager.GetString("Res_AddSelfOwnedFundsToTheWarehouseTips", resourceCulture);
            }
        }

        public static string Res_AddSubject {
            get {
                return ResourceManager.GetString("Res_AddSubject", resourceCulture);
            }
        }

        public static string Res_AddSubjectMatter {
            get {
                return ResourceManager.GetString("Res_AddSubjectMatter", resourceCulture);
            }
        }

        public static string Res_AddTag {
            get {
                return ResourceManager.GetString("Res_AddTag", resourceCulture);
            }
        }

        public static string Res_AddTheirOwnFunds {
            get {
                return ResourceManager.GetString("Res_AddTheirOwnFunds", resourceCulture);
            }
        }

        public static string Res_AddToOptionalStock {
            get {
                return ResourceManager.GetString("Res_AddToOptionalStock", resourceCulture);
            }
        }

        public static string Res_AddToStart {
            get {
                return ResourceManager.GetString("Res_AddToStart", resourceCulture);
            }
        }

        public static string Res_AddTradingAccount {
            get {
                return ResourceManager.GetString("Res_AddTradingAccount", resourceCulture);
            }
        }

        public static string Res_AddUnEqualGridInstance {
            get {
                return ResourceManager.GetString("Res_AddUnEqualGridInstance", resourceCulture);
            }
        }

        public static string Res_AddUserParameterSettings {
            get {
                return ResourceManager.GetString("Res_AddUserParameterSettings", resourceCulture);
            }
        }

        public static string Res_AddWarehouse {
            get {
                return ResourceManager.GetString("Res_AddWarehouse", resourceCulture);
            }
        }

        public static string Res_AdjustableQuantity {
            get {
                return ResourceManager.GetString("Res_AdjustableQuantity", resourceCulture);
            }
        }

        public static string Res_AdjustedLeverageRatio {
            get {
                return ResourceManager.GetString("Res_AdjustedLeverageRatio", resourceCulture);
            }
        }

        public static string Res_AdjustLeverage {
            get {
                return ResourceManager.GetString("Res_AdjustLeverage", resourceCulture);
            }
        }

        public static string Res_AdjustLeverageRatio {
            get {
                return ResourceManager.GetString("Res_AdjustLeverageRatio", resourceCulture);
            }
        }

        public static string Res_AdjustLeverageRatioTips {
            get {
                return ResourceManager.GetString("Res_AdjustLeverageRatioTips", resourceCulture);
            }
        }

        public static string Res_AdjustLeverTips {
            get {
                return ResourceManager.GetString("Res_AdjustLeverTips", resourceCulture);
            }
        }

        public static string Res_AdjustmentCompleted {
            get {
                return ResourceManager.GetString("Res_AdjustmentCompleted", resourceCulture);
            }
        }

        public static string Res_AdjustmentFailed {
            get {
                return ResourceManager.GetString("Res_AdjustmentFailed", resourceCulture);
            }
        }

        public static string Res_AdjustmentInProgress {
            get {
                return ResourceManager.GetString("Res_AdjustmentInProgress", resourceCulture);
            }
        }

        public static string Res_Adjustmentofcreditlimit {
            get {
                return ResourceManager.GetString("Res_Adjustmentofcreditlimit", resourceCulture);
            }
        }

        public static string Res_AdjustmentofcreditlimitAffirmApply {
            get {
                return ResourceManager.GetString("Res_AdjustmentofcreditlimitAffirmApply", resourceCulture);
            }
        }

        public static string Res_AdjustmentofcreditlimitTips {
            get {
                return ResourceManager.GetString("Res_AdjustmentofcreditlimitTips", resourceCulture);
            }
        }

        public static string Res_Adjustmentoffinancingquota {
            get {
                return ResourceManager.GetString("Res_Adjustmentoffinancingquota", resourceCulture);
            }
        }

        public static string Res_AdjustPosition {
            get {
                return ResourceManager.GetString("Res_AdjustPosition", resourceCulture);
            }
        }

        public static string Res_AdjustPositionAccordingToAssetProportion {
            get {
                return ResourceManager.GetString("Res_AdjustPositionAccordingToAssetProportion", resourceCulture);
            }
        }

        public static string Res_AdjustPositionAccordingToTheProportionOfPosition {
            get {
                return ResourceManager.GetString("Res_AdjustPositionAccordingToTheProportionOfPosition", resourceCulture);
            }
        }

        public static string Res_AdjustPositionToTargetRatio {
            get {
                return ResourceManager.GetString("Res_AdjustPositionToTargetRatio", resourceCulture);
            }
        }

        public static string Res_AdjustTheAmountOfReduction {
            get {
                return ResourceManager.GetString("Res_AdjustTheAmountOfReduction", resourceCulture);
            }
        }

        public static string Res_Adjustthemarginamount {
            get {
                return ResourceManager.GetString("Res_Adjustthemarginamount", resourceCulture);
            }
        }

        public static string Res_Administrator {
            get {
                return ResourceManager.GetString("Res_Administrator", resourceCulture);
            }
        }

        public static string Res_AdvanceSetting {
            get {
                return ResourceManager.GetString("Res_AdvanceSetting", resourceCulture);
            }
        }

        public static string Res_AffiliatedMasterFund {
            get {
                return ResourceManager.GetString("Res_AffiliatedMasterFund", resourceCulture);
            }
        }
    }
}
