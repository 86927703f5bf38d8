namespace WCATSWPF.Const
{
    /// <summary>
    /// 字体类型
    /// </summary>
    public enum FontType
    {
        /// <summary>
        /// 系统
        /// </summary>
        System,
        /// <summary>
        /// Arial 字体
        /// </summary>
        Arial,
        /// <summary>
        /// Tahoma 字体
        /// </summary>
        Tahoma,
        /// <summary>
        /// A Chinese font name used as an identifier; renaming it changes the member name.
        /// </summary>
        微软雅黑
    }
}
