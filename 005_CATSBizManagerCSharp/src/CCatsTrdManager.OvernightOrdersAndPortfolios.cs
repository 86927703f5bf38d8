/*
 * Sends requests to the trading service through the one native handle that bizManager holds. The
 * requests cover overnight orders, convertible bond info, margin and collateral targets, common
 * portfolios and their components, futures-stock arbitrage deletion, ETF basket settings, manual
 * position adjustments and index lookups. Each method runs the same sequence on that handle:
 * BizBeforeExecCheck, a Prepare call, SetCatsAcct, SetParam or SetGroupParam for the inputs, then
 * an Execute call that is handed a notify delegate. The delegate holds a CRetVal built before
 * Execute; when it is invoked it reads the status with CATSAPI_GetLastError, on success fetches
 * the result and walks its rows with CATSAPI_GetNext, then passes that same CRetVal to the
 * caller's callback. Each method returns the id from GetNextSequence, and the callback carries the
 * same id in retVal.nId.
 */
using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    public partial class CCatsTrdManager : CATSBizBase
    {
        /// <summary>
        /// Sends one overnight order with the given operate type. The callback gets a CRetVal whose
        /// retVal stays 0, so nRetCode and sErrorMsg are the only outcome. Numeric fields go out
        /// through ToString, so a quantity of 100 is sent as the text "100".
        /// </summary>
        public long SetOvernightOrder(OvernightOrder overnightOrder, String sOperateType, T_CatsBizNotify<Int32> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            // Prepare comes first. The SetCatsAcct and SetParam calls that follow all target
            // bizManager.GetHandle(), the same handle that Execute is later called on, and every
            // method in this class repeats this order.
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_SetOvernightOrder(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // m_sAcctType and m_sAcctId go out under the keys "acctType" and "acct".
            // QueryOvernightOrder reads these same keys back into the same fields.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", overnightOrder.m_sAcctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", overnightOrder.m_sAcctId);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", overnightOrder.m_sSymbol);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradeSide", overnightOrder.m_sTradeSide);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "qty", overnightOrder.m_nQty.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "validDays", overnightOrder.m_nValidDays.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "serialNo", overnightOrder.m_nSerialNo.ToString());
            // operateType comes from the argument, not from the order object, so one
            // OvernightOrder can be sent with different operate types.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "operateType", sOperateType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "price", overnightOrder.m_dblPrice.ToString());

            // The request id is drawn after the parameters are set. It is stored in retVal.nId and
            // also returned, so the caller can match the later callback to this call.
            Int64 nReqId = bizManager.GetNextSequence();
            CRetVal <Int32> retVal = new CRetVal<Int32>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            // arg is copied into the result so the callback sees the caller's tag. The same value
            // is also passed to Execute as IntPtr user data.
            retVal.arg = arg;

            // The delegate ignores its pHandle argument and reads the status from
            // bizManager.GetHandle(). It fills only nRetCode and sErrorMsg, because this request
            // reads no result rows.
            CATSAPI_CSharp.TS_Notify_t pTradeNotify = (IntPtr pHandle) => {
                Int32 nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                // The caller's callback runs inside try/catch. An exception it throws is logged
                // through CATSBiz_logerror and does not leave the notify delegate.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            

            };
            // A nonzero return from Execute goes to BizAfterExecCheck with ExceptionLevel.Normal;
            // if that returns, nReqId is still returned. The explicit long-to-IntPtr cast of arg
            // throws OverflowException in a 32-bit process when arg is outside the Int32 range.
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_SetOvernightOrder(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;

        }


        /// <summary>
        /// Queries overnight orders filtered by account type, account and symbol, and delivers them
        /// as a list. sIsEnd is sent as "isEnd", and each returned row carries its own isEnd text
        /// in m_sIsEnd.
        /// </summary>
        public long QueryOvernightOrder(String sAcctType, String sAcctId, String sSymbol, String sIsEnd,
                                        T_CatsBizNotify<List<OvernightOrder>> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_QueryOvernightOrder(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", sAcctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", sAcctId);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", sSymbol);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "isEnd", sIsEnd);

            Int64 nReqId = bizManager.GetNextSequence();
            // The list is created before Execute and captured by the delegate, so the callback
            // receives exactly the rows added there. On a nonzero status it is delivered empty,
            // not null.
            List<OvernightOrder> respField = new List<OvernightOrder>();
            CRetVal<List<OvernightOrder>> retVal = new CRetVal<List<OvernightOrder>>();
            retVal.nId = nReqId;
            retVal.retVal = respField;
            retVal.arg = arg;

            CATSAPI_CSharp.TS_Notify_t pTradeNotify = (IntPtr pHandle) =>
            {
                Int32 nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                // Rows are read only when GetLastError reports 0. Otherwise the code and message
                // pass straight to the callback.
                if (nRetCode == 0)
                {
                    // Fetch selects the query result on the handle. The loop then calls GetNext
                    // until it returns nonzero, adding one OvernightOrder per row, so a result
                    // with no rows gives an empty list.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_QueryOvernightOrderResult(bizManager.GetHandle());

                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // A new object is created for each row. Reusing one instance would make
                        // every list entry point to the last row's values.
                        OvernightOrder item = new OvernightOrder();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out item.m_sAcctType);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out item.m_sAcctId);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out item.m_sSymbol);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "tradeSide", out item.m_sTradeSide);
                        // The server field "qty" maps to m_nQty.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "qty", ref item.m_nQty);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "serialNo", ref item.m_nSerialNo);
                        // price is read as a float field into m_dblPrice, the same member that
                        // SetOvernightOrder sends as text.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "price", ref item.m_dblPrice);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "validDays", ref item.m_nValidDays);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isEnd", out item.m_sIsEnd);
                        
                        respField.Add(item);

                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_QueryOvernightOrder(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;

        }


        /// <summary>
        /// Looks up convertible bond data by bond symbol and returns one ConvertibleBondInfo per
        /// row. Unlike most methods here, arg has no default value and must be passed.
        /// </summary>
        public long QueryConvertibleBondInfo(String sCBSymbol,                                            
                                            T_CatsBizNotify<List<ConvertibleBondInfo>> pAnsCB, long arg)  
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_QueryConvertibleBond(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "cbSymbol", sCBSymbol);

            Int64 nReqId = bizManager.GetNextSequence();
            List<ConvertibleBondInfo> respField = new List<ConvertibleBondInfo>();
            CRetVal<List<ConvertibleBondInfo>> retVal = new CRetVal<List<ConvertibleBondInfo>>();
            retVal.nId = nReqId;
            retVal.retVal = respField;
            retVal.arg = arg;

            CATSAPI_CSharp.TS_Notify_t pTradeNotify = (IntPtr pHandle) =>
            {
                Int32 nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                if (nRetCode == 0)
                {
                    // On success the bond result is fetched and walked with GetNext until it
                    // returns nonzero; on a nonzero status the list stays empty.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_QueryConvertibleBondResult(bizManager.GetHandle());

                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        ConvertibleBondInfo item = new ConvertibleBondInfo();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "cbSymbol", out item.m_sCbSymbol);
                        // The server's "stockSymbol" field fills m_sUsSymbol, and "cbSymbol" fills
                        // m_sCbSymbol.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stockSymbol", out item.m_sUsSymbol);
                        // price and parValue are kept as the server's text. Only conversionPrice
                        // is converted, read as a float into m_dblConversionPrice.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "price", out item.m_sPrice);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "parValue", out item.m_sParValue);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "conversionPrice", ref item.m_dblConversionPrice);

                        respField.Add(item);

                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_QueryConvertibleBond(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        /**
         * 查询两融标的证券
         */
        public long QueryMarginTarget(QueryMarginTargetReq req, T_CatsBizNotify<QueryMarginTargetRsp> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_QueryMarginTarget(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // req.symbol is sent under the key "commodityCode", the same key QueryAssureTarget
            // uses for its symbol filter.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", req.acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", req.acct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "commodityCode", req.symbol);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "positionStr", req.positionStr);
            // positionStr and requestNum are passed from req unchanged, with requestNum turned
            // into text by ToString.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "requestNum", req.requestNum.ToString());

            Int64 nReqId = bizManager.GetNextSequence();
            CRetVal<QueryMarginTargetRsp> retVal = new CRetVal<QueryMarginTargetRsp>();
            // retVal.retVal starts as a new QueryMarginTargetRsp rather than a list, and the whole
            // retVal is handed to the handler object below.
            retVal.nId = nReqId; retVal.retVal = new QueryMarginTargetRsp(); retVal.arg = arg;

            // The request is logged with its id and a dump of req before Execute, so the line
            // appears even when Execute returns nonzero.
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz QueryMarginTarget({0}):{1}", retVal.nId, CATSBizBase.DumpObjectSimple(req)));
            // The answer is read by QueryMarginTargetHandler: the cursor set, then the MarginTarget rows.
            CATSAPI_CSharp.TS_Notify_t pTradeNotify = new QueryMarginTargetHandler { kind = this, rspRetVal = retVal, rspCB = pAnsCB }.OnAnswer;
            // The delegate passed here is the handler's OnAnswer. It is bound to an object that
            // holds this manager, retVal and pAnsCB, so the work done on the answer lives in
            // QueryMarginTargetHandler and not in this method.
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_QueryMarginTarget(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        /// <summary>
        /// Queries collateral targets for an account and symbol. Each row yields a symbol and a
        /// ratio taken from "mortgageRatio".
        /// </summary>
        public long QueryAssureTarget(String sAcctType, String sAcct, String sSymbol, T_CatsBizNotify<List<AssureTarget>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_QueryAssureTarget(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", sAcctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", sAcct);
            // The symbol filter goes out as "commodityCode", even though each row reports its
            // symbol under "symbol".
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "commodityCode", sSymbol);
            Int64 nReqId = bizManager.GetNextSequence();
            List<AssureTarget> respField = new List<AssureTarget>();
            CRetVal<List<AssureTarget>> retVal = new CRetVal<List<AssureTarget>>();
            retVal.nId = nReqId; retVal.retVal = respField; retVal.arg = arg;

            CATSAPI_CSharp.TS_Notify_t pTradeNotify = (IntPtr pHandle) =>
            {
                Int32 nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                if (nRetCode == 0)
                {
                    // On success the result is fetched, and its "count" field is read before the
                    // row loop starts.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_QueryAssureTargetResult(bizManager.GetHandle());
                    String value;
                    // Int32.Parse throws if "count" is missing or not an integer. That happens
                    // inside the delegate and outside the try block, so pAnsCB is not called for
                    // that answer.
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "count", out value);
                    Int32 count = Int32.Parse(value);
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        AssureTarget item = new AssureTarget();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out item.m_sSymbol);
                        // value is reused for each row's "mortgageRatio" text, which Double.Parse
                        // turns into m_dblAssureRatio using the current culture. Text that does
                        // not parse throws before the callback is reached.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "mortgageRatio", out value);
                        item.m_dblAssureRatio = Double.Parse(value);
                        respField.Add(item);

                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_QueryAssureTarget(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        /**
         * 查询组合信息
         */
        public long QueryCommonPortfolio(String sPortfolioType, String sPortfolioId, T_CatsBizNotify<List<CommonPortfolio>> pAnsCB, long arg)
        {
            // Queries common portfolios by type and id, returning one CommonPortfolio per row with
            // its header fields only.
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_QueryCommonPortfolio(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioType", sPortfolioType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", sPortfolioId);

            Int64 nReqId = bizManager.GetNextSequence();
            List<CommonPortfolio> respField = new List<CommonPortfolio>();
            CRetVal<List<CommonPortfolio>> retVal = new CRetVal<List<CommonPortfolio>>();
            retVal.nId = nReqId; retVal.retVal = respField; retVal.arg = arg;

            CATSAPI_CSharp.TS_Notify_t pTradeNotify = (IntPtr pHandle) =>
            {
                Int32 nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                if (nRetCode == 0)
                {
                    // As in QueryAssureTarget, "count" must parse as an integer or Int32.Parse
                    // throws before pAnsCB runs. The rows themselves are still walked with
                    // GetNext, not by that count.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_QueryCommonPortfolioResult(bizManager.GetHandle());
                    String value;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "count", out value);
                    Int32 count = Int32.Parse(value);
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CommonPortfolio item = new CommonPortfolio();
                        // Each row fills the five string fields of a new CommonPortfolio. This
                        // method sets no components; QueryCommonComponent returns those
                        // separately.
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "portfolioType", out item.sPortfolioType);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "portfolioId", out item.sPortfolioId);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "portfolioName", out item.sPortfolioName);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "extraParam", out item.sExtraParam);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remark", out item.sRemark);
                        respField.Add(item);

                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_QueryCommonPortfolio(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }


        /// <summary>
        /// Lists the components of a portfolio as CommonComponet rows. The arguments come in
        /// portfolio-then-symbol order, while SetParam sends symbol first; the keys, not the order,
        /// identify them.
        /// </summary>
        public long QueryCommonComponent(String sPortfolioId, String sSymbol, T_CatsBizNotify<List<CommonComponet>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_QueryCommonComponent(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", sSymbol);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", sPortfolioId);

            Int64 nReqId = bizManager.GetNextSequence();
            List<CommonComponet> respField = new List<CommonComponet>();
            CRetVal<List<CommonComponet>> retVal = new CRetVal<List<CommonComponet>>();
            retVal.nId = nReqId;
            retVal.retVal = respField;
            retVal.arg = arg;

            CATSAPI_CSharp.TS_Notify_t pTradeNotify = (IntPtr pHandle) =>
            {
                Int32 nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                if (nRetCode == 0)
                {
                    // On success the component result is fetched and each GetNext row becomes one
                    // entry with portfolioId, symbol, extraParam and remark.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_QueryCommonComponentResult(bizManager.GetHandle());

                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CommonComponet item = new CommonComponet();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "portfolioId", out item.sPortfolioId);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out item.sSymbol);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "extraParam", out item.sExtraParam);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remark", out item.sRemark);

                        respField.Add(item);
                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_QueryCommonComponent(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        /*
        保存组合信息
        */

        public long SaveCommonPortfolio(CommonPortfolio portfolio, T_CatsBizNotify<String> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_SaveCommonPortfolio(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // The five portfolio header fields are sent as plain parameters, and the components
            // follow as group parameters.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", portfolio.sPortfolioId);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioType", portfolio.sPortfolioType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioName", portfolio.sPortfolioName);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "extraParam", portfolio.sExtraParam);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "remark", portfolio.sRemark);

            // Each component becomes one group parameter string, and an empty list sends the
            // header alone. A null v_Components makes the foreach throw NullReferenceException
            // before Execute is called.
            foreach (CommonComponet item in portfolio.v_Components)
            {
                // portfolioId is taken from the portfolio, not the component, so every entry
                // carries the parent's id. For id P1 and a component with symbol S, extraParam E
                // and remark R the string is "portfolioId=P1;symbol=S;extraParam=E;remark=R".
                String sGroupParam = String.Format("portfolioId={0};symbol={1};extraParam={2};remark={3}",
                                                    portfolio.sPortfolioId,
                                                    item.sSymbol,
                                                    item.sExtraParam,
                                                    item.sRemark);
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sGroupParam);
            }
            Int64 nReqId = bizManager.GetNextSequence();
            // retVal.retVal is not assigned here. On success the delegate fills it with the
            // "portfolioId" the result reports.
            CRetVal<String> retVal = new CRetVal<String>();
            retVal.nId = nReqId;
            retVal.arg = arg;

            CATSAPI_CSharp.TS_Notify_t pTradeNotify = (IntPtr pHandle) =>
            {
                Int32 nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                if (nRetCode == 0)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_SaveCommonPortfolioResult(bizManager.GetHandle());
                    // The id is read straight into retVal.retVal through out. On a nonzero status
                    // this read is skipped, and retVal.retVal keeps whatever a new CRetVal<String>
                    // holds.
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "portfolioId", out retVal.retVal);
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_SaveCommonPortfolio(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }


        /*
        删除组合
        */
        public long DeleteCommonPortfolio(String sPortfolioType, String sPortfolioId, T_CatsBizNotify<Int32> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_DeleteCommonPortfolio(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioType", sPortfolioType);
            // Type and id together select the portfolio to delete.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", sPortfolioId);

            Int64 nReqId = bizManager.GetNextSequence();
            CRetVal<Int32> retVal = new CRetVal<Int32>();
            retVal.nId = nReqId;
            // retVal.retVal is fixed at 0, so nRetCode and sErrorMsg are the callback's only
            // outcome.
            retVal.retVal = 0;
            retVal.arg = arg;

            CATSAPI_CSharp.TS_Notify_t pTradeNotify = (IntPtr pHandle) =>
            {
                Int32 nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_DeleteCommonPortfolio(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        /// <summary>
        /// Deletes futures-stock arbitrage entries by id, sending each id as its own group
        /// parameter "value=&lt;id&gt;". Ids A and B become "value=A" and "value=B"; an empty list
        /// sends no group parameter at all.
        /// </summary>
        public long DeleteFutureStockArbitrage(List<String> arbitrageIdList, T_CatsBizNotify<Int32> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_DeleteFutureStockArbitrage(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            foreach (String id in arbitrageIdList)
            {
                String sGroupParam = String.Format("value={0}", id);
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sGroupParam);
            }
            Int64 nReqId = bizManager.GetNextSequence();

            CRetVal<Int32> retVal = new CRetVal<Int32>();
            retVal.nId = nReqId;
            retVal.arg = arg;

            CATSAPI_CSharp.TS_Notify_t pTradeNotify = (IntPtr pHandle) =>
            {
                Int32 nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                if (nRetCode == 0)
                {
                    // Fetch is called on success, but no field is read afterwards. The callback
                    // learns the outcome only from nRetCode and sErrorMsg.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_DeleteFutureStockArbitrageResult(bizManager.GetHandle());
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_DeleteFutureStockArbitrage(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }




        /*查询ETF篮子参数*/
        public long QueryETFPremiumBasketInfo(String etfSymbol, T_CatsBizNotify<List<ETFPremiumBasketInfo>> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_QueryETFPremiumBasketInfo(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // Only the ETF symbol is sent, and each returned row is one basket component.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "etfSymbol", etfSymbol);

            Int64 nReqId = bizManager.GetNextSequence();
            List<ETFPremiumBasketInfo> respField = new List<ETFPremiumBasketInfo>();
            CRetVal<List<ETFPremiumBasketInfo>> retVal = new CRetVal<List<ETFPremiumBasketInfo>>();
            retVal.nId = nReqId;
            retVal.retVal = respField;
            retVal.arg = arg;

            CATSAPI_CSharp.TS_Notify_t pTradeNotify = (IntPtr pHandle) =>
            {
                Int32 nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                if (nRetCode == 0)
                {
                    // On success the basket result is fetched and read row by row until GetNext
                    // returns nonzero.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_QueryETFPremiumBasketInfoResult(bizManager.GetHandle());

                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        ETFPremiumBasketInfo item = new ETFPremiumBasketInfo();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out item.sSymbol);
                        String isCashSubstitute, isUseBalance;
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isCashSubstitute", out isCashSubstitute);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isUseBalance", out isUseBalance);

                        // A flag is true only for the exact lowercase text "true"; "True", "1", an
                        // empty string or null all give false. SetETFPremiumBasketInfo writes the
                        // same lowercase form, so values saved there read back unchanged.
                        item.bIsCashSubstitute = isCashSubstitute == "true" ? true : false;
                        item.bIsUseBalance = isUseBalance == "true" ? true : false;

                        respField.Add(item);

                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_QueryETFPremiumBasketInfo(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }


        /*设置ETF篮子参数*/
        public long SetETFPremiumBasketInfo(String etfSymbol, List<ETFPremiumBasketInfo> components, T_CatsBizNotify<String> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_SetETFPremiumBasketInfo(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // etfSymbol is the only plain parameter. Every component goes in as a group parameter.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "etfSymbol", etfSymbol);
            // Booleans are spelled lowercase "true" or "false" to match what
            // QueryETFPremiumBasketInfo compares against. For symbol S with cash substitute on and
            // balance off, the string is "symbol=S;isCashSubstitute=true;isUseBalance=false".
            foreach (ETFPremiumBasketInfo item in components)
            {
                String sGroupParam = String.Format("symbol={0};isCashSubstitute={1};isUseBalance={2}",
                                                    item.sSymbol,
                                                    item.bIsCashSubstitute ? "true" : "false",
                                                    item.bIsUseBalance ? "true" : "false");
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sGroupParam);
            }
            Int64 nReqId = bizManager.GetNextSequence();
            CRetVal<String> retVal = new CRetVal<String>();
            retVal.nId = nReqId;
            retVal.arg = arg;

            // The request is logged with its id and ETF symbol, then each component on its own
            // line numbered from 1. All of this happens before Execute, so the list is walked
            // twice, once to send and once to log.
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz SetETFPremiumBasketInfo({0}):{1}",
                                        retVal.nId, etfSymbol));
            int i = 1;
            foreach (ETFPremiumBasketInfo item in components)
            {
                CATSBizManager.CATSBiz_loginfo(String.Format("{0}. {1}",
                                            i++,
                                            CATSBizBase.DumpObjectSimple(item)));
            }
            CATSAPI_CSharp.TS_Notify_t pTradeNotify = (IntPtr pHandle) =>
            {
                Int32 nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                // The delegate logs the id with the code and message before handing retVal to
                // pAnsCB. nReqId is captured from the method, so it matches retVal.nId.
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz SetETFPremiumBasketInfo({0}) CB {1},{2}",
                                                nReqId, nRetCode, sErrorMsg));
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_SetETFPremiumBasketInfo(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        /*手工调仓供lasCash使用*/
        public long AdjustPMSPositionByManualOrder(PMSPortfolioAdjustment portfolio, T_CatsBizNotify<String> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_AdjustPMSPositionByManualOrder(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            // The portfolio id is sent twice, once as "portfolioId" and again inside the
            // "portfolioInfo." keys.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", portfolio.sPortfolioId);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioInfo.portfolioId", portfolio.sPortfolioId);
            // catsAcct is taken from bizManager.g_CatsAcct, not from the portfolio, so it is
            // whatever account the manager holds at call time.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioInfo.catsAcct", bizManager.g_CatsAcct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioInfo.algoId", portfolio.sAlgoId);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioInfo.algoInstanceId", portfolio.sAlgoInstanceId);
            // bDeleted is spelled lowercase "true" or "false", and sCreateAt is passed as the
            // caller's text unchanged.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioInfo.deleted", portfolio.bDeleted ? "true" : "false");
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioInfo.portfolioName", portfolio.sPortfolioName);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioInfo.createAt", portfolio.sCreateAt);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioInfo.remark", portfolio.sRemark);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioInfo.extraParam", portfolio.sExtraParam);

            // Each adjustment becomes one group parameter with dotted positionKey fields, and an
            // empty list sends none. qty and price are formatted by String.Format, so nQty 100 and
            // dblPrice 10.5 give "qty=100;price=10.5" under a culture that uses a period as the
            // decimal mark.
            foreach (PMSPortfolioAdjustmentInfo item in portfolio.adjustments)
            {
                String sGroupParam = String.Format("positionKey.acctType={0};positionKey.acct={1};positionKey.symbol={2};side={3};qty={4};price={5}",
                                                    item.sAcctType,
                                                    item.sAcct,
                                                    item.sSymbol,
                                                    item.sSide,
                                                    item.nQty,
                                                    item.dblPrice);
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sGroupParam);
            }
            Int64 nReqId = bizManager.GetNextSequence();
            CRetVal<String> retVal = new CRetVal<String>();
            retVal.nId = nReqId;
            retVal.arg = arg;

            CATSAPI_CSharp.TS_Notify_t pTradeNotify = (IntPtr pHandle) =>
            {
                Int32 nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                // retVal.retVal is never assigned for this request. The callback reports only
                // nRetCode and sErrorMsg.
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_AdjustPMSPositionByManualOrder(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }

        /*
         * 查询指数基本信息
         */
        public long IndexInfoQuery(String indexCode, T_CatsBizNotify<List<IndexInfo>> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_IndexInfoQuery(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // Only the index code is sent as a filter.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "indexCode", indexCode);

            Int64 nReqId = bizManager.GetNextSequence();
            List<IndexInfo> respField = new List<IndexInfo>();
            CRetVal<List<IndexInfo>> retVal = new CRetVal<List<IndexInfo>>();
            retVal.nId = nReqId;
            retVal.retVal = respField;
            retVal.arg = arg;

            CATSAPI_CSharp.TS_Notify_t pTradeNotify = (IntPtr pHandle) =>
            {
                Int32 nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                if (nRetCode == 0)
                {
                    // On success each GetNext row becomes one IndexInfo with its code and name. On
                    // a nonzero status the list reaches the callback empty.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_IndexInfoQueryResult(bizManager.GetHandle());

                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        IndexInfo item = new IndexInfo();
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "indexCode", out item.sIndexCode);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "indexName", out item.sIndexName);

                        respField.Add(item);

                    }
                }

                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_IndexInfoQuery(bizManager.GetHandle(), pTradeNotify, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }
    }
}
