namespace System {
    public partial class Ui_zh_Hans {
        
        /// <summary>
        /// Every property here reads ResourceManager.GetString on each access and keeps no cached
        /// copy, so a culture change made at runtime shows up on the next read. The key literal
        /// must match the resource entry exactly, including case. Renaming a property without
        /// renaming its key, or the reverse, makes the lookup fail silently. When neither the
        /// requested culture nor its fallback chain has the key, GetString returns null rather than
        /// throwing, so callers can receive null.
        /// </summary>
        public static string Res_ChicagoBoardOptionsExchange => ResourceManager.GetString("Res_ChicagoBoardOptionsExchange", resourceCulture);
        
        public static string Res_ChicagoMercantileExchange => ResourceManager.GetString("Res_ChicagoMercantileExchange", resourceCulture);
        
        public static string Res_ChinaFinancialFuturesExchange => ResourceManager.GetString("Res_ChinaFinancialFuturesExchange", resourceCulture);
        
        public static string Res_ChinaMarket => ResourceManager.GetString("Res_ChinaMarket", resourceCulture);
        
        public static string Res_ChinaSecurities500 => ResourceManager.GetString("Res_ChinaSecurities500", resourceCulture);
        
        public static string Res_ChineseTTSNotInstalled => ResourceManager.GetString("Res_ChineseTTSNotInstalled", resourceCulture);
        
        public static string Res_ChooseServer => ResourceManager.GetString("Res_ChooseServer", resourceCulture);
        
        public static string Res_CICC => ResourceManager.GetString("Res_CICC", resourceCulture);
        
        /// <summary>
        /// This is a separate key from Res_CICC, so the two texts can differ. Merging them would
        /// change whichever screens bind to the suffixed one.
        /// </summary>
        public static string Res_CICC_ZhongJinSuo => ResourceManager.GetString("Res_CICC_ZhongJinSuo", resourceCulture);
        
        public static string Res_CirculationScale => ResourceManager.GetString("Res_CirculationScale", resourceCulture);
        
        public static string Res_Clarity => ResourceManager.GetString("Res_Clarity", resourceCulture);
        
        public static string Res_ClassList => ResourceManager.GetString("Res_ClassList", resourceCulture);
        
        public static string Res_Clean => ResourceManager.GetString("Res_Clean", resourceCulture);
        
        public static string Res_CleaningDiscOpening => ResourceManager.GetString("Res_CleaningDiscOpening", resourceCulture);
        
        public static string Res_Clear => ResourceManager.GetString("Res_Clear", resourceCulture);
        
        public static string Res_Clearance => ResourceManager.GetString("Res_Clearance", resourceCulture);
        
        public static string Res_ClearAutomaticScanFailedCommandFailed => ResourceManager.GetString("Res_ClearAutomaticScanFailedCommandFailed", resourceCulture);
        
        public static string Res_ClearBuyTarget => ResourceManager.GetString("Res_ClearBuyTarget", resourceCulture);
        
        public static string Res_ClearCancelRejectFile => ResourceManager.GetString("Res_ClearCancelRejectFile", resourceCulture);
        
        public static string Res_Clearing => ResourceManager.GetString("Res_Clearing", resourceCulture);
        
        public static string Res_ClearInstruction => ResourceManager.GetString("Res_ClearInstruction", resourceCulture);
        
        public static string Res_ClearInstructionOrderSingleTransaction => ResourceManager.GetString("Res_ClearInstructionOrderSingleTransaction", resourceCulture);
        
        public static string Res_ClearList => ResourceManager.GetString("Res_ClearList", resourceCulture);
        
        public static string Res_ClearLogs => ResourceManager.GetString("Res_ClearLogs", resourceCulture);
        
        public static string Res_ClearOrder => ResourceManager.GetString("Res_ClearOrder", resourceCulture);
        
        public static string Res_ClearOrderAttachmentFile => ResourceManager.GetString("Res_ClearOrderAttachmentFile", resourceCulture);
        
        public static string Res_ClearOrderFile => ResourceManager.GetString("Res_ClearOrderFile", resourceCulture);
        
        public static string Res_ClearOrdersAndOrders => ResourceManager.GetString("Res_ClearOrdersAndOrders", resourceCulture);
        
        public static string Res_ClearPerviousData => ResourceManager.GetString("Res_ClearPerviousData", resourceCulture);
        
        public static string Res_ClearSingleTradeFile => ResourceManager.GetString("Res_ClearSingleTradeFile", resourceCulture);
        
        public static string Res_ClearSingleTransaction => ResourceManager.GetString("Res_ClearSingleTransaction", resourceCulture);
        
        public static string Res_ClearStatisticsFile => ResourceManager.GetString("Res_ClearStatisticsFile", resourceCulture);
        
        public static string Res_ClearTheSoldTarget => ResourceManager.GetString("Res_ClearTheSoldTarget", resourceCulture);
        
        public static string Res_ClickAboveIconToAddInstance => ResourceManager.GetString("Res_ClickAboveIconToAddInstance", resourceCulture);
        
        public static string Res_ClickAddPolicyOnTheTopOfTheClientPanel => ResourceManager.GetString("Res_ClickAddPolicyOnTheTopOfTheClientPanel", resourceCulture);
        
        public static string Res_ClickCancelOrder => ResourceManager.GetString("Res_ClickCancelOrder", resourceCulture);
        
        public static string Res_ClickTheExpectedProfitValueOfDiscountPremiumInTheLeftPanelToOpen => ResourceManager.GetString("Res_ClickTheExpectedProfitValueOfDiscountPremiumInTheLeftPanelToOpen", resourceCulture);
        
        public static string Res_ClickThePlusSignAboveToAddBackTestPanel => ResourceManager.GetString("Res_ClickThePlusSignAboveToAddBackTestPanel", resourceCulture);
        
        public static string Res_ClickTheQuestionMarkIconAtTheTopRightToViewTheHelpInformation => ResourceManager.GetString("Res_ClickTheQuestionMarkIconAtTheTopRightToViewTheHelpInformation", resourceCulture);
        
        /// <summary>
        /// This is read fresh on each access, like every other property, so a culture switch
        /// mid-session also relabels the verification-code hint.
        /// </summary>
        public static string Res_ClickToChangeTheVerificationCode => ResourceManager.GetString("Res_ClickToChangeTheVerificationCode", resourceCulture);
        
        public static string Res_ClickToLogin => ResourceManager.GetString("Res_ClickToLogin", resourceCulture);
        
        public static string Res_ClickToOrder => ResourceManager.GetString("Res_ClickToOrder", resourceCulture);
        
        public static string Res_ClickToSell => ResourceManager.GetString("Res_ClickToSell", resourceCulture);
        
        public static string Res_ClickToSwitchBetweenFiveGearsTenGears => ResourceManager.GetString("Res_ClickToSwitchBetweenFiveGearsTenGears", resourceCulture);
        
        public static string Res_ClientIDCannotBeDuplicate => ResourceManager.GetString("Res_ClientIDCannotBeDuplicate", resourceCulture);
        
        public static string Res_ClientIDCannotBeEmpty => ResourceManager.GetString("Res_ClientIDCannotBeEmpty", resourceCulture);
        
        public static string Res_ClientName => ResourceManager.GetString("Res_ClientName", resourceCulture);
        
        public static string Res_ClientPolicyAlgorithm => ResourceManager.GetString("Res_ClientPolicyAlgorithm", resourceCulture);
        
        public static string Res_ClientPrompt => ResourceManager.GetString("Res_ClientPrompt", resourceCulture);
        
        public static string Res_ClientRequestResponseMQServiceException => ResourceManager.GetString("Res_ClientRequestResponseMQServiceException", resourceCulture);
        
        public static string Res_ClientSubscriptionPushMQServiceException => ResourceManager.GetString("Res_ClientSubscriptionPushMQServiceException", resourceCulture);
        
        public static string Res_ClientTotalEquity => ResourceManager.GetString("Res_ClientTotalEquity", resourceCulture);
        
        public static string Res_ClientType => ResourceManager.GetString("Res_ClientType", resourceCulture);
        
        public static string Res_Close => ResourceManager.GetString("Res_Close", resourceCulture);
        
        public static string Res_Closed => ResourceManager.GetString("Res_Closed", resourceCulture);
        
        public static string Res_ClosedBoardBuyingWhenTheTransactionOfTheDesignatedSubjectMatter => ResourceManager.GetString("Res_ClosedBoardBuyingWhenTheTransactionOfTheDesignatedSubjectMatter", resourceCulture);
        
        public static string Res_ClosedEndFunds => ResourceManager.GetString("Res_ClosedEndFunds", resourceCulture);
        
        public static string Res_ClosedOrder => ResourceManager.GetString("Res_ClosedOrder", resourceCulture);
        
        public static string Res_ClosedPositionsAreNotAllowedForContractsOpenedOnTheSameDay => ResourceManager.GetString("Res_ClosedPositionsAreNotAllowedForContractsOpenedOnTheSameDay", resourceCulture);
        
        public static string Res_CloseOnly => ResourceManager.GetString("Res_CloseOnly", resourceCulture);
        
        public static string Res_CloseOrderStatus => ResourceManager.GetString("Res_CloseOrderStatus", resourceCulture);
        
        public static string Res_CloseOutAndStart => ResourceManager.GetString("Res_CloseOutAndStart", resourceCulture);
        
        public static string Res_ClosePortfolio => ResourceManager.GetString("Res_ClosePortfolio", resourceCulture);
        
        public static string Res_ClosePosition => ResourceManager.GetString("Res_ClosePosition", resourceCulture);
        
        public static string Res_CloseSubject => ResourceManager.GetString("Res_CloseSubject", resourceCulture);
        
        public static string Res_ClosingBasis => ResourceManager.GetString("Res_ClosingBasis", resourceCulture);
        
        public static string Res_ClosingCompleted => ResourceManager.GetString("Res_ClosingCompleted", resourceCulture);
        
        public static string Res_ClosingFailed => ResourceManager.GetString("Res_ClosingFailed", resourceCulture);
        
        public static string Res_ClosingOrderReductionRatioSellingForThePriceLimitTargetRecordThe => ResourceManager.GetString("Res_ClosingOrderReductionRatioSellingForThePriceLimitTargetRecordThe", resourceCulture);
        
        /// <summary>
        /// The key carries its own trailing ellipsis, so callers should not append one. Adding one
        /// would double it.
        /// </summary>
        public static string Res_ClosingPleaseWait_Ellipsis => ResourceManager.GetString("Res_ClosingPleaseWait_Ellipsis", resourceCulture);
        
        public static string Res_ClosingPosition => ResourceManager.GetString("Res_ClosingPosition", resourceCulture);
        
        public static string Res_ClosingPositionsInBatches => ResourceManager.GetString("Res_ClosingPositionsInBatches", resourceCulture);
        
        public static string Res_ClosingPositionToBeStarted => ResourceManager.GetString("Res_ClosingPositionToBeStarted", resourceCulture);
        
        public static string Res_ClosingPrice => ResourceManager.GetString("Res_ClosingPrice", resourceCulture);
        
        public static string Res_ClosingPurchase => ResourceManager.GetString("Res_ClosingPurchase", resourceCulture);
        
        public static string Res_ClosingSettlementPrice => ResourceManager.GetString("Res_ClosingSettlementPrice", resourceCulture);
        
        public static string Res_ClosingTheCurrentTabWillStopTheBackendStrategyInstance => ResourceManager.GetString("Res_ClosingTheCurrentTabWillStopTheBackendStrategyInstance", resourceCulture);
        
        /// <summary>
        /// Res_ClosingTime1 to Res_ClosingTime4 are four independent keys, not a formatted series.
        /// Adding a fifth slot needs both a new resource entry and a new property.
        /// </summary>
        public static string Res_ClosingTime1 => ResourceManager.GetString("Res_ClosingTime1", resourceCulture);
        
        public static string Res_ClosingTime2 => ResourceManager.GetString("Res_ClosingTime2", resourceCulture);
        
        public static string Res_ClosingTime3 => ResourceManager.GetString("Res_ClosingTime3", resourceCulture);
        
        public static string Res_ClosingTime4 => ResourceManager.GetString("Res_ClosingTime4", resourceCulture);
        
        public static string Res_ClosingTriggerBasis => ResourceManager.GetString("Res_ClosingTriggerBasis", resourceCulture);
        
        public static string Res_CloudMatchingParameters => ResourceManager.GetString("Res_CloudMatchingParameters", resourceCulture);
        
        public static string Res_CloudMatchmaking => ResourceManager.GetString("Res_CloudMatchmaking", resourceCulture);
        
        public static string Res_CloudTickBacktesting => ResourceManager.GetString("Res_CloudTickBacktesting", resourceCulture);
        
        public static string Res_CloudUserName => ResourceManager.GetString("Res_CloudUserName", resourceCulture);
        
        public static string Res_RALVEVELConsentLetterConfirmationFailed => ResourceManager.GetString("Res_RALVEVELConsentLetterConfirmationFailed", resourceCulture);
        
        public static string Res_RALVEVELRiskReveal => ResourceManager.GetString("Res_RALVEVELRiskReveal", resourceCulture);
        
        public static string Res_Code => ResourceManager.GetString("Res_Code", resourceCulture);
        
        public static string Res_CodeCannotBeEmpty => ResourceManager.GetString("Res_CodeCannotBeEmpty", resourceCulture);
        
        public static string Res_CollapsePolicyEditBoxF11 => ResourceManager.GetString("Res_CollapsePolicyEditBoxF11", resourceCulture);
        
        public static string Res_Collateral => ResourceManager.GetString("Res_Collateral", resourceCulture);
        
        public static string Res_CollateralAssets => ResourceManager.GetString("Res_CollateralAssets", resourceCulture);
        
        public static string Res_CollateralTransfer => ResourceManager.GetString("Res_CollateralTransfer", resourceCulture);
        
        public static string Res_CollocationMethod => ResourceManager.GetString("Res_CollocationMethod", resourceCulture);
        
        /// <summary>
        /// Punctuation is looked up per culture rather than hard-coded, so full-width or half-width
        /// forms follow the resource file. Concatenating a literal colon instead would bypass that
        /// choice.
        /// </summary>
        public static string Res_Colon => ResourceManager.GetString("Res_Colon", resourceCulture);
        
        public static string Res_ColumnData => ResourceManager.GetString("Res_ColumnData", resourceCulture);
        
        public static string Res_ColumnDataTheFirstRowIsHeader => ResourceManager.GetString("Res_ColumnDataTheFirstRowIsHeader", resourceCulture);
        
        public static string Res_CombinableExerciseQuantity => ResourceManager.GetString("Res_CombinableExerciseQuantity", resourceCulture);
        
        public static string Res_Combination => ResourceManager.GetString("Res_Combination", resourceCulture);
        
        public static string Res_CombinationCode => ResourceManager.GetString("Res_CombinationCode", resourceCulture);
        
        public static string Res_CombinationCreationTime => ResourceManager.GetString("Res_CombinationCreationTime", resourceCulture);
        
        public static string Res_CombinationFileScanning => ResourceManager.GetString("Res_CombinationFileScanning", resourceCulture);
        
        public static string Res_CombinationID => ResourceManager.GetString("Res_CombinationID", resourceCulture);
        
        public static string Res_CombinationList_ZuHeLieBiao => ResourceManager.GetString("Res_CombinationList_ZuHeLieBiao", resourceCulture);
        
        public static string Res_CombinationListIsEmptyPleasePressTheButton => ResourceManager.GetString("Res_CombinationListIsEmptyPleasePressTheButton", resourceCulture);
        
        public static string Res_CombinationListIsVaildFor2WeeksOnly => ResourceManager.GetString("Res_CombinationListIsVaildFor2WeeksOnly", resourceCulture);
        
        public static string Res_CombinationOptimizationAdjustment => ResourceManager.GetString("Res_CombinationOptimizationAdjustment", resourceCulture);
        
        public static string Res_CombinationOrder => ResourceManager.GetString("Res_CombinationOrder", resourceCulture);
        
        public static string Res_CombinationOrderExample => ResourceManager.GetString("Res_CombinationOrderExample", resourceCulture);
        
        public static string Res_CombinationProfitAndLossQueryFailed => ResourceManager.GetString("Res_CombinationProfitAndLossQueryFailed", resourceCulture);
        
        public static string Res_CombinationQuantityMustBeGreaterThan0 => ResourceManager.GetString("Res_CombinationQuantityMustBeGreaterThan0", resourceCulture);
        
        public static string Res_Combinationquerytryagain => ResourceManager.GetString("Res_Combinationquerytryagain", resourceCulture);
        
        public static string Res_CombinationStrategy => ResourceManager.GetString("Res_CombinationStrategy", resourceCulture);
        
        public static string Res_CombinedOffsetRequestSent => ResourceManager.GetString("Res_CombinedOffsetRequestSent", resourceCulture);
        
        public static string Res_CombinedWithdrawalAndCompensation => ResourceManager.GetString("Res_CombinedWithdrawalAndCompensation", resourceCulture);
        
        /// <summary>
        /// This is the same per-culture punctuation rule as Res_Colon. Joining list text with a
        /// literal comma would mix widths in the Simplified Chinese texts.
        /// </summary>
        public static string Res_Comma => ResourceManager.GetString("Res_Comma", resourceCulture);
        
        public static string Res_CommandFileDirectory => ResourceManager.GetString("Res_CommandFileDirectory", resourceCulture);
        
        public static string Res_Commission => ResourceManager.GetString("Res_Commission", resourceCulture);
        
        public static string Res_CommissionNo => ResourceManager.GetString("Res_CommissionNo", resourceCulture);
        
        public static string Res_CommissionPrice => ResourceManager.GetString("Res_CommissionPrice", resourceCulture);
        
        public static string Res_CommissionPriceLimit => ResourceManager.GetString("Res_CommissionPriceLimit", resourceCulture);
        
        public static string Res_CommissionQuantitySmartorder => ResourceManager.GetString("Res_CommissionQuantitySmartorder", resourceCulture);
        
        public static string Res_CommissionRateSetting => ResourceManager.GetString("Res_CommissionRateSetting", resourceCulture);
        
        public static string Res_CommissionSpeeding => ResourceManager.GetString("Res_CommissionSpeeding", resourceCulture);
        
        public static string Res_CommissionSuccessfulCommissionNo => ResourceManager.GetString("Res_CommissionSuccessfulCommissionNo", resourceCulture);
        
        public static string Res_CommodityCode => ResourceManager.GetString("Res_CommodityCode", resourceCulture);
        
        public static string Res_CommodityFutures => ResourceManager.GetString("Res_CommodityFutures", resourceCulture);
        
        public static string Res_CommonlyUsed => ResourceManager.GetString("Res_CommonlyUsed", resourceCulture);
        
        public static string Res_Compact_Interest => ResourceManager.GetString("Res_Compact_Interest", resourceCulture);
        
        public static string Res_CompactId => ResourceManager.GetString("Res_CompactId", resourceCulture);
        
        public static string Res_CompactIdException => ResourceManager.GetString("Res_CompactIdException", resourceCulture);
        
        public static string Res_CompactSource => ResourceManager.GetString("Res_CompactSource", resourceCulture);
        
        public static string Res_CompactType => ResourceManager.GetString("Res_CompactType", resourceCulture);
        
        public static string Res_CompactTypeException => ResourceManager.GetString("Res_CompactTypeException", resourceCulture);
        
        public static string Res_Company => ResourceManager.GetString("Res_Company", resourceCulture);
        
        public static string Res_CompanyCode => ResourceManager.GetString("Res_CompanyCode", resourceCulture);
        
        public static string Res_CompanyName => ResourceManager.GetString("Res_CompanyName", resourceCulture);
        
        public static string Res_Complete => ResourceManager.GetString("Res_Complete", resourceCulture);
        
        /// <summary>
        /// Res_Complete and Res_Complete_WanCheng are distinct entries. The suffix separates two
        /// wordings of the same concept, and each call site depends on the one it names.
        /// </summary>
        public static string Res_Complete_WanCheng => ResourceManager.GetString("Res_Complete_WanCheng", resourceCulture);
        
        public static string Res_CompletedTurnover => ResourceManager.GetString("Res_CompletedTurnover", resourceCulture);
        
        public static string Res_CompleteSuccess => ResourceManager.GetString("Res_CompleteSuccess", resourceCulture);
        
        public static string Res_CompleteTransactionOrCancellation => ResourceManager.GetString("Res_CompleteTransactionOrCancellation", resourceCulture);
        
        public static string Res_Completion => ResourceManager.GetString("Res_Completion", resourceCulture);
        
        public static string Res_CompletionPercentageDesc => ResourceManager.GetString("Res_CompletionPercentageDesc", resourceCulture);
        
        public static string Res_CompletionRatio => ResourceManager.GetString("Res_CompletionRatio", resourceCulture);
        
        /// <summary>
        /// These four suffixed variants of Res_CompletionRatio are separate keys with possibly
        /// different wording. Replacing one with another changes column or label text on the
        /// screens that use it.
        /// </summary>
        public static string Res_CompletionRatio_Percentage => ResourceManager.GetString("Res_CompletionRatio_Percentage", resourceCulture);
        
        public static string Res_CompletionRatio_WanBiLi => ResourceManager.GetString("Res_CompletionRatio_WanBiLi", resourceCulture);
        
        public static string Res_CompletionRatio_WanChengBi => ResourceManager.GetString("Res_CompletionRatio_WanChengBi", resourceCulture);
        
        public static string Res_CompletionRatio_WanChengBiLi => ResourceManager.GetString("Res_CompletionRatio_WanChengBiLi", resourceCulture);
        
        public static string Res_CompletionRatioMustBe0100 => ResourceManager.GetString("Res_CompletionRatioMustBe0100", resourceCulture);
        
        public static string Res_CompletionStatus => ResourceManager.GetString("Res_CompletionStatus", resourceCulture);
        
        public static string Res_CompletionStatus_WanChengZhuangTai => ResourceManager.GetString("Res_CompletionStatus_WanChengZhuangTai", resourceCulture);
        
        public static string Res_ComponentInformationOfLeverageIndex => ResourceManager.GetString("Res_ComponentInformationOfLeverageIndex", resourceCulture);
        
        public static string Res_ComponentStockInfoContent => ResourceManager.GetString("Res_ComponentStockInfoContent", resourceCulture);
        
        public static string Res_ComponentStockSetting => ResourceManager.GetString("Res_ComponentStockSetting", resourceCulture);
        
        public static string Res_ComponentStockSubstitution => ResourceManager.GetString("Res_ComponentStockSubstitution", resourceCulture);
        
        public static string Res_CompositeInstance => ResourceManager.GetString("Res_CompositeInstance", resourceCulture);
        
        public static string Res_Comprehensive => ResourceManager.GetString("Res_Comprehensive", resourceCulture);
        
        public static string Res_CompulsoryWarehouse => ResourceManager.GetString("Res_CompulsoryWarehouse", resourceCulture);
        
        public static string Res_ConcentrationOfNetHoldingsInClassDAndClassESsecurities => ResourceManager.GetString("Res_ConcentrationOfNetHoldingsInClassDAndClassESsecurities", resourceCulture);
        
        public static string Res_ConcentrationOfNetHoldingsOnTheDoubleInnovationBoard => ResourceManager.GetString("Res_ConcentrationOfNetHoldingsOnTheDoubleInnovationBoard", resourceCulture);
        
        public static string Res_ConcentrationOfNetHoldingsOnTheScienceAndTechnologyInnovationBoard => ResourceManager.GetString("Res_ConcentrationOfNetHoldingsOnTheScienceAndTechnologyInnovationBoard", resourceCulture);
        
        public static string Res_ConditionalQuery => ResourceManager.GetString("Res_ConditionalQuery", resourceCulture);
        
        public static string Res_ConferenceCode => ResourceManager.GetString("Res_ConferenceCode", resourceCulture);
        
        public static string Res_Confidence => ResourceManager.GetString("Res_Confidence", resourceCulture);
        
        public static string Res_ConfidenceOfETFTrading => ResourceManager.GetString("Res_ConfidenceOfETFTrading", resourceCulture);
        
        public static string Res_ConfigurationFileErrorPleaseCheckTheSettingsOfGettingLogin => ResourceManager.GetString("Res_ConfigurationFileErrorPleaseCheckTheSettingsOfGettingLogin", resourceCulture);
        
        public static string Res_ConfigurationFileErrorRoutingServerConfigurationError => ResourceManager.GetString("Res_ConfigurationFileErrorRoutingServerConfigurationError", resourceCulture);
        
        public static string Res_Confirm => ResourceManager.GetString("Res_Confirm", resourceCulture);
        
        /// <summary>
        /// This is kept apart from Res_Confirm for the same reason as the other suffixed keys. Both
        /// must stay present in the resources, or the property whose key is missing returns null.
        /// </summary>
        public static string Res_Confirm_QueRen => ResourceManager.GetString("Res_Confirm_QueRen", resourceCulture);
        
        public static string Res_ConfirmAllStart => ResourceManager.GetString("Res_ConfirmAllStart", resourceCulture);
        
        public static string Res_ConfirmationOfTransactionPlan => ResourceManager.GetString("Res_ConfirmationOfTransactionPlan", resourceCulture);
        
        public static string Res_Confirmbatchallocationspecialposition => ResourceManager.GetString("Res_Confirmbatchallocationspecialposition", resourceCulture);
        
        public static string Res_ConfirmBeforeOrder => ResourceManager.GetString("Res_ConfirmBeforeOrder", resourceCulture);
        
        public static string Res_ConfirmBeforeQuickToEnableStrategy => ResourceManager.GetString("Res_ConfirmBeforeQuickToEnableStrategy", resourceCulture);
        
        public static string Res_ConfirmCancellationOrder => ResourceManager.GetString("Res_ConfirmCancellationOrder", resourceCulture);
        
        public static string Res_ConfirmDeleteAccount => ResourceManager.GetString("Res_ConfirmDeleteAccount", resourceCulture);
        
        public static string Res_Confirmed => ResourceManager.GetString("Res_Confirmed", resourceCulture);
        
        public static string Res_ConfirmedAmount => ResourceManager.GetString("Res_ConfirmedAmount", resourceCulture);
        
        public static string Res_ConfirmedQuanity => ResourceManager.GetString("Res_ConfirmedQuanity", resourceCulture);
        
        public static string Res_ConfirmNewPassword => ResourceManager.GetString("Res_ConfirmNewPassword", resourceCulture);
        
        public static string Res_ConfirmOrderSubmission => ResourceManager.GetString("Res_ConfirmOrderSubmission", resourceCulture);
        
        public static string Res_ConfirmPassword => ResourceManager.GetString("Res_ConfirmPassword", resourceCulture);
        
        public static string Res_ConfirmPasswordAndNewPasswordAreNotSame => ResourceManager.GetString("Res_ConfirmPasswordAndNewPasswordAreNotSame", resourceCulture);
        
        public static string Res_ConfirmPasswordCannotBeEmpty => ResourceManager.GetString("Res_ConfirmPasswordCannotBeEmpty", resourceCulture);
        
        public static string Res_ConfirmStartAlgorithm => ResourceManager.GetString("Res_ConfirmStartAlgorithm", resourceCulture);
        
        public static string Res_ConfirmStatus => ResourceManager.GetString("Res_ConfirmStatus", resourceCulture);
        
        public static string Res_ConfirmSubmission => ResourceManager.GetString("Res_ConfirmSubmission", resourceCulture);
        
        public static string Res_ConfirmTheMaximumTransactionAmountManuallyCommissionedSetTheMaximumCommissionAmount => ResourceManager.GetString("Res_ConfirmTheMaximumTransactionAmountManuallyCommissionedSetTheMaximumCommissionAmount", resourceCulture);
        
        public static string Res_ConfirmTheMaximumTransactionQuantityManuallyCommissionedSetTheMaximumCommissionQuantity => ResourceManager.GetString("Res_ConfirmTheMaximumTransactionQuantityManuallyCommissionedSetTheMaximumCommissionQuantity", resourceCulture);
        
        public static string Res_ConfirmToCancelSelectedCombination => ResourceManager.GetString("Res_ConfirmToCancelSelectedCombination", resourceCulture);
        
        public static string Res_ConfirmToRemoveAccount => ResourceManager.GetString("Res_ConfirmToRemoveAccount", resourceCulture);
        
        public static string Res_ConfirmToSubmitCashInterestRepayment => ResourceManager.GetString("Res_ConfirmToSubmitCashInterestRepayment", resourceCulture);
        
        public static string Res_ConfirmToSubmitCashRepayment => ResourceManager.GetString("Res_ConfirmToSubmitCashRepayment", resourceCulture);
        
        public static string Res_ConfirmToSubmitCollateralTransfer => ResourceManager.GetString("Res_ConfirmToSubmitCollateralTransfer", resourceCulture);
    }
}
