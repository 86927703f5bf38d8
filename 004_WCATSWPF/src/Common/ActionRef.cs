/*
 * Delegate shapes whose first argument is passed by ref, so a handler can replace the caller's
 * variable itself.
 */
namespace WCATSWPF.Common
{
    /// <summary>
    /// 带引用参数的行为
    /// </summary>
    public delegate void ActionRef<T>(ref T obj);
    /// <summary>
    /// Only the trailing parameters are marked in, because the type of a ref parameter cannot be
    /// variant.
    /// </summary>
    public delegate void ActionRef<T1, in T2>(ref T1 arg1, T2 arg2);
    public delegate void ActionRef<T1, in T2, in T3>(ref T1 arg1, T2 arg2, T3 arg3);
    public delegate void ActionRef<T1, in T2, in T3, in T4>(ref T1 arg1, T2 arg2, T3 arg3, T4 arg4);
}
