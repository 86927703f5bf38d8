/*
 * Adds the QueryPriceDiff request to CATSAPI_Inner as a Prepare import, a private raw Execute
 * import behind a public wrapper, and a Fetch import. They are called in that order on one handle.
 */
using System;
using System.Runtime.InteropServices;

namespace CATSAPI_CSharp
{
    public partial class CATSAPI_Inner : CATSAPIBase
    {
        // The cash price difference query, which no declaration had, imported as the others are.
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_QueryPriceDiff")]
        public static extern int CATSAPI_Prepare_QueryPriceDiff(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryPriceDiff")]
        private static extern int CATSAPI_Execute_QueryPriceDiff_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The caller's delegate and arg go into a registered CATSCallbackWrapper; native code gets
        /// ExecCallback and PSequence instead.
        /// </summary>
        public static int CATSAPI_Execute_QueryPriceDiff(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_QueryPriceDiff_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_QueryPriceDiffResult")]
        public static extern int CATSAPI_Fetch_QueryPriceDiffResult(IntPtr hHandle);
    }
}
