/*
 * Declares six account requests of catsapi.dll, each made of four members: a Prepare import, a
 * private raw Execute import, a public Execute that puts CATSCallbackWrapper in between, and a
 * Fetch import for the result. A caller calls Prepare on a handle, sets parameters on it, and
 * calls the public Execute with its callback and arg. From inside that callback it calls Fetch, as
 * CommonManageFunc does for DBSPExecute. For these six, native code is never given the caller's
 * delegate or arg; it gets CATSCallbackWrapper.ExecCallback and the wrapper's PSequence instead.
 */
using System;
using System.Runtime.InteropServices;

namespace CATSAPI_CSharp
{
    public partial class CATSAPI_Acc : CATSAPIBase
    {
        // Account requests that no declaration had: imported under the names the others follow,
        // Prepare / Execute (through CATSCallbackWrapper) / Fetch_<Name>Result.
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_QueryAgreementVersion")]
        public static extern int CATSAPI_Prepare_QueryAgreementVersion(IntPtr hHandle);
        /// <summary>
        /// Private, so the raw export can be reached only through the wrapper below, and no caller
        /// can hand native code an unregistered delegate.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryAgreementVersion")]
        private static extern int CATSAPI_Execute_QueryAgreementVersion_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The callback and arg are stored on the wrapper, the wrapper is registered, and only then
        /// is the native call made, so the registration exists before native code can call back.
        /// The int returned is native's own; nonzero is the failure case that callers such as
        /// CommonManageFunc test.
        /// </summary>
        public static int CATSAPI_Execute_QueryAgreementVersion(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_QueryAgreementVersion_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Used on the same handle once the answer has arrived, as CommonManageFunc does with its
        /// own request's Fetch.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_QueryAgreementVersionResult")]
        public static extern int CATSAPI_Fetch_QueryAgreementVersionResult(IntPtr hHandle);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_SaveAgreementVersion")]
        public static extern int CATSAPI_Prepare_SaveAgreementVersion(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SaveAgreementVersion")]
        private static extern int CATSAPI_Execute_SaveAgreementVersion_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Identical to the QueryAgreementVersion wrapper apart from the native export it forwards
        /// to.
        /// </summary>
        public static int CATSAPI_Execute_SaveAgreementVersion(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_SaveAgreementVersion_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_SaveAgreementVersionResult")]
        public static extern int CATSAPI_Fetch_SaveAgreementVersionResult(IntPtr hHandle);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_ShareTransfer")]
        public static extern int CATSAPI_Prepare_ShareTransfer(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_ShareTransfer")]
        private static extern int CATSAPI_Execute_ShareTransfer_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// A fresh wrapper is made on each call, so two ShareTransfer requests in flight each keep
        /// their own callback and arg.
        /// </summary>
        public static int CATSAPI_Execute_ShareTransfer(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_ShareTransfer_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_ShareTransferResult")]
        public static extern int CATSAPI_Fetch_ShareTransferResult(IntPtr hHandle);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_GetStockSeatInfo")]
        public static extern int CATSAPI_Prepare_GetStockSeatInfo(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetStockSeatInfo")]
        private static extern int CATSAPI_Execute_GetStockSeatInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The caller's arg is held in the wrapper's PArg; native code receives PSequence in its
        /// place.
        /// </summary>
        public static int CATSAPI_Execute_GetStockSeatInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_GetStockSeatInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_GetStockSeatInfoResult")]
        public static extern int CATSAPI_Fetch_GetStockSeatInfoResult(IntPtr hHandle);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_GetCustomerAppropriatenessEval")]
        public static extern int CATSAPI_Prepare_GetCustomerAppropriatenessEval(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetCustomerAppropriatenessEval")]
        private static extern int CATSAPI_Execute_GetCustomerAppropriatenessEval_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The native return value is passed straight back; this wrapper does no checking of its
        /// own.
        /// </summary>
        public static int CATSAPI_Execute_GetCustomerAppropriatenessEval(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_GetCustomerAppropriatenessEval_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_GetCustomerAppropriatenessEvalResult")]
        public static extern int CATSAPI_Fetch_GetCustomerAppropriatenessEvalResult(IntPtr hHandle);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_InterestRateQuery")]
        public static extern int CATSAPI_Prepare_InterestRateQuery(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_InterestRateQuery")]
        private static extern int CATSAPI_Execute_InterestRateQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// As with every request here, this Execute follows Prepare on the same handle and comes
        /// before the matching Fetch.
        /// </summary>
        public static int CATSAPI_Execute_InterestRateQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_InterestRateQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_InterestRateQueryResult")]
        public static extern int CATSAPI_Fetch_InterestRateQueryResult(IntPtr hHandle);
    }
}
