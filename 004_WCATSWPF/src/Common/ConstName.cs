namespace WCATSWPF.Common
{
    /// <summary>
    /// Resource keys named in code through nameof(ConstName.X), so a misspelt key does not compile;
    /// each value is its own name.
    /// </summary>
    public static class ConstName
    {
        public const string Res_Cancelling = "Res_Cancelling";
        public const string Res_ClickToSell = "Res_ClickToSell";
        public const string Res_GetYesterdayLowestPrice = "Res_GetYesterdayLowestPrice";
        public const string Res_InstancesAreBeingSoldAutomatically = "Res_InstancesAreBeingSoldAutomatically";
        public const string Res_NoParameterIsCheckedIsItEmpty = "Res_NoParameterIsCheckedIsItEmpty";
        public const string Res_NoSelectAnyStocks = "Res_NoSelectAnyStocks";
        public const string Res_ParameterNotSet = "Res_ParameterNotSet";
        public const string Res_Remind = "Res_Remind";
        public const string Res_TakeProfitAndStopLoseSetting = "Res_TakeProfitAndStopLoseSetting";
        public const string Res_UnableToObtainYesterdayLowestPrice = "Res_UnableToObtainYesterdayLowestPrice";
    }
}
