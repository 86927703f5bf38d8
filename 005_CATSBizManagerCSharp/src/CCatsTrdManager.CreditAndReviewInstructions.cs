/*
 * Sends credit-trading queries, a collateral transfer, a position refresh, a login verification
 * and review-instruction confirmations through the CATS API handle owned by bizManager, and keeps
 * review-instruction and risk-control subscriptions. Most request methods follow one sequence:
 * BizBeforeExecCheck, a Prepare call, SetCatsAcct and the request parameters, a CRetVal with a new
 * sequence id, a log line, then Execute with a callback. That callback reads the handle's last
 * error, reads result rows only when the code is 0, and then passes the CRetVal to pAnsCB.
 * Review-instruction and risk-control updates given to the two UpdateWhen methods reach
 * subscribers through two events, and a handler already on an event is not added again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSAPI_CSharp;
using System.Collections.Concurrent;

namespace CATSBizManager_CSharp
{
    public partial class CCatsTrdManager
        : CATSBizBase
    {
        /// <summary>
        /// 风控事件相关
        /// </summary>
        private CCATSRiskControlEventHolder _RiskControlEventHolder = null;
        /// <summary>
        /// 复核指令相关
        /// </summary>
        private Dictionary<string, ReviewInstruction> _ReviewInstructions = new Dictionary<string, ReviewInstruction>();
        /// <summary>
        /// Lock object for SubReviewInstrucion: it guards both the holder map below and adding
        /// handlers to _ReviewInstructionUpdateEvent. The _ReviewInstructions cache does not use
        /// it; that dictionary is locked on itself.
        /// </summary>
        private object _ReviewInstructionMutex = new object();
        /// <summary>
        /// One holder per account, keyed by acctType + "_" + acct. For example, acctType "S" and
        /// acct "1001" give the key "S_1001". A holder is created on the first subscription for its
        /// key and is never removed in this class.
        /// </summary>
        private Dictionary<string, CCATSReviewInstructionHolder> _ReviewInstructionHolderMap = new Dictionary<string, CCATSReviewInstructionHolder>();

        /// <summary>
        /// 担保物划转流水查询  
        /// </summary>
        /// <param name="data"></param>
        /// <param name="pAnsCB"></param>
        public void AgreeMarginReturnTodayQuery(AgreeMarginReturnTodayQueryReq data, T_CatsBizNotify<List<AgreeMarginReturnTodayQueryRsp>> pAnsCB)
        {
            // Runs before anything is written to the handle. Its counterpart BizAfterExecCheck is
            // called at the end, and only when Execute returns a nonzero value.
            BizBeforeExecCheck();

            // Prepare comes before every parameter call. Every request method here keeps the order
            // Prepare, then SetCatsAcct and the parameters, then Execute, all on the same
            // bizManager handle.
            CATSAPI_Trade.CATSAPI_Prepare_AgreeMarginReturnTodayQuery(bizManager.GetHandle());

            // SetCatsAcct is called right after Prepare and before the request's own parameters,
            // in every request method in this class.
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", data.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", data.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "creditType", data.creditType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", data.symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "positionStr", data.positionStr);
            // CATSAPI_SetParam takes strings only, so the numeric requestNum is passed as its
            // decimal text. For example, 50 becomes "50".
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "requestNum", data.requestNum.ToString());

            CRetVal<List<AgreeMarginReturnTodayQueryRsp>> retVal = new CRetVal<List<AgreeMarginReturnTodayQueryRsp>>();
            retVal.retVal = new List<AgreeMarginReturnTodayQueryRsp>();
            // The sequence number appears in both the request log line and the callback log line.
            // It is also returned to the caller inside retVal, so a response can be matched to its
            // request.
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginReturnTodayQuery({0}):{1}",
                retVal.nId,
                CATSBizBase.DumpObjectSimple(data)));

            // The anonymous delegate captures retVal and pAnsCB, so the object built here is the
            // one filled and delivered when the API invokes the callback. IntPtr.Zero is the
            // callback argument, and the delegate ignores its IntPtr parameter.
            if (CATSAPI_Trade.CATSAPI_Execute_AgreeMarginReturnTodayQuery(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                // The request's outcome is read from the handle's last error inside the callback.
                // A code of 0 is the only case in which result rows are read.
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                // Code and message are stored before any rows are read. If the request fails,
                // pAnsCB still gets the error together with an empty list rather than null.
                retVal.nRetCode  = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginReturnTodayQuery({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    // FetchResult selects the result rows on the handle. GetNext returns 0 while a
                    // current row exists, and each pass turns that row into one response object. A
                    // result with no rows leaves the list empty.
                    CATSAPI_Trade.CATSAPI_FetchResult_AgreeMarginReturnTodayQuery(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // A new object is created for every row, so list entries never share
                        // state.
                        AgreeMarginReturnTodayQueryRsp rsp = new AgreeMarginReturnTodayQueryRsp();

						// GetRSString, GetRSDouble and GetRSInt32 read a named column of the
						// current row. The numeric readers are given 0.0 or 0 as their default
						// value.
						rsp.initDate = GetRSString(bizManager, "initDate");
						rsp.allotNo = GetRSString(bizManager, "allotNo");
						rsp.branchNo = GetRSString(bizManager, "branchNo");
						rsp.clientId = GetRSString(bizManager, "clientId");
						rsp.fundAccount = GetRSString(bizManager, "fundAccount");
						rsp.promiseType = GetRSString(bizManager, "promiseType");
						rsp.creditType = GetRSString(bizManager, "creditType");
						rsp.moneyType = GetRSString(bizManager, "moneyType");
						rsp.exchange = GetRSString(bizManager, "exchange");
						rsp.stockCode = GetRSString(bizManager, "stockCode");
						rsp.confirmAmount = GetRSDouble(bizManager, "confirmAmount", 0.0);
						rsp.confirmPrice = GetRSDouble(bizManager, "confirmPrice", 0.0);
						rsp.confirmBalance = GetRSDouble(bizManager, "confirmBalance", 0.0);
						rsp.beginDate = GetRSString(bizManager, "beginDate");
						rsp.compactTerm = GetRSString(bizManager, "compactTerm");
						// physicalDays and postponeTimes are read as integers, while compactTerm
						// is kept as a string here. AgreeMarginDateEndQuery reads compactTerm as
						// an integer.
						rsp.physicalDays = GetRSInt32(bizManager, "physicalDays", 0);
						rsp.endDate = GetRSString(bizManager, "endDate");
						rsp.subEndDate = GetRSString(bizManager, "subEndDate");
						rsp.fareRatio = GetRSDouble(bizManager, "fareRatio", 0.0);
						rsp.subFareRatio = GetRSDouble(bizManager, "subFareRatio", 0.0);
						rsp.fineRatio = GetRSDouble(bizManager, "fineRatio", 0.0);
						rsp.promiseFare = GetRSDouble(bizManager, "promiseFare", 0.0);
						rsp.repaidFare = GetRSDouble(bizManager, "repaidFare", 0.0);
						rsp.fineIntegral = GetRSDouble(bizManager, "fineIntegral", 0.0);
						rsp.fineDate = GetRSString(bizManager, "fineDate");
						rsp.fineFare1 = GetRSDouble(bizManager, "fineFare1", 0.0);
						rsp.fineFare2 = GetRSDouble(bizManager, "fineFare2", 0.0);
						rsp.repaidFindFare = GetRSDouble(bizManager, "repaidFindFare", 0.0);
						rsp.postponeFlag = GetRSString(bizManager, "postponeFlag");
						rsp.postponeTimes = GetRSInt32(bizManager, "postponeTimes", 0);
						rsp.frozenAmount = GetRSDouble(bizManager, "frozenAmount", 0.0);
						rsp.frozenBalance = GetRSDouble(bizManager, "frozenBalance", 0.0);
						rsp.recoupAmount = GetRSDouble(bizManager, "recoupAmount", 0.0);
						rsp.recoupBalance = GetRSDouble(bizManager, "recoupBalance", 0.0);
						rsp.recoupOtherBalance = GetRSDouble(bizManager, "recoupOtherBalance", 0.0);
						rsp.repaidAmount = GetRSDouble(bizManager, "repaidAmount", 0.0);
						rsp.repaidBalance = GetRSDouble(bizManager, "repaidBalance", 0.0);
						rsp.status = GetRSString(bizManager, "status");
						rsp.remark = GetRSString(bizManager, "remark");
						rsp.oriAllotNo = GetRSString(bizManager, "oriAllotNo");
						rsp.type = GetRSString(bizManager, "type");

                        // Rows are appended in the order GetNext returns them, so the list keeps
                        // the server's order.
                        retVal.retVal.Add(rsp);
                    }
                }

                // pAnsCB is wrapped so that an exception thrown by the caller's handler is logged
                // through CATSBiz_logerror and does not propagate out of the API callback. The
                // handler is called on success and on failure alike.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                // Execute's return value decides this call: nonzero leads to BizAfterExecCheck,
                // zero skips it. In both cases the method returns without a value, and results
                // arrive only through pAnsCB.
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// 融资融券合约起始终止日期范围查询
        /// </summary>
        /// <param name="data"></param>
        /// <param name="pAnsCB"></param>
        public void AgreeMarginDateEndQuery(AgreeMarginDateEndQueryReq data, T_CatsBizNotify<List<AgreeMarginDateEndQueryRsp>> pAnsCB)
        {
            // Same request and callback pattern as AgreeMarginReturnTodayQuery, with type sent
            // instead of symbol and a three-column result.
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_AgreeMarginDateEndQuery(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", data.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", data.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "creditType", data.creditType);
            // The parameter list matches AgreeMarginReturnTodayQuery except that type replaces
            // symbol.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", data.type);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "positionStr", data.positionStr);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "requestNum", data.requestNum.ToString());

            CRetVal<List<AgreeMarginDateEndQueryRsp>> retVal = new CRetVal<List<AgreeMarginDateEndQueryRsp>>();
            retVal.retVal = new List<AgreeMarginDateEndQueryRsp>();
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginDateEndQuery({0}):{1}",
                retVal.nId,
                CATSBizBase.DumpObjectSimple(data)));

            if (CATSAPI_Trade.CATSAPI_Execute_AgreeMarginDateEndQuery(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginDateEndQuery({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    CATSAPI_Trade.CATSAPI_FetchResult_AgreeMarginDateEndQuery(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        AgreeMarginDateEndQueryRsp rsp = new AgreeMarginDateEndQueryRsp();

						rsp.creditType = GetRSString(bizManager, "creditType");
						rsp.type = GetRSString(bizManager, "type");
						// Read as an integer here, with 0 as the default, unlike the string
						// compactTerm in AgreeMarginReturnTodayQuery.
						rsp.compactTerm = GetRSInt32(bizManager, "compactTerm", 0);

                        retVal.retVal.Add(rsp);
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// 担保品划转
        /// </summary>
        /// <param name="req"></param>
        /// <param name="pAnsCB"></param>
        public void AssureSecurityTransfer(AssureSecurityTransferReq req, T_CatsBizNotify<AssureSecurityTransferRsp> pAnsCB)
        {
            // A null request returns at once: no checks run, nothing is logged, and pAnsCB is
            // never called, so the caller gets no answer at all.
            if (req == null)
            {
                return;
            }

            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_AssureSecurityTransfer(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            // The transfer parameters come from req through SetParam rather than named SetParam
            // calls, so the request object's contents decide what is sent.
            SetParam(req);

            CRetVal<AssureSecurityTransferRsp> retVal = new CRetVal<AssureSecurityTransferRsp>();
            // The response object is created before Execute. If no row comes back, the caller
            // receives it in its default-constructed state.
            retVal.retVal = new AssureSecurityTransferRsp();
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AssureSecurityTransfer({0}):{1}",
                retVal.nId,
                CATSBizBase.DumpObjectSimple(req)));

            if (CATSAPI_Trade.CATSAPI_Execute_AssureSecurityTransfer(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AssureSecurityTransfer({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_AssureSecurityTransferResult(bizManager.GetHandle());
                    // Only the first row is read, and FillResponse copies its columns into the
                    // preallocated response. Any further rows are ignored.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        FillResponse(retVal.retVal);
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// 查询信用的当前合约
        /// </summary>
        /// <param name="req"></param>
        /// <param name="pAnsCB"></param>
        public void QueryCreditCompact(QueryCreditCompactReq req, T_CatsBizNotify<QueryCreditCompactRsp> pAnsCB)
        {
            BizBeforeExecCheck();

            // QueryCreditCompact uses the CurrentCompact API calls, while QueryCreditCompact2 uses
            // the CurrentCompact2 calls. Both return QueryCreditCompactRsp.
            CATSAPI_Trade.CATSAPI_Prepare_QueryCreditCurrentCompact(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            SetParam(req);

            CRetVal<QueryCreditCompactRsp> retVal = new CRetVal<QueryCreditCompactRsp>();
            retVal.retVal = new QueryCreditCompactRsp();
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditCompact({0}):{1}",
                retVal.nId,
                CATSBizBase.DumpObjectSimple(req)));

            if (CATSAPI_Trade.CATSAPI_Execute_QueryCreditCurrentCompact(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditCompact({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    // The paging cursor comes first, then the compact rows.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditCurrentCompactResult(bizManager.GetHandle());
                    // The first result set is expected to hold one row carrying positionStr, the
                    // paging cursor. If that row is missing, positionStr keeps the value from
                    // construction.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        retVal.retVal.positionStr = GetRSString(bizManager, "positionStr");
                    }
                    // Switches the handle to the second result set, the compact rows, before the
                    // GetNext loop. This has to happen after the cursor row is read, because both
                    // reads go through the same handle.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditCurrentCompactResult_CreditCurrentCompact(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var c = new CreditCompact();
                        // Integer and float fields are written through ref into the CreditCompact
                        // fields, and string fields through out. Snake_case column names are used
                        // here, unlike the camelCase names in the other queries.
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "open_date", ref c.m_nOpen_date);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "compact_id", out c.m_strCompact_id);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "client_id", out c.m_strClient_id);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "fund_account", out c.m_strFund_account);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "money_type", out c.m_strMoney_type);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "exchange_type", out c.m_strExchange_type);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stock_account", out c.m_strStock_account);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stock_code", out c.m_strStock_code);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "crdt_ratio", ref c.m_dblCrdt_ratio);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "entrust_no", ref c.m_nEntrust_no);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "entrust_price", ref c.m_dblEntrust_price);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "entrust_amount", ref c.m_dblEntrust_amount);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "business_amount", ref c.m_dblBusiness_amount);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "business_balance", ref c.m_dblBusiness_balance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "business_fare", ref c.m_dblBusiness_fare);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "compact_type", out c.m_strCompact_type);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "compact_status", out c.m_strCompact_status);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "real_compact_balance", ref c.m_dblReal_compact_balance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "real_compact_amount", ref c.m_dblReal_compact_amount);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "real_compact_fare", ref c.m_dblReal_compact_fare);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "real_compact_interest", ref c.m_dblReal_compact_interest);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "repaid_interest", ref c.m_dblRepaid_interest);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "repaid_amount", ref c.m_dblRepaid_amount);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "repaid_balance", ref c.m_dblRepaid_balance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "compact_interest", ref c.m_dblCompact_interest);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "used_bail_balance", ref c.m_dblUsed_bail_balance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "year_rate", ref c.m_dblYear_rate);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "ret_end_date", ref c.m_nRet_end_date);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "date_clear", ref c.m_nDate_clear);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "compact_postpone_status", out c.m_compact_postpone_status);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "compact_source", out c.m_strCompact_source);
                        // Rows are stored by compact id, so two rows with the same compact_id
                        // leave only the later one in m_Compacts. For example, three rows with ids
                        // A, B, A give two entries, and A holds the third row.
                        retVal.retVal.m_Compacts[c.m_strCompact_id] = c;
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// 查询信用持仓
        /// </summary>
        /// <param name="req"></param>
        /// <param name="pAnsCB"></param>
        public void QueryCreditEnsloSecuQty(QueryCreditEnsloSecuQtyReq req, T_CatsBizNotify<QueryCreditEnsloSecuQtyRsp> pAnsCB)
        {
            BizBeforeExecCheck();

            // Same two-set reading as QueryCreditCompact: the paging cursor first, then the
            // quantity rows.
            CATSAPI_Trade.CATSAPI_Prepare_QueryCreditEnsloSecuQty(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            SetParam(req);

            CRetVal<QueryCreditEnsloSecuQtyRsp> retVal = new CRetVal<QueryCreditEnsloSecuQtyRsp>();
            retVal.retVal = new QueryCreditEnsloSecuQtyRsp();
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditEnsloSecuQty({0}):{1}",
                retVal.nId,
                CATSBizBase.DumpObjectSimple(req)));

            if (CATSAPI_Trade.CATSAPI_Execute_QueryCreditEnsloSecuQty(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditEnsloSecuQty({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    // The paging cursor comes first, then the quantity rows.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditEnsloSecuQtyResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        retVal.retVal.positionStr = GetRSString(bizManager, "positionStr");
                    }
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditEnsloSecuQtyResult_Items(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var c = new CreditEnsloSecuQty();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out c.symbol);
                        // qty and transferable quantity are read as integers through ref into the
                        // CreditEnsloSecuQty fields.
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "qty", ref c.qty);
                        // The column name transferAmt maps to the field transferableQuantity, so
                        // the column and field names differ.
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "transferAmt", ref c.transferableQuantity);
                        // Unlike m_Compacts, this is a list: rows are kept in order and repeated
                        // symbols are all kept.
                        retVal.retVal.m_Qtys.Add(c);
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// 查询信用合约列表。
        /// </summary>
        /// <param name="req"></param>
        /// <param name="pAnsCB"></param>
        public void QueryCreditCompact2(QueryCreditCompactReq req, T_CatsBizNotify<QueryCreditCompactRsp> pAnsCB)
        {
            BizBeforeExecCheck();

            // Builds the request like QueryCreditCompact but with the CurrentCompact2 API calls,
            // and reads the answer in a handler object instead of an inline delegate.
            CATSAPI_Trade.CATSAPI_Prepare_QueryCreditCurrentCompact2(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            SetParam(req);

            CRetVal<QueryCreditCompactRsp> retVal = new CRetVal<QueryCreditCompactRsp>();
            retVal.retVal = new QueryCreditCompactRsp();
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditCompact2({0}):{1}",
                retVal.nId,
                CATSBizBase.DumpObjectSimple(req)));

            // Today's local date as an eight-digit integer. The yyyyMMdd text converts to
            // year*10000 + month*100 + day. It is taken once, before Execute, so the handler uses
            // the request-time date even if the answer arrives after midnight.
            int curdate = System.Convert.ToInt32(DateTime.Now.Date.ToString("yyyyMMdd"));
            
            // The answer is handled by OnAnswer of a QueryCreditCompact2Handler, which is given
            // this, the prepared retVal, pAnsCB and curdate.
            if (CATSAPI_Trade.CATSAPI_Execute_QueryCreditCurrentCompact2(bizManager.GetHandle(), new QueryCreditCompact2Handler { awg = this, retVal = retVal, pAnsCB = pAnsCB, curdate = curdate }.OnAnswer, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// 复核指令确认
        /// </summary>
        /// <param name="insts"></param>
        /// <param name="pAnsCB"></param>
        public void ConfirmReviewInstruction(IEnumerable<ReviewInstruction> insts, T_CatsBizNotify<int> pAnsCB)
        {
            // A null or empty sequence returns before any API call, and pAnsCB is never called in
            // that case.
            if (insts == null || insts.Count() == 0)
            {
                return;
            }

            BizBeforeExecCheck();

            // insts is enumerated several times: for Count here, in the parameter loop, for the
            // logged count and in the logging loop. It must yield the same items on every pass.
            CATSAPI_Trade.CATSAPI_Prepare_ConfirmReviewInstruction(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            foreach (var inst in insts)
            {
                // One group parameter per instruction: a semicolon-separated key=value string with
                // the CATS account and token from bizManager followed by the instruction's fields.
                // For example, qty 100 and price 10.5 produce "...;qty=100;price=10.5;...". The
                // values are inserted as they are.
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(),
                    string.Format("catsAcct={0};catsToken={1};acct={2};acctType={3};instId={4};symbol={5};qty={6};price={7};side={8};instructionType={9};status={10}",
                                    bizManager.g_CatsAcct,
                                    bizManager.g_CatsToken,
                                    inst.acct,
                                    inst.acctType,
                                    inst.instID,
                                    inst.symbol,
                                    inst.qty,
                                    inst.price,
                                    inst.tradeSide,
                                    inst.instType,
                                    inst.status)
                                    );
            }

            CRetVal<int> retVal = new CRetVal<int>();
            // The integer payload stays 0. The callback sets only the code and the message, so
            // callers should check nRetCode.
            retVal.retVal = 0;
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz ConfirmReviewInstruction({0}):count {1}",
                retVal.nId,
                insts.Count()
                ));
            // Logs each instruction on its own numbered line, starting at 1, after the count line.
            // This makes the batch sent under this id visible in the log.
            int i = 1;
            foreach (var inst in insts)
            {
                CATSBizManager.CATSBiz_loginfo(string.Format("{0}. {1}",
                    i++,
                    CATSBizBase.DumpObjectSimple(inst)
                    ));
            }


            if (CATSAPI_Trade.CATSAPI_Execute_ConfirmReviewInstruction(bizManager.GetHandle(), delegate (IntPtr x)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz ConfirmReviewInstruction({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                // No result rows are fetched for a confirmation; pAnsCB gets only the code and the
                // message.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// 缓存复核指令
        /// </summary>
        /// <param name="insts"></param>
        internal void CacheReviewInstructions(IEnumerable<ReviewInstruction> insts)
        {
            // Locks the dictionary itself, the same lock GetReviewInstructionCopy takes. Entries
            // are keyed by instID, so a later instruction with an existing id replaces the stored
            // one. Nothing is ever removed here.
            lock (_ReviewInstructions)
            {
                foreach (var inst in insts)
                {
                    _ReviewInstructions[inst.instID] = inst;
                }
            }
        }

        /// <summary>
        /// 获得复核指令的拷贝
        /// </summary>
        /// <returns></returns>
        public IList<ReviewInstruction> GetReviewInstructionCopy()
        {
            lock (_ReviewInstructions)
            {
                // Returns a new list built under the lock. Later cache changes do not alter it,
                // but its entries are the same ReviewInstruction references held in the
                // dictionary.
                return _ReviewInstructions.Values.ToList();
            }
        }

        /// <summary>
        /// A single event shared by all accounts. Every handler added through SubReviewInstrucion
        /// receives updates for every account key, not only the one it subscribed with.
        /// </summary>
        private event T_CatsPubNotify<IEnumerable<ReviewInstruction>> _ReviewInstructionUpdateEvent;
        /// <summary>
        /// Raises the event with the given batch. If a handler throws, the exception is logged, and
        /// handlers later in the invocation list are not called for that batch. The method always
        /// returns 0.
        /// </summary>
        internal int UpdateWhenReviewInstructionUpdateEvent(IEnumerable<ReviewInstruction> insts)
        {
            if (_ReviewInstructionUpdateEvent != null)
            {
                try
                {
                    _ReviewInstructionUpdateEvent(insts);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
            return 0;
        }

        /// <summary>
        /// 订阅查询查询复核指令(首次调用时发送请求订阅 复核指令推送)
        /// </summary>
        /// <param name="pubNotify">查询 -- 复核指令 -- 回调（订阅 -- 更新）</param>
        /// <param name="pAnsCB"></param>
        /// <returns>0 成功；其余失败</returns>
        public int SubReviewInstrucion(string acctType, string acct, T_CatsPubNotify<IEnumerable<ReviewInstruction>> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            CCATSReviewInstructionHolder holder = null;

            // The holder lookup or creation, the holder's subscription call and the handler
            // registration all run under one lock. Two concurrent calls for the same account
            // therefore cannot create two holders.
            lock (_ReviewInstructionMutex)
            {
                var key = acctType+"_"+acct;
                if (!_ReviewInstructionHolderMap.TryGetValue(key, out holder))
                {
                    holder = new CCATSReviewInstructionHolder(bizManager);
                    holder.m_sAcctType = acctType;
                    holder.m_sAcct = acct;

                    _ReviewInstructionHolderMap[key] = holder;
                }

                // The holder's subscription is called on every call, not only when the holder is
                // new. Its return code decides whether pubNotify is registered, and it is also
                // what this method returns.
                int ret = holder.SubReviewInstructions(pAnsCB, pAnsArg);
                if (ret == 0)
                {
                    var isDubNotifyExist = false;
                    // Delegate Equals compares target and method. Subscribing the same method of
                    // the same object again, even for another account, does not add a second copy,
                    // so that handler is called once per update.
                    if (_ReviewInstructionUpdateEvent != null)
                    {
                        foreach (var dg in _ReviewInstructionUpdateEvent.GetInvocationList())
                        {
                            if (dg.Equals(pubNotify))
                            {
                                isDubNotifyExist = true;
                                break;
                            }
                        }
                    }
                    if (!isDubNotifyExist)
                    {
                        // Added only on success, so a failed subscription leaves no handler
                        // behind.
                        _ReviewInstructionUpdateEvent += pubNotify;
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// 刷新持仓
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public long RefreshPosition(string acctType, string acct, T_CatsBizNotify<bool> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_RefreshPosition(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);

            // The sequence number is returned to the caller and also stored in retVal.nId. The
            // caller can match the later callback to this call with it. arg is passed through
            // unchanged in retVal.arg.
            long nReqId = bizManager.GetNextSequence();

            CRetVal<bool> retVal = new CRetVal<bool>();
            retVal.retVal = false;
            retVal.nId = nReqId;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz RefreshPosition({0}):acctType={1},acct={2}",
                nReqId,
                acctType,
                acct));

            if (CATSAPI_Trade.CATSAPI_Execute_RefreshPosition(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz RefreshPosition({0}) CB {1},{2}",
                    nReqId,
                    nRet,
                    sErrorMsg));

                // The boolean result is true exactly when the code is 0. No rows are read for this
                // request.
                retVal.retVal = retVal.nRetCode == 0;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }

            // The request id is returned even when Execute returns nonzero, so callers cannot tell
            // from this value alone whether a callback will come.
            return nReqId;
        }

        /// <summary>
        /// 风控事件推送(异步) 首次调用时发送请求订阅
        /// </summary>
        /// <param name="pubNotify">推送 -- 风控事件 -- 回调更新</param>
        /// <returns>>=等于0 成功 负数失败</returns>
        private event T_CatsPubNotify<RiskControlEvent> _RiskControlEventUpdateEvent;
        /// <summary>
        /// Same fan-out as the review-instruction update: a throwing handler is logged and stops
        /// the rest of the invocation list for this event. The method always returns 0.
        /// </summary>
        internal int UpdateWhenRiskControlEventUpdateEvent(RiskControlEvent rcEvent)
        {
            if (_RiskControlEventUpdateEvent != null)
            {
                try
                {
                    _RiskControlEventUpdateEvent(rcEvent);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
            return 0;
        }
        /// <summary>
        /// A single holder serves all risk-control subscriptions. It is created on the first call
        /// and reused afterwards, and it takes no account key, unlike the review-instruction
        /// holders.
        /// </summary>
        public int SubRiskControlEvent(T_CatsPubNotify<RiskControlEvent> pubNotify)
        {
            if (_RiskControlEventHolder == null)
            {
                _RiskControlEventHolder = new CCATSRiskControlEventHolder(bizManager);
            }


            // Called on every subscription. The handler is registered only when this returns 0,
            // and the same code is returned to the caller.
            int ret = _RiskControlEventHolder.SubRiskControlEvent();
            if (ret == 0)
            {
                // The same duplicate check as for review instructions: a delegate equal by target
                // and method is not added twice.
                var isDubNotifyExist = false;
                if (_RiskControlEventUpdateEvent != null)
                {
                    foreach (var dg in _RiskControlEventUpdateEvent.GetInvocationList())
                    {
                        if (dg.Equals(pubNotify))
                        {
                            isDubNotifyExist = true;
                            break;
                        }
                    }
                }
                if (!isDubNotifyExist)
                {
                    _RiskControlEventUpdateEvent += pubNotify;
                }
            }
            return ret;
        }

        public void TradeLoginVertificateQueryForCYMEREL(string acctType, string acct, string pwd, string loginParam, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();

            CATSAPI_Acc.CATSAPI_Prepare_TradeLoginVertificateQueryForCYMEREL(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            // The password is sent as a request parameter. The log line below records only the
            // sequence id, not the parameters.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "password", pwd);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "loginParam", loginParam);

            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz TradeLoginVertificateQueryForCYMEREL({0})",
                retVal.nId));

            if (CATSAPI_Acc.CATSAPI_Execute_TradeLoginVertificateQueryForCYMEREL(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz TradeLoginVertificateQueryForCYMEREL({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    // The result is fetched on the handle but no fields are read, so pAnsCB gets
                    // only the code, the message and retVal 0.
                    CATSAPI_Acc.CATSAPI_Fetch_TradeLoginVertificateQueryForCYMEREL(bizManager.GetHandle());
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        public void QueryCreditAsset(
            string acctType,
            string acct,
            string moneyType,
            T_CatsBizNotify<CATSBizCreditAcctFund> pAnsCB,
            long arg)
        {
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_QueryCreditAsset(this.bizManager.GetHandle());

            this.bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "moneyType", moneyType);

            // arg is stored in retVal.arg and handed back unchanged with the answer.
            long nReqId = bizManager.GetNextSequence();

            CRetVal<CATSBizCreditAcctFund> retVal = new CRetVal<CATSBizCreditAcctFund>();
            retVal.nId = nReqId;
            retVal.retVal = new CATSBizCreditAcctFund();
            retVal.arg = arg;

            // Unlike most request methods, no BizAfterExecCheck follows Execute here, and
            // Execute's return value is not examined.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditAsset({0}):acctType={1},acct={2},moneyType={3}",
            retVal.nId, acctType, acct, moneyType));

            // The answer is read by QueryCreditAssetHandler into the CATSBizCreditAcctFund fields.
            CATSAPI_Trade.CATSAPI_Execute_QueryCreditAsset(this.bizManager.GetHandle(), new QueryCreditAssetHandler { kind = this, rspRetVal = retVal, rspCB = pAnsCB }.OnAnswer, IntPtr.Zero);
        }

        /// <summary>
        /// Flows of the current credit compacts, one page from positionStr.
        /// </summary>
        public void QueryCreditCompactFlow(QueryCreditCompactFlowReq req, T_CatsBizNotify<QueryCreditCompactFlowRsp> pAnsCB)
        {
            BizBeforeExecCheck();

            // Same two-set reading as QueryCreditCompact; each flow row is filled by FillResponse
            // instead of field-by-field calls.
            CATSAPI_Trade.CATSAPI_Prepare_QueryCreditCompactFlow(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            SetParam(req);

            CRetVal<QueryCreditCompactFlowRsp> retVal = new CRetVal<QueryCreditCompactFlowRsp>();
            retVal.retVal = new QueryCreditCompactFlowRsp();
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditCompactFlow({0}):{1}",
                retVal.nId,
                CATSBizBase.DumpObjectSimple(req)));

            if (CATSAPI_Trade.CATSAPI_Execute_QueryCreditCompactFlow(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditCompactFlow({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    // The paging cursor comes first, then the flow rows.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditCompactFlowResult(bizManager.GetHandle());
                    // A missing cursor row leaves positionStr as it was when the response was
                    // constructed.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        retVal.retVal.positionStr = GetRSString(bizManager, "positionStr");
                    }
                    // The second result set holds the flow rows. Each row gets a new
                    // CreditCompactFlow filled from the current row, and rows are appended in the
                    // order GetNext returns them.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditCompactFlowResult_CompactFlows(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CreditCompactFlow flow = new CreditCompactFlow();
                        FillResponse(flow);
                        retVal.retVal.m_CompactFlows.Add(flow);
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// Historical flows of the credit compacts between beginDate and endDate, one page from positionStr.
        /// </summary>
        public void QueryCreditCompactHisFlow(QueryCreditCompactHisFlowReq req, T_CatsBizNotify<QueryCreditCompactHisFlowRsp> pAnsCB)
        {
            BizBeforeExecCheck();

            // Same pattern as QueryCreditCompactFlow, with the historical-flow API calls and
            // response types.
            CATSAPI_Trade.CATSAPI_Prepare_QueryCreditCompactHisFlow(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            SetParam(req);

            CRetVal<QueryCreditCompactHisFlowRsp> retVal = new CRetVal<QueryCreditCompactHisFlowRsp>();
            retVal.retVal = new QueryCreditCompactHisFlowRsp();
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditCompactHisFlow({0}):{1}",
                retVal.nId,
                CATSBizBase.DumpObjectSimple(req)));

            if (CATSAPI_Trade.CATSAPI_Execute_QueryCreditCompactHisFlow(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditCompactHisFlow({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    // Reads the one-row cursor set first. Its positionStr is the paging cursor
                    // returned to the caller.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditCompactHisFlowResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        retVal.retVal.positionStr = GetRSString(bizManager, "positionStr");
                    }
                    // Switches the handle to the historical flow rows. This must come after the
                    // cursor row has been read, because both sets are read through the same
                    // handle.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditCompactHisFlowResult_CompactHisFlows(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CreditCompactHisFlow flow = new CreditCompactHisFlow();
                        // FillResponse copies the current row's columns into the new flow object.
                        // Every row is kept in the list, so duplicates are not merged.
                        FillResponse(flow);
                        retVal.retVal.m_CompactHisFlows.Add(flow);
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }
    }
}
