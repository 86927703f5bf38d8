/*
 * Wraps native trade calls that answer through a callback. Each public method puts the caller's
 * answer delegate and its arg into a new CATSCallbackWrapper and registers it with AddCallbackRef.
 * It then calls the matching _Internal entry with CATSCallbackWrapper.ExecCallback and the
 * wrapper's PSequence in place of the caller's pair, and returns the native int unchanged, where
 * zero is CATSAPI_ERR_SUCCESS. Subscribe methods also take a publish delegate and its arg. These
 * go to native code as given, while the answer still goes through a wrapper, and both delegates
 * are registered before the native call.
 */
using System;

namespace CATSAPI_CSharp
{
    public partial class CATSAPI_Trade : CATSAPIBase
    {
        /// <summary>
        /// Answer-only call: hHandle is the only thing passed that identifies the request, and the
        /// caller's arg never reaches native code; it is kept in the wrapper beside pUserOnAnswer.
        /// </summary>
        public static int CATSAPI_Execute_AgreeMarginCanbeCanceledQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // A fresh wrapper on every call, so two calls made one after another each keep their
            // own delegate and arg instead of overwriting a shared one.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            // The caller's arg may be any pointer, IntPtr.Zero included; nothing here reads or
            // checks it, it is only stored.
            temp.PArg = arg;
            // The method keeps no reference to the wrapper once it returns, so AddCallbackRef is
            // the only place this code hands the wrapper on; it is called before the native entry,
            // so the registration already exists when that entry runs.
            AddCallbackRef(temp);
            // The native entry receives ExecCallback as the callback and PSequence as its arg, not
            // pUserOnAnswer and arg, so the caller's delegate is never marshalled to native code
            // by this method.
            return CATSAPI_Execute_AgreeMarginCanbeCanceledQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// Same four steps as CATSAPI_Execute_AgreeMarginCanbeCanceledQuery; only the _Internal
        /// entry called differs.
        /// </summary>
        public static int CATSAPI_Execute_LoanSharesAmountCanbeBorrowedQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_LoanSharesAmountCanbeBorrowedQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_AgreeMarginConfirmFinishedQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_AgreeMarginConfirmFinishedQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_AgreeMarginCanbeReturnedAmountQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_AgreeMarginCanbeReturnedAmountQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// This and CATSAPI_Execute_LoanSharesRatioQueryNew below reach separate native entries;
        /// the wrapping around them is identical.
        /// </summary>
        public static int CATSAPI_Execute_LoanSharesRatioQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_LoanSharesRatioQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_LoanSharesRatioQueryNew(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_LoanSharesRatioQueryNew_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_AgreeMarginReturnTodayQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_AgreeMarginReturnTodayQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_AgreeMarginDateEndQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_AgreeMarginDateEndQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// Same wrapping as the queries above; the native entry is the only difference.
        /// </summary>
        public static int CATSAPI_Execute_ConfirmReviewInstruction(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_ConfirmReviewInstruction_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// Two callback pairs: the answer pair is wrapped as in the Execute methods, while the
        /// publish pair is handed to native code unchanged.
        /// </summary>
        public static int CATSAPI_Subscribe_ReviewInstruction(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // Only the answer delegate gets a wrapper; pUserOnPublishArg is never stored here and
            // goes straight to the native entry.
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            // The wrapper is passed inside a one-element array, through a different AddCallbackRef
            // overload than the Execute methods use with the bare wrapper.
            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            // The publish delegate is marshalled to native code as a function pointer, which stays
            // callable only while the delegate object is reachable; it is handed to AddCallbackRef
            // in its own one-element array.
            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            // Argument order is the publish delegate and its arg first, then ExecCallback with the
            // wrapper's PSequence for the answer.
            return CATSAPI_Subscribe_ReviewInstruction_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Takes no publish delegate: only the answer to the unsubscribe is wrapped, and the
        /// publish delegate registered by CATSAPI_Subscribe_ReviewInstruction is not touched here.
        /// </summary>
        public static int CATSAPI_UnSubscribe_ReviewInstruction(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_UnSubscribe_ReviewInstruction_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// Answer-only, with the same steps as the queries above.
        /// </summary>
        public static int CATSAPI_Execute_RefreshPosition(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_RefreshPosition_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// Publish callback only: no answer comes back for this subscription.
        /// </summary>
        public static int CATSAPI_Subscribe_RiskControlEvent(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg)
        {
            // No wrapper and no PSequence: the publish delegate is registered through the array
            // overload and passed on with the caller's own arg.
            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            return CATSAPI_Subscribe_RiskControlEvent_Internal(hHandle, pUserOnPublish, pUserOnPublishArg);
        }

        /// <summary>
        /// Same wrapping as the other Execute methods; only the native entry changes.
        /// </summary>
        public static int CATSAPI_Execute_CompactApplyReg(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_CompactApplyReg_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_SpecialStockTransfer(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_SpecialStockTransfer_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// The four calls from here to CATSAPI_Execute_CastVote differ only in the _Internal entry
        /// they reach.
        /// </summary>
        public static int CATSAPI_Execute_SecuImpawnAmtQry(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_SecuImpawnAmtQry_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_QueryVoteinfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_QueryVoteinfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_CastVote(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_CastVote_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// This and the next method reach separate native entries and wrap their callbacks
        /// identically.
        /// </summary>
        public static int CATSAPI_Execute_RefBusiLendEntrustQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_RefBusiLendEntrustQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_RefBusiHisLendEntrustQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_RefBusiHisLendEntrustQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// Same steps as CATSAPI_Subscribe_ReviewInstruction; the native entry reached is
        /// CATSAPI_Subscribe_OrderUpdateEx_Internal2, whose name puts the 2 after _Internal.
        /// </summary>
        public static int CATSAPI_Subscribe_OrderUpdateEx2(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            // The publish pair and the wrapped answer pair are passed in the same order as the
            // other subscriptions.
            return CATSAPI_Subscribe_OrderUpdateEx_Internal2(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Answer-only; the wrapper carries pUserOnAnswer and arg exactly as in the methods above.
        /// </summary>
        public static int CATSAPI_Execute_CreditJysJzdGfxgpQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_CreditJysJzdGfxgpQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// The four BetweenNodes transfers share one signature; each returns its own native entry's
        /// code, and a failing code is returned to the caller without being checked here.
        /// </summary>
        public static int CATSAPI_Execute_FundTransferBetweenNodes(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_FundTransferBetweenNodes_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_StockTransferBetweenNodes(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_StockTransferBetweenNodes_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_MarginTransferBetweenNodes(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_MarginTransferBetweenNodes_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_ContractlimitTransferBetweenNodes(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_ContractlimitTransferBetweenNodes_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// Same wrapping; only hHandle identifies the request.
        /// </summary>
        public static int CATSAPI_Execute_QueryAcctNodeInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_QueryAcctNodeInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// Publish-and-answer subscription built like CATSAPI_Subscribe_ReviewInstruction: wrapper
        /// for the answer, publish delegate passed and registered as given.
        /// </summary>
        public static int CATSAPI_Subscribe_ETFArbitragePNLUpdate(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            return CATSAPI_Subscribe_ETFArbitragePNLUpdate_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// This setter and the query after it go through the same wrapping; neither takes request
        /// data beyond hHandle.
        /// </summary>
        public static int CATSAPI_Execute_SetETFDiscountBasketInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_SetETFDiscountBasketInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_QueryETFDiscountBasketInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_QueryETFDiscountBasketInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// Answer-only; no order data is a parameter, so what is replaced is known to native code
        /// only through hHandle.
        /// </summary>
        public static int CATSAPI_Execute_CancelReplace(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_CancelReplace_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// Same subscription steps; both delegates are registered before the native entry is
        /// called.
        /// </summary>
        public static int CATSAPI_Subscribe_RccSubAcctOrderStat(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            return CATSAPI_Subscribe_RccSubAcctOrderStat_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Same wrapping as the other Execute methods, as is CATSAPI_Execute_TransferSymbol2CATS at
        /// the end.
        /// </summary>
        public static int CATSAPI_Execute_TransferSymbol2PB(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_TransferSymbol2PB_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        public static int CATSAPI_Execute_CreditQuotaApplyCancel(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_CreditQuotaApplyCancel_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// This subscription and CATSAPI_Subscribe_AgentTrade below follow the same steps with
        /// different native entries.
        /// </summary>
        public static int CATSAPI_Subscribe_AgentOrderUpdate(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            return CATSAPI_Subscribe_AgentOrderUpdate_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        public static int CATSAPI_Subscribe_AgentTrade(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            return CATSAPI_Subscribe_AgentTrade_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// The arg parameter is named pUserOnAnswerArg here, unlike the other answer-only methods,
        /// but it is stored in PArg the same way.
        /// </summary>
        public static int CATSAPI_UnSubscribe_AgentTrade(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // Only the answer is wrapped; the publish delegate passed to
            // CATSAPI_Subscribe_AgentTrade is not touched here.
            return CATSAPI_UnSubscribe_AgentTrade_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// Last of the answer-only calls, identical in shape to CATSAPI_Execute_TransferSymbol2PB.
        /// </summary>
        public static int CATSAPI_Execute_TransferSymbol2CATS(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            return CATSAPI_Execute_TransferSymbol2CATS_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }
    }
}
