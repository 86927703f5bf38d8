/*
 * Holds resource keys as string constants whose value is each constant's own name, through nameof,
 * so a reference to an unknown key fails to compile rather than failing at lookup. Being const,
 * the values are copied into calling assemblies when those are compiled, so a changed key needs
 * them rebuilt. The class is partial, so other declarations of UiKey can add keys.
 */
namespace System
{
    // Keys of Ui.resx that WCATSWPF names as constants (ResStringKey.Res_X, Res.Lang.Res_X, a CsvEntry's Res_X...) and
    // hands to ResourcesHelper.GetResource.
    public partial class UiKey
    {
        public const string Res_BothSubscriptionAndRedemptionAreAllowed = nameof(Res_BothSubscriptionAndRedemptionAreAllowed);
        public const string Res_CashBalanceOfDailyPurchaseAndRedemptionOfBenchmarkUnits = nameof(Res_CashBalanceOfDailyPurchaseAndRedemptionOfBenchmarkUnits);
        public const string Res_DailyEstimatedCashBalance = nameof(Res_DailyEstimatedCashBalance);
        public const string Res_DateOfDay = nameof(Res_DateOfDay);
        public const string Res_DoNotPublish = nameof(Res_DoNotPublish);
        public const string Res_FailedToEmptyOrderFlowFile = nameof(Res_FailedToEmptyOrderFlowFile);
        public const string Res_FuturesRollover = nameof(Res_FuturesRollover);
        public const string Res_MinimumPurchaseAndRedemptionUnit = nameof(Res_MinimumPurchaseAndRedemptionUnit);
        public const string Res_NetValueOfDailyPurchaseAndRedemptionBenchmarkUnit = nameof(Res_NetValueOfDailyPurchaseAndRedemptionBenchmarkUnit);
        /// <summary>
        /// The suffix after the second underscore is part of the key; the value is the whole
        /// identifier.
        /// </summary>
        public const string Res_NoOutstandingPosition_DangQianMeiYouGuPiaoChiCang = nameof(Res_NoOutstandingPosition_DangQianMeiYouGuPiaoChiCang);
        public const string Res_NoSubscriptionRedemptionAllowed = nameof(Res_NoSubscriptionRedemptionAllowed);
        public const string Res_NoValidTradingOrderHasBeenGeneratedPleaseCheckThePositionAnd = nameof(Res_NoValidTradingOrderHasBeenGeneratedPleaseCheckThePositionAnd);
        public const string Res_NumberOfConstituentStocks = nameof(Res_NumberOfConstituentStocks);
        public const string Res_OnlyAllowSubscription = nameof(Res_OnlyAllowSubscription);
        public const string Res_PleaseInputReducingAmount = nameof(Res_PleaseInputReducingAmount);
        /// <summary>
        /// The digits belong to the key string too: the value is exactly
        /// "Res_PleaseInputReducingRatio0100".
        /// </summary>
        public const string Res_PleaseInputReducingRatio0100 = nameof(Res_PleaseInputReducingRatio0100);
        public const string Res_PrimaryMarketFundCode = nameof(Res_PrimaryMarketFundCode);
        public const string Res_PurchaseAndRedemptionStatusOfTheFundOnTheSameDay = nameof(Res_PurchaseAndRedemptionStatusOfTheFundOnTheSameDay);
        public const string Res_RedemptionOnlyAllowed = nameof(Res_RedemptionOnlyAllowed);
        public const string Res_Release = nameof(Res_Release);
        /// <summary>
        /// ResourcesHelper.ResKey.Res_Remind holds the same string, so either constant can be
        /// passed.
        /// </summary>
        public const string Res_Remind = nameof(Res_Remind);
        public const string Res_UnitNetValueOfDailyFund = nameof(Res_UnitNetValueOfDailyFund);
        public const string Res_UpperLimitOfCashSubstitutionRatio = nameof(Res_UpperLimitOfCashSubstitutionRatio);
        public const string Res_WhetherIopvInformationNeedsToBeReleased = nameof(Res_WhetherIopvInformationNeedsToBeReleased);
    }
}
