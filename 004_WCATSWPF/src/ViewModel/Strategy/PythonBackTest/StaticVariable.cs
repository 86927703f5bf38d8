namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    /// <summary>
    /// Keys of the application-wide DataTemplates of the backtest result pages, one per result
    /// category; the same keys as BackTestResultCategoryToDataTemplateConverter (an empty key finds
    /// no template).
    /// </summary>
    public static class StaticVariable
    {
        public const string IDT_Result_StrategyResult_StrategyOverview = "_ReturnChartDataTempalte";
        public const string IDT_Result_StrategyResult_WarehouseTransferRecord = "";
        public const string IDT_Result_StrategyResult_PositionRecord = "_PositionsDateTemplate";
        public const string IDT_Result_StrategyResult_EarningRate = "";
        public const string IDT_Result_StrategyResult_Alpha = "";
        public const string IDT_Result_StrategyResult_Beta = "";
        public const string IDT_Result_StrategyResult_SharpeRatio = "";
        public const string IDT_Result_StrategyResult_YieldVolatility = "";
        public const string IDT_Result_StrategyResult_InformationRatio = "";
        public const string IDT_Result_StrategyResult_MaximumWithdrawal = "";
    }
}
