/*
 * Binds the algorithm-related exports of catsapi.dll for managed callers. Each operation is a
 * family of entries that all take the same native handle: a Prepare, PreSub or PreUnSub step, an
 * Execute, Subscribe or UnSubscribe step that takes callbacks, and one or more Fetch steps. Most
 * of the callback-taking exports are private and are reached through public wrappers at the end of
 * the class. Each wrapper puts the caller's answer callback and argument into a
 * CATSCallbackWrapper and registers it with AddCallbackRef. It then gives native code
 * CATSCallbackWrapper.ExecCallback, with the wrapper's PSequence in place of the caller's
 * argument.
 */
using System;
using System.Runtime.InteropServices;

namespace CATSAPI_CSharp
{
    /// <summary>
    /// The class has only static members and no instance state. The only shared state it reaches is
    /// whatever AddCallbackRef, inherited from CATSAPIBase, keeps for the callbacks it is given.
    /// Every member, extern or wrapper, returns the int the native function produced without
    /// checking or translating it, so error handling is left to the caller.
    /// </summary>
    public class CATSAPI_Algo : CATSAPIBase
    {
        // ALGO_INSTANCE_APIS
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_StartAlgo")]
        public static extern int CATSAPI_Prepare_StartAlgo(IntPtr hHandle);
        /// <summary>
        /// The managed name has an _Internal suffix so the public wrapper can use the plain name.
        /// EntryPoint is what binds the method to the native export. Renaming the C# method is
        /// harmless, but a typo in the string only shows up as a failed lookup the first time the
        /// method is called.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_StartAlgo")]
        private static extern int CATSAPI_Execute_StartAlgo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Fetch takes nothing but the handle, so the result it reads is tied to the handle used
        /// for Prepare and Execute, not to anything passed to the answer callback.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_StartAlgoResult")]
        public static extern int CATSAPI_Fetch_StartAlgoResult(IntPtr hHandle);

        /// <summary>
        /// StopAlgo matches StartAlgo entry for entry: public Prepare and Fetch, and a private
        /// Execute reached through CATSAPI_Execute_StopAlgo.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_StopAlgo")]
        public static extern int CATSAPI_Prepare_StopAlgo(IntPtr hHandle);
        /// <summary>
        /// Its only caller gives it CATSCallbackWrapper.ExecCallback and the wrapper's PSequence,
        /// so native code sees the wrapper's values and not the user's delegate or argument.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_StopAlgo")]
        private static extern int CATSAPI_Execute_StopAlgo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_StopAlgoResult")]
        public static extern int CATSAPI_Fetch_StopAlgoResult(IntPtr hHandle);

        /// <summary>
        /// UpdateAlgoInstance follows the same three-step shape. Its Fetch export is named
        /// UpdateAlgoInstanceResult, which keeps the name pattern of the StartAlgo and StopAlgo
        /// groups.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_UpdateAlgoInstance")]
        public static extern int CATSAPI_Prepare_UpdateAlgoInstance(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_UpdateAlgoInstance")]
        private static extern int CATSAPI_Execute_UpdateAlgoInstance_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_UpdateAlgoInstanceResult")]
        public static extern int CATSAPI_Fetch_UpdateAlgoInstanceResult(IntPtr hHandle);

        /// <summary>
        /// Subscription groups have a different shape. PreSub and PreUnSub are separate preparation
        /// steps, Subscribe takes two callback and argument pairs, and UnSubscribe takes one.
        /// AlgoStatus then has three Fetch entries.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_AlgoStatus")]
        public static extern int CATSAPI_PreSub_AlgoStatus(IntPtr hHandle);
        /// <summary>
        /// The first pair is the publish callback and its argument, and the second is the answer
        /// callback and its argument. The wrapper replaces only the second pair, so published data
        /// reaches the caller's own delegate together with the caller's own argument.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AlgoStatus")]
        private static extern int CATSAPI_Subscribe_AlgoStatus_Internal(
            IntPtr hHandle,
            TS_Notify_t pUserOnPublish,
            IntPtr pUserOnPublishArg,
            TS_Notify_t pUserOnAnswer,
            IntPtr pUserOnAnswerArg);
        /// <summary>
        /// Unsubscribing has its own preparation export rather than reusing PreSub. The UnSubscribe
        /// call that follows takes an answer callback and argument only, with no publish pair.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_AlgoStatus")]
        public static extern int CATSAPI_PreUnSub_AlgoStatus(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_AlgoStatus")]
        private static extern int CATSAPI_UnSubscribe_AlgoStatus_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Three exports read different parts of an AlgoStatus result from one handle: the main
        /// record, then ExecDatas, then Params. Each part is a separate native call returning its
        /// own int.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoStatusResult")]
        public static extern int CATSAPI_Fetch_AlgoStatusResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoStatusResult_ExecDatas")]
        public static extern int CATSAPI_Fetch_AlgoStatusResult_ExecDatas(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoStatusResult_Params")]
        public static extern int CATSAPI_Fetch_AlgoStatusResult_Params(IntPtr hHandle);

        /// <summary>
        /// The AlgoInstance subscription has the same five-entry subscribe and unsubscribe shape as
        /// AlgoStatus. It is followed by three Fetch exports: instance, instance list and instance
        /// param.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_AlgoInstance")]
        public static extern int CATSAPI_PreSub_AlgoInstance(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AlgoInstance")]
        private static extern int CATSAPI_Subscribe_AlgoInstance_Internal(
            IntPtr hHandle,
            TS_Notify_t pUserOnPublish,
            IntPtr pUserOnPublishArg,
            TS_Notify_t pUserOnAnswer,
            IntPtr pUserOnAnswerArg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_AlgoInstance")]
        public static extern int CATSAPI_PreUnSub_AlgoInstance(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_AlgoInstance")]
        private static extern int CATSAPI_UnSubscribe_AlgoInstance_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The singular AlgoInstanceParamResult read here is a different export from the plural
        /// AlgoInstanceParamsResult used by the QryAlgoInstanceParams request below, so the two
        /// names must not be swapped.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoInstanceResult")]
        public static extern int CATSAPI_Fetch_AlgoInstanceResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoInstanceListResult")]
        public static extern int CATSAPI_Fetch_AlgoInstanceListResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoInstanceParamResult")]
        public static extern int CATSAPI_Fetch_AlgoInstanceParamResult(IntPtr hHandle);

        /// <summary>
        /// The Ex variant has its own complete set of exports, including separate PreSub and
        /// PreUnSub. Its Fetch names put Ex after Result (AlgoInstanceResultEx) rather than before
        /// it.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_AlgoInstanceEx")]
        public static extern int CATSAPI_PreSub_AlgoInstanceEx(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AlgoInstanceEx")]
        private static extern int CATSAPI_Subscribe_AlgoInstanceEx_Internal(
            IntPtr hHandle,
            TS_Notify_t pUserOnPublish,
            IntPtr pUserOnPublishArg,
            TS_Notify_t pUserOnAnswer,
            IntPtr pUserOnAnswerArg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_AlgoInstanceEx")]
        public static extern int CATSAPI_PreUnSub_AlgoInstanceEx(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_AlgoInstanceEx")]
        private static extern int CATSAPI_UnSubscribe_AlgoInstanceEx_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoInstanceResultEx")]
        public static extern int CATSAPI_Fetch_AlgoInstanceResultEx(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoInstanceParamResultEx")]
        public static extern int CATSAPI_Fetch_AlgoInstanceParamResultEx(IntPtr hHandle);

        /// <summary>
        /// AlgoExecStatisData has two subscription variants, a plain one and a ByAlgoId one. Both
        /// are declared here back to back, each with its own PreSub, Subscribe, PreUnSub and
        /// UnSubscribe.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_AlgoExecStatisData")]
        public static extern int CATSAPI_PreSub_AlgoExecStatisData(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AlgoExecStatisData")]
        private static extern int CATSAPI_Subscribe_AlgoExecStatisData_Internal(
            IntPtr hHandle,
            TS_Notify_t pUserOnPublish,
            IntPtr pUserOnPublishArg,
            TS_Notify_t pUserOnAnswer,
            IntPtr pUserOnAnswerArg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_AlgoExecStatisData")]
        public static extern int CATSAPI_PreUnSub_AlgoExecStatisData(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_AlgoExecStatisData")]
        private static extern int CATSAPI_UnSubscribe_AlgoExecStatisData_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The ByAlgoId variant has no Fetch export inside its own block. The pair of Fetch exports
        /// that follows it is the only AlgoExecStatisData fetch in this class.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_AlgoExecStatisDataByAlgoId")]
        public static extern int CATSAPI_PreSub_AlgoExecStatisDataByAlgoId(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AlgoExecStatisDataByAlgoId")]
        private static extern int CATSAPI_Subscribe_AlgoExecStatisDataByAlgoId_Internal(
            IntPtr hHandle,
            TS_Notify_t pUserOnPublish,
            IntPtr pUserOnPublishArg,
            TS_Notify_t pUserOnAnswer,
            IntPtr pUserOnAnswerArg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_AlgoExecStatisDataByAlgoId")]
        public static extern int CATSAPI_PreUnSub_AlgoExecStatisDataByAlgoId(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_AlgoExecStatisDataByAlgoId")]
        private static extern int CATSAPI_UnSubscribe_AlgoExecStatisDataByAlgoId_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// There are two reads: the main result, and a separate _ExecStatisData part fetched from
        /// the same handle.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoExecStatisDataResult")]
        public static extern int CATSAPI_Fetch_AlgoExecStatisDataResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoExecStatisDataResult_ExecStatisData")]
        public static extern int CATSAPI_Fetch_AlgoExecStatisDataResult_ExecStatisData(IntPtr hHandle);

        /// <summary>
        /// AlgoRunLog is another complete subscription group. Its result is split into a main
        /// record and a _Logs part, fetched with two calls.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_AlgoRunLog")]
        public static extern int CATSAPI_PreSub_AlgoRunLog(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AlgoRunLog")]
        private static extern int CATSAPI_Subscribe_AlgoRunLog_Internal(
            IntPtr hHandle,
            TS_Notify_t pUserOnPublish,
            IntPtr pUserOnPublishArg,
            TS_Notify_t pUserOnAnswer,
            IntPtr pUserOnAnswerArg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_AlgoRunLog")]
        public static extern int CATSAPI_PreUnSub_AlgoRunLog(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_AlgoRunLog")]
        private static extern int CATSAPI_UnSubscribe_AlgoRunLog_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoRunLogResult")]
        public static extern int CATSAPI_Fetch_AlgoRunLogResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoRunLogResult_Logs")]
        public static extern int CATSAPI_Fetch_AlgoRunLogResult_Logs(IntPtr hHandle);

        /// <summary>
        /// AlgoInstOrders declares a PreSub, a private Subscribe and a single Fetch. The Fetch
        /// export is named CATSAPI_Fetch_AlgoInst_Order, which does not follow the XResult naming
        /// used elsewhere, so searches by the usual pattern will miss it.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_AlgoInstOrders")]
        public static extern int CATSAPI_PreSub_AlgoInstOrders(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AlgoInstOrders")]
        private static extern int CATSAPI_Subscribe_AlgoInstOrders_Internal(
            IntPtr hHandle,
            TS_Notify_t pUserOnPublish,
            IntPtr pUserOnPublishArg,
            TS_Notify_t pUserOnAnswer,
            IntPtr pUserOnAnswerArg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoInst_Order")]
        public static extern int CATSAPI_Fetch_AlgoInst_Order(IntPtr hHandle);

        /// <summary>
        /// AlgoInstCancelOrders has the same shape as AlgoInstOrders. Its single Fetch export is
        /// CATSAPI_Fetch_AlgoInst_CancelOrder.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_AlgoInstCancelOrders")]
        public static extern int CATSAPI_PreSub_AlgoInstCancelOrders(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AlgoInstCancelOrders")]
        private static extern int CATSAPI_Subscribe_AlgoInstCancelOrders_Internal(
            IntPtr hHandle,
            TS_Notify_t pUserOnPublish,
            IntPtr pUserOnPublishArg,
            TS_Notify_t pUserOnAnswer,
            IntPtr pUserOnAnswerArg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoInst_CancelOrder")]
        public static extern int CATSAPI_Fetch_AlgoInst_CancelOrder(IntPtr hHandle);

        /// <summary>
        /// UpdateAlgoOrderStatus is a Prepare, Execute and Fetch request. The Fetch export drops
        /// "Status" from the name and is CATSAPI_Fetch_UpdateAlgoOrderResult.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_UpdateAlgoOrderStatus")]
        public static extern int CATSAPI_Prepare_UpdateAlgoOrderStatus(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_UpdateAlgoOrderStatus")]
        private static extern int CATSAPI_Execute_UpdateAlgoOrderStatus_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_UpdateAlgoOrderResult")]
        public static extern int CATSAPI_Fetch_UpdateAlgoOrderResult(IntPtr hHandle);

        /// <summary>
        /// For QryCatsAlgo, the Fetch export is named after the result (CatsAlgoResult) and not
        /// after the request, so the Qry prefix does not appear in it.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_QryCatsAlgo")]
        public static extern int CATSAPI_Prepare_QryCatsAlgo(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QryCatsAlgo")]
        private static extern int CATSAPI_Execute_QryCatsAlgo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_CatsAlgoResult")]
        public static extern int CATSAPI_Fetch_CatsAlgoResult(IntPtr hHandle);

        /// <summary>
        /// QryAlgoParams follows the same naming: Prepare_QryAlgoParams and Execute_QryAlgoParams,
        /// read back through Fetch_AlgoParamsResult.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_QryAlgoParams")]
        public static extern int CATSAPI_Prepare_QryAlgoParams(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QryAlgoParams")]
        private static extern int CATSAPI_Execute_QryAlgoParams_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoParamsResult")]
        public static extern int CATSAPI_Fetch_AlgoParamsResult(IntPtr hHandle);

        /// <summary>
        /// QryAlgoInstance has no single result Fetch. Its results are read through two exports
        /// from the same handle: the instance part and the instance params part.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_QryAlgoInstance")]
        public static extern int CATSAPI_Prepare_QryAlgoInstance(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QryAlgoInstance")]
        private static extern int CATSAPI_Execute_QryAlgoInstance_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_QryAlgoInstResult_AlgoInst")]
        public static extern int CATSAPI_Fetch_QryAlgoInstResult_AlgoInst(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_QryAlgoInstResult_AlgoInstParams")]
        public static extern int CATSAPI_Fetch_QryAlgoInstResult_AlgoInstParams(IntPtr hHandle);

        /// <summary>
        /// The plural AlgoInstanceParamsResult read here is distinct from the singular
        /// AlgoInstanceParamResult of the AlgoInstance subscription above.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_QryAlgoInstanceParams")]
        public static extern int CATSAPI_Prepare_QryAlgoInstanceParams(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QryAlgoInstanceParams")]
        private static extern int CATSAPI_Execute_QryAlgoInstanceParams_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoInstanceParamsResult")]
        public static extern int CATSAPI_Fetch_AlgoInstanceParamsResult(IntPtr hHandle);

        /// <summary>
        /// AddAlgoTemplates is a Prepare, Execute and Fetch request. Its Execute goes through
        /// CATSAPI_Execute_AddAlgoTemplates below.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_AddAlgoTemplates")]
        public static extern int CATSAPI_Prepare_AddAlgoTemplates(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AddAlgoTemplates")]
        private static extern int CATSAPI_Execute_AddAlgoTemplates_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AddAlgoTemplatesResult")]
        public static extern int CATSAPI_Fetch_AddAlgoTemplatesResult(IntPtr hHandle);

        /// <summary>
        /// CAProcess is a full subscription group. It has a main Fetch and a _Processes Fetch,
        /// which read two parts of one result from the handle.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_CAProcess")]
        public static extern int CATSAPI_PreSub_CAProcess(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_CAProcess")]
        private static extern int CATSAPI_Subscribe_CAProcess_Internal(
            IntPtr hHandle,
            TS_Notify_t pUserOnPublish,
            IntPtr pUserOnPublishArg,
            TS_Notify_t pUserOnAnswer,
            IntPtr pUserOnAnswerArg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_CAProcess")]
        public static extern int CATSAPI_PreUnSub_CAProcess(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_CAProcess")]
        private static extern int CATSAPI_UnSubscribe_CAProcess_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_CAProcessResult")]
        public static extern int CATSAPI_Fetch_CAProcessResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_CAProcessResult_Processes")]
        public static extern int CATSAPI_Fetch_CAProcessResult_Processes(IntPtr hHandle);

        /// <summary>
        /// CACommonProcess has the same layout as CAProcess, with separately named exports for
        /// every step, including its own _Processes fetch.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_CACommonProcess")]
        public static extern int CATSAPI_PreSub_CACommonProcess(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_CACommonProcess")]
        private static extern int CATSAPI_Subscribe_CACommonProcess_Internal(
            IntPtr hHandle,
            TS_Notify_t pUserOnPublish,
            IntPtr pUserOnPublishArg,
            TS_Notify_t pUserOnAnswer,
            IntPtr pUserOnAnswerArg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_CACommonProcess")]
        public static extern int CATSAPI_PreUnSub_CACommonProcess(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_CACommonProcess")]
        private static extern int CATSAPI_UnSubscribe_CACommonProcess_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_CACommonProcessResult")]
        public static extern int CATSAPI_Fetch_CACommonProcessResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_CACommonProcessResult_Processes")]
        public static extern int CATSAPI_Fetch_CACommonProcessResult_Processes(IntPtr hHandle);

        /// <summary>
        /// QueryATRelevantParam returns its result in two parts, _Algos and _AlgosParams. Each is
        /// read by its own Fetch call, and there is no combined Result export.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_QueryATRelevantParam")]
        public static extern int CATSAPI_Prepare_QueryATRelevantParam(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryATRelevantParam")]
        private static extern int CATSAPI_Execute_QueryATRelevantParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_QueryATRelevantParamResult_Algos")]
        public static extern int CATSAPI_Fetch_QueryATRelevantParamResult_Algos(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_QueryATRelevantParamResult_AlgosParams")]
        public static extern int CATSAPI_Fetch_QueryATRelevantParamResult_AlgosParams(IntPtr hHandle);

        /// <summary>
        /// AlgoTypeQuery is a plain three-step request whose single Fetch export is
        /// AlgoTypeQueryResult.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_AlgoTypeQuery")]
        public static extern int CATSAPI_Prepare_AlgoTypeQuery(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AlgoTypeQuery")]
        private static extern int CATSAPI_Execute_AlgoTypeQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoTypeQueryResult")]
        public static extern int CATSAPI_Fetch_AlgoTypeQueryResult(IntPtr hHandle);

        /// <summary>
        /// AlgoQuery, like QueryATRelevantParam, splits its result into _Algos and _Params fetches
        /// with no combined Result export.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_AlgoQuery")]
        public static extern int CATSAPI_Prepare_AlgoQuery(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AlgoQuery")]
        private static extern int CATSAPI_Execute_AlgoQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoQueryResult_Algos")]
        public static extern int CATSAPI_Fetch_AlgoQueryResult_Algos(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AlgoQueryResult_Params")]
        public static extern int CATSAPI_Fetch_AlgoQueryResult_Params(IntPtr hHandle);

        /// <summary>
        /// CommitAlgoInstanceParam has the usual Prepare, Execute and Fetch entries for committing
        /// instance parameters.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_CommitAlgoInstanceParam")]
        public static extern int CATSAPI_Prepare_CommitAlgoInstanceParam(IntPtr hHandle);
        /// <summary>
        /// Managed callers are meant to use CATSAPI_Execute_CommitAlgoInstanceParam. That wrapper
        /// puts ExecCallback and PSequence in place of the caller's callback and argument.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_CommitAlgoInstanceParam")]
        public static extern int CATSAPI_Execute_CommitAlgoInstanceParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_CommitAlgoInstanceParamResult")]
        public static extern int CATSAPI_Fetch_CommitAlgoInstanceParamResult(IntPtr hHandle);

        /// <summary>
        /// The Agent-prefixed requests repeat StartAlgo, StopAlgo and UpdateAlgoInstance with their
        /// own exports and their own wrappers. They share only the pattern with the non-Agent
        /// versions, so a change to one set does not carry over to the other.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_AgentStartAlgo")]
        public static extern int CATSAPI_Prepare_AgentStartAlgo(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgentStartAlgo")]
        private static extern int CATSAPI_Execute_AgentStartAlgo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AgentStartAlgoResult")]
        public static extern int CATSAPI_Fetch_AgentStartAlgoResult(IntPtr hHandle);

        /// <summary>
        /// AgentStopAlgo is the Agent counterpart of StopAlgo, bound to separate native exports.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_AgentStopAlgo")]
        public static extern int CATSAPI_Prepare_AgentStopAlgo(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgentStopAlgo")]
        private static extern int CATSAPI_Execute_AgentStopAlgo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AgentStopAlgoResult")]
        public static extern int CATSAPI_Fetch_AgentStopAlgoResult(IntPtr hHandle);

        /// <summary>
        /// AgentUpdateAlgoInstance matches UpdateAlgoInstance step for step, under Agent-prefixed
        /// export names.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_AgentUpdateAlgoInstance")]
        public static extern int CATSAPI_Prepare_AgentUpdateAlgoInstance(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgentUpdateAlgoInstance")]
        private static extern int CATSAPI_Execute_AgentUpdateAlgoInstance_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AgentUpdateAlgoInstanceResult")]
        public static extern int CATSAPI_Fetch_AgentUpdateAlgoInstanceResult(IntPtr hHandle);

        /// <summary>
        /// The AgentAlgoInstanceEx subscription mirrors AlgoInstanceEx, including the two
        /// Ex-suffixed Fetch exports, under Agent-prefixed names.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_AgentAlgoInstanceEx")]
        public static extern int CATSAPI_PreSub_AgentAlgoInstanceEx(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AgentAlgoInstanceEx")]
        private static extern int CATSAPI_Subscribe_AgentAlgoInstanceEx_Internal(
            IntPtr hHandle,
            TS_Notify_t pUserOnPublish,
            IntPtr pUserOnPublishArg,
            TS_Notify_t pUserOnAnswer,
            IntPtr pUserOnAnswerArg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_AgentAlgoInstanceEx")]
        public static extern int CATSAPI_PreUnSub_AgentAlgoInstanceEx(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_AgentAlgoInstanceEx")]
        private static extern int CATSAPI_UnSubscribe_AgentAlgoInstanceEx_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AgentAlgoInstanceResultEx")]
        public static extern int CATSAPI_Fetch_AgentAlgoInstanceResultEx(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AgentAlgoInstanceParamResultEx")]
        public static extern int CATSAPI_Fetch_AgentAlgoInstanceParamResultEx(IntPtr hHandle);

        /// <summary>
        /// Unlike the non-Agent set, which has both a plain and a ByAlgoId AlgoExecStatisData
        /// subscription, the Agent set declares only the ByAlgoId form.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_AgentAlgoExecStatisDataByAlgoId")]
        public static extern int CATSAPI_PreSub_AgentAlgoExecStatisDataByAlgoId(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AgentAlgoExecStatisDataByAlgoId")]
        private static extern int CATSAPI_Subscribe_AgentAlgoExecStatisDataByAlgoId_Internal(
            IntPtr hHandle,
            TS_Notify_t pUserOnPublish,
            IntPtr pUserOnPublishArg,
            TS_Notify_t pUserOnAnswer,
            IntPtr pUserOnAnswerArg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_AgentAlgoExecStatisDataByAlgoId")]
        public static extern int CATSAPI_PreUnSub_AgentAlgoExecStatisDataByAlgoId(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_AgentAlgoExecStatisDataByAlgoId")]
        private static extern int CATSAPI_UnSubscribe_AgentAlgoExecStatisDataByAlgoId_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The Agent statistics result is read in two calls, the main result and an _ExecStatisData
        /// part, just like the non-Agent pair.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AgentAlgoExecStatisDataResult")]
        public static extern int CATSAPI_Fetch_AgentAlgoExecStatisDataResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AgentAlgoExecStatisDataResult_ExecStatisData")]
        public static extern int CATSAPI_Fetch_AgentAlgoExecStatisDataResult_ExecStatisData(IntPtr hHandle);

        /// <summary>
        /// AgentAlgoRunLog mirrors AlgoRunLog, including the separate _Logs fetch.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_AgentAlgoRunLog")]
        public static extern int CATSAPI_PreSub_AgentAlgoRunLog(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AgentAlgoRunLog")]
        private static extern int CATSAPI_Subscribe_AgentAlgoRunLog_Internal(
            IntPtr hHandle,
            TS_Notify_t pUserOnPublish,
            IntPtr pUserOnPublishArg,
            TS_Notify_t pUserOnAnswer,
            IntPtr pUserOnAnswerArg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_AgentAlgoRunLog")]
        public static extern int CATSAPI_PreUnSub_AgentAlgoRunLog(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_AgentAlgoRunLog")]
        private static extern int CATSAPI_UnSubscribe_AgentAlgoRunLog_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AgentAlgoRunLogResult")]
        public static extern int CATSAPI_Fetch_AgentAlgoRunLogResult(IntPtr hHandle);
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_AgentAlgoRunLogResult_Logs")]
        public static extern int CATSAPI_Fetch_AgentAlgoRunLogResult_Logs(IntPtr hHandle);

        /// <summary>
        /// This is the pattern every Execute wrapper below follows. It builds a CATSCallbackWrapper
        /// holding the caller's delegate and argument, registers it, and calls the private export
        /// with CATSCallbackWrapper.ExecCallback and PSequence. The native int is returned
        /// unchanged.
        /// </summary>
        public static int CATSAPI_Execute_StartAlgo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The caller's arg is stored in PArg and is not sent to native code. Only the
            // wrapper's PSequence crosses the boundary.
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            // Native code receives only PSequence, an IntPtr, and no managed reference to this
            // wrapper. After this method returns, the wrapper stays reachable only through what
            // AddCallbackRef keeps, so the registration must come before the native call and must
            // not be removed.
            AddCallbackRef(pCallBack);
            // CATSCallbackWrapper.ExecCallback is passed where the user's callback would go. The
            // user's pUserOnAnswer sits only in PCallback and is never handed to the native export
            // directly.
            return CATSAPI_Execute_StartAlgo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// This wrapper is the same as the StartAlgo wrapper except for the export it calls. A
        /// change to the wrapping pattern has to be made in every such method, because none of them
        /// share a helper.
        /// </summary>
        public static int CATSAPI_Execute_StopAlgo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_StopAlgo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The parameters are split across lines here, but the body is the same three steps: wrap,
        /// register, call the private export.
        /// </summary>
        public static int CATSAPI_Execute_UpdateAlgoInstance(IntPtr hHandle,
            TS_Notify_t pUserOnAnswer,
            IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_UpdateAlgoInstance_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Subscribe wrappers treat the two callbacks differently. The answer callback is wrapped
        /// and replaced by ExecCallback plus PSequence. The publish callback is passed through as
        /// given, with the caller's own publish argument.
        /// </summary>
        public static int CATSAPI_Subscribe_AlgoStatus(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // Only the answer pair goes into the wrapper. pUserOnAnswerArg becomes PArg, and
            // pUserOnPublishArg is not stored anywhere on the managed side.
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            // The publish delegate is registered directly, not wrapped. Native code will call it
            // itself, possibly many times after this method returns, and a delegate given to
            // native code must stay reachable from managed code for as long as it can be called.
            AddCallbackRef(pUserOnPublish);
            // The argument order must match the native export: handle, publish delegate, publish
            // argument, ExecCallback, PSequence. Swapping the pairs would send answers to the
            // publish handler with the wrong argument.
            return CATSAPI_Subscribe_AlgoStatus_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The unsubscribe wrapper wraps and registers only the answer callback, because the
        /// UnSubscribe export takes no publish callback.
        /// </summary>
        public static int CATSAPI_UnSubscribe_AlgoStatus(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_AlgoStatus_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The AlgoInstance subscribe wrapper registers two objects, the answer wrapper and the
        /// publish delegate, before the native call.
        /// </summary>
        public static int CATSAPI_Subscribe_AlgoInstance(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_AlgoInstance_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// This wraps the answer callback for the AlgoInstance unsubscribe. It has the same body as
        /// the other unsubscribe wrappers, bound to its own private export.
        /// </summary>
        public static int CATSAPI_UnSubscribe_AlgoInstance(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_AlgoInstance_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The Ex subscription wrapper is the same as the AlgoInstance one apart from the export it
        /// calls. The publish delegate goes straight to native code.
        /// </summary>
        public static int CATSAPI_Subscribe_AlgoInstanceEx(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_AlgoInstanceEx_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The answer to the Ex unsubscribe comes back through ExecCallback, which receives the
        /// PSequence created here.
        /// </summary>
        public static int CATSAPI_UnSubscribe_AlgoInstanceEx(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_AlgoInstanceEx_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// For plain AlgoExecStatisData, each call registers its own new answer wrapper and also
        /// registers the publish delegate it is given.
        /// </summary>
        public static int CATSAPI_Subscribe_AlgoExecStatisData(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_AlgoExecStatisData_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Unsubscribes the plain statistics stream. The answer callback is wrapped and registered
        /// before the private UnSubscribe export is called.
        /// </summary>
        public static int CATSAPI_UnSubscribe_AlgoExecStatisData(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_AlgoExecStatisData_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The ByAlgoId subscribe wrapper is identical to the plain statistics wrapper except for
        /// the bound export. Which algorithm is targeted is not a parameter here.
        /// </summary>
        public static int CATSAPI_Subscribe_AlgoExecStatisDataByAlgoId(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_AlgoExecStatisDataByAlgoId_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Unsubscribes the ByAlgoId statistics stream through its own private export, with a fresh
        /// answer wrapper.
        /// </summary>
        public static int CATSAPI_UnSubscribe_AlgoExecStatisDataByAlgoId(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_AlgoExecStatisDataByAlgoId_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Subscribes to AlgoRunLog. Log entries come in through pUserOnPublish, and the subscribe
        /// answer goes through the wrapper.
        /// </summary>
        public static int CATSAPI_Subscribe_AlgoRunLog(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_AlgoRunLog_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The AlgoRunLog unsubscribe wrapper follows the standard wrap, register, call order.
        /// </summary>
        public static int CATSAPI_UnSubscribe_AlgoRunLog(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_AlgoRunLog_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// AlgoInstOrders has a subscribe wrapper only. Its publish delegate is registered and
        /// passed on in the same way as for the other subscriptions.
        /// </summary>
        public static int CATSAPI_Subscribe_AlgoInstOrders(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_AlgoInstOrders_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The AlgoInstCancelOrders subscribe wrapper has the same body as the AlgoInstOrders
        /// wrapper, bound to the cancel-order export.
        /// </summary>
        public static int CATSAPI_Subscribe_AlgoInstCancelOrders(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_AlgoInstCancelOrders_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// This Execute wrapper is for UpdateAlgoOrderStatus. Its answer callback is wrapped, and
        /// the matching Fetch export is read from the same handle.
        /// </summary>
        public static int CATSAPI_Execute_UpdateAlgoOrderStatus(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_UpdateAlgoOrderStatus_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Runs the QryCatsAlgo request. The caller's callback is reached only through
        /// CATSCallbackWrapper, with its arg kept in PArg.
        /// </summary>
        public static int CATSAPI_Execute_QryCatsAlgo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_QryCatsAlgo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Runs QryAlgoParams through the standard wrapper pattern, and returns the private
        /// export's int unchanged.
        /// </summary>
        public static int CATSAPI_Execute_QryAlgoParams(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_QryAlgoParams_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Runs QryAlgoInstance. Its two-part result is then read through the AlgoInst and
        /// AlgoInstParams fetch exports on the same handle.
        /// </summary>
        public static int CATSAPI_Execute_QryAlgoInstance(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_QryAlgoInstance_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The QryAlgoInstanceParams wrapper has the same body as the other Execute wrappers, bound
        /// to its private export.
        /// </summary>
        public static int CATSAPI_Execute_QryAlgoInstanceParams(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_QryAlgoInstanceParams_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The AddAlgoTemplates wrapper registers a new CATSCallbackWrapper for every call, so each
        /// request has its own PSequence value.
        /// </summary>
        public static int CATSAPI_Execute_AddAlgoTemplates(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_AddAlgoTemplates_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Subscribes to CAProcess. The publish delegate and its argument go to native code as
        /// given, and the answer pair is swapped for ExecCallback and PSequence.
        /// </summary>
        public static int CATSAPI_Subscribe_CAProcess(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_CAProcess_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Unsubscribes CAProcess with a wrapped answer callback. No publish delegate is involved
        /// in this call.
        /// </summary>
        public static int CATSAPI_UnSubscribe_CAProcess(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_CAProcess_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The CACommonProcess subscribe wrapper matches the CAProcess wrapper except for the bound
        /// export.
        /// </summary>
        public static int CATSAPI_Subscribe_CACommonProcess(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_CACommonProcess_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Unsubscribes CACommonProcess. The body is the same as the CAProcess unsubscribe wrapper
        /// apart from the export it calls.
        /// </summary>
        public static int CATSAPI_UnSubscribe_CACommonProcess(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_CACommonProcess_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Runs QueryATRelevantParam. Its results are read afterwards through the two _Algos and
        /// _AlgosParams fetch exports.
        /// </summary>
        public static int CATSAPI_Execute_QueryATRelevantParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_QueryATRelevantParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Runs AlgoTypeQuery through the wrapped-callback pattern, and returns the native int as
        /// is.
        /// </summary>
        public static int CATSAPI_Execute_AlgoTypeQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_AlgoTypeQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Runs AlgoQuery. Its result is read afterwards through the separate _Algos and _Params
        /// fetches.
        /// </summary>
        public static int CATSAPI_Execute_AlgoQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_AlgoQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// This wrapper calls CATSAPI_Execute_CommitAlgoInstanceParam_Internal with ExecCallback
        /// and PSequence, after registering the wrapper for the caller's answer callback.
        /// </summary>
        public static int CATSAPI_Execute_CommitAlgoInstanceParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_CommitAlgoInstanceParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }

        /// <summary>
        /// This is the Agent counterpart of the StartAlgo wrapper. It has the same body and calls
        /// the AgentStartAlgo export.
        /// </summary>
        public static int CATSAPI_Execute_AgentStartAlgo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_AgentStartAlgo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The Agent StopAlgo wrapper wraps and registers the answer callback, then calls its
        /// private export.
        /// </summary>
        public static int CATSAPI_Execute_AgentStopAlgo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_AgentStopAlgo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The AgentUpdateAlgoInstance wrapper follows the same wrap, register, call order as the
        /// non-Agent update wrapper.
        /// </summary>
        public static int CATSAPI_Execute_AgentUpdateAlgoInstance(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_Execute_AgentUpdateAlgoInstance_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// This is the Agent subscribe wrapper for the Ex instance stream. Both the answer wrapper
        /// and the publish delegate are registered before the native call.
        /// </summary>
        public static int CATSAPI_Subscribe_AgentAlgoInstanceEx(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_AgentAlgoInstanceEx_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Unsubscribes the Agent Ex instance stream with a newly wrapped answer callback.
        /// </summary>
        public static int CATSAPI_UnSubscribe_AgentAlgoInstanceEx(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_AgentAlgoInstanceEx_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// The Agent ByAlgoId statistics subscribe wrapper passes the publish delegate straight
        /// through and replaces the answer pair with ExecCallback and PSequence.
        /// </summary>
        public static int CATSAPI_Subscribe_AgentAlgoExecStatisDataByAlgoId(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_AgentAlgoExecStatisDataByAlgoId_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Unsubscribes the Agent ByAlgoId statistics stream through its own private export.
        /// </summary>
        public static int CATSAPI_UnSubscribe_AgentAlgoExecStatisDataByAlgoId(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_AgentAlgoExecStatisDataByAlgoId_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// Subscribes to the Agent run log. Log data goes to pUserOnPublish, which is registered
        /// here alongside the answer wrapper.
        /// </summary>
        public static int CATSAPI_Subscribe_AgentAlgoRunLog(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(pCallBack);
            AddCallbackRef(pUserOnPublish);
            return CATSAPI_Subscribe_AgentAlgoRunLog_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
        /// <summary>
        /// This is the last Agent wrapper, and it unsubscribes the Agent run log. Its answer
        /// arrives through ExecCallback with the PSequence created here.
        /// </summary>
        public static int CATSAPI_UnSubscribe_AgentAlgoRunLog(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper pCallBack = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(pCallBack);
            return CATSAPI_UnSubscribe_AgentAlgoRunLog_Internal(hHandle, CATSCallbackWrapper.ExecCallback, pCallBack.PSequence);
        }
    }
}
