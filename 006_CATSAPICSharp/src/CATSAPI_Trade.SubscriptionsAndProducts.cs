/*
 * Wraps a set of trading-service queries, commands, subscriptions and unsubscriptions as static
 * methods of the partial CATSAPI_Trade class. Each method forwards to a matching _Internal method.
 * Every method builds a fresh CATSCallbackWrapper that holds the caller's answer callback and
 * argument, passes it to AddCallbackRef, and then hands CATSCallbackWrapper.ExecCallback and the
 * wrapper's PSequence to the _Internal call instead of the caller's own callback and argument.
 * Subscribe methods also register the publish callback through AddCallbackRef and pass it through
 * unwrapped, together with its argument. Every method returns the int from its _Internal call
 * unchanged.
 */
using System;

namespace CATSAPI_CSharp
{
    public partial class CATSAPI_Trade : CATSAPIBase
    {
        /// <summary>
        /// CATSAPI_Execute_QueryGradeFundInfo
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_QueryGradeFundInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // A new wrapper is built on every call. Two calls with the same pUserOnAnswer and arg
            // therefore produce two separate wrappers, each registered on its own, and no wrapper
            // from an earlier call is reused.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            // The caller's callback and argument are stored on the wrapper and are not passed to
            // the _Internal call. Once this method returns, the wrapper is the only object in this
            // code that holds them.
            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            // Registration runs before the request is issued, so the wrapper is already recorded
            // by AddCallbackRef when the _Internal call starts. It stays recorded whatever that
            // call returns, including a failure code.
            AddCallbackRef(temp);
            // ExecCallback takes the place of pUserOnAnswer and temp.PSequence takes the place of
            // arg, so PSequence is the only value that ties the answer back to this wrapper. For
            // example, with arg equal to IntPtr.Zero, PArg becomes IntPtr.Zero and the _Internal
            // call still sees only PSequence. hHandle and pUserOnAnswer are not checked here, so a
            // zero handle or a null callback is passed along as is.
            return CATSAPI_Execute_QueryGradeFundInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_QueryCommonPortfolio
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_QueryCommonPortfolio(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // Follows the same steps as the grade-fund query. The answer callback and arg go onto
            // a fresh wrapper, the wrapper is registered, and only the handle, ExecCallback and
            // PSequence reach CATSAPI_Execute_QueryCommonPortfolio_Internal.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The int result of the _Internal call is returned as is. This method adds no return
            // code of its own and does not inspect the result.
            return CATSAPI_Execute_QueryCommonPortfolio_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_QueryCommonComponent
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_QueryCommonComponent(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The wrapper gets pUserOnAnswer and arg before AddCallbackRef sees it, so it is
            // registered with both fields already set.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // CATSAPI_Execute_QueryCommonComponent_Internal receives no request data beyond the
            // handle; arg stays on the wrapper and the call gets PSequence in its place.
            return CATSAPI_Execute_QueryCommonComponent_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_SaveCommonPortfolio
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_SaveCommonPortfolio(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // Saving works through the same wrapper path as the queries above. Nothing in this
            // method distinguishes a write from a read.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The answer for the save arrives through ExecCallback and is tied to this wrapper
            // only by PSequence. The int returned here is whatever the _Internal call reports when
            // the request is issued.
            return CATSAPI_Execute_SaveCommonPortfolio_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_DeleteCommonPortfolio
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_DeleteCommonPortfolio(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // A fresh wrapper is created per delete request, so issuing the same delete twice
            // registers two wrappers with separate PSequence fields.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // As in the save method, arg is kept on the wrapper and not sent with the request.
            // CATSAPI_Execute_DeleteCommonPortfolio_Internal receives only the handle,
            // ExecCallback and PSequence.
            return CATSAPI_Execute_DeleteCommonPortfolio_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 委托管理账户持仓市值变化订阅,对单个账户订阅后才会收到，否则只会收到每日初始信息
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnPublish"></param>
        /// <param name="pUserOnPublishArg"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_Subscribe_PMSTrdAcctAssetUpdate(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // Subscribe methods handle two callbacks in two different ways. The answer callback
            // goes into a wrapper like the Execute methods, while the publish callback is not
            // wrapped.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            // Only the answer side is stored on the wrapper. pUserOnPublish and pUserOnPublishArg
            // never touch temp.
            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            // The wrapper is registered first and the publish delegate second, and both
            // registrations are done before the subscription request starts.
            AddCallbackRef(temp);
            // AddCallbackRef is given the publish delegate itself here, not a wrapper, so it is
            // called with two different argument types in this method.
            AddCallbackRef(pUserOnPublish);
            // The publish callback and its argument go to the _Internal call exactly as the caller
            // passed them. The answer side goes through ExecCallback and PSequence. Example: with
            // pUserOnAnswerArg equal to IntPtr.Zero, the wrapper holds IntPtr.Zero in PArg, while
            // pUserOnPublishArg reaches the _Internal call directly.
            return CATSAPI_Subscribe_PMSTrdAcctAssetUpdate_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 取消委托管理账户持仓市值变化订阅
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_UnSubscribe_PMSTrdAcctAssetUpdate(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // Unsubscribing takes only an answer callback and its argument, which are wrapped and
            // registered in the same way as a query. No publish callback is passed or registered
            // here.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The answer to the unsubscribe request comes back through ExecCallback and the new
            // wrapper's PSequence. It is not linked to the wrapper created by the matching
            // subscribe call.
            return CATSAPI_UnSubscribe_PMSTrdAcctAssetUpdate_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 订阅期现套利底层状态通知
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnPublish"></param>
        /// <param name="pUserOnPublishArg"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_Subscribe_FutureStockArbitrage(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // Same two-callback layout as the asset-update subscription: the answer callback is
            // wrapped, and the publish callback is passed straight through.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The publish delegate is registered before the _Internal call, so it is already
            // recorded when the subscription starts.
            AddCallbackRef(pUserOnPublish);
            // pUserOnPublishArg is handed to the _Internal call unchanged, while the answer
            // argument is replaced by temp.PSequence.
            return CATSAPI_Subscribe_FutureStockArbitrage_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 取消订阅期现套利底层状态通知
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_UnSubscribe_FutureStockArbitrage(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The answer callback and its argument are wrapped here. The subscription's publish
            // callback is not referenced anywhere in this method.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The result code from CATSAPI_UnSubscribe_FutureStockArbitrage_Internal is returned
            // without any mapping.
            return CATSAPI_UnSubscribe_FutureStockArbitrage_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_DeleteFutureStockArbitrage
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_DeleteFutureStockArbitrage(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The delete request follows the Execute pattern. arg is stored on the wrapper as PArg
            // and is not sent with the request.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // Only the handle, ExecCallback and PSequence reach the _Internal call, so the answer
            // is routed back solely through PSequence.
            return CATSAPI_Execute_DeleteFutureStockArbitrage_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 订阅期现实时主力合约的期现基差
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnPublish"></param>
        /// <param name="pUserOnPublishArg"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_Subscribe_FutureStockBasis(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // This subscription also splits its callbacks: the answer goes into the wrapper, and
            // the publish callback is passed through and registered on its own.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The publish delegate is registered separately because, unlike the answer callback,
            // it is not held by any wrapper.
            AddCallbackRef(pUserOnPublish);
            // The answer side reaches CATSAPI_Subscribe_FutureStockBasis_Internal as ExecCallback
            // plus PSequence. The publish side reaches it as the caller's delegate and argument.
            return CATSAPI_Subscribe_FutureStockBasis_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 取消订阅期现实时主力合约的期现基差
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_UnSubscribe_FutureStockBasis(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // A new wrapper is created for the unsubscribe answer. The subscribe wrapper is not
            // looked up or reused.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The int from the _Internal unsubscribe call is returned unchanged.
            return CATSAPI_UnSubscribe_FutureStockBasis_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 产品的预期收益情况订阅
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnPublish"></param>
        /// <param name="pUserOnPublishArg"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_Subscribe_ETFExpectEarnings(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The subscribe steps are the same as above. Both registrations complete before the
            // request is issued.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            AddCallbackRef(pUserOnPublish);
            // pUserOnPublish and pUserOnPublishArg are passed as given, and the answer callback is
            // replaced by ExecCallback with temp.PSequence as its argument.
            return CATSAPI_Subscribe_ETFExpectEarnings_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 取消产品的预期收益情况订阅
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_UnSubscribe_ETFExpectEarnings(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // Only the answer callback and its argument are involved. They are wrapped and
            // registered before the unsubscribe request starts.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The result of the _Internal call is returned without inspection.
            return CATSAPI_UnSubscribe_ETFExpectEarnings_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_QueryETFPremiumBasketInfo
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_QueryETFPremiumBasketInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The basket-info query uses the standard Execute path: wrap the callback and arg,
            // register the wrapper, then forward the handle, ExecCallback and PSequence.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // arg does not travel with the request; it stays on the wrapper as PArg.
            return CATSAPI_Execute_QueryETFPremiumBasketInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_SetETFPremiumBasketInfo
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_SetETFPremiumBasketInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The set operation has the same shape as the matching query. Nothing here separates
            // the two beyond which _Internal method is called.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The int returned by CATSAPI_Execute_SetETFPremiumBasketInfo_Internal is passed back
            // as is.
            return CATSAPI_Execute_SetETFPremiumBasketInfo_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 通过手工下单方式调整持仓
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_AdjustPMSPositionByManualOrder(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The position adjustment goes through the same wrapper path. The adjustment's answer
            // reaches the caller's callback only through the wrapper identified by PSequence.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The handle, ExecCallback and PSequence are the only values given to the _Internal
            // call.
            return CATSAPI_Execute_AdjustPMSPositionByManualOrder_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 查询指数成分信息
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_IndexInfoQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The index query wraps pUserOnAnswer and arg like every other Execute method here.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The result code from the _Internal call is returned directly to the caller.
            return CATSAPI_Execute_IndexInfoQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 订阅ETF套利账户持仓订阅
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnPublish"></param>
        /// <param name="pUserOnPublishArg"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_Subscribe_ETFArbitragePositionUpdate(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The answer callback is wrapped; the publish callback is passed straight through and
            // registered separately.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The publish delegate registration follows the wrapper registration, and both come
            // before the _Internal call.
            AddCallbackRef(pUserOnPublish);
            // pUserOnPublishArg reaches the _Internal call unchanged, while pUserOnAnswerArg is
            // reachable only through the wrapper.
            return CATSAPI_Subscribe_ETFArbitragePositionUpdate_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 取消订阅ETF套利账户持仓订阅
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_UnSubscribe_ETFArbitragePositionUpdate(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // A fresh wrapper holds the unsubscribe answer callback and its argument.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The unsubscribe result code is returned unchanged.
            return CATSAPI_UnSubscribe_ETFArbitragePositionUpdate_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_QueryXueQiuPortfolioByCatsAcct
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_QueryXueQiuPortfolioByCatsAcct(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The query follows the standard Execute path; arg is kept on the wrapper rather than
            // sent with the request.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // Only the handle, ExecCallback and PSequence are passed to
            // CATSAPI_Execute_QueryXueQiuPortfolioByCatsAcct_Internal.
            return CATSAPI_Execute_QueryXueQiuPortfolioByCatsAcct_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 订阅雪球组合变化通知
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnPublish"></param>
        /// <param name="pUserOnPublishArg"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_Subscribe_SubscribeXueQiuPortfolioUpdate(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // This subscription wraps the answer callback and passes the publish callback through
            // directly.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The publish delegate is registered before the subscription request, as in every
            // Subscribe method in this class.
            AddCallbackRef(pUserOnPublish);
            // The publish callback and its argument go through as given; the answer goes through
            // ExecCallback with PSequence.
            return CATSAPI_Subscribe_SubscribeXueQiuPortfolioUpdate_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 取消订阅雪球组合变化通知
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_UnSubscribe_UnSubscribeXueQiuPortfolioUpdate(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The unsubscribe answer callback gets its own new wrapper, which is registered before
            // the call.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The int from the _Internal unsubscribe is returned without change.
            return CATSAPI_UnSubscribe_UnSubscribeXueQiuPortfolioUpdate_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 订阅pms持仓变化
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnPublish"></param>
        /// <param name="pUserOnPublishArg"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_Subscribe_PMSPositionUpdate(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The two-callback subscribe pattern: the answer is wrapped and the publish callback
            // is passed through.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The publish delegate is registered here; the answer callback is already covered by
            // the wrapper registered on the previous line.
            AddCallbackRef(pUserOnPublish);
            // pUserOnPublishArg is passed unchanged, and the answer argument is replaced by
            // temp.PSequence.
            return CATSAPI_Subscribe_PMSPositionUpdate_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 取消订阅pms持仓变化
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_UnSubscribe_PMSPositionUpdate(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // Only the answer callback is wrapped and registered; no publish callback appears in
            // the unsubscribe call.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The result of the _Internal unsubscribe call is returned as is.
            return CATSAPI_UnSubscribe_PMSPositionUpdate_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_QueryBasketID2PortfolioID
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_QueryBasketID2PortfolioID(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The basket-to-portfolio query uses the standard wrapper path; arg stays on the
            // wrapper as PArg.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The handle, ExecCallback and PSequence are forwarded, and the int result is returned
            // unchanged.
            return CATSAPI_Execute_QueryBasketID2PortfolioID_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_DeleteBasketID2PortfolioID
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_DeleteBasketID2PortfolioID(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The delete counterpart of the query above, with identical steps apart from the
            // _Internal method called.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The answer to the delete is routed back through ExecCallback and this wrapper's
            // PSequence.
            return CATSAPI_Execute_DeleteBasketID2PortfolioID_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 订阅pms持仓pnl变化
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnPublish"></param>
        /// <param name="pUserOnPublishArg"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_Subscribe_PMSPositionPnlUpdate(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The answer callback is wrapped, and the publish callback goes through unwrapped and
            // is registered on its own.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The publish delegate is registered before the request, so it is already recorded
            // when the _Internal call starts.
            AddCallbackRef(pUserOnPublish);
            // The caller's publish callback and argument reach
            // CATSAPI_Subscribe_PMSPositionPnlUpdate_Internal directly; the answer side goes
            // through ExecCallback.
            return CATSAPI_Subscribe_PMSPositionPnlUpdate_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 取消订阅pms持仓pnl变化
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_UnSubscribe_PMSPositionPnlUpdate(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // A new wrapper is made for this unsubscribe answer; nothing from the subscribe call
            // is reused.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The unsubscribe result code is returned unchanged.
            return CATSAPI_UnSubscribe_PMSPositionPnlUpdate_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 订阅客户通知消息
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnPublish"></param>
        /// <param name="pUserOnPublishArg"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_Subscribe_ClientNotify(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // This subscribe follows the same split: the answer goes into the wrapper and the
            // publish callback is passed through.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The publish delegate registration is separate from the wrapper registration just
            // above it.
            AddCallbackRef(pUserOnPublish);
            // pUserOnPublishArg is passed as is, while the answer argument is stored only on the
            // wrapper.
            return CATSAPI_Subscribe_ClientNotify_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 取消订阅客户通知消息
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_UnSubscribe_ClientNotify(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // Only the answer callback and its argument are wrapped for the unsubscribe request.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The int from the _Internal call is returned directly.
            return CATSAPI_UnSubscribe_ClientNotify_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_PublishClientNotify
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_PublishClientNotify(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The publish request uses the Execute path, not the Subscribe path: there is no
            // publish callback, only an answer callback stored on the wrapper.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // Only the handle, ExecCallback and PSequence are sent; arg remains on the wrapper.
            return CATSAPI_Execute_PublishClientNotify_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 订阅交易账户通知消息
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnPublish"></param>
        /// <param name="pUserOnPublishArg"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_Subscribe_TradeAcctNotify(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The answer callback is wrapped, and the publish callback is passed through and
            // registered separately.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The publish delegate is registered before the subscription request starts.
            AddCallbackRef(pUserOnPublish);
            // The publish callback and its argument go through unchanged; the answer goes through
            // ExecCallback with PSequence.
            return CATSAPI_Subscribe_TradeAcctNotify_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 取消订阅交易账户通知消息
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_UnSubscribe_TradeAcctNotify(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // A fresh wrapper carries the answer callback for this unsubscribe.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The unsubscribe result code is returned without inspection.
            return CATSAPI_UnSubscribe_TradeAcctNotify_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_PublishTradeAcctNotify
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_PublishTradeAcctNotify(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // Like the client-notify publish above, this is an Execute call with a single wrapped
            // answer callback.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The int from the _Internal call is returned unchanged; arg is not forwarded with the
            // request.
            return CATSAPI_Execute_PublishTradeAcctNotify_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_QueryProductAuthorizedAccount
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_QueryProductAuthorizedAccount(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The standard Execute path: wrap, register, then forward the handle, ExecCallback and
            // PSequence.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The answer is tied back to the caller's callback only through this wrapper's
            // PSequence.
            return CATSAPI_Execute_QueryProductAuthorizedAccount_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_SetProductAuthorizedAccountStatus
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_SetProductAuthorizedAccountStatus(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // Setting the status uses the same wrapper steps as the authorized-account query
            // above.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The result of the _Internal call is returned as is.
            return CATSAPI_Execute_SetProductAuthorizedAccountStatus_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 干管之家订阅
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnPublish"></param>
        /// <param name="pUserOnPublishArg"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_Subscribe_FAProcess(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The answer callback is wrapped, and the publish callback goes through unwrapped.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The publish delegate is registered separately, before the _Internal call.
            AddCallbackRef(pUserOnPublish);
            // pUserOnPublishArg reaches the _Internal call unchanged, while pUserOnAnswerArg stays
            // on the wrapper.
            return CATSAPI_Subscribe_FAProcess_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 干管之家取消订阅
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_UnSubscribe_FAProcess(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // Only the answer callback is wrapped; no publish callback is involved in the
            // unsubscribe.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The unsubscribe result code is returned directly.
            return CATSAPI_UnSubscribe_FAProcess_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_FundTransferBridgeForFast
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_FundTransferBridgeForFast(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The fund transfer request uses the same wrapper path as the queries; nothing here
            // separates a transfer from a read.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // Only the handle, ExecCallback and PSequence are passed; arg is held on the wrapper.
            return CATSAPI_Execute_FundTransferBridgeForFast_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_QueryProductRule
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_QueryProductRule(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The product-rule query wraps pUserOnAnswer and arg, then registers the wrapper
            // before the call.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The int from CATSAPI_Execute_QueryProductRule_Internal is returned unchanged.
            return CATSAPI_Execute_QueryProductRule_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_QueryProduct
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_QueryProduct(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The standard Execute path, with a new wrapper per call.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The answer to the product query returns through ExecCallback and is matched to this
            // wrapper only by PSequence.
            return CATSAPI_Execute_QueryProduct_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_QueryProductAccount
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_QueryProductAccount(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The steps are the same as for the product query above; only the _Internal method
            // differs.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The result code is returned as is.
            return CATSAPI_Execute_QueryProductAccount_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_QueryCATSNotification
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_QueryCATSNotification(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The notification query wraps the answer callback and arg like the other Execute
            // methods.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // Only the handle, ExecCallback and PSequence reach the _Internal call.
            return CATSAPI_Execute_QueryCATSNotification_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 订阅交易行情数据
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnPublish"></param>
        /// <param name="pUserOnPublishArg"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_Subscribe_Trade(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The answer callback is wrapped, and the publish callback is passed straight through
            // and registered on its own.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The publish delegate registration comes after the wrapper registration and before
            // the subscription request.
            AddCallbackRef(pUserOnPublish);
            // pUserOnPublish and pUserOnPublishArg are passed as given; the answer side is
            // replaced by ExecCallback and PSequence.
            return CATSAPI_Subscribe_Trade_Internal(hHandle, pUserOnPublish, pUserOnPublishArg, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// 取消订阅交易行情数据
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="pUserOnAnswerArg"></param>
        /// <returns></returns>
        public static int CATSAPI_UnSubscribe_Trade(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // A fresh wrapper holds the answer callback for this unsubscribe; the subscribe
            // wrapper is not referenced.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = pUserOnAnswerArg;
            AddCallbackRef(temp);
            // The int result of the unsubscribe is returned unchanged.
            return CATSAPI_UnSubscribe_Trade_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_AgreeMarginApply
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_AgreeMarginApply(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The apply request uses the standard wrapper path; arg is stored as PArg, not sent.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The result of the _Internal call is returned directly.
            return CATSAPI_Execute_AgreeMarginApply_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_AgreeMarginCancel
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_AgreeMarginCancel(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The cancel request follows the same steps as apply, with its own new wrapper per
            // call.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // Only the handle, ExecCallback and PSequence are forwarded.
            return CATSAPI_Execute_AgreeMarginCancel_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_AgreeMarginForward
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_AgreeMarginForward(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The same wrapper path is used for the forward request.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The int from CATSAPI_Execute_AgreeMarginForward_Internal is returned unchanged.
            return CATSAPI_Execute_AgreeMarginForward_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_AgreeMarginFinish
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_AgreeMarginFinish(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The finish request wraps the answer callback and arg like the other AgreeMargin
            // methods.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The answer is routed back only through this wrapper's PSequence.
            return CATSAPI_Execute_AgreeMarginFinish_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_AgreeMarginApplyQuery
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_AgreeMarginApplyQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The apply-query request uses the standard Execute steps with a fresh wrapper.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The result code is returned without inspection.
            return CATSAPI_Execute_AgreeMarginApplyQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_LoanSharesQuery
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_LoanSharesQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The query wraps pUserOnAnswer and arg, then registers the wrapper before the
            // request.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // Only the handle, ExecCallback and PSequence reach the _Internal call.
            return CATSAPI_Execute_LoanSharesQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_LoanSharesQueryNew
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_LoanSharesQueryNew(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The steps match LoanSharesQuery exactly; only the _Internal target differs.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // The int from CATSAPI_Execute_LoanSharesQueryNew_Internal is returned unchanged.
            return CATSAPI_Execute_LoanSharesQueryNew_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }

        /// <summary>
        /// CATSAPI_Execute_AgreeMarginConfirmQuery
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pUserOnAnswer"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static int CATSAPI_Execute_AgreeMarginConfirmQuery(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The confirm-query request uses the same wrapper steps as every other Execute method
            // in this class.
            CATSCallbackWrapper temp = new CATSCallbackWrapper();

            temp.PCallback = pUserOnAnswer;
            temp.PArg = arg;
            AddCallbackRef(temp);
            // arg stays on the wrapper. The handle, ExecCallback and PSequence are forwarded, and
            // the int result is returned as is.
            return CATSAPI_Execute_AgreeMarginConfirmQuery_Internal(hHandle, CATSCallbackWrapper.ExecCallback, temp.PSequence);
        }
    }
}
