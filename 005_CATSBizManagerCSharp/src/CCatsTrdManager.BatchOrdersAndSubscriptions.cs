/*
 * Wraps calls to the native CATSAPI trading handle in request methods that answer through
 * callbacks, and manages subscription holders that can be replayed after a reconnect. Each request
 * method runs the same sequence on the shared handle from bizManager.GetHandle(): check, Prepare
 * the operation, set the account and parameters, take a sequence id, log, build a callback,
 * Execute, then return the id. The callback reads the last error from the same handle, fetches and
 * copies result rows when the code is 0, and then hands a CRetVal to the caller. Subscription
 * methods keep one holder per symbol or algorithm instance in maps under locks, and add caller
 * delegates to class events. ReSubAllTopic asks every stored holder to subscribe again.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;
using Google.FlatBuffers;
using CATSAPI = CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public partial class CCatsTrdManager : CATSBizBase
    {
        #region Biz API

        /*
         * BsDirectRpbyVolAPI
         * 卖券还款
         * */
        public Int64 CashRepayment(CashRepaymentReqField req, T_CatsBizNotify<CashRepaymentRspField> pAnsCB, Int64 arg)
        {
            // Every request method follows the same order: Prepare on the handle, then SetCatsAcct
            // and the parameters, then Execute. Parameters are written to the shared handle
            // between Prepare and Execute.
            BizBeforeExecCheck();
            //---reqfieldsheader
            CATSAPI.CATSAPI_Trade.CATSAPI_Prepare_DirectReturnLoan(bizManager.GetHandle());
            //填充request
            bizManager.SetCatsAcct();
            SetParam(req);
            // The id comes from bizManager's sequence, not from the native layer. It is returned
            // at once and later travels back in retVal.nId, so the caller can match the
            // asynchronous answer to this call.
            Int64 nReqId = bizManager.GetNextSequence();
            CashRepaymentRspField resp = new CashRepaymentRspField();
            CRetVal<CashRepaymentRspField> retVal = new CRetVal<CashRepaymentRspField>();
            retVal.nId = nReqId;
            retVal.retVal = resp;
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz CashRepayment({0}):{1}", retVal.nId, CATSBizBase.DumpObjectSimple(req)));
           

            // This closure captures retVal and later reads results from the shared handle. It
            // reads whatever result the handle holds when the native layer invokes it, using the
            // same calls Prepare and Execute used.
            TS_Notify_t cb = (ptr) =>
            {

                int nRetCode = 0;
                string sErrorMsg = "";
                // Any nonzero code skips the fetch, so the caller gets an empty
                // CashRepaymentRspField along with nRetCode and sErrorMsg.
                nRetCode = CATSAPI.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz CashRepayment({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                if (nRetCode == 0)
                {
                    CATSAPI.CATSAPI_Trade.CATSAPI_Fetch_DirectReturnLoanResult(bizManager.GetHandle());
                    // Only the first row is read. If GetNext finds no row, the response keeps its
                    // defaults and the callback still reports nRetCode 0.
                    if (CATSAPI.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        //FillResponse
                        FillResponse(retVal.retVal);
                    }
                }
                // Every path through the callback reaches pAnsCB. An exception thrown by the
                // caller's handler is logged here, so it does not propagate into the native
                // callback.
                try
                {
                    pAnsCB(retVal);
                }
                catch(Exception err)
                {
                    CATSBizManager.CATSBiz_logerror(err.ToString());
                }

            };
            // arg is passed to the native layer as a pointer value and also kept in retVal.arg.
            // The caller therefore gets it back regardless of what the native side does with the
            // pointer.
            int ret = CATSAPI.CATSAPI_Trade.CATSAPI_Execute_DirectReturnLoan(bizManager.GetHandle(), cb, new IntPtr(arg));
            if (ret != 0)
            {
                // Only a nonzero synchronous result from Execute reaches this check. The request
                // id is returned after it, whatever the outcome.
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        /*
         * CpDirectRpbyVolAPI
         * 卖券还券
         * */
        public Int64 DirectStockRepay(DirectStockRepayReqField req, T_CatsBizNotify<DirectStockRepayRspField> pAnsCB, Int64 arg)
        {
            // Same flow as CashRepayment, using the DirectReturnStock prepare, fetch and execute
            // calls.
            BizBeforeExecCheck();
            //---reqfieldsheader
            CATSAPI.CATSAPI_Trade.CATSAPI_Prepare_DirectReturnStock(bizManager.GetHandle());
            //填充request
            bizManager.SetCatsAcct();
            SetParam(req);
            Int64 nReqId = bizManager.GetNextSequence();
            CRetVal<DirectStockRepayRspField> retVal = new CRetVal<DirectStockRepayRspField>();
            retVal.retVal = new DirectStockRepayRspField();
            retVal.nId = nReqId;
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz DirectStockRepay({0}):{1}", retVal.nId, CATSBizBase.DumpObjectSimple(req)));
            // The callback copies the last error into retVal before the result is fetched. On a
            // nonzero code the caller sees a default DirectStockRepayRspField.
            TS_Notify_t cb = (ptr) =>
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz DirectStockRepay({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                if (nRetCode == 0)
                {
                    CATSAPI.CATSAPI_Trade.CATSAPI_Fetch_DirectReturnStockResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        //FillResponse
                        FillResponse(retVal.retVal);
                    }
                }
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception err)
                {
                    CATSBizManager.CATSBiz_logerror(err.ToString());
                }
            };
            // This call passes a zero pointer instead of arg. The caller's arg still comes back
            // through retVal.arg.
            int ret = CATSAPI.CATSAPI_Trade.CATSAPI_Execute_DirectReturnStock(bizManager.GetHandle(), cb, new IntPtr(0));
            if (ret != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }
        /*
         * BsDirectRpAPI
         * 直接还款
         * */
        public Int64 DirectRepaymentRepay(CashRepaymentReqField req, T_CatsBizNotify<CashRepaymentReqField> pAnsCB, Int64 arg)
        {
            // Uses the same DirectReturnLoan prepare, fetch and execute calls as CashRepayment,
            // but returns the request type CashRepaymentReqField. FillResponse writes into that
            // type.
            BizBeforeExecCheck();
            //---reqfieldsheader
            CATSAPI.CATSAPI_Trade.CATSAPI_Prepare_DirectReturnLoan(bizManager.GetHandle());
            //填充request
            bizManager.SetCatsAcct();
            SetParam(req);
            Int64 nReqId = bizManager.GetNextSequence();
            CRetVal<CashRepaymentReqField> retVal = new CRetVal<CashRepaymentReqField>();
            retVal.retVal = new CashRepaymentReqField();
            retVal.nId = nReqId;
            retVal.arg = arg;
            // The log entries share the CashRepayment label, so only the sequence id tells them
            // apart from CashRepayment calls.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz CashRepayment({0}):{1}", retVal.nId, CATSBizBase.DumpObjectSimple(req)));

            /*CATSAPI相关的，最终都是回调出来*/

            TS_Notify_t cb = (ptr) =>
            {

                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz CashRepayment({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                // As in the other single-result calls, only the first fetched row is copied. With
                // no row, the default object is delivered with code 0.
                if (nRetCode == 0)
                {
                    CATSAPI.CATSAPI_Trade.CATSAPI_Fetch_DirectReturnLoanResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        //FillResponse
                        FillResponse(retVal.retVal);
                    }
                }
                try
                {
                    pAnsCB(retVal);
                }
                catch(Exception err)
                {
                    CATSBizManager.CATSBiz_logerror(err.ToString());
                }

            };
            // arg goes to the native layer as a pointer value and is kept in retVal.arg.
            int ret = CATSAPI.CATSAPI_Trade.CATSAPI_Execute_DirectReturnLoan(bizManager.GetHandle(), cb, new IntPtr(arg));
            if (ret != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        /*
         * BsTrdOrderBatchAPI
         * 批量下单
         * */
        public Int64 OrderBatch(OrderBatchReqField orderBatch, T_CatsBizNotify<OrderBatchRespField> pAnsCB, Int64 arg)
        {
            // Sends many orders in one request. Batch-level fields go in through SetParam, and
            // each order becomes one group parameter string.
            BizBeforeExecCheck();
            //---reqfieldsheader
            CATSAPI.CATSAPI_Trade.CATSAPI_Prepare_OrderBatch(bizManager.GetHandle());
            //填充request
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrType", orderBatch.m_sCorrType);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrId", orderBatch.m_sCorrId);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", orderBatch.m_sPortfolioId);
            // Each order is turned into one semicolon-separated key=value string. For example,
            // symbol 600000.SH, qty 100 and price 10.5 start as
            // "order.symbol=600000.SH;order.orderQty=100;order.orderPrice=10.5;". Values are
            // inserted as they are, with no escaping.
            foreach(var s in orderBatch.v_Orders)
            {
                // Unlike the two variants below, this format carries per-order corrType and corrId
                // and has no orderAmt, ticks or autoCancelSec. The string ends with auth.acct and
                // no trailing semicolon.
                string str = string.Format("order.symbol={0};order.orderQty={1};order.orderPrice={2};", s.symbol, s.orderQty, s.orderPrice) +
                                "order.tradeSide=" + s.tradeSide + ";order.orderType=" + s.orderType + ";order.orderParam=" + s.orderParam + ";order.corrType=" + s.corrType +
                                ";order.corrId=" + s.corrId + ";auth.acctType=" + s.acctType + ";auth.acct=" + s.acct;
                CATSAPI.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), str);
            }
            Int64 nReqId = bizManager.GetNextSequence();
            OrderBatchRespField resp = new OrderBatchRespField();
            CRetVal<OrderBatchRespField> retVal = new CRetVal<OrderBatchRespField>();
            retVal.nId = nReqId;
            retVal.retVal = resp;
            retVal.arg = arg;
            // Only the count goes on the summary line. Each order is then dumped on its own line,
            // numbered from 1 by nx.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz OrderBatch({0}): count {1}", retVal.nId, orderBatch.v_Orders.Count));
            int nx = 1;
            foreach (var s in orderBatch.v_Orders)
            {
                CATSBizManager.CATSBiz_loginfo(string.Format("{0}. {1}", nx++, CATSBizBase.DumpObjectSimple(s)));
            }
            // Taken just before Execute, so the elapsed time logged in the callback covers the
            // native round trip up to the callback.
            DateTime dtBefore = DateTime.Now;
            TS_Notify_t cb = (ptr) =>
            {

                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz OrderBatch({0}) CB {1},{2},elapsed {3} ms", retVal.nId, nRetCode, sErrorMsg, (DateTime.Now - dtBefore).TotalMilliseconds));
                if (nRetCode == 0)
                {
                    // The batch result is read in two stages. batchNo comes from the current
                    // result without any GetNext call, then a separate fetch opens the per-order
                    // rows.
                    CATSAPI.CATSAPI_Trade.CATSAPI_Fetch_OrderBatchResult(bizManager.GetHandle());
                        //FillResponse
                        CATSAPI.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "batchNo", out resp.m_sBatchNo);
                        CATSAPI.CATSAPI_Trade.CATSAPI_Fetch_OrderBatchResult_OrderNos(bizManager.GetHandle());
                        // Every order row is read until GetNext returns nonzero. Each row adds one
                        // OrderBatchSingleResult with its orderNo and errorMsg, and no rows leaves
                        // v_OrderResult empty.
                        while (CATSAPI.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            OrderBatchSingleResult rs = new OrderBatchSingleResult();
                            CATSAPI.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orderNo", out rs.m_sOrderNo);
                            CATSAPI.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "errorMsg", out rs.m_sErrorMsg);
                            resp.v_OrderResult.Add(rs);
                        }
                }
                // Here the error code is stored after the response has been filled. Either way,
                // pAnsCB sees both the code and the filled data.
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception err)
                {
                    CATSBizManager.CATSBiz_logerror(err.ToString());
                }

            };
            // arg is passed as a pointer value and is also returned through retVal.arg.
            int ret = CATSAPI.CATSAPI_Trade.CATSAPI_Execute_OrderBatch(bizManager.GetHandle(), cb, new IntPtr(arg));
            if (ret != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        /*
        *
        * BsTrdOrderBatchByOrderSingleAPI
        * 按照先数量、再金额、走量的方式订单级下单
        * */
        public Int64 OrderBatchByOrderSingle(OrderBatchReqField orderBatch, T_CatsBizNotify<OrderBatchRespField> pAnsCB, Int64 arg = 0)
        {
            // Same batch flow as OrderBatch, run through the OrderBatchByOrderSingle native
            // operation. arg defaults to 0.
            BizBeforeExecCheck();
            //---reqfieldsheader
            CATSAPI.CATSAPI_Trade.CATSAPI_Prepare_OrderBatchByOrderSingle(bizManager.GetHandle());
            //填充request
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrType", orderBatch.m_sCorrType);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrId", orderBatch.m_sCorrId);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", orderBatch.m_sPortfolioId);
            foreach (var s in orderBatch.v_Orders)
            {
                // This group format adds orderAmt, ticks (from nTicks) and autoCancelSec and ends
                // with a semicolon. It has no per-order corrType or corrId, which are set only at
                // batch level.
                string str = string.Format("order.symbol={0};order.orderQty={1};order.orderAmt={2};order.orderPrice={3};order.tradeSide={4};order.orderType={5};order.orderParam={6};order.ticks={7};order.autoCancelSec={8};auth.acctType={9};auth.acct={10};", 
                    s.symbol, s.orderQty, s.orderAmt, s.orderPrice, s.tradeSide, s.orderType, s.orderParam, s.nTicks, s.autoCancelSec, s.acctType, s.acct);
                CATSAPI.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), str);
            }
            Int64 nReqId = bizManager.GetNextSequence();
            OrderBatchRespField resp = new OrderBatchRespField();
            CRetVal<OrderBatchRespField> retVal = new CRetVal<OrderBatchRespField>();
            retVal.nId = nReqId;
            retVal.retVal = resp;
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz OrderBatchByOrderSingle({0}): count {1}", retVal.nId, orderBatch.v_Orders.Count));
            int nx = 1;
            foreach (var s in orderBatch.v_Orders)
            {
                CATSBizManager.CATSBiz_loginfo(string.Format("{0}. {1}", nx++, CATSBizBase.DumpObjectSimple(s)));
            }
            // Marks the start time for the elapsed-milliseconds value in the callback log.
            DateTime dtBefore = DateTime.Now;
            TS_Notify_t cb = (ptr) =>
            {

                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz OrderBatchByOrderSingle({0}) CB {1},{2},elapsed {3} ms", retVal.nId, nRetCode, sErrorMsg, (DateTime.Now - dtBefore).TotalMilliseconds));
                if (nRetCode == 0)
                {
                    // batchNo is read straight after this fetch. The OrderNos fetch then switches
                    // the handle to the per-order rows walked by GetNext.
                    CATSAPI.CATSAPI_Trade.CATSAPI_Fetch_OrderBatchByOrderSingleResult(bizManager.GetHandle());

                        //FillResponse
                        CATSAPI.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "batchNo", out resp.m_sBatchNo);
                        CATSAPI.CATSAPI_Trade.CATSAPI_Fetch_OrderBatchByOrderSingleResult_OrderNos(bizManager.GetHandle());
                        // One entry per returned row. Nothing here links rows to input orders, so
                        // results are stored in the order the native layer yields them.
                        while (CATSAPI.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            OrderBatchSingleResult rs = new OrderBatchSingleResult();
                            CATSAPI.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orderNo", out rs.m_sOrderNo);
                            CATSAPI.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "errorMsg", out rs.m_sErrorMsg);
                            resp.v_OrderResult.Add(rs);
                        }
                }
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception err)
                {
                    CATSBizManager.CATSBiz_logerror(err.ToString());
                }

            };
            // The id is returned even when the synchronous result is nonzero. BizAfterExecCheck
            // decides what happens on failure.
            int ret = CATSAPI.CATSAPI_Trade.CATSAPI_Execute_OrderBatchByOrderSingle(bizManager.GetHandle(), cb, new IntPtr(arg));
            if (ret != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        /*
        *
        * BsTrdOrderBatchByPriceTypeAPI
        * 按照先市价单、再限价单的方式批量下单
        * */
        public Int64 OrderBatchByPriceType(OrderBatchReqField orderBatch, T_CatsBizNotify<OrderBatchRespField> pAnsCB, Int64 arg)
        {
            // Same batch flow again, run through the OrderBatchByPriceType native operation.
            BizBeforeExecCheck();
            //---reqfieldsheader
            CATSAPI.CATSAPI_Trade.CATSAPI_Prepare_OrderBatchByPriceType(bizManager.GetHandle());
            //填充request
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrType", orderBatch.m_sCorrType);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrId", orderBatch.m_sCorrId);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", orderBatch.m_sPortfolioId);
            foreach (var s in orderBatch.v_Orders)
            {
                // Uses the same group format as OrderBatchByOrderSingle, including orderAmt, ticks
                // and autoCancelSec.
                string str = string.Format("order.symbol={0};order.orderQty={1};order.orderAmt={2};order.orderPrice={3};order.tradeSide={4};order.orderType={5};order.orderParam={6};order.ticks={7};order.autoCancelSec={8};auth.acctType={9};auth.acct={10};", 
                    s.symbol, s.orderQty, s.orderAmt, s.orderPrice, s.tradeSide, s.orderType, s.orderParam, s.nTicks, s.autoCancelSec, s.acctType, s.acct);
                CATSAPI.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), str);
            }
            Int64 nReqId = bizManager.GetNextSequence();
            OrderBatchRespField resp = new OrderBatchRespField();
            CRetVal<OrderBatchRespField> retVal = new CRetVal<OrderBatchRespField>();
            retVal.nId = nReqId;
            retVal.retVal = resp;
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz OrderBatchByPriceType({0}): count {1}", retVal.nId, orderBatch.v_Orders.Count));
            int nx = 1;
            foreach (var s in orderBatch.v_Orders)
            {
                CATSBizManager.CATSBiz_loginfo(string.Format("{0}. {1}", nx++, CATSBizBase.DumpObjectSimple(s)));
            }
            DateTime dtBefore = DateTime.Now;
            TS_Notify_t cb = (ptr) =>
            {

                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz OrderBatchByPriceType({0}) CB {1},{2},elapsed {3} ms", retVal.nId, nRetCode, sErrorMsg, (DateTime.Now - dtBefore).TotalMilliseconds));
                if (nRetCode == 0)
                {
                    // The two-stage read is the same: batchNo first, then the order-number rows.
                    CATSAPI.CATSAPI_Trade.CATSAPI_Fetch_OrderBatchByPriceTypeResult(bizManager.GetHandle());

                    //FillResponse
                    CATSAPI.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "batchNo", out resp.m_sBatchNo);
                    CATSAPI.CATSAPI_Trade.CATSAPI_Fetch_OrderBatchByPriceTypeResult_OrderNos(bizManager.GetHandle());
                    // Reads all rows, and an empty result gives an empty v_OrderResult while
                    // nRetCode stays 0.
                    while (CATSAPI.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OrderBatchSingleResult rs = new OrderBatchSingleResult();
                        CATSAPI.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orderNo", out rs.m_sOrderNo);
                        CATSAPI.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "errorMsg", out rs.m_sErrorMsg);
                        resp.v_OrderResult.Add(rs);
                    }

                }
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception err)
                {
                    CATSBizManager.CATSBiz_logerror(err.ToString());
                }
            };
            // arg is passed as a pointer value and kept in retVal.arg.
            int ret = CATSAPI.CATSAPI_Trade.CATSAPI_Execute_OrderBatchByPriceType(bizManager.GetHandle(), cb, new IntPtr(arg));
            if (ret != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }
        /*
        *
        * bsQueryMaxOrderVolumeAPI
        * 查询最大可下单数量
        * */
        public Int64 QueryMaxOrderVolume(QueryMaxOrderVolumeReqField field, T_CatsBizNotify<QueryMaxOrderVolumeRespField> pAnsCB, Int64 arg)
        {
            // Unlike the other request methods, this one writes no log line for the request or the
            // callback.
            BizBeforeExecCheck();
            //---reqfieldsheader
            CATSAPI.CATSAPI_Trade.CATSAPI_Prepare_QueryMaxOrderVolume(bizManager.GetHandle());
            //填充request
            bizManager.SetCatsAcct();
            // Each query field is set by name on the shared handle, between Prepare and Execute.
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", field.symbol);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderPrice", field.orderPrice);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradeSide", field.tradeSide);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderType", field.orderType);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderParam", field.orderParam);
         
          
            Int64 nReqId = bizManager.GetNextSequence();
            QueryMaxOrderVolumeRespField resp = new QueryMaxOrderVolumeRespField();
            CRetVal<QueryMaxOrderVolumeRespField> retVal = new CRetVal<QueryMaxOrderVolumeRespField>();
            retVal.nId = nReqId;
            retVal.retVal = resp;
            retVal.arg = arg;
            TS_Notify_t cb = (ptr) =>
            {

                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                // On success only the first row is copied through FillResponse. With no row, the
                // default QueryMaxOrderVolumeRespField is delivered.
                if (nRetCode == 0)
                {
                    CATSAPI.CATSAPI_Trade.CATSAPI_Fetch_QueryMaxOrderVolumeResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        FillResponse(retVal.retVal);
                    }
                }
                // The caller's handler runs in every case, and its exceptions are logged rather
                // than thrown back into the native callback.
                try {
                   pAnsCB(retVal);
                }
                catch (Exception err)
                {
                    CATSBizManager.CATSBiz_logerror(err.ToString());
                }
            };
            // arg is passed as a pointer value and also returned in retVal.arg.
            int ret = CATSAPI.CATSAPI_Trade.CATSAPI_Execute_QueryMaxOrderVolume(bizManager.GetHandle(), cb, new IntPtr(arg));
            if (ret != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        #endregion

        #region subscribe

        /// <summary>
        /// SubSystemNotifyEvent
        /// 订阅系统交易可交易状态推送，重连后会自动订阅
        /// </summary>
        /// <returns>0:成功 非0:失败</returns>
        public int SubSystemNotifyEvent(T_CatsPubNotify<SystemNotifyEvent> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            // The holder handles the subscription itself. The method returns 0 regardless, so the
            // subscription outcome reaches the caller only through pAnsCB.
            _SystemNotifyEventHolder.SubSystemNotify(pAnsCB, pAnsArg);
            // There is no duplicate check here. Adding the same delegate twice makes the event
            // invoke it twice for each notification.
            this._SystemNotifyEvent += pubNotify;
            return 0;
        }


        /// <summary>
        /// SubFutureStockBasises
        /// 订阅股指期货基差数据，重连后会自动订阅
        /// </summary>
        /// <returns>0:成功 非0:失败</returns>
        public int SubFutureStockBasises(T_CatsPubNotify<List<FutureStockBasises>> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            // As with the system notify event, success is reported through pAnsCB and the constant
            // 0 carries no result.
            _FutureStockBasisesHolder.SubBasises(pAnsCB, pAnsArg);
            // Each call adds pubNotify again, with no duplicate check.
            this._FutureStockBasisesEvent += pubNotify;
            return 0;
        }

        /// <summary>
        /// RegisterNotifySubETFFailedEvent
        /// 注册订阅ETF失败回调事件
        /// </summary>
        public void RegisterNotifySubETFFailedEvent(T_CatsPubNotify<ETFSubFailInfo> pubNotify)
        {
            // Takes the same mutex as SubETFExpectEarnings, which calls this method while already
            // holding it. C# lock is re-entrant on the same thread, so that nested call does not
            // block.
            lock (_ETFExceptEarningMutex)
            {
                bool bFind = false;
                if (this._NotifySubETFFailedEvent != null)
                {
                    // Delegate.Equals matches the same method on the same target. A handler
                    // already in the invocation list is therefore not added a second time.
                    foreach (Delegate d in this._NotifySubETFFailedEvent.GetInvocationList())
                    {
                        if (d.Equals(pubNotify))
                        {
                            bFind = true;
                        }
                    }
                }
                if (!bFind)
                {
                    this._NotifySubETFFailedEvent += pubNotify;
                }
            }
        }

        /// <summary>
        /// AlertSubETFFailedInfo
        /// 触发订阅ETF失败回调事件
        /// </summary>
        public void AlertSubETFFailedInfo(ETFSubFailInfo failInfo)
        {
            // A null info or an empty symbol is dropped silently, and no handler runs.
            if (failInfo == null || String.IsNullOrEmpty(failInfo.symbol))
            {
                return;
            }
            try
            {
                if (this._NotifySubETFFailedEvent != null)
                {
                    // The multicast invocation stops at the first handler that throws. Handlers
                    // after it miss this notification, and the exception is only logged.
                    this._NotifySubETFFailedEvent(failInfo);
                }
            }
            catch (Exception e)
            {
                CATSBizManager.CATSBiz_logerror(e.ToString());
            }
        }



        /// <summary>
        /// SubETFExpectEarnings
        /// 添加需要订阅的ETF的期望收益
        /// </summary>
        /// <param name="symbol">ETF代码</param>
        public int SubETFExpectEarnings(string symbol, T_CatsPubNotify<List<ETFExpectEarnings>> pubNotify, T_CatsPubNotify<ETFSubFailInfo> subETFFailedNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            // Holders are created and the event is changed under the mutex, so concurrent
            // subscriptions for one symbol cannot create two holders.
            lock (_ETFExceptEarningMutex)
            {
                CCATSETFExpectEarningsHolder holder = null;
                // Only the first subscription for a symbol does any work. A later call for the
                // same symbol returns 0 here without registering its failure handler or pubNotify,
                // and without calling the holder.
                if (!_ETFExpectEarningsHolderMap.TryGetValue(symbol, out holder))
                {
                    CCATSETFExpectEarningsHolder newHolder = new CCATSETFExpectEarningsHolder(bizManager);
                    newHolder.symbol = symbol;
                    // The holder goes into the map before the subscribe attempt and stays there
                    // even if retCode is nonzero. ReSubAllTopic will visit it either way.
                    _ETFExpectEarningsHolderMap[symbol] = newHolder;
                    holder = newHolder;
                }
                else
                {
                    return 0;
                }

                this.RegisterNotifySubETFFailedEvent(subETFFailedNotify);

                // A nonzero retCode is returned as is, and pubNotify is not attached in that case.
                int retCode = holder.SubETFExpectEarnings(symbol, pAnsCB, pAnsArg);

                if (retCode == 0)
                {
                    bool find = false;
                    if (_ETFExpectEarningsEvent != null)
                    {
                        // The same duplicate scan as the failure event. A delegate already
                        // attached from another symbol is not added again, because one event
                        // serves all symbols.
                        foreach (Delegate deg in _ETFExpectEarningsEvent.GetInvocationList())
                        {
                            if (deg.Equals(pubNotify))
                            {
                                find = true;
                                break;
                            }
                        }
                    }

                    if (!find)
                    {
                        _ETFExpectEarningsEvent += pubNotify;
                    }
                }

                return retCode;
            }
        }

        /// <summary>
        /// UnSubETFExpectEarnings
        /// 取消订阅ETF的期望收益
        /// </summary>
        /// <param name="symbol">ETF代码</param>
        public int UnSubETFExpectEarnings(string symbol, T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            // This path takes no lock. An unknown symbol does nothing, and the result is 0 in
            // every case.
            CCATSETFExpectEarningsHolder holder = null;
            if (_ETFExpectEarningsHolderMap.TryGetValue(symbol, out holder))
            {
                // The holder is not removed from the map, so a later SubETFExpectEarnings for this
                // symbol returns 0 at the existing-holder check.
                holder.UnSubETFExpectEarnings(symbol, pAnsCB, pAnsArg);
            }
            return 0;
        }



        /// <summary>
        /// 添加需要订阅的算法实例分拆后的成分股持仓和篮子重复合并后的持仓
        /// </summary>
        public int SubETFArbitragePositionUpdate(string sAlgoInstanceId, T_CatsPubNotify<ETFArbitragePosition> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            // Guarded by its own mutex, separate from the ETF expected-earnings one.
            lock (_ETFAbitragePositionMutex)
            {
                CCATSETFArbitragePositionHolder holder = null;
                // Unlike the expected-earnings path, an existing holder is reused and asked to
                // subscribe again, rather than the method returning early.
                if (!_ETFArbitragePositionHolderMap.TryGetValue(sAlgoInstanceId, out holder))
                {
                    CCATSETFArbitragePositionHolder newHolder = new CCATSETFArbitragePositionHolder(bizManager);
                    newHolder.sAlgoInstanceId = sAlgoInstanceId;
                    _ETFArbitragePositionHolderMap[sAlgoInstanceId] = newHolder;
                    holder = newHolder;
                }

                // The event is extended only when the holder reports 0. A failed attempt leaves
                // the holder in the map.
                int retCode = holder.SubETFArbitragePositionUpdate(sAlgoInstanceId, pAnsCB, pAnsArg);
                if (retCode == 0)
                {
                    bool find = false;
                    if (_ETFArbitragePositionEvent != null)
                    {
                        // Prevents the same delegate from being attached twice. Without this
                        // check, each repeat subscription would double the updates it receives.
                        foreach (Delegate deg in _ETFArbitragePositionEvent.GetInvocationList())
                        {
                            if (deg.Equals(pubNotify))
                            {
                                find = true;
                                break;
                            }
                        }
                    }
                    if (!find)
                    {
                        _ETFArbitragePositionEvent += pubNotify;
                    }
                }

                return retCode;
            }
        }

        /// <summary>
        /// 取消订阅算法实例分拆后的成分股持仓和篮子重复合并后的持仓
        /// </summary>
        public int UnSubETFArbitragePositionUpdate(string sAlgoInstanceId, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            // No lock is taken, and the holder stays in the map. An unknown instance id is a
            // no-op, and 0 is returned regardless.
            CCATSETFArbitragePositionHolder holder = null;
            if (_ETFArbitragePositionHolderMap.TryGetValue(sAlgoInstanceId, out holder))
            {
                // Only the callback and arg are passed. The holder relies on the sAlgoInstanceId
                // it stored when it was created.
                holder.UnSubETFArbitragePositionUpdate(pAnsCB, pAnsArg);
            }

            return 0;
        }


        #endregion subscribe

        #region resubscribe
        /// <summary>
        /// Replays every stored subscription, first the two single holders and then each holder in
        /// every map. Holders left in the maps after unsubscribe calls are included.
        /// </summary>
        public override void ReSubAllTopic()
        {
            _SystemNotifyEventHolder.ReSubSystemNotify();
            _FutureStockBasisesHolder.ReBasises();

            // Iterates the map values without taking the ETF mutexes.
            foreach (CCATSETFExpectEarningsHolder holder in _ETFExpectEarningsHolderMap.Values)
            {
                holder.ReSubETFExpectEarnings();
            }

            foreach (CCATSETFArbitragePositionHolder holder in _ETFArbitragePositionHolderMap.Values)
            {
                holder.ReSubETFArbitragePositionUpdate();
            }

            foreach (CCATSXueQiuPositionUpdateHolder holder in _XueQiuPortfolioUpdateHolderMap.Values)
            {
                holder.ReSubXueQiuPortfolioUpdate();
            }

            foreach (CCATSBizClientNotifyHolder holder in _ClientNotifyEventHolderMap.Values)
            {
                holder.ReSubClientNotify();
            }

            foreach (CCATSReviewInstructionHolder holder in _ReviewInstructionHolderMap.Values)
            {
                holder.ReSubReviewInstructions();
            }
        }
        #endregion
        /*
        *
        * bsTrdBankTransferAPI
        * 银证转账
        * */
        public Int64 BankTransfer(BankTransferReqField field, T_CatsBizNotify<string> pAnsCB, Int64 arg = 0)
        {
            // Same request flow as the trading calls. The result is a single string holding the
            // entrust number.
            BizBeforeExecCheck();
            //---reqfieldsheader
            CATSAPI.CATSAPI_Trade.CATSAPI_Prepare_BankTransfer(bizManager.GetHandle());
            //填充request
            bizManager.SetCatsAcct();
            // The field names on the request object, such as sBanlance, are used as they stand.
            // They map to the native parameter names given as strings.
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.sAcctType);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.sAcct);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "transferDirection", field.sTransDirection);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "balance", field.sBanlance);
            // Both passwords are set on the handle. The log line below lists only account type,
            // account, direction and balance, so the passwords do not appear in it.
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fundPassword", field.sFundPwd);
            CATSAPI.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "bankPassword", field.sBankPwd);

            Int64 nReqId = bizManager.GetNextSequence();
            CRetVal<string> retVal = new CRetVal<string>();
            retVal.nId = nReqId;
            // Starts as an empty string, which is what the caller receives when nRetCode is
            // nonzero.
            retVal.retVal = "";
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz BankTransfer({0}):sAcctType={1},sAcct={2},sTransDirection={3},sBanlance={4}", 
                retVal.nId, field.sAcctType, field.sAcct, field.sTransDirection, field.sBanlance));
            TS_Notify_t cb = (ptr) =>
            {

                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz BankTransfer({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                if (nRetCode == 0)
                {
                    // entrustNo is read straight after the fetch, with no GetNext call, unlike the
                    // row-based reads above.
                    CATSAPI.CATSAPI_Trade.CATSAPI_Fetch_BankTransferResult(bizManager.GetHandle());
                    CATSAPI.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "entrustNo", out retVal.retVal);
                }
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception err)
                {
                    CATSBizManager.CATSBiz_logerror(err.ToString());
                }

            };
            // arg is passed as a pointer value and also returned in retVal.arg. The id is returned
            // after the failure check.
            int ret = CATSAPI.CATSAPI_Trade.CATSAPI_Execute_BankTransfer(bizManager.GetHandle(), cb, new IntPtr(arg));
            if (ret != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

    }
}
