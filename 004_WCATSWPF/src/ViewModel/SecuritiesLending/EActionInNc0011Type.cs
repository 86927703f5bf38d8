namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// NC005提交操作类型
    /// </summary>
    public class EActionInNc0011Type
    {
        /// <summary>
        /// 1：确认
        /// </summary>
        public const string confirm = "1";
        /// <summary>
        /// 2：拒绝
        /// </summary>
        public const string refuse = "2";
    }
}
