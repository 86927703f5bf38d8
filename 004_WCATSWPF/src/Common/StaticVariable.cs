namespace WCATSWPF.Common
{
    /// <summary>
    /// Resource keys the views look templates up by: each constant is the x:Key of the
    /// DataTemplate in the application resources (the back-test result pages).
    /// </summary>
    public static class StaticVariable
    {
        public const string IDT_Result_StrategyResult_Alpha = "IDT_Result_StrategyResult_Alpha";
        public const string IDT_Result_StrategyResult_Beta = "IDT_Result_StrategyResult_Beta";
        public const string IDT_Result_StrategyResult_EarningRate = "IDT_Result_StrategyResult_EarningRate";
        public const string IDT_Result_StrategyResult_InformationRatio = "IDT_Result_StrategyResult_InformationRatio";
        public const string IDT_Result_StrategyResult_MaximumWithdrawal = "IDT_Result_StrategyResult_MaximumWithdrawal";
        public const string IDT_Result_StrategyResult_PositionRecord = "IDT_Result_StrategyResult_PositionRecord";
        public const string IDT_Result_StrategyResult_SharpeRatio = "IDT_Result_StrategyResult_SharpeRatio";
        public const string IDT_Result_StrategyResult_StrategyOverview = "IDT_Result_StrategyResult_StrategyOverview";
        public const string IDT_Result_StrategyResult_WarehouseTransferRecord = "IDT_Result_StrategyResult_WarehouseTransferRecord";
        public const string IDT_Result_StrategyResult_YieldVolatility = "IDT_Result_StrategyResult_YieldVolatility";
    }
}
