/*
 * Static entry points over catsapi.dll in which every call takes the same native handle. A
 * request's steps run on that handle in order: Prepare, then parameters, then Execute, then, once
 * the answer is in, Fetch. Every public Execute, SubScribe/Subscribe and UnSubscribe wraps the
 * caller's answer callback and arg in a new CATSCallbackWrapper, registers it, and gives native
 * code CATSCallbackWrapper.ExecCallback with the wrapper's PSequence. Subscriptions also take a
 * publish callback, which is registered as it is and passed to native code directly with its own
 * arg. The raw imports behind these wrappers are private, so the wrappers are the only way in.
 */
using System;
using System.Runtime.InteropServices;

namespace CATSAPI_CSharp
{
    /// <summary>
    /// Managed entry points for the inner (management) part of catsapi.dll: tags, white list,
    /// start/end-of-day tasks, management queries, component status and system events. Same
    /// Prepare / Execute / Fetch and PreSub / Subscribe / UnSubscribe pattern as CATSAPI_Algo: every
    /// delegate handed to native code is kept registered with AddCallbackRef.
    /// </summary>
    public partial class CATSAPI_Inner : CATSAPIBase
    {
        /// <summary>
        /// AddTag is declared as Prepare and Execute only; any outcome is read from the answer
        /// callback, for example through CATSAPI_GetLastError as CommonManageFunc does.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_AddTag")]
        public static extern int CATSAPI_Prepare_AddTag(IntPtr hHandle);
        /// <summary>
        /// This raw export is private because passing the caller's callback straight to native code
        /// would skip the wrapper and its registration; only the public method below calls it.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AddTag")]
        private static extern int CATSAPI_Execute_AddTag_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Order inside the wrapper matters: the callback and arg are stored, the wrapper is
        /// registered, and only then does native code get ExecCallback and PSequence. That way the
        /// registration already exists when native code can first call back.
        /// </summary>
        public static int CATSAPI_Execute_AddTag(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_AddTag_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// There is no Prepare or Execute named AlgoInstanceForMinitor in this class, only this
        /// result Fetch and the separate _Params Fetch below it. A caller that needs both calls
        /// both.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoInstanceForMinitorResult")]
        public static extern int CATSAPI_Fetch_AlgoInstanceForMinitorResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoInstanceForMinitorResult_Params")]
        public static extern int CATSAPI_Fetch_AlgoInstanceForMinitorResult_Params(IntPtr hHandle);

        /// <summary>
        /// PreSub goes before SubScribe on the same handle, just as Prepare goes before Execute.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_AlgoInstanceUpdateForMonitor")]
        public static extern int CATSAPI_PreSub_AlgoInstanceUpdateForMonitor(IntPtr hHandle);
        /// <summary>
        /// The EntryPoint string is the export name looked up on the first call. It is spelled
        /// SubScribe, with a capital S, and the lookup is case-sensitive, so changing the case
        /// would make it fail.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_SubScribe_AlgoInstanceUpdateForMonitor")]
        private static extern int CATSAPI_SubScribe_AlgoInstanceUpdateForMonitor_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        /// <summary>
        /// The two callbacks have different roles. The answer callback is wrapped like an
        /// Execute's, while the publish callback is registered as it is and handed to native code
        /// with its own arg untouched.
        /// </summary>
        public static int CATSAPI_SubScribe_AlgoInstanceUpdateForMonitor(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_SubScribe_AlgoInstanceUpdateForMonitor_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// PreUnSub goes before UnSubscribe on the same handle, mirroring PreSub and SubScribe.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_AlgoInstanceUpdateForMonitor")]
        public static extern int CATSAPI_PreUnSub_AlgoInstanceUpdateForMonitor(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_AlgoInstanceUpdateForMonitor")]
        private static extern int CATSAPI_UnSubscribe_AlgoInstanceUpdateForMonitor_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Takes only an answer callback, wrapped in a new wrapper; the publish delegate registered
        /// at SubScribe is not passed or touched here.
        /// </summary>
        public static int CATSAPI_UnSubscribe_AlgoInstanceUpdateForMonitor(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_AlgoInstanceUpdateForMonitor_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// BondRiskCheck and BondRiskConfirm are two separate requests, each with its own Prepare,
        /// Execute and Fetch; nothing in these wrappers ties a confirm to an earlier check.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_BondRiskCheck")]
        public static extern int CATSAPI_Prepare_BondRiskCheck(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_BondRiskCheck")]
        private static extern int CATSAPI_Execute_BondRiskCheck_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The wrapper is registered before the native call, even when that call then returns
        /// nonzero, the value callers treat as failure to start.
        /// </summary>
        public static int CATSAPI_Execute_BondRiskCheck(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_BondRiskCheck_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Called on the handle after the check's answer has come back.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_BondRiskCheckResult")]
        public static extern int CATSAPI_Fetch_BondRiskCheckResult(IntPtr hHandle);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_BondRiskConfirm")]
        public static extern int CATSAPI_Prepare_BondRiskConfirm(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_BondRiskConfirm")]
        private static extern int CATSAPI_Execute_BondRiskConfirm_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Wrapped the same way as BondRiskCheck, with a new CATSCallbackWrapper per call, so
        /// several confirms in flight keep separate callbacks and args.
        /// </summary>
        public static int CATSAPI_Execute_BondRiskConfirm(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_BondRiskConfirm_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_BondRiskConfirmResult")]
        public static extern int CATSAPI_Fetch_BondRiskConfirmResult(IntPtr hHandle);

        /// <summary>
        /// ComponentStatus is a subscription: PreSub, then SubScribe with a publish callback and an
        /// answer callback, and later PreUnSub then UnSubscribe to end it.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_ComponentStatus")]
        public static extern int CATSAPI_PreSub_ComponentStatus(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_SubScribe_ComponentStatus")]
        private static extern int CATSAPI_SubScribe_ComponentStatus_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        /// <summary>
        /// The answer wrapper is registered first and the publish delegate second, both ahead of
        /// the native call, so neither can be called back before it is registered.
        /// </summary>
        public static int CATSAPI_SubScribe_ComponentStatus(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_SubScribe_ComponentStatus_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_ComponentStatus")]
        public static extern int CATSAPI_PreUnSub_ComponentStatus(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_ComponentStatus")]
        private static extern int CATSAPI_UnSubscribe_ComponentStatus_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The unsubscribe answer gets a new wrapper of its own, not the one made at SubScribe.
        /// </summary>
        public static int CATSAPI_UnSubscribe_ComponentStatus(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_ComponentStatus_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// This is the request CommonManageFunc drives: Prepare, one SetParamGBK per parameter,
        /// then Execute with a lambda. Inside the lambda, Fetch_DBSPExecuteResult runs once
        /// GetLastError has returned 0.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_DBSPExecute")]
        public static extern int CATSAPI_Prepare_DBSPExecute(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DBSPExecute")]
        private static extern int CATSAPI_Execute_DBSPExecute_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The arg CommonManageFunc passes here is its caller's Int64 cast to IntPtr. Native code
        /// receives PSequence instead, and the arg stays in the wrapper's PArg.
        /// </summary>
        public static int CATSAPI_Execute_DBSPExecute(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_DBSPExecute_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_DBSPExecuteResult")]
        public static extern int CATSAPI_Fetch_DBSPExecuteResult(IntPtr hHandle);
        /// <summary>
        /// A second Fetch for the same request, carrying the _RS1 suffix; CommonManageFunc calls
        /// only the plain one above.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_DBSPExecuteResult_RS1")]
        public static extern int CATSAPI_Fetch_DBSPExecuteResult_RS1(IntPtr hHandle);

        /// <summary>
        /// Dummy's declarations stop at Execute: Prepare, then the wrapped Execute, with the answer
        /// callback as the only thing that comes back.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_Dummy")]
        public static extern int CATSAPI_Prepare_Dummy(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_Dummy")]
        private static extern int CATSAPI_Execute_Dummy_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The int returned is native's and is passed back unchanged, as in every wrapper of this
        /// class.
        /// </summary>
        public static int CATSAPI_Execute_Dummy(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_Dummy_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// EODHisProcess, EODProcess and EODTask are three independent requests, each declared as
        /// Prepare then Execute, and nothing here makes one wait for another.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_EODHisProcess")]
        public static extern int CATSAPI_Prepare_EODHisProcess(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_EODHisProcess")]
        private static extern int CATSAPI_Execute_EODHisProcess_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Each call builds and registers its own wrapper, so a second EODHisProcess started before
        /// the first answers does not replace the first one's callback.
        /// </summary>
        public static int CATSAPI_Execute_EODHisProcess(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_EODHisProcess_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_EODProcess")]
        public static extern int CATSAPI_Prepare_EODProcess(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_EODProcess")]
        private static extern int CATSAPI_Execute_EODProcess_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Same three steps as EODHisProcess: store the callback and arg, register, then call
        /// native with ExecCallback and PSequence.
        /// </summary>
        public static int CATSAPI_Execute_EODProcess(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_EODProcess_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_EODTask")]
        public static extern int CATSAPI_Prepare_EODTask(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_EODTask")]
        private static extern int CATSAPI_Execute_EODTask_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// EODTask's wrapper differs from the two before it only in the export it calls.
        /// </summary>
        public static int CATSAPI_Execute_EODTask(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_EODTask_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// FundQueryForMgmt, like the Order, Position and Trade queries ForMgmt below, runs
        /// Prepare, Execute, and then Fetch of the result after the answer.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_FundQueryForMgmt")]
        public static extern int CATSAPI_Prepare_FundQueryForMgmt(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_FundQueryForMgmt")]
        private static extern int CATSAPI_Execute_FundQueryForMgmt_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The caller's arg is kept in PArg, and native code sees only PSequence.
        /// </summary>
        public static int CATSAPI_Execute_FundQueryForMgmt(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_FundQueryForMgmt_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Loads the result into the handle. It is called after Execute's answer, on the same
        /// handle.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_FundQueryForMgmtResult")]
        public static extern int CATSAPI_Fetch_FundQueryForMgmtResult(IntPtr hHandle);

        /// <summary>
        /// GetAllOMSAccountAndLogin is a three-step request whose result is loaded by the Fetch
        /// below it.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_GetAllOMSAccountAndLogin")]
        public static extern int CATSAPI_Prepare_GetAllOMSAccountAndLogin(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetAllOMSAccountAndLogin")]
        private static extern int CATSAPI_Execute_GetAllOMSAccountAndLogin_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_GetAllOMSAccountAndLogin(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_GetAllOMSAccountAndLogin_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_GetAllOMSAccountAndLoginResult")]
        public static extern int CATSAPI_Fetch_GetAllOMSAccountAndLoginResult(IntPtr hHandle);

        /// <summary>
        /// MDBExec and MDBQueryForManager each have a result Fetch, while MDBLoadData between them
        /// is declared as Prepare and Execute only; the three are separate requests.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_MDBExec")]
        public static extern int CATSAPI_Prepare_MDBExec(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_MDBExec")]
        private static extern int CATSAPI_Execute_MDBExec_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_MDBExec(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_MDBExec_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_MDBExecResult")]
        public static extern int CATSAPI_Fetch_MDBExecResult(IntPtr hHandle);

        /// <summary>
        /// MDBLoadData ends at Execute; the answer callback is where a caller learns how it went.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_MDBLoadData")]
        public static extern int CATSAPI_Prepare_MDBLoadData(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_MDBLoadData")]
        private static extern int CATSAPI_Execute_MDBLoadData_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_MDBLoadData(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_MDBLoadData_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// MDBQueryForManager is Prepare, Execute, then the Fetch below on the same handle.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_MDBQueryForManager")]
        public static extern int CATSAPI_Prepare_MDBQueryForManager(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_MDBQueryForManager")]
        private static extern int CATSAPI_Execute_MDBQueryForManager_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_MDBQueryForManager(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_MDBQueryForManager_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_MDBQueryForManagerResult")]
        public static extern int CATSAPI_Fetch_MDBQueryForManagerResult(IntPtr hHandle);

        /// <summary>
        /// OrderQueryForMgmt and OrderQueryNew are two separate order queries, each with its own
        /// three steps and its own Fetch.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_OrderQueryForMgmt")]
        public static extern int CATSAPI_Prepare_OrderQueryForMgmt(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_OrderQueryForMgmt")]
        private static extern int CATSAPI_Execute_OrderQueryForMgmt_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The wrapper is created and registered per call, so the callback of one order query
        /// cannot be replaced by a later one.
        /// </summary>
        public static int CATSAPI_Execute_OrderQueryForMgmt(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_OrderQueryForMgmt_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_OrderQueryForMgmtResult")]
        public static extern int CATSAPI_Fetch_OrderQueryForMgmtResult(IntPtr hHandle);

        /// <summary>
        /// OrderQueryNew is independent of OrderQueryForMgmt above; a Fetch must match the request
        /// it follows.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_OrderQueryNew")]
        public static extern int CATSAPI_Prepare_OrderQueryNew(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_OrderQueryNew")]
        private static extern int CATSAPI_Execute_OrderQueryNew_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_OrderQueryNew(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_OrderQueryNew_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_OrderQueryNewResult")]
        public static extern int CATSAPI_Fetch_OrderQueryNewResult(IntPtr hHandle);

        /// <summary>
        /// PositionQuery and PositionQueryForMgmt are two separate requests; each Fetch goes with
        /// its own Execute on the handle.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_PositionQuery")]
        public static extern int CATSAPI_Prepare_PositionQuery(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_PositionQuery")]
        private static extern int CATSAPI_Execute_PositionQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_PositionQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_PositionQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_PositionQueryResult")]
        public static extern int CATSAPI_Fetch_PositionQueryResult(IntPtr hHandle);

        /// <summary>
        /// The ForMgmt position query follows the same three steps as PositionQuery above, through
        /// its own exports.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_PositionQueryForMgmt")]
        public static extern int CATSAPI_Prepare_PositionQueryForMgmt(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_PositionQueryForMgmt")]
        private static extern int CATSAPI_Execute_PositionQueryForMgmt_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_PositionQueryForMgmt(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_PositionQueryForMgmt_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_PositionQueryForMgmtResult")]
        public static extern int CATSAPI_Fetch_PositionQueryForMgmtResult(IntPtr hHandle);

        /// <summary>
        /// Fetch entries whose names match the ComponentStatus subscription; the class has no
        /// Prepare or Execute of this name, only the result Fetch and its _Params companion.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_PubComponentStatusResult")]
        public static extern int CATSAPI_Fetch_PubComponentStatusResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_PubComponentStatusResult_Params")]
        public static extern int CATSAPI_Fetch_PubComponentStatusResult_Params(IntPtr hHandle);

        /// <summary>
        /// A single Fetch, named after the SystemEvent subscription further down, with no request
        /// of its own in this class.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_PubSystemEventResult")]
        public static extern int CATSAPI_Fetch_PubSystemEventResult(IntPtr hHandle);

        /// <summary>
        /// The result Fetch and the _Tags Fetch below are separate exports, named after the Tag
        /// subscription; a caller that needs both calls both.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_PubTagResult")]
        public static extern int CATSAPI_Fetch_PubTagResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_PubTagResult_Tags")]
        public static extern int CATSAPI_Fetch_PubTagResult_Tags(IntPtr hHandle);

        /// <summary>
        /// QueryTag runs Prepare, Execute, then Fetch_QueryTagResult after the answer.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_QueryTag")]
        public static extern int CATSAPI_Prepare_QueryTag(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryTag")]
        private static extern int CATSAPI_Execute_QueryTag_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_QueryTag(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_QueryTag_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_QueryTagResult")]
        public static extern int CATSAPI_Fetch_QueryTagResult(IntPtr hHandle);

        /// <summary>
        /// The only Fetch declared for this request is the _Params one below, so after the answer
        /// the caller uses that one rather than a plain Fetch_...Result.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_QueryTradeSvcControlParam")]
        public static extern int CATSAPI_Prepare_QueryTradeSvcControlParam(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryTradeSvcControlParam")]
        private static extern int CATSAPI_Execute_QueryTradeSvcControlParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_QueryTradeSvcControlParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_QueryTradeSvcControlParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The _Params suffix is part of the export name and must stay exactly as written for the
        /// lookup to succeed.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_QueryTradeSvcControlParamResult_Params")]
        public static extern int CATSAPI_Fetch_QueryTradeSvcControlParamResult_Params(IntPtr hHandle);

        /// <summary>
        /// QueryWhiteListSwitch reads and SetWhiteListSwitch further down writes; they are separate
        /// requests, and only the query has a Fetch.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_QueryWhiteListSwitch")]
        public static extern int CATSAPI_Prepare_QueryWhiteListSwitch(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryWhiteListSwitch")]
        private static extern int CATSAPI_Execute_QueryWhiteListSwitch_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_QueryWhiteListSwitch(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_QueryWhiteListSwitch_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_QueryWhiteListSwitchResult")]
        public static extern int CATSAPI_Fetch_QueryWhiteListSwitchResult(IntPtr hHandle);

        /// <summary>
        /// As with QueryTradeSvcControlParam, the only Fetch here is the _Params variant below.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_RccQueryRiskCheck13Params")]
        public static extern int CATSAPI_Prepare_RccQueryRiskCheck13Params(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_RccQueryRiskCheck13Params")]
        private static extern int CATSAPI_Execute_RccQueryRiskCheck13Params_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_RccQueryRiskCheck13Params(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_RccQueryRiskCheck13Params_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_RccQueryRiskCheck13ParamsResult_Params")]
        public static extern int CATSAPI_Fetch_RccQueryRiskCheck13ParamsResult_Params(IntPtr hHandle);

        /// <summary>
        /// ResetCATSPassword is declared as Prepare and Execute only, so its answer callback is the
        /// one place its outcome reaches the caller.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_ResetCATSPassword")]
        public static extern int CATSAPI_Prepare_ResetCATSPassword(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_ResetCATSPassword")]
        private static extern int CATSAPI_Execute_ResetCATSPassword_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_ResetCATSPassword(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_ResetCATSPassword_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// SendSMS has all three steps. Its Fetch below is called once the answer is in.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_SendSMS")]
        public static extern int CATSAPI_Prepare_SendSMS(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SendSMS")]
        private static extern int CATSAPI_Execute_SendSMS_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Like every wrapper here, it registers before calling native code and returns native's
        /// int without inspecting it.
        /// </summary>
        public static int CATSAPI_Execute_SendSMS(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_SendSMS_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_SendSMSResult")]
        public static extern int CATSAPI_Fetch_SendSMSResult(IntPtr hHandle);

        /// <summary>
        /// SetAlgoRes ends at Execute, with no Fetch declared for it.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_SetAlgoRes")]
        public static extern int CATSAPI_Prepare_SetAlgoRes(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SetAlgoRes")]
        private static extern int CATSAPI_Execute_SetAlgoRes_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_SetAlgoRes(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_SetAlgoRes_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// SetWhiteListSwitch pairs by name with QueryWhiteListSwitch above but has no Fetch; the
        /// switch is set through its parameters and Execute.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_SetWhiteListSwitch")]
        public static extern int CATSAPI_Prepare_SetWhiteListSwitch(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SetWhiteListSwitch")]
        private static extern int CATSAPI_Execute_SetWhiteListSwitch_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_SetWhiteListSwitch(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_SetWhiteListSwitch_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// SODProcess, SODProcessInit and SODTask are three independent requests, each Prepare then
        /// Execute. Any order between them is up to the caller, since nothing in these wrappers
        /// enforces one.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_SODProcess")]
        public static extern int CATSAPI_Prepare_SODProcess(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SODProcess")]
        private static extern int CATSAPI_Execute_SODProcess_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_SODProcess(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_SODProcess_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_SODProcessInit")]
        public static extern int CATSAPI_Prepare_SODProcessInit(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SODProcessInit")]
        private static extern int CATSAPI_Execute_SODProcessInit_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The wrapper is identical to SODProcess's apart from the export it forwards to.
        /// </summary>
        public static int CATSAPI_Execute_SODProcessInit(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_SODProcessInit_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_SODTask")]
        public static extern int CATSAPI_Prepare_SODTask(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SODTask")]
        private static extern int CATSAPI_Execute_SODTask_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// SODTask's wrapper is built and registered per call, like the other two.
        /// </summary>
        public static int CATSAPI_Execute_SODTask(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_SODTask_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// StockFundQuery runs Prepare, Execute, then the Fetch below after the answer.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_StockFundQuery")]
        public static extern int CATSAPI_Prepare_StockFundQuery(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_StockFundQuery")]
        private static extern int CATSAPI_Execute_StockFundQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_StockFundQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_StockFundQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_StockFundQueryResult")]
        public static extern int CATSAPI_Fetch_StockFundQueryResult(IntPtr hHandle);

        /// <summary>
        /// StopSubAccountQuery is declared as Prepare and Execute only, with no Fetch beside it.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_StopSubAccountQuery")]
        public static extern int CATSAPI_Prepare_StopSubAccountQuery(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_StopSubAccountQuery")]
        private static extern int CATSAPI_Execute_StopSubAccountQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_StopSubAccountQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_StopSubAccountQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// SVRReloadCommodities is also Prepare and Execute only; the answer callback is the sole
        /// result.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_SVRReloadCommodities")]
        public static extern int CATSAPI_Prepare_SVRReloadCommodities(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SVRReloadCommodities")]
        private static extern int CATSAPI_Execute_SVRReloadCommodities_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_SVRReloadCommodities(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_SVRReloadCommodities_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// SystemEvent is a subscription built like ComponentStatus: PreSub, Subscribe, and later
        /// PreUnSub and UnSubscribe.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_SystemEvent")]
        public static extern int CATSAPI_PreSub_SystemEvent(IntPtr hHandle);
        /// <summary>
        /// Here the export is spelled Subscribe with a lowercase s, unlike the SubScribe of
        /// ComponentStatus and AlgoInstanceUpdateForMonitor. Each EntryPoint string must match its
        /// own export exactly.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_SystemEvent")]
        private static extern int CATSAPI_Subscribe_SystemEvent_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        /// <summary>
        /// The answer callback goes through a registered wrapper, while the publish callback is
        /// registered and passed to native code directly with pUserOnPublishArg.
        /// </summary>
        public static int CATSAPI_Subscribe_SystemEvent(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_SystemEvent_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_SystemEvent")]
        public static extern int CATSAPI_PreUnSub_SystemEvent(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_SystemEvent")]
        private static extern int CATSAPI_UnSubscribe_SystemEvent_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// As with the other unsubscribes, only a new answer wrapper is made; the publish delegate
        /// from Subscribe is not passed.
        /// </summary>
        public static int CATSAPI_UnSubscribe_SystemEvent(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_SystemEvent_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// The Tag subscription uses the lowercase Subscribe spelling, like SystemEvent.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_Tag")]
        public static extern int CATSAPI_PreSub_Tag(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_Tag")]
        private static extern int CATSAPI_Subscribe_Tag_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        /// <summary>
        /// The wrapper is registered before the publish delegate, and both are registered before
        /// native code is called.
        /// </summary>
        public static int CATSAPI_Subscribe_Tag(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_Tag_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_Tag")]
        public static extern int CATSAPI_PreUnSub_Tag(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_Tag")]
        private static extern int CATSAPI_UnSubscribe_Tag_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Ending the Tag subscription takes its own answer callback, wrapped afresh.
        /// </summary>
        public static int CATSAPI_UnSubscribe_Tag(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_Tag_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// TradeQueryForMgmt and TradeQueryNew are separate trade queries, each with Prepare,
        /// Execute and its own Fetch.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_TradeQueryForMgmt")]
        public static extern int CATSAPI_Prepare_TradeQueryForMgmt(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_TradeQueryForMgmt")]
        private static extern int CATSAPI_Execute_TradeQueryForMgmt_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_TradeQueryForMgmt(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_TradeQueryForMgmt_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_TradeQueryForMgmtResult")]
        public static extern int CATSAPI_Fetch_TradeQueryForMgmtResult(IntPtr hHandle);

        /// <summary>
        /// TradeQueryNew is independent of TradeQueryForMgmt above; use the Fetch that matches the
        /// Execute just run.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_TradeQueryNew")]
        public static extern int CATSAPI_Prepare_TradeQueryNew(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_TradeQueryNew")]
        private static extern int CATSAPI_Execute_TradeQueryNew_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        public static int CATSAPI_Execute_TradeQueryNew(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_TradeQueryNew_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_TradeQueryNewResult")]
        public static extern int CATSAPI_Fetch_TradeQueryNewResult(IntPtr hHandle);

        /// <summary>
        /// VerifyCode ends at Execute, so any verdict reaches the caller only through the answer
        /// callback.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_VerifyCode")]
        public static extern int CATSAPI_Prepare_VerifyCode(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_VerifyCode")]
        private static extern int CATSAPI_Execute_VerifyCode_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The last wrapper of the class, built the same way: a new wrapper, registration, then the
        /// native call with ExecCallback and PSequence.
        /// </summary>
        public static int CATSAPI_Execute_VerifyCode(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_VerifyCode_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
    }
}
