/*
 * Wraps one native trading-API handle owned by the biz manager, turning its request/callback calls
 * into typed requests and re-raising pushed notifications as events. Every request method runs the
 * same sequence on that shared handle: pre-check, Prepare for the operation, apply the account,
 * set named parameters, take a request id, then Execute with a callback. The callback reads the
 * last error, fetches result rows on success, fills a CRetVal and passes it to the caller's
 * delegate. Incoming notifications go through UpdateWhen* methods, which raise the matching event
 * and log subscriber exceptions; ETF expected earnings are also cached per symbol under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public partial class CCatsTrdManager : CATSBizBase
    {
        /// <summary>
        /// Created in the constructor from the same bizManager given to the base class, so it is
        /// non-null once construction finishes.
        /// </summary>
        CCATSBizSystemNotifyHolder _SystemNotifyEventHolder = null;

        /// <summary>
        /// Built in the constructor alongside the system-notify holder, using the same bizManager.
        /// </summary>
        CCATSFutureStockBasisesHolder _FutureStockBasisesHolder = null;



        Object _ClientNotifyMutex = new Object();
        Dictionary<string, CCATSBizClientNotifyHolder> _ClientNotifyEventHolderMap = new Dictionary<string, CCATSBizClientNotifyHolder>();

        Object _TradeAcctNotifyMutex = new Object();
        Dictionary<string, CCATSBizTradeAcctNotifyHolder> _TradeAcctNotifyEventHolderMap = new Dictionary<string, CCATSBizTradeAcctNotifyHolder>();

        /// <summary>
        /// Holders keyed by string, paired with the earnings cache and mutex declared just below.
        /// </summary>
        Dictionary<string, CCATSETFExpectEarningsHolder> _ETFExpectEarningsHolderMap = new Dictionary<string, CCATSETFExpectEarningsHolder>();
        Object _ETFExceptEarningMutex = new Object();
        /// <summary>
        /// Latest expected-earnings record per ETF symbol, written by
        /// UpdateWhenETFExpectEarningsEvent and read by getETFExceptEarnings, both only inside a
        /// lock on _ETFExceptEarningMutex.
        /// </summary>
        Dictionary<string, ETFExpectEarnings> _ETFExceptEarningsMap = new Dictionary<string, ETFExpectEarnings>();

        Dictionary<string, CCATSETFArbitragePositionHolder> _ETFArbitragePositionHolderMap = new Dictionary<string, CCATSETFArbitragePositionHolder>();
        Object _ETFAbitragePositionMutex = new Object();

        Object _XueQiuPortfolioUpdateMutex = new Object();
        Dictionary<string, CCATSXueQiuPositionUpdateHolder> _XueQiuPortfolioUpdateHolderMap = new Dictionary<string, CCATSXueQiuPositionUpdateHolder>();

        object _PMSPositionUpdateMutex = new object();
        Dictionary<string, CCATSPMSPositionUpdateHolder> _PMSPositionUpdateHolderMap = new Dictionary<string, CCATSPMSPositionUpdateHolder>();
        /// <summary>
        /// Three nested string-keyed levels ending in a PMSPosition, so reading one position takes
        /// three successive lookups.
        /// </summary>
        Dictionary<string, Dictionary<string, Dictionary<string, PMSPosition>>> _PMSPositionMap = new Dictionary<string, Dictionary<string, Dictionary<string,PMSPosition>>>();

        object _PMSPositionPnlUpdateMutex = new object();
        Dictionary<string, CCATSPMSPositionPnlUpdateHolder> _PMSPositionPnlUpdateHolderMap = new Dictionary<string, CCATSPMSPositionPnlUpdateHolder>();
        /// <summary>
        /// One PMSPortfolioPnl per string key, declared next to _PMSPositionPnlUpdateMutex.
        /// </summary>
        Dictionary<string, PMSPortfolioPnl> _PMSPositionPnlMap = new Dictionary<string, PMSPortfolioPnl>();


        /// <summary>
        /// Passes bizManager to the base class, which exposes it as the bizManager field the
        /// request methods use for the handle, the account and request ids.
        /// </summary>
        public CCatsTrdManager(CATSBizManager bizManager)
            : base(bizManager)
        {
            _SystemNotifyEventHolder = new CCATSBizSystemNotifyHolder(bizManager);
            _FutureStockBasisesHolder = new CCATSFutureStockBasisesHolder(bizManager);
        }

        ///=系统通知事件
        event T_CatsPubNotify<SystemNotifyEvent> _SystemNotifyEvent;
        /// <summary>
        /// Raises _ClientNotifyEvent for a pushed client notification; the return value is 0
        /// whether or not a handler is attached or throws.
        /// </summary>
        internal int UpdateWhenClientNotifyEvent(ClientNotify clientNotify)
        {
            // With no subscribers the event field is null, so this check skips the call; the
            // notification is then dropped.
            if (_ClientNotifyEvent != null)
            {
                try
                {
                    // Handlers run synchronously on the caller's thread; an exception from any
                    // handler stops the remaining handlers in the invocation list and is only
                    // logged.
                    _ClientNotifyEvent(clientNotify);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
            return 0;
        }
        event T_CatsPubNotify<ClientNotify> _ClientNotifyEvent;
        /// <summary>
        /// Same pattern as the client-notify method: raise, log any handler exception, return 0.
        /// </summary>
        internal int UpdateWhenSystemNotifyEvent(SystemNotifyEvent notifyEvent)
        {
            if (_SystemNotifyEvent != null)
            {
                try
                {
                    _SystemNotifyEvent(notifyEvent);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
            return 0;
        }

        ///=账户通知事件
        internal int UpdateWhenTradeAcctNotifyEvent(TradeAcctNotify tradeAcctNotify)
        {
            // Handler exceptions are caught and logged here so they never reach the code that
            // delivered the account notification.
            if (_TradeAcctNotifyEvent != null)
            {
                try
                {
                    _TradeAcctNotifyEvent(tradeAcctNotify);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }

            }
            return 0;
        }
        event T_CatsPubNotify<TradeAcctNotify> _TradeAcctNotifyEvent;

        ///=期货股票基差事件
        event T_CatsPubNotify<List<FutureStockBasises>> _FutureStockBasisesEvent;
        /// <summary>
        /// Passes the caller's list object straight to subscribers, so they receive the same
        /// instance, not a copy.
        /// </summary>
        internal int UpdateWhenBasisesEvent(List<FutureStockBasises> basisesList)
        {
            if (_FutureStockBasisesEvent != null)
            {
                try
                {
                    _FutureStockBasisesEvent(basisesList);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
            return 0;
        }

        ///=ETF申赎失败事件
        event T_CatsPubNotify<ETFSubFailInfo> _NotifySubETFFailedEvent;

        ///=ETF预计收益事件
        event T_CatsPubNotify<List<ETFExpectEarnings>> _ETFExpectEarningsEvent;
        /// <summary>
        /// First updates the per-symbol cache, then raises the event with the original list, so a
        /// handler that calls getETFExceptEarnings already sees the new values.
        /// </summary>
        internal int UpdateWhenETFExpectEarningsEvent(List<ETFExpectEarnings> earningsList)
        {
            // The cache is written only under this lock, so getETFExceptEarnings never enumerates
            // the dictionary while entries are being added.
            lock (_ETFExceptEarningMutex)
            {
                foreach(var item in earningsList)
                {
                    // The indexer assignment overwrites rather than adds, so repeated symbols keep
                    // only the last record: a list [X(v1), X(v2), Y] leaves two entries, X→v2 and
                    // Y.
                    _ETFExceptEarningsMap[item.sEtfSymbol] = item;
                }                
            }
            // The event is raised outside the lock, so a slow handler does not block readers of
            // the cache.
            if (_ETFExpectEarningsEvent != null)
            {
                try
                {
                    _ETFExpectEarningsEvent(earningsList);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns a snapshot of the cache; an empty list comes back if no earnings update has
        /// arrived yet.
        /// </summary>
        public List<ETFExpectEarnings> getETFExceptEarnings()
        {
            List<ETFExpectEarnings> retList = new List<ETFExpectEarnings>();
            lock (_ETFExceptEarningMutex)
            {
                foreach (var item in _ETFExceptEarningsMap)
                {
                    // Each record is deep-cloned while the lock is held, so callers can change the
                    // returned objects without touching the cached ones.
                    retList.Add(item.Value.DeepClone());
                }
            }
            return retList;
        }

        ///=ETF套利持仓通知事件
        event T_CatsPubNotify<ETFArbitragePosition> _ETFArbitragePositionEvent;
        /// <summary>
        /// Raises the arbitrage-position event with the same swallow-and-log handling as the other
        /// notifications; it does not write any cache.
        /// </summary>
        internal int UpdateWhenETFArbitragePositionEvent(ETFArbitragePosition positionInfo)
        {
            if (_ETFArbitragePositionEvent != null)
            {
                try
                {
                    _ETFArbitragePositionEvent(positionInfo);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
            return 0;
        }

        ///=雪球持仓通知事件
        event T_CatsPubNotify<XueQiuPortfolioUpdate> _XueQiuPortfolioUpdateEvent;
        /// <summary>
        /// Raises the portfolio-update event with the given object; handler exceptions are logged
        /// and 0 is returned.
        /// </summary>
        internal int UpdateWhenXueQiuPortfolioUpdateEvent(XueQiuPortfolioUpdate update)
        {
            if (_XueQiuPortfolioUpdateEvent != null)
            {
                try
                {
                    _XueQiuPortfolioUpdateEvent(update);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
            return 0;
        }
        /// <summary>
        /// v1.0 单笔下单
        /// </summary>
        public long SingleOrder(SingleOrderField field, T_CatsBizNotify<SingleOrderRespField> pAnsCB, long arg = 0)
        {
            // Runs before any parameter is set on the handle, so a failing pre-check leaves the
            // handle untouched.
            BizBeforeExecCheck();

            // Prepare must come first: the SetParam calls below attach to the operation it starts
            // on the shared handle.
            CATSAPI_Trade.CATSAPI_Prepare_OrderSingle(bizManager.GetHandle());
            // Applies the manager's account to the prepared request; it has to follow Prepare and
            // come before Execute.
            bizManager.SetCatsAcct();

            // Parameters are passed as name/value strings, so numeric fields such as orderQty and
            // orderPrice are turned into text with ToString.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", field.symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderQty", field.orderQty.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderPrice", field.orderPrice.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradeSide", field.tradeSide);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderType", field.orderType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderParam", field.orderParam);

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrType", field.corrType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrId", field.corrId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", field.portfolioId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "clOrderNo", field.clOrderNo);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "extAcct", field.extAcct);
            

            // The id is taken before Execute and returned to the caller, who can match it to
            // retVal.nId when the callback arrives.
            long nReqId = bizManager.GetNextSequence();
            SingleOrderRespField respField = new SingleOrderRespField();
            // The result object and its response field are created here and captured by the
            // callback lambda, which fills them in later.
            CRetVal<SingleOrderRespField> retVal = new CRetVal<SingleOrderRespField>();
            retVal.nId = nReqId;
            retVal.retVal = respField;
            // The caller's arg is stored on the result and also passed to Execute as an IntPtr;
            // the callback ignores its IntPtr parameter and reads the captured retVal instead.
            retVal.arg = arg;

            // Logs the request id with a dump of the order fields, so this line and the callback
            // log line can be matched by id.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz SingleOrder({0}): {1}", retVal.nId, CATSBizBase.DumpObjectSimple(field)));
            // Captured by the callback to log elapsed time, for example a reply 12.5 ms after this
            // point logs "elapsed 12.5 ms".
            DateTime dtBefore = DateTime.Now;

            // A non-zero return from Execute is treated as a submit failure; the request id is
            // returned in both cases.
            if (0 != CATSAPI_Trade.CATSAPI_Execute_OrderSingle(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRet = 0;
                string sErrMsg;
                // The callback first asks the handle for the outcome; nRet 0 means success and
                // sErrMsg carries the message for any other code.
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz SingleOrder({0}) CB {1},{2},elapsed {3} ms",
                    retVal.nId, nRet, sErrMsg, (DateTime.Now - dtBefore).TotalMilliseconds));

                // On failure nothing is fetched, so the caller gets a response whose orderNo was
                // never set, together with the error code and message.
                if (nRet == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_OrderSingleResult(bizManager.GetHandle());
                    // Only the first result row is read, so at most one order number comes back.
                    if (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orderNo", out respField.orderNo);
                    }
                }

                // The code and message are copied on both the success and failure paths before the
                // caller's delegate is called.
                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrMsg;

                // An exception thrown by the caller's delegate is logged here so it does not
                // escape back into the native callback.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg))
            {
                // Reached only when Execute itself returns non-zero; the callback's own errors go
                // through nRetCode instead.
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        /// <summary>
        /// v1.0 订单撤单（传入原始委托号）
        /// </summary>
        public long CancelSingleOrder(CancelSingleOrderField field, T_CatsBizNotify<CancelSingleOrderRespField> pAnsCB, long arg)
        {
            // Cancels one order given its order number; unlike SingleOrder, arg has no default
            // value and the method writes no info log.
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_WithDrawSingle(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            // The order to cancel is named by this order number, sent with its account type and
            // account.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderNo", field.orderNo);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrType", field.corrType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrId", field.corrId);
            

            // Request id is allocated after the parameters are set, as in the other request
            // methods.
            long nReqId = bizManager.GetNextSequence();
            CancelSingleOrderRespField respField = new CancelSingleOrderRespField();

            CRetVal<CancelSingleOrderRespField> retVal = new CRetVal<CancelSingleOrderRespField>();
            retVal.nId = nReqId;
            retVal.retVal = respField;
            retVal.arg = arg;

            if (0 != CATSAPI_Trade.CATSAPI_Execute_WithDrawSingle(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRet = 0;
                string sErrMsg;
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (nRet == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_WithDrawSingleResult(bizManager.GetHandle());
                    // The first row gives both the new cancel order number and the original order
                    // number it refers to.
                    if (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orderNo", out respField.orderNo);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "originalOrderNo", out respField.originalOrderNo);
                    }
                }
                // Failure leaves both order-number fields unset; only the code and message tell
                // the caller what happened.
                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        ///=一键委托
        public long SmartOrder(SingleOrderField field, T_CatsBizNotify<List<SmartOrderRespField>> pAnsCB, long arg = 0)
        {
            // Takes the same SingleOrderField as SingleOrder but sends a different parameter set
            // and returns a list of responses.
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_SmartOrder(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", field.symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderQty", field.orderQty.ToString());
            // Besides the quantity, an order amount is sent; clOrderNo and extAcct are not sent on
            // this path.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderAmt", field.orderAmt.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderPrice", field.orderPrice.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradeSide", field.tradeSide);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderType", field.orderType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderParam", field.orderParam);

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrType", field.corrType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrId", field.corrId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", field.portfolioId);
            // The tick count is read from nTicks but sent under the parameter name "ticks".
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "ticks", field.nTicks.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "autoCancelSec", field.autoCancelSec.ToString());

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "stockAcct", field.stockAcct);

            // The response list is created empty here and filled by the callback, one entry per
            // result row.
            long nReqId = bizManager.GetNextSequence();
            List<SmartOrderRespField> v_respField = new List<SmartOrderRespField>();

            CRetVal<List<SmartOrderRespField>> retVal = new CRetVal<List<SmartOrderRespField>>();
            retVal.nId = nReqId;
            retVal.retVal = v_respField;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz SmartOrder({0}): {1}", retVal.nId, CATSBizBase.DumpObjectSimple(field)));
            DateTime dtBefore = DateTime.Now;

            // Same Execute/callback pattern as SingleOrder, with elapsed time measured from
            // dtBefore.
            if (0 != CATSAPI_Trade.CATSAPI_Execute_SmartOrder(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRet = 0;
                string sErrMsg;
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz SmartOrder({0}) CB {1},{2},elapsed {3} ms",
    retVal.nId, nRet, sErrMsg, (DateTime.Now - dtBefore).TotalMilliseconds));

                if (nRet == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_SmartOrderResult(bizManager.GetHandle());
                    // Reads every remaining row until GetNext returns non-zero, so one request can
                    // yield several order numbers, each with its own errorMsg; on failure the list
                    // stays empty.
                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        SmartOrderRespField respField = new SmartOrderRespField();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orderNo", out respField.orderNo);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "errorMsg", out respField.errorMsg);
                        v_respField.Add(respField);
                    }
                }

                // nRetCode describes the whole request, while each row's errorMsg describes one
                // result entry.
                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }


        
        ///=基于委托号批量撤单
        public long BatchCancelByOrderNos(List<BatchCancelByOrderNosField> v_Orders, T_CatsBizNotify<List<BatchCancelByOrderNosRespField>> pAnsCB, long arg = 0)
        {
            // Cancels many orders in one request, reporting one response per result row in a
            // single callback.
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_WithDrawBatchByOrderNos(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            // Each order becomes one group parameter; an empty v_Orders adds no groups but still
            // executes the request.
            foreach (BatchCancelByOrderNosField field in v_Orders)
            {
                // Packs three fields into one key=value string separated by semicolons, e.g.
                // orderNo=1001;acctType=S;acct=A1.
                string sGroupParamVal = string.Format("orderNo={0};acctType={1};acct={2}", field.orderNo, field.acctType, field.acct);
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sGroupParamVal);
            }

            long nReqId = bizManager.GetNextSequence();
            List<BatchCancelByOrderNosRespField> v_respField = new List<BatchCancelByOrderNosRespField>();

            CRetVal<List<BatchCancelByOrderNosRespField>> retVal = new CRetVal<List<BatchCancelByOrderNosRespField>>();
            retVal.nId = nReqId;
            retVal.retVal = v_respField;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz BatchCancelByOrderNos({0}): Count {1}", retVal.nId, v_Orders.Count));
            // Numbers the per-order log lines starting at 1; the lambda below captures and
            // increments it, giving "1. ...", "2. ..." and so on.
            int index = 1;
            // Logs each order after the count line, so a batch of n orders writes n+1 info lines
            // before Execute.
            v_Orders.ForEach(x => CATSBizManager.CATSBiz_loginfo(string.Format("{0}. {1}", index++, CATSBizBase.DumpObjectSimple(x))));
            
            DateTime dtBefore = DateTime.Now;
            // The callback's elapsed-time log uses nReqId, the same value stored in retVal.nId.
            if (0 != CATSAPI_Trade.CATSAPI_Execute_WithDrawBatchByOrderNos(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRet = 0;
                string sErrMsg;
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz BatchCancelByOrderNos({0}) CB {1},{2},elapsed {3} ms",
                    nReqId, nRet, sErrMsg, (DateTime.Now - dtBefore).TotalMilliseconds));


                if (nRet == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_WithDrawBatchByOrderNosResult(bizManager.GetHandle());
                    // The row field "orderNo" is stored as cancelOrderNo and "originalOrderNo" as
                    // orgOrderNo, so the names differ between wire and response.
                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        BatchCancelByOrderNosRespField respField = new BatchCancelByOrderNosRespField();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orderNo", out respField.cancelOrderNo);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "originalOrderNo", out respField.orgOrderNo);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "errorMsg", out respField.errorMsg);
                    
                        v_respField.Add(respField);
                    }
                }

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            // The id is returned even when Execute fails; in that case BizAfterExecCheck has
            // already been called.
            return nReqId;
        }


        ///=快速银证转账
        public long QuickTrdFundTransfer(QuickTrdFundTransferReqField field, T_CatsBizNotify<QuickTrdFundTransferRespField> pAnsCB, long arg = 0)
        {
            // Starts a fund transfer for the given account and reads back a serial number.
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_QuickTrdFundTransfer(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            // The fund password is set as a parameter on the handle but left out of the log line
            // below.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fundPassword", field.fundPassword);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "occurBalance", field.occurBalance);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "transDirection", field.transDirection);

            long nReqId = bizManager.GetNextSequence();
            QuickTrdFundTransferRespField respField = new QuickTrdFundTransferRespField();
            CRetVal<QuickTrdFundTransferRespField> retVal = new CRetVal<QuickTrdFundTransferRespField>();
            retVal.nId = nReqId;
            retVal.retVal = respField;
            retVal.arg = arg;

            // The log line lists only account type, account, amount and direction.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QuickTrdFundTransfer({0}):acctType={1},acct={2},occurBalance={3},transDirection={4}",
                retVal.nId, field.acctType, field.acct, field.occurBalance, field.transDirection));

            if (0 != CATSAPI_Trade.CATSAPI_Execute_QuickTrdFundTransfer(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRet = 0;
                string sErrMsg;
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QuickTrdFundTransfer({0}) CB {1},{2}", retVal.nId, nRet, sErrMsg));

                if (nRet == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QuickTrdFundTransferResult(bizManager.GetHandle());
                    // Only the first row is read; serialNo stays unset on failure or when no row
                    // comes back.
                    if (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "serialNo", out respField.serialNo);
                    }
                }

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }



        ///=快速银证转账一体化异步接口
        public long QuickTrdFundTransferAllInOne(QuickTrdFundTransferReqField field, T_CatsBizNotify<QuickTrdFundTransferRespField> pAnsCB, long arg = 0)
        {
            // Uses a different Prepare/Execute pair from QuickTrdFundTransfer but takes the same
            // request field type and returns the same response type.
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_FundTransferBridgeForFast(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fundPassword", field.fundPassword);
            // Sends a bank password as well as the fund password; neither appears in the log line
            // below.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "bankPassword", field.bankPassword);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "occurBalance", field.occurBalance);
            // The direction goes out under "transferDirection", while QuickTrdFundTransfer sends
            // the same field as "transDirection".
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "transferDirection", field.transDirection);

            long nReqId = bizManager.GetNextSequence();
            QuickTrdFundTransferRespField respField = new QuickTrdFundTransferRespField();
            CRetVal<QuickTrdFundTransferRespField> retVal = new CRetVal<QuickTrdFundTransferRespField>();
            retVal.nId = nReqId;
            retVal.retVal = respField;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QuickTrdFundTransferAllInOne({0}):acctType={1},acct={2},occurBalance={3},transferDirection={4}",
                retVal.nId, field.acctType, field.acct, field.occurBalance, field.transDirection));

            // Same callback shape as QuickTrdFundTransfer: error check, fetch, first row, then the
            // caller's delegate.
            if (0 != CATSAPI_Trade.CATSAPI_Execute_FundTransferBridgeForFast(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRet = 0;
                string sErrMsg;
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo("Biz QuickTrdFundTransferAllInOne({0}) CB {1},{2}",
                    retVal.nId, nRet, sErrMsg);

                if (nRet == 0)
                {
                    // Result rows are read with the same fetch call as QuickTrdFundTransfer, and
                    // serialNo is again taken from the first row.
                    CATSAPI_Trade.CATSAPI_Fetch_QuickTrdFundTransferResult(bizManager.GetHandle());
                    if (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "serialNo", out respField.serialNo);
                    }
                }

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            // As in every request method, the returned id is the one the callback reports in
            // retVal.nId.
            return nReqId;
        }
    }
}
