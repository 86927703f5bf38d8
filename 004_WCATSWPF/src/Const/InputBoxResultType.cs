using System;

namespace WCATSWPF.Const
{
    /// <summary>
    /// 输入框返回类型
    /// </summary>
    public enum InputBoxResultType
    {
        /// <summary>
        /// 数字
        /// </summary>
        Number,
        /// <summary>
        /// 字符串
        /// </summary>
        String
    }
}
