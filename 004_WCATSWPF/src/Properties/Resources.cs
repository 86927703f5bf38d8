/*
 * Exposes the program's localized texts as static string properties, each named after the resource
 * key it looks up. ResourceManager hands out the manager of System.UiStrings. Each property asks
 * System.ResourcesHelper for its key with the shared Culture every time it is read. Nothing is
 * cached, so a change to Culture shows up on the next read.
 */
using System.Globalization;
using System.Resources;

namespace WCATSWPF.Properties
{
    /// <summary>
    /// The terminal's string resources: the localized texts of the theme library (System.UiStrings),
    /// in the language the program shows.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Code that looks texts up through this manager directly reads the UiStrings resources,
        /// not a resource set belonging to this class.
        /// </summary>
        public static ResourceManager ResourceManager => global::System.UiStrings.ResourceManager;

        /// <summary>
        /// This culture is passed to every lookup below and stays null until a caller sets it; how
        /// a null culture is handled is up to ResourcesHelper.GetResource.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property passes its own name as the key. If a property is renamed without its key
        /// string, or the key without the property, it looks up a different text.
        /// </summary>
        public static string Res_AbnormalQueryOfTCADetails => global::System.ResourcesHelper.GetResource("Res_AbnormalQueryOfTCADetails", Culture);
        public static string Res_AbsoluteValue => global::System.ResourcesHelper.GetResource("Res_AbsoluteValue", Culture);
        public static string Res_Alert => global::System.ResourcesHelper.GetResource("Res_Alert", Culture);
        public static string Res_Amend => global::System.ResourcesHelper.GetResource("Res_Amend", Culture);
        public static string Res_AreYouSureYouWantToStopTheSelected => global::System.ResourcesHelper.GetResource("Res_AreYouSureYouWantToStopTheSelected", Culture);
        public static string Res_BeReady => global::System.ResourcesHelper.GetResource("Res_BeReady", Culture);
        public static string Res_BuyStock => global::System.ResourcesHelper.GetResource("Res_BuyStock", Culture);
        public static string Res_CashSubstitutionParameterFailureOfComponentStock => global::System.ResourcesHelper.GetResource("Res_CashSubstitutionParameterFailureOfComponentStock", Culture);
        public static string Res_Check => global::System.ResourcesHelper.GetResource("Res_Check", Culture);
        public static string Res_CurrentPrice_MuQianZuiXinJia => global::System.ResourcesHelper.GetResource("Res_CurrentPrice_MuQianZuiXinJia", Culture);
        public static string Res_DoYouWantToContinueBuying => global::System.ResourcesHelper.GetResource("Res_DoYouWantToContinueBuying", Culture);
        public static string Res_ETFPremiumArbitrageCashSubstitution => global::System.ResourcesHelper.GetResource("Res_ETFPremiumArbitrageCashSubstitution", Culture);
        public static string Res_Example_ShiLi => global::System.ResourcesHelper.GetResource("Res_Example_ShiLi", Culture);
        public static string Res_FailedToInitializeTCAConnection => global::System.ResourcesHelper.GetResource("Res_FailedToInitializeTCAConnection", Culture);
        /// <summary>
        /// Long keys must match their resource entry character for character, including their
        /// endings as written here.
        /// </summary>
        public static string Res_FailedToObtainTCAServiceIPPleaseCheckTheConfigurationFileFor => global::System.ResourcesHelper.GetResource("Res_FailedToObtainTCAServiceIPPleaseCheckTheConfigurationFileFor", Culture);
        public static string Res_FailedToQueryTCADetails => global::System.ResourcesHelper.GetResource("Res_FailedToQueryTCADetails", Culture);
        public static string Res_GeneralNews => global::System.ResourcesHelper.GetResource("Res_GeneralNews", Culture);
        public static string Res_GreaterThanTheAvailableBalanceOfTheCurrentAccount => global::System.ResourcesHelper.GetResource("Res_GreaterThanTheAvailableBalanceOfTheCurrentAccount", Culture);
        public static string Res_InOperation => global::System.ResourcesHelper.GetResource("Res_InOperation", Culture);
        public static string Res_Inquiry_XunWen => global::System.ResourcesHelper.GetResource("Res_Inquiry_XunWen", Culture);
        public static string Res_MarketPrice => global::System.ResourcesHelper.GetResource("Res_MarketPrice", Culture);
        public static string Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater => global::System.ResourcesHelper.GetResource("Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater", Culture);
        public static string Res_NoOrder => global::System.ResourcesHelper.GetResource("Res_NoOrder", Culture);
        public static string Res_OrderPlaced => global::System.ResourcesHelper.GetResource("Res_OrderPlaced", Culture);
        public static string Res_PlaceOrder => global::System.ResourcesHelper.GetResource("Res_PlaceOrder", Culture);
        public static string Res_PleaseInputETFLockPrice => global::System.ResourcesHelper.GetResource("Res_PleaseInputETFLockPrice", Culture);
        public static string Res_PleaseInputVaildETFUnit => global::System.ResourcesHelper.GetResource("Res_PleaseInputVaildETFUnit", Culture);
        public static string Res_PleaseSelectETFPortType => global::System.ResourcesHelper.GetResource("Res_PleaseSelectETFPortType", Culture);
        public static string Res_PleaseSelectRatioOfSellingETF => global::System.ResourcesHelper.GetResource("Res_PleaseSelectRatioOfSellingETF", Culture);
        public static string Res_PleaseSelectTheStockOpeningType => global::System.ResourcesHelper.GetResource("Res_PleaseSelectTheStockOpeningType", Culture);
        public static string Res_PreviousClosingPrice => global::System.ResourcesHelper.GetResource("Res_PreviousClosingPrice", Culture);
        public static string Res_Proportion => global::System.ResourcesHelper.GetResource("Res_Proportion", Culture);
        /// <summary>
        /// These are plain static getters that raise no change notification, so a view bound to one
        /// does not refresh by itself when Culture changes.
        /// </summary>
        public static string Res_QueryIntervalCanTBeGreaterThan31Days => global::System.ResourcesHelper.GetResource("Res_QueryIntervalCanTBeGreaterThan31Days", Culture);
        public static string Res_Remind => global::System.ResourcesHelper.GetResource("Res_Remind", Culture);
        public static string Res_Reset => global::System.ResourcesHelper.GetResource("Res_Reset", Culture);
        public static string Res_Sell => global::System.ResourcesHelper.GetResource("Res_Sell", Culture);
        public static string Res_SetCommonMinimumQuantity => global::System.ResourcesHelper.GetResource("Res_SetCommonMinimumQuantity", Culture);
        public static string Res_SpecifiedPrice => global::System.ResourcesHelper.GetResource("Res_SpecifiedPrice", Culture);
        public static string Res_Stopped => global::System.ResourcesHelper.GetResource("Res_Stopped", Culture);
        public static string Res_Term => global::System.ResourcesHelper.GetResource("Res_Term", Culture);
        public static string Res_TheCurrentArbitrageStatusIsNotAccuratePleaseTryAgainLater => global::System.ResourcesHelper.GetResource("Res_TheCurrentArbitrageStatusIsNotAccuratePleaseTryAgainLater", Culture);
        public static string Res_TheCurrentNumberOfBasketsToBePurchasedIsInsufficientIfTheData => global::System.ResourcesHelper.GetResource("Res_TheCurrentNumberOfBasketsToBePurchasedIsInsufficientIfTheData", Culture);
        public static string Res_TheFirst => global::System.ResourcesHelper.GetResource("Res_TheFirst", Culture);
        public static string Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe => global::System.ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe", Culture);
        public static string Res_TheStartTimeCannotBeGreaterThanTheEndTime => global::System.ResourcesHelper.GetResource("Res_TheStartTimeCannotBeGreaterThanTheEndTime", Culture);
        public static string Res_UpLimitPrice => global::System.ResourcesHelper.GetResource("Res_UpLimitPrice", Culture);
        public static string Res_UseDynamicIopvValueToEstimatePurchaseAmount => global::System.ResourcesHelper.GetResource("Res_UseDynamicIopvValueToEstimatePurchaseAmount", Culture);
        public static string Res_WarningMessage => global::System.ResourcesHelper.GetResource("Res_WarningMessage", Culture);
        public static string Res_WrongDataFormatTheDetailsAreAsFollows => global::System.ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", Culture);
        /// <summary>
        /// The double underscore is part of the key and must stay as it is to match its entry.
        /// </summary>
        public static string Res__005MoreThanTheInputPriceContinue => global::System.ResourcesHelper.GetResource("Res__005MoreThanTheInputPriceContinue", Culture);
    }
}
