/*
 * Binds the option-trading exports of catsapi.dll to static C# methods. They cover market
 * snapshots and volatility wings, model and strategy parameters, hedging, portfolios, option
 * combinations and covered transfers. Each operation is a Prepare (or PreSub) import, an Execute
 * (or Subscribe) method and one or more Fetch imports, all taking the same native handle. Prepare
 * and Fetch go straight to the DLL. Execute goes through a public wrapper that puts the caller's
 * answer callback and argument in a new CATSCallbackWrapper and registers it with AddCallbackRef.
 * The DLL then receives CATSCallbackWrapper.ExecCallback and the wrapper's PSequence in place of
 * the caller's pair.
 */
using System;
using System.Runtime.InteropServices;

namespace CATSAPI_CSharp
{
	/// <summary>
	/// Every member is static, so instances carry no state. The only shared state the Execute
	/// methods touch is what AddCallbackRef, called unqualified and not declared here, keeps on the
	/// CATSAPIBase side.
	/// </summary>
	public class CATSAPI_Option: CATSAPIBase
	{

#region MarketData

		#region 行情快照查询

		#region QueryOMMModelData
        // 行情快照查询
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryOMMModelData(IntPtr hHandle);

        /// <summary>
        /// EntryPoint makes the private extern bind to the real export name, which the public
        /// method below reuses as its own name. Without it the runtime would look for an export
        /// literally ending in _Internal.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryOMMModelData")]
        private static extern int CATSAPI_Execute_QueryOMMModelData_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Returns the DLL's code as is, with no check or exception. The DLL never sees
        /// pUserOnAnswer or arg. It calls ExecCallback and carries PSequence, while the caller's
        /// pair waits in the wrapper's PCallback and PArg.
        /// </summary>
        public static int CATSAPI_Execute_QueryOMMModelData(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // A new wrapper is built on every call. If a caller issues this query twice, once with
            // callback A and argument 1 and then with callback B and argument 2, each call has its
            // own wrapper holding its own pair.
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            // A null pUserOnAnswer is stored as null here, yet the DLL still receives the non-null
            // ExecCallback, so what happens on answer depends on how ExecCallback treats an empty
            // PCallback.
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            // Runs before the native call, so the wrapper is registered even when the DLL then
            // returns a failure code. After this method returns, wrapper1 is out of scope, and the
            // DLL holds only PSequence, not the object itself.
            AddCallbackRef(wrapper1);

            // The handle is passed through unchecked. An IntPtr.Zero handle reaches the DLL after
            // the wrapper has already been registered.
            return CATSAPI_Execute_QueryOMMModelData_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }


        /// <summary>
        /// Fetch imports take only the handle and return an int, with no out parameters, so any
        /// result data stays behind the native handle. Underlings, Models and OmmInstruments are
        /// three separate reads on it.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOMMModelDataResult_Underlings(IntPtr hHandle);
        
		/// <summary>
		/// The name places this read after the Execute above on the same handle, but nothing in
		/// this class enforces that order or tracks which query the handle last ran.
		/// </summary>
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOMMModelDataResult_Models(IntPtr hHandle);

        /// <summary>
        /// Like its two siblings, this read returns a bare int whose meaning is defined by the DLL.
        /// It is passed to the caller without interpretation.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOMMModelDataResult_OmmInstruments(IntPtr hHandle);
        #endregion

		#region QueryWingCurve
        // 波动率曲线查询
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryWingCurve(IntPtr hHandle);

        /// <summary>
        /// The same EntryPoint renaming as every other Execute binding, here for the wing-curve
        /// query.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryWingCurve")]
        private static extern int CATSAPI_Execute_QueryWingCurve_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Follows the same wrapping steps as the snapshot query. The caller's callback is reached
        /// only through ExecCallback, so changing the order of the steps below would hand the DLL a
        /// PSequence from a wrapper not yet registered.
        /// </summary>
        public static int CATSAPI_Execute_QueryWingCurve(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // One wrapper per query call. Reusing a wrapper across calls would let a later call
            // overwrite the callback and argument that an earlier, still-pending answer expects.
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            // Registration precedes the native call, so if ExecCallback runs synchronously inside
            // the DLL call, the wrapper is already registered.
            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_QueryWingCurve_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }


        /// <summary>
        /// The plain result read for the wing curve. The suffixed imports that follow read further
        /// parts of the same result: bid and ask vols, current and market strike vols, greeks,
        /// params and curves.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveResult(IntPtr hHandle);
        
		/// <summary>
		/// Bid-side volatilities of the wing-curve result. Each suffixed read is its own export, so
		/// a caller wanting several parts makes several calls on one handle.
		/// </summary>
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveResult_BidVols(IntPtr hHandle);

        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveResult_AskVols(IntPtr hHandle);

        /// <summary>
        /// This query has both CurrentStrikeVols and MarketStrikeVols reads. The with-parameter
        /// variant below has a single StrikeVols read instead.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveResult_CurrentStrikeVols(IntPtr hHandle);

        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveResult_MarketStrikeVols(IntPtr hHandle);

        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveResult_Greeks(IntPtr hHandle);

        /// <summary>
        /// Params and Curves are read separately from Greeks, so callers needing all three make
        /// three calls.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveResult_Params(IntPtr hHandle);

        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveResult_Curves(IntPtr hHandle);
        #endregion

		#region QueryWingCurveWithParam
        // 按参数查询波动率曲线
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryWingCurveWithParam(IntPtr hHandle);

        /// <summary>
        /// Same binding shape as QueryWingCurve, pointing at the with-parameter export.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryWingCurveWithParam")]
        private static extern int CATSAPI_Execute_QueryWingCurveWithParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Its body matches the plain wing-curve query line for line. Only the native function it
        /// forwards to differs.
        /// </summary>
        public static int CATSAPI_Execute_QueryWingCurveWithParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // A fresh wrapper per call keeps this query's answer from sharing a callback pair with
            // a concurrent plain QueryWingCurve.
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            // The return code reflects only the DLL's acceptance of the call. The query's answer
            // arrives later through ExecCallback, if the DLL delivers one.
            return CATSAPI_Execute_QueryWingCurveWithParam_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }


        /// <summary>
        /// Result reads for this variant mirror QueryWingCurve, except that a single StrikeVols
        /// export replaces the current/market pair.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveWithParamResult(IntPtr hHandle);
        
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveWithParamResult_BidVols(IntPtr hHandle);

        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveWithParamResult_AskVols(IntPtr hHandle);

        /// <summary>
        /// The only strike-volatility read for the with-parameter query.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveWithParamResult_StrikeVols(IntPtr hHandle);

        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveWithParamResult_Greeks(IntPtr hHandle);

        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveWithParamResult_Params(IntPtr hHandle);

        /// <summary>
        /// Last sub-result read for this query. Like the rest, it returns an int and takes only the
        /// handle.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryWingCurveWithParamResult_Curves(IntPtr hHandle);
        #endregion

		#endregion
#endregion

#region Model

		#region 模型参数
        // 模型参数
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_SetModelParam(IntPtr hHandle);

        /// <summary>
        /// Binds the model-parameter export. The private extern keeps callers from passing their
        /// own callback straight to the DLL.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SetModelParam")]
        private static extern int CATSAPI_Execute_SetModelParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Sets model parameters through the same Prepare, Execute, Fetch sequence. The DLL's reply
        /// comes back through ExecCallback with PSequence as its argument.
        /// </summary>
        public static int CATSAPI_Execute_SetModelParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // Holds the caller's callback and argument until the answer arrives, so arg here is
            // never seen by the DLL.
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            // Needed before the native call. Without it nothing managed would hold the wrapper
            // once wrapper1 goes out of scope, and the DLL keeps only PSequence.
            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_SetModelParam_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// The single result read for SetModelParam. Unlike the queries above, it has no suffixed
        /// sub-reads.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_SetModelParamResult(IntPtr hHandle);
        #endregion

		#region 保存期权策略参数
        // 保存期权策略参数
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_SaveOptionStrategeParam(IntPtr hHandle);

        /// <summary>
        /// Binds the export for saving option strategy parameters under a private managed name.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SaveOptionStrategeParam")]
        private static extern int CATSAPI_Execute_SaveOptionStrategeParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Same wrapping as every other Execute, so its answer is delivered through ExecCallback,
        /// not the callback passed in.
        /// </summary>
        public static int CATSAPI_Execute_SaveOptionStrategeParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            // Registration order matters as elsewhere: the wrapper is handed over before the DLL
            // can answer.
            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_SaveOptionStrategeParam_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// One result read. Saving exposes no item list here.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_SaveOptionStrategeParamResult(IntPtr hHandle);
        #endregion

		#region 查询期权策略参数
        // 查询期权策略参数
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryOptionStrategeParam(IntPtr hHandle);

        /// <summary>
        /// Private binding for the strategy-parameter query export.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryOptionStrategeParam")]
        private static extern int CATSAPI_Execute_QueryOptionStrategeParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Queries option strategy parameters. Apart from the target export, it is identical to the
        /// save, delete and init wrappers around it.
        /// </summary>
        public static int CATSAPI_Execute_QueryOptionStrategeParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            // Registers the wrapper. The caller's arg is kept in PArg and does not travel to the
            // DLL.
            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_QueryOptionStrategeParam_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// A query with only a plain result read and no _Items import, unlike the combination
        /// queries further down.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOptionStrategeParamResult(IntPtr hHandle);
        #endregion

		#region 删除期权策略参数
        // 删除期权策略参数
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_DelOptionStrategeParam(IntPtr hHandle);

        /// <summary>
        /// Private binding for deleting option strategy parameters.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DelOptionStrategeParam")]
        private static extern int CATSAPI_Execute_DelOptionStrategeParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// A delete routed through the shared callback wrapping. A success return only means the
        /// DLL accepted the call.
        /// </summary>
        public static int CATSAPI_Execute_DelOptionStrategeParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            // The wrapper is registered before the native call, even if the delete is then
            // rejected.
            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_DelOptionStrategeParam_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Single result read for the delete.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_DelOptionStrategeParamResult(IntPtr hHandle);
        #endregion

		#region 初始化期权策略参数
        // 初始化期权策略参数
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_InitStrategyParam(IntPtr hHandle);

        /// <summary>
        /// Private binding for initializing strategy parameters.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_InitStrategyParam")]
        private static extern int CATSAPI_Execute_InitStrategyParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Same three-step wrapping. An init with a null answer callback still hands the DLL a
        /// callback, ExecCallback.
        /// </summary>
        public static int CATSAPI_Execute_InitStrategyParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_InitStrategyParam_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Single result read for the init.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_InitStrategyParamResult(IntPtr hHandle);
        #endregion

		#region 帐户参数发布
        // 帐户参数发布
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_PreSub_AccountPublishDate(IntPtr hHandle);

        /// <summary>
        /// Carries two callback/argument pairs, publish first and answer second. The public method
        /// fills them differently.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AccountPublishDate")]
        private static extern int CATSAPI_Subscribe_AccountPublishDate_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        /// <summary>
        /// Only the answer pair is wrapped. pUserOnPublish and pUserOnPublishArg reach the DLL
        /// exactly as given, so publish notifications call the caller's delegate with the caller's
        /// argument, without passing through ExecCallback.
        /// </summary>
        public static int CATSAPI_Subscribe_AccountPublishDate(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The wrapper receives pUserOnAnswerArg, not pUserOnPublishArg. Swapping them would
            // mix up which argument reaches which callback.
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = pUserOnAnswerArg;

            AddCallbackRef(wrapper1);
            // The publish delegate is registered bare because no wrapper owns it. A delegate
            // marshaled as a function pointer must stay reachable for as long as native code may
            // call it, and a subscription can keep calling after this method returns.
            AddCallbackRef(pUserOnPublish);

            // The order matches the private extern: publish delegate, publish arg, then
            // ExecCallback and PSequence for the answer.
            return CATSAPI_Subscribe_AccountPublishDate_Internal(hHandle,
                pUserOnPublish,
                pUserOnPublishArg,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Plain result read for the account publish subscription.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_AccountPublishDateResult(IntPtr hHandle);
        
		/// <summary>
		/// A second read on the same handle, named for key/value data.
		/// </summary>
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_AccountPublishDateResult_KeyValue(IntPtr hHandle);
        #endregion

#endregion

#region Strategy

		#region 查询期权组合模型
        // 查询期权组合模型
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryOptionStrategy(IntPtr hHandle);

        /// <summary>
        /// Private binding for the option strategy query export.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryOptionStrategy")]
        private static extern int CATSAPI_Execute_QueryOptionStrategy_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

		
        /// <summary>
        /// Wraps the callback as in the Model section. Only the target export differs.
        /// </summary>
        public static int CATSAPI_Execute_QueryOptionStrategy(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // New wrapper per query. The caller's pair is kept until ExecCallback runs.
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            // The native return code is returned to the caller untouched.
            return CATSAPI_Execute_QueryOptionStrategy_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }
        /// <summary>
        /// Single result read for the strategy query.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOptionStrategyResult(IntPtr hHandle);
        #endregion

		#region 删除期权组合模型
        // 删除期权组合模型
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_DeleteOptionStrategy(IntPtr hHandle);

        /// <summary>
        /// Private binding for deleting an option strategy.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DeleteOptionStrategy")]
        private static extern int CATSAPI_Execute_DeleteOptionStrategy_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Deletes through the same wrapping. A null hHandle is not checked before the native call.
        /// </summary>
        public static int CATSAPI_Execute_DeleteOptionStrategy(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            // Registered before the DLL is called, matching every other Execute here.
            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_DeleteOptionStrategy_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }
        /// <summary>
        /// Single result read for the delete.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_DeleteOptionStrategyResult(IntPtr hHandle);
        #endregion
        
		#endregion
#region Hedging

		#region 保存期权风格化对冲
        // 保存期权风格化对冲
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_SaveOptionHedgingParam(IntPtr hHandle);

        /// <summary>
        /// Private binding for saving option hedging parameters.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SaveOptionHedgingParam")]
        private static extern int CATSAPI_Execute_SaveOptionHedgingParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Each of the five hedging wrappers in this region follows the same steps and differs only
        /// in the target export.
        /// </summary>
        public static int CATSAPI_Execute_SaveOptionHedgingParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            // Keeps the wrapper registered, since after return the DLL holds only its PSequence.
            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_SaveOptionHedgingParam_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }
        /// <summary>
        /// Single result read for the hedging save.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_SaveOptionHedgingParamResult(IntPtr hHandle);
        #endregion

		#region 查询期权风格化对冲
        // 查询期权风格化对冲
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryOptionHedgingParam(IntPtr hHandle);

        /// <summary>
        /// Private binding for the hedging parameter query.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryOptionHedgingParam")]
        private static extern int CATSAPI_Execute_QueryOptionHedgingParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Answer delivery goes through ExecCallback, with PSequence as the argument the DLL
        /// carries.
        /// </summary>
        public static int CATSAPI_Execute_QueryOptionHedgingParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_QueryOptionHedgingParam_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Single result read. This query exposes no item-list import.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOptionHedgingParamResult(IntPtr hHandle);
        #endregion

		#region 删除期权风格化对冲
        // 删除期权风格化对冲
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_DeleteOptionHedgingParam(IntPtr hHandle);

        /// <summary>
        /// Private binding for deleting hedging parameters.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DeleteOptionHedgingParam")]
        private static extern int CATSAPI_Execute_DeleteOptionHedgingParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Same shape as the save and query wrappers above it.
        /// </summary>
        public static int CATSAPI_Execute_DeleteOptionHedgingParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_DeleteOptionHedgingParam_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }
        /// <summary>
        /// Single result read for the hedging delete.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_DeleteOptionHedgingParamResult(IntPtr hHandle);
        #endregion

		#region 查询期权风格化对冲策略
        // 查询期权风格化对冲策略
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryOptionHedgingStrategy(IntPtr hHandle);

        /// <summary>
        /// Private binding for the hedging strategy query.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryOptionHedgingStrategy")]
        private static extern int CATSAPI_Execute_QueryOptionHedgingStrategy_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Queries hedging strategies. It is distinct from the hedging-parameter query above, with
        /// its own export and result read.
        /// </summary>
        public static int CATSAPI_Execute_QueryOptionHedgingStrategy(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            // The handle and the substituted callback pair go to the DLL. The wrapper itself is
            // not passed.
            return CATSAPI_Execute_QueryOptionHedgingStrategy_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Single result read for the hedging strategy query.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOptionHedgingStrategyResult(IntPtr hHandle);
        #endregion

		#region 删除期权风格化对冲策略
        // 删除期权风格化对冲策略
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_DeleteOptionHedgingStrategy(IntPtr hHandle);

        /// <summary>
        /// Private binding for deleting a hedging strategy.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DeleteOptionHedgingStrategy")]
        private static extern int CATSAPI_Execute_DeleteOptionHedgingStrategy_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Last hedging wrapper, identical in structure to the others.
        /// </summary>
        public static int CATSAPI_Execute_DeleteOptionHedgingStrategy(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_DeleteOptionHedgingStrategy_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }
        /// <summary>
        /// Single result read for the hedging strategy delete.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_DeleteOptionHedgingStrategyResult(IntPtr hHandle);
        #endregion
        
		#endregion
#region Strategy

		#region 保存策略组合模型
        // 保存策略组合模型
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_SaveOptionPortfolio(IntPtr hHandle);

        /// <summary>
        /// Private binding for saving an option portfolio.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SaveOptionPortfolio")]
        private static extern int CATSAPI_Execute_SaveOptionPortfolio_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Saves a portfolio through the shared wrapping. The DLL's answer reaches the caller only
        /// via ExecCallback.
        /// </summary>
        public static int CATSAPI_Execute_SaveOptionPortfolio(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            // The return value is the DLL's code for the call, not the save's final outcome.
            return CATSAPI_Execute_SaveOptionPortfolio_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }
        /// <summary>
        /// Single result read for the portfolio save.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_SaveOptionPortfolioResult(IntPtr hHandle);
        #endregion

		#region 查询策略组合模型
        // 查询策略组合模型
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryOptionPortfolio(IntPtr hHandle);

        /// <summary>
        /// Private binding for the portfolio query.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryOptionPortfolio")]
        private static extern int CATSAPI_Execute_QueryOptionPortfolio_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Same steps as the save above: new wrapper, register, then call the DLL.
        /// </summary>
        public static int CATSAPI_Execute_QueryOptionPortfolio(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_QueryOptionPortfolio_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Single result read for the portfolio query.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOptionPortfolioResult(IntPtr hHandle);
        #endregion
        
		#endregion
#region CombinativeOption

		#region 确认期权组合信息
        // 确认期权组合信息
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_ConfirmOptionCombinationInfo(IntPtr hHandle);

        /// <summary>
        /// Private binding for confirming option combination info.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_ConfirmOptionCombinationInfo")]
        private static extern int CATSAPI_Execute_ConfirmOptionCombinationInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Combination wrappers follow the same Execute shape. Several of their queries also expose
        /// an _Items read.
        /// </summary>
        public static int CATSAPI_Execute_ConfirmOptionCombinationInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            // PSequence stands in for the caller's arg, which stays in the wrapper.
            return CATSAPI_Execute_ConfirmOptionCombinationInfo_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Single result read for the confirmation.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_ConfirmOptionCombinationInfoResult(IntPtr hHandle);
        #endregion

		#region 期权组合拆分
        // 期权组合拆分
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_PackOrUnPackOptionCombination(IntPtr hHandle);

        /// <summary>
        /// Private binding for the export that packs or unpacks an option combination.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_PackOrUnPackOptionCombination")]
        private static extern int CATSAPI_Execute_PackOrUnPackOptionCombination_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// One wrapper covers both directions. Any pack/unpack choice is set through Prepare on the
        /// handle, not through this method's parameters.
        /// </summary>
        public static int CATSAPI_Execute_PackOrUnPackOptionCombination(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_PackOrUnPackOptionCombination_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Single result read for pack/unpack.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_PackOrUnPackOptionCombinationResult(IntPtr hHandle);
        #endregion

		#region 期权组合持仓查询
        // 期权组合持仓查询
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryOptionCombinationPositions(IntPtr hHandle);

        /// <summary>
        /// Private binding for the combination position query.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryOptionCombinationPositions")]
        private static extern int CATSAPI_Execute_QueryOptionCombinationPositions_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Queries combination positions with the usual wrapping.
        /// </summary>
        public static int CATSAPI_Execute_QueryOptionCombinationPositions(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_QueryOptionCombinationPositions_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Plain result read for the position query.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOptionCombinationPositionsResult(IntPtr hHandle);
        
		/// <summary>
		/// Reads the item list of the position result as a separate call on the same handle.
		/// </summary>
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOptionCombinationPositionsResult_Items(IntPtr hHandle);
        #endregion

		#region 期权组合订单查询
        // 期权组合订单查询
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryOptionCombinationOrderUpdates(IntPtr hHandle);

        /// <summary>
        /// Private binding for the combination order-update query.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryOptionCombinationOrderUpdates")]
        private static extern int CATSAPI_Execute_QueryOptionCombinationOrderUpdates_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Same wrapping, used for the order-update query.
        /// </summary>
        public static int CATSAPI_Execute_QueryOptionCombinationOrderUpdates(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_QueryOptionCombinationOrderUpdates_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Plain result read for order updates.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOptionCombinationOrderUpdatesResult(IntPtr hHandle);
        
		/// <summary>
		/// Item-list read for order updates, paired with the plain read above.
		/// </summary>
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOptionCombinationOrderUpdatesResult_Items(IntPtr hHandle);
        #endregion

		#region 期权组合行权
        // 期权组合行权
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_ExerciseOptionCombination(IntPtr hHandle);

        /// <summary>
        /// Private binding for exercising an option combination.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_ExerciseOptionCombination")]
        private static extern int CATSAPI_Execute_ExerciseOptionCombination_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Exercise requests go through ExecCallback like every other Execute here, with no special
        /// handling.
        /// </summary>
        public static int CATSAPI_Execute_ExerciseOptionCombination(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_ExerciseOptionCombination_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Single result read for the exercise.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_ExerciseOptionCombinationResult(IntPtr hHandle);
        #endregion

		#region 期权组合行权确认
        // 期权组合行权确认
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_ExerciseOptionCombinationConfirm(IntPtr hHandle);

        /// <summary>
        /// Private binding for confirming a combination exercise.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_ExerciseOptionCombinationConfirm")]
        private static extern int CATSAPI_Execute_ExerciseOptionCombinationConfirm_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// The confirm step is a separate Execute with its own wrapper, so its answer is
        /// independent of the exercise call's.
        /// </summary>
        public static int CATSAPI_Execute_ExerciseOptionCombinationConfirm(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_ExerciseOptionCombinationConfirm_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Single result read for the exercise confirmation.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_ExerciseOptionCombinationConfirmResult(IntPtr hHandle);
        #endregion

		#region 查询期权组合行权订单
        // 查询期权组合行权订单
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryExerciseOptionCombinationOrderUpdates(IntPtr hHandle);

        /// <summary>
        /// Private binding for the combination exercise order query.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryExerciseOptionCombinationOrderUpdates")]
        private static extern int CATSAPI_Execute_QueryExerciseOptionCombinationOrderUpdates_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Same wrapping steps as the order-update query above.
        /// </summary>
        public static int CATSAPI_Execute_QueryExerciseOptionCombinationOrderUpdates(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_QueryExerciseOptionCombinationOrderUpdates_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Plain result read for exercise order updates.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryExerciseOptionCombinationOrderUpdatesResult(IntPtr hHandle);
        
		/// <summary>
		/// Item-list read for exercise order updates.
		/// </summary>
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryExerciseOptionCombinationOrderUpdatesResult_Items(IntPtr hHandle);
        #endregion

		#region 查询期权组合类型
        // 查询期权组合类型
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryOptionCombinationType(IntPtr hHandle);

        /// <summary>
        /// Private binding for the combination type query.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryOptionCombinationType")]
        private static extern int CATSAPI_Execute_QueryOptionCombinationType_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Queries combination types with the shared wrapping.
        /// </summary>
        public static int CATSAPI_Execute_QueryOptionCombinationType(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_QueryOptionCombinationType_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Plain result read for combination types.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOptionCombinationTypeResult(IntPtr hHandle);
        
		/// <summary>
		/// Item-list read for combination types. It is the last _Items import in the class.
		/// </summary>
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOptionCombinationTypeResult_Items(IntPtr hHandle);
        #endregion
        
		#endregion
#region CoverdCallOption

		#region 备兑划转
        // 备兑划转
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_OptionCoveredTransfer(IntPtr hHandle);

        /// <summary>
        /// Private binding for the covered transfer export.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_OptionCoveredTransfer")]
        private static extern int CATSAPI_Execute_OptionCoveredTransfer_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Performs a covered transfer through the shared wrapping. The DLL code returns to the
        /// caller unchanged.
        /// </summary>
        public static int CATSAPI_Execute_OptionCoveredTransfer(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            // Registered before the native call, as in every Execute wrapper here.
            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_OptionCoveredTransfer_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Single result read for the covered transfer.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_OptionCoveredTransferResult(IntPtr hHandle);
        #endregion

		#region 查询挂单备兑数量
        // 查询挂单备兑数量
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryOptionCoveredQty(IntPtr hHandle);

        /// <summary>
        /// Private binding for the covered quantity query.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryOptionCoveredQty")]
        private static extern int CATSAPI_Execute_QueryOptionCoveredQty_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		
        /// <summary>
        /// Last Execute wrapper in the class, identical in form to the rest.
        /// </summary>
        public static int CATSAPI_Execute_QueryOptionCoveredQty(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapper1 = new CATSCallbackWrapper();
            wrapper1.PCallback = pUserOnAnswer;
            wrapper1.PArg = arg;

            // The wrapper is handed to AddCallbackRef before the DLL call, so a synchronous answer
            // can still reach it.
            AddCallbackRef(wrapper1);

            return CATSAPI_Execute_QueryOptionCoveredQty_Internal(hHandle,
                CATSCallbackWrapper.ExecCallback,
                wrapper1.PSequence);
        }

        /// <summary>
        /// Single result read for the covered quantity query.
        /// </summary>
        [DllImport("catsapi.dll")]
		public static extern int CATSAPI_Fetch_QueryOptionCoveredQtyResult(IntPtr hHandle);
        #endregion
        
		#endregion

	}
}
