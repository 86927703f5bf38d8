/*
 * Exposes localized strings as static read-only properties of ResourcesHelper. Each property is a
 * GetResource call with a fixed key, so the text is looked up again on every read and follows the
 * current language. ResKey holds a key as a constant for callers that need the key itself rather
 * than its text.
 */
namespace System {
    // The strings that WCATSWPF reads as members of ResourcesHelper: each is the text of its key in
    // the current language (a name without the "Res_" prefix stands for the key with it).
    public static partial class ResourcesHelper {
        public static class ResKey {
            /// <summary>
            /// nameof yields the identifier as a string, so the constant is exactly "Res_Remind";
            /// renaming the constant changes the key it carries.
            /// </summary>
            public const string Res_Remind = nameof(Res_Remind);
        }

        public static string AssetExportFileMustBeDBFFile => GetResource("Res_AssetExportFileMustBeDBFFile");
        public static string AverageOfTheFirst4Days => GetResource("Res_AverageOfTheFirst4Days");
        public static string CannotGet => GetResource("Res_CannotGet");
        public static string CheckoutSuccess => GetResource("Res_CheckoutSuccess");
        public static string DataFileInitializationFailed => GetResource("Res_DataFileInitializationFailed");
        public static string ExampleOfParametersIsCopiedToClipboard => GetResource("Res_ExampleOfParametersIsCopiedToClipboard");
        public static string FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther => GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther");
        public static string HasTimedOut => GetResource("Res_HasTimedOut");
        public static string InstancesAreBeingSoldAutomatically => GetResource("Res_InstancesAreBeingSoldAutomatically");
        public static string InstructionFileProcessing => GetResource("Res_InstructionFileProcessing");
        public static string LatestPrice => GetResource("Res_LatestPrice");
        public static string OrderInformationFileMustBeDBFFile => GetResource("Res_OrderInformationFileMustBeDBFFile");
        public static string ProcessingInstructionFile => GetResource("Res_ProcessingInstructionFile");
        /// <summary>
        /// Remind and Res_Remind read the same key and return the same text.
        /// </summary>
        public static string Remind => GetResource("Res_Remind");
        public static string Res_Amount => GetResource("Res_Amount");
        public static string Res_AmountMustBeGreaterThan => GetResource("Res_AmountMustBeGreaterThan");
        public static string Res_CashIsTransferredSuccessfully => GetResource("Res_CashIsTransferredSuccessfully");
        public static string Res_FundAllocationFailed => GetResource("Res_FundAllocationFailed");
        /// <summary>
        /// This and Res_FundAllocationFailed are separate keys, each looked up on its own, so their
        /// texts can differ.
        /// </summary>
        public static string Res_FundAllocationFailed_ZiJinDiaoBoShiBai => GetResource("Res_FundAllocationFailed_ZiJinDiaoBoShiBai");
        public static string Res_PleaseEnterAValid => GetResource("Res_PleaseEnterAValid");
        public static string Res_Remind => GetResource("Res_Remind");
        public static string Res_TransferIn => GetResource("Res_TransferIn");
        public static string Res_TransferOut => GetResource("Res_TransferOut");
        /// <summary>
        /// The property name and its key differ only by the prefix; the lookup uses the string
        /// literal, not the property name.
        /// </summary>
        public static string Running => GetResource("Res_Running");
        public static string SetAutoScanParameters => GetResource("Res_SetAutoScanParameters");
        public static string StartAutoScan => GetResource("Res_StartAutoScan");
        public static string ThereIsAnException => GetResource("Res_ThereIsAnException");
        public static string UnableToStart => GetResource("Res_UnableToStart");
        public static string ViewAutoScanParameters => GetResource("Res_ViewAutoScanParameters");
        public static string WeHavePlacedAnOrder => GetResource("Res_WeHavePlacedAnOrder");
    }
}
