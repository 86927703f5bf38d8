namespace WCATSWPF.Common
{
    /// <summary>
    /// 指标值
    /// </summary>
    public interface IValue<T>
    {
        /// <summary>
        /// 值
        /// </summary>
        T Value { set; get; }
    }
}
