public partial class UiStrings {

    public static string Res_AfterAddingTagsToAlgorithmStrategiesOrOrdersTheyCanBeAggregatedAccordingToTheTags => ResourceManager.GetString("Res_AfterAddingTagsToAlgorithmStrategiesOrOrdersTheyCanBeAggregatedAccordingToTheTags", resourceCulture);

    public static string Res_AfterCheckingThisBoxTheConstituentStockWillBeRetainedAndWillNot => ResourceManager.GetString("Res_AfterCheckingThisBoxTheConstituentStockWillBeRetainedAndWillNot", resourceCulture);

    public static string Res_AfterClosingTheConfirmationPromptTheOperationShortcutKeyWill => ResourceManager.GetString("Res_AfterClosingTheConfirmationPromptTheOperationShortcutKeyWill", resourceCulture);

    public static string Res_AfterConfirmingThatTheTargetPositionInformationIsCorrectClickNext => ResourceManager.GetString("Res_AfterConfirmingThatTheTargetPositionInformationIsCorrectClickNext", resourceCulture);

    public static string Res_AfterDeductingTheAmountOfOrders => ResourceManager.GetString("Res_AfterDeductingTheAmountOfOrders", resourceCulture);

    public static string Res_AfterDeductingTheAmountOfTransactionsAndOrdersTheRemainingTarget => ResourceManager.GetString("Res_AfterDeductingTheAmountOfTransactionsAndOrdersTheRemainingTarget", resourceCulture);

    public static string Res_AfterHoursFixedPriceTradingMustBeScienceAndTechnologyInnovation => ResourceManager.GetString("Res_AfterHoursFixedPriceTradingMustBeScienceAndTechnologyInnovation", resourceCulture);

    public static string Res_AfterhoursFixedriceTradingIsNotSupportThisAcctType => ResourceManager.GetString("Res_AfterhoursFixedriceTradingIsNotSupportThisAcctType", resourceCulture);

    public static string Res_AfterSelectingTargetInTheIncreaseListPressF1ToStartFollowUpBy => ResourceManager.GetString("Res_AfterSelectingTargetInTheIncreaseListPressF1ToStartFollowUpBy", resourceCulture);

    public static string Res_AfterThatClearTheWarehouseAndSellIt => ResourceManager.GetString("Res_AfterThatClearTheWarehouseAndSellIt", resourceCulture);

    public static string Res_AfterTheOrderMonitoringIsCancelledTheBackhandTransactionOfThe => ResourceManager.GetString("Res_AfterTheOrderMonitoringIsCancelledTheBackhandTransactionOfThe", resourceCulture);

    public static string Res_AggressiveLevelTips => ResourceManager.GetString("Res_AggressiveLevelTips", resourceCulture);

    public static string Res_Agree => ResourceManager.GetString("Res_Agree", resourceCulture);

    public static string Res_Agree1 => ResourceManager.GetString("Res_Agree1", resourceCulture);

    public static string Res_AgreedDate => ResourceManager.GetString("Res_AgreedDate", resourceCulture);

    public static string Res_AgreedFeesToBeRepaid => ResourceManager.GetString("Res_AgreedFeesToBeRepaid", resourceCulture);

    public static string Res_AgreedFinancingExtension => ResourceManager.GetString("Res_AgreedFinancingExtension", resourceCulture);

    public static string Res_AgreedFinancingSettlement => ResourceManager.GetString("Res_AgreedFinancingSettlement", resourceCulture);

    public static string Res_AgreedMargin => ResourceManager.GetString("Res_AgreedMargin", resourceCulture);

    public static string Res_AgreedMarginPrice => ResourceManager.GetString("Res_AgreedMarginPrice", resourceCulture);

    public static string Res_AgreedPeriod => ResourceManager.GetString("Res_AgreedPeriod", resourceCulture);

    public static string Res_AgreedQuantity => ResourceManager.GetString("Res_AgreedQuantity", resourceCulture);

    public static string Res_AgreedQuantity_KeYueDingShuLiang => ResourceManager.GetString("Res_AgreedQuantity_KeYueDingShuLiang", resourceCulture);

    public static string Res_AgreedSecuritiesLending => ResourceManager.GetString("Res_AgreedSecuritiesLending", resourceCulture);

    public static string Res_AgreedSecuritiesLendingContract => ResourceManager.GetString("Res_AgreedSecuritiesLendingContract", resourceCulture);

    public static string Res_AgreedSecuritiesLendingExtension => ResourceManager.GetString("Res_AgreedSecuritiesLendingExtension", resourceCulture);

    public static string Res_AgreedSecuritiesLendingRate => ResourceManager.GetString("Res_AgreedSecuritiesLendingRate", resourceCulture);

    public static string Res_AgreedSecuritiesLendingRightsAndInterests => ResourceManager.GetString("Res_AgreedSecuritiesLendingRightsAndInterests", resourceCulture);

    public static string Res_AgreedSerialNumber => ResourceManager.GetString("Res_AgreedSerialNumber", resourceCulture);

    public static string Res_AgreedShareInformation => ResourceManager.GetString("Res_AgreedShareInformation", resourceCulture);

    public static string Res_AgreedTotalAmountOfSecuritiesLending => ResourceManager.GetString("Res_AgreedTotalAmountOfSecuritiesLending", resourceCulture);

    public static string Res_AgreeExtension => ResourceManager.GetString("Res_AgreeExtension", resourceCulture);

    public static string Res_AgreeExtensionConfirmTip => ResourceManager.GetString("Res_AgreeExtensionConfirmTip", resourceCulture);

    public static string Res_AgreeMarginSubmitConfirm => ResourceManager.GetString("Res_AgreeMarginSubmitConfirm", resourceCulture);

    public static string Res_AgreementNumber => ResourceManager.GetString("Res_AgreementNumber", resourceCulture);

    public static string Res_AgreementType => ResourceManager.GetString("Res_AgreementType", resourceCulture);

    public static string Res_AgreeToEntrustCancellation => ResourceManager.GetString("Res_AgreeToEntrustCancellation", resourceCulture);

    public static string Res_AirExchange => ResourceManager.GetString("Res_AirExchange", resourceCulture);

    public static string Res_AKindOfFractionalShares => ResourceManager.GetString("Res_AKindOfFractionalShares", resourceCulture);

    public static string Res_Alert => ResourceManager.GetString("Res_Alert", resourceCulture);

    public static string Res_AlertPlaceOrder => ResourceManager.GetString("Res_AlertPlaceOrder", resourceCulture);

    public static string Res_AlertThresholdRatioShouldBeGreaterThan0 => ResourceManager.GetString("Res_AlertThresholdRatioShouldBeGreaterThan0", resourceCulture);

    public static string Res_Algo => ResourceManager.GetString("Res_Algo", resourceCulture);

    public static string Res_Algocapacitycannotbeempty => ResourceManager.GetString("Res_Algocapacitycannotbeempty", resourceCulture);

    public static string Res_Algocapacityissetincorrectly => ResourceManager.GetString("Res_Algocapacityissetincorrectly", resourceCulture);

    public static string Res_Algocapacityissetincorrectlyshouldbeequaltothetargetvolume => ResourceManager.GetString("Res_Algocapacityissetincorrectlyshouldbeequaltothetargetvolume", resourceCulture);

    public static string Res_AlgoidOfUnknownType => ResourceManager.GetString("Res_AlgoidOfUnknownType", resourceCulture);

    public static string Res_AlgoInstance => ResourceManager.GetString("Res_AlgoInstance", resourceCulture);

    public static string Res_AlgoOrder => ResourceManager.GetString("Res_AlgoOrder", resourceCulture);

    public static string Res_AlgoOrderList => ResourceManager.GetString("Res_AlgoOrderList", resourceCulture);

    public static string Res_AlgoOrders => ResourceManager.GetString("Res_AlgoOrders", resourceCulture);

    public static string Res_AlgoOrderStrategyAndOrderDataIsImportedAlready => ResourceManager.GetString("Res_AlgoOrderStrategyAndOrderDataIsImportedAlready", resourceCulture);

    public static string Res_AlgorithmAlarm => ResourceManager.GetString("Res_AlgorithmAlarm", resourceCulture);

    public static string Res_AlgorithmAlarmInformation => ResourceManager.GetString("Res_AlgorithmAlarmInformation", resourceCulture);

    public static string Res_AlgorithmFailedToStart => ResourceManager.GetString("Res_AlgorithmFailedToStart", resourceCulture);

    public static string Res_AlgorithmicTrading => ResourceManager.GetString("Res_AlgorithmicTrading", resourceCulture);

    public static string Res_AlgorithmicTransactionsAreOnlyApplicableToFixEqdAccount => ResourceManager.GetString("Res_AlgorithmicTransactionsAreOnlyApplicableToFixEqdAccount", resourceCulture);

    public static string Res_AlgorithmID => ResourceManager.GetString("Res_AlgorithmID", resourceCulture);

    public static string Res_AlgorithmInstruction => ResourceManager.GetString("Res_AlgorithmInstruction", resourceCulture);

    public static string Res_AlgorithmNameCannotBeEmpty => ResourceManager.GetString("Res_AlgorithmNameCannotBeEmpty", resourceCulture);

    public static string Res_AlgorithmNameCannotBeEmptyPleaseEnterAlgotypeTwapAsFollows => ResourceManager.GetString("Res_AlgorithmNameCannotBeEmptyPleaseEnterAlgotypeTwapAsFollows", resourceCulture);

    public static string Res_algorithmsheets => ResourceManager.GetString("Res_algorithmsheets", resourceCulture);

    public static string Res_Algorithmsinglecapacity => ResourceManager.GetString("Res_Algorithmsinglecapacity", resourceCulture);

    public static string Res_AlgorithmStoppedAbnormally => ResourceManager.GetString("Res_AlgorithmStoppedAbnormally", resourceCulture);

    public static string Res_AlgorithmTransactionPreview => ResourceManager.GetString("Res_AlgorithmTransactionPreview", resourceCulture);

    public static string Res_AlgorithmVolume => ResourceManager.GetString("Res_AlgorithmVolume", resourceCulture);

    public static string Res_AlgorithmVWAP => ResourceManager.GetString("Res_AlgorithmVWAP", resourceCulture);

    public static string Res_AlgoType => ResourceManager.GetString("Res_AlgoType", resourceCulture);

    public static string Res_AlgoVolumeTip => ResourceManager.GetString("Res_AlgoVolumeTip", resourceCulture);

    public static string Res_All => ResourceManager.GetString("Res_All", resourceCulture);

    public static string Res_AllAboveCancel => ResourceManager.GetString("Res_AllAboveCancel", resourceCulture);

    public static string Res_AllAccount => ResourceManager.GetString("Res_AllAccount", resourceCulture);

    public static string Res_AllAccountHedging => ResourceManager.GetString("Res_AllAccountHedging", resourceCulture);

    public static string Res_AllBottomBins => ResourceManager.GetString("Res_AllBottomBins", resourceCulture);

    public static string Res_Allconfirmed => ResourceManager.GetString("Res_Allconfirmed", resourceCulture);

    public static string Res_AllGroupingTypesAreAlreadyAdded => ResourceManager.GetString("Res_AllGroupingTypesAreAlreadyAdded", resourceCulture);

    public static string Res_AllMonths => ResourceManager.GetString("Res_AllMonths", resourceCulture);

    public static string Res_Allocate => ResourceManager.GetString("Res_Allocate", resourceCulture);

    public static string Res_Allocated => ResourceManager.GetString("Res_Allocated", resourceCulture);

    public static string Res_AllocatedQuantity => ResourceManager.GetString("Res_AllocatedQuantity", resourceCulture);

    public static string Res_AllocatedUserID => ResourceManager.GetString("Res_AllocatedUserID", resourceCulture);

    public static string Res_AllocateFunds => ResourceManager.GetString("Res_AllocateFunds", resourceCulture);

    public static string Res_AllocateQuantity => ResourceManager.GetString("Res_AllocateQuantity", resourceCulture);

    public static string Res_AllOrdersType => ResourceManager.GetString("Res_AllOrdersType", resourceCulture);

    public static string Res_Allow => ResourceManager.GetString("Res_Allow", resourceCulture);

    public static string Res_AllowedTradingDirection => ResourceManager.GetString("Res_AllowedTradingDirection", resourceCulture);

    public static string Res_AllowExcess => ResourceManager.GetString("Res_AllowExcess", resourceCulture);

    public static string Res_AllowToOrder => ResourceManager.GetString("Res_AllowToOrder", resourceCulture);

    public static string Res_AllowTradeDirection => ResourceManager.GetString("Res_AllowTradeDirection", resourceCulture);

    public static string Res_AllowTransactionDate => ResourceManager.GetString("Res_AllowTransactionDate", resourceCulture);

    public static string Res_AllowTransactionTime => ResourceManager.GetString("Res_AllowTransactionTime", resourceCulture);

    public static string Res_AllParameter => ResourceManager.GetString("Res_AllParameter", resourceCulture);

    public static string Res_AllRightsReservedByTORRORENSecurities => ResourceManager.GetString("Res_AllRightsReservedByTORRORENSecurities", resourceCulture);

    public static string Res_AllRightsReservedByTORRORENSecuritiesBrokersHongKong => ResourceManager.GetString("Res_AllRightsReservedByTORRORENSecuritiesBrokersHongKong", resourceCulture);

    public static string Res_AllSold => ResourceManager.GetString("Res_AllSold", resourceCulture);

    public static string Res_AllStatus => ResourceManager.GetString("Res_AllStatus", resourceCulture);

    public static string Res_AllTasksHaveTimedOut_Format => ResourceManager.GetString("Res_AllTasksHaveTimedOut_Format", resourceCulture);

    public static string Res_AllTheSelectedTasksHaveBeenTriggered => ResourceManager.GetString("Res_AllTheSelectedTasksHaveBeenTriggered", resourceCulture);

    public static string Res_AllTrades => ResourceManager.GetString("Res_AllTrades", resourceCulture);

    public static string Res_AllTransactionsReachedTheUpperLimit_Format => ResourceManager.GetString("Res_AllTransactionsReachedTheUpperLimit_Format", resourceCulture);

    public static string Res_Alpha => ResourceManager.GetString("Res_Alpha", resourceCulture);

    public static string Res_AlreadyBoundToCatsAccount => ResourceManager.GetString("Res_AlreadyBoundToCatsAccount", resourceCulture);

    public static string Res_AlreadyIn => ResourceManager.GetString("Res_AlreadyIn", resourceCulture);

    public static string Res_AlternativeMarketValue => ResourceManager.GetString("Res_AlternativeMarketValue", resourceCulture);

    public static string Res_Alternatives => ResourceManager.GetString("Res_Alternatives", resourceCulture);

    public static string Res_Amend => ResourceManager.GetString("Res_Amend", resourceCulture);

    public static string Res_AmericanIntercontinentalExchange => ResourceManager.GetString("Res_AmericanIntercontinentalExchange", resourceCulture);

    public static string Res_Amount => ResourceManager.GetString("Res_Amount", resourceCulture);

    public static string Res_Amount_Liang => ResourceManager.GetString("Res_Amount_Liang", resourceCulture);

    public static string Res_AmountIncurred => ResourceManager.GetString("Res_AmountIncurred", resourceCulture);

    public static string Res_AmountInTransit => ResourceManager.GetString("Res_AmountInTransit", resourceCulture);

    public static string Res_AmountIsNotAValidValue => ResourceManager.GetString("Res_AmountIsNotAValidValue", resourceCulture);

    public static string Res_AmountMustBeGreaterThan => ResourceManager.GetString("Res_AmountMustBeGreaterThan", resourceCulture);

    public static string Res_AmountOfConstituentStocks => ResourceManager.GetString("Res_AmountOfConstituentStocks", resourceCulture);

    public static string Res_AmountOfDecline => ResourceManager.GetString("Res_AmountOfDecline", resourceCulture);

    public static string Res_AmountOfOpeningPosition => ResourceManager.GetString("Res_AmountOfOpeningPosition", resourceCulture);

    public static string Res_AmountOfOutstandingPosition => ResourceManager.GetString("Res_AmountOfOutstandingPosition", resourceCulture);

    public static string Res_AmountOfSecuritiesLendingContract => ResourceManager.GetString("Res_AmountOfSecuritiesLendingContract", resourceCulture);

    public static string Res_AmountPerOrder => ResourceManager.GetString("Res_AmountPerOrder", resourceCulture);

    public static string Res_AmountProportion_Percentage => ResourceManager.GetString("Res_AmountProportion_Percentage", resourceCulture);

    public static string Res_AmountToBeAllocated => ResourceManager.GetString("Res_AmountToBeAllocated", resourceCulture);

    public static string Res_AmountToBeRepaid => ResourceManager.GetString("Res_AmountToBeRepaid", resourceCulture);

    public static string Res_AmountTransferred => ResourceManager.GetString("Res_AmountTransferred", resourceCulture);

    public static string Res_AmountUsed => ResourceManager.GetString("Res_AmountUsed", resourceCulture);

    public static string Res_AmoutIsNeededToRepay => ResourceManager.GetString("Res_AmoutIsNeededToRepay", resourceCulture);

    public static string Res_Amplitude => ResourceManager.GetString("Res_Amplitude", resourceCulture);

    public static string Res_AndTheSubject => ResourceManager.GetString("Res_AndTheSubject", resourceCulture);

    public static string Res_AnExceptionOccurredInTheThreadProcessingTheClientTransaction => ResourceManager.GetString("Res_AnExceptionOccurredInTheThreadProcessingTheClientTransaction", resourceCulture);

    public static string Res_AnnouncementInformation => ResourceManager.GetString("Res_AnnouncementInformation", resourceCulture);

    public static string Res_AnnualizedInterest => ResourceManager.GetString("Res_AnnualizedInterest", resourceCulture);

    public static string Res_AnnualReturnRate => ResourceManager.GetString("Res_AnnualReturnRate", resourceCulture);

    public static string Res_Answer => ResourceManager.GetString("Res_Answer", resourceCulture);

    public static string Res_AnswerSecurityQuestions => ResourceManager.GetString("Res_AnswerSecurityQuestions", resourceCulture);

    public static string Res_AnticipatedInterest => ResourceManager.GetString("Res_AnticipatedInterest", resourceCulture);

    public static string Res_APolicyWithTheSameNameIsAlreadyRunningWhetherToContinueRunning => ResourceManager.GetString("Res_APolicyWithTheSameNameIsAlreadyRunningWhetherToContinueRunning", resourceCulture);

    public static string Res_Application => ResourceManager.GetString("Res_Application", resourceCulture);

    public static string Res_ApplicationDate => ResourceManager.GetString("Res_ApplicationDate", resourceCulture);

    public static string Res_ApplicationError => ResourceManager.GetString("Res_ApplicationError", resourceCulture);

    public static string Res_ApplicationErrorFor => ResourceManager.GetString("Res_ApplicationErrorFor", resourceCulture);

    public static string Res_ApplicationForExtention => ResourceManager.GetString("Res_ApplicationForExtention", resourceCulture);

    public static string Res_ApplicationIsStillProcessingPleaseTryAgainLater => ResourceManager.GetString("Res_ApplicationIsStillProcessingPleaseTryAgainLater", resourceCulture);

    public static string Res_ApplicationOfClientPolicyFrameworkOfCatsSystemBasedOnJava => ResourceManager.GetString("Res_ApplicationOfClientPolicyFrameworkOfCatsSystemBasedOnJava", resourceCulture);

    public static string Res_ApplicationQuota => ResourceManager.GetString("Res_ApplicationQuota", resourceCulture);

    public static string Res_Applicationsexceedslimit => ResourceManager.GetString("Res_Applicationsexceedslimit", resourceCulture);

    public static string Res_ApplicationStatus => ResourceManager.GetString("Res_ApplicationStatus", resourceCulture);

    public static string Res_AppliedQuantity => ResourceManager.GetString("Res_AppliedQuantity", resourceCulture);

    public static string Res_Apply => ResourceManager.GetString("Res_Apply", resourceCulture);

    public static string Res_ApplyFail => ResourceManager.GetString("Res_ApplyFail", resourceCulture);

    public static string Res_ApplyForAllocation => ResourceManager.GetString("Res_ApplyForAllocation", resourceCulture);

    public static string Res_ApplyForBulkSecurities => ResourceManager.GetString("Res_ApplyForBulkSecurities", resourceCulture);

    public static string Res_Applyformaximummarginlending => ResourceManager.GetString("Res_Applyformaximummarginlending", resourceCulture);

    public static string Res_ApplyForSecurities => ResourceManager.GetString("Res_ApplyForSecurities", resourceCulture);

    public static string Res_Applyforthefinancinglimit => ResourceManager.GetString("Res_Applyforthefinancinglimit", resourceCulture);

    public static string Res_Applyforthelowerlimitoffinancing => ResourceManager.GetString("Res_Applyforthelowerlimitoffinancing", resourceCulture);

    public static string Res_Applyforthelowerlimitofmarginlending => ResourceManager.GetString("Res_Applyforthelowerlimitofmarginlending", resourceCulture);

    public static string Res_ApplyForThePurchase => ResourceManager.GetString("Res_ApplyForThePurchase", resourceCulture);

    public static string Res_ApplyQuantity => ResourceManager.GetString("Res_ApplyQuantity", resourceCulture);

    public static string Res_ApplyQuantityCannotBeEmpty => ResourceManager.GetString("Res_ApplyQuantityCannotBeEmpty", resourceCulture);

    public static string Res_ApplyQuantityMustBeAnInteger => ResourceManager.GetString("Res_ApplyQuantityMustBeAnInteger", resourceCulture);

    public static string Res_ApplySuccess => ResourceManager.GetString("Res_ApplySuccess", resourceCulture);

    public static string Res_AppointmentDateType => ResourceManager.GetString("Res_AppointmentDateType", resourceCulture);

    public static string Res_ApprovalQuantities => ResourceManager.GetString("Res_ApprovalQuantities", resourceCulture);

    public static string Res_ApprovedByReview => ResourceManager.GetString("Res_ApprovedByReview", resourceCulture);

    public static string Res_Arbitrage => ResourceManager.GetString("Res_Arbitrage", resourceCulture);

    public static string Res_Arbitrage_GeTaoLi => ResourceManager.GetString("Res_Arbitrage_GeTaoLi", resourceCulture);

    public static string Res_ArbitrageInstanceOfTheSameETFTargetIsBeingCreatedPleaseWait => ResourceManager.GetString("Res_ArbitrageInstanceOfTheSameETFTargetIsBeingCreatedPleaseWait", resourceCulture);

    public static string Res_ArbitrageNumber => ResourceManager.GetString("Res_ArbitrageNumber", resourceCulture);

    public static string Res_ArbitrageOrder => ResourceManager.GetString("Res_ArbitrageOrder", resourceCulture);

    public static string Res_ArbitraryPrice => ResourceManager.GetString("Res_ArbitraryPrice", resourceCulture);

    public static string Res_AreYouSureNotToSwitchToTheNewVersionOfTheAssetOutputFormat => ResourceManager.GetString("Res_AreYouSureNotToSwitchToTheNewVersionOfTheAssetOutputFormat", resourceCulture);

    public static string Res_AreYouSureTheAboveAgreedSecuritiesLending => ResourceManager.GetString("Res_AreYouSureTheAboveAgreedSecuritiesLending", resourceCulture);

    public static string Res_AreYouSureTheAboveCollateralTransferTransaction => ResourceManager.GetString("Res_AreYouSureTheAboveCollateralTransferTransaction", resourceCulture);

    public static string Res_AreYouSureTheAboveReturnIssueCommission => ResourceManager.GetString("Res_AreYouSureTheAboveReturnIssueCommission", resourceCulture);

    public static string Res_AreYouSureToCancelAllEntrustments => ResourceManager.GetString("Res_AreYouSureToCancelAllEntrustments", resourceCulture);

    public static string Res_AreYouSureToCancelTheOrder => ResourceManager.GetString("Res_AreYouSureToCancelTheOrder", resourceCulture);

    public static string Res_AreYouSureToCancelTheOrderAgain => ResourceManager.GetString("Res_AreYouSureToCancelTheOrderAgain", resourceCulture);

    public static string Res_AreYouSureToDelete => ResourceManager.GetString("Res_AreYouSureToDelete", resourceCulture);

    public static string Res_AreYouSureToExecuteTheInstruction => ResourceManager.GetString("Res_AreYouSureToExecuteTheInstruction", resourceCulture);

    public static string Res_AreYouSureToLogoutOfThisCustomerID => ResourceManager.GetString("Res_AreYouSureToLogoutOfThisCustomerID", resourceCulture);

    public static string Res_AreYouSureToStartTheSelected => ResourceManager.GetString("Res_AreYouSureToStartTheSelected", resourceCulture);

    public static string Res_AreYouSureToSubmitCashBondsForRepayment => ResourceManager.GetString("Res_AreYouSureToSubmitCashBondsForRepayment", resourceCulture);

    public static string Res_AreYouSureToSwitchToTheNewVersionOfTheAssetOutputFormat => ResourceManager.GetString("Res_AreYouSureToSwitchToTheNewVersionOfTheAssetOutputFormat", resourceCulture);

    public static string Res_AreYouSureYouNotWantWriteInstanceIdToRunStatisticsFile => ResourceManager.GetString("Res_AreYouSureYouNotWantWriteInstanceIdToRunStatisticsFile", resourceCulture);

    public static string Res_AreYouSureYouWantToAddTheTag => ResourceManager.GetString("Res_AreYouSureYouWantToAddTheTag", resourceCulture);

    public static string Res_AreYouSureYouWantToCancelTheLatestCommission => ResourceManager.GetString("Res_AreYouSureYouWantToCancelTheLatestCommission", resourceCulture);

    public static string Res_AreYouSureYouWantToCheckTheSelected => ResourceManager.GetString("Res_AreYouSureYouWantToCheckTheSelected", resourceCulture);

    public static string Res_AreYouSureYouWantToClearAllBidTargets => ResourceManager.GetString("Res_AreYouSureYouWantToClearAllBidTargets", resourceCulture);
}
