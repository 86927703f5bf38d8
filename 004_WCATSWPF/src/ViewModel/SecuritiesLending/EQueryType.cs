namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 资金融入申请反馈与提交查询的选择项
    /// </summary>
    public class EQueryType
    {
        /// <summary>
        /// 常规类型
        /// </summary>
        public const string Normal = "0";
        /// <summary>
        /// 篮子明细类型
        /// </summary>
        public const string BasketItem = "1";
        /// <summary>
        /// 组合申请类型
        /// </summary>
        public const string SolutionCustomization = "2";
    }
}
