/*
 * Sends margin-agreement and share-lending queries through the CATSAPI trade interface and hands
 * the results back through a caller's callback. Each public method runs the same sequence on the
 * handle from bizManager.GetHandle(): BizBeforeExecCheck, Prepare for its query, SetCatsAcct, one
 * SetParam per request field, then Execute with a lambda. Before Execute, a CRetVal is created and
 * tagged with the next sequence number. The lambda captures it, fills nRetCode and sErrorMsg from
 * CATSAPI_GetLastError, and on a zero code fetches the result and copies its columns in. It then
 * calls pAnsCB whatever the code was, and a nonzero return from Execute leads to
 * BizAfterExecCheck(ExceptionLevel.Normal).
 */
using System;
using System.Collections.Generic;
using Google.FlatBuffers;

using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public partial class CCatsTrdManager : CATSBizBase
    {
        /// <summary>
        /// Runs the cancelable agreed-margin query and delivers every returned row to pAnsCB as one
        /// list. The callback gets a CRetVal whose list is never null: on a nonzero error code it
        /// stays empty, so a caller must read nRetCode to tell "no rows" from "query failed".
        /// </summary>
        public void AgreeMarginCanbeCanceledQuery(AgreeMarginCanbeCanceledQueryReq data, T_CatsBizNotify<List<AgreeMarginCanbeCanceledQueryRsp>> pAnsCB)
        {
            BizBeforeExecCheck();

            // Prepare comes before SetCatsAcct and the SetParam calls, the order used by every
            // method here. The callback later reads from this same handle.
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_AgreeMarginCanbeCanceledQuery(bizManager.GetHandle());

            // The account is set on the handle before the per-request parameters. The later
            // acctType and acct parameters are still forwarded from the request object as given.
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", data.acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", data.acct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "creditType", data.creditType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", data.symbol);
            // compactTerm is the only request field here turned into text with ToString before it
            // is set; the other fields are passed as they stand.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "compactTerm", data.compactTerm.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "status", data.status);

            // retVal is created outside the lambda so the callback can capture it and fill it in.
            // Its list is allocated up front, so rows can be added directly and an empty list is
            // what callers see when nothing is added.
            var retVal = new CRetVal<List<AgreeMarginCanbeCanceledQueryRsp>>();
            retVal.retVal = new List<AgreeMarginCanbeCanceledQueryRsp>();
            // The sequence number tags both the request log line and the callback log line. For
            // example, if GetNextSequence returns 7, the logs read "Biz
            // AgreeMarginCanbeCanceledQuery(7):..." and later "Biz
            // AgreeMarginCanbeCanceledQuery(7) CB 0,", so the two can be matched.
            retVal.nId = bizManager.GetNextSequence();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginCanbeCanceledQuery({0}):{1}", retVal.nId, DumpObjectSimple(data)));

            // The lambda is the completion handler handed to the native call, and IntPtr.Zero is
            // the extra pointer argument. The int returned by Execute, not the lambda, decides
            // whether BizAfterExecCheck runs.
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_AgreeMarginCanbeCanceledQuery(bizManager.GetHandle(), (IntPtr x) =>
            {
                int ret = 0;
                string sErrorMsg = "";
                // The error code and message are copied into retVal before any branching, so
                // pAnsCB always sees them, including on failure.
                ret = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = ret;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginCanbeCanceledQuery({0}) CB {1},{2}", retVal.nId, ret, sErrorMsg));

                // A zero code is the only case in which results are fetched. Any other code skips
                // straight to the callback with an empty list.
                if (0 == ret)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_FetchResult_AgreeMarginCanbeCanceledQuery(bizManager.GetHandle());
                    // GetNext returns 0 while another row is available. Each pass reads the
                    // current row's columns into a fresh response object, so N rows produce N list
                    // entries in the order they are returned.
                    while (0 == CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        AgreeMarginCanbeCanceledQueryRsp objTemp = new AgreeMarginCanbeCanceledQueryRsp();
                        objTemp.currDate = GetRSString(bizManager, "currDate");
                        objTemp.currTime = GetRSString(bizManager, "currTime");
                        objTemp.initDate = GetRSString(bizManager, "initDate");
                        objTemp.allotNo = GetRSString(bizManager, "allotNo");
                        objTemp.branchNo = GetRSString(bizManager, "branchNo");
                        objTemp.clientId = GetRSString(bizManager, "clientId");
                        objTemp.fundAccount = GetRSString(bizManager, "fundAccount");
                        objTemp.appType = GetRSString(bizManager, "appType");
                        objTemp.creditType = GetRSString(bizManager, "creditType");
                        objTemp.moneyType = GetRSString(bizManager, "moneyType");
                        objTemp.exchange = GetRSString(bizManager, "exchange");
                        objTemp.stockAccount = GetRSString(bizManager, "stockAccount");
                        objTemp.stockCode = GetRSString(bizManager, "stockCode");
                        // Amounts, prices, balances and ratios are read with GetRSDouble, while
                        // dates, codes, status and compactTerm come back as strings through
                        // GetRSString.
                        objTemp.entrustAmount = GetRSDouble(bizManager, "entrustAmount");
                        objTemp.entrustPrice = GetRSDouble(bizManager, "entrustPrice");
                        objTemp.entrustBalance = GetRSDouble(bizManager, "entrustBalance");
                        objTemp.beginDate = GetRSString(bizManager, "beginDate");
                        objTemp.compactTerm = GetRSString(bizManager, "compactTerm");
                        objTemp.fareRatio = GetRSDouble(bizManager, "fareRatio");
                        objTemp.subFareRatio = GetRSDouble(bizManager, "subFareRatio");
                        objTemp.fineRatio = GetRSDouble(bizManager, "fineRatio");
                        objTemp.promiseFare = GetRSDouble(bizManager, "promiseFare");
                        objTemp.status = GetRSString(bizManager, "status");
                        objTemp.confirmAllotNo = GetRSString(bizManager, "confirmAllotNo");
                        objTemp.frozenAmount = GetRSDouble(bizManager, "frozenAmount");
                        objTemp.frozenBalance = GetRSDouble(bizManager, "frozenBalance");
                        objTemp.minConfirmAmount = GetRSDouble(bizManager, "minConfirmAmount");
                        objTemp.minConfirmBalance = GetRSDouble(bizManager, "minConfirmBalance");
                        objTemp.remark = GetRSString(bizManager, "remark");
                        objTemp.opStation = GetRSString(bizManager, "opStation");
                        objTemp.opEntrustWay = GetRSString(bizManager, "opEntrustWay");
                        retVal.retVal.Add(objTemp);
                    }
                }

                // pAnsCB is wrapped so that an exception thrown by caller code is logged with
                // CATSBiz_logerror instead of escaping from the callback into the native layer.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                // Runs only when Execute returns nonzero. A zero return leaves error reporting to
                // the lambda's GetLastError path.
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// Queries the amount of shares that can be borrowed, returning a single response object
        /// rather than a list. The object is allocated before Execute, so on a nonzero error code
        /// pAnsCB receives it with maxBalance and maxAmount never assigned.
        /// </summary>
        public void LoanSharesAmountCanbeBorrowedQuery(LoanSharesAmountCanbeBorrowedQueryReq data, T_CatsBizNotify<LoanSharesAmountCanbeBorrowedQueryRsp> pAnsCB)
        {
            BizBeforeExecCheck();

            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_LoanSharesAmountCanbeBorrowedQuery(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", data.acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", data.acct);
            // Only acctType, acct, creditType and symbol are forwarded; this query takes no
            // compactTerm or status.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "creditType", data.creditType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", data.symbol);

            var retVal = new CRetVal<LoanSharesAmountCanbeBorrowedQueryRsp>();
            retVal.retVal = new LoanSharesAmountCanbeBorrowedQueryRsp();
            retVal.nId = bizManager.GetNextSequence();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz LoanSharesAmountCanbeBorrowedQuery({0}):{1}", retVal.nId, DumpObjectSimple(data)));

            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_LoanSharesAmountCanbeBorrowedQuery(bizManager.GetHandle(), (IntPtr x) =>
            {
                int ret = 0;
                string sErrorMsg = "";
                ret = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = ret;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz LoanSharesAmountCanbeBorrowedQuery({0}) CB {1},{2}", retVal.nId, ret, sErrorMsg));

                if (0 == ret)
                {
                    // The two fields are read straight after FetchResult, with no GetNext step in
                    // between, unlike the row-by-row methods in this file.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_FetchResult_LoanSharesAmountCanbeBorrowedQuery(bizManager.GetHandle());
                    retVal.retVal.maxBalance = GetRSDouble(bizManager, "maxBalance");
                    retVal.retVal.maxAmount = GetRSDouble(bizManager, "maxAmount");
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// Runs the confirmed-and-finished agreed-margin query and collects each row into a list
        /// for pAnsCB. It uses the same list-building and error handling as
        /// AgreeMarginCanbeCanceledQuery but sends more filter fields and reads a wider row.
        /// </summary>
        public void AgreeMarginConfirmFinishedQuery(AgreeMarginConfirmFinishedQueryReq data, T_CatsBizNotify<List<AgreeMarginConfirmFinishedQueryRsp>> pAnsCB)
        {
            BizBeforeExecCheck();

            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_AgreeMarginConfirmFinishedQuery(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", data.acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", data.acct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "creditType", data.creditType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", data.symbol);
            // dateFlag, beginDate and endDate are forwarded unchanged as text; no date checking or
            // conversion happens here.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "dateFlag", data.dateFlag);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "beginDate", data.beginDate);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "endDate", data.endDate);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "compactTerm", data.compactTerm.ToString());
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "status", data.status);

            var retVal = new CRetVal<List<AgreeMarginConfirmFinishedQueryRsp>>();
            retVal.retVal = new List<AgreeMarginConfirmFinishedQueryRsp>();
            retVal.nId = bizManager.GetNextSequence();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginConfirmFinishedQuery({0}):{1}", retVal.nId, DumpObjectSimple(data)));

            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_AgreeMarginConfirmFinishedQuery(bizManager.GetHandle(), (IntPtr x) =>
            {
                int ret = 0;
                string sErrorMsg = "";
                ret = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = ret;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginConfirmFinishedQuery({0}) CB {1},{2}", retVal.nId, ret, sErrorMsg));

                if (0 == ret)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_FetchResult_AgreeMarginConfirmFinishedQuery(bizManager.GetHandle());
                    // One response object is built per row until GetNext stops returning 0, so a
                    // success with no rows yields an empty list with nRetCode 0.
                    while (0 == CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        AgreeMarginConfirmFinishedQueryRsp objTemp = new AgreeMarginConfirmFinishedQueryRsp();
                        objTemp.initDate = GetRSString(bizManager, "initDate");
                        objTemp.allotNo = GetRSString(bizManager, "allotNo");
                        objTemp.branchNo = GetRSString(bizManager, "branchNo");
                        objTemp.clientId = GetRSString(bizManager, "clientId");
                        objTemp.fundAccount = GetRSString(bizManager, "fundAccount");
                        objTemp.promiseType = GetRSString(bizManager, "promiseType");
                        objTemp.creditType = GetRSString(bizManager, "creditType");
                        objTemp.moneyType = GetRSString(bizManager, "moneyType");
                        objTemp.exchange = GetRSString(bizManager, "exchange");
                        objTemp.stockCode = GetRSString(bizManager, "stockCode");
                        objTemp.confirmAmount = GetRSDouble(bizManager, "confirmAmount");
                        objTemp.confirmPrice = GetRSDouble(bizManager, "confirmPrice");
                        objTemp.confirmBalance = GetRSDouble(bizManager, "confirmBalance");
                        objTemp.beginDate = GetRSString(bizManager, "beginDate");
                        objTemp.compactTerm = GetRSString(bizManager, "compactTerm");
                        // physicalDays and postponeTimes are the only columns in this file read
                        // with GetRSInt32; the rest use string or double readers.
                        objTemp.physicalDays = GetRSInt32(bizManager, "physicalDays");
                        objTemp.endDate = GetRSString(bizManager, "endDate");
                        objTemp.subEndDate = GetRSString(bizManager, "subEndDate");
                        objTemp.fareRatio = GetRSDouble(bizManager, "fareRatio");
                        objTemp.subFareRatio = GetRSDouble(bizManager, "subFareRatio");
                        objTemp.fineRatio = GetRSDouble(bizManager, "fineRatio");
                        objTemp.promiseFare = GetRSDouble(bizManager, "promiseFare");
                        objTemp.repaidFare = GetRSDouble(bizManager, "repaidFare");
                        objTemp.fineIntegral = GetRSDouble(bizManager, "fineIntegral");
                        objTemp.fineDate = GetRSString(bizManager, "fineDate");
                        objTemp.fineFare1 = GetRSDouble(bizManager, "fineFare1");
                        objTemp.fineFare2 = GetRSDouble(bizManager, "fineFare2");
                        objTemp.repaidFindFare = GetRSDouble(bizManager, "repaidFindFare");
                        objTemp.postponeFlag = GetRSString(bizManager, "postponeFlag");
                        objTemp.postponeTimes = GetRSInt32(bizManager, "postponeTimes");
                        objTemp.frozenAmount = GetRSDouble(bizManager, "frozenAmount");
                        objTemp.frozenBalance = GetRSDouble(bizManager, "frozenBalance");
                        objTemp.recoupAmount = GetRSDouble(bizManager, "recoupAmount");
                        objTemp.recoupBalance = GetRSDouble(bizManager, "recoupBalance");
                        objTemp.recoupOtherBalance = GetRSDouble(bizManager, "recoupOtherBalance");
                        objTemp.repaidAmount = GetRSDouble(bizManager, "repaidAmount");
                        objTemp.repaidBalance = GetRSDouble(bizManager, "repaidBalance");
                        objTemp.status = GetRSString(bizManager, "status");
                        objTemp.remark = GetRSString(bizManager, "remark");
                        objTemp.oriAllotNo = GetRSString(bizManager, "oriAllotNo");
                        objTemp.type = GetRSString(bizManager, "type");
                        retVal.retVal.Add(objTemp);
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// Takes acctType, acct and symbol as plain arguments instead of a request object. It
        /// returns one double through pAnsCB, read from the first result row's entrustAmount
        /// column.
        /// </summary>
        public void AgreeMarginCanbeReturnedAmountQuery(string acctType, string acct, string symbol, T_CatsBizNotify<double> pAnsCB)
        {
            BizBeforeExecCheck();

            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_AgreeMarginCanbeReturnedAmountQuery(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", symbol);

            // No value is assigned to retVal.retVal here. On failure, or when no row comes back,
            // the callback receives whatever CRetVal<double> starts with.
            var retVal = new CRetVal<double>();
            retVal.nId = bizManager.GetNextSequence();
            // With no request object to dump, the three arguments are logged by name. For example,
            // with sequence 12: "Biz
            // AgreeMarginCanbeReturnedAmountQuery(12):acctType=...,acct=...,symbol=...".
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginCanbeReturnedAmountQuery({0}):acctType={1},acct={2},symbol={3}", retVal.nId, acctType, acct, symbol));

            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_AgreeMarginCanbeReturnedAmountQuery(bizManager.GetHandle(), (IntPtr x) =>
            {
                int ret = 0;
                string sErrorMsg = "";
                ret = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = ret;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgreeMarginCanbeReturnedAmountQuery({0}) CB {1},{2}", retVal.nId, ret, sErrorMsg));

                if (0 == ret)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_FetchResult_AgreeMarginCanbeReturnedAmountQuery(bizManager.GetHandle());
                    // This is an if, not a while, so only the first row is read. Any later rows
                    // are ignored and the result is a single number.
                    if (0 == CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        retVal.retVal = GetRSDouble(bizManager, "entrustAmount");
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// Lists lending ratios per security, one response per row. The request carries queryMode,
        /// positionStr and requestNum in addition to the account and symbol.
        /// </summary>
        public void LoanSharesRatioQuery(LoanSharesRatioQueryReq data, T_CatsBizNotify<List<LoanSharesRatioQueryRsp>> pAnsCB)
        {
            BizBeforeExecCheck();

            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_LoanSharesRatioQuery(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", data.acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", data.acct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", data.symbol);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "queryMode", data.queryMode);
            // positionStr and requestNum are forwarded as given, with requestNum turned into text
            // with ToString. The method makes no follow-up calls, so each call returns only what
            // one Execute yields.
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "positionStr", data.positionStr);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "requestNum", data.requestNum.ToString());

            var retVal = new CRetVal<List<LoanSharesRatioQueryRsp>>();
            retVal.retVal = new List<LoanSharesRatioQueryRsp>();
            retVal.nId = bizManager.GetNextSequence();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz LoanSharesRatioQuery({0}):{1}", retVal.nId, DumpObjectSimple(data)));

            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_LoanSharesRatioQuery(bizManager.GetHandle(), (IntPtr x) =>
            {
                int ret = 0;
                string sErrorMsg = "";
                ret = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = ret;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz LoanSharesRatioQuery({0}) CB {1},{2}", retVal.nId, ret, sErrorMsg));

                if (0 == ret)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_FetchResult_LoanSharesRatioQuery(bizManager.GetHandle());
                    // Each row's exchange, stockCode, status strings, ratio doubles and companyNo
                    // are copied into a new object and appended in the order GetNext returns them.
                    while (0 == CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        LoanSharesRatioQueryRsp objTemp = new LoanSharesRatioQueryRsp();
                        objTemp.exchange = GetRSString(bizManager, "exchange");
                        objTemp.stockCode = GetRSString(bizManager, "stockCode");
                        objTemp.finStatus = GetRSString(bizManager, "finStatus");
                        objTemp.fareRatio = GetRSDouble(bizManager, "fareRatio");
                        objTemp.subFareRatio = GetRSDouble(bizManager, "subFareRatio");
                        objTemp.fineRatio = GetRSDouble(bizManager, "fineRatio");
                        objTemp.sloRatio = GetRSDouble(bizManager, "sloRatio");
                        objTemp.sloStatus = GetRSString(bizManager, "sloStatus");
                        objTemp.companyNo = GetRSString(bizManager, "companyNo");
                        retVal.retVal.Add(objTemp);
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// Single-result form of the lending-ratio query. It sends creditType, tradeType and
        /// compactTerm alongside account and symbol, and hands the first row to FillResponse
        /// instead of reading columns inline.
        /// </summary>
        public void LoanSharesRatioQueryNew(LoanSharesRatioQueryNewReq data, T_CatsBizNotify<LoanSharesRatioQueryNewRsp> pAnsCB)
        {
            BizBeforeExecCheck();

            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Prepare_LoanSharesRatioQueryNew(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", data.acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", data.acct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", data.symbol);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "creditType", data.creditType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradeType", data.tradeType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "compactTerm", data.compactTerm.ToString());

            var retVal = new CRetVal<LoanSharesRatioQueryNewRsp>();
            retVal.retVal = new LoanSharesRatioQueryNewRsp();
            retVal.nId = bizManager.GetNextSequence();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz LoanSharesRatioQueryNew({0}):{1}", retVal.nId, DumpObjectSimple(data)));

            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Execute_LoanSharesRatioQueryNew(bizManager.GetHandle(), (IntPtr x) =>
            {
                int ret = 0;
                string sErrorMsg = "";
                ret = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = ret;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz LoanSharesRatioQueryNew({0}) CB {1},{2}", retVal.nId, ret, sErrorMsg));

                if (0 == ret)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_FetchResult_LoanSharesRatioQueryNew(bizManager.GetHandle());
                    // Only the first row is used. If GetNext does not return 0, FillResponse is
                    // never called and pAnsCB receives the object as constructed before Execute.
                    if (0 == CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        // The preallocated response object is passed in so FillResponse can
                        // populate it while the handle is positioned on the first row. That is why
                        // the call must stay inside the GetNext check.
                        FillResponse(retVal.retVal);
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                // Same handling as the other methods: runs only on a nonzero return from Execute,
                // with ExceptionLevel.Normal.
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
    }
}
