namespace WCATSWPF.Const
{
    /// <summary>
    /// 软键盘密码类型
    /// </summary>
    public enum KeyboadPasswordType
    {
        /// <summary>
        /// 全键
        /// </summary>
        All,

        /// <summary>
        /// 数字键
        /// </summary>
        NumberOnly,

        /// <summary>
        /// 字母键
        /// </summary>
        AlphabetOnly
    }
}
