namespace System {
    public partial class Ui_zh_Hans {

        public static string Res_TheAlgorithmDoesNotSupportPlacingOrdersAccordingToTheTarget {
            get {
                return ResourceManager.GetString("Res_TheAlgorithmDoesNotSupportPlacingOrdersAccordingToTheTarget", resourceCulture);
            }
        }

        public static string Res_TheAlgorithmHasBeenStartedPleaseCheckTheExecutionOfTheAlgorithm {
            get {
                return ResourceManager.GetString("Res_TheAlgorithmHasBeenStartedPleaseCheckTheExecutionOfTheAlgorithm", resourceCulture);
            }
        }

        public static string Res_TheAlgorithmIsNotAuthorized {
            get {
                return ResourceManager.GetString("Res_TheAlgorithmIsNotAuthorized", resourceCulture);
            }
        }

        public static string Res_TheAmountToBeMonitioredShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheAmountToBeMonitioredShouldBeGreaterThan0", resourceCulture);
            }
        }

        public static string Res_TheArbitrageInstanceOfTheSameETFTargetIsInOperationPleaseDoNot {
            get {
                return ResourceManager.GetString("Res_TheArbitrageInstanceOfTheSameETFTargetIsInOperationPleaseDoNot", resourceCulture);
            }
        }

        public static string Res_TheAutomaticUpdateSettingsAreMissingPleaseDownloadAndInstallThe {
            get {
                return ResourceManager.GetString("Res_TheAutomaticUpdateSettingsAreMissingPleaseDownloadAndInstallThe", resourceCulture);
            }
        }

        public static string Res_TheAutoportfolioDirectoryIsLocatedInTheFolderWhereTheProgramIs {
            get {
                return ResourceManager.GetString("Res_TheAutoportfolioDirectoryIsLocatedInTheFolderWhereTheProgramIs", resourceCulture);
            }
        }

        public static string Res_TheaximumTransactionQuantityOrAmountMustBeSelected {
            get {
                return ResourceManager.GetString("Res_TheaximumTransactionQuantityOrAmountMustBeSelected", resourceCulture);
            }
        }

        public static string Res_TheBestFiveRealTimeTradingAndTheRemainingLimitPrice {
            get {
                return ResourceManager.GetString("Res_TheBestFiveRealTimeTradingAndTheRemainingLimitPrice", resourceCulture);
            }
        }

        public static string Res_TheBestFiveRealTimeTradingSurplusCancellation {
            get {
                return ResourceManager.GetString("Res_TheBestFiveRealTimeTradingSurplusCancellation", resourceCulture);
            }
        }

        public static string Res_TheBestPriceOfCounterparties {
            get {
                return ResourceManager.GetString("Res_TheBestPriceOfCounterparties", resourceCulture);
            }
        }

        public static string Res_TheBlacklistOfTheServerMayBeInAnIncorrectStatePleaseMakeSureThe {
            get {
                return ResourceManager.GetString("Res_TheBlacklistOfTheServerMayBeInAnIncorrectStatePleaseMakeSureThe", resourceCulture);
            }
        }

        public static string Res_TheCalculatedTargetQuantityOfEntrustmentIs0AndItIsNotNecessaryTo {
            get {
                return ResourceManager.GetString("Res_TheCalculatedTargetQuantityOfEntrustmentIs0AndItIsNotNecessaryTo", resourceCulture);
            }
        }

        public static string Res_TheCalculationOfExpectedProfitWhetherToSubtractTransactionCosts {
            get {
                return ResourceManager.GetString("Res_TheCalculationOfExpectedProfitWhetherToSubtractTransactionCosts", resourceCulture);
            }
        }

        public static string Res_TheCallAndPutMustBeTheSameUnderlyingOption {
            get {
                return ResourceManager.GetString("Res_TheCallAndPutMustBeTheSameUnderlyingOption", resourceCulture);
            }
        }

        public static string Res_TheClientDidNotApplyForALiquidationOrder {
            get {
                return ResourceManager.GetString("Res_TheClientDidNotApplyForALiquidationOrder", resourceCulture);
            }
        }

        public static string Res_TheClosingPriceOfYesterdayYesterdayClosingPriceIsTheOpeningPrice {
            get {
                return ResourceManager.GetString("Res_TheClosingPriceOfYesterdayYesterdayClosingPriceIsTheOpeningPrice", resourceCulture);
            }
        }

        public static string Res_TheCombinationContentOfTheFileIsWrong {
            get {
                return ResourceManager.GetString("Res_TheCombinationContentOfTheFileIsWrong", resourceCulture);
            }
        }

        public static string Res_TheCombinationMemberAlreadyExistsAndCannotBeAdded {
            get {
                return ResourceManager.GetString("Res_TheCombinationMemberAlreadyExistsAndCannotBeAdded", resourceCulture);
            }
        }

        public static string Res_TheCommissionAmountExceeds {
            get {
                return ResourceManager.GetString("Res_TheCommissionAmountExceeds", resourceCulture);
            }
        }

        public static string Res_TheCommissionOfCashBondRepaymentWasSubmittedSuccessfully {
            get {
                return ResourceManager.GetString("Res_TheCommissionOfCashBondRepaymentWasSubmittedSuccessfully", resourceCulture);
            }
        }

        public static string Res_TheCommissionPriceShouldBeGreaterThan0AndItShouldBeTheMinimum {
            get {
                return ResourceManager.GetString("Res_TheCommissionPriceShouldBeGreaterThan0AndItShouldBeTheMinimum", resourceCulture);
            }
        }

        public static string Res_TheCommissionPriceShouldBeTheMinimum {
            get {
                return ResourceManager.GetString("Res_TheCommissionPriceShouldBeTheMinimum", resourceCulture);
            }
        }

        public static string Res_TheCommissionWillStartBackhandTransactionMonitoringAfterThe {
            get {
                return ResourceManager.GetString("Res_TheCommissionWillStartBackhandTransactionMonitoringAfterThe", resourceCulture);
            }
        }

        public static string Res_TheContainerHasNotBeenAdded {
            get {
                return ResourceManager.GetString("Res_TheContainerHasNotBeenAdded", resourceCulture);
            }
        }

        public static string Res_TheContractDoesNotHaveAWhitelistForTheSubject {
            get {
                return ResourceManager.GetString("Res_TheContractDoesNotHaveAWhitelistForTheSubject", resourceCulture);
            }
        }

        public static string Res_TheContractDoesNotHaveTradingAuthorizationForTheSubject {
            get {
                return ResourceManager.GetString("Res_TheContractDoesNotHaveTradingAuthorizationForTheSubject", resourceCulture);
            }
        }

        public static string Res_TheContractHasExpired {
            get {
                return ResourceManager.GetString("Res_TheContractHasExpired", resourceCulture);
            }
        }

        public static string Res_TheContractListForThisAccountIsEmpty {
            get {
                return ResourceManager.GetString("Res_TheContractListForThisAccountIsEmpty", resourceCulture);
            }
        }

        public static string Res_TheCorrespondingPriceIsEmptyOrInvalid {
            get {
                return ResourceManager.GetString("Res_TheCorrespondingPriceIsEmptyOrInvalid", resourceCulture);
            }
        }

        public static string Res_TheCorrespondingQuantityMustBeAnInteger {
            get {
                return ResourceManager.GetString("Res_TheCorrespondingQuantityMustBeAnInteger", resourceCulture);
            }
        }

        public static string Res_TheCurrentArbitrageStatusIsNotAccuratePleaseTryAgainLater {
            get {
                return ResourceManager.GetString("Res_TheCurrentArbitrageStatusIsNotAccuratePleaseTryAgainLater", resourceCulture);
            }
        }

        public static string Res_TheCurrentConnectionHasBeenTerminatedPleaseLogInAgain {
            get {
                return ResourceManager.GetString("Res_TheCurrentConnectionHasBeenTerminatedPleaseLogInAgain", resourceCulture);
            }
        }

        public static string Res_TheCurrentInputPriceIsHigherThanTheLatestPrice {
            get {
                return ResourceManager.GetString("Res_TheCurrentInputPriceIsHigherThanTheLatestPrice", resourceCulture);
            }
        }

        public static string Res_TheCurrentNumberOfBasketsToBePurchasedIsInsufficientIfTheData {
            get {
                return ResourceManager.GetString("Res_TheCurrentNumberOfBasketsToBePurchasedIsInsufficientIfTheData", resourceCulture);
            }
        }

        public static string Res_TheCurrentOrderAmountIs {
            get {
                return ResourceManager.GetString("Res_TheCurrentOrderAmountIs", resourceCulture);
            }
        }

        public static string Res_TheCurrentOrderIsBasedOnHandsConfirmTheSubmission {
            get {
                return ResourceManager.GetString("Res_TheCurrentOrderIsBasedOnHandsConfirmTheSubmission", resourceCulture);
            }
        }

        public static string Res_TheCurrentOrderQuantityIs {
            get {
                return ResourceManager.GetString("Res_TheCurrentOrderQuantityIs", resourceCulture);
            }
        }

        public static string Res_TheCurrentProfitAndLossAreClose {
            get {
                return ResourceManager.GetString("Res_TheCurrentProfitAndLossAreClose", resourceCulture);
            }
        }

        public static string Res_TheCurrentTargetAmountIs {
            get {
                return ResourceManager.GetString("Res_TheCurrentTargetAmountIs", resourceCulture);
            }
        }

        public static string Res_TheCurrentTargetQuantityIs {
            get {
                return ResourceManager.GetString("Res_TheCurrentTargetQuantityIs", resourceCulture);
            }
        }

        public static string Res_TheCursorSwitchesToTheCodeBox {
            get {
                return ResourceManager.GetString("Res_TheCursorSwitchesToTheCodeBox", resourceCulture);
            }
        }

        public static string Res_TheCursorSwitchesToThePriceBox {
            get {
                return ResourceManager.GetString("Res_TheCursorSwitchesToThePriceBox", resourceCulture);
            }
        }

        public static string Res_TheCursorSwitchesToTheQuantityBox {
            get {
                return ResourceManager.GetString("Res_TheCursorSwitchesToTheQuantityBox", resourceCulture);
            }
        }

        public static string Res_TheDeclaredQuantityIs0 {
            get {
                return ResourceManager.GetString("Res_TheDeclaredQuantityIs0", resourceCulture);
            }
        }

        public static string Res_TheDefaultParametersAreSetSuccessfully {
            get {
                return ResourceManager.GetString("Res_TheDefaultParametersAreSetSuccessfully", resourceCulture);
            }
        }

        public static string Res_TheDefaultParametersHaveBeenSetWhetherToApplyDefaultParametersTo {
            get {
                return ResourceManager.GetString("Res_TheDefaultParametersHaveBeenSetWhetherToApplyDefaultParametersTo", resourceCulture);
            }
        }

        public static string Res_TheDefaultTimeIsSavedSuccessfullyTheDefaultTimeWillBeLoaded {
            get {
                return ResourceManager.GetString("Res_TheDefaultTimeIsSavedSuccessfullyTheDefaultTimeWillBeLoaded", resourceCulture);
            }
        }

        public static string Res_TheDetectionIsCompleteIfTheLoginProcessPromptsOtherErrorsSuchAs {
            get {
                return ResourceManager.GetString("Res_TheDetectionIsCompleteIfTheLoginProcessPromptsOtherErrorsSuchAs", resourceCulture);
            }
        }

        public static string Res_TheEffectivePriceRangeOfTheStockInTheContinuousBiddingStageOfThe {
            get {
                return ResourceManager.GetString("Res_TheEffectivePriceRangeOfTheStockInTheContinuousBiddingStageOfThe", resourceCulture);
            }
        }

        public static string Res_TheEffectiveTimeShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheEffectiveTimeShouldBeGreaterThan0", resourceCulture);
            }
        }

        public static string Res_TheEndingPriceIsHigherThanTheStartingPrice {
            get {
                return ResourceManager.GetString("Res_TheEndingPriceIsHigherThanTheStartingPrice", resourceCulture);
            }
        }

        public static string Res_TheEndPriceOfTheLineIsLessThanTheStartPriceTheEndPriceMustBe {
            get {
                return ResourceManager.GetString("Res_TheEndPriceOfTheLineIsLessThanTheStartPriceTheEndPriceMustBe", resourceCulture);
            }
        }

        public static string Res_TheEndTimeCannotBeLaterThan1455 {
            get {
                return ResourceManager.GetString("Res_TheEndTimeCannotBeLaterThan1455", resourceCulture);
            }
        }

        public static string Res_TheEndTimeShouldBe15MinutesLaterThanTheStartTime {
            get {
                return ResourceManager.GetString("Res_TheEndTimeShouldBe15MinutesLaterThanTheStartTime", resourceCulture);
            }
        }

        public static string Res_TheEnteredFuturesVarietyDoesNotExist {
            get {
                return ResourceManager.GetString("Res_TheEnteredFuturesVarietyDoesNotExist", resourceCulture);
            }
        }

        public static string Res_TheEstimatedSizeExceedsTheUpperLimit {
            get {
                return ResourceManager.GetString("Res_TheEstimatedSizeExceedsTheUpperLimit", resourceCulture);
            }
        }

        public static string Res_TheEstimatedTotalAmountExceeds {
            get {
                return ResourceManager.GetString("Res_TheEstimatedTotalAmountExceeds", resourceCulture);
            }
        }

        public static string Res_TheEstimatedTotalAmountExceedsWhenTheTransactionVolumeOr {
            get {
                return ResourceManager.GetString("Res_TheEstimatedTotalAmountExceedsWhenTheTransactionVolumeOr", resourceCulture);
            }
        }

        public static string Res_TheExerciseDateIs {
            get {
                return ResourceManager.GetString("Res_TheExerciseDateIs", resourceCulture);
            }
        }

        public static string Res_TheExercisePriceIsTheSame {
            get {
                return ResourceManager.GetString("Res_TheExercisePriceIsTheSame", resourceCulture);
            }
        }

        public static string Res_TheExerciseQuantityShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheExerciseQuantityShouldBeGreaterThan0", resourceCulture);
            }
        }

        public static string Res_TheExhibitionIsExpectedToStart {
            get {
                return ResourceManager.GetString("Res_TheExhibitionIsExpectedToStart", resourceCulture);
            }
        }

        public static string Res_TheFallingAmountShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheFallingAmountShouldBeGreaterThan0", resourceCulture);
            }
        }

        public static string Res_TheFileOfAvailableQuantityCanBeUsedForStockBorrowingMustBeDBF {
            get {
                return ResourceManager.GetString("Res_TheFileOfAvailableQuantityCanBeUsedForStockBorrowingMustBeDBF", resourceCulture);
            }
        }

        public static string Res_TheFileOfSecuImpawnAmtMustBeDBF {
            get {
                return ResourceManager.GetString("Res_TheFileOfSecuImpawnAmtMustBeDBF", resourceCulture);
            }
        }

        public static string Res_TheFirst {
            get {
                return ResourceManager.GetString("Res_TheFirst", resourceCulture);
            }
        }

        public static string Res_TheFlowRateIsTooFastExceeding {
            get {
                return ResourceManager.GetString("Res_TheFlowRateIsTooFastExceeding", resourceCulture);
            }
        }

        public static string Res_TheFlowRateOfStartupStrategyIsTooFastExceeding {
            get {
                return ResourceManager.GetString("Res_TheFlowRateOfStartupStrategyIsTooFastExceeding", resourceCulture);
            }
        }

        public static string Res_TheFollowingAccountIsNotLoggedIn {
            get {
                return ResourceManager.GetString("Res_TheFollowingAccountIsNotLoggedIn", resourceCulture);
            }
        }

        public static string Res_TheFollowingAccountIsNotTheTargetAccountTypeAndCannotBeTraded {
            get {
                return ResourceManager.GetString("Res_TheFollowingAccountIsNotTheTargetAccountTypeAndCannotBeTraded", resourceCulture);
            }
        }

        public static string Res_TheFollowingAreFoundInTheInstructionFile {
            get {
                return ResourceManager.GetString("Res_TheFollowingAreFoundInTheInstructionFile", resourceCulture);
            }
        }

        public static string Res_TheFollowingCodeIsWrongPleaseCheck {
            get {
                return ResourceManager.GetString("Res_TheFollowingCodeIsWrongPleaseCheck", resourceCulture);
            }
        }

        public static string Res_TheFollowingContractIsNotLoggedInBecauseItDoesNotBelongToThe {
            get {
                return ResourceManager.GetString("Res_TheFollowingContractIsNotLoggedInBecauseItDoesNotBelongToThe", resourceCulture);
            }
        }

        public static string Res_TheFollowingContractsFailedToLogIn {
            get {
                return ResourceManager.GetString("Res_TheFollowingContractsFailedToLogIn", resourceCulture);
            }
        }

        public static string Res_TheFollowingIsFoundInTheDirectiveFileDirectory {
            get {
                return ResourceManager.GetString("Res_TheFollowingIsFoundInTheDirectiveFileDirectory", resourceCulture);
            }
        }

        public static string Res_TheFollowingMayBeOrdersUnderAlgorithmsOrStrategiesDueToAbnormal {
            get {
                return ResourceManager.GetString("Res_TheFollowingMayBeOrdersUnderAlgorithmsOrStrategiesDueToAbnormal", resourceCulture);
            }
        }

        public static string Res_TheFollowingParameterNamesAreIncorrect {
            get {
                return ResourceManager.GetString("Res_TheFollowingParameterNamesAreIncorrect", resourceCulture);
            }
        }

        public static string Res_TheFollowingParametersAreNotRecognized {
            get {
                return ResourceManager.GetString("Res_TheFollowingParametersAreNotRecognized", resourceCulture);
            }
        }

        public static string Res_TheFollowingParameterValuesAreNotValidValues {
            get {
                return ResourceManager.GetString("Res_TheFollowingParameterValuesAreNotValidValues", resourceCulture);
            }
        }

        public static string Res_TheFollowingProportionMustBeGreaterThan0AndLessThanOrEqualTo1 {
            get {
                return ResourceManager.GetString("Res_TheFollowingProportionMustBeGreaterThan0AndLessThanOrEqualTo1", resourceCulture);
            }
        }

        public static string Res_TheFollowingRequiredParametersAreMissing {
            get {
                return ResourceManager.GetString("Res_TheFollowingRequiredParametersAreMissing", resourceCulture);
            }
        }

        public static string Res_TheFollowingStocks {
            get {
                return ResourceManager.GetString("Res_TheFollowingStocks", resourceCulture);
            }
        }

        public static string Res_TheFormatOfIsIncorrectPleaseReEnter {
            get {
                return ResourceManager.GetString("Res_TheFormatOfIsIncorrectPleaseReEnter", resourceCulture);
            }
        }

        public static string Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnel {
            get {
                return ResourceManager.GetString("Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnel", resourceCulture);
            }
        }

        public static string Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnelTo {
            get {
                return ResourceManager.GetString("Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnelTo", resourceCulture);
            }
        }

        public static string Res_TheFundAccountMustBeAnSELREVEXCreditAccount {
            get {
                return ResourceManager.GetString("Res_TheFundAccountMustBeAnSELREVEXCreditAccount", resourceCulture);
            }
        }

        public static string Res_TheGroupName {
            get {
                return ResourceManager.GetString("Res_TheGroupName", resourceCulture);
            }
        }

        public static string Res_TheImpactOfAssetMarketValueIsTheLeast {
            get {
                return ResourceManager.GetString("Res_TheImpactOfAssetMarketValueIsTheLeast", resourceCulture);
            }
        }

        public static string Res_TheImportedListDataDoesNotMeetTheRequirementsMoreThan2000Entries {
            get {
                return ResourceManager.GetString("Res_TheImportedListDataDoesNotMeetTheRequirementsMoreThan2000Entries", resourceCulture);
            }
        }

        public static string Res_TheImportedListDataDoesNotMeetTheRequirementsMoreThan2500Entries {
            get {
                return ResourceManager.GetString("Res_TheImportedListDataDoesNotMeetTheRequirementsMoreThan2500Entries", resourceCulture);
            }
        }

        public static string Res_TheIncreaseExceedsTheSetMaximumCallbackValue {
            get {
                return ResourceManager.GetString("Res_TheIncreaseExceedsTheSetMaximumCallbackValue", resourceCulture);
            }
        }

        public static string Res_TheIncreaseShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheIncreaseShouldBeGreaterThan0", resourceCulture);
            }
        }

        public static string Res_TheIncreaseShouldBeGreaterThan0_ZhangFuChaoGuoYingGaiDaYu {
            get {
                return ResourceManager.GetString("Res_TheIncreaseShouldBeGreaterThan0_ZhangFuChaoGuoYingGaiDaYu", resourceCulture);
            }
        }

        public static string Res_TheInformationOfGridTradeAutomaticExportExecutionError {
            get {
                return ResourceManager.GetString("Res_TheInformationOfGridTradeAutomaticExportExecutionError", resourceCulture);
            }
        }

        public static string Res_TheInformationOfTheLineIsRepeatedThereCannotBeALineWithTheSame {
            get {
                return ResourceManager.GetString("Res_TheInformationOfTheLineIsRepeatedThereCannotBeALineWithTheSame", resourceCulture);
            }
        }

        public static string Res_TheInstructionIsNotReadOrThereIsAnErrorInstructionPleaseCheckThe {
            get {
                return ResourceManager.GetString("Res_TheInstructionIsNotReadOrThereIsAnErrorInstructionPleaseCheckThe", resourceCulture);
            }
        }

        public static string Res_TheIntervalTimeBetweenClickingOnBuyOrSellSectorsForETFSelfServiceEntrustmentIs {
            get {
                return ResourceManager.GetString("Res_TheIntervalTimeBetweenClickingOnBuyOrSellSectorsForETFSelfServiceEntrustmentIs", resourceCulture);
            }
        }

        public static string Res_TheLastCommissionDoesNotAutomaticallyCancelTheOrder {
            get {
                return ResourceManager.GetString("Res_TheLastCommissionDoesNotAutomaticallyCancelTheOrder", resourceCulture);
            }
        }

        public static string Res_TheLastOrderIsNotCancelled {
            get {
                return ResourceManager.GetString("Res_TheLastOrderIsNotCancelled", resourceCulture);
            }
        }

        public static string Res_TheLastPriceIsBelowHighestPrice {
            get {
                return ResourceManager.GetString("Res_TheLastPriceIsBelowHighestPrice", resourceCulture);
            }
        }

        public static string Res_TheLatestPriceFloatingUp1Tick {
            get {
                return ResourceManager.GetString("Res_TheLatestPriceFloatingUp1Tick", resourceCulture);
            }
        }

        public static string Res_TheLatestPriceFloatingUp2Ticks {
            get {
                return ResourceManager.GetString("Res_TheLatestPriceFloatingUp2Ticks", resourceCulture);
            }
        }

        public static string Res_TheLatestPriceFloatingUp3Ticks {
            get {
                return ResourceManager.GetString("Res_TheLatestPriceFloatingUp3Ticks", resourceCulture);
            }
        }

        public static string Res_TheLatestPriceIsUnderTheHighPriceYuanPoint0AndTheLatestPriceIs {
            get {
                return ResourceManager.GetString("Res_TheLatestPriceIsUnderTheHighPriceYuanPoint0AndTheLatestPriceIs", resourceCulture);
            }
        }

        public static string Res_TheLengthOfThePasswordShouldNotBeLessThan8DigitsAndAtLeast {
            get {
                return ResourceManager.GetString("Res_TheLengthOfThePasswordShouldNotBeLessThan8DigitsAndAtLeast", resourceCulture);
            }
        }

        public static string Res_TheLeverageIndexIParticipatedIn {
            get {
                return ResourceManager.GetString("Res_TheLeverageIndexIParticipatedIn", resourceCulture);
            }
        }

        public static string Res_TheLineHasADuplicateWithThePreviousLineAccountNumber {
            get {
                return ResourceManager.GetString("Res_TheLineHasADuplicateWithThePreviousLineAccountNumber", resourceCulture);
            }
        }

        public static string Res_TheLineHasTheSameAccountNumberAsThePreviousLine {
            get {
                return ResourceManager.GetString("Res_TheLineHasTheSameAccountNumberAsThePreviousLine", resourceCulture);
            }
        }

        public static string Res_TheListIsEmpty {
            get {
                return ResourceManager.GetString("Res_TheListIsEmpty", resourceCulture);
            }
        }

        public static string Res_TheListIsLoading_Ellipsis {
            get {
                return ResourceManager.GetString("Res_TheListIsLoading_Ellipsis", resourceCulture);
            }
        }

        public static string Res_TheListOfPolicyTypesIsAsFollows {
            get {
                return ResourceManager.GetString("Res_TheListOfPolicyTypesIsAsFollows", resourceCulture);
            }
        }

        public static string Res_TheLongAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized {
            get {
                return ResourceManager.GetString("Res_TheLongAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized", resourceCulture);
            }
        }

        public static string Res_TheLongStockAcctError {
            get {
                return ResourceManager.GetString("Res_TheLongStockAcctError", resourceCulture);
            }
        }

        public static string Res_TheLowerLimitCannotExceedTheUpperLimit {
            get {
                return ResourceManager.GetString("Res_TheLowerLimitCannotExceedTheUpperLimit", resourceCulture);
            }
        }

        public static string Res_Thelowerlimitofthegridcannotbegreaterthantheupperlimitofthegrid {
            get {
                return ResourceManager.GetString("Res_Thelowerlimitofthegridcannotbegreaterthantheupperlimitofthegrid", resourceCulture);
            }
        }

        public static string Res_TheMarketDoesNotSupportIt {
            get {
                return ResourceManager.GetString("Res_TheMarketDoesNotSupportIt", resourceCulture);
            }
        }

        public static string Res_TheMarketHasAccumulatedVWAPSinceTheBeginningOfTheAlgorithm {
            get {
                return ResourceManager.GetString("Res_TheMarketHasAccumulatedVWAPSinceTheBeginningOfTheAlgorithm", resourceCulture);
            }
        }

        public static string Res_TheMarketHasAccumulatedVWAPSinceTheBeginningOfTheDay {
            get {
                return ResourceManager.GetString("Res_TheMarketHasAccumulatedVWAPSinceTheBeginningOfTheDay", resourceCulture);
            }
        }

        public static string Res_TheMasterAccountIsTransferredToTheSubaccount {
            get {
                return ResourceManager.GetString("Res_TheMasterAccountIsTransferredToTheSubaccount", resourceCulture);
            }
        }

        public static string Res_TheMaximumAmountOfSecuritiesLending {
            get {
                return ResourceManager.GetString("Res_TheMaximumAmountOfSecuritiesLending", resourceCulture);
            }
        }

        public static string Res_TheMaximumAmountOfSingleDelegationIsNotValidValueThisSettingWill {
            get {
                return ResourceManager.GetString("Res_TheMaximumAmountOfSingleDelegationIsNotValidValueThisSettingWill", resourceCulture);
            }
        }

        public static string Res_TheMaximumAmountToBeConfirmedWhenPlacingAnOrderManuallyIsNotAValidValueThisSettingWillNotTakeEffectDoYouWantToContinue {
            get {
                return ResourceManager.GetString("Res_TheMaximumAmountToBeConfirmedWhenPlacingAnOrderManuallyIsNotAValidValueThisSettingWillNotTakeEffectDoYouWantToContinue", resourceCulture);
            }
        }

        public static string Res_TheMaximumNumberOfCommissionsShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheMaximumNumberOfCommissionsShouldBeGreaterThan0", resourceCulture);
            }
        }

        public static string Res_TheMaximumNumberOfCompensationWithdrawalIsAnIntegerAndCannotExceed5 {
            get {
                return ResourceManager.GetString("Res_TheMaximumNumberOfCompensationWithdrawalIsAnIntegerAndCannotExceed5", resourceCulture);
            }
        }

        public static string Res_TheMaximumNumberOfSingleDelegationIsNotValidIntegerThisSetting {
            get {
                return ResourceManager.GetString("Res_TheMaximumNumberOfSingleDelegationIsNotValidIntegerThisSetting", resourceCulture);
            }
        }

        public static string Res_TheMaximumNumberOfSplitOrdersCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_TheMaximumNumberOfSplitOrdersCannotBeEmpty", resourceCulture);
            }
        }

        public static string Res_TheMaximumOffsetQuantityMustBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheMaximumOffsetQuantityMustBeGreaterThan0", resourceCulture);
            }
        }

        public static string Res_TheMaximumOffsetQuantityMustBeGreaterThanOrEqualTo0 {
            get {
                return ResourceManager.GetString("Res_TheMaximumOffsetQuantityMustBeGreaterThanOrEqualTo0", resourceCulture);
            }
        }

        public static string Res_TheMaximumPurchaseQuantityMustBeGreaterThanOrEqualTo0 {
            get {
                return ResourceManager.GetString("Res_TheMaximumPurchaseQuantityMustBeGreaterThanOrEqualTo0", resourceCulture);
            }
        }

        public static string Res_TheMaximumQuantityOfBacktestInstanceCanBeAddedIs10 {
            get {
                return ResourceManager.GetString("Res_TheMaximumQuantityOfBacktestInstanceCanBeAddedIs10", resourceCulture);
            }
        }

        public static string Res_TheMaximumQuantityOfStrategyInstanceCanBeAddedIs50 {
            get {
                return ResourceManager.GetString("Res_TheMaximumQuantityOfStrategyInstanceCanBeAddedIs50", resourceCulture);
            }
        }

        public static string Res_TheMaximumQuantityToBeConfirmedWhenPlacingAnOrderManuallyIsNotAValidIntegerThisSettingWillNotTakeEffectDoYouWantToContinue {
            get {
                return ResourceManager.GetString("Res_TheMaximumQuantityToBeConfirmedWhenPlacingAnOrderManuallyIsNotAValidIntegerThisSettingWillNotTakeEffectDoYouWantToContinue", resourceCulture);
            }
        }

        public static string Res_TheMaximumSingleCommissionLimitIsBasedOnTheProportionOfTheNumberOfBottomPositions {
            get {
                return ResourceManager.GetString("Res_TheMaximumSingleCommissionLimitIsBasedOnTheProportionOfTheNumberOfBottomPositions", resourceCulture);
            }
        }

        public static string Res_TheMaximumWithdrawalTimesOfBuyingParametersCannotBeGreaterThan5 {
            get {
                return ResourceManager.GetString("Res_TheMaximumWithdrawalTimesOfBuyingParametersCannotBeGreaterThan5", resourceCulture);
            }
        }

        public static string Res_TheMaximumWithdrawalTimesOfSellingParametersCannotBeGreaterThan5 {
            get {
                return ResourceManager.GetString("Res_TheMaximumWithdrawalTimesOfSellingParametersCannotBeGreaterThan5", resourceCulture);
            }
        }

        public static string Res_TheMethodOfSettingTheTargetPositionQuantityIsOnlySuitableFor {
            get {
                return ResourceManager.GetString("Res_TheMethodOfSettingTheTargetPositionQuantityIsOnlySuitableFor", resourceCulture);
            }
        }
    }
}
