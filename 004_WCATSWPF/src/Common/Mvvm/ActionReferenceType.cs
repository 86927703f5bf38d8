namespace WCATSWPF.Common.Mvvm
{
    /// <summary>
    /// 行为引用类型
    /// </summary>
    public enum ActionReferenceType
    {
        /// <summary>
        /// 弱引用
        /// </summary>
        WeakReference,
        /// <summary>
        /// 强引用
        /// </summary>
        StrongReference
    }
}
