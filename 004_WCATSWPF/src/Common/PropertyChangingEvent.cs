namespace WCATSWPF.Common
{
    /// <summary>
    /// 属性变化前
    /// </summary>
    public delegate void PropertyChangingEvent<in T, in T1>(T obj, T1 oldValue, T1 newValue);
}
