/*
 * Sends margin-agreement requests (cancel, forward, finish) and queries (apply, confirm, loan
 * shares) through the CATSAPI trade calls, and hands each answer back through a caller-supplied
 * callback. Every method runs the same steps on the one handle from bizManager:
 * BizBeforeExecCheck, Prepare for the operation, SetCatsAcct, one SetParam per request field, then
 * Execute with a lambda. The lambda reads the last error from that same handle and copies result
 * fields only when the code is 0. It then calls pAnsCB with a CRetVal that carries the code, the
 * message, a sequence id and the data. Because the handle holds both the prepared parameters and
 * the result, the steps for one request must run in this order.
 */
using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    public partial class CCatsTrdManager : CATSBizBase
    {
        /// <summary>
        /// Cancels by allotNo on the given account. The method itself returns nothing, so the
        /// outcome reaches the caller only through pAnsCB. On success, the answer's retVal is the
        /// allotNo string read back from the result.
        /// </summary>
        public void AgreeMarginCancel(string acctType, string acct, string allotNo, T_CatsBizNotify<string> pAnsCB)
        {
            // Runs first, ahead of Prepare, so the check happens before this request writes
            // anything to the handle.
            BizBeforeExecCheck();

            // Prepare selects the operation on the shared handle. SetCatsAcct and the SetParam
            // calls after it fill that prepared request, so they have to come after it and before
            // Execute.
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_AgreeMarginCancel(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // Parameters go in as named strings. acctType, acct and allotNo are passed as given,
            // with no null substitution.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "allotNo", allotNo);

            // The lambda below captures retVal and fills it. nId comes from GetNextSequence, so
            // the request log line and the callback log line carry the same number; for example,
            // both show AgreeMarginCancel(42).
            CRetVal<string> retVal = new CRetVal<string>();
            retVal.nId = bizManager.GetNextSequence();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginCancel({0}):acctType={1},acct={2},allotNo={3}", retVal.nId, acctType, acct, allotNo));

            // The lambda gets its status and result from the same handle the request was built on.
            // IntPtr.Zero is passed as the last Execute argument.
            int nRetRequest = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_AgreeMarginCancel(bizManager.GetHandle(), x =>
            {
                int nRespondCode = 0;
                string sRespondMsg = "";
                // GetLastError returns the code and writes the message into sRespondMsg. Both are
                // copied into retVal before any branch, so the caller sees them whether or not the
                // call succeeded.
                nRespondCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sRespondMsg);
                retVal.nRetCode = nRespondCode;
                retVal.sErrorMsg = sRespondMsg;
                // Logs the code and message under the same nId as the request line, which ties
                // each answer to its request.
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginCancel({0}) CB {1},{2}", retVal.nId, nRespondCode, sRespondMsg));

                // Only code 0 counts as success. For any other code, FetchResult is skipped and
                // retVal.retVal is not assigned here.
                if (nRespondCode == 0)
                {
                    // The result is fetched before any field is read from it. No GetNext loop
                    // follows, so only the single allotNo value is taken.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_FetchResult_AgreeMarginCancel(bizManager.GetHandle());

                    retVal.retVal = GetRSString(bizManager, "allotNo");
                }

                // An exception thrown by the caller's callback is logged in full and does not
                // leave the lambda.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero);

            // Only a nonzero Execute return leads to BizAfterExecCheck. On 0 the method simply
            // ends, and the outcome arrives only through the lambda.
            if (nRetRequest != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 约券申请
        public void AgreeMarginForward(string acctType, string acct, string allotNo, int compactTerm, double fareRatio, double subFareRatio, double fineRatio, string endDate, T_CatsBizNotify<string> pAnsCB)
        {
            // The fineRatio parameter is passed to SetParam like the other ratios.
            BizBeforeExecCheck();

            // Follows the same prepare, account, params order as AgreeMarginCancel, with the
            // agreement terms added after allotNo.
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_AgreeMarginForward(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "allotNo", allotNo);
            // compactTerm is an int sent as its decimal text; for example, 14 becomes "14".
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "compactTerm", compactTerm.ToString());
            // A ratio given as double.NaN is sent as an empty string, so NaN is how a caller sends
            // a ratio with no value. Any other double is sent as its ToString text; for example,
            // 0.05 becomes "0.05".
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fareRatio", !double.IsNaN(fareRatio) ? fareRatio.ToString() : string.Empty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "subFareRatio", !double.IsNaN(subFareRatio) ? subFareRatio.ToString() : string.Empty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fineRatio", !double.IsNaN(fineRatio) ? fineRatio.ToString() : string.Empty);
            // A null endDate is replaced with an empty string. None of the other string arguments
            // get this substitution.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "endDate", endDate ?? String.Empty);

            CRetVal<string> retVal = new CRetVal<string>();
            retVal.nId = bizManager.GetNextSequence();
            // Only acctType, acct and allotNo go into the request log line. The term, the ratios
            // and endDate are not logged.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginForward({0}):acctType={1},acct={2},allotNo={3}", retVal.nId, acctType, acct, allotNo));

            int nRetRequest = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_AgreeMarginForward(bizManager.GetHandle(), x =>
            {
                int nRespondCode = 0;
                string sRespondMsg = "";
                nRespondCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sRespondMsg);
                retVal.nRetCode = nRespondCode;
                retVal.sErrorMsg = sRespondMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginForward({0}) CB {1},{2}", retVal.nId, nRespondCode, sRespondMsg));

                // On success the returned allotNo is read. On any other code, retVal.retVal is
                // left unassigned and the caller relies on nRetCode and sErrorMsg.
                if (nRespondCode == 0)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_FetchResult_AgreeMarginForward(bizManager.GetHandle());

                    retVal.retVal = GetRSString(bizManager, "allotNo");
                }

                // As in AgreeMarginCancel, a throwing callback is logged and contained inside the
                // lambda.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero);

            // BizAfterExecCheck runs only when Execute itself returns nonzero.
            if (nRetRequest != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// 协议认购结束申请
        /// </summary>
        /// <param name="data"></param>
        /// <param name="pAnsCB"></param>
        public void AgreeMarginFinish(AgreeMarginFinishReq data, T_CatsBizNotify<AgreeMarginFinishRsp> pAnsCB)
        {
            BizBeforeExecCheck();

            // data must be non-null. Its fields are read only after BizBeforeExecCheck and Prepare
            // have already run on the handle.
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_AgreeMarginFinish(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", data.acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", data.acct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "allotNo", data.allotNo);
            // repaidAmount is turned into text with ToString before it is sent. The three string
            // fields are sent as given.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "repaidAmount", data.repaidAmount.ToString());

            // The response object is created before Execute, so when the lambda runs, pAnsCB gets
            // a non-null retVal.retVal. On a nonzero code, its fields keep whatever
            // AgreeMarginFinishRsp sets them to on construction.
            CRetVal<AgreeMarginFinishRsp> retVal = new CRetVal<AgreeMarginFinishRsp>();
            retVal.retVal = new AgreeMarginFinishRsp();
            retVal.nId = bizManager.GetNextSequence();
            // DumpObjectSimple(data) writes the whole request object into the log, under the same
            // nId as the callback line.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginFinish({0}):{1}", retVal.nId, DumpObjectSimple(data)));

            int nRetRequest = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_AgreeMarginFinish(bizManager.GetHandle(), x =>
            {
                int nRespondCode = 0;
                string sRespondMsg = "";
                nRespondCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sRespondMsg);
                retVal.nRetCode = nRespondCode;
                retVal.sErrorMsg = sRespondMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginFinish({0}) CB {1},{2}", retVal.nId, nRespondCode, sRespondMsg));

                if (nRespondCode == 0)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_FetchResult_AgreeMarginFinish(bizManager.GetHandle());

                    // Two fields are copied from the single result: allotNo as text and
                    // promiseFare as a double. No row loop is used.
                    retVal.retVal.allotNo = GetRSString(bizManager, "allotNo");
                    retVal.retVal.promiseFare = GetRSDouble(bizManager, "promiseFare");
                }

                try
                {
                    // The caller's callback runs whether the code is 0 or not, so it must check
                    // nRetCode before using the two fields.
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero);


            // A nonzero Execute return goes to BizAfterExecCheck with ExceptionLevel.Normal, as in
            // the other methods.
            if (nRetRequest != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }


        /// <summary>
        /// Queries agreement applications filtered by acctType, acct, creditType, symbol,
        /// compactTerm and status, and returns one response object per result row.
        /// </summary>
        public void AgreeMarginApplyQuery(AgreeMarginApplyQueryReq data, T_CatsBizNotify<List<AgreeMarginApplyQueryRsp>> pAnsCB)
        {
            BizBeforeExecCheck();

            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_AgreeMarginApplyQuery(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", data.acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", data.acct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "creditType", data.creditType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", data.symbol);
            // compactTerm is sent as text through ToString. status and the other string filters
            // are passed as given.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "compactTerm", data.compactTerm.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "status", data.status);

            CRetVal<List<AgreeMarginApplyQueryRsp>> retVal = new CRetVal<List<AgreeMarginApplyQueryRsp>>();
            // The list is created before Execute, so on an error code or with zero rows the caller
            // gets an empty list, not null.
            retVal.retVal = new List<AgreeMarginApplyQueryRsp>();
            retVal.nId = bizManager.GetNextSequence();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginApplyQuery({0}):{1}", retVal.nId, DumpObjectSimple(data)));

            int nRetRequest = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_AgreeMarginApplyQuery(bizManager.GetHandle(), x =>
            {
                int nRespondCode = 0;
                string sRespondMsg = "";
                // The code and message are stored before any rows are read, so a failed query
                // still reports both alongside the empty list.
                nRespondCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sRespondMsg);
                retVal.nRetCode = nRespondCode;
                retVal.sErrorMsg = sRespondMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginApplyQuery({0}) CB {1},{2}", retVal.nId, nRespondCode, sRespondMsg));

                if (nRespondCode == 0)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_FetchResult_AgreeMarginApplyQuery(bizManager.GetHandle());

                    // GetNext returning 0 means a row is available. The loop reads one row per
                    // pass and stops at the first nonzero return; for example, three rows give
                    // three passes and a list of three items.
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // A new object is made for each row, so later rows do not overwrite
                        // entries already added to the list.
                        AgreeMarginApplyQueryRsp ansData = new AgreeMarginApplyQueryRsp();
                        ansData.currDate = GetRSString(bizManager, "currDate");
                        ansData.currTime = GetRSString(bizManager, "currTime");
                        ansData.initDate = GetRSString(bizManager, "initDate");
                        ansData.allotNo = GetRSString(bizManager, "allotNo");
                        ansData.branchNo = GetRSString(bizManager, "branchNo");
                        ansData.clientId = GetRSString(bizManager, "clientId");
                        ansData.fundAccount = GetRSString(bizManager, "fundAccount");
                        ansData.appType = GetRSString(bizManager, "appType");
                        ansData.moneyType = GetRSString(bizManager, "moneyType");
                        ansData.exchange = GetRSString(bizManager, "exchange");
                        ansData.stockAccount = GetRSString(bizManager, "stockAccount");
                        ansData.stockCode = GetRSString(bizManager, "stockCode");
                        // Amounts, prices, balances, ratios and fares are read as doubles, and the
                        // rest as strings. compactTerm is read back as a string here, even though
                        // the filter was sent from an int.
                        ansData.entrustAmount = GetRSDouble(bizManager, "entrustAmount");
                        ansData.entrustPrice = GetRSDouble(bizManager, "entrustPrice");
                        ansData.entrustBalance = GetRSDouble(bizManager, "entrustBalance");
                        ansData.beginDate = GetRSString(bizManager, "beginDate");
                        ansData.compactTerm = GetRSString(bizManager, "compactTerm");
                        ansData.fareRatio = GetRSDouble(bizManager, "fareRatio");
                        ansData.subFareRatio = GetRSDouble(bizManager, "subFareRatio");
                        ansData.fineRatio = GetRSDouble(bizManager, "fineRatio");
                        ansData.promiseFare = GetRSDouble(bizManager, "promiseFare");
                        ansData.status = GetRSString(bizManager, "status");
                        ansData.confirmAllotNo = GetRSString(bizManager, "confirmAllotNo");
                        ansData.frozenAmount = GetRSDouble(bizManager, "frozenAmount");
                        ansData.frozenBalance = GetRSDouble(bizManager, "frozenBalance");
                        ansData.minConfirmAmount = GetRSDouble(bizManager, "minConfirmAmount");
                        ansData.minConfirmBalance = GetRSDouble(bizManager, "minConfirmBalance");
                        ansData.remark = GetRSString(bizManager, "remark");
                        ansData.opStation = GetRSString(bizManager, "opStation");
                        ansData.opEntrustWay = GetRSString(bizManager, "opEntrustWay");
                        ansData.creditType = GetRSString(bizManager, "creditType");
                        // The type property is filled from the tradeType column, not from a column
                        // named type.
                        ansData.type = GetRSString(bizManager, "tradeType");
                        ansData.confirmAmount = GetRSDouble(bizManager, "confirmAmount");
                        ansData.entrustStatus = GetRSString(bizManager, "entrustStatus");

                        // Rows are added in the order GetNext returns them; no sorting or
                        // de-duplication is done.
                        retVal.retVal.Add(ansData);
                    }
                }

                try
                {
                    // The callback gets the whole list at once, after the loop has finished.
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero);


            // BizAfterExecCheck runs only when Execute returns nonzero.
            if (nRetRequest != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }


        /// <summary>
        /// Queries rows filtered by acctType, acct, creditType and symbol. Each row carries amounts
        /// for the fixed terms 0, 3, 7, 14, 28 and 182, plus companyNo and type.
        /// </summary>
        public void LoanSharesQuery(LoanSharesQueryReq data, T_CatsBizNotify<List<LoanSharesQueryRsp>> pAnsCB)
        {
            BizBeforeExecCheck();

            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_LoanSharesQuery(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", data.acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", data.acct);
            // creditType and symbol are sent as given. This query has no compactTerm or status
            // filter.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "creditType", data.creditType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", data.symbol);

            CRetVal<List<LoanSharesQueryRsp>> retVal = new CRetVal<List<LoanSharesQueryRsp>>();
            // An empty list is created up front, so a failed query or one with no rows still hands
            // the caller a list.
            retVal.retVal = new List<LoanSharesQueryRsp>();
            retVal.nId = bizManager.GetNextSequence();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz LoanSharesQuery({0}):{1}", retVal.nId, DumpObjectSimple(data)));

            int nRetRequest = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_LoanSharesQuery(bizManager.GetHandle(), x =>
            {
                int nRespondCode = 0;
                string sRespondMsg = "";
                nRespondCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sRespondMsg);
                retVal.nRetCode = nRespondCode;
                retVal.sErrorMsg = sRespondMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz LoanSharesQuery({0}) CB {1},{2}", retVal.nId, nRespondCode, sRespondMsg));

                if (nRespondCode == 0)
                {
                    // FetchResult runs once before the row loop, then GetNext moves through the
                    // rows.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_FetchResult_LoanSharesQuery(bizManager.GetHandle());

                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        LoanSharesQueryRsp ansData = new LoanSharesQueryRsp();
                        ansData.creditType = GetRSString(bizManager, "creditType");
                        ansData.exchange = GetRSString(bizManager, "exchange");
                        ansData.stockCode = GetRSString(bizManager, "stockCode");
                        // Each term amount comes from its own column; for example, term14Amount is
                        // read from "term14Amount". No other term lengths are read.
                        ansData.term0Amount = GetRSDouble(bizManager, "term0Amount");
                        ansData.term3Amount = GetRSDouble(bizManager, "term3Amount");
                        ansData.term7Amount = GetRSDouble(bizManager, "term7Amount");
                        ansData.term14Amount = GetRSDouble(bizManager, "term14Amount");
                        ansData.term28Amount = GetRSDouble(bizManager, "term28Amount");
                        ansData.term182Amount = GetRSDouble(bizManager, "term182Amount");
                        // companyNo is the only field in this row read as an integer, through
                        // GetRSInt32.
                        ansData.companyNo = GetRSInt32(bizManager, "companyNo");
                        ansData.type = GetRSString(bizManager, "type");
                        retVal.retVal.Add(ansData);
                    }
                }

                try
                {
                    // As in the other methods, pAnsCB runs after the loop, and any exception it
                    // throws is logged here.
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero);


            if (nRetRequest != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// Takes a wider filter set than LoanSharesQuery: tradeType, actionIn, a minTerm to maxTerm
        /// range and positionStr, alongside the account and symbol fields.
        /// </summary>
        public void LoanSharesQueryNew(LoanSharesQueryNewReq data, T_CatsBizNotify<List<LoanSharesQueryNewRsp>> pAnsCB)
        {
            BizBeforeExecCheck();

            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_LoanSharesQueryNew(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", data.acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", data.acct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "creditType", data.creditType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradeType", data.tradeType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", data.symbol);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "actionIn", data.actionIn);
            // minTerm and maxTerm are converted with ToString. The string filters, positionStr
            // included, are sent as given.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "minTerm", data.minTerm.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "maxTerm", data.maxTerm.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "positionStr", data.positionStr);

            CRetVal<List<LoanSharesQueryNewRsp>> retVal = new CRetVal<List<LoanSharesQueryNewRsp>>();
            // The list is created before Execute, which keeps the empty-list-on-failure behaviour
            // of the other queries.
            retVal.retVal = new List<LoanSharesQueryNewRsp>();
            retVal.nId = bizManager.GetNextSequence();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz LoanSharesQueryNew({0}):{1}", retVal.nId, DumpObjectSimple(data)));

            int nRetRequest = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_LoanSharesQueryNew(bizManager.GetHandle(), x =>
            {
                int nRespondCode = 0;
                string sRespondMsg = "";
                nRespondCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sRespondMsg);
                retVal.nRetCode = nRespondCode;
                retVal.sErrorMsg = sRespondMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz LoanSharesQueryNew({0}) CB {1},{2}", retVal.nId, nRespondCode, sRespondMsg));

                if (nRespondCode == 0)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_FetchResult_LoanSharesQueryNew(bizManager.GetHandle());

                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        LoanSharesQueryNewRsp ansData = new LoanSharesQueryNewRsp();
                        // No columns are named here. Each row's object is handed to FillResponse
                        // while GetNext has the handle on that row, so the call must stay inside
                        // the loop, before the next GetNext.
                        FillResponse(ansData);
                        retVal.retVal.Add(ansData);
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
            }, IntPtr.Zero);

            // Only a nonzero Execute return reaches BizAfterExecCheck. Otherwise the list arrives
            // only through pAnsCB.
            if (nRetRequest != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }


        /// <summary>
        /// Uses the same filters as AgreeMarginApplyQuery (acctType, acct, creditType, symbol,
        /// compactTerm, status), but goes through the confirm-query calls and fills a different row
        /// shape.
        /// </summary>
        public void AgreeMarginConfirmQuery(AgreeMarginConfirmQueryReq data, T_CatsBizNotify<List<AgreeMarginConfirmQueryRsp>> pAnsCB)
        {
            BizBeforeExecCheck();

            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_AgreeMarginConfirmQuery(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", data.acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", data.acct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "creditType", data.creditType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", data.symbol);
            // compactTerm is sent as the int's ToString text, and status as given.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "compactTerm", data.compactTerm.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "status", data.status);

            CRetVal<List<AgreeMarginConfirmQueryRsp>> retVal = new CRetVal<List<AgreeMarginConfirmQueryRsp>>();
            // The list is created before Execute, so pAnsCB gets an empty list rather than null
            // when the code is nonzero or no rows come back.
            retVal.retVal = new List<AgreeMarginConfirmQueryRsp>();
            retVal.nId = bizManager.GetNextSequence();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginConfirmQuery({0}):{1}", retVal.nId, DumpObjectSimple(data)));

            int nRetRequest = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_AgreeMarginConfirmQuery(bizManager.GetHandle(), x =>
            {
                int nRespondCode = 0;
                string sRespondMsg = "";
                nRespondCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sRespondMsg);
                retVal.nRetCode = nRespondCode;
                retVal.sErrorMsg = sRespondMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginConfirmQuery({0}) CB {1},{2}", retVal.nId, nRespondCode, sRespondMsg));

                if (nRespondCode == 0)
                {
                    // FetchResult runs once before GetNext walks the rows, as in the other list
                    // queries.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_FetchResult_AgreeMarginConfirmQuery(bizManager.GetHandle());

                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        AgreeMarginConfirmQueryRsp ansData = new AgreeMarginConfirmQueryRsp();
                        ansData.initDate = GetRSString(bizManager, "initDate");
                        ansData.allotNo = GetRSString(bizManager, "allotNo");
                        ansData.branchNo = GetRSString(bizManager, "branchNo");
                        ansData.clientId = GetRSString(bizManager, "clientId");
                        ansData.fundAccount = GetRSString(bizManager, "fundAccount");
                        ansData.promiseType = GetRSString(bizManager, "promiseType");
                        ansData.creditType = GetRSString(bizManager, "creditType");
                        ansData.moneyType = GetRSString(bizManager, "moneyType");
                        ansData.exchange = GetRSString(bizManager, "exchange");
                        ansData.stockCode = GetRSString(bizManager, "stockCode");
                        ansData.confirmAmount = GetRSDouble(bizManager, "confirmAmount");
                        ansData.confirmPrice = GetRSDouble(bizManager, "confirmPrice");
                        ansData.confirmBalance = GetRSDouble(bizManager, "confirmBalance");
                        ansData.beginDate = GetRSString(bizManager, "beginDate");
                        ansData.compactTerm = GetRSString(bizManager, "compactTerm");
                        // physicalDays and postponeTimes are read as integers through GetRSInt32.
                        // Dates such as beginDate, endDate, subEndDate and fineDate stay strings.
                        ansData.physicalDays = GetRSInt32(bizManager, "physicalDays");
                        ansData.endDate = GetRSString(bizManager, "endDate");
                        ansData.subEndDate = GetRSString(bizManager, "subEndDate");
                        ansData.fareRatio = GetRSDouble(bizManager, "fareRatio");
                        ansData.subFareRatio = GetRSDouble(bizManager, "subFareRatio");
                        ansData.fineRatio = GetRSDouble(bizManager, "fineRatio");
                        ansData.promiseFare = GetRSDouble(bizManager, "promiseFare");
                        ansData.repaidFare = GetRSDouble(bizManager, "repaidFare");
                        ansData.fineIntegral = GetRSDouble(bizManager, "fineIntegral");
                        ansData.fineDate = GetRSString(bizManager, "fineDate");
                        ansData.fineFare1 = GetRSDouble(bizManager, "fineFare1");
                        ansData.fineFare2 = GetRSDouble(bizManager, "fineFare2");
                        // repaidFindFare is read from a column of exactly that name.
                        ansData.repaidFindFare = GetRSDouble(bizManager, "repaidFindFare");
                        ansData.postponeFlag = GetRSString(bizManager, "postponeFlag");
                        ansData.postponeTimes = GetRSInt32(bizManager, "postponeTimes");
                        ansData.frozenAmount = GetRSDouble(bizManager, "frozenAmount");
                        ansData.frozenBalance = GetRSDouble(bizManager, "frozenBalance");
                        ansData.recoupAmount = GetRSDouble(bizManager, "recoupAmount");
                        ansData.recoupBalance = GetRSDouble(bizManager, "recoupBalance");
                        ansData.recoupOtherBalance = GetRSDouble(bizManager, "recoupOtherBalance");
                        ansData.repaidAmount = GetRSDouble(bizManager, "repaidAmount");
                        ansData.repaidBalance = GetRSDouble(bizManager, "repaidBalance");
                        ansData.status = GetRSString(bizManager, "status");
                        ansData.remark = GetRSString(bizManager, "remark");
                        ansData.oriAllotNo = GetRSString(bizManager, "oriAllotNo");
                        // type is read from the type column here, unlike AgreeMarginApplyQuery,
                        // which fills type from tradeType.
                        ansData.type = GetRSString(bizManager, "type");
                        ansData.orderStatus = GetRSString(bizManager, "orderStatus");

                        // Each filled row is appended before the next GetNext call moves the
                        // handle on.
                        retVal.retVal.Add(ansData);
                    }
                }

                try
                {
                    // The callback gets the complete list, along with the code and message stored
                    // above.
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero);


            // BizAfterExecCheck runs only when Execute returns nonzero, so every outcome after a 0
            // return is reported only through pAnsCB.
            if (nRetRequest != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
    }
}
