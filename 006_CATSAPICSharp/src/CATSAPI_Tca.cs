/*
 * Exposes native Tca DBSP calls to C#: a prepare, an execute and two fetch entry points. The
 * public execute method wraps the caller's answer callback and argument in a registered
 * CATSCallbackWrapper, then passes ExecCallback and the wrapper's PSequence to native code.
 */
using System;
using System.Runtime.InteropServices;

namespace CATSAPI_CSharp
{
	public class CATSAPI_Tca : CATSAPIBase
	{
		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Prepare_TcaDBSPExecute")]
		public static extern int CATSAPI_Prepare_TcaDBSPExecute(IntPtr hHandle);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_TcaDBSPExecute")]
		private static extern int CATSAPI_Execute_TcaDBSPExecute_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_TcaDBSPExecuteResult")]
		public static extern int CATSAPI_Fetch_TcaDBSPExecuteResult(IntPtr hHandle);

		[DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fetch_TcaDBSPExecuteResult_RS1")]
		public static extern int CATSAPI_Fetch_TcaDBSPExecuteResult_RS1(IntPtr hHandle);

		/// <summary>
		/// Same wrapping as the FlatBuffers execute methods, and the native int result is returned
		/// unchecked.
		/// </summary>
		public static int CATSAPI_Execute_TcaDBSPExecute(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cATSCallbackWrapper = new CATSCallbackWrapper();
			cATSCallbackWrapper.PCallback = pUserOnAnswer;
			cATSCallbackWrapper.PArg = arg;
			CATSAPIBase.AddCallbackRef(cATSCallbackWrapper);
			return CATSAPI_Execute_TcaDBSPExecute_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cATSCallbackWrapper.PSequence);
		}
	}
}
