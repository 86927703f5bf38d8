/*
 * Imports native prepare, execute and fetch entries for two credit compact flow queries, a current
 * one and a historical one. The Prepare and Fetch imports are public and called directly with
 * hHandle. Each Execute entry is private and reached only through a public method. That method
 * puts the caller's delegate and arg into a new CATSCallbackWrapper, registers it, and passes
 * ExecCallback with the wrapper's PSequence.
 */
using System;
using System.Runtime.InteropServices;

namespace CATSAPI_CSharp
{
    public partial class CATSAPI_Trade : CATSAPIBase
    {
        // Credit compact flow queries that no declaration had, imported as the others are.
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_QueryCreditCompactFlow")]
        public static extern int CATSAPI_Prepare_QueryCreditCompactFlow(IntPtr hHandle);
        /// <summary>
        /// Private, so callers go through the method below and never hand their own delegate to
        /// this entry.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryCreditCompactFlow")]
        private static extern int CATSAPI_Execute_QueryCreditCompactFlow_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_QueryCreditCompactFlow(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The object initializer does the same as the separate assignments used elsewhere: one
            // new wrapper per call, holding the delegate and arg.
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            // The native int is returned unchanged.
            return CATSAPI_Execute_QueryCreditCompactFlow_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The result and its CompactFlows list each have their own entry; both take only hHandle
        /// and return an int.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_QueryCreditCompactFlowResult")]
        public static extern int CATSAPI_Fetch_QueryCreditCompactFlowResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_QueryCreditCompactFlowResult_CompactFlows")]
        public static extern int CATSAPI_Fetch_QueryCreditCompactFlowResult_CompactFlows(IntPtr hHandle);

        /// <summary>
        /// The same prepare, execute and fetch set for the historical query, built exactly like the
        /// one above.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_QueryCreditCompactHisFlow")]
        public static extern int CATSAPI_Prepare_QueryCreditCompactHisFlow(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryCreditCompactHisFlow")]
        private static extern int CATSAPI_Execute_QueryCreditCompactHisFlow_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_QueryCreditCompactHisFlow(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_QueryCreditCompactHisFlow_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The CompactHisFlows entry is separate from the result entry, as with CompactFlows above.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_QueryCreditCompactHisFlowResult")]
        public static extern int CATSAPI_Fetch_QueryCreditCompactHisFlowResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_QueryCreditCompactHisFlowResult_CompactHisFlows")]
        public static extern int CATSAPI_Fetch_QueryCreditCompactHisFlowResult_CompactHisFlows(IntPtr hHandle);
    }
}
