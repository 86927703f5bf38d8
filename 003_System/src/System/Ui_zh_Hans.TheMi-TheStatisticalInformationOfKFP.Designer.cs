namespace System {
    public partial class Ui_zh_Hans {
        
        public static string Res_TheMinimumInitialPriceShouldBe0 {
            get {
                return ResourceManager.GetString("Res_TheMinimumInitialPriceShouldBe0", resourceCulture);
            }
        }
        
        public static string Res_TheMinimumSingleTradingVolumeShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheMinimumSingleTradingVolumeShouldBeGreaterThan0", resourceCulture);
            }
        }
        
        public static string Res_TheMinuteLineDoesNotDisplayOrderInformation {
            get {
                return ResourceManager.GetString("Res_TheMinuteLineDoesNotDisplayOrderInformation", resourceCulture);
            }
        }
        
        public static string Res_TheMonth {
            get {
                return ResourceManager.GetString("Res_TheMonth", resourceCulture);
            }
        }
        
        public static string Res_TheMultiOrderCombinationStrategyHasBeenTurnedOff {
            get {
                return ResourceManager.GetString("Res_TheMultiOrderCombinationStrategyHasBeenTurnedOff", resourceCulture);
            }
        }
        
        public static string Res_TheNameOfTheAlgorithmIsWrongTheAlgorithmDoesNotExist {
            get {
                return ResourceManager.GetString("Res_TheNameOfTheAlgorithmIsWrongTheAlgorithmDoesNotExist", resourceCulture);
            }
        }
        
        public static string Res_TheNameOfTheImportFileMeetsTheFollowingFormatAccount_Account {
            get {
                return ResourceManager.GetString("Res_TheNameOfTheImportFileMeetsTheFollowingFormatAccount_Account", resourceCulture);
            }
        }
        
        public static string Res_TheNewPasswordCanTBeTheSameAsTheOldPassword {
            get {
                return ResourceManager.GetString("Res_TheNewPasswordCanTBeTheSameAsTheOldPassword", resourceCulture);
            }
        }
        
        public static string Res_TheNewVersionOfTheOrderUpdatesFormat {
            get {
                return ResourceManager.GetString("Res_TheNewVersionOfTheOrderUpdatesFormat", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfBidsInThisAuction {
            get {
                return ResourceManager.GetString("Res_TheNumberOfBidsInThisAuction", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfColumnsDoesNotMeetTheRequirementsAndTheContentsOf {
            get {
                return ResourceManager.GetString("Res_TheNumberOfColumnsDoesNotMeetTheRequirementsAndTheContentsOf", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfColumnsDoesNotMeetTheRequirementsTheContentsOfThe {
            get {
                return ResourceManager.GetString("Res_TheNumberOfColumnsDoesNotMeetTheRequirementsTheContentsOfThe", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirements {
            get {
                return ResourceManager.GetString("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirements", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe {
            get {
                return ResourceManager.GetString("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfColumnsInTheGridTradeFileContentDoesNotMeetTheRequirements {
            get {
                return ResourceManager.GetString("Res_TheNumberOfColumnsInTheGridTradeFileContentDoesNotMeetTheRequirements", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfConsecutiveDelegateFailuresHasReachedTheUpperLimit {
            get {
                return ResourceManager.GetString("Res_TheNumberOfConsecutiveDelegateFailuresHasReachedTheUpperLimit", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfDataFieldsDoesNotMeetTheRequirements {
            get {
                return ResourceManager.GetString("Res_TheNumberOfDataFieldsDoesNotMeetTheRequirements", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfFailedCancellationsHasReachedTheUpperLimit {
            get {
                return ResourceManager.GetString("Res_TheNumberOfFailedCancellationsHasReachedTheUpperLimit", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfFailedDelegatesHasReachedTheMaximum {
            get {
                return ResourceManager.GetString("Res_TheNumberOfFailedDelegatesHasReachedTheMaximum", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfFailedStartupPoliciesHasReachedTheMaximum {
            get {
                return ResourceManager.GetString("Res_TheNumberOfFailedStartupPoliciesHasReachedTheMaximum", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfFieldsInRowDataDoesNotMeetTheRequirements {
            get {
                return ResourceManager.GetString("Res_TheNumberOfFieldsInRowDataDoesNotMeetTheRequirements", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfFuturesCorrespondingToTheBasketMustBeGreaterThanOr {
            get {
                return ResourceManager.GetString("Res_TheNumberOfFuturesCorrespondingToTheBasketMustBeGreaterThanOr", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfOrdersExceeds {
            get {
                return ResourceManager.GetString("Res_TheNumberOfOrdersExceeds", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfOrdersPerTransactionTheNumberOfSingleTransactions {
            get {
                return ResourceManager.GetString("Res_TheNumberOfOrdersPerTransactionTheNumberOfSingleTransactions", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfPositionsUsedShouldNotBeGreaterThanTheNumberOfETFsTo {
            get {
                return ResourceManager.GetString("Res_TheNumberOfPositionsUsedShouldNotBeGreaterThanTheNumberOfETFsTo", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfReplenishmentAndWithdrawalCannotBeGreaterThanThe {
            get {
                return ResourceManager.GetString("Res_TheNumberOfReplenishmentAndWithdrawalCannotBeGreaterThanThe", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfReturnedBondsMustBe {
            get {
                return ResourceManager.GetString("Res_TheNumberOfReturnedBondsMustBe", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfReturnedBondsMustBeGreaterThan {
            get {
                return ResourceManager.GetString("Res_TheNumberOfReturnedBondsMustBeGreaterThan", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfSingleClosingContractsCannotExceed50 {
            get {
                return ResourceManager.GetString("Res_TheNumberOfSingleClosingContractsCannotExceed50", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfSingleTransactionsShouldBe {
            get {
                return ResourceManager.GetString("Res_TheNumberOfSingleTransactionsShouldBe", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfT0WhitelistsCannotExceed2000 {
            get {
                return ResourceManager.GetString("Res_TheNumberOfT0WhitelistsCannotExceed2000", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfTagsAddedAtATimeCannotExceed50 {
            get {
                return ResourceManager.GetString("Res_TheNumberOfTagsAddedAtATimeCannotExceed50", resourceCulture);
            }
        }
        
        public static string Res_TheNumberOfWithdrawalAndCompensationCannotExceed {
            get {
                return ResourceManager.GetString("Res_TheNumberOfWithdrawalAndCompensationCannotExceed", resourceCulture);
            }
        }
        
        public static string Res_TheOpeningQuotation {
            get {
                return ResourceManager.GetString("Res_TheOpeningQuotation", resourceCulture);
            }
        }
        
        public static string Res_TheOrderDetailsAreAsFollows {
            get {
                return ResourceManager.GetString("Res_TheOrderDetailsAreAsFollows", resourceCulture);
            }
        }
        
        public static string Res_TheOrderPriceMustBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheOrderPriceMustBeGreaterThan0", resourceCulture);
            }
        }
        
        public static string Res_TheOrderStackingQuantityShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheOrderStackingQuantityShouldBeGreaterThan0", resourceCulture);
            }
        }
        
        public static string Res_TheOrderUpdateHasNotBeenLoadedCompletelyPleaseTryAgainLater {
            get {
                return ResourceManager.GetString("Res_TheOrderUpdateHasNotBeenLoadedCompletelyPleaseTryAgainLater", resourceCulture);
            }
        }
        
        public static string Res_TheoreticalPrice {
            get {
                return ResourceManager.GetString("Res_TheoreticalPrice", resourceCulture);
            }
        }
        
        public static string Res_TheOutputFileSizeOfAutomaticScanFailureCommandInformationExceeds800mItIs {
            get {
                return ResourceManager.GetString("Res_TheOutputFileSizeOfAutomaticScanFailureCommandInformationExceeds800mItIs", resourceCulture);
            }
        }
        
        public static string Res_TheOutputFileSizeOfExecutionStatisticsInformationExceeds500mItIs {
            get {
                return ResourceManager.GetString("Res_TheOutputFileSizeOfExecutionStatisticsInformationExceeds500mItIs", resourceCulture);
            }
        }
        
        public static string Res_TheOutputFileSizeOfExecutionStatisticsInformationExceeds800mItIs {
            get {
                return ResourceManager.GetString("Res_TheOutputFileSizeOfExecutionStatisticsInformationExceeds800mItIs", resourceCulture);
            }
        }
        
        public static string Res_TheOutputIntervalOfAvailableSecuritiesLendingQuantityCannotBe {
            get {
                return ResourceManager.GetString("Res_TheOutputIntervalOfAvailableSecuritiesLendingQuantityCannotBe", resourceCulture);
            }
        }
        
        public static string Res_TheOutputIntervalOfMarginTradingContractCannotBeLessThan {
            get {
                return ResourceManager.GetString("Res_TheOutputIntervalOfMarginTradingContractCannotBeLessThan", resourceCulture);
            }
        }
        
        public static string Res_TheOutputIntervalOfSecuImpawnAmtCannotBe {
            get {
                return ResourceManager.GetString("Res_TheOutputIntervalOfSecuImpawnAmtCannotBe", resourceCulture);
            }
        }
        
        public static string Res_TheOutputOfFundsPositionsOrdersAndOtherInformationHasBeenStopped {
            get {
                return ResourceManager.GetString("Res_TheOutputOfFundsPositionsOrdersAndOtherInformationHasBeenStopped", resourceCulture);
            }
        }
        
        public static string Res_TheOverallStopProfitConditionIsTriggeredAndTheStopProfitRatio {
            get {
                return ResourceManager.GetString("Res_TheOverallStopProfitConditionIsTriggeredAndTheStopProfitRatio", resourceCulture);
            }
        }
        
        public static string Res_TheParameterCollectionIsEmpty {
            get {
                return ResourceManager.GetString("Res_TheParameterCollectionIsEmpty", resourceCulture);
            }
        }
        
        public static string Res_ThePhilippines {
            get {
                return ResourceManager.GetString("Res_ThePhilippines", resourceCulture);
            }
        }
        
        public static string Res_ThePolicyCanBeRetainedUntilTheNextDay {
            get {
                return ResourceManager.GetString("Res_ThePolicyCanBeRetainedUntilTheNextDay", resourceCulture);
            }
        }
        
        public static string Res_ThePolicyExecutionProcessDidNotExitNormallyPleaseCheckTheLog {
            get {
                return ResourceManager.GetString("Res_ThePolicyExecutionProcessDidNotExitNormallyPleaseCheckTheLog", resourceCulture);
            }
        }
        
        public static string Res_ThePolicyHasNotBeenAuthorizedPleaseContactTheStaffFor {
            get {
                return ResourceManager.GetString("Res_ThePolicyHasNotBeenAuthorizedPleaseContactTheStaffFor", resourceCulture);
            }
        }
        
        public static string Res_ThePolicyIsRunningAreYouSureYouWantToCloseAndStopTheRunning {
            get {
                return ResourceManager.GetString("Res_ThePolicyIsRunningAreYouSureYouWantToCloseAndStopTheRunning", resourceCulture);
            }
        }
        
        public static string Res_ThePositionOfOnlyConstituentStocksIsInsufficientDoYouWantTo {
            get {
                return ResourceManager.GetString("Res_ThePositionOfOnlyConstituentStocksIsInsufficientDoYouWantTo", resourceCulture);
            }
        }
        
        public static string Res_ThePremiumRatioUnderlyingSecurityCannotBeLeftBlank {
            get {
                return ResourceManager.GetString("Res_ThePremiumRatioUnderlyingSecurityCannotBeLeftBlank", resourceCulture);
            }
        }
        
        public static string Res_Thepricecagelimitpercentagemustbegreaterthan0 {
            get {
                return ResourceManager.GetString("Res_Thepricecagelimitpercentagemustbegreaterthan0", resourceCulture);
            }
        }
        
        public static string Res_ThePriceIs2 {
            get {
                return ResourceManager.GetString("Res_ThePriceIs2", resourceCulture);
            }
        }
        
        public static string Res_ThePriceWasCollectedYesterday {
            get {
                return ResourceManager.GetString("Res_ThePriceWasCollectedYesterday", resourceCulture);
            }
        }
        
        public static string Res_TheProductCodeTableIsBeingInitializedPleaseTryAgainLater {
            get {
                return ResourceManager.GetString("Res_TheProductCodeTableIsBeingInitializedPleaseTryAgainLater", resourceCulture);
            }
        }
        
        public static string Res_TheProfileWillBeDeletedAndRecreated {
            get {
                return ResourceManager.GetString("Res_TheProfileWillBeDeletedAndRecreated", resourceCulture);
            }
        }
        
        public static string Res_TheProfitAndLossDataDisplayedOnTheInterfaceHasBeenSubtractedFrom {
            get {
                return ResourceManager.GetString("Res_TheProfitAndLossDataDisplayedOnTheInterfaceHasBeenSubtractedFrom", resourceCulture);
            }
        }
        
        public static string Res_TheProgramHasBeenRunPleaseDoNotRepeatIt {
            get {
                return ResourceManager.GetString("Res_TheProgramHasBeenRunPleaseDoNotRepeatIt", resourceCulture);
            }
        }
        
        public static string Res_ThePurchasePriceMustBeValidPriceOr0 {
            get {
                return ResourceManager.GetString("Res_ThePurchasePriceMustBeValidPriceOr0", resourceCulture);
            }
        }
        
        public static string Res_TheQuantityOfEachIsIncorrect {
            get {
                return ResourceManager.GetString("Res_TheQuantityOfEachIsIncorrect", resourceCulture);
            }
        }
        
        public static string Res_TheQuantityOfSingleOrderIs {
            get {
                return ResourceManager.GetString("Res_TheQuantityOfSingleOrderIs", resourceCulture);
            }
        }
        
        public static string Res_TheQuantityOfSplitOrderIsAnIntegerLessThanZeroOrEmpty {
            get {
                return ResourceManager.GetString("Res_TheQuantityOfSplitOrderIsAnIntegerLessThanZeroOrEmpty", resourceCulture);
            }
        }
        
        public static string Res_TheQuantityOfStockTradingInSciTechInnovationBoardShouldBeGreater {
            get {
                return ResourceManager.GetString("Res_TheQuantityOfStockTradingInSciTechInnovationBoardShouldBeGreater", resourceCulture);
            }
        }
        
        public static string Res_TheQuantityToBeMonitioredShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheQuantityToBeMonitioredShouldBeGreaterThan0", resourceCulture);
            }
        }
        
        public static string Res_TheQuantityUsedCannotBeGreaterThanTheTotalPosition {
            get {
                return ResourceManager.GetString("Res_TheQuantityUsedCannotBeGreaterThanTheTotalPosition", resourceCulture);
            }
        }
        
        public static string Res_Thequotacannotbeempty {
            get {
                return ResourceManager.GetString("Res_Thequotacannotbeempty", resourceCulture);
            }
        }
        
        public static string Res_Thequotalimitmustbeinteger {
            get {
                return ResourceManager.GetString("Res_Thequotalimitmustbeinteger", resourceCulture);
            }
        }
        
        public static string Res_ThereAre {
            get {
                return ResourceManager.GetString("Res_ThereAre", resourceCulture);
            }
        }
        
        public static string Res_ThereAreCurrentlyNoPositionsToMonitor {
            get {
                return ResourceManager.GetString("Res_ThereAreCurrentlyNoPositionsToMonitor", resourceCulture);
            }
        }
        
        public static string Res_ThereAreDuplicatePositions {
            get {
                return ResourceManager.GetString("Res_ThereAreDuplicatePositions", resourceCulture);
            }
        }
        
        public static string Res_ThereAreInvalidLinesInTheCombinationPleaseHoverOverTheRedAreaOf {
            get {
                return ResourceManager.GetString("Res_ThereAreInvalidLinesInTheCombinationPleaseHoverOverTheRedAreaOf", resourceCulture);
            }
        }
        
        public static string Res_ThereAreNoOrdersThatCanBeCancelledAndRePlaced {
            get {
                return ResourceManager.GetString("Res_ThereAreNoOrdersThatCanBeCancelledAndRePlaced", resourceCulture);
            }
        }
        
        public static string Res_ThereAreNoParametersToModify {
            get {
                return ResourceManager.GetString("Res_ThereAreNoParametersToModify", resourceCulture);
            }
        }
        
        public static string Res_ThereArePythonPoliciesInExecutionAreYouSureYouWantToStopAndExit {
            get {
                return ResourceManager.GetString("Res_ThereArePythonPoliciesInExecutionAreYouSureYouWantToStopAndExit", resourceCulture);
            }
        }
        
        public static string Res_ThereAreSplitOrdersOrderIDCannotBeObtained {
            get {
                return ResourceManager.GetString("Res_ThereAreSplitOrdersOrderIDCannotBeObtained", resourceCulture);
            }
        }
        
        public static string Res_ThereAreSplitOrdersOrderNoCannotBeDisplayed {
            get {
                return ResourceManager.GetString("Res_ThereAreSplitOrdersOrderNoCannotBeDisplayed", resourceCulture);
            }
        }
        
        public static string Res_ThereAreStillETFArbitrageNotClosedAreYouSureYouWantToCloseAnd {
            get {
                return ResourceManager.GetString("Res_ThereAreStillETFArbitrageNotClosedAreYouSureYouWantToCloseAnd", resourceCulture);
            }
        }
        
        public static string Res_ThereAreStillETFArbitrageNotStoppedAreYouSureYouWantToStopAnd {
            get {
                return ResourceManager.GetString("Res_ThereAreStillETFArbitrageNotStoppedAreYouSureYouWantToStopAnd", resourceCulture);
            }
        }
        
        public static string Res_ThereAreTransactionSubAccountsBeingLoggedIn_Ellipsis {
            get {
                return ResourceManager.GetString("Res_ThereAreTransactionSubAccountsBeingLoggedIn_Ellipsis", resourceCulture);
            }
        }
        
        public static string Res_TheReductionQuantityOfIsGreaterThanTheAvailableQuantity {
            get {
                return ResourceManager.GetString("Res_TheReductionQuantityOfIsGreaterThanTheAvailableQuantity", resourceCulture);
            }
        }
        
        public static string Res_ThereIsALimitToTheNumberOfConcurrentAlgorithmInstancesRunningOnCentralizedTradingCreditAccounts {
            get {
                return ResourceManager.GetString("Res_ThereIsALimitToTheNumberOfConcurrentAlgorithmInstancesRunningOnCentralizedTradingCreditAccounts", resourceCulture);
            }
        }
        
        public static string Res_ThereIsAnErrorMessageInTheImportContentPleaseHoverOverThe {
            get {
                return ResourceManager.GetString("Res_ThereIsAnErrorMessageInTheImportContentPleaseHoverOverThe", resourceCulture);
            }
        }
        
        public static string Res_ThereIsAnException {
            get {
                return ResourceManager.GetString("Res_ThereIsAnException", resourceCulture);
            }
        }
        
        public static string Res_ThereIsNewVersionUpdatePleaseClickUpdate {
            get {
                return ResourceManager.GetString("Res_ThereIsNewVersionUpdatePleaseClickUpdate", resourceCulture);
            }
        }
        
        public static string Res_ThereIsNoAlgorithmInstanceWithResidueGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_ThereIsNoAlgorithmInstanceWithResidueGreaterThan0", resourceCulture);
            }
        }
        
        public static string Res_ThereIsNoCorrespondingProperty {
            get {
                return ResourceManager.GetString("Res_ThereIsNoCorrespondingProperty", resourceCulture);
            }
        }
        
        public static string Res_ThereIsNoDescriptionattributeAttribute {
            get {
                return ResourceManager.GetString("Res_ThereIsNoDescriptionattributeAttribute", resourceCulture);
            }
        }
        
        public static string Res_ThereIsNoDynamicIopvInformationDoYouWantToContinueArbitrage {
            get {
                return ResourceManager.GetString("Res_ThereIsNoDynamicIopvInformationDoYouWantToContinueArbitrage", resourceCulture);
            }
        }
        
        public static string Res_ThereIsNoExchangeInformationOfThisCode {
            get {
                return ResourceManager.GetString("Res_ThereIsNoExchangeInformationOfThisCode", resourceCulture);
            }
        }
        
        public static string Res_ThereIsSpeedLimitCommandBeingSentDoYouWantToStopIt {
            get {
                return ResourceManager.GetString("Res_ThereIsSpeedLimitCommandBeingSentDoYouWantToStopIt", resourceCulture);
            }
        }
        
        public static string Res_ThereIsStillPolicyFrameworkProgramInExecutionAreYouSureYouWantTo {
            get {
                return ResourceManager.GetString("Res_ThereIsStillPolicyFrameworkProgramInExecutionAreYouSureYouWantTo", resourceCulture);
            }
        }
        
        public static string Res_TheRemainingAmountCannotBeAccuratelyCalculatedForTheTimeBeing {
            get {
                return ResourceManager.GetString("Res_TheRemainingAmountCannotBeAccuratelyCalculatedForTheTimeBeing", resourceCulture);
            }
        }
        
        public static string Res_TheRemainingQuantityCannotBeCalculatedTemporarily {
            get {
                return ResourceManager.GetString("Res_TheRemainingQuantityCannotBeCalculatedTemporarily", resourceCulture);
            }
        }
        
        public static string Res_TheRepaymentAmountMustBeGreaterThan {
            get {
                return ResourceManager.GetString("Res_TheRepaymentAmountMustBeGreaterThan", resourceCulture);
            }
        }
        
        public static string Res_ThereWereErrorsExecutingInstructions_Format {
            get {
                return ResourceManager.GetString("Res_ThereWereErrorsExecutingInstructions_Format", resourceCulture);
            }
        }
        
        public static string Res_TheRowHasTheSameLabelAsThePreviousRow {
            get {
                return ResourceManager.GetString("Res_TheRowHasTheSameLabelAsThePreviousRow", resourceCulture);
            }
        }
        
        public static string Res_TheRowOfAlreadyExistsInTheComposition {
            get {
                return ResourceManager.GetString("Res_TheRowOfAlreadyExistsInTheComposition", resourceCulture);
            }
        }
        
        public static string Res_TheSameGroupingTypeExistsPleaseSelectAgain {
            get {
                return ResourceManager.GetString("Res_TheSameGroupingTypeExistsPleaseSelectAgain", resourceCulture);
            }
        }
        
        public static string Res_TheSameTargetPolicyIsAlreadyRunningAreYouSureYouWantToStartNew {
            get {
                return ResourceManager.GetString("Res_TheSameTargetPolicyIsAlreadyRunningAreYouSureYouWantToStartNew", resourceCulture);
            }
        }
        
        public static string Res_TheSelectedDataDoesNotNeedToBeDone {
            get {
                return ResourceManager.GetString("Res_TheSelectedDataDoesNotNeedToBeDone", resourceCulture);
            }
        }
        
        public static string Res_TheSelectedDataDoesNotNeedToBeExtended {
            get {
                return ResourceManager.GetString("Res_TheSelectedDataDoesNotNeedToBeExtended", resourceCulture);
            }
        }
        
        public static string Res_TheSellingPriceMustBeValidPriceOr0 {
            get {
                return ResourceManager.GetString("Res_TheSellingPriceMustBeValidPriceOr0", resourceCulture);
            }
        }
        
        public static string Res_TheServerDoesNotHoldAPositionAtPresentThisStrategyHasBeen {
            get {
                return ResourceManager.GetString("Res_TheServerDoesNotHoldAPositionAtPresentThisStrategyHasBeen", resourceCulture);
            }
        }
        
        public static string Res_TheShortAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeen {
            get {
                return ResourceManager.GetString("Res_TheShortAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeen", resourceCulture);
            }
        }
        
        public static string Res_TheShortAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized {
            get {
                return ResourceManager.GetString("Res_TheShortAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized", resourceCulture);
            }
        }
        
        public static string Res_TheShortStockAcctError {
            get {
                return ResourceManager.GetString("Res_TheShortStockAcctError", resourceCulture);
            }
        }
        
        public static string Res_TheSingleDelegationQuantityMustBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheSingleDelegationQuantityMustBeGreaterThan0", resourceCulture);
            }
        }
        
        public static string Res_TheSourceCodeContentOfThePolicyHasBeenModifiedWhichIs {
            get {
                return ResourceManager.GetString("Res_TheSourceCodeContentOfThePolicyHasBeenModifiedWhichIs", resourceCulture);
            }
        }
        
        public static string Res_TheSourceOfTheReturnContractIsInconsistentWithTheSelectedPositionType {
            get {
                return ResourceManager.GetString("Res_TheSourceOfTheReturnContractIsInconsistentWithTheSelectedPositionType", resourceCulture);
            }
        }
        
        public static string Res_TheSpecifiedAmountDelegationMethodIsNotSupported {
            get {
                return ResourceManager.GetString("Res_TheSpecifiedAmountDelegationMethodIsNotSupported", resourceCulture);
            }
        }
        
        public static string Res_TheSpecifiedAmountMethodCannotBeUsedForPriceSplittingEntrustment {
            get {
                return ResourceManager.GetString("Res_TheSpecifiedAmountMethodCannotBeUsedForPriceSplittingEntrustment", resourceCulture);
            }
        }
        
        public static string Res_TheSpecifiedAmountMethodCannotBeUsedForSplitOrder {
            get {
                return ResourceManager.GetString("Res_TheSpecifiedAmountMethodCannotBeUsedForSplitOrder", resourceCulture);
            }
        }
        
        public static string Res_TheSpecifiedFileDoesNotExist {
            get {
                return ResourceManager.GetString("Res_TheSpecifiedFileDoesNotExist", resourceCulture);
            }
        }
        
        public static string Res_TheStandHasBeenReached {
            get {
                return ResourceManager.GetString("Res_TheStandHasBeenReached", resourceCulture);
            }
        }
        
        public static string Res_TheStartDateMustBeBeforeTheEndDate {
            get {
                return ResourceManager.GetString("Res_TheStartDateMustBeBeforeTheEndDate", resourceCulture);
            }
        }
        
        public static string Res_TheStartDateMustBeBeforeTheExpirationDate {
            get {
                return ResourceManager.GetString("Res_TheStartDateMustBeBeforeTheExpirationDate", resourceCulture);
            }
        }
        
        public static string Res_TheStartingPriceOfTheLineTheTwoPricesShouldBeEqualToMaintain {
            get {
                return ResourceManager.GetString("Res_TheStartingPriceOfTheLineTheTwoPricesShouldBeEqualToMaintain", resourceCulture);
            }
        }
        
        public static string Res_TheStartingTimeSetForTheAlgorithmIsBeijingTime {
            get {
                return ResourceManager.GetString("Res_TheStartingTimeSetForTheAlgorithmIsBeijingTime", resourceCulture);
            }
        }
        
        public static string Res_TheStartTimeAndEndTimeMustBeTheSameAsTheDayTimeOrNightTimeAndThe {
            get {
                return ResourceManager.GetString("Res_TheStartTimeAndEndTimeMustBeTheSameAsTheDayTimeOrNightTimeAndThe", resourceCulture);
            }
        }
        
        public static string Res_TheStartTimeCannotBeGreaterThanTheEndTime {
            get {
                return ResourceManager.GetString("Res_TheStartTimeCannotBeGreaterThanTheEndTime", resourceCulture);
            }
        }
        
        public static string Res_TheStartTimeCannotBeLaterThanTheEndTime {
            get {
                return ResourceManager.GetString("Res_TheStartTimeCannotBeLaterThanTheEndTime", resourceCulture);
            }
        }
        
        public static string Res_TheStatisticalInformationOfDTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfDTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        public static string Res_TheStatisticalInformationOfFTT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfFTT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        public static string Res_TheStatisticalInformationOfGXPair3AutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfGXPair3AutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        public static string Res_TheStatisticalInformationOfHJT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfHJT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        public static string Res_TheStatisticalInformationOfHXSTableT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfHXSTableT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        public static string Res_TheStatisticalInformationOfHXT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfHXT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        public static string Res_TheStatisticalInformationOfJGT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfJGT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        public static string Res_TheStatisticalInformationOfKFGYPlusT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfKFGYPlusT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        public static string Res_TheStatisticalInformationOfKFGYT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfKFGYT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        public static string Res_TheStatisticalInformationOfKFPlusT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfKFPlusT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
    }
}
