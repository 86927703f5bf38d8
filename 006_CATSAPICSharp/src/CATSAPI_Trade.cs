/*
 * Binds the native trading library catsapi.dll into the partial class CATSAPI_Trade, which derives
 * from CATSAPIBase, with one static extern declaration per exported function, so no managed logic
 * runs between a caller and the native code. Request-style operations come as a public Prepare_
 * call, a private Execute_ call renamed with an _Internal suffix through EntryPoint, and one or
 * more public Fetch_ calls. Streaming operations use PreSub_, a private Subscribe_ call that
 * registers a publish callback and an answer callback, Fetch_ calls, and in many families a
 * PreUnSub_ call with an answer-only UnSubscribe_ call. Every declaration takes an IntPtr handle
 * first and returns an int that the marshaler hands back untouched, so the handle is the only
 * value in these signatures that ties a prepare, its execute and its fetches together. Nothing
 * here enforces an order of calls; any required sequence is left to the native library and its
 * callers.
 */
using System;

namespace CATSAPI_CSharp
{
    public partial class CATSAPI_Trade:CATSAPIBase
    {
        /// <summary>
        /// Public and static, so any caller holding a handle can reach this entry point directly.
        /// The marshaler copies hHandle by value and checks nothing, so IntPtr.Zero or a stale
        /// handle reaches the native function unchanged. catsapi.dll is loaded on the first call to
        /// any import here, not when the class loads, and if the DLL cannot be found that first
        /// call throws DllNotFoundException.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_OrderSingle(IntPtr hHandle);
        /// <summary>
        /// EntryPoint lets the managed name carry an _Internal suffix while still binding to the
        /// export CATSAPI_Execute_OrderSingle; without it the runtime would look for
        /// CATSAPI_Execute_OrderSingle_Internal and throw EntryPointNotFoundException on the first
        /// call. Being private, it is reachable only from inside CATSAPI_Trade. If TS_Notify_t is a
        /// delegate type, the runtime builds a native function pointer for pUserOnAnswer that stays
        /// valid only while the delegate object is reachable, so a delegate the library may call
        /// after this returns must stay referenced.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_OrderSingle")]
        private static extern int CATSAPI_Execute_OrderSingle_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Takes only the handle, so whatever this reads is located through hHandle alone. A
        /// nonzero or negative int raises no managed exception; interpreting the code is left to
        /// the caller.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_OrderSingleResult(IntPtr hHandle);
        /// <summary>
        /// Each entry point is resolved separately the first time it is called, so a catsapi.dll
        /// build without this export fails with EntryPointNotFoundException only when this method
        /// runs, not at startup.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_SmartOrder(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_SmartOrder. The IntPtr arg is pointer-sized and goes to native
        /// code as a raw value with no conversion or change of ownership; if it carries a GCHandle
        /// or a pinned address, that object must stay alive and fixed for as long as the native
        /// side may use it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SmartOrder")]
        private static extern int CATSAPI_Execute_SmartOrder_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The int comes back at 32 bits in both 32-bit and 64-bit processes, matching a C int on
        /// Windows, while hHandle is 4 bytes wide in a 32-bit process and 8 bytes in a 64-bit one.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SmartOrderResult(IntPtr hHandle);
        /// <summary>
        /// No CallingConvention is given, so the default Winapi applies, which is StdCall on 32-bit
        /// Windows; on x86 the native export must use that convention or the stack is left
        /// unbalanced after each call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_WithDrawSingle(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_WithDrawSingle. SetLastError stays at its default of false, so
        /// Marshal.GetLastWin32Error after this call reports nothing the native function set;
        /// status has to come from the int return or through the answer callback.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_WithDrawSingle")]
        private static extern int CATSAPI_Execute_WithDrawSingle_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The process bitness must match catsapi.dll: a 64-bit process cannot load a 32-bit build,
        /// and the attempt throws BadImageFormatException on the first call into the library.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_WithDrawSingleResult(IntPtr hHandle);
        /// <summary>
        /// Opens the batch-order family; unlike the single-order families it is followed by two
        /// reads, one for the overall result and one for order numbers.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_OrderBatch(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_OrderBatch; the managed name differs from the export only by
        /// the _Internal suffix, which keeps the raw import private so only code in this class can
        /// pass a TS_Notify_t and arg to it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_OrderBatch")]
        private static extern int CATSAPI_Execute_OrderBatch_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Reads the batch-level result through the handle; the int return is not an exception
        /// channel, so a failing code has to be checked explicitly.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_OrderBatchResult(IntPtr hHandle);
        /// <summary>
        /// A second read on the same handle, separate from the batch result; neither import takes
        /// an index, count or buffer, so how many order numbers exist and where they end up is
        /// decided on the native side.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_OrderBatchResult_OrderNos(IntPtr hHandle);
        /// <summary>
        /// Same three-step shape as the plain batch, again with its own pair of result reads after
        /// the execute call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_OrderBatchByOrderSingle(IntPtr hHandle);
        /// <summary>
        /// Maps to CATSAPI_Execute_OrderBatchByOrderSingle; a misspelled EntryPoint string would
        /// still compile and fail only at the first call, with EntryPointNotFoundException.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_OrderBatchByOrderSingle")]
        private static extern int CATSAPI_Execute_OrderBatchByOrderSingle_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_OrderBatchByOrderSingleResult(IntPtr hHandle);
        /// <summary>
        /// Order-number read for the by-order-single batch; it takes the same handle as the result
        /// read before it, and nothing in the signature separates one batch's numbers from
        /// another's beyond the handle passed.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_OrderBatchByOrderSingleResult_OrderNos(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_OrderBatchByPriceType(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_OrderBatchByPriceType. When TS_Notify_t is a delegate, passing
        /// a fresh lambda on every call produces a new native pointer each time, and each such
        /// delegate must stay referenced for as long as the library may call it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_OrderBatchByPriceType")]
        private static extern int CATSAPI_Execute_OrderBatchByPriceType_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_OrderBatchByPriceTypeResult(IntPtr hHandle);
        /// <summary>
        /// Order-number read for the price-type batch, the last of three batch families that pair a
        /// result read with an _OrderNos read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_OrderBatchByPriceTypeResult_OrderNos(IntPtr hHandle);
        /// <summary>
        /// Batch-withdraw family; unlike the order batches it has a single fetch and no
        /// order-number read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_WithDrawBatch(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_WithDrawBatch. A P/Invoke call holds the calling thread until
        /// the native function returns, so calling it from a UI thread stalls that thread for the
        /// whole native call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_WithDrawBatch")]
        private static extern int CATSAPI_Execute_WithDrawBatch_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_WithDrawBatchResult(IntPtr hHandle);
        /// <summary>
        /// Withdraw batch addressed by order numbers; the prepare call takes only the handle, so
        /// the order numbers do not pass through this signature.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_WithDrawBatchByOrderNos(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_WithDrawBatchByOrderNos. Like every Execute import here it
        /// takes the handle, one TS_Notify_t and one IntPtr in that order, and the order must match
        /// the native prototype because P/Invoke matches arguments by position, not by name.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_WithDrawBatchByOrderNos")]
        private static extern int CATSAPI_Execute_WithDrawBatchByOrderNos_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_WithDrawBatchByOrderNosResult(IntPtr hHandle);
        /// <summary>
        /// Direct-return family for loans: prepare, execute and one fetch, each keyed only by the
        /// handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_DirectReturnLoan(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_DirectReturnLoan. An exception thrown inside pUserOnAnswer
        /// while native frames are on the stack cannot be carried back through those frames, so
        /// such a callback has to catch its own exceptions.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DirectReturnLoan")]
        private static extern int CATSAPI_Execute_DirectReturnLoan_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_DirectReturnLoanResult(IntPtr hHandle);
        /// <summary>
        /// Direct-return family for stock, parallel to the loan family above, with the same
        /// handle-only prepare and fetch.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_DirectReturnStock(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_DirectReturnStock. arg may be IntPtr.Zero; the marshaler passes
        /// it through as zero, and what a zero argument means is up to the library.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DirectReturnStock")]
        private static extern int CATSAPI_Execute_DirectReturnStock_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_DirectReturnStockResult(IntPtr hHandle);
        /// <summary>
        /// First subscription family. PreSub_ takes only the handle, like the Prepare_ calls, and
        /// precedes a Subscribe_ call that registers two callbacks instead of one.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_AssetUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_AssetUpdate. Subscribe imports take a publish callback with
        /// its own argument and an answer callback with its own argument, four values after the
        /// handle. If TS_Notify_t is a delegate, both native pointers live only as long as their
        /// delegates, so for a subscription that keeps publishing both delegates must stay
        /// referenced, for example in a field, until it ends.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AssetUpdate")]
        private static extern int CATSAPI_Subscribe_AssetUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        /// <summary>
        /// Top-level read of the asset update; a funds read and a positions read follow, all three
        /// keyed by the same handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_AssetUpdateResult(IntPtr hHandle);
        /// <summary>
        /// Funds part of the asset update, read separately from the positions part; the signatures
        /// carry no count or buffer, so the size and layout of the data are not visible here.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_AssetUpdateResult_Funds(IntPtr hHandle);
        /// <summary>
        /// Positions part of the same update, addressed by the same handle as the funds read before
        /// it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_AssetUpdateResult_Positions(IntPtr hHandle);
        /// <summary>
        /// Subscription for future position details; PreSub_ again takes only the handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_FuturePositionDetail(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_FuturePositionDetail. pUserOnPublishArg and pUserOnAnswerArg
        /// are independent values, so one context pointer can be passed in both slots or two
        /// different ones.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_FuturePositionDetail")]
        private static extern int CATSAPI_Subscribe_FuturePositionDetail_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_FuturePositionDetailResult(IntPtr hHandle);
        /// <summary>
        /// Reads the position payload as a call separate from the overall result above; the two
        /// export names differ only by the _Position suffix.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_FuturePositionDetailResult_Position(IntPtr hHandle);
        /// <summary>
        /// Credit asset subscription; its data is read through three fetch imports instead of the
        /// usual one or two.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_CreditAssetUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_CreditAssetUpdate, with the same five-argument shape as the
        /// other Subscribe imports.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_CreditAssetUpdate")]
        private static extern int CATSAPI_Subscribe_CreditAssetUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_CreditAssetUpdateResult(IntPtr hHandle);
        /// <summary>
        /// The two credit sub-reads put the part name before Result, as in
        /// CreditAssetUpdate_CompactResult, instead of after it as the asset reads do; with no
        /// EntryPoint the managed name is the exact export name searched for, so the spelling
        /// cannot be normalised here without breaking the binding.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_CreditAssetUpdate_CompactResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_CreditAssetUpdate_ClientRatioResult(IntPtr hHandle);
        /// <summary>
        /// Order update subscription, with a top-level read and an orders read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_OrderUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_OrderUpdate. The publish callback and argument come before
        /// the answer callback and argument; swapping them still compiles, since the pairs have
        /// matching types, and would route each event to the other handler.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_OrderUpdate")]
        private static extern int CATSAPI_Subscribe_OrderUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_OrderUpdateResult(IntPtr hHandle);
        /// <summary>
        /// Orders read for the update; it returns only a status int, so the orders themselves are
        /// not handed back through this signature.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_OrderUpdateResult_Orders(IntPtr hHandle);
        /// <summary>
        /// Second order-update subscription; every export in this family ends in 2.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_OrderUpdate2(IntPtr hHandle);
        /// <summary>
        /// The managed name puts 2 after _Internal, CATSAPI_Subscribe_OrderUpdate_Internal2, while
        /// EntryPoint binds the export CATSAPI_Subscribe_OrderUpdate2; the EntryPoint string, not
        /// the managed name, decides which native function runs.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_OrderUpdate2")]
        private static extern int CATSAPI_Subscribe_OrderUpdate_Internal2(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        /// <summary>
        /// Top-level read for the second order update; it and CATSAPI_Fetch_OrderUpdateResult are
        /// distinct exports, so calling the wrong one reaches a different native function.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_OrderUpdateResult2(IntPtr hHandle);
        /// <summary>
        /// Orders read for the second order update, with 2 at the end of the export name.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_OrderUpdateResult_Orders2(IntPtr hHandle);
        /// <summary>
        /// Asset-information query family, with a top-level fetch and separate fund and position
        /// reads.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryAssetInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryAssetInfo. A query uses the same Execute shape as an order
        /// entry, one answer callback and one argument, so the two kinds of request differ here
        /// only by export name.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryAssetInfo")]
        private static extern int CATSAPI_Execute_QueryAssetInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryAssetInfoResult(IntPtr hHandle);
        /// <summary>
        /// Fund-asset read of the query; the position-asset read follows with the same handle-only
        /// signature.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryAssetInfoResult_FundAsset(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryAssetInfoResult_PositionAsset(IntPtr hHandle);
        /// <summary>
        /// Order query family; the orders read is split from the top-level result.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryOrderInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryOrderInfo. Keeping one delegate instance in a field and
        /// passing it on every call is enough to keep the callback valid across every request that
        /// uses it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryOrderInfo")]
        private static extern int CATSAPI_Execute_QueryOrderInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryOrderInfoResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryOrderInfoResult_Orders(IntPtr hHandle);
        /// <summary>
        /// Margin target query; like the order query it has a top-level read and a payload read,
        /// here suffixed _MarginTarget.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryMarginTarget(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryMarginTarget. Being static, it touches no instance state
        /// of CATSAPI_Trade; the only per-request context it carries is hHandle and arg.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryMarginTarget")]
        private static extern int CATSAPI_Execute_QueryMarginTarget_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryMarginTargetResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryMarginTargetResult_MarginTarget(IntPtr hHandle);
        /// <summary>
        /// Assure target query, with a single fetch, unlike the margin target query before it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryAssureTarget(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryAssureTarget; only the export name distinguishes it from
        /// the margin target execute, since both signatures are identical.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryAssureTarget")]
        private static extern int CATSAPI_Execute_QueryAssureTarget_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryAssureTargetResult(IntPtr hHandle);
        /// <summary>
        /// Transfer family for assure securities; prepare, execute and one fetch.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AssureSecurityTransfer(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AssureSecurityTransfer. All three arguments are blittable or
        /// converted to a pointer, so no managed data is copied back after the call returns.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AssureSecurityTransfer")]
        private static extern int CATSAPI_Execute_AssureSecurityTransfer_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_AssureSecurityTransferResult(IntPtr hHandle);
        /// <summary>
        /// Credit asset query, a one-shot request beside the credit asset subscription declared
        /// earlier.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryCreditAsset(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryCreditAsset; the query and the subscription use different
        /// exports, so their results are read through different fetch functions.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryCreditAsset")]
        private static extern int CATSAPI_Execute_QueryCreditAsset_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCreditAssetResult(IntPtr hHandle);
        /// <summary>
        /// Current compact query for credit accounts, with a top-level fetch and a payload read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryCreditCurrentCompact(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryCreditCurrentCompact.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryCreditCurrentCompact")]
        private static extern int CATSAPI_Execute_QueryCreditCurrentCompact_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCreditCurrentCompactResult(IntPtr hHandle);
        /// <summary>
        /// Payload read whose export name repeats the family name as a suffix,
        /// _CreditCurrentCompact.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCreditCurrentCompactResult_CreditCurrentCompact(IntPtr hHandle);
        /// <summary>
        /// Second version of the compact query; every export in it ends in 2.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryCreditCurrentCompact2(IntPtr hHandle);
        /// <summary>
        /// Here the 2 sits before _Internal in the managed name,
        /// CATSAPI_Execute_QueryCreditCurrentCompact2_Internal, the reverse of the order-update
        /// imports; EntryPoint still binds the export CATSAPI_Execute_QueryCreditCurrentCompact2.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryCreditCurrentCompact2")]
        private static extern int CATSAPI_Execute_QueryCreditCurrentCompact2_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The 2 is appended after Result, CATSAPI_Fetch_QueryCreditCurrentCompactResult2, while
        /// the payload read below appends it after the payload name.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCreditCurrentCompactResult2(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCreditCurrentCompactResult_CreditCurrentCompact2(IntPtr hHandle);
        /// <summary>
        /// Query family named EnsloSecuQty, with an _Items read after the top-level fetch.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryCreditEnsloSecuQty(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryCreditEnsloSecuQty.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryCreditEnsloSecuQty")]
        private static extern int CATSAPI_Execute_QueryCreditEnsloSecuQty_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCreditEnsloSecuQtyResult(IntPtr hHandle);
        /// <summary>
        /// Item read on the same handle; the signature gives neither count nor buffer, so reading
        /// items is left entirely to the native side.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCreditEnsloSecuQtyResult_Items(IntPtr hHandle);
        /// <summary>
        /// Credit tip-information query: prepare, execute and one fetch.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryCreditTipInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryCreditTipInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryCreditTipInfo")]
        private static extern int CATSAPI_Execute_QueryCreditTipInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCreditTipInfoResult(IntPtr hHandle);
        /// <summary>
        /// Maximum order volume query; like the others, the prepare call sends no order details
        /// through its signature.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryMaxOrderVolume(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryMaxOrderVolume.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryMaxOrderVolume")]
        private static extern int CATSAPI_Execute_QueryMaxOrderVolume_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// A single read for the volume query; the result arrives as a status int, not as the
        /// volume itself.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryMaxOrderVolumeResult(IntPtr hHandle);
        /// <summary>
        /// Trade-time query family.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryTradeTime(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryTradeTime.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryTradeTime")]
        private static extern int CATSAPI_Execute_QueryTradeTime_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryTradeTimeResult(IntPtr hHandle);
        /// <summary>
        /// Start of the portfolio families: query, add, update and delete, each with its own
        /// prepare, execute and fetch.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryPortfolio(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryPortfolio.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryPortfolio")]
        private static extern int CATSAPI_Execute_QueryPortfolio_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryPortfolioResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AddPortfolio(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AddPortfolio; an add and a query share the same signature, so
        /// passing the wrong callback compiles and is not caught at runtime by the marshaler.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AddPortfolio")]
        private static extern int CATSAPI_Execute_AddPortfolio_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_AddPortfolioResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_UpdatePortfolio(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_UpdatePortfolio.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_UpdatePortfolio")]
        private static extern int CATSAPI_Execute_UpdatePortfolio_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UpdatePortfolioResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_DelPortfolio(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_DelPortfolio; note Del here versus Delete in the later ZJ and
        /// common-portfolio families, each matching its own export exactly.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DelPortfolio")]
        private static extern int CATSAPI_Execute_DelPortfolio_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_DelPortfolioResult(IntPtr hHandle);
        /// <summary>
        /// Portfolio component families follow the same query, add, update and delete pattern at
        /// component level.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryPortfolioComponent(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryPortfolioComponent.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryPortfolioComponent")]
        private static extern int CATSAPI_Execute_QueryPortfolioComponent_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryPortfolioComponentResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AddPortfolioComponent(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AddPortfolioComponent.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AddPortfolioComponent")]
        private static extern int CATSAPI_Execute_AddPortfolioComponent_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_AddPortfolioComponentResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_UpdatePortfolioComponent(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_UpdatePortfolioComponent.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_UpdatePortfolioComponent")]
        private static extern int CATSAPI_Execute_UpdatePortfolioComponent_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UpdatePortfolioComponentResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_DelPortfolioComponent(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_DelPortfolioComponent.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DelPortfolioComponent")]
        private static extern int CATSAPI_Execute_DelPortfolioComponent_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_DelPortfolioComponentResult(IntPtr hHandle);
        /// <summary>
        /// Quick fund-transfer family named QuickTrdFundTransfer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QuickTrdFundTransfer(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QuickTrdFundTransfer; a transfer is declared like any query, so
        /// nothing in the managed signature marks it as moving funds.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QuickTrdFundTransfer")]
        private static extern int CATSAPI_Execute_QuickTrdFundTransfer_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QuickTrdFundTransferResult(IntPtr hHandle);
        /// <summary>
        /// System notification subscription, with one read for published events.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_SystemNotifyEvent(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_SystemNotifyEvent; its publish delegate must outlive every
        /// event the library may still deliver through it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_SystemNotifyEvent")]
        private static extern int CATSAPI_Subscribe_SystemNotifyEvent_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        /// <summary>
        /// Event read for the system notification; the same import serves every published event on
        /// the handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SystemNotifyEventResult(IntPtr hHandle);
        /// <summary>
        /// Convertible bond query family.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryConvertibleBond(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryConvertibleBond.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryConvertibleBond")]
        private static extern int CATSAPI_Execute_QueryConvertibleBond_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryConvertibleBondResult(IntPtr hHandle);
        /// <summary>
        /// Families prefixed ZJ begin here, covering portfolios, component stocks, arbitrage
        /// detail, account products, fund accounts, risk subscriptions and risk control.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_SetZJPortfolio(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_SetZJPortfolio.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SetZJPortfolio")]
        private static extern int CATSAPI_Execute_SetZJPortfolio_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SetZJPortfolioResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryZJPortfolio(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryZJPortfolio.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryZJPortfolio")]
        private static extern int CATSAPI_Execute_QueryZJPortfolio_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryZJPortfolioResult(IntPtr hHandle);
        /// <summary>
        /// ZJ component stock families: query, add, delete and update.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryZJComponentStock(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryZJComponentStock.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryZJComponentStock")]
        private static extern int CATSAPI_Execute_QueryZJComponentStock_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryZJComponentStockResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AddZJComponentStock(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AddZJComponentStock.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AddZJComponentStock")]
        private static extern int CATSAPI_Execute_AddZJComponentStock_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_AddZJComponentStockResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_DeleteZJComponentStock(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_DeleteZJComponentStock.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DeleteZJComponentStock")]
        private static extern int CATSAPI_Execute_DeleteZJComponentStock_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_DeleteZJComponentStockResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_UpdateZJComponentStock(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_UpdateZJComponentStock.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_UpdateZJComponentStock")]
        private static extern int CATSAPI_Execute_UpdateZJComponentStock_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UpdateZJComponentStockResult(IntPtr hHandle);
        /// <summary>
        /// ZJ arbitrage detail query.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryZJArbitrageDetail(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryZJArbitrageDetail.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryZJArbitrageDetail")]
        private static extern int CATSAPI_Execute_QueryZJArbitrageDetail_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryZJArbitrageDetailResult(IntPtr hHandle);
        /// <summary>
        /// ZJ account product query; its fetch name does not follow the pattern of its prepare and
        /// execute names.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryZJCatsAcctProductInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryZJCatsAcctProductInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryZJCatsAcctProductInfo")]
        private static extern int CATSAPI_Execute_QueryZJCatsAcctProductInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// The export puts Result before Info, CATSAPI_Fetch_QueryZJCatsAcctProductResultInfo,
        /// unlike the prepare and execute names; with no EntryPoint this managed name is the exact
        /// symbol searched for, so it must stay as written.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryZJCatsAcctProductResultInfo(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_SetZJCatsAcctProductInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_SetZJCatsAcctProductInfo; its fetch keeps the usual Info then
        /// Result order.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SetZJCatsAcctProductInfo")]
        private static extern int CATSAPI_Execute_SetZJCatsAcctProductInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SetZJCatsAcctProductInfoResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryZJProductFundAcctInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryZJProductFundAcctInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryZJProductFundAcctInfo")]
        private static extern int CATSAPI_Execute_QueryZJProductFundAcctInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryZJProductFundAcctInfoResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_SetZJProductFundAcctInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_SetZJProductFundAcctInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SetZJProductFundAcctInfo")]
        private static extern int CATSAPI_Execute_SetZJProductFundAcctInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SetZJProductFundAcctInfoResult(IntPtr hHandle);
        /// <summary>
        /// ZJ risk subscription, the first family with both a subscribe path and an unsubscribe
        /// path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_ZJRisk(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_ZJRisk. Its fetch exports are prefixed Fetch_Pub,
        /// CATSAPI_Fetch_PubZJRiskResult and _Risks, rather than following the subscription name
        /// directly.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_ZJRisk")]
        private static extern int CATSAPI_Subscribe_ZJRisk_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PubZJRiskResult(IntPtr hHandle);
        /// <summary>
        /// Risk-item read for the published ZJ risk data, keyed by the same handle as the top-level
        /// read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PubZJRiskResult_Risks(IntPtr hHandle);
        /// <summary>
        /// PreUnSub_ takes only the handle, mirroring PreSub_ on the way in.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_ZJRisk(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_ZJRisk. It takes only an answer callback and argument; the
        /// publish delegate registered at subscribe time is not passed back here, so the caller
        /// decides when to release it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_ZJRisk")]
        private static extern int CATSAPI_UnSubscribe_ZJRisk_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryZJRiskControl(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryZJRiskControl; query, save and delete of ZJ risk control
        /// follow as three separate families.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryZJRiskControl")]
        private static extern int CATSAPI_Execute_QueryZJRiskControl_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryZJRiskControlResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_SaveZJRiskControl(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_SaveZJRiskControl.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SaveZJRiskControl")]
        private static extern int CATSAPI_Execute_SaveZJRiskControl_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SaveZJRiskControlResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_DeleteZJRiskControl(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_DeleteZJRiskControl.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DeleteZJRiskControl")]
        private static extern int CATSAPI_Execute_DeleteZJRiskControl_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_DeleteZJRiskControlResult(IntPtr hHandle);
        /// <summary>
        /// Overnight order families: set and query.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_SetOvernightOrder(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_SetOvernightOrder.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SetOvernightOrder")]
        private static extern int CATSAPI_Execute_SetOvernightOrder_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SetOvernightOrderResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryOvernightOrder(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryOvernightOrder.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryOvernightOrder")]
        private static extern int CATSAPI_Execute_QueryOvernightOrder_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryOvernightOrderResult(IntPtr hHandle);
        /// <summary>
        /// ETF information query, with a top-level read and a component read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryETFInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryETFInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryETFInfo")]
        private static extern int CATSAPI_Execute_QueryETFInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryETFInfoResult(IntPtr hHandle);
        /// <summary>
        /// Component read for the ETF query, named _ComponentsInfo; it takes the same handle as the
        /// top-level read before it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryETFInfoResult_ComponentsInfo(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryETFList(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryETFList.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryETFList")]
        private static extern int CATSAPI_Execute_QueryETFList_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryETFListResult(IntPtr hHandle);
        /// <summary>
        /// Bank transfer family: prepare, execute and one fetch.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_BankTransfer(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_BankTransfer. As with every Execute import, a zero or nonzero
        /// return says only what the native function returned at call time; any answer delivered
        /// through pUserOnAnswer is a separate path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_BankTransfer")]
        private static extern int CATSAPI_Execute_BankTransfer_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_BankTransferResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryGradeFundInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryGradeFundInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryGradeFundInfo")]
        private static extern int CATSAPI_Execute_QueryGradeFundInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryGradeFundInfoResult(IntPtr hHandle);
        /// <summary>
        /// Common-portfolio families: query portfolio, query component, save and delete.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryCommonPortfolio(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryCommonPortfolio.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryCommonPortfolio")]
        private static extern int CATSAPI_Execute_QueryCommonPortfolio_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCommonPortfolioResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryCommonComponent(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryCommonComponent.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryCommonComponent")]
        private static extern int CATSAPI_Execute_QueryCommonComponent_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCommonComponentResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_SaveCommonPortfolio(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_SaveCommonPortfolio.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SaveCommonPortfolio")]
        private static extern int CATSAPI_Execute_SaveCommonPortfolio_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SaveCommonPortfolioResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_DeleteCommonPortfolio(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_DeleteCommonPortfolio.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DeleteCommonPortfolio")]
        private static extern int CATSAPI_Execute_DeleteCommonPortfolio_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_DeleteCommonPortfolioResult(IntPtr hHandle);
        /// <summary>
        /// Asset subscription for PMS trade accounts, with funds and positions reads and an
        /// unsubscribe path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_PMSTrdAcctAssetUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_PMSTrdAcctAssetUpdate; same five-argument shape as the plain
        /// asset subscription.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_PMSTrdAcctAssetUpdate")]
        private static extern int CATSAPI_Subscribe_PMSTrdAcctAssetUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PMSTrdAcctAssetUpdateResult(IntPtr hHandle);
        /// <summary>
        /// Funds read for the PMS account update; the positions read follows.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PMSTrdAcctAssetUpdateResult_Funds(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PMSTrdAcctAssetUpdateResult_Positions(IntPtr hHandle);
        /// <summary>
        /// Starts the unsubscribe path for the PMS account subscription.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_PMSTrdAcctAssetUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_PMSTrdAcctAssetUpdate; its answer has a dedicated read,
        /// CATSAPI_Fetch_UnSubPMSTrdAcctAssetUpdateResult, declared next.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_PMSTrdAcctAssetUpdate")]
        private static extern int CATSAPI_UnSubscribe_PMSTrdAcctAssetUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubPMSTrdAcctAssetUpdateResult(IntPtr hHandle);
        /// <summary>
        /// Future-stock arbitrage subscription, with arbitrage and arbitrage-detail reads and an
        /// unsubscribe path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_FutureStockArbitrage(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_FutureStockArbitrage.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_FutureStockArbitrage")]
        private static extern int CATSAPI_Subscribe_FutureStockArbitrage_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_FutureStockArbitrageResult(IntPtr hHandle);
        /// <summary>
        /// Two payload reads follow the top-level result: _Arbitrages and then _ArbitrageDetails,
        /// each keyed only by the handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_FutureStockArbitrageResult_Arbitrages(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_FutureStockArbitrageResult_ArbitrageDetails(IntPtr hHandle);
        /// <summary>
        /// Starts the unsubscribe path for the arbitrage subscription.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_FutureStockArbitrage(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_FutureStockArbitrage.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_FutureStockArbitrage")]
        private static extern int CATSAPI_UnSubscribe_FutureStockArbitrage_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubFutureStockArbitrageResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_DeleteFutureStockArbitrage(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_DeleteFutureStockArbitrage; deleting is a one-shot request,
        /// separate from ending the arbitrage subscription above.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DeleteFutureStockArbitrage")]
        private static extern int CATSAPI_Execute_DeleteFutureStockArbitrage_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_DeleteFutureStockArbitrageResult(IntPtr hHandle);
        /// <summary>
        /// Future-stock basis subscription, with one read and an unsubscribe path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_FutureStockBasis(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_FutureStockBasis.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_FutureStockBasis")]
        private static extern int CATSAPI_Subscribe_FutureStockBasis_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_FutureStockBasisResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_FutureStockBasis(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_FutureStockBasis.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_FutureStockBasis")]
        private static extern int CATSAPI_UnSubscribe_FutureStockBasis_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubFutureStockBasisResult(IntPtr hHandle);
        /// <summary>
        /// ETF expected-earnings subscription, with one read and an unsubscribe path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_ETFExpectEarnings(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_ETFExpectEarnings.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_ETFExpectEarnings")]
        private static extern int CATSAPI_Subscribe_ETFExpectEarnings_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_ETFExpectEarningsResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_ETFExpectEarnings(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_ETFExpectEarnings.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_ETFExpectEarnings")]
        private static extern int CATSAPI_UnSubscribe_ETFExpectEarnings_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubETFExpectEarningsResult(IntPtr hHandle);
        /// <summary>
        /// ETF premium basket families: query and set.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryETFPremiumBasketInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryETFPremiumBasketInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryETFPremiumBasketInfo")]
        private static extern int CATSAPI_Execute_QueryETFPremiumBasketInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryETFPremiumBasketInfoResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_SetETFPremiumBasketInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_SetETFPremiumBasketInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SetETFPremiumBasketInfo")]
        private static extern int CATSAPI_Execute_SetETFPremiumBasketInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SetETFPremiumBasketInfoResult(IntPtr hHandle);
        /// <summary>
        /// PMS position adjustment driven by a manual order.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AdjustPMSPositionByManualOrder(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AdjustPMSPositionByManualOrder.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AdjustPMSPositionByManualOrder")]
        private static extern int CATSAPI_Execute_AdjustPMSPositionByManualOrder_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_AdjustPMSPositionByManualOrderResult(IntPtr hHandle);
        /// <summary>
        /// Index information query; here Query ends the name, IndexInfoQuery, rather than starting
        /// it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_IndexInfoQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_IndexInfoQuery.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_IndexInfoQuery")]
        private static extern int CATSAPI_Execute_IndexInfoQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_IndexInfoQueryResult(IntPtr hHandle);
        /// <summary>
        /// ETF arbitrage position subscription, with a positions read and an unsubscribe path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_ETFArbitragePositionUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_ETFArbitragePositionUpdate.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_ETFArbitragePositionUpdate")]
        private static extern int CATSAPI_Subscribe_ETFArbitragePositionUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_ETFArbitragePositionUpdateResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_ETFArbitragePositionUpdateResult_Positions(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_ETFArbitragePositionUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_ETFArbitragePositionUpdate.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_ETFArbitragePositionUpdate")]
        private static extern int CATSAPI_UnSubscribe_ETFArbitragePositionUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubETFArbitragePositionUpdateResult(IntPtr hHandle);
        /// <summary>
        /// Portfolio query by CATS account for the XueQiu portfolios.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryXueQiuPortfolioByCatsAcct(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryXueQiuPortfolioByCatsAcct.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryXueQiuPortfolioByCatsAcct")]
        private static extern int CATSAPI_Execute_QueryXueQiuPortfolioByCatsAcct_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryXueQiuPortfolioByCatsAcctResult(IntPtr hHandle);
        /// <summary>
        /// XueQiu portfolio subscription; the word Subscribe is repeated inside every export name
        /// of this family, as in CATSAPI_PreSub_SubscribeXueQiuPortfolioUpdate.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_SubscribeXueQiuPortfolioUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_SubscribeXueQiuPortfolioUpdate, spelled with the repeated
        /// word exactly as exported.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_SubscribeXueQiuPortfolioUpdate")]
        private static extern int CATSAPI_Subscribe_SubscribeXueQiuPortfolioUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SubscribeXueQiuPortfolioUpdateResult(IntPtr hHandle);
        /// <summary>
        /// Portfolios read for the XueQiu update.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SubscribeXueQiuPortfolioUpdateResult_Portfolios(IntPtr hHandle);
        /// <summary>
        /// The unsubscribe exports of this family repeat UnSubscribe, as in
        /// CATSAPI_PreUnSub_UnSubscribeXueQiuPortfolioUpdate, and these names must match the DLL as
        /// written.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_UnSubscribeXueQiuPortfolioUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_UnSubscribeXueQiuPortfolioUpdate.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_UnSubscribeXueQiuPortfolioUpdate")]
        private static extern int CATSAPI_UnSubscribe_UnSubscribeXueQiuPortfolioUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubUnSubscribeXueQiuPortfolioUpdateResult(IntPtr hHandle);
        /// <summary>
        /// PMS position subscription, with one read and an unsubscribe path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_PMSPositionUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_PMSPositionUpdate.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_PMSPositionUpdate")]
        private static extern int CATSAPI_Subscribe_PMSPositionUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PMSPositionUpdateResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_PMSPositionUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_PMSPositionUpdate.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_PMSPositionUpdate")]
        private static extern int CATSAPI_UnSubscribe_PMSPositionUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubPMSPositionUpdateResult(IntPtr hHandle);
        /// <summary>
        /// Basket-to-portfolio mapping families: query and delete.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryBasketID2PortfolioID(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryBasketID2PortfolioID.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryBasketID2PortfolioID")]
        private static extern int CATSAPI_Execute_QueryBasketID2PortfolioID_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryBasketID2PortfolioIDResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_DeleteBasketID2PortfolioID(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_DeleteBasketID2PortfolioID.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DeleteBasketID2PortfolioID")]
        private static extern int CATSAPI_Execute_DeleteBasketID2PortfolioID_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_DeleteBasketID2PortfolioIDResult(IntPtr hHandle);
        /// <summary>
        /// PMS position PnL subscription, with a _PositionPnls read and an unsubscribe path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_PMSPositionPnlUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_PMSPositionPnlUpdate.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_PMSPositionPnlUpdate")]
        private static extern int CATSAPI_Subscribe_PMSPositionPnlUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PMSPositionPnlUpdateResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PMSPositionPnlUpdateResult_PositionPnls(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_PMSPositionPnlUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_PMSPositionPnlUpdate.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_PMSPositionPnlUpdate")]
        private static extern int CATSAPI_UnSubscribe_PMSPositionPnlUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubPMSPositionPnlUpdateResult(IntPtr hHandle);
        /// <summary>
        /// Client notification subscription; a matching publish request follows, so this API both
        /// receives and sends client notifications.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_ClientNotify(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_ClientNotify. Its reads are named
        /// Fetch_SubscribeClientNotifyResult and _Items, so the Subscribe prefix is part of those
        /// export names too.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_ClientNotify")]
        private static extern int CATSAPI_Subscribe_ClientNotify_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SubscribeClientNotifyResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SubscribeClientNotifyResult_Items(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_ClientNotify(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_ClientNotify.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_ClientNotify")]
        private static extern int CATSAPI_UnSubscribe_ClientNotify_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubClientNotifyResult(IntPtr hHandle);
        /// <summary>
        /// Publishing a client notification is a one-shot request with its own answer callback,
        /// separate from the subscription above.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_PublishClientNotify(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_PublishClientNotify.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_PublishClientNotify")]
        private static extern int CATSAPI_Execute_PublishClientNotify_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PublishClientNotifyResult(IntPtr hHandle);
        /// <summary>
        /// Trade-account notification subscription, laid out like the client notification family.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_TradeAcctNotify(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_TradeAcctNotify.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_TradeAcctNotify")]
        private static extern int CATSAPI_Subscribe_TradeAcctNotify_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SubscribeTradeAcctNotifyResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SubscribeTradeAcctNotifyResult_Items(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_TradeAcctNotify(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_TradeAcctNotify.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_TradeAcctNotify")]
        private static extern int CATSAPI_UnSubscribe_TradeAcctNotify_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubTradeAcctNotifyResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_PublishTradeAcctNotify(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_PublishTradeAcctNotify.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_PublishTradeAcctNotify")]
        private static extern int CATSAPI_Execute_PublishTradeAcctNotify_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PublishTradeAcctNotifyResult(IntPtr hHandle);
        /// <summary>
        /// Product authorized-account families: query and set status.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryProductAuthorizedAccount(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryProductAuthorizedAccount.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryProductAuthorizedAccount")]
        private static extern int CATSAPI_Execute_QueryProductAuthorizedAccount_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryProductAuthorizedAccountResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_SetProductAuthorizedAccountStatus(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_SetProductAuthorizedAccountStatus.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SetProductAuthorizedAccountStatus")]
        private static extern int CATSAPI_Execute_SetProductAuthorizedAccountStatus_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SetProductAuthorizedAccountStatusResult(IntPtr hHandle);
        /// <summary>
        /// Subscription named FAProcess, with a _Processes read and an unsubscribe path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_FAProcess(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_FAProcess.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_FAProcess")]
        private static extern int CATSAPI_Subscribe_FAProcess_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_FAProcessResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_FAProcessResult_Processes(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_FAProcess(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_FAProcess.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_FAProcess")]
        private static extern int CATSAPI_UnSubscribe_FAProcess_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubFAProcessResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_FundTransferBridgeForFast(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_FundTransferBridgeForFast.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_FundTransferBridgeForFast")]
        private static extern int CATSAPI_Execute_FundTransferBridgeForFast_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_FundTransferBridgeForFastResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryProductRule(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryProductRule; product rule, product and product account
        /// queries follow as three families.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryProductRule")]
        private static extern int CATSAPI_Execute_QueryProductRule_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryProductRuleResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryProduct(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryProduct.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryProduct")]
        private static extern int CATSAPI_Execute_QueryProduct_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryProductResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryProductAccount(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryProductAccount.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryProductAccount")]
        private static extern int CATSAPI_Execute_QueryProductAccount_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryProductAccountResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryCATSNotification(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryCATSNotification.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryCATSNotification")]
        private static extern int CATSAPI_Execute_QueryCATSNotification_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCATSNotificationResult(IntPtr hHandle);
        /// <summary>
        /// Trade subscription; after subscribing it has two reads, one for account information and
        /// one for the trade itself.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_Trade(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_Trade.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_Trade")]
        private static extern int CATSAPI_Subscribe_Trade_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        /// <summary>
        /// Account-information read tied to the trade subscription; the export name,
        /// CATSAPI_Fetch_TradeAcctInfoResult, does not mention the subscription.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_TradeAcctInfoResult(IntPtr hHandle);
        /// <summary>
        /// Trade read on the same handle as the account-information read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_TradeResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_Trade(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_Trade.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_Trade")]
        private static extern int CATSAPI_UnSubscribe_Trade_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubTradeResult(IntPtr hHandle);
        /// <summary>
        /// Agreement margin families begin here: apply, cancel, forward, finish and several
        /// queries.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AgreeMarginApply(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AgreeMarginApply.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgreeMarginApply")]
        private static extern int CATSAPI_Execute_AgreeMarginApply_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// From here the margin and loan-share families name their reads CATSAPI_FetchResult_X
        /// instead of CATSAPI_Fetch_XResult; with no EntryPoint the managed name must equal the
        /// export exactly, so the two spellings are not interchangeable.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_AgreeMarginApply(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AgreeMarginCancel(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AgreeMarginCancel.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgreeMarginCancel")]
        private static extern int CATSAPI_Execute_AgreeMarginCancel_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_AgreeMarginCancel(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AgreeMarginForward(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AgreeMarginForward.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgreeMarginForward")]
        private static extern int CATSAPI_Execute_AgreeMarginForward_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_AgreeMarginForward(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AgreeMarginFinish(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AgreeMarginFinish.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgreeMarginFinish")]
        private static extern int CATSAPI_Execute_AgreeMarginFinish_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_AgreeMarginFinish(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AgreeMarginApplyQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AgreeMarginApplyQuery.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgreeMarginApplyQuery")]
        private static extern int CATSAPI_Execute_AgreeMarginApplyQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_AgreeMarginApplyQuery(IntPtr hHandle);
        /// <summary>
        /// Loan shares query; a second family suffixed New follows with its own three exports.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_LoanSharesQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_LoanSharesQuery.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_LoanSharesQuery")]
        private static extern int CATSAPI_Execute_LoanSharesQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_LoanSharesQuery(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_LoanSharesQueryNew(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_LoanSharesQueryNew; the New suffix makes it a separate export
        /// with a separate fetch, CATSAPI_FetchResult_LoanSharesQueryNew.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_LoanSharesQueryNew")]
        private static extern int CATSAPI_Execute_LoanSharesQueryNew_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_LoanSharesQueryNew(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AgreeMarginConfirmQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AgreeMarginConfirmQuery.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgreeMarginConfirmQuery")]
        private static extern int CATSAPI_Execute_AgreeMarginConfirmQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_AgreeMarginConfirmQuery(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AgreeMarginCanbeCanceledQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AgreeMarginCanbeCanceledQuery.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgreeMarginCanbeCanceledQuery")]
        private static extern int CATSAPI_Execute_AgreeMarginCanbeCanceledQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_AgreeMarginCanbeCanceledQuery(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_LoanSharesAmountCanbeBorrowedQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_LoanSharesAmountCanbeBorrowedQuery.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_LoanSharesAmountCanbeBorrowedQuery")]
        private static extern int CATSAPI_Execute_LoanSharesAmountCanbeBorrowedQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_LoanSharesAmountCanbeBorrowedQuery(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AgreeMarginConfirmFinishedQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AgreeMarginConfirmFinishedQuery.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgreeMarginConfirmFinishedQuery")]
        private static extern int CATSAPI_Execute_AgreeMarginConfirmFinishedQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_AgreeMarginConfirmFinishedQuery(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AgreeMarginCanbeReturnedAmountQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AgreeMarginCanbeReturnedAmountQuery.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgreeMarginCanbeReturnedAmountQuery")]
        private static extern int CATSAPI_Execute_AgreeMarginCanbeReturnedAmountQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_AgreeMarginCanbeReturnedAmountQuery(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_LoanSharesRatioQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_LoanSharesRatioQuery; as with the loan shares query, a New
        /// version follows with distinct exports.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_LoanSharesRatioQuery")]
        private static extern int CATSAPI_Execute_LoanSharesRatioQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_LoanSharesRatioQuery(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_LoanSharesRatioQueryNew(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_LoanSharesRatioQueryNew.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_LoanSharesRatioQueryNew")]
        private static extern int CATSAPI_Execute_LoanSharesRatioQueryNew_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_LoanSharesRatioQueryNew(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AgreeMarginReturnTodayQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AgreeMarginReturnTodayQuery.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgreeMarginReturnTodayQuery")]
        private static extern int CATSAPI_Execute_AgreeMarginReturnTodayQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_AgreeMarginReturnTodayQuery(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_AgreeMarginDateEndQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_AgreeMarginDateEndQuery.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_AgreeMarginDateEndQuery")]
        private static extern int CATSAPI_Execute_AgreeMarginDateEndQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_AgreeMarginDateEndQuery(IntPtr hHandle);
        /// <summary>
        /// Review-instruction confirmation: a prepare and an execute are declared for it, and the
        /// review-instruction subscription follows.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_ConfirmReviewInstruction(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_ConfirmReviewInstruction.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_ConfirmReviewInstruction")]
        private static extern int CATSAPI_Execute_ConfirmReviewInstruction_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Review-instruction subscription, with an _Insts read and an unsubscribe path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_ReviewInstruction(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_ReviewInstruction.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_ReviewInstruction")]
        private static extern int CATSAPI_Subscribe_ReviewInstruction_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_ReviewInstructionResult(IntPtr hHandle);
        /// <summary>
        /// Instruction read for the review subscription, keyed by the same handle as the top-level
        /// read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_ReviewInstructionResult_Insts(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_ReviewInstruction(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_ReviewInstruction. Its second argument is named arg rather
        /// than pUserOnAnswerArg; parameter names play no part in P/Invoke binding, so it marshals
        /// exactly like the other UnSubscribe imports.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_ReviewInstruction")]
        private static extern int CATSAPI_UnSubscribe_ReviewInstruction_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        /// <summary>
        /// Position refresh request, using the FetchResult_ naming for its read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_RefreshPosition(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_RefreshPosition.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_RefreshPosition")]
        private static extern int CATSAPI_Execute_RefreshPosition_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_FetchResult_RefreshPosition(IntPtr hHandle);
        /// <summary>
        /// Risk control event subscription, whose subscribe import differs from all the others in
        /// this class.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_RiskControlEvent(IntPtr hHandle);
        /// <summary>
        /// Unlike every other Subscribe import here it is public and keeps the _Internal suffix, so
        /// callers outside the class can reach it directly; it takes only a publish callback and
        /// its argument, so no answer callback is registered for this subscription through this
        /// signature.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_RiskControlEvent")]
        public static extern int CATSAPI_Subscribe_RiskControlEvent_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg);
        /// <summary>
        /// Event read for the risk control subscription.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_RiskControlEventResult(IntPtr hHandle);
        /// <summary>
        /// Compact application registration family.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_CompactApplyReg(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_CompactApplyReg.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_CompactApplyReg")]
        private static extern int CATSAPI_Execute_CompactApplyReg_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_CompactApplyRegResult(IntPtr hHandle);
        /// <summary>
        /// Special stock transfer, with a top-level read and an _Items read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_SpecialStockTransfer(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_SpecialStockTransfer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SpecialStockTransfer")]
        private static extern int CATSAPI_Execute_SpecialStockTransfer_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SpecialStockTransferResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SpecialStockTransferResult_Items(IntPtr hHandle);
        /// <summary>
        /// Query family named SecuImpawnAmtQry, also with an _Items read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_SecuImpawnAmtQry(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_SecuImpawnAmtQry.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SecuImpawnAmtQry")]
        private static extern int CATSAPI_Execute_SecuImpawnAmtQry_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SecuImpawnAmtQryResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SecuImpawnAmtQryResult_Items(IntPtr hHandle);
        /// <summary>
        /// Voting families: query vote information, then cast a vote.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryVoteinfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryVoteinfo; the lowercase i in Voteinfo is part of the
        /// export name and has to be kept.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryVoteinfo")]
        private static extern int CATSAPI_Execute_QueryVoteinfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryVoteinfoResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_CastVote(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_CastVote.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_CastVote")]
        private static extern int CATSAPI_Execute_CastVote_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_CastVoteResult(IntPtr hHandle);
        /// <summary>
        /// Lend-entrust queries: current, then historical, each with an _Items read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_RefBusiLendEntrustQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_RefBusiLendEntrustQuery.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_RefBusiLendEntrustQuery")]
        private static extern int CATSAPI_Execute_RefBusiLendEntrustQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_RefBusiLendEntrustQueryResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_RefBusiLendEntrustQueryResult_Items(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_RefBusiHisLendEntrustQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_RefBusiHisLendEntrustQuery; the His infix is the only
        /// difference from the current query's export names.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_RefBusiHisLendEntrustQuery")]
        private static extern int CATSAPI_Execute_RefBusiHisLendEntrustQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_RefBusiHisLendEntrustQueryResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_RefBusiHisLendEntrustQueryResult_Items(IntPtr hHandle);
        /// <summary>
        /// Extended order update subscription, version 2, with a single read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_OrderUpdateEx2(IntPtr hHandle);
        /// <summary>
        /// Like the second order update, the managed name puts 2 after _Internal,
        /// CATSAPI_Subscribe_OrderUpdateEx_Internal2, while EntryPoint binds
        /// CATSAPI_Subscribe_OrderUpdateEx2.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_OrderUpdateEx2")]
        private static extern int CATSAPI_Subscribe_OrderUpdateEx_Internal2(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        /// <summary>
        /// Read for the extended update; the 2 is appended after Result,
        /// CATSAPI_Fetch_OrderUpdateExResult2.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_OrderUpdateExResult2(IntPtr hHandle);
        /// <summary>
        /// Credit query named CreditJysJzdGfxgpQuery, with a top-level read and an _Infos read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_CreditJysJzdGfxgpQuery(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_CreditJysJzdGfxgpQuery.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_CreditJysJzdGfxgpQuery")]
        private static extern int CATSAPI_Execute_CreditJysJzdGfxgpQuery_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_CreditJysJzdGfxgpQueryResult(IntPtr hHandle);
        /// <summary>
        /// This payload read has no Result in its export name,
        /// CATSAPI_Fetch_CreditJysJzdGfxgpQuery_Infos, and is bound by that exact name.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_CreditJysJzdGfxgpQuery_Infos(IntPtr hHandle);
        /// <summary>
        /// Transfers between nodes begin here: funds, stock, margin and contract limit, each its
        /// own family.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_FundTransferBetweenNodes(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_FundTransferBetweenNodes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_FundTransferBetweenNodes")]
        private static extern int CATSAPI_Execute_FundTransferBetweenNodes_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_FundTransferBetweenNodesResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_StockTransferBetweenNodes(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_StockTransferBetweenNodes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_StockTransferBetweenNodes")]
        private static extern int CATSAPI_Execute_StockTransferBetweenNodes_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_StockTransferBetweenNodesResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_MarginTransferBetweenNodes(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_MarginTransferBetweenNodes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_MarginTransferBetweenNodes")]
        private static extern int CATSAPI_Execute_MarginTransferBetweenNodes_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_MarginTransferBetweenNodesResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_ContractlimitTransferBetweenNodes(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_ContractlimitTransferBetweenNodes; the lowercase l in
        /// Contractlimit is part of the export name.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_ContractlimitTransferBetweenNodes")]
        private static extern int CATSAPI_Execute_ContractlimitTransferBetweenNodes_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_ContractlimitTransferBetweenNodesResult(IntPtr hHandle);
        /// <summary>
        /// Account node information query, with a payload read suffixed _AcctNodeInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryAcctNodeInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryAcctNodeInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryAcctNodeInfo")]
        private static extern int CATSAPI_Execute_QueryAcctNodeInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryAcctNodeInfoResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryAcctNodeInfoResult_AcctNodeInfo(IntPtr hHandle);
        /// <summary>
        /// ETF arbitrage PnL subscription, with an _Items read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_ETFArbitragePNLUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_ETFArbitragePNLUpdate; PNL is upper case here, while the PMS
        /// family above spells it Pnl, and each must match its own export.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_ETFArbitragePNLUpdate")]
        private static extern int CATSAPI_Subscribe_ETFArbitragePNLUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_ETFArbitragePNLUpdateResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_ETFArbitragePNLUpdateResult_Items(IntPtr hHandle);
        /// <summary>
        /// ETF discount basket families: set and query, mirroring the premium basket families
        /// above.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_SetETFDiscountBasketInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_SetETFDiscountBasketInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_SetETFDiscountBasketInfo")]
        private static extern int CATSAPI_Execute_SetETFDiscountBasketInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_SetETFDiscountBasketInfoResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryETFDiscountBasketInfo(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_QueryETFDiscountBasketInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryETFDiscountBasketInfo")]
        private static extern int CATSAPI_Execute_QueryETFDiscountBasketInfo_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryETFDiscountBasketInfoResult(IntPtr hHandle);
        /// <summary>
        /// Component read exported without Result,
        /// CATSAPI_Fetch_QueryETFDiscountBasketInfo_Components, unlike the premium basket reads.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryETFDiscountBasketInfo_Components(IntPtr hHandle);
        /// <summary>
        /// Cancel-and-replace request: prepare, execute and one fetch.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_CancelReplace(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_CancelReplace.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_CancelReplace")]
        private static extern int CATSAPI_Execute_CancelReplace_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_CancelReplaceResult(IntPtr hHandle);
        /// <summary>
        /// Sub-account order statistics subscription, with two reads that carry no Result in their
        /// names.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_RccSubAcctOrderStat(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_RccSubAcctOrderStat.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_RccSubAcctOrderStat")]
        private static extern int CATSAPI_Subscribe_RccSubAcctOrderStat_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_RccSubAcctOrderStat(IntPtr hHandle);
        /// <summary>
        /// Read named _LastStat on the same handle as the plain statistics read before it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_RccSubAcctOrderStat_LastStat(IntPtr hHandle);
        /// <summary>
        /// Symbol transfer toward PB, with an _EqdSymbol read; a transfer toward CATS closes the
        /// class.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_TransferSymbol2PB(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_TransferSymbol2PB.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_TransferSymbol2PB")]
        private static extern int CATSAPI_Execute_TransferSymbol2PB_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_TransferSymbol2PBResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_TransferSymbol2PBResult_EqdSymbol(IntPtr hHandle);
        /// <summary>
        /// Credit quota application cancel family.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_CreditQuotaApplyCancel(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_CreditQuotaApplyCancel.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_CreditQuotaApplyCancel")]
        private static extern int CATSAPI_Execute_CreditQuotaApplyCancel_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_CreditQuotaApplyCancelResult(IntPtr hHandle);
        /// <summary>
        /// Agent order update subscription, with an _Orders read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_AgentOrderUpdate(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_AgentOrderUpdate; the Agent prefix makes these exports
        /// distinct from the plain order update exports.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AgentOrderUpdate")]
        private static extern int CATSAPI_Subscribe_AgentOrderUpdate_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_AgentOrderUpdateResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_AgentOrderUpdateResult_Orders(IntPtr hHandle);
        /// <summary>
        /// Agent trade subscription, laid out like the trade subscription: an account-information
        /// read, a trade read and an unsubscribe path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_AgentTrade(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Subscribe_AgentTrade.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_AgentTrade")]
        private static extern int CATSAPI_Subscribe_AgentTrade_Internal(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_AgentTradeAcctInfoResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_AgentTradeResult(IntPtr hHandle);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_AgentTrade(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_UnSubscribe_AgentTrade.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_AgentTrade")]
        private static extern int CATSAPI_UnSubscribe_AgentTrade_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubAgentTradeResult(IntPtr hHandle);
        /// <summary>
        /// Symbol transfer toward CATS, the counterpart of TransferSymbol2PB, with a _CatsSymbol
        /// read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_TransferSymbol2CATS(IntPtr hHandle);
        /// <summary>
        /// Bound to CATSAPI_Execute_TransferSymbol2CATS.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_TransferSymbol2CATS")]
        private static extern int CATSAPI_Execute_TransferSymbol2CATS_Internal(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_TransferSymbol2CATSResult(IntPtr hHandle);
        /// <summary>
        /// Symbol read for the CATS transfer; like every other fetch it takes only the handle and
        /// returns an int.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_TransferSymbol2CATSResult_CatsSymbol(IntPtr hHandle);
    }
}
