namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 指向性标志
    /// </summary>
    public class EDirectFlag
    {
        /// <summary>
        /// 1：指向性
        /// </summary>
        public const string Direct = "1";
        /// <summary>
        /// 0：通用
        /// </summary>
        public const string General = "0";
    }
}
