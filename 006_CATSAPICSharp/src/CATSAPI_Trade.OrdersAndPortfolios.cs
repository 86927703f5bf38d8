/*
 * Forwards trading, query, portfolio and subscription requests from managed callers to matching
 * _Internal methods, and never hands the caller's answer callback to them directly. Each public
 * method builds a new CATSCallbackWrapper and stores the caller's TS_Notify_t answer callback and
 * its argument in PCallback and PArg. It registers the wrapper through AddCallbackRef, and only
 * then calls the internal method with the shared static CATSCallbackWrapper.ExecCallback and the
 * wrapper's PSequence in place of the caller's pair. Subscribe methods also take a publish
 * callback, which goes to the internal method unwrapped with its own argument and is registered
 * separately as a TS_Notify_t array. The int each method returns is the internal method's result,
 * passed back unchanged.
 */
using System;

namespace CATSAPI_CSharp
{
    public partial class CATSAPI_Trade : CATSAPIBase
    {
        /// <summary>
        /// Sets out the request pattern the other Execute methods repeat: the caller's
        /// pUserOnAnswer and arg go into a fresh wrapper, and only ExecCallback plus that wrapper's
        /// PSequence reach CATSAPI_Execute_OrderSingle_Internal.
        /// </summary>
        public static int CATSAPI_Execute_OrderSingle(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // A new wrapper is made on every call, so two overlapping requests with different
            // callbacks or arguments each keep their own PCallback and PArg instead of overwriting
            // a shared pair.
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            // No null check is made on pUserOnAnswer or arg here; whatever the caller passes is
            // stored and registered as it is.
            cw.PCallback = pUserOnAnswer;
            // arg stays inside the wrapper and is not given to the internal call, which receives
            // PSequence in its place.
            cw.PArg = arg;

            // Registration comes before the internal call, so the wrapper is already recorded
            // while CATSAPI_Execute_OrderSingle_Internal runs; doing it after the call would leave
            // it unregistered during that call.
            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            // PSequence is read without being set in this method, so its value comes from the
            // wrapper itself. The int from the internal call is returned unchanged, and nothing
            // here invokes pUserOnAnswer.
            return CATSAPI_Execute_OrderSingle_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Same wrapping as CATSAPI_Execute_OrderSingle, ending in
        /// CATSAPI_Execute_SmartOrder_Internal; only the internal target differs.
        /// </summary>
        public static int CATSAPI_Execute_SmartOrder(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            // As in the other methods, the one-element array is registered before the internal
            // call is made.
            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_SmartOrder_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Wraps pUserOnAnswer and arg in a new wrapper and forwards to
        /// CATSAPI_Execute_WithDrawSingle_Internal with ExecCallback and PSequence.
        /// </summary>
        public static int CATSAPI_Execute_WithDrawSingle(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_WithDrawSingle_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_OrderBatch_Internal. One wrapper covers the whole call, so a
        /// single PCallback and PArg pair serves this request.
        /// </summary>
        public static int CATSAPI_Execute_OrderBatch(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_OrderBatch_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_OrderBatchByOrderSingle_Internal through one new wrapper,
        /// registered before the call.
        /// </summary>
        public static int CATSAPI_Execute_OrderBatchByOrderSingle(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_OrderBatchByOrderSingle_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);

        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_OrderBatchByPriceType_Internal with the same wrapper,
        /// registration and return handling.
        /// </summary>
        public static int CATSAPI_Execute_OrderBatchByPriceType(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_OrderBatchByPriceType_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_WithDrawBatch_Internal; the caller's arg never reaches that
        /// method directly.
        /// </summary>
        public static int CATSAPI_Execute_WithDrawBatch(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_WithDrawBatch_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

         /// <summary>
         /// Forwards to CATSAPI_Execute_WithDrawBatchByOrderNos_Internal through a freshly
         /// registered wrapper.
         /// </summary>
         public static int CATSAPI_Execute_WithDrawBatchByOrderNos(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });
            
            return CATSAPI_Execute_WithDrawBatchByOrderNos_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }
        /// <summary>
        /// Forwards to CATSAPI_Execute_DirectReturnLoan_Internal with ExecCallback and the new
        /// wrapper's PSequence.
        /// </summary>
        public static int CATSAPI_Execute_DirectReturnLoan(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });
            
            return CATSAPI_Execute_DirectReturnLoan_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }
        /// <summary>
        /// Forwards to CATSAPI_Execute_DirectReturnStock_Internal in the same way; its result is
        /// returned as given.
        /// </summary>
        public static int CATSAPI_Execute_DirectReturnStock(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });
            
            return CATSAPI_Execute_DirectReturnStock_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }
        /// <summary>
        /// Sets out the subscribe pattern: only the answer callback is wrapped, while
        /// pUserOnPublish and pUserOnPublishArg go straight to
        /// CATSAPI_Subscribe_AssetUpdate_Internal.
        /// </summary>
        public static int CATSAPI_Subscribe_AssetUpdate(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The wrapper holds only pUserOnAnswer and pUserOnAnswerArg; the publish pair is never
            // stored in it.
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            // The answer wrapper is registered first, then the publish delegate, and both come
            // before the internal call.
            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            // The publish callback is registered on its own through the TS_Notify_t array
            // overload, because it is passed on as a raw delegate rather than inside a wrapper.
            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            // The argument order is publish callback, publish argument, then ExecCallback and
            // PSequence standing in for the answer pair.
            return CATSAPI_Subscribe_AssetUpdate_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Same subscribe pattern as CATSAPI_Subscribe_AssetUpdate, ending in
        /// CATSAPI_Subscribe_FuturePositionDetail_Internal.
        /// </summary>
        public static int CATSAPI_Subscribe_FuturePositionDetail(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });
            
            // As with the other subscriptions, pUserOnPublish is registered as a delegate array
            // after the answer wrapper.
            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            return CATSAPI_Subscribe_FuturePositionDetail_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }


        /// <summary>
        /// Forwards to CATSAPI_Subscribe_CreditAssetUpdate_Internal, with the answer pair wrapped
        /// and the publish pair passed through.
        /// </summary>
        public static int CATSAPI_Subscribe_CreditAssetUpdate(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            return CATSAPI_Subscribe_CreditAssetUpdate_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Subscribe_OrderUpdate_Internal using the wrapped answer callback and
        /// the raw publish callback.
        /// </summary>
        public static int CATSAPI_Subscribe_OrderUpdate(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });
            
            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            return CATSAPI_Subscribe_OrderUpdate_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Identical to CATSAPI_Subscribe_OrderUpdate, except that it calls
        /// CATSAPI_Subscribe_OrderUpdate_Internal2.
        /// </summary>
        public static int CATSAPI_Subscribe_OrderUpdate2(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });
            
            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            // The only difference from CATSAPI_Subscribe_OrderUpdate is this internal target; the
            // arguments are arranged the same way.
            return CATSAPI_Subscribe_OrderUpdate_Internal2(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }


        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryAssetInfo_Internal with a new registered wrapper in
        /// place of the caller's callback.
        /// </summary>
        public static int CATSAPI_Execute_QueryAssetInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryAssetInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryOrderInfo_Internal in the same Execute pattern.
        /// </summary>
        public static int CATSAPI_Execute_QueryOrderInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryOrderInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryMarginTarget_Internal; pUserOnAnswer and arg reach it
        /// only through the wrapper.
        /// </summary>
        public static int CATSAPI_Execute_QueryMarginTarget(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryMarginTarget_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryAssureTarget_Internal, registering the wrapper first.
        /// </summary>
        public static int CATSAPI_Execute_QueryAssureTarget(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryAssureTarget_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_AssureSecurityTransfer_Internal with ExecCallback and
        /// PSequence.
        /// </summary>
        public static int CATSAPI_Execute_AssureSecurityTransfer(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_AssureSecurityTransfer_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }
		
		        /// <summary>
		        /// Forwards to CATSAPI_Execute_QueryCreditAsset_Internal using the standard wrap,
		        /// register and call sequence.
		        /// </summary>
		        public static int CATSAPI_Execute_QueryCreditAsset(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryCreditAsset_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryCreditCurrentCompact_Internal.
        /// </summary>
        public static int CATSAPI_Execute_QueryCreditCurrentCompact(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryCreditCurrentCompact_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Same as CATSAPI_Execute_QueryCreditCurrentCompact, but calls
        /// CATSAPI_Execute_QueryCreditCurrentCompact2_Internal.
        /// </summary>
        public static int CATSAPI_Execute_QueryCreditCurrentCompact2(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryCreditCurrentCompact2_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryCreditEnsloSecuQty_Internal through a fresh wrapper.
        /// </summary>
        public static int CATSAPI_Execute_QueryCreditEnsloSecuQty(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryCreditEnsloSecuQty_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryCreditTipInfo_Internal in the same way.
        /// </summary>
        public static int CATSAPI_Execute_QueryCreditTipInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryCreditTipInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryMaxOrderVolume_Internal; the returned int is that
        /// method's result, unchanged.
        /// </summary>
        public static int CATSAPI_Execute_QueryMaxOrderVolume(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryMaxOrderVolume_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

		/// <summary>
		/// Forwards to CATSAPI_Execute_QueryTradeTime_Internal with the usual wrapper handling.
		/// </summary>
		public static int CATSAPI_Execute_QueryTradeTime(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryTradeTime_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryPortfolio_Internal; this and the portfolio methods
        /// below differ only in the internal method they call.
        /// </summary>
        public static int CATSAPI_Execute_QueryPortfolio(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryPortfolio_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }


        /// <summary>
        /// Forwards to CATSAPI_Execute_AddPortfolio_Internal through a newly registered wrapper.
        /// </summary>
        public static int CATSAPI_Execute_AddPortfolio(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_AddPortfolio_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }


        /// <summary>
        /// Forwards to CATSAPI_Execute_UpdatePortfolio_Internal.
        /// </summary>
        public static int CATSAPI_Execute_UpdatePortfolio(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_UpdatePortfolio_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }


        /// <summary>
        /// Forwards to CATSAPI_Execute_DelPortfolio_Internal.
        /// </summary>
        public static int CATSAPI_Execute_DelPortfolio(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_DelPortfolio_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryPortfolioComponent_Internal in the Execute pattern.
        /// </summary>
        public static int CATSAPI_Execute_QueryPortfolioComponent(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryPortfolioComponent_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_AddPortfolioComponent_Internal.
        /// </summary>
        public static int CATSAPI_Execute_AddPortfolioComponent(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_AddPortfolioComponent_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_UpdatePortfolioComponent_Internal.
        /// </summary>
        public static int CATSAPI_Execute_UpdatePortfolioComponent(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_UpdatePortfolioComponent_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_DelPortfolioComponent_Internal.
        /// </summary>
        public static int CATSAPI_Execute_DelPortfolioComponent(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_DelPortfolioComponent_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QuickTrdFundTransfer_Internal with ExecCallback and the
        /// wrapper's PSequence.
        /// </summary>
        public static int CATSAPI_Execute_QuickTrdFundTransfer(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QuickTrdFundTransfer_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Subscribe pattern again: the answer pair is wrapped, and the publish pair goes unwrapped
        /// to CATSAPI_Subscribe_SystemNotifyEvent_Internal.
        /// </summary>
        public static int CATSAPI_Subscribe_SystemNotifyEvent(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            // The publish delegate is registered after the wrapper and before the internal call,
            // as in the other subscriptions.
            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            return CATSAPI_Subscribe_SystemNotifyEvent_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }


        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryConvertibleBond_Internal.
        /// </summary>
        public static int CATSAPI_Execute_QueryConvertibleBond(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryConvertibleBond_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }



        /// <summary>
        /// Forwards to CATSAPI_Execute_SetZJPortfolio_Internal; the ZJ methods below all use the
        /// same Execute pattern.
        /// </summary>
        public static int CATSAPI_Execute_SetZJPortfolio(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_SetZJPortfolio_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryZJPortfolio_Internal.
        /// </summary>
        public static int CATSAPI_Execute_QueryZJPortfolio(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryZJPortfolio_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryZJComponentStock_Internal.
        /// </summary>
        public static int CATSAPI_Execute_QueryZJComponentStock(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryZJComponentStock_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_AddZJComponentStock_Internal.
        /// </summary>
        public static int CATSAPI_Execute_AddZJComponentStock(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_AddZJComponentStock_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_DeleteZJComponentStock_Internal.
        /// </summary>
        public static int CATSAPI_Execute_DeleteZJComponentStock(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_DeleteZJComponentStock_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_UpdateZJComponentStock_Internal.
        /// </summary>
        public static int CATSAPI_Execute_UpdateZJComponentStock(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_UpdateZJComponentStock_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryZJArbitrageDetail_Internal.
        /// </summary>
        public static int CATSAPI_Execute_QueryZJArbitrageDetail(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryZJArbitrageDetail_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryZJCatsAcctProductInfo_Internal.
        /// </summary>
        public static int CATSAPI_Execute_QueryZJCatsAcctProductInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryZJCatsAcctProductInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_SetZJCatsAcctProductInfo_Internal.
        /// </summary>
        public static int CATSAPI_Execute_SetZJCatsAcctProductInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_SetZJCatsAcctProductInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryZJProductFundAcctInfo_Internal.
        /// </summary>
        public static int CATSAPI_Execute_QueryZJProductFundAcctInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryZJProductFundAcctInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_SetZJProductFundAcctInfo_Internal.
        /// </summary>
        public static int CATSAPI_Execute_SetZJProductFundAcctInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_SetZJProductFundAcctInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }


        /// <summary>
        /// Subscribe pattern for CATSAPI_Subscribe_ZJRisk_Internal: the answer callback is wrapped
        /// and registered, and the publish callback is registered and passed through directly.
        /// </summary>
        public static int CATSAPI_Subscribe_ZJRisk(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            AddCallbackRef(new TS_Notify_t[] { pUserOnPublish });

            return CATSAPI_Subscribe_ZJRisk_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }


        /// <summary>
        /// Takes no publish callback, so only the answer wrapper is registered and only
        /// ExecCallback and PSequence reach CATSAPI_UnSubscribe_ZJRisk_Internal.
        /// </summary>
        public static int CATSAPI_UnSubscribe_ZJRisk(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = pUserOnAnswerArg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_UnSubscribe_ZJRisk_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }


        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryZJRiskControl_Internal.
        /// </summary>
        public static int CATSAPI_Execute_QueryZJRiskControl(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryZJRiskControl_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }


        /// <summary>
        /// Forwards to CATSAPI_Execute_SaveZJRiskControl_Internal, again registering the wrapper
        /// before the call.
        /// </summary>
        public static int CATSAPI_Execute_SaveZJRiskControl(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });
            return CATSAPI_Execute_SaveZJRiskControl_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }


        /// <summary>
        /// Forwards to CATSAPI_Execute_DeleteZJRiskControl_Internal.
        /// </summary>
        public static int CATSAPI_Execute_DeleteZJRiskControl(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_DeleteZJRiskControl_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_SetOvernightOrder_Internal.
        /// </summary>
        public static int CATSAPI_Execute_SetOvernightOrder(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_SetOvernightOrder_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryOvernightOrder_Internal.
        /// </summary>
        public static int CATSAPI_Execute_QueryOvernightOrder(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryOvernightOrder_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }

        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryETFInfo_Internal.
        /// </summary>
        public static int CATSAPI_Execute_QueryETFInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryETFInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }
        /// <summary>
        /// Forwards to CATSAPI_Execute_QueryETFList_Internal.
        /// </summary>
        public static int CATSAPI_Execute_QueryETFList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_QueryETFList_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }


        /// <summary>
        /// Forwards to CATSAPI_Execute_BankTransfer_Internal. As everywhere in this class, the
        /// caller's callback and argument travel only inside the registered wrapper.
        /// </summary>
        public static int CATSAPI_Execute_BankTransfer(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper cw = new CATSCallbackWrapper();

            cw.PCallback = pUserOnAnswer;
            cw.PArg = arg;

            AddCallbackRef(new CATSCallbackWrapper[] { cw });

            return CATSAPI_Execute_BankTransfer_Internal(hHandle, CATSCallbackWrapper.ExecCallback, cw.PSequence);
        }


    }
}
