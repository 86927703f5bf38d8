using System.Runtime.InteropServices;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Native callback delegate, cdecl convention, taking one 64-bit long argument.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void TS_Notify_t(long vp);
}
