using System;
using System.Text;
using System.Runtime.InteropServices;

namespace CATSAPI_CSharp
{
    public partial class CATSAPI_Acc : CATSAPIBase
    {
		#region Prepare/Execute/ReadAnswer Functions
		//Connect
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_CatsConnect(IntPtr hHandle);
		/// <summary>
		/// EntryPoint binds the native export CATSAPI_Execute_CatsConnect to a C# name ending in
		/// _Internal, which frees the plain export name for the managed method of identical
		/// signature in the Execute region below. Every Execute import in this file is bound this
		/// way. The Prepare imports have no EntryPoint, so their C# name is the export name and
		/// they are called directly.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_CatsConnect")]
		private static extern int CATSAPI_Execute_CatsConnect_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		/// <summary>
		/// Like every Fetch import in this file, this one takes only the native handle and returns
		/// an int, so no answer content travels through the signature itself. Because EntryPoint is
		/// written out, renaming the C# method would still bind the same export; changing
		/// EntryPoint alone would not.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_CatsConnectResult")]
		public static extern int CATSAPI_Fetch_CatsConnectResult(IntPtr hHandle);
		//CatsLogin
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_CatsLogin(IntPtr hHandle);
		/// <summary>
		/// Being private, this import cannot be reached from outside the class, so callers use
		/// CATSAPI_Execute_CatsLogin, which puts CATSCallbackWrapper.ExecCallback and a sequence
		/// number in place of the caller's delegate and arg.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_CatsLogin")]
		private static extern int CATSAPI_Execute_CatsLogin_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_CatsLoginResult")]
		public static extern int CATSAPI_Fetch_CatsLoginResult(IntPtr hHandle);
		/// <summary>
		/// CATSAPI_Fetch_CatsSubAccResult has no Prepare or Execute import of its own in this file.
		/// Its place under the CatsLogin group is the only link the file gives between it and an
		/// operation.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_CatsSubAccResult")]
		public static extern int CATSAPI_Fetch_CatsSubAccResult(IntPtr hHandle);
		//AddSubAcc
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_AddSubAcc(IntPtr hHandle);
		/// <summary>
		/// AddSubAcc and DelSubAcc below each have a single result fetch; only QuerySubAcc adds a
		/// second, suffixed fetch.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_AddSubAcc")]
		private static extern int CATSAPI_Execute_AddSubAcc_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AddSubAccResult")]
		public static extern int CATSAPI_Fetch_AddSubAccResult(IntPtr hHandle);
		//DelSubAcc
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_DelSubAcc(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_DelSubAcc")]
		private static extern int CATSAPI_Execute_DelSubAcc_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_DelSubAccResult")]
		public static extern int CATSAPI_Fetch_DelSubAccResult(IntPtr hHandle);
		//QuerySubAcc
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QuerySubAcc(IntPtr hHandle);
		/// <summary>
		/// QuerySubAcc is the first operation here with two fetch imports, the main result fetch
		/// and a suffixed one declared right after it.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QuerySubAcc")]
		private static extern int CATSAPI_Execute_QuerySubAcc_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QuerySubAccResult")]
		public static extern int CATSAPI_Fetch_QuerySubAccResult(IntPtr hHandle);
		/// <summary>
		/// A second Fetch entry for the QuerySubAcc answer, with the same handle-only signature as
		/// the main fetch. The later suffixed fetches (_StockAcct, _Question, _Logs, _SubResults,
		/// _Contracts, _Items, _Pendfares, _Accts and others) all share this shape and sit directly
		/// after their operation's main result fetch.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QuerySubAccResult_SubAcc")]
		public static extern int CATSAPI_Fetch_QuerySubAccResult_SubAcc(IntPtr hHandle);
        //GetSubAccPwd
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetSubAccPwd")]
        private static extern int CATSAPI_GetSubAccPwd_Internal(IntPtr hHandle, [MarshalAs(UnmanagedType.LPStr)] string sCatsId,
            [MarshalAs(UnmanagedType.LPStr)] string sSubAccType, [MarshalAs(UnmanagedType.LPStr)] string sSubAccId,
            StringBuilder sb, uint bufLen);
        /// <summary>
        /// The Clear and Set imports for sub-account values are public and have no managed wrapper
        /// or callback. They run synchronously and return the native status code directly. The
        /// explicit LPStr makes each string argument an ANSI, null-terminated string on the native
        /// side.
        /// </summary>
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_ClearSubAccPwd(IntPtr hHandle, [MarshalAs(UnmanagedType.LPStr)]string sCatsId, [MarshalAs(UnmanagedType.LPStr)]string sSubAccType, [MarshalAs(UnmanagedType.LPStr)]string sSubAccId);
        /// <summary>
        /// fundPwd is marshalled as LPStr like the three key strings. The key triple sCatsId,
        /// sSubAccType and sSubAccId is the same one that CATSAPI_GetSubAccFundPwd and
        /// CATSAPI_ClearSubAccFundPwd take.
        /// </summary>
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_SetSubAccFundPwd(IntPtr hHandle, [MarshalAs(UnmanagedType.LPStr)]string sCatsId, [MarshalAs(UnmanagedType.LPStr)]string sSubAccType, [MarshalAs(UnmanagedType.LPStr)]string sSubAccId,
            [MarshalAs(UnmanagedType.LPStr)]string fundPwd);
        /// <summary>
        /// Kept private. The public CATSAPI_GetSubAccFundPwd below supplies the StringBuilder and
        /// bufLen and turns the filled buffer into an out string. Under DllImport's default ANSI
        /// character set, the StringBuilder is marshalled as an ANSI buffer.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetSubAccFundPwd")]
        private static extern int CATSAPI_GetSubAccFundPwd_Internal(IntPtr hHandle, [MarshalAs(UnmanagedType.LPStr)] string sCatsId,
           [MarshalAs(UnmanagedType.LPStr)] string sSubAccType, [MarshalAs(UnmanagedType.LPStr)] string sSubAccId,
           StringBuilder sb, uint bufLen);
        /// <summary>
        /// Clears the fund value addressed by the same three keys used by the Set and Get imports
        /// around it. It returns a plain int status and takes no callback.
        /// </summary>
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_ClearSubAccFundPwd(IntPtr hHandle, [MarshalAs(UnmanagedType.LPStr)]string sCatsId, [MarshalAs(UnmanagedType.LPStr)]string sSubAccType, [MarshalAs(UnmanagedType.LPStr)]string sSubAccId);
        /// <summary>
        /// Mirrors CATSAPI_SetSubAccFundPwd with bankPwd as the fourth string. The bank trio of
        /// Set, Get and Clear imports repeats the fund trio's signatures exactly.
        /// </summary>
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_SetSubAccBankPwd(IntPtr hHandle, [MarshalAs(UnmanagedType.LPStr)]string sCatsId, [MarshalAs(UnmanagedType.LPStr)]string sSubAccType, [MarshalAs(UnmanagedType.LPStr)]string sSubAccId,
            [MarshalAs(UnmanagedType.LPStr)]string bankPwd);
        /// <summary>
        /// Private for the same reason as the fund getter: CATSAPI_GetSubAccBankPwd below owns the
        /// buffer and its length, so callers never pass a StringBuilder themselves.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetSubAccBankPwd")]
        private static extern int CATSAPI_GetSubAccBankPwd_Internal(IntPtr hHandle, [MarshalAs(UnmanagedType.LPStr)] string sCatsId,
            [MarshalAs(UnmanagedType.LPStr)] string sSubAccType, [MarshalAs(UnmanagedType.LPStr)] string sSubAccId,
            StringBuilder sb, uint bufLen);
        /// <summary>
        /// Last of the synchronous sub-account imports. The Execute-based, callback-driven
        /// operations resume with UpdateCatsPwd.
        /// </summary>
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_ClearSubAccBankPwd(IntPtr hHandle, [MarshalAs(UnmanagedType.LPStr)]string sCatsId, [MarshalAs(UnmanagedType.LPStr)]string sSubAccType, [MarshalAs(UnmanagedType.LPStr)]string sSubAccId);

        //UpdateCatsPwd
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_UpdateCatsPwd(IntPtr hHandle);
        /// <summary>
        /// UpdateCatsPwd goes through the asynchronous Execute path, unlike the sub-account Get,
        /// Set and Clear calls just above, which hand back their status synchronously.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_UpdateCatsPwd")]
        private static extern int CATSAPI_Execute_UpdateCatsPwd_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_UpdateCatsPwdResult")]
        public static extern int CATSAPI_Fetch_UpdateCatsPwdResult(IntPtr hHandle);
		//TradeAccLogin
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_TradeAccLogin(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_TradeAccLogin")]
		private static extern int CATSAPI_Execute_TradeAccLogin_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_TradeAccLoginResult")]
		public static extern int CATSAPI_Fetch_TradeAccLoginResult(IntPtr hHandle);
		/// <summary>
		/// _StockAcct is the second fetch for the TradeAccLogin answer. AgentTradeAccLogin further
		/// down declares a fetch with the same suffix.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_TradeAccLoginResult_StockAcct")]
		public static extern int CATSAPI_Fetch_TradeAccLoginResult_StockAcct(IntPtr hHandle);
		//QuerySystemParam
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QuerySystemParam(IntPtr hHandle);
		/// <summary>
		/// QuerySystemParam, AddSystemParam, DelSystemParam, ModifySystemParam and SaveSystemParam
		/// each declare only one result fetch. This differs from the AcctParam family further down,
		/// where Add, Update and Delete also have a _SubResults fetch.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QuerySystemParam")]
		private static extern int CATSAPI_Execute_QuerySystemParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QuerySystemParamResult")]
		public static extern int CATSAPI_Fetch_QuerySystemParamResult(IntPtr hHandle);
		//AddSystemParam
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_AddSystemParam(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_AddSystemParam")]
		private static extern int CATSAPI_Execute_AddSystemParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AddSystemParamResult")]
		public static extern int CATSAPI_Fetch_AddSystemParamResult(IntPtr hHandle);
		//DelSystemParam
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_DelSystemParam(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_DelSystemParam")]
		private static extern int CATSAPI_Execute_DelSystemParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_DelSystemParamResult")]
		public static extern int CATSAPI_Fetch_DelSystemParamResult(IntPtr hHandle);
		//ModifySystemParam
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_ModifySystemParam(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_ModifySystemParam")]
		private static extern int CATSAPI_Execute_ModifySystemParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_ModifySystemParamResult")]
		public static extern int CATSAPI_Fetch_ModifySystemParamResult(IntPtr hHandle);
		//SaveSystemParam
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_SaveSystemParam(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_SaveSystemParam")]
		private static extern int CATSAPI_Execute_SaveSystemParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_SaveSystemParamResult")]
		public static extern int CATSAPI_Fetch_SaveSystemParamResult(IntPtr hHandle);
		//UpdateCatsSecLoginType
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_UpdateCatsSecLoginType(IntPtr hHandle);
		/// <summary>
		/// UpdateCatsSecLoginType and the security-question operations that follow each pair one
		/// Execute import with one result fetch.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_UpdateCatsSecLoginType")]
		private static extern int CATSAPI_Execute_UpdateCatsSecLoginType_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_UpdateCatsSecLoginTypeResult")]
		public static extern int CATSAPI_Fetch_UpdateCatsSecLoginTypeResult(IntPtr hHandle);
		//CheckSecurityQuestion
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_CheckSecurityQuestion(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_CheckSecurityQuestion")]
		private static extern int CATSAPI_Execute_CheckSecurityQuestion_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_CheckSecurityQuestionResult")]
		public static extern int CATSAPI_Fetch_CheckSecurityQuestionResult(IntPtr hHandle);
		//GetCatsRandomCode
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_GetCatsRandomCode(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_GetCatsRandomCode")]
		private static extern int CATSAPI_Execute_GetCatsRandomCode_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_GetCatsRandomCodeResult")]
		public static extern int CATSAPI_Fetch_GetCatsRandomCodeResult(IntPtr hHandle);
		//CheckCatsRandomCode
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_CheckCatsRandomCode(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_CheckCatsRandomCode")]
		private static extern int CATSAPI_Execute_CheckCatsRandomCode_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_CheckCatsRandomCodeResult")]
		public static extern int CATSAPI_Fetch_CheckCatsRandomCodeResult(IntPtr hHandle);
		//QuerySysDefSecQuestion
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QuerySysDefSecQuestion(IntPtr hHandle);
		/// <summary>
		/// QuerySysDefSecQuestion and QuerySecurityQuestion are separate operations with separate
		/// result fetches. The Add, Delete and Update question operations below have their own
		/// Prepare, Execute and Fetch imports as well.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QuerySysDefSecQuestion")]
		private static extern int CATSAPI_Execute_QuerySysDefSecQuestion_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QuerySysDefSecQuestionResult")]
		public static extern int CATSAPI_Fetch_QuerySysDefSecQuestionResult(IntPtr hHandle);
		//QuerySecurityQuestion
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QuerySecurityQuestion(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QuerySecurityQuestion")]
		private static extern int CATSAPI_Execute_QuerySecurityQuestion_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QuerySecurityQuestionResult")]
		public static extern int CATSAPI_Fetch_QuerySecurityQuestionResult(IntPtr hHandle);
		//AddSecurityQuestion
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_AddSecurityQuestion(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_AddSecurityQuestion")]
		private static extern int CATSAPI_Execute_AddSecurityQuestion_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AddSecurityQuestionResult")]
		public static extern int CATSAPI_Fetch_AddSecurityQuestionResult(IntPtr hHandle);
		//DeleteSecurityQuestion
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_DeleteSecurityQuestion(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_DeleteSecurityQuestion")]
		private static extern int CATSAPI_Execute_DeleteSecurityQuestion_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_DeleteSecurityQuestionResult")]
		public static extern int CATSAPI_Fetch_DeleteSecurityQuestionResult(IntPtr hHandle);
		//UpdateSecurityQuestion
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_UpdateSecurityQuestion(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_UpdateSecurityQuestion")]
		private static extern int CATSAPI_Execute_UpdateSecurityQuestion_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_UpdateSecurityQuestionResult")]
		public static extern int CATSAPI_Fetch_UpdateSecurityQuestionResult(IntPtr hHandle);
		//SetSecondLoginCheck
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_SetSecondLoginCheck(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_SetSecondLoginCheck")]
		private static extern int CATSAPI_Execute_SetSecondLoginCheck_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_SetSecondLoginCheckResult")]
		public static extern int CATSAPI_Fetch_SetSecondLoginCheckResult(IntPtr hHandle);
		//QuerySecondLoginCheck
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QuerySecondLoginCheck(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QuerySecondLoginCheck")]
		private static extern int CATSAPI_Execute_QuerySecondLoginCheck_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QuerySecondLoginCheckResult")]
		public static extern int CATSAPI_Fetch_QuerySecondLoginCheckResult(IntPtr hHandle);
		/// <summary>
		/// _Question is a second fetch for the QuerySecondLoginCheck answer. SetSecondLoginCheck
		/// above has only its main result fetch.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QuerySecondLoginCheckResult_Question")]
		public static extern int CATSAPI_Fetch_QuerySecondLoginCheckResult_Question(IntPtr hHandle);
		//QueryDictionary
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryDictionary(IntPtr hHandle);
		/// <summary>
		/// From QueryDictionary through AddUsageLogDetail, each operation has one result fetch,
		/// except QueryUsageLog, which adds _Logs.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryDictionary")]
		private static extern int CATSAPI_Execute_QueryDictionary_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryDictionaryResult")]
		public static extern int CATSAPI_Fetch_QueryDictionaryResult(IntPtr hHandle);
		//RefreshAccountInfo
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_RefreshAccountInfo(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_RefreshAccountInfo")]
		private static extern int CATSAPI_Execute_RefreshAccountInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_RefreshAccountInfoResult")]
		public static extern int CATSAPI_Fetch_RefreshAccountInfoResult(IntPtr hHandle);
		//QueryCatsFunction
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryCatsFunction(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryCatsFunction")]
		private static extern int CATSAPI_Execute_QueryCatsFunction_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryCatsFunctionResult")]
		public static extern int CATSAPI_Fetch_QueryCatsFunctionResult(IntPtr hHandle);
		//UpdateSubAcctInfo
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_UpdateSubAcctInfo(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_UpdateSubAcctInfo")]
		private static extern int CATSAPI_Execute_UpdateSubAcctInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_UpdateSubAcctInfoResult")]
		public static extern int CATSAPI_Fetch_UpdateSubAcctInfoResult(IntPtr hHandle);
		//CATSAcctLogout
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_CATSAcctLogout(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_CATSAcctLogout")]
		private static extern int CATSAPI_Execute_CATSAcctLogout_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_CATSAcctLogoutResult")]
		public static extern int CATSAPI_Fetch_CATSAcctLogoutResult(IntPtr hHandle);
		//SetAccountRisk
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_SetAccountRisk(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_SetAccountRisk")]
		private static extern int CATSAPI_Execute_SetAccountRisk_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_SetAccountRiskResult")]
		public static extern int CATSAPI_Fetch_SetAccountRiskResult(IntPtr hHandle);
		//QueryAccountRisk
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryAccountRisk(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryAccountRisk")]
		private static extern int CATSAPI_Execute_QueryAccountRisk_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryAccountRiskResult")]
		public static extern int CATSAPI_Fetch_QueryAccountRiskResult(IntPtr hHandle);
		//SetVertificateCode
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_SetVertificateCode(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_SetVertificateCode")]
		private static extern int CATSAPI_Execute_SetVertificateCode_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_SetVertificateCodeResult")]
		public static extern int CATSAPI_Fetch_SetVertificateCodeResult(IntPtr hHandle);
		//ESAcctLoginContact
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_ESAcctLoginContact(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_ESAcctLoginContact")]
		private static extern int CATSAPI_Execute_ESAcctLoginContact_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_ESAcctLoginContactResult")]
		public static extern int CATSAPI_Fetch_ESAcctLoginContactResult(IntPtr hHandle);
		//UpdateUsageLog
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_UpdateUsageLog(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_UpdateUsageLog")]
		private static extern int CATSAPI_Execute_UpdateUsageLog_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_UpdateUsageLogResult")]
		public static extern int CATSAPI_Fetch_UpdateUsageLogResult(IntPtr hHandle);
		//QueryUsageLog
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryUsageLog(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryUsageLog")]
		private static extern int CATSAPI_Execute_QueryUsageLog_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryUsageLogResult")]
		public static extern int CATSAPI_Fetch_QueryUsageLogResult(IntPtr hHandle);
		/// <summary>
		/// _Logs reads from the QueryUsageLog answer through the same handle-only signature.
		/// UpdateUsageLog and AddUsageLogDetail have no such extra fetch.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryUsageLogResult_Logs")]
		public static extern int CATSAPI_Fetch_QueryUsageLogResult_Logs(IntPtr hHandle);
		//AddUsageLogDetail
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_AddUsageLogDetail(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_AddUsageLogDetail")]
		private static extern int CATSAPI_Execute_AddUsageLogDetail_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AddUsageLogDetailResult")]
		public static extern int CATSAPI_Fetch_AddUsageLogDetailResult(IntPtr hHandle);
		//QueryAcctParam
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryAcctParam(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryAcctParam")]
		private static extern int CATSAPI_Execute_QueryAcctParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryAcctParamResult")]
		public static extern int CATSAPI_Fetch_QueryAcctParamResult(IntPtr hHandle);
		//AddAcctParam
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_AddAcctParam(IntPtr hHandle);
		/// <summary>
		/// AddAcctParam, UpdateAcctParam and DeleteAcctParam each pair their main result fetch with
		/// a _SubResults fetch. QueryAcctParam has only the main one.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_AddAcctParam")]
		private static extern int CATSAPI_Execute_AddAcctParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AddAcctParamResult")]
		public static extern int CATSAPI_Fetch_AddAcctParamResult(IntPtr hHandle);
		/// <summary>
		/// _SubResults fetch for AddAcctParam. The same suffix repeats for the Update and Delete
		/// operations of both AcctParam and DictAcctParam, and for the Add, Update and Delete
		/// DictAcctParamCategory operations.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AddAcctParamResult_SubResults")]
		public static extern int CATSAPI_Fetch_AddAcctParamResult_SubResults(IntPtr hHandle);
		//UpdateAcctParam
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_UpdateAcctParam(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_UpdateAcctParam")]
		private static extern int CATSAPI_Execute_UpdateAcctParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_UpdateAcctParamResult")]
		public static extern int CATSAPI_Fetch_UpdateAcctParamResult(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_UpdateAcctParamResult_SubResults")]
		public static extern int CATSAPI_Fetch_UpdateAcctParamResult_SubResults(IntPtr hHandle);
		//DeleteAcctParam
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_DeleteAcctParam(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_DeleteAcctParam")]
		private static extern int CATSAPI_Execute_DeleteAcctParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_DeleteAcctParamResult")]
		public static extern int CATSAPI_Fetch_DeleteAcctParamResult(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_DeleteAcctParamResult_SubResults")]
		public static extern int CATSAPI_Fetch_DeleteAcctParamResult_SubResults(IntPtr hHandle);
		//QueryDictAcctParam
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryDictAcctParam(IntPtr hHandle);
		/// <summary>
		/// QueryDictAcctParam, like QueryAcctParam, has a single result fetch, while its Add,
		/// Update and Delete siblings add _SubResults.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryDictAcctParam")]
		private static extern int CATSAPI_Execute_QueryDictAcctParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryDictAcctParamResult")]
		public static extern int CATSAPI_Fetch_QueryDictAcctParamResult(IntPtr hHandle);
		//AddDictAcctParam
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_AddDictAcctParam(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_AddDictAcctParam")]
		private static extern int CATSAPI_Execute_AddDictAcctParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AddDictAcctParamResult")]
		public static extern int CATSAPI_Fetch_AddDictAcctParamResult(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AddDictAcctParamResult_SubResults")]
		public static extern int CATSAPI_Fetch_AddDictAcctParamResult_SubResults(IntPtr hHandle);
		//UpdateDictAcctParam
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_UpdateDictAcctParam(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_UpdateDictAcctParam")]
		private static extern int CATSAPI_Execute_UpdateDictAcctParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_UpdateDictAcctParamResult")]
		public static extern int CATSAPI_Fetch_UpdateDictAcctParamResult(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_UpdateDictAcctParamResult_SubResults")]
		public static extern int CATSAPI_Fetch_UpdateDictAcctParamResult_SubResults(IntPtr hHandle);
		//DeleteDictAcctParam
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_DeleteDictAcctParam(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_DeleteDictAcctParam")]
		private static extern int CATSAPI_Execute_DeleteDictAcctParam_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_DeleteDictAcctParamResult")]
		public static extern int CATSAPI_Fetch_DeleteDictAcctParamResult(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_DeleteDictAcctParamResult_SubResults")]
		public static extern int CATSAPI_Fetch_DeleteDictAcctParamResult_SubResults(IntPtr hHandle);
		//QueryDictAcctParamCategory
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryDictAcctParamCategory(IntPtr hHandle);
		/// <summary>
		/// The DictAcctParamCategory group repeats the DictAcctParam layout: Query has one fetch,
		/// and Add, Update and Delete each add _SubResults.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryDictAcctParamCategory")]
		private static extern int CATSAPI_Execute_QueryDictAcctParamCategory_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryDictAcctParamCategoryResult")]
		public static extern int CATSAPI_Fetch_QueryDictAcctParamCategoryResult(IntPtr hHandle);
		//AddDictAcctParamCategory
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_AddDictAcctParamCategory(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_AddDictAcctParamCategory")]
		private static extern int CATSAPI_Execute_AddDictAcctParamCategory_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AddDictAcctParamCategoryResult")]
		public static extern int CATSAPI_Fetch_AddDictAcctParamCategoryResult(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AddDictAcctParamCategoryResult_SubResults")]
		public static extern int CATSAPI_Fetch_AddDictAcctParamCategoryResult_SubResults(IntPtr hHandle);
		//UpdateDictAcctParamCategory
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_UpdateDictAcctParamCategory(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_UpdateDictAcctParamCategory")]
		private static extern int CATSAPI_Execute_UpdateDictAcctParamCategory_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_UpdateDictAcctParamCategoryResult")]
		public static extern int CATSAPI_Fetch_UpdateDictAcctParamCategoryResult(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_UpdateDictAcctParamCategoryResult_SubResults")]
		public static extern int CATSAPI_Fetch_UpdateDictAcctParamCategoryResult_SubResults(IntPtr hHandle);
		//DeleteDictAcctParamCategory
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_DeleteDictAcctParamCategory(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_DeleteDictAcctParamCategory")]
		private static extern int CATSAPI_Execute_DeleteDictAcctParamCategory_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_DeleteDictAcctParamCategoryResult")]
		public static extern int CATSAPI_Fetch_DeleteDictAcctParamCategoryResult(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_DeleteDictAcctParamCategoryResult_SubResults")]
		public static extern int CATSAPI_Fetch_DeleteDictAcctParamCategoryResult_SubResults(IntPtr hHandle);
		//EQDFetchContractList
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_EQDFetchContractList(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_EQDFetchContractList")]
		private static extern int CATSAPI_Execute_EQDFetchContractList_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_EQDFetchContractListResult")]
		public static extern int CATSAPI_Fetch_EQDFetchContractListResult(IntPtr hHandle);
		/// <summary>
		/// _Contracts is the second fetch for EQDFetchContractList, declared with the same
		/// handle-only signature as the main result fetch.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_EQDFetchContractListResult_Contracts")]
		public static extern int CATSAPI_Fetch_EQDFetchContractListResult_Contracts(IntPtr hHandle);
		//QuerySymbolWhiteOrBlackList
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QuerySymbolWhiteOrBlackList(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QuerySymbolWhiteOrBlackList")]
		private static extern int CATSAPI_Execute_QuerySymbolWhiteOrBlackList_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QuerySymbolWhiteOrBlackListResult")]
		public static extern int CATSAPI_Fetch_QuerySymbolWhiteOrBlackListResult(IntPtr hHandle);
		/// <summary>
		/// _Items belongs to QuerySymbolWhiteOrBlackList. The Delete and Update list operations
		/// below declare only a main result fetch.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QuerySymbolWhiteOrBlackListResult_Items")]
		public static extern int CATSAPI_Fetch_QuerySymbolWhiteOrBlackListResult_Items(IntPtr hHandle);
		//DeleteSymbolWhiteOrBlackList
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_DeleteSymbolWhiteOrBlackList(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_DeleteSymbolWhiteOrBlackList")]
		private static extern int CATSAPI_Execute_DeleteSymbolWhiteOrBlackList_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_DeleteSymbolWhiteOrBlackListResult")]
		public static extern int CATSAPI_Fetch_DeleteSymbolWhiteOrBlackListResult(IntPtr hHandle);
		//UpdateSymbolWhiteOrBlackList
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_UpdateSymbolWhiteOrBlackList(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_UpdateSymbolWhiteOrBlackList")]
		private static extern int CATSAPI_Execute_UpdateSymbolWhiteOrBlackList_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_UpdateSymbolWhiteOrBlackListResult")]
		public static extern int CATSAPI_Fetch_UpdateSymbolWhiteOrBlackListResult(IntPtr hHandle);
		//ReloadGYT0WhiteList
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_ReloadGYT0WhiteList(IntPtr hHandle);
		/// <summary>
		/// The ReloadGYT0WhiteList, ReloadGYT0PlusWhiteList, ReloadTTradeWhiteList and
		/// ReloadExternalT0WhiteList operations each have exactly one result fetch and no suffixed
		/// fetch.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_ReloadGYT0WhiteList")]
		private static extern int CATSAPI_Execute_ReloadGYT0WhiteList_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_ReloadGYT0WhiteListResult")]
		public static extern int CATSAPI_Fetch_ReloadGYT0WhiteListResult(IntPtr hHandle);
		//ReloadGYT0PlusWhiteList
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_ReloadGYT0PlusWhiteList(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_ReloadGYT0PlusWhiteList")]
		private static extern int CATSAPI_Execute_ReloadGYT0PlusWhiteList_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_ReloadGYT0PlusWhiteListResult")]
		public static extern int CATSAPI_Fetch_ReloadGYT0PlusWhiteListResult(IntPtr hHandle);
		//QueryALTALIATradeableSymbolList
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryALTALIATradeableSymbolList(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryALTALIATradeableSymbolList")]
		private static extern int CATSAPI_Execute_QueryALTALIATradeableSymbolList_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryALTALIATradeableSymbolListResult")]
		public static extern int CATSAPI_Fetch_QueryALTALIATradeableSymbolListResult(IntPtr hHandle);
		/// <summary>
		/// This reads the symbol entries of a QueryALTALIATradeableSymbolList answer.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryALTALIATradeableSymbolListResult_Symbols")]
		public static extern int CATSAPI_Fetch_QueryALTALIATradeableSymbolListResult_Symbols(IntPtr hHandle);
		//TradeLoginVertificateQueryForCYMEREL
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_TradeLoginVertificateQueryForCYMEREL(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_TradeLoginVertificateQueryForCYMEREL")]
		private static extern int CATSAPI_Execute_TradeLoginVertificateQueryForCYMEREL_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		/// <summary>
		/// This fetch's export name has no Result suffix, unlike the other fetches in the file.
		/// EntryPoint and the C# name both match it exactly, so they must follow the native export
		/// name if it changes.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_TradeLoginVertificateQueryForCYMEREL")]
		public static extern int CATSAPI_Fetch_TradeLoginVertificateQueryForCYMEREL(IntPtr hHandle);
		//ClearTradeAcctPosition
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_ClearTradeAcctPosition(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_ClearTradeAcctPosition")]
		private static extern int CATSAPI_Execute_ClearTradeAcctPosition_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_ClearTradeAcctPositionResult")]
		public static extern int CATSAPI_Fetch_ClearTradeAcctPositionResult(IntPtr hHandle);
		//ChangeTradeAcctPwd
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_ChangeTradeAcctPwd(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_ChangeTradeAcctPwd")]
		private static extern int CATSAPI_Execute_ChangeTradeAcctPwd_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_ChangeTradeAcctPwdResult")]
		public static extern int CATSAPI_Fetch_ChangeTradeAcctPwdResult(IntPtr hHandle);
		//QueryCreditPendfare
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryCreditPendfare(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryCreditPendfare")]
		private static extern int CATSAPI_Execute_QueryCreditPendfare_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryCreditPendfareResult")]
		public static extern int CATSAPI_Fetch_QueryCreditPendfareResult(IntPtr hHandle);
		/// <summary>
		/// _Pendfares is the second fetch for QueryCreditPendfare. ExactFundAllQry, declared next,
		/// has only its main result fetch.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryCreditPendfareResult_Pendfares")]
		public static extern int CATSAPI_Fetch_QueryCreditPendfareResult_Pendfares(IntPtr hHandle);
		//ExactFundAllQry
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_ExactFundAllQry(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_ExactFundAllQry")]
		private static extern int CATSAPI_Execute_ExactFundAllQry_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_ExactFundAllQryResult")]
		public static extern int CATSAPI_Fetch_ExactFundAllQryResult(IntPtr hHandle);
		//ReloadTTradeWhiteList
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_ReloadTTradeWhiteList(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_ReloadTTradeWhiteList")]
		private static extern int CATSAPI_Execute_ReloadTTradeWhiteList_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_ReloadTTradeWhiteListResult")]
		public static extern int CATSAPI_Fetch_ReloadTTradeWhiteListResult(IntPtr hHandle);
		//ReloadExternalT0WhiteList
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_ReloadExternalT0WhiteList(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_ReloadExternalT0WhiteList")]
		private static extern int CATSAPI_Execute_ReloadExternalT0WhiteList_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_ReloadExternalT0WhiteListResult")]
		public static extern int CATSAPI_Fetch_ReloadExternalT0WhiteListResult(IntPtr hHandle);
		//QueryFundAcctByClientId
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryFundAcctByClientId(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryFundAcctByClientId")]
		private static extern int CATSAPI_Execute_QueryFundAcctByClientId_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryFundAcctByClientIdResult")]
		public static extern int CATSAPI_Fetch_QueryFundAcctByClientIdResult(IntPtr hHandle);
		//QueryCounterToken
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryCounterToken(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryCounterToken")]
		private static extern int CATSAPI_Execute_QueryCounterToken_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryCounterTokenResult")]
		public static extern int CATSAPI_Fetch_QueryCounterTokenResult(IntPtr hHandle);
		//QueryConsultantLoginAccounts
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryConsultantLoginAccounts(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryConsultantLoginAccounts")]
		private static extern int CATSAPI_Execute_QueryConsultantLoginAccounts_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryConsultantLoginAccountsResult")]
		public static extern int CATSAPI_Fetch_QueryConsultantLoginAccountsResult(IntPtr hHandle);
		/// <summary>
		/// _Accts reads from the QueryConsultantLoginAccounts answer. QueryCounterToken and
		/// QueryFundAcctByClientId above have single fetches.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryConsultantLoginAccountsResult_Accts")]
		public static extern int CATSAPI_Fetch_QueryConsultantLoginAccountsResult_Accts(IntPtr hHandle);
		//SvrUserInfoCheck
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_SvrUserInfoCheck(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_SvrUserInfoCheck")]
		public static extern int CATSAPI_Execute_SvrUserInfoCheck_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_SvrUserInfoCheckResult")]
		public static extern int CATSAPI_Fetch_SvrUserInfoCheckResult(IntPtr hHandle);
		//AccountInfoQuery
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_AccountInfoQuery(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_AccountInfoQuery")]
		public static extern int CATSAPI_Execute_AccountInfoQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AccountInfoQueryResult")]
		public static extern int CATSAPI_Fetch_AccountInfoQueryResult(IntPtr hHandle);
		/// <summary>
		/// _StockAccounts is the second fetch for AccountInfoQuery, after the main result fetch
		/// declared just above it.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AccountInfoQueryResult_StockAccounts")]
		public static extern int CATSAPI_Fetch_AccountInfoQueryResult_StockAccounts(IntPtr hHandle);
		//GYBBQueryHisFilledQty
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_GYBBQueryHisFilledQty(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_GYBBQueryHisFilledQty")]
		public static extern int CATSAPI_Execute_GYBBQueryHisFilledQty_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_GYBBQueryHisFilledQtyResult")]
		public static extern int CATSAPI_Fetch_GYBBQueryHisFilledQtyResult(IntPtr hHandle);
		//GYBBQueryHisInstance
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_GYBBQueryHisInstance(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_GYBBQueryHisInstance")]
		public static extern int CATSAPI_Execute_GYBBQueryHisInstance_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_GYBBQueryHisInstanceResult")]
		public static extern int CATSAPI_Fetch_GYBBQueryHisInstanceResult(IntPtr hHandle);
		/// <summary>
		/// _Items for GYBBQueryHisInstance. GYBBQueryHisFilledQtyDetail below declares a fetch with
		/// the same suffix, while GYBBQueryHisFilledQty has only a main result fetch.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_GYBBQueryHisInstanceResult_Items")]
		public static extern int CATSAPI_Fetch_GYBBQueryHisInstanceResult_Items(IntPtr hHandle);
		//GYBBQueryHisFilledQtyDetail
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_GYBBQueryHisFilledQtyDetail(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_GYBBQueryHisFilledQtyDetail")]
		public static extern int CATSAPI_Execute_GYBBQueryHisFilledQtyDetail_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_GYBBQueryHisFilledQtyDetailResult")]
		public static extern int CATSAPI_Fetch_GYBBQueryHisFilledQtyDetailResult(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_GYBBQueryHisFilledQtyDetailResult_Items")]
		public static extern int CATSAPI_Fetch_GYBBQueryHisFilledQtyDetailResult_Items(IntPtr hHandle);
		//SvrCrdtPayoff
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_SvrCrdtPayoff(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_SvrCrdtPayoff")]
		public static extern int CATSAPI_Execute_SvrCrdtPayoff_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_SvrCrdtPayoffResult")]
		public static extern int CATSAPI_Fetch_SvrCrdtPayoffResult(IntPtr hHandle);
		//CreditQuotaApply
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_CreditQuotaApply(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_CreditQuotaApply")]
		public static extern int CATSAPI_Execute_CreditQuotaApply_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_CreditQuotaApplyResult")]
		public static extern int CATSAPI_Fetch_CreditQuotaApplyResult(IntPtr hHandle);
		//CreditQuotaApplyQuery
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_CreditQuotaApplyQuery(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_CreditQuotaApplyQuery")]
		public static extern int CATSAPI_Execute_CreditQuotaApplyQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_CreditQuotaApplyQueryResult")]
		public static extern int CATSAPI_Fetch_CreditQuotaApplyQueryResult(IntPtr hHandle);
		/// <summary>
		/// _Items for CreditQuotaApplyQuery. CreditQuotaApply and SvrCrdtPayoff above declare only
		/// a main result fetch.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_CreditQuotaApplyQueryResult_Items")]
		public static extern int CATSAPI_Fetch_CreditQuotaApplyQueryResult_Items(IntPtr hHandle);
		//IPOQtyQuery
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_IPOQtyQuery(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_IPOQtyQuery")]
		public static extern int CATSAPI_Execute_IPOQtyQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_IPOQtyQueryResult")]
		public static extern int CATSAPI_Fetch_IPOQtyQueryResult(IntPtr hHandle);
		/// <summary>
		/// _Items for IPOQtyQuery, with the same handle-only signature as the other suffixed
		/// fetches.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_IPOQtyQueryResult_Items")]
		public static extern int CATSAPI_Fetch_IPOQtyQueryResult_Items(IntPtr hHandle);
		//QueryContractInfo
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryContractInfo(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryContractInfo")]
		public static extern int CATSAPI_Execute_QueryContractInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryContractInfoResult")]
		public static extern int CATSAPI_Fetch_QueryContractInfoResult(IntPtr hHandle);
		/// <summary>
		/// _ContractInfo is the second fetch for QueryContractInfo. ClientContractInfoQuery, next,
		/// has only a main result fetch.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryContractInfoResult_ContractInfo")]
		public static extern int CATSAPI_Fetch_QueryContractInfoResult_ContractInfo(IntPtr hHandle);
		//ClientContractInfoQuery
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_ClientContractInfoQuery(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_ClientContractInfoQuery")]
		public static extern int CATSAPI_Execute_ClientContractInfoQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_ClientContractInfoQueryResult")]
		public static extern int CATSAPI_Fetch_ClientContractInfoQueryResult(IntPtr hHandle);
		//AgentTradeAccLogin
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_AgentTradeAccLogin(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_AgentTradeAccLogin")]
		private static extern int CATSAPI_Execute_AgentTradeAccLogin_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AgentTradeAccLoginResult")]
		public static extern int CATSAPI_Fetch_AgentTradeAccLoginResult(IntPtr hHandle);
		/// <summary>
		/// AgentTradeAccLogin declares a _StockAcct fetch like TradeAccLogin does. Its Execute
		/// import is private, so it is reached through CATSAPI_Execute_AgentTradeAccLogin.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_AgentTradeAccLoginResult_StockAcct")]
		public static extern int CATSAPI_Fetch_AgentTradeAccLoginResult_StockAcct(IntPtr hHandle);
		//MainCounterInfoQuery
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_MainCounterInfoQuery(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_MainCounterInfoQuery")]
		private static extern int CATSAPI_Execute_MainCounterInfoQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_MainCounterInfoQueryResult")]
		public static extern int CATSAPI_Fetch_MainCounterInfoQueryResult(IntPtr hHandle);
		/// <summary>
		/// _CounterInfo is the second fetch for MainCounterInfoQuery.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_MainCounterInfoQueryResult_CounterInfo")]
		public static extern int CATSAPI_Fetch_MainCounterInfoQueryResult_CounterInfo(IntPtr hHandle);
		//QueryTransferAmountRequest
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryTransferAmountRequest(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryTransferAmountRequest")]
		private static extern int CATSAPI_Execute_QueryTransferAmountRequest_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryTransferAmountRequestResult")]
		public static extern int CATSAPI_Fetch_QueryTransferAmountRequestResult(IntPtr hHandle);
		/// <summary>
		/// _Funds is the second fetch for QueryTransferAmountRequest.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryTransferAmountRequestResult_Funds")]
		public static extern int CATSAPI_Fetch_QueryTransferAmountRequestResult_Funds(IntPtr hHandle);
		//QueryNewSharesEquityQty
		[DllImport("catsapi.dll")]
		public static extern int CATSAPI_Prepare_QueryNewSharesEquityQty(IntPtr hHandle);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Execute_QueryNewSharesEquityQty")]
		public static extern int CATSAPI_Execute_QueryNewSharesEquityQty_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryNewSharesEquityQtyResult")]
		public static extern int CATSAPI_Fetch_QueryNewSharesEquityQtyResult(IntPtr hHandle);
		/// <summary>
		/// _Results is the second fetch for QueryNewSharesEquityQty, and the last import in the
		/// file.
		/// </summary>
		[DllImport("catsapi.dll", EntryPoint="CATSAPI_Fetch_QueryNewSharesEquityQtyResult_Results")]
		public static extern int CATSAPI_Fetch_QueryNewSharesEquityQtyResult_Results(IntPtr hHandle);
		#endregion Prepare/Execute/ReadAnswer Functions

    #region Execute Functions

    /// <summary>
    /// Starts the CatsConnect request on hHandle. The int returned is exactly what the native
    /// Execute import returns. The caller's pUserOnAnswer is never given to the native library;
    /// only CATSCallbackWrapper.ExecCallback is, so reaching the caller's delegate depends on
    /// ExecCallback and the stored wrapper. Each managed Execute method in this file has this same
    /// five-step body.
    /// </summary>
    public static int CATSAPI_Execute_CatsConnect(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			// A new wrapper for every call, so two requests in flight each keep their own delegate
			// and arg instead of sharing one slot.
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			// The caller's arg stays here in PArg. The native side is given the wrapper's sequence
			// number in that position instead.
			cw.PArg = arg;
			// AddCallbackRef takes an array, so a one-element array is built. The call comes
			// before the native Execute, so the wrapper has already been handed over by the time
			// the native library holds its sequence number.
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			// new IntPtr(cw.PSequence) widens the wrapper's sequence value into the pointer-sized
			// argument slot. The native status is returned unchanged, and the wrapper has been
			// passed to AddCallbackRef whatever that status is.
			return CATSAPI_Execute_CatsConnect_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous CatsLogin. Its answer is read with CATSAPI_Fetch_CatsLoginResult, and the
		/// file also declares CATSAPI_Fetch_CatsSubAccResult in the same group.
		/// </summary>
		public static int CATSAPI_Execute_CatsLogin(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_CatsLogin_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous AddSubAcc, paired with CATSAPI_Fetch_AddSubAccResult. The body matches
		/// CatsConnect's line for line, with only the import changed.
		/// </summary>
		public static int CATSAPI_Execute_AddSubAcc(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_AddSubAcc_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous DelSubAcc, paired with CATSAPI_Fetch_DelSubAccResult.
		/// </summary>
		public static int CATSAPI_Execute_DelSubAcc(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_DelSubAcc_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QuerySubAcc. Two fetches are declared for its answer:
		/// CATSAPI_Fetch_QuerySubAccResult and CATSAPI_Fetch_QuerySubAccResult_SubAcc.
		/// </summary>
		public static int CATSAPI_Execute_QuerySubAcc(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QuerySubAcc_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Synchronous: no wrapper or callback is involved. The native call fills a buffer keyed by
		/// the three strings, and the method returns the native status while the text comes back
		/// through sValue.
		/// </summary>
		public static int CATSAPI_GetSubAccPwd(IntPtr hHandle, string sCatsId, string sSubAccType, string sSubAccId, out string sValue)
		{
			// Capacity 256 and the bufLen of 256 passed next must stay equal. bufLen tells the
			// native side how much it may write, and the StringBuilder capacity sets the size of
			// the buffer the marshaler hands over.
			StringBuilder sb = new StringBuilder(256);
			// The three keys go out as LPStr. The StringBuilder travels as an ANSI buffer that the
			// marshaler copies back into sb once the native call returns.
			int result = CATSAPI_GetSubAccPwd_Internal(hHandle, sCatsId, sSubAccType, sSubAccId, sb, 256);
			// sValue is assigned from the buffer whatever result says, so a caller must check the
			// returned code before relying on the string.
			sValue = sb.ToString();
			return result;
		}
		
		
		/// <summary>
		/// Same shape as CATSAPI_GetSubAccPwd but through the fund import. The value set by
		/// CATSAPI_SetSubAccFundPwd for the same three keys is what this reads.
		/// </summary>
		public static int CATSAPI_GetSubAccFundPwd(IntPtr hHandle, string sCatsId, string sSubAccType, string sSubAccId, out string sValue)
		{
			// The buffer is again 256 characters, matching the literal bufLen passed on the next
			// line.
			StringBuilder sb = new StringBuilder(256);
			int result = CATSAPI_GetSubAccFundPwd_Internal(hHandle, sCatsId, sSubAccType, sSubAccId, sb, 256);
			// As with the other getters, the out string is filled even when the native call
			// reports failure.
			sValue = sb.ToString();
			return result;
		}
		
		
		/// <summary>
		/// Bank counterpart of the fund getter, reading the value CATSAPI_SetSubAccBankPwd writes
		/// for the same keys.
		/// </summary>
		public static int CATSAPI_GetSubAccBankPwd(IntPtr hHandle, string sCatsId, string sSubAccType, string sSubAccId, out string sValue)
		{
			StringBuilder sb = new StringBuilder(256);
			// sb and the literal 256 go together: enlarging one without the other would let bufLen
			// disagree with the buffer size.
			int result = CATSAPI_GetSubAccBankPwd_Internal(hHandle, sCatsId, sSubAccType, sSubAccId, sb, 256);
			sValue = sb.ToString();
			return result;
		}
		
		
		/// <summary>
		/// Asynchronous UpdateCatsPwd, paired with CATSAPI_Fetch_UpdateCatsPwdResult.
		/// </summary>
		public static int CATSAPI_Execute_UpdateCatsPwd(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_UpdateCatsPwd_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous TradeAccLogin. Its answer is read with CATSAPI_Fetch_TradeAccLoginResult
		/// and CATSAPI_Fetch_TradeAccLoginResult_StockAcct.
		/// </summary>
		public static int CATSAPI_Execute_TradeAccLogin(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_TradeAccLogin_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QuerySystemParam, paired with CATSAPI_Fetch_QuerySystemParamResult.
		/// </summary>
		public static int CATSAPI_Execute_QuerySystemParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QuerySystemParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous AddSystemParam, paired with CATSAPI_Fetch_AddSystemParamResult. It has no
		/// _SubResults fetch, unlike AddAcctParam.
		/// </summary>
		public static int CATSAPI_Execute_AddSystemParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_AddSystemParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous DelSystemParam, paired with CATSAPI_Fetch_DelSystemParamResult.
		/// </summary>
		public static int CATSAPI_Execute_DelSystemParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_DelSystemParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous ModifySystemParam, paired with CATSAPI_Fetch_ModifySystemParamResult.
		/// </summary>
		public static int CATSAPI_Execute_ModifySystemParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_ModifySystemParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous SaveSystemParam, paired with CATSAPI_Fetch_SaveSystemParamResult, the last
		/// of the SystemParam group.
		/// </summary>
		public static int CATSAPI_Execute_SaveSystemParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_SaveSystemParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous UpdateCatsSecLoginType, paired with
		/// CATSAPI_Fetch_UpdateCatsSecLoginTypeResult.
		/// </summary>
		public static int CATSAPI_Execute_UpdateCatsSecLoginType(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_UpdateCatsSecLoginType_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous CheckSecurityQuestion, paired with
		/// CATSAPI_Fetch_CheckSecurityQuestionResult.
		/// </summary>
		public static int CATSAPI_Execute_CheckSecurityQuestion(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_CheckSecurityQuestion_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous GetCatsRandomCode, paired with CATSAPI_Fetch_GetCatsRandomCodeResult.
		/// CheckCatsRandomCode below is a separate request with its own wrapper and fetch.
		/// </summary>
		public static int CATSAPI_Execute_GetCatsRandomCode(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_GetCatsRandomCode_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous CheckCatsRandomCode, paired with CATSAPI_Fetch_CheckCatsRandomCodeResult.
		/// </summary>
		public static int CATSAPI_Execute_CheckCatsRandomCode(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_CheckCatsRandomCode_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QuerySysDefSecQuestion, paired with
		/// CATSAPI_Fetch_QuerySysDefSecQuestionResult.
		/// </summary>
		public static int CATSAPI_Execute_QuerySysDefSecQuestion(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QuerySysDefSecQuestion_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QuerySecurityQuestion, paired with
		/// CATSAPI_Fetch_QuerySecurityQuestionResult.
		/// </summary>
		public static int CATSAPI_Execute_QuerySecurityQuestion(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QuerySecurityQuestion_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous AddSecurityQuestion, paired with CATSAPI_Fetch_AddSecurityQuestionResult.
		/// </summary>
		public static int CATSAPI_Execute_AddSecurityQuestion(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_AddSecurityQuestion_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous DeleteSecurityQuestion, paired with
		/// CATSAPI_Fetch_DeleteSecurityQuestionResult.
		/// </summary>
		public static int CATSAPI_Execute_DeleteSecurityQuestion(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_DeleteSecurityQuestion_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous UpdateSecurityQuestion, paired with
		/// CATSAPI_Fetch_UpdateSecurityQuestionResult.
		/// </summary>
		public static int CATSAPI_Execute_UpdateSecurityQuestion(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_UpdateSecurityQuestion_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous SetSecondLoginCheck, paired with CATSAPI_Fetch_SetSecondLoginCheckResult.
		/// </summary>
		public static int CATSAPI_Execute_SetSecondLoginCheck(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_SetSecondLoginCheck_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QuerySecondLoginCheck. Two fetches are declared for its answer: the main
		/// result fetch and CATSAPI_Fetch_QuerySecondLoginCheckResult_Question.
		/// </summary>
		public static int CATSAPI_Execute_QuerySecondLoginCheck(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QuerySecondLoginCheck_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryDictionary, paired with CATSAPI_Fetch_QueryDictionaryResult.
		/// </summary>
		public static int CATSAPI_Execute_QueryDictionary(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QueryDictionary_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous RefreshAccountInfo, paired with CATSAPI_Fetch_RefreshAccountInfoResult.
		/// </summary>
		public static int CATSAPI_Execute_RefreshAccountInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_RefreshAccountInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryCatsFunction, paired with CATSAPI_Fetch_QueryCatsFunctionResult.
		/// </summary>
		public static int CATSAPI_Execute_QueryCatsFunction(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QueryCatsFunction_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous UpdateSubAcctInfo, paired with CATSAPI_Fetch_UpdateSubAcctInfoResult.
		/// </summary>
		public static int CATSAPI_Execute_UpdateSubAcctInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_UpdateSubAcctInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous CATSAcctLogout, paired with CATSAPI_Fetch_CATSAcctLogoutResult. Like every
		/// other Execute here, it returns once the native call returns, not when the answer
		/// arrives.
		/// </summary>
		public static int CATSAPI_Execute_CATSAcctLogout(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_CATSAcctLogout_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous SetAccountRisk, paired with CATSAPI_Fetch_SetAccountRiskResult.
		/// </summary>
		public static int CATSAPI_Execute_SetAccountRisk(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_SetAccountRisk_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryAccountRisk, paired with CATSAPI_Fetch_QueryAccountRiskResult.
		/// </summary>
		public static int CATSAPI_Execute_QueryAccountRisk(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QueryAccountRisk_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous SetVertificateCode, paired with CATSAPI_Fetch_SetVertificateCodeResult.
		/// </summary>
		public static int CATSAPI_Execute_SetVertificateCode(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_SetVertificateCode_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous ESAcctLoginContact, paired with CATSAPI_Fetch_ESAcctLoginContactResult.
		/// </summary>
		public static int CATSAPI_Execute_ESAcctLoginContact(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_ESAcctLoginContact_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous UpdateUsageLog, paired with CATSAPI_Fetch_UpdateUsageLogResult.
		/// </summary>
		public static int CATSAPI_Execute_UpdateUsageLog(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_UpdateUsageLog_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryUsageLog. Its answer has two fetches: the main result fetch and
		/// CATSAPI_Fetch_QueryUsageLogResult_Logs.
		/// </summary>
		public static int CATSAPI_Execute_QueryUsageLog(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QueryUsageLog_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous AddUsageLogDetail, paired with CATSAPI_Fetch_AddUsageLogDetailResult.
		/// </summary>
		public static int CATSAPI_Execute_AddUsageLogDetail(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_AddUsageLogDetail_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryAcctParam, paired only with CATSAPI_Fetch_QueryAcctParamResult.
		/// </summary>
		public static int CATSAPI_Execute_QueryAcctParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QueryAcctParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous AddAcctParam. Its answer has a main result fetch plus
		/// CATSAPI_Fetch_AddAcctParamResult_SubResults.
		/// </summary>
		public static int CATSAPI_Execute_AddAcctParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_AddAcctParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous UpdateAcctParam, with a main result fetch and
		/// CATSAPI_Fetch_UpdateAcctParamResult_SubResults.
		/// </summary>
		public static int CATSAPI_Execute_UpdateAcctParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_UpdateAcctParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous DeleteAcctParam, with a main result fetch and
		/// CATSAPI_Fetch_DeleteAcctParamResult_SubResults.
		/// </summary>
		public static int CATSAPI_Execute_DeleteAcctParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_DeleteAcctParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryDictAcctParam, paired only with
		/// CATSAPI_Fetch_QueryDictAcctParamResult.
		/// </summary>
		public static int CATSAPI_Execute_QueryDictAcctParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QueryDictAcctParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous AddDictAcctParam, with a main result fetch and a _SubResults fetch.
		/// </summary>
		public static int CATSAPI_Execute_AddDictAcctParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_AddDictAcctParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous UpdateDictAcctParam, with a main result fetch and a _SubResults fetch.
		/// </summary>
		public static int CATSAPI_Execute_UpdateDictAcctParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_UpdateDictAcctParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous DeleteDictAcctParam, with a main result fetch and a _SubResults fetch.
		/// </summary>
		public static int CATSAPI_Execute_DeleteDictAcctParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_DeleteDictAcctParam_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryDictAcctParamCategory, paired only with
		/// CATSAPI_Fetch_QueryDictAcctParamCategoryResult.
		/// </summary>
		public static int CATSAPI_Execute_QueryDictAcctParamCategory(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QueryDictAcctParamCategory_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous AddDictAcctParamCategory, with a main result fetch and a _SubResults fetch.
		/// </summary>
		public static int CATSAPI_Execute_AddDictAcctParamCategory(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_AddDictAcctParamCategory_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous UpdateDictAcctParamCategory, with a main result fetch and a _SubResults
		/// fetch.
		/// </summary>
		public static int CATSAPI_Execute_UpdateDictAcctParamCategory(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_UpdateDictAcctParamCategory_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous DeleteDictAcctParamCategory, with a main result fetch and a _SubResults
		/// fetch.
		/// </summary>
		public static int CATSAPI_Execute_DeleteDictAcctParamCategory(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_DeleteDictAcctParamCategory_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous EQDFetchContractList. Its answer is read with
		/// CATSAPI_Fetch_EQDFetchContractListResult and
		/// CATSAPI_Fetch_EQDFetchContractListResult_Contracts.
		/// </summary>
		public static int CATSAPI_Execute_EQDFetchContractList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_EQDFetchContractList_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QuerySymbolWhiteOrBlackList. Its answer is read with the main result fetch
		/// and the _Items fetch.
		/// </summary>
		public static int CATSAPI_Execute_QuerySymbolWhiteOrBlackList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QuerySymbolWhiteOrBlackList_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous DeleteSymbolWhiteOrBlackList, paired with
		/// CATSAPI_Fetch_DeleteSymbolWhiteOrBlackListResult.
		/// </summary>
		public static int CATSAPI_Execute_DeleteSymbolWhiteOrBlackList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_DeleteSymbolWhiteOrBlackList_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous UpdateSymbolWhiteOrBlackList, paired with
		/// CATSAPI_Fetch_UpdateSymbolWhiteOrBlackListResult.
		/// </summary>
		public static int CATSAPI_Execute_UpdateSymbolWhiteOrBlackList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_UpdateSymbolWhiteOrBlackList_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous ReloadGYT0WhiteList, paired with CATSAPI_Fetch_ReloadGYT0WhiteListResult.
		/// </summary>
		public static int CATSAPI_Execute_ReloadGYT0WhiteList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_ReloadGYT0WhiteList_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous ReloadGYT0PlusWhiteList, paired with
		/// CATSAPI_Fetch_ReloadGYT0PlusWhiteListResult.
		/// </summary>
		public static int CATSAPI_Execute_ReloadGYT0PlusWhiteList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_ReloadGYT0PlusWhiteList_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryALTALIATradeableSymbolList. Symbols are read with the "_Symbols" fetch.
		/// </summary>
		public static int CATSAPI_Execute_QueryALTALIATradeableSymbolList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			// The main CATSAPI_Fetch_QueryALTALIATradeableSymbolListResult is declared alongside
			// the _Symbols fetch named in the summary.
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			// The sequence number, not the caller's arg, is what this import receives in its third
			// argument.
			return CATSAPI_Execute_QueryALTALIATradeableSymbolList_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous TradeLoginVertificateQueryForCYMEREL. Its answer is read with
		/// CATSAPI_Fetch_TradeLoginVertificateQueryForCYMEREL.
		/// </summary>
		public static int CATSAPI_Execute_TradeLoginVertificateQueryForCYMEREL(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			// The body is the standard wrapper sequence; only the import it forwards to differs.
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			// The matching fetch, CATSAPI_Fetch_TradeLoginVertificateQueryForCYMEREL, is the one
			// fetch export in the file whose name lacks the Result suffix.
			return CATSAPI_Execute_TradeLoginVertificateQueryForCYMEREL_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous ClearTradeAcctPosition, paired with
		/// CATSAPI_Fetch_ClearTradeAcctPositionResult.
		/// </summary>
		public static int CATSAPI_Execute_ClearTradeAcctPosition(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_ClearTradeAcctPosition_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous ChangeTradeAcctPwd, paired with CATSAPI_Fetch_ChangeTradeAcctPwdResult. It
		/// is separate from UpdateCatsPwd and from the synchronous sub-account Set imports.
		/// </summary>
		public static int CATSAPI_Execute_ChangeTradeAcctPwd(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_ChangeTradeAcctPwd_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryCreditPendfare. Its answer is read with the main result fetch and
		/// CATSAPI_Fetch_QueryCreditPendfareResult_Pendfares.
		/// </summary>
		public static int CATSAPI_Execute_QueryCreditPendfare(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QueryCreditPendfare_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous ExactFundAllQry, paired with CATSAPI_Fetch_ExactFundAllQryResult.
		/// </summary>
		public static int CATSAPI_Execute_ExactFundAllQry(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_ExactFundAllQry_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous ReloadTTradeWhiteList, paired with
		/// CATSAPI_Fetch_ReloadTTradeWhiteListResult.
		/// </summary>
		public static int CATSAPI_Execute_ReloadTTradeWhiteList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_ReloadTTradeWhiteList_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous ReloadExternalT0WhiteList, paired with
		/// CATSAPI_Fetch_ReloadExternalT0WhiteListResult.
		/// </summary>
		public static int CATSAPI_Execute_ReloadExternalT0WhiteList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_ReloadExternalT0WhiteList_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryFundAcctByClientId, paired with
		/// CATSAPI_Fetch_QueryFundAcctByClientIdResult.
		/// </summary>
		public static int CATSAPI_Execute_QueryFundAcctByClientId(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QueryFundAcctByClientId_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryCounterToken, paired with CATSAPI_Fetch_QueryCounterTokenResult.
		/// </summary>
		public static int CATSAPI_Execute_QueryCounterToken(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QueryCounterToken_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryConsultantLoginAccounts. Its answer is read with the main result fetch
		/// and CATSAPI_Fetch_QueryConsultantLoginAccountsResult_Accts.
		/// </summary>
		public static int CATSAPI_Execute_QueryConsultantLoginAccounts(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QueryConsultantLoginAccounts_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous SvrUserInfoCheck, paired with CATSAPI_Fetch_SvrUserInfoCheckResult.
		/// </summary>
		public static int CATSAPI_Execute_SvrUserInfoCheck(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_SvrUserInfoCheck_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous AccountInfoQuery. Its answer is read with the main result fetch and
		/// CATSAPI_Fetch_AccountInfoQueryResult_StockAccounts.
		/// </summary>
		public static int CATSAPI_Execute_AccountInfoQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_AccountInfoQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous GYBBQueryHisFilledQty, paired with
		/// CATSAPI_Fetch_GYBBQueryHisFilledQtyResult.
		/// </summary>
		public static int CATSAPI_Execute_GYBBQueryHisFilledQty(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_GYBBQueryHisFilledQty_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous GYBBQueryHisInstance. Its answer is read with the main result fetch and the
		/// _Items fetch.
		/// </summary>
		public static int CATSAPI_Execute_GYBBQueryHisInstance(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_GYBBQueryHisInstance_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous GYBBQueryHisFilledQtyDetail. Its answer is read with the main result fetch
		/// and the _Items fetch.
		/// </summary>
		public static int CATSAPI_Execute_GYBBQueryHisFilledQtyDetail(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_GYBBQueryHisFilledQtyDetail_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous SvrCrdtPayoff, paired with CATSAPI_Fetch_SvrCrdtPayoffResult.
		/// </summary>
		public static int CATSAPI_Execute_SvrCrdtPayoff(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_SvrCrdtPayoff_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous CreditQuotaApply, paired with CATSAPI_Fetch_CreditQuotaApplyResult.
		/// CreditQuotaApplyQuery below is a separate request.
		/// </summary>
		public static int CATSAPI_Execute_CreditQuotaApply(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_CreditQuotaApply_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous CreditQuotaApplyQuery. Its answer is read with the main result fetch and
		/// the _Items fetch.
		/// </summary>
		public static int CATSAPI_Execute_CreditQuotaApplyQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_CreditQuotaApplyQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous IPOQtyQuery. Its answer is read with the main result fetch and the _Items
		/// fetch.
		/// </summary>
		public static int CATSAPI_Execute_IPOQtyQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_IPOQtyQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryContractInfo. Its answer is read with the main result fetch and
		/// CATSAPI_Fetch_QueryContractInfoResult_ContractInfo.
		/// </summary>
		public static int CATSAPI_Execute_QueryContractInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QueryContractInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous ClientContractInfoQuery, paired with
		/// CATSAPI_Fetch_ClientContractInfoQueryResult.
		/// </summary>
		public static int CATSAPI_Execute_ClientContractInfoQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_ClientContractInfoQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous AgentTradeAccLogin, read with the main result fetch and the _StockAcct
		/// fetch, mirroring TradeAccLogin's pair of fetches.
		/// </summary>
		public static int CATSAPI_Execute_AgentTradeAccLogin(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_AgentTradeAccLogin_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous MainCounterInfoQuery. Its answer is read with the main result fetch and
		/// CATSAPI_Fetch_MainCounterInfoQueryResult_CounterInfo.
		/// </summary>
		public static int CATSAPI_Execute_MainCounterInfoQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_MainCounterInfoQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryTransferAmountRequest. Its answer is read with the main result fetch
		/// and CATSAPI_Fetch_QueryTransferAmountRequestResult_Funds.
		/// </summary>
		public static int CATSAPI_Execute_QueryTransferAmountRequest(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			return CATSAPI_Execute_QueryTransferAmountRequest_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		
		
		/// <summary>
		/// Asynchronous QueryNewSharesEquityQty, the last wrapper. Its answer is read with the main
		/// result fetch and CATSAPI_Fetch_QueryNewSharesEquityQtyResult_Results.
		/// </summary>
		public static int CATSAPI_Execute_QueryNewSharesEquityQty(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
		{
			CATSCallbackWrapper cw = new CATSCallbackWrapper();
			cw.PCallback = pUserOnAnswer;
			cw.PArg = arg;
			// As in every wrapper, registration precedes the native call, so it is already in
			// place even if the native function reports failure through its return value.
			AddCallbackRef(new CATSCallbackWrapper[]{cw});
			// The native return value is passed straight back, so a non-success code here only
			// reports on submitting the request.
			return CATSAPI_Execute_QueryNewSharesEquityQty_Internal(hHandle, CATSCallbackWrapper.ExecCallback, new IntPtr(cw.PSequence));
		}
		#endregion Execute Functions
    }
}
