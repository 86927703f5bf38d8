/*
 * Exposes two families of FlatBuffers calls from native catsapi.dll to C#, a plain one and a Trade
 * one. Calls that take only a handle are imported as public externs. Calls that take an answer or
 * publish callback are imported privately and reached through public static methods of the same
 * name. Each of those methods puts the caller's answer callback and argument into a new
 * CATSCallbackWrapper and registers it with CATSAPIBase.AddCallbackRef. Native code then receives
 * the static CATSCallbackWrapper.ExecCallback and the wrapper's PSequence in their place, and the
 * native int result is returned unchecked.
 */
using System;
using System.Runtime.InteropServices;

namespace CATSAPI_CSharp
{
	public class CATSAPI_FlatBuffers : CATSAPIBase
	{
		/// <summary>
		/// Externs that take only the handle involve no managed callback, so callers use them
		/// directly and no wrapper is built.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_FlatBuffersExecute")]
		public static extern int CATSAPI_Prepare_FlatBuffersExecute(IntPtr hHandle);

		/// <summary>
		/// Kept private so callers reach it only through the public method of the same name, which
		/// substitutes ExecCallback and a PSequence for the caller's own callback and argument.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_FlatBuffersExecute")]
		private static extern int CATSAPI_Execute_FlatBuffersExecute_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_FlatBuffersExecuteResult")]
		public static extern int CATSAPI_Fetch_FlatBuffersExecuteResult(IntPtr hHandle);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_FlatBuffers")]
		public static extern int CATSAPI_PreSub_FlatBuffers(IntPtr hHandle);

		/// <summary>
		/// Takes two callback pairs, a publish callback with its argument and an answer callback
		/// with its argument; the public method wraps only the answer pair.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_FlatBuffers")]
		private static extern int CATSAPI_Subscribe_FlatBuffers_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_FlatBuffersResult")]
		public static extern int CATSAPI_Fetch_FlatBuffersResult(IntPtr hHandle);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_FlatBuffersWithoutCount")]
		public static extern int CATSAPI_PreSub_FlatBuffersWithoutCount(IntPtr hHandle);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_FlatBuffersWithoutCount")]
		private static extern int CATSAPI_Subscribe_FlatBuffersWithoutCount_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_FlatBuffers")]
		public static extern int CATSAPI_PreUnSub_FlatBuffers(IntPtr hHandle);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_FlatBuffers")]
		private static extern int CATSAPI_UnSubscribe_FlatBuffers_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_TradeFlatBuffersExecute")]
		public static extern int CATSAPI_Prepare_TradeFlatBuffersExecute(IntPtr hHandle);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_TradeFlatBuffersExecute")]
		private static extern int CATSAPI_Execute_TradeFlatBuffersExecute_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_TradeFlatBuffersExecuteResult")]
		public static extern int CATSAPI_Fetch_TradeFlatBuffersExecuteResult(IntPtr hHandle);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_TradeFlatBuffers")]
		public static extern int CATSAPI_PreSub_TradeFlatBuffers(IntPtr hHandle);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_TradeFlatBuffers")]
		private static extern int CATSAPI_Subscribe_TradeFlatBuffers_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_TradeFlatBuffersResult")]
		public static extern int CATSAPI_Fetch_TradeFlatBuffersResult(IntPtr hHandle);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreSub_TradeFlatBuffersWithoutCount")]
		public static extern int CATSAPI_PreSub_TradeFlatBuffersWithoutCount(IntPtr hHandle);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_TradeFlatBuffersWithoutCount")]
		private static extern int CATSAPI_Subscribe_TradeFlatBuffersWithoutCount_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_PreUnSub_TradeFlatBuffers")]
		public static extern int CATSAPI_PreUnSub_TradeFlatBuffers(IntPtr hHandle);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_TradeFlatBuffers")]
		private static extern int CATSAPI_UnSubscribe_TradeFlatBuffers_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

		/// <summary>
		/// A new wrapper is built on every call, and the caller's arg is stored in it rather than
		/// passed to native code.
		/// </summary>
		public static int CATSAPI_Execute_FlatBuffersExecute(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cATSCallbackWrapper = new CATSCallbackWrapper();
			cATSCallbackWrapper.PCallback = pUserOnAnswer;
			cATSCallbackWrapper.PArg = arg;
			// Registration comes before the native call, so it is already in place whenever the
			// native side first uses the callback.
			CATSAPIBase.AddCallbackRef(cATSCallbackWrapper);
			// Native code never sees pUserOnAnswer or arg itself; it gets the shared static
			// ExecCallback and this wrapper's PSequence as the callback argument.
			return CATSAPI_Execute_FlatBuffersExecute_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cATSCallbackWrapper.PSequence);
		}

		/// <summary>
		/// The answer callback is wrapped exactly as in CATSAPI_Execute_FlatBuffersExecute, while
		/// the publish callback is not wrapped.
		/// </summary>
		public static int CATSAPI_Subscribe_FlatBuffers(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
		{
			CATSCallbackWrapper cATSCallbackWrapper = new CATSCallbackWrapper();
			cATSCallbackWrapper.PCallback = pUserOnAnswer;
			cATSCallbackWrapper.PArg = pUserOnAnswerArg;
			CATSAPIBase.AddCallbackRef(cATSCallbackWrapper);
			// The publish delegate goes to native code directly, so it is registered on its own as
			// well, and pUserOnPublishArg passes through unchanged.
			CATSAPIBase.AddCallbackRef(pUserOnPublish);
			return CATSAPI_Subscribe_FlatBuffers_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cATSCallbackWrapper.PSequence);
		}

		/// <summary>
		/// Same body as CATSAPI_Subscribe_FlatBuffers; only the native export it calls differs.
		/// </summary>
		public static int CATSAPI_Subscribe_FlatBuffersWithoutCount(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
		{
			CATSCallbackWrapper cATSCallbackWrapper = new CATSCallbackWrapper();
			cATSCallbackWrapper.PCallback = pUserOnAnswer;
			cATSCallbackWrapper.PArg = pUserOnAnswerArg;
			CATSAPIBase.AddCallbackRef(cATSCallbackWrapper);
			CATSAPIBase.AddCallbackRef(pUserOnPublish);
			return CATSAPI_Subscribe_FlatBuffersWithoutCount_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cATSCallbackWrapper.PSequence);
		}

		/// <summary>
		/// Takes only an answer callback, which is wrapped and registered the same way as in the
		/// execute method.
		/// </summary>
		public static int CATSAPI_UnSubscribe_FlatBuffers(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cATSCallbackWrapper = new CATSCallbackWrapper();
			cATSCallbackWrapper.PCallback = pUserOnAnswer;
			cATSCallbackWrapper.PArg = arg;
			CATSAPIBase.AddCallbackRef(cATSCallbackWrapper);
			return CATSAPI_UnSubscribe_FlatBuffers_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cATSCallbackWrapper.PSequence);
		}

		/// <summary>
		/// Trade counterpart of CATSAPI_Execute_FlatBuffersExecute, with the same wrapping and a
		/// different native export.
		/// </summary>
		public static int CATSAPI_Execute_TradeFlatBuffersExecute(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cATSCallbackWrapper = new CATSCallbackWrapper();
			cATSCallbackWrapper.PCallback = pUserOnAnswer;
			cATSCallbackWrapper.PArg = arg;
			CATSAPIBase.AddCallbackRef(cATSCallbackWrapper);
			return CATSAPI_Execute_TradeFlatBuffersExecute_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cATSCallbackWrapper.PSequence);
		}

		/// <summary>
		/// Trade counterpart of CATSAPI_Subscribe_FlatBuffers: the answer callback is wrapped, and
		/// the publish callback is registered and passed straight through.
		/// </summary>
		public static int CATSAPI_Subscribe_TradeFlatBuffers(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
		{
			CATSCallbackWrapper cATSCallbackWrapper = new CATSCallbackWrapper();
			cATSCallbackWrapper.PCallback = pUserOnAnswer;
			cATSCallbackWrapper.PArg = pUserOnAnswerArg;
			CATSAPIBase.AddCallbackRef(cATSCallbackWrapper);
			CATSAPIBase.AddCallbackRef(pUserOnPublish);
			return CATSAPI_Subscribe_TradeFlatBuffers_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cATSCallbackWrapper.PSequence);
		}

		/// <summary>
		/// Differs from CATSAPI_Subscribe_TradeFlatBuffers only in the native export called.
		/// </summary>
		public static int CATSAPI_Subscribe_TradeFlatBuffersWithoutCount(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
		{
			CATSCallbackWrapper cATSCallbackWrapper = new CATSCallbackWrapper();
			cATSCallbackWrapper.PCallback = pUserOnAnswer;
			cATSCallbackWrapper.PArg = pUserOnAnswerArg;
			CATSAPIBase.AddCallbackRef(cATSCallbackWrapper);
			CATSAPIBase.AddCallbackRef(pUserOnPublish);
			return CATSAPI_Subscribe_TradeFlatBuffersWithoutCount_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cATSCallbackWrapper.PSequence);
		}

		/// <summary>
		/// Trade counterpart of CATSAPI_UnSubscribe_FlatBuffers; returns the native status as is.
		/// </summary>
		public static int CATSAPI_UnSubscribe_TradeFlatBuffers(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cATSCallbackWrapper = new CATSCallbackWrapper();
			cATSCallbackWrapper.PCallback = pUserOnAnswer;
			cATSCallbackWrapper.PArg = arg;
			CATSAPIBase.AddCallbackRef(cATSCallbackWrapper);
			return CATSAPI_UnSubscribe_TradeFlatBuffers_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cATSCallbackWrapper.PSequence);
		}
	}
}
