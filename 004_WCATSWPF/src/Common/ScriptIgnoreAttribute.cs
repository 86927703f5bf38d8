using System;

namespace WCATSWPF.Common
{
    /// <summary>
    /// 添加该属性打头的属性不会被序列化
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ScriptIgnoreAttribute : Attribute { }
}
