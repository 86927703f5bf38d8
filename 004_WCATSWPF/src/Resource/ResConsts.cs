/*
 * String constants passed as keys to the resource helper's GetResource to fetch the localized
 * messages of the trade service screens. Each value is spelled exactly as its constant's name, so
 * nameof of a constant and the constant itself give the same key. The members are const, so their
 * values are compiled into every caller, and a changed value reaches a caller only when that
 * caller is rebuilt.
 */
namespace WCATSWPF.Resource
{
    /// <summary>
    /// Resource keys of the trade service screens' messages, for ResourcesHelper.GetResource.
    /// </summary>
    public static class ResConsts
    {
        /// <summary>
        /// The keys are listed in ordinal order of their names. The order has no effect on lookup,
        /// but a new key must keep its value equal to its name.
        /// </summary>
        public const string Res_Account = "Res_Account";
        public const string Res_Algo = "Res_Algo";
        public const string Res_AlgorithmFailedToStart = "Res_AlgorithmFailedToStart";
        public const string Res_AvgPrice = "Res_AvgPrice";
        public const string Res_BeReady = "Res_BeReady";
        public const string Res_CancellationRate = "Res_CancellationRate";
        public const string Res_CancellationTimes = "Res_CancellationTimes";
        public const string Res_Code = "Res_Code";
        public const string Res_CompletionRatio = "Res_CompletionRatio";
        public const string Res_ConfirmStartAlgorithm = "Res_ConfirmStartAlgorithm";
        public const string Res_ExecutionAmount = "Res_ExecutionAmount";
        public const string Res_ExportAllExecutionStatistics = "Res_ExportAllExecutionStatistics";
        public const string Res_ExportExecutionStatisticsException = "Res_ExportExecutionStatisticsException";
        public const string Res_FileExportedSuccessfullyDoYouWantToOpenIt = "Res_FileExportedSuccessfullyDoYouWantToOpenIt";
        public const string Res_FundAccountLogin = "Res_FundAccountLogin";
        public const string Res_FundAccountLoginFailed = "Res_FundAccountLoginFailed";
        public const string Res_GeneralNews = "Res_GeneralNews";
        public const string Res_InOperation = "Res_InOperation";
        /// <summary>
        /// The suffix here, and in Res_OrderQuantity_WeiTuoLiang, is part of the key: the lookup
        /// uses the whole string, character for character.
        /// </summary>
        public const string Res_Inquiry_XunWen = "Res_Inquiry_XunWen";
        public const string Res_LoginError = "Res_LoginError";
        public const string Res_Name = "Res_Name";
        public const string Res_NoOfOrderCancellation = "Res_NoOfOrderCancellation";
        public const string Res_NoOfOrderRejection = "Res_NoOfOrderRejection";
        public const string Res_NoOfOrders = "Res_NoOfOrders";
        public const string Res_OrderQuantity_WeiTuoLiang = "Res_OrderQuantity_WeiTuoLiang";
        public const string Res_OrderSummary = "Res_OrderSummary";
        public const string Res_PerformStatistics = "Res_PerformStatistics";
        public const string Res_PerformanceInformation = "Res_PerformanceInformation";
        public const string Res_RecentNews = "Res_RecentNews";
        public const string Res_RejectionTimes = "Res_RejectionTimes";
        /// <summary>
        /// ExpireManageViewModel passes the literal "Res_Remind" as its message box title instead
        /// of this constant. Both are the same string, so both fetch the same text.
        /// </summary>
        public const string Res_Remind = "Res_Remind";
        public const string Res_StopTargetRemaining = "Res_StopTargetRemaining";
        public const string Res_StopTargetVolumeComplete = "Res_StopTargetVolumeComplete";
        public const string Res_TargetVolumeAmount = "Res_TargetVolumeAmount";
        public const string Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst = "Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst";
        public const string Res_Trade = "Res_Trade";
        public const string Res_TradeService = "Res_TradeService";
        public const string Res_TradeSummary = "Res_TradeSummary";
        public const string Res_Volume = "Res_Volume";
        public const string Res_WarningMessage = "Res_WarningMessage";
        public const string Res_WhiteList = "Res_WhiteList";
    }
}
