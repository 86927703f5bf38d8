namespace WCATSWPF.Const
{
    /// <summary>
    /// 系统语言类型
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// 空值
        /// </summary>
        Null = -1,

        /// <summary>
        /// 英文
        /// </summary>
        en_US = 0,

        /// <summary>
        /// 中文简体
        /// </summary>
        zh_CN = 1,
    }
}
