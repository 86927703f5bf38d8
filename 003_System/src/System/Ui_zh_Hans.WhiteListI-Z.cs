/*
 * Exposes localized UI strings as static read-only properties of the partial class Ui_zh_Hans.
 * Each getter passes a literal key identical to its own property name, together with the class's
 * resourceCulture, to ResourceManager.GetString and returns the result directly. Nothing is cached
 * or formatted here, so every read is a fresh lookup. The properties share only those two members
 * and need no particular call order.
 */
namespace System
{
    public partial class Ui_zh_Hans
    {
        /// <summary>
        /// The literal string, not the property name, is what the lookup uses. Renaming the
        /// property alone keeps it working, but editing the literal also requires renaming the
        /// matching resource entry, or the lookup no longer finds it.
        /// </summary>
        public static string Res_WhiteListIsEmptyPleaseAddTheListAndRunBacktest
        {
            get
            {
                return ResourceManager.GetString("Res_WhiteListIsEmptyPleaseAddTheListAndRunBacktest", resourceCulture);
            }
        }

        /// <summary>
        /// Whatever GetString yields is returned unchanged. If the entry is absent, callers get the
        /// lookup's own result rather than a fallback text supplied by this getter.
        /// </summary>
        public static string Res_WhiteListIsUpdatedSuccessfully
        {
            get
            {
                return ResourceManager.GetString("Res_WhiteListIsUpdatedSuccessfully", resourceCulture);
            }
        }

        /// <summary>
        /// This is a separate key from Res_WhiteListIsUpdatedSuccessfully even though the names
        /// read alike. Each property reads only its own entry, so pointing one at the other would
        /// silently show a different text.
        /// </summary>
        public static string Res_WhiteListListUpdatedSuccessfully
        {
            get
            {
                return ResourceManager.GetString("Res_WhiteListListUpdatedSuccessfully", resourceCulture);
            }
        }

        /// <summary>
        /// The names in this file mix "Whitelist" and "WhiteList". The key literal must be copied
        /// exactly as written, casing included, rather than normalized to one spelling.
        /// </summary>
        public static string Res_WhitelistManagement
        {
            get
            {
                return ResourceManager.GetString("Res_WhitelistManagement", resourceCulture);
            }
        }

        public static string Res_WhitelistNotEnabled
        {
            get
            {
                return ResourceManager.GetString("Res_WhitelistNotEnabled", resourceCulture);
            }
        }

        /// <summary>
        /// The getter only returns text. It performs no synchronization or failure handling itself,
        /// so the condition this message describes is decided by the caller that chooses to display
        /// it.
        /// </summary>
        public static string Res_WhiteListSynchronizationToServerFailed
        {
            get
            {
                return ResourceManager.GetString("Res_WhiteListSynchronizationToServerFailed", resourceCulture);
            }
        }

        public static string Res_WhiteListUpdateFailed
        {
            get
            {
                return ResourceManager.GetString("Res_WhiteListUpdateFailed", resourceCulture);
            }
        }

        public static string Res_WholeWarehouse
        {
            get
            {
                return ResourceManager.GetString("Res_WholeWarehouse", resourceCulture);
            }
        }

        /// <summary>
        /// A short key like this returns just one stored string. Any joining with numbers, names or
        /// other resource strings is the caller's job, since no concatenation happens here.
        /// </summary>
        public static string Res_WillBeIn
        {
            get
            {
                return ResourceManager.GetString("Res_WillBeIn", resourceCulture);
            }
        }

        public static string Res_With
        {
            get
            {
                return ResourceManager.GetString("Res_With", resourceCulture);
            }
        }

        public static string Res_WithdrawableAmount
        {
            get
            {
                return ResourceManager.GetString("Res_WithdrawableAmount", resourceCulture);
            }
        }

        public static string Res_WithdrawalAndCompensationOptions
        {
            get
            {
                return ResourceManager.GetString("Res_WithdrawalAndCompensationOptions", resourceCulture);
            }
        }

        public static string Res_WithdrawAllOutstandingOrdersAndMakeUpAfterWithdrawal
        {
            get
            {
                return ResourceManager.GetString("Res_WithdrawAllOutstandingOrdersAndMakeUpAfterWithdrawal", resourceCulture);
            }
        }

        public static string Res_WithdrawalOnTheSameDay
        {
            get
            {
                return ResourceManager.GetString("Res_WithdrawalOnTheSameDay", resourceCulture);
            }
        }

        public static string Res_WithdrawalOrder
        {
            get
            {
                return ResourceManager.GetString("Res_WithdrawalOrder", resourceCulture);
            }
        }

        public static string Res_WithdrawalRequestFailed
        {
            get
            {
                return ResourceManager.GetString("Res_WithdrawalRequestFailed", resourceCulture);
            }
        }

        /// <summary>
        /// Each property reads resourceCulture at the moment of the call. Changing that member
        /// later affects every subsequent read, including reads of this key, without needing to
        /// touch the getters.
        /// </summary>
        public static string Res_WithdrawalTimes
        {
            get
            {
                return ResourceManager.GetString("Res_WithdrawalTimes", resourceCulture);
            }
        }

        public static string Res_WithdrawAndSupplement
        {
            get
            {
                return ResourceManager.GetString("Res_WithdrawAndSupplement", resourceCulture);
            }
        }

        public static string Res_WorkDirectory
        {
            get
            {
                return ResourceManager.GetString("Res_WorkDirectory", resourceCulture);
            }
        }

        public static string Res_WritingUnableToModify
        {
            get
            {
                return ResourceManager.GetString("Res_WritingUnableToModify", resourceCulture);
            }
        }

        /// <summary>
        /// Long descriptive keys are still ordinary keys. The whole literal must match the entry,
        /// and a shortened or reworded literal counts as a different, unmatched key.
        /// </summary>
        public static string Res_WrongContentWrongNumberOfColumnsOrWrongTypeOfField
        {
            get
            {
                return ResourceManager.GetString("Res_WrongContentWrongNumberOfColumnsOrWrongTypeOfField", resourceCulture);
            }
        }

        public static string Res_WrongDataFormatTheDetailsAreAsFollows
        {
            get
            {
                return ResourceManager.GetString("Res_WrongDataFormatTheDetailsAreAsFollows", resourceCulture);
            }
        }

        public static string Res_WrongDirection
        {
            get
            {
                return ResourceManager.GetString("Res_WrongDirection", resourceCulture);
            }
        }

        public static string Res_WrongFormat
        {
            get
            {
                return ResourceManager.GetString("Res_WrongFormat", resourceCulture);
            }
        }

        /// <summary>
        /// This key and the two that follow differ only in their endings. Each maps to its own
        /// entry, so a caller must pick the exact property that fits the case rather than relying
        /// on a shared prefix.
        /// </summary>
        public static string Res_WrongOpeningParametersOfFuturesNotEffectiveBasketOpening
        {
            get
            {
                return ResourceManager.GetString("Res_WrongOpeningParametersOfFuturesNotEffectiveBasketOpening", resourceCulture);
            }
        }

        public static string Res_WrongOpeningParametersOfFuturesNotEffectiveETFOpening
        {
            get
            {
                return ResourceManager.GetString("Res_WrongOpeningParametersOfFuturesNotEffectiveETFOpening", resourceCulture);
            }
        }

        public static string Res_WrongOpeningParametersOfFuturesNotValidBasketOpeningOther
        {
            get
            {
                return ResourceManager.GetString("Res_WrongOpeningParametersOfFuturesNotValidBasketOpeningOther", resourceCulture);
            }
        }

        public static string Res_WrongPolicyParameter
        {
            get
            {
                return ResourceManager.GetString("Res_WrongPolicyParameter", resourceCulture);
            }
        }

        /// <summary>
        /// Letter codes such as this prefix are part of the key and are passed through untouched.
        /// Keys that differ only in such codes, like the neighbouring trade keys, are distinct
        /// entries.
        /// </summary>
        public static string Res_XHDTrade
        {
            get
            {
                return ResourceManager.GetString("Res_XHDTrade", resourceCulture);
            }
        }

        public static string Res_XHT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile
        {
            get
            {
                return ResourceManager.GetString("Res_XHT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }

        public static string Res_XTDTrade
        {
            get
            {
                return ResourceManager.GetString("Res_XTDTrade", resourceCulture);
            }
        }

        public static string Res_XTT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile
        {
            get
            {
                return ResourceManager.GetString("Res_XTT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }

        public static string Res_Year
        {
            get
            {
                return ResourceManager.GetString("Res_Year", resourceCulture);
            }
        }

        public static string Res_Yen
        {
            get
            {
                return ResourceManager.GetString("Res_Yen", resourceCulture);
            }
        }

        public static string Res_Yes
        {
            get
            {
                return ResourceManager.GetString("Res_Yes", resourceCulture);
            }
        }

        /// <summary>
        /// The Yesterday… keys form a run of independent lookups. Adding a similar item means
        /// adding both a property with its matching literal and a resource entry under that exact
        /// name.
        /// </summary>
        public static string Res_YesterdayBalance
        {
            get
            {
                return ResourceManager.GetString("Res_YesterdayBalance", resourceCulture);
            }
        }

        public static string Res_YesterdayBalanceWasNotSettled
        {
            get
            {
                return ResourceManager.GetString("Res_YesterdayBalanceWasNotSettled", resourceCulture);
            }
        }

        public static string Res_YesterdayCash
        {
            get
            {
                return ResourceManager.GetString("Res_YesterdayCash", resourceCulture);
            }
        }

        public static string Res_YesterdayPosition
        {
            get
            {
                return ResourceManager.GetString("Res_YesterdayPosition", resourceCulture);
            }
        }

        public static string Res_YesterdayPriceemptyTips
        {
            get
            {
                return ResourceManager.GetString("Res_YesterdayPriceemptyTips", resourceCulture);
            }
        }

        public static string Res_YesterdayQuantity
        {
            get
            {
                return ResourceManager.GetString("Res_YesterdayQuantity", resourceCulture);
            }
        }

        public static string Res_YesterdayRightsAndInterests
        {
            get
            {
                return ResourceManager.GetString("Res_YesterdayRightsAndInterests", resourceCulture);
            }
        }

        public static string Res_YesterdaySettlementPrice
        {
            get
            {
                return ResourceManager.GetString("Res_YesterdaySettlementPrice", resourceCulture);
            }
        }

        public static string Res_YieldStatistics
        {
            get
            {
                return ResourceManager.GetString("Res_YieldStatistics", resourceCulture);
            }
        }

        public static string Res_YieldVolatility
        {
            get
            {
                return ResourceManager.GetString("Res_YieldVolatility", resourceCulture);
            }
        }

        public static string Res_YLDTrade
        {
            get
            {
                return ResourceManager.GetString("Res_YLDTrade", resourceCulture);
            }
        }

        public static string Res_YlgessAccount
        {
            get
            {
                return ResourceManager.GetString("Res_YlgessAccount", resourceCulture);
            }
        }

        /// <summary>
        /// Keys that stop mid-phrase, such as this one ending in "InThe", are complete as written.
        /// The returned text comes from the resource entry, so the name does not show the full
        /// message a user sees.
        /// </summary>
        public static string Res_YouAreConnectedToTheTestEnvironmentThereIsNoSuchPatternInThe
        {
            get
            {
                return ResourceManager.GetString("Res_YouAreConnectedToTheTestEnvironmentThereIsNoSuchPatternInThe", resourceCulture);
            }
        }

        public static string Res_YouAreSubscribingOrUnsubscribingPleaseTryAgainLater
        {
            get
            {
                return ResourceManager.GetString("Res_YouAreSubscribingOrUnsubscribingPleaseTryAgainLater", resourceCulture);
            }
        }

        public static string Res_YouCanChooseASubAccountWhenPlacingAnOrder
        {
            get
            {
                return ResourceManager.GetString("Res_YouCanChooseASubAccountWhenPlacingAnOrder", resourceCulture);
            }
        }

        public static string Res_YouCanClickLoadDataToTryAgain
        {
            get
            {
                return ResourceManager.GetString("Res_YouCanClickLoadDataToTryAgain", resourceCulture);
            }
        }

        /// <summary>
        /// This key differs from the next one in two words only. Swapping them shows the futures
        /// text where the options text belongs, and nothing in the getter would catch it.
        /// </summary>
        public static string Res_YouCanOnlyTradeFuturesForOtherTypesOfObjectsPleaseGoToThe
        {
            get
            {
                return ResourceManager.GetString("Res_YouCanOnlyTradeFuturesForOtherTypesOfObjectsPleaseGoToThe", resourceCulture);
            }
        }

        public static string Res_YouCanOnlyTradeOptionsForOtherTypesOfOptionsPleaseGoToThe
        {
            get
            {
                return ResourceManager.GetString("Res_YouCanOnlyTradeOptionsForOtherTypesOfOptionsPleaseGoToThe", resourceCulture);
            }
        }

        public static string Res_YouCanStartIntraDayTradingInBatchByImportingFilesPleaseClickThe
        {
            get
            {
                return ResourceManager.GetString("Res_YouCanStartIntraDayTradingInBatchByImportingFilesPleaseClickThe", resourceCulture);
            }
        }

        public static string Res_YouDoNotHavePermissionToStartAPolicyInThePolicyFramework
        {
            get
            {
                return ResourceManager.GetString("Res_YouDoNotHavePermissionToStartAPolicyInThePolicyFramework", resourceCulture);
            }
        }

        public static string Res_YouHaveEncounteredSomeProblemsWhileLoggingInWeAreInvestigating
        {
            get
            {
                return ResourceManager.GetString("Res_YouHaveEncounteredSomeProblemsWhileLoggingInWeAreInvestigating", resourceCulture);
            }
        }

        public static string Res_YouHaveOpenedTheBlackAndWhiteListFunctionPleaseBeSureToCheck
        {
            get
            {
                return ResourceManager.GetString("Res_YouHaveOpenedTheBlackAndWhiteListFunctionPleaseBeSureToCheck", resourceCulture);
            }
        }

        public static string Res_YouNeedToLogInAgainAndTryAgainClickOKToExitTheSystem
        {
            get
            {
                return ResourceManager.GetString("Res_YouNeedToLogInAgainAndTryAgainClickOKToExitTheSystem", resourceCulture);
            }
        }

        public static string Res_YourAccountIsNotMarginAccountMarginTadeIsNotAllowed
        {
            get
            {
                return ResourceManager.GetString("Res_YourAccountIsNotMarginAccountMarginTadeIsNotAllowed", resourceCulture);
            }
        }

        /// <summary>
        /// The stored text is not run through string.Format here. If the entry holds placeholders,
        /// the caller must supply and fill in the values before display.
        /// </summary>
        public static string Res_YourDelegationHasBeenSubmittedSuccessfullyWithContractNo
        {
            get
            {
                return ResourceManager.GetString("Res_YourDelegationHasBeenSubmittedSuccessfullyWithContractNo", resourceCulture);
            }
        }

        public static string Res_YouSureToChangeAccessService
        {
            get
            {
                return ResourceManager.GetString("Res_YouSureToChangeAccessService", resourceCulture);
            }
        }

        public static string Res_YouWillStartTheAutomaticOperationModeBeforeStartingPlease
        {
            get
            {
                return ResourceManager.GetString("Res_YouWillStartTheAutomaticOperationModeBeforeStartingPlease", resourceCulture);
            }
        }

        public static string Res_ZCDTrade
        {
            get
            {
                return ResourceManager.GetString("Res_ZCDTrade", resourceCulture);
            }
        }

        public static string Res_ZCETFDTrade
        {
            get
            {
                return ResourceManager.GetString("Res_ZCETFDTrade", resourceCulture);
            }
        }

        public static string Res_ZCETFT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile
        {
            get
            {
                return ResourceManager.GetString("Res_ZCETFT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }

        public static string Res_ZCT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile
        {
            get
            {
                return ResourceManager.GetString("Res_ZCT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }

        /// <summary>
        /// The value comes only from the resource entry. Callers should not derive its content from
        /// the property name.
        /// </summary>
        public static string Res_ZeroOneTwoThreeFourFiveSixSevenEightNine
        {
            get
            {
                return ResourceManager.GetString("Res_ZeroOneTwoThreeFourFiveSixSevenEightNine", resourceCulture);
            }
        }

        public static string Res_ZhengjinOfficialAccount
        {
            get
            {
                return ResourceManager.GetString("Res_ZhengjinOfficialAccount", resourceCulture);
            }
        }

        /// <summary>
        /// Res_Zhengzhou, Res_ZhengzhouCommodityFuturesExchange and Res_ZhengzhouFuturesExchange
        /// are three separate entries. Changing the text of one leaves the other two as they were.
        /// </summary>
        public static string Res_Zhengzhou
        {
            get
            {
                return ResourceManager.GetString("Res_Zhengzhou", resourceCulture);
            }
        }

        public static string Res_ZhengzhouCommodityFuturesExchange
        {
            get
            {
                return ResourceManager.GetString("Res_ZhengzhouCommodityFuturesExchange", resourceCulture);
            }
        }

        public static string Res_ZhengzhouFuturesExchange
        {
            get
            {
                return ResourceManager.GetString("Res_ZhengzhouFuturesExchange", resourceCulture);
            }
        }

        /// <summary>
        /// Unlike every other property here, this name and its key lack the underscore after "Res".
        /// Code or tools that search for the "Res_" prefix will not find it, and the literal must
        /// keep that exact form to match its entry.
        /// </summary>
        public static string ResPositionNumber
        {
            get
            {
                return ResourceManager.GetString("ResPositionNumber", resourceCulture);
            }
        }
    }
}
