/*
 * Wraps the callback-based trade manager from CATSBizManager.GetInstance().GetCatsTrdManager() for
 * margin agreement requests, lendable-amount and ratio queries, compact queries, collateral
 * transfers and direct repayments, and adapts each result for view models. Most task-returning
 * methods first pass the incoming account type and account through
 * AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin, send the translated
 * pair, and bridge the completion callback into a Task with a TaskCompletionSource. Results travel
 * as CRetVal values in which nRetCode 0 means success, and TranslateRetVal copies the status
 * fields while mapping the payload only on success. The transfer and repayment methods branch on
 * WHelper.IsA5CreditAcct to choose between a SingleOrder request and a dedicated request.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Model;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state; each call builds its own
    /// request and, where it returns a Task, its own TaskCompletionSource.
    /// </summary>
    public class FinancingSecuritiesRequestManage
    {
        /// <summary>
        /// Converts a manager result into another payload type while keeping nRetCode, sErrorMsg,
        /// arg and nId unchanged. The payload is mapped only when nRetCode is 0 and a mapper is
        /// given; otherwise retVal keeps the default of TTarget. For example, a list result with
        /// nRetCode 7 comes back with code 7, the same message and a null list, and the mapper is
        /// never called, so mappers need not handle failed payloads.
        /// </summary>
        static CRetVal<TTarget> TranslateRetVal<TOrigin, TTarget>(CRetVal<TOrigin> retValOrigin, Func<TOrigin, TTarget> func)
        {
            CRetVal<TTarget> retValTrans = new CRetVal<TTarget>();
            retValTrans.nRetCode = retValOrigin.nRetCode;
            retValTrans.sErrorMsg = retValOrigin.sErrorMsg;
            retValTrans.arg = retValOrigin.arg;
            retValTrans.nId = retValOrigin.nId;
            // Checking nRetCode first means a mapper that reads fields of the payload is not run
            // on a failed reply, where the payload may be null or partial.
            if (retValOrigin.nRetCode == 0 && func != null)
            {
                retValTrans.retVal = func(retValOrigin.retVal);
            }
            return retValTrans;
        }



        /// <summary>
        /// 保证金申请
        /// </summary>
        /// <param name="request"></param>
        /// <param name="callback"></param>
        public static void AgreeMarginApply(AgreeMarginApplyRequest request, System.Action<bool, string> callback)
        {
            // A null request returns at once without invoking the callback, so callers that wait
            // on the callback get no answer in that case. This variant sends request.Acct and
            // request.AcctType as given, without the account translation used by
            // AgreeMarginApply2.
            if (request == null)
            {
                return;
            }
            try
            {
                // Each double is checked for NaN and replaced with 0 before it is narrowed to
                // float, because the request fields are float. Only NaN is caught: an infinity
                // stays infinite after the cast, and the float keeps roughly seven significant
                // digits, so a rate such as 0.000123456789 arrives rounded.
                AgreeMarginApplyData data = new AgreeMarginApplyData
                {
                    acct = request.Acct, //窗口同时指定一个单元账户，则可不填
                    acctType = request.AcctType, //窗口同时指定一个单元账户，则可不填
                    compactTerm = request.CompactTerm.ToInt(0), //合约期限	
                    creditType = request.CreditType, //信用类型0普通，1融资、2融券
                    entrustAmount = double.IsNaN(request.EntrustAmount) ? 0 : (float)request.EntrustAmount,//委托数量
                    fareRatio = double.IsNaN(request.FareRatio) ? 0 : (float)request.FareRatio,//费率
                    fineRatio = double.IsNaN(request.FineRatio) ? 0 : (float)request.FineRatio,//罚息利率
                    subFareRatio = double.IsNaN(request.SubFareRatio) ? 0 : (float)request.SubFareRatio,//利差费率
                    symbol = request.Symbol, //合约对应证券代码
                    type = request.TType,
                };

                // The completion delegate calls the callback directly, with no dispatcher
                // marshalling, so a callback that touches WPF controls has to marshal itself.
                CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginApply(data,
                (CRetVal<string> ret) =>
                {
                    // On success the callback gets true and the string payload; on failure it gets
                    // false and the code in brackets before the message, e.g. code 1001 with
                    // message "x" becomes "[1001]x".
                    callback?.Invoke(ret.nRetCode == 0, ret.nRetCode == 0 ? ret.retVal : $"[{ret.nRetCode}]{ret.sErrorMsg}");
                });
            }
            catch (CATSBizException e)
            {
                // Only a CATSBizException thrown while building or submitting the request lands
                // here; it is logged and reported through the callback in the same "[code]message"
                // form as a failed reply, so the caller sees one reporting path.
                WHelper.AppendEventLog(LogLevel.Error, $"AgreeMarginApply Exception: {e.ErrorCode}, {e.ErrorMsg}");
                callback?.Invoke(false, $"[{e.ErrorCode}]{e.ErrorMsg}");
            }
            return;
        }
        /// <summary>
        /// Task form of the margin application: the account pair is translated first, then the
        /// request goes out with the translated pair and the task completes when the manager's
        /// callback fires. Translation failure returns its code and message with an empty string
        /// payload; a CATSBizException returns code -1 and is logged; other exception types are not
        /// caught and fault the returned task.
        /// </summary>
        public static async System.Threading.Tasks.Task<CRetVal<string>> AgreeMarginApply2(AgreeMarginApplyRequest request)
        {
            try
            {
                // The translation is awaited before anything is sent, so a failed translation
                // means no application reaches the manager at all.
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(request.AcctType, request.Acct);
                if (acctTranslation.nRetCode == 0)
                {
                    // The source is created only on the success path, and only the manager
                    // callback completes it; the awaited task therefore finishes only when that
                    // callback runs.
                    var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<string>>();

                    // Item1 of the translated pair fills acctType and Item2 fills acct; the other
                    // fields follow the same NaN-to-zero and float narrowing rules as
                    // AgreeMarginApply.
                    AgreeMarginApplyData data = new AgreeMarginApplyData
                    {
                        acctType = acctTranslation.retVal.Item1,
                        acct = acctTranslation.retVal.Item2,
                        compactTerm = request.CompactTerm.ToInt(0), //合约期限	
                        creditType = request.CreditType, //信用类型0普通，1融资、2融券
                        entrustAmount = double.IsNaN(request.EntrustAmount) ? 0 : (float)request.EntrustAmount,//委托数量
                        fareRatio = double.IsNaN(request.FareRatio) ? 0 : (float)request.FareRatio,//费率
                        fineRatio = double.IsNaN(request.FineRatio) ? 0 : (float)request.FineRatio,//罚息利率
                        subFareRatio = double.IsNaN(request.SubFareRatio) ? 0 : (float)request.SubFareRatio,//利差费率
                        symbol = request.Symbol, //合约对应证券代码
                        type = request.TType,
                    };
                    CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginApply(data,
                    (CRetVal<string> ret) =>
                    {
                        // An identity mapper is passed so the string payload is kept as is on
                        // success and left at its default on failure. TrySetResult is used, so a
                        // second callback would be ignored rather than throwing.
                        tcs.TrySetResult(TranslateRetVal(ret, x => x));
                    });
                    return await tcs.Task;
                }
                // A failed translation is passed on with its own code and message and an empty
                // string payload, so callers can tell it apart only by the code and text.
                return new CRetVal<string>()
                {
                    nRetCode = acctTranslation.nRetCode,
                    sErrorMsg = acctTranslation.sErrorMsg,
                    retVal = string.Empty,
                };
            }
            catch (CATSBizException e)
            {
                // A CATSBizException is turned into code -1 with the exception's full ToString
                // text as the message, unlike the callback variants, which report
                // "[ErrorCode]ErrorMsg".
                var retVal = new CRetVal<string>()
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = string.Empty,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz AgreeMarginApply " + retVal.sErrorMsg);
                return retVal;
            }
        }

        /// <summary>
        /// 保证金取消
        /// </summary>
        /// <param name="acct"></param>
        /// <param name="acctType"></param>
        /// <param name="allotNo">分配序号</param>
        /// <param name="callback"></param>
        public static void AgreeMarginCancel(string acctType, string acct, string allotNo, System.Action<bool, string> callback)
        {
            // Cancels by allocation number using the caller's account type and account as given,
            // without translation; results and CATSBizException are reported through the callback
            // in the "[code]message" form.
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginCancel(acctType, acct, allotNo,
                (CRetVal<string> ret) =>
                {
                    callback?.Invoke(ret.nRetCode == 0, ret.nRetCode == 0 ? ret.retVal : $"[{ret.nRetCode}]{ret.sErrorMsg}");
                });
            }
            catch (CATSBizException e)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"AgreeMarginCancel Exception: {e.ErrorCode}, {e.ErrorMsg}");
                callback?.Invoke(false, $"[{e.ErrorCode}]{e.ErrorMsg}");
            }
            return;
        }
        /// <summary>
        /// Task form of the cancel. The completion source is created before the try block so that
        /// both the manager callback and the catch block complete the same task, and the final
        /// await covers both paths; a failed translation returns directly without using the source.
        /// </summary>
        public static async System.Threading.Tasks.Task<CRetVal<string>> AgreeMarginCancel2(string acctType, string acct, string allotNo)
        {
            var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<string>>();

            try
            {
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
                if (acctTranslation.nRetCode == 0)
                {
                    // The parameters are overwritten with the translated pair, Item1 as account
                    // type and Item2 as account, before they are passed to the manager.
                    acctType = acctTranslation.retVal.Item1;
                    acct = acctTranslation.retVal.Item2;
                    CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginCancel(acctType, acct, allotNo,
                    (CRetVal<string> ret) =>
                    {
                        tcs.TrySetResult(TranslateRetVal(ret, x => x));
                    });
                }
                else
                {
                    return new CRetVal<string>()
                    {
                        nRetCode = acctTranslation.nRetCode,
                        sErrorMsg = acctTranslation.sErrorMsg,
                        retVal = string.Empty,
                    };
                }
            }
            catch (CATSBizException e)
            {
                var retVal = new CRetVal<string>()
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = string.Empty,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz AgreeMarginCancel " + retVal.sErrorMsg);
                // Completing the source here instead of returning keeps a single exit at the final
                // await, which then returns this code -1 result.
                tcs.TrySetResult(retVal);
            }
            // Reached after a successful translation or a caught exception; in the first case it
            // waits for the manager callback, in the second the task is already complete.
            return await tcs.Task;
        }
        
        /// <summary>
        /// 可融资金可融证券查询
        /// </summary>
        /// <param name="acct"></param>
        /// <param name="acctype"></param>
        /// <param name="creditType"></param>
        /// <param name="symbol"></param>
        public static async System.Threading.Tasks.Task<CRetVal<List<LoanSharesQueryViewModel>>> QueryLoanFundsAndShares(string acct, string acctype, string creditType, string symbol)
        {
            try
            {
                // Looks up lendable funds and shares for the translated account; the credit type
                // and symbol are forwarded unchanged, and the reply rows are copied into
                // LoanSharesQueryViewModel objects.
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctype, acct);
                if (acctTranslation.nRetCode == 0)
                {
                    var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<List<LoanSharesQueryViewModel>>>();

                    CATSBizManager_CSharp.LoanSharesQueryReq req = new CATSBizManager_CSharp.LoanSharesQueryReq
                    {
                        acctType = acctTranslation.retVal.Item1, //账户类型
                        acct = acctTranslation.retVal.Item2, //账号
                        creditType = creditType,
                        symbol = symbol, //代码
                    };

                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsTrdManager().LoanSharesQuery(req, (CRetVal<List<LoanSharesQueryRsp>> ret) =>
                    {
                        // On success a null or empty reply list becomes an empty list, never null;
                        // each row's term fields for 0, 3, 7, 14, 28 and 182 are copied one to
                        // one. On failure TranslateRetVal skips this mapper and the result carries
                        // a null list.
                        var retResult = TranslateRetVal(ret, x =>
                        {
                            List<LoanSharesQueryViewModel> vms = new List<LoanSharesQueryViewModel>();
                            if (x != null && x.Count > 0)
                            {
                                foreach (var item in x)
                                {
                                    vms.Add(new LoanSharesQueryViewModel
                                    {
                                        Exchange = item.exchange,
                                        StockCode = item.stockCode,
                                        Type = item.type,
                                        CreditType = item.creditType,
                                        CompanyNo = item.companyNo,
                                        Term0Amount = item.term0Amount,
                                        Term3Amount = item.term3Amount,
                                        Term7Amount = item.term7Amount,
                                        Term14Amount = item.term14Amount,
                                        Term28Amount = item.term28Amount,
                                        Term182Amount = item.term182Amount
                                    });
                                }
                            }
                            return vms;
                        });
                        tcs.TrySetResult(retResult);
                    });
                    return await tcs.Task;
                }
                // A failed translation is returned with a null list payload rather than an empty
                // list, so callers must check nRetCode before using retVal.
                return new CRetVal<List<LoanSharesQueryViewModel>>()
                {
                    nRetCode = acctTranslation.nRetCode,
                    sErrorMsg = acctTranslation.sErrorMsg,
                    retVal = null,
                };
            }
            catch (CATSBizException e)
            {
                // A CATSBizException is logged and returned as code -1 with a null list, with the
                // exception text as the message.
                var retVal = new CRetVal<List<LoanSharesQueryViewModel>>()
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = null,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryLoanFundsAndShares " + retVal.sErrorMsg);
                return retVal;
            }
        }

        /// <summary>
        /// Variant of the lendable query that takes an optional actionIn (empty by default) and
        /// maps the newer reply type, with the same translation, error and null-list rules as
        /// QueryLoanFundsAndShares.
        /// </summary>
        public static async System.Threading.Tasks.Task<CRetVal<List<LoanSharesQueryNewViewModel>>> QueryLoanFundsAndSharesNew(string acct, string acctype, string creditType, string symbol, string actionIn = "")
        {
            try
            {
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctype, acct);
                if (acctTranslation.nRetCode == 0)
                {
                    var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<List<LoanSharesQueryNewViewModel>>>();
                    // The request fixes a term window of 0 to 999 and sends empty tradeType and
                    // positionStr, so a single call asks for every term in that range from the
                    // first position; only creditType, symbol and actionIn come from the caller.
                    LoanSharesQueryNewReq req = new LoanSharesQueryNewReq
                    {
                        acctType = acctTranslation.retVal.Item1, //账户类型
                        acct = acctTranslation.retVal.Item2, //账号
                        creditType = creditType,
                        symbol = symbol, //代码
                        tradeType = "",//交易类型
                        actionIn = actionIn,//委托标志
                        minTerm = 0,
                        maxTerm = 999,
                        positionStr = "",
                    };

                    CATSBizManager.GetInstance().GetCatsTrdManager().LoanSharesQueryNew(req, (CRetVal<List<LoanSharesQueryNewRsp>> ret) =>
                    {
                        var retResult = TranslateRetVal(ret, x =>
                        {
                            // Rows map one to one into LoanSharesQueryNewViewModel, including
                            // term, maxTerm and amount; a null or empty reply still yields an
                            // empty list on success.
                            List<LoanSharesQueryNewViewModel> vms = new List<LoanSharesQueryNewViewModel>();
                            if (x != null && x.Count > 0)
                            {
                                foreach (var item in x)
                                {
                                    vms.Add(new LoanSharesQueryNewViewModel
                                    {
                                        InitDate = item.initDate,
                                        TeamNo = item.teamNo,
                                        CreditType = item.creditType,
                                        Exchange = item.exchange,
                                        StockCode = item.stockCode,
                                        LendstkType = item.lendstkType,
                                        Term = item.term,
                                        MaxTerm = item.maxTerm,
                                        Amount = item.amount,
                                        CompanyNo = item.companyNo,
                                        Type = item.type,
                                        Note = item.note,
                                        Remark = item.remark
                                    });
                                }
                            }
                            return vms;
                        });
                        tcs.TrySetResult(retResult);
                    });
                    return await tcs.Task;
                }
                return new CRetVal<List<LoanSharesQueryNewViewModel>>()
                {
                    nRetCode = acctTranslation.nRetCode,
                    sErrorMsg = acctTranslation.sErrorMsg,
                    retVal = null,
                };
            }
            catch (CATSBizException e)
            {
                var retVal = new CRetVal<List<LoanSharesQueryNewViewModel>>()
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = null,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryLoanFundsAndSharesNew " + retVal.sErrorMsg);
                return retVal;
            }
        }

        /// <summary>
        /// 融资融券担保品划转
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="symbol"></param>
        /// <param name="creditType"></param>
        public static async System.Threading.Tasks.Task<CRetVal<List<LoanSharesRatioQueryRsp>>> LoanSharesRatioQuery(string acctType, string acct, string symbol, string creditType)
        {
            try
            {
                // Queries ratios for the translated account and returns the reply list without
                // conversion; the caller's creditType is sent as queryMode.
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
                if (acctTranslation.nRetCode == 0)
                {
                    var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<List<LoanSharesRatioQueryRsp>>>();
                    // positionStr is sent empty, so this call asks from the first position and
                    // issues no follow-up requests of its own.
                    LoanSharesRatioQueryReq req = new LoanSharesRatioQueryReq
                    {
                        symbol = symbol,      //需划转证券代码
                        acctType = acctTranslation.retVal.Item1, //账户类型
                        acct = acctTranslation.retVal.Item2,//账户
                        queryMode = creditType, //查询模式
                        positionStr = string.Empty
                    };

                    CATSBizManager.GetInstance().GetCatsTrdManager().LoanSharesRatioQuery(req, (CRetVal<List<LoanSharesRatioQueryRsp>> ret) =>
                    {
                        // The identity mapper returns the manager's list object itself on success;
                        // on failure the list is null.
                        tcs.TrySetResult(TranslateRetVal(ret, x => x));
                    });
                    return await tcs.Task;
                }
                return new CRetVal<List<LoanSharesRatioQueryRsp>>()
                {
                    nRetCode = acctTranslation.nRetCode,
                    sErrorMsg = acctTranslation.sErrorMsg,
                    retVal = null,
                };
            }
            catch (CATSBizException e)
            {
                var retVal = new CRetVal<List<LoanSharesRatioQueryRsp>>()
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = null,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz LoanSharesRatioQuery " + retVal.sErrorMsg);
                return retVal;
            }
        }
        public static async System.Threading.Tasks.Task<CRetVal<LoanSharesRatioQueryNewRsp>> LoanSharesRatioQueryNew(string acctType, string acct, string symbol, string creditType, string tradeType, int compactTerm)
        {
            try
            {
                // Ratio query carrying tradeType and compactTerm as well; the single reply object
                // is passed through unchanged on success and is null on failure or failed
                // translation.
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
                if (acctTranslation.nRetCode == 0)
                {
                    var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<LoanSharesRatioQueryNewRsp>>();
                    // Unlike LoanSharesRatioQuery, the caller's creditType goes into a field named
                    // creditType here, and no position string is sent.
                    LoanSharesRatioQueryNewReq req = new LoanSharesRatioQueryNewReq
                    {
                        symbol = symbol,      //需划转证券代码
                        acctType = acctTranslation.retVal.Item1, //账户类型
                        acct = acctTranslation.retVal.Item2,//账户
                        creditType = creditType, //查询模式
                        tradeType = tradeType, //交易类型
                        compactTerm = compactTerm
                    };

                    CATSBizManager.GetInstance().GetCatsTrdManager().LoanSharesRatioQueryNew(req, (CRetVal<LoanSharesRatioQueryNewRsp> ret) =>
                    {
                        tcs.TrySetResult(TranslateRetVal(ret, x => x));
                    });
                    return await tcs.Task;
                }
                return new CRetVal<LoanSharesRatioQueryNewRsp>()
                {
                    nRetCode = acctTranslation.nRetCode,
                    sErrorMsg = acctTranslation.sErrorMsg,
                    retVal = null,
                };
            }
            catch (CATSBizException e)
            {
                var retVal = new CRetVal<LoanSharesRatioQueryNewRsp>()
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = null,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz LoanSharesRatioQueryNew " + retVal.sErrorMsg);
                return retVal;
            }
        }
        /// <summary>
        /// 查询合约
        /// </summary>
        /// <param name="req"></param>
        public static async System.Threading.Tasks.Task<CRetVal<QueryCreditCompactRsp>> QueryCreditCompactAll(QueryCreditCompactReq req)
        {
            // Gathers every page of credit compacts into one dictionary by calling
            // QueryCreditCompact repeatedly. The caller's req is changed in place: its positionStr
            // moves forward after each page, so a reused request object starts from where the last
            // run stopped. No account translation is done and exceptions from the manager call are
            // not caught here.
            var tcsAll = new System.Threading.Tasks.TaskCompletionSource<CRetVal<QueryCreditCompactRsp>>();

            Dictionary<string, CreditCompact> m_Compacts = new Dictionary<string, CreditCompact>();
            bool queryNextPage = false;
            do
            {
                // Reset at the top of each pass so a failed or empty page ends the loop even if
                // the previous page asked for more.
                queryNextPage = false;
                CRetVal<QueryCreditCompactRsp> queryResult = await QueryCreditCompact(req);
                // A page counts only when it succeeded, has a payload and holds at least one key;
                // a failed page has a null payload, because QueryCreditCompact discards it.
                if (queryResult.nRetCode == 0 && queryResult.retVal != null && queryResult.retVal.m_Compacts.Keys.Count > 0)
                {
                    // The position string returned with this page is fed back into the request so
                    // the next call continues after the last entry received.
                    req.positionStr = queryResult.retVal.positionStr;
                    // Another page is requested only when this page came back full. With
                    // requestNum 100 and pages of 100, 100 and 37 entries, three calls run and 237
                    // entries are gathered; if the total is an exact multiple of requestNum, one
                    // extra call returns an empty page and ends the loop.
                    queryNextPage = queryResult.retVal.m_Compacts.Values.Count == req.requestNum;
                    foreach (string key in queryResult.retVal.m_Compacts.Keys)
                    {
                        // Dictionary.Add throws ArgumentException on a repeated key, so the pages
                        // must not overlap in their keys.
                        m_Compacts.Add(key, queryResult.retVal.m_Compacts[key]);
                    }
                }
                // When the loop is about to end, the last page's result carries the outcome: its
                // payload's dictionary is replaced by the accumulated one, so the caller receives
                // all pages in one response with the final positionStr.
                if(queryNextPage == false)
                {
                    // If the last page failed, its payload is null and the entries gathered from
                    // earlier pages are not attached; the failure code and message are returned
                    // alone.
                    if (queryResult.retVal != null)
                    {
                        queryResult.retVal.m_Compacts = m_Compacts;
                    }
                    // TrySetResult runs at most once, because this branch is taken only on the
                    // final pass.
                    tcsAll.TrySetResult(queryResult);
                }
            }
            while (queryNextPage);


            // The source is already completed inside the loop, so this await returns immediately.
            return await tcsAll.Task;
        }

        public static async System.Threading.Tasks.Task<CRetVal<QueryCreditCompactRsp>> QueryCreditCompact(QueryCreditCompactReq req)
        {
            // Sends one page request as given, with no account translation and no exception
            // handling, and completes when the manager calls back.
            var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<QueryCreditCompactRsp>>();


            CATSBizManager.GetInstance().GetCatsTrdManager().QueryCreditCompact(req, (CRetVal<QueryCreditCompactRsp> ret) =>
            {
                // Success here is judged by nRetCode. When it is non-zero, the
                // payload is discarded and only the code and message are passed on.
                if (ret.nRetCode == 0)
                {
                    // A successful reply is passed on as the same object, keeping arg, nId and the
                    // payload.
                    tcs.TrySetResult(ret);
                }
                else
                {
                    tcs.TrySetResult(new CRetVal<QueryCreditCompactRsp>()
                    {
                        nRetCode = ret.nRetCode,
                        sErrorMsg = ret.sErrorMsg,
                        retVal = null
                    });
                }
            });

            return await tcs.Task;
        }

        /// <summary>
        /// 融资申请分配查询
        /// </summary>
        /// <param name="param">Status 为空时，查询全部可撤委托</param>
        public static async System.Threading.Tasks.Task<CRetVal<List<AgreeMarginRspViewModel>>> AgreeMarginApplyQuery(AgreeMarginApplyQueryParamViewModel param)
        {
            try
            {
                // Queries financing application allocations for the translated account;
                // creditType, compactTerm, status and symbol come from the parameter object
                // unchanged.
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(param.AcctType, param.Acct);
                if (acctTranslation.nRetCode == 0)
                {
                    var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<List<AgreeMarginRspViewModel>>>();

                    AgreeMarginApplyQueryReq req = new AgreeMarginApplyQueryReq
                    {
                        acctType = acctTranslation.retVal.Item1, //账户类型
                        acct = acctTranslation.retVal.Item2, //账号
                        creditType = param.CreditType,
                        compactTerm = param.CompactTerm,
                        status = param.Status,
                        symbol = param.Symbol, //代码
                    };

                    CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginApplyQuery(req, (CRetVal<List<AgreeMarginApplyQueryRsp>> ret) =>
                    {
                        // Each reply row is copied field by field into AgreeMarginRspViewModel,
                        // including confirm and entrust status; a null or empty reply list becomes
                        // an empty list on success and a null list on failure.
                        var retResult = TranslateRetVal(ret, x =>
                        {
                            List<AgreeMarginRspViewModel> vms = new List<AgreeMarginRspViewModel>();
                            if (x != null && x.Count > 0)
                            {
                                foreach (var item in x)
                                {
                                    vms.Add(new AgreeMarginRspViewModel
                                    {
                                        Exchange = item.exchange,
                                        StockCode = item.stockCode,
                                        StockAccount = item.stockAccount,
                                        CreditType = item.creditType,
                                        CompactTerm = item.compactTerm,
                                        ConfirmAllotNo = item.confirmAllotNo,
                                        MinConfirmAmount = item.minConfirmAmount,
                                        MinConfirmBalance = item.minConfirmBalance,
                                        AppType = item.appType,
                                        AllotNo = item.allotNo,
                                        BeginDate = item.beginDate,
                                        BranchNo = item.branchNo,
                                        ClientId = item.clientId,
                                        CurrDate = item.currDate,
                                        CurrTime = item.currTime,
                                        EntrustAmount = item.entrustAmount,//委托数量
                                        EntrustBalance = item.entrustBalance,
                                        EntrustPrice = item.entrustPrice,
                                        FareRatio = item.fareRatio,
                                        FineRatio = item.fineRatio,
                                        FrozenAmount = item.frozenAmount,
                                        FundAccount = item.fundAccount,
                                        FrozenBalance = item.frozenBalance,
                                        InitDate = item.initDate,
                                        MoneyType = item.moneyType,
                                        OpEntrustWay = item.opEntrustWay,
                                        OpStation = item.opStation,
                                        PromiseFare = item.promiseFare,
                                        Remark = item.remark,
                                        Status = item.status,
                                        SubFareRatio = item.subFareRatio,
                                        Type = item.type,
                                        ConfirmAmount = item.confirmAmount,
                                        EntrustStatus = item.entrustStatus
                                    });
                                }
                            }
                            return vms;
                        });
                        tcs.TrySetResult(retResult);
                    });
                    return await tcs.Task;
                }
                // Failed translation and caught CATSBizException both return a null list, the
                // latter with code -1.
                return new CRetVal<List<AgreeMarginRspViewModel>>()
                {
                    nRetCode = acctTranslation.nRetCode,
                    sErrorMsg = acctTranslation.sErrorMsg,
                    retVal = null,
                };
            }
            catch (CATSBizException e)
            {
                var retVal = new CRetVal<List<AgreeMarginRspViewModel>>()
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = null,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz AgreeMarginApplyQuery " + retVal.sErrorMsg);
                return retVal;
            }
        }

        /// <summary>
        /// 确认融资申请
        /// </summary>
        public static void AgreeMarginForward(string acct, string acctType, string allotNo,
                                        int compactTerm, double fareRatio, double subFareRatio,
                                        double fineRatio, string endDate, System.Action<bool, string> callback)
        {
            try
            {
                // Confirms an application with the caller's account values as given, without
                // translation; the term, ratios and end date are forwarded unchanged and the
                // result reaches the callback as true with the payload or false with
                // "[code]message".
                CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginForward(acctType, acct, allotNo,
                compactTerm, fareRatio, subFareRatio, fineRatio, endDate,
                 (CRetVal<string> ret) =>
                 {
                     callback?.Invoke(ret.nRetCode == 0, ret.nRetCode == 0 ? ret.retVal : $"[{ret.nRetCode}]{ret.sErrorMsg}");
                 });
            }
            catch (CATSBizException e)
            {
                // A synchronous CATSBizException is logged and reported through the same callback
                // as a failed reply.
                WHelper.AppendEventLog(LogLevel.Error, $"AgreeMarginForward Exception: {e.ErrorCode}, {e.ErrorMsg}");
                callback?.Invoke(false, $"[{e.ErrorCode}]{e.ErrorMsg}");
            }
        }
        public static async System.Threading.Tasks.Task<CRetVal<string>> AgreeMarginForward2(string acct, string acctType, string allotNo,
                                        int compactTerm, double fareRatio, double subFareRatio,
                                        double fineRatio, string endDate)
        {
            // Task form of the confirm, built like AgreeMarginCancel2: one completion source
            // serves both the manager callback and the catch block, while a failed translation
            // returns directly with an empty string payload.
            var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<string>>();
            try
            {
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
                if (acctTranslation.nRetCode == 0)
                {
                    // The translated pair replaces the parameters, Item1 as account type and Item2
                    // as account.
                    acctType = acctTranslation.retVal.Item1;
                    acct = acctTranslation.retVal.Item2;
                    CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginForward(acctType, acct, allotNo,
                    compactTerm, fareRatio, subFareRatio, fineRatio, endDate,
                     (CRetVal<string> ret) =>
                     {
                         tcs.TrySetResult(TranslateRetVal(ret, x => x));
                     });
                }
                else
                {
                    return new CRetVal<string>()
                    {
                        nRetCode = acctTranslation.nRetCode,
                        sErrorMsg = acctTranslation.sErrorMsg,
                        retVal = string.Empty,
                    };
                }
            }
            catch (CATSBizException e)
            {
                var retVal = new CRetVal<string>()
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = string.Empty,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz AgreeMarginForward " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return await tcs.Task;
        }
        /// <summary>
        /// 偿还保证金
        /// </summary>
        /// <param name="param"></param>
        /// <param name="callback"></param>
        public static void AgreeMarginFinish(AgreeMarginFinishViewModel param, System.Action<bool, AgreeMarginFinishRspViewModel, string> callback)
        {
            try
            {
                // The request uses the caller's account values as given; RepaidAmount is cast to
                // float, so large amounts lose precision beyond about seven significant digits.
                AgreeMarginFinishReq req = new AgreeMarginFinishReq
                {
                    acct = param.Acct,
                    acctType = param.AcctType,
                    allotNo = param.AllotNo,
                    repaidAmount = (float)param.RepaidAmount,
                };
                CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginFinish(req,
                (CRetVal<AgreeMarginFinishRsp> ret) =>
                {
                    // On success the view model takes allotNo and promiseFare from the payload and
                    // the reply's sErrorMsg as Desc, and the callback's message argument is empty.
                    if (ret.nRetCode == 0)
                    {
                        callback?.Invoke(true, new AgreeMarginFinishRspViewModel
                        {
                            AllotNo = ret.retVal.allotNo,
                            PromiseFare = ret.retVal.promiseFare,
                            Desc = ret.sErrorMsg
                        }, string.Empty);
                    }
                    else
                    {
                        // This failure message has a space after the bracket, "[code] message",
                        // unlike the "[code]message" used in the catch block below.
                        callback?.Invoke(false, null, $"[{ret.nRetCode}] {ret.sErrorMsg}");
                    }
                });
            }
            catch (CATSBizException e)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"AgreeMarginFinish Exception: {e.ErrorCode}, {e.ErrorMsg}");
                callback?.Invoke(false, null, $"[{e.ErrorCode}]{e.ErrorMsg}");
            }
        }
        public static async System.Threading.Tasks.Task<CRetVal<AgreeMarginFinishRspViewModel>> AgreeMarginFinish2(AgreeMarginFinishViewModel param)
        {
            // Task form of repayment: the translated account pair is sent, and the manager
            // callback or the catch block completes the shared source; a failed translation
            // returns directly with a null payload.
            var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<AgreeMarginFinishRspViewModel>>();
            try
            {
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(param.AcctType, param.Acct);
                if (acctTranslation.nRetCode == 0)
                {
                    AgreeMarginFinishReq req = new AgreeMarginFinishReq
                    {
                        acctType = acctTranslation.retVal.Item1,
                        acct = acctTranslation.retVal.Item2,
                        allotNo = param.AllotNo,
                        repaidAmount = (float)param.RepaidAmount,
                    };
                    CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginFinish(req,
                    (CRetVal<AgreeMarginFinishRsp> ret) =>
                    {
                        // The mapper runs only on success, so x is the reply payload there; Desc
                        // again takes the reply's message text, which on success holds whatever
                        // text the manager put in sErrorMsg.
                        tcs.TrySetResult(TranslateRetVal(ret, x => new AgreeMarginFinishRspViewModel
                        {
                            AllotNo = x.allotNo,
                            PromiseFare = x.promiseFare,
                            Desc = ret.sErrorMsg
                        }));
                    });
                }
                else
                {
                    return new CRetVal<AgreeMarginFinishRspViewModel>()
                    {
                        nRetCode = acctTranslation.nRetCode,
                        sErrorMsg = acctTranslation.sErrorMsg,
                        retVal = null,
                    };
                }
            }
            catch (CATSBizException e)
            {
                var retVal = new CRetVal<AgreeMarginFinishRspViewModel>()
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = null,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz AgreeMarginFinish " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return await tcs.Task;
        }

        /// <summary>
        /// 查询有效合同
        /// </summary>
        /// <param name="param"></param>
        public static async System.Threading.Tasks.Task<CRetVal<List<AgreeMarginConfirmRspViewModel>>> AgreeMarginConfirmQuery(AgreeMarginConfirmViewModel param)
        {
            try
            {
                // Queries current contracts for the translated account and converts each row into
                // AgreeMarginConfirmRspViewModel.
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(param.AcctType, param.Acct);
                if (acctTranslation.nRetCode == 0)
                {
                    var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<List<AgreeMarginConfirmRspViewModel>>>();

                    AgreeMarginConfirmQueryReq req = new AgreeMarginConfirmQueryReq
                    {
                        acctType = acctTranslation.retVal.Item1,
                        acct = acctTranslation.retVal.Item2,
                        compactTerm = param.CompactTerm,
                        creditType = param.CreditType,
                        status = param.Status,
                        symbol = param.Symbol,
                    };

                    CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginConfirmQuery(req, (CRetVal<List<AgreeMarginConfirmQueryRsp>> ret) =>
                    {
                        // Fields are copied one to one, including the fine, recoup and repaid
                        // amounts and orderStatus; on success a null or empty reply list gives an
                        // empty list.
                        var retResult = TranslateRetVal(ret, x =>
                        {
                            List<AgreeMarginConfirmRspViewModel> vms = new List<AgreeMarginConfirmRspViewModel>();
                            if (x != null && x.Count > 0)
                            {
                                foreach (var item in x)
                                {
                                    AgreeMarginConfirmRspViewModel vm = new AgreeMarginConfirmRspViewModel
                                    {
                                        AllotNo = item.allotNo,
                                        BeginDate = item.beginDate,
                                        BranchNo = item.branchNo,
                                        ClientId = item.clientId,
                                        CompactTerm = item.compactTerm,
                                        ConfirmAmount = item.confirmAmount,
                                        ConfirmBalance = item.confirmBalance,
                                        ConfirmPrice = item.confirmPrice,
                                        CreditType = item.creditType,
                                        EndDate = item.endDate,
                                        Exchange = item.exchange,
                                        FareRatio = item.fareRatio,
                                        FineDate = item.fineDate,
                                        FrozenAmount = item.frozenAmount,
                                        FrozenBalance = item.frozenBalance,
                                        FineFare1 = item.fineFare1,
                                        FineFare2 = item.fineFare2,
                                        FineIntegral = item.fineIntegral,
                                        FineRatio = item.fineRatio,
                                        FundAccount = item.fundAccount,
                                        InitDate = item.initDate,
                                        MoneyType = item.moneyType,
                                        OriAllotNo = item.oriAllotNo,
                                        PhysicalDays = item.physicalDays,
                                        PostponeFlag = item.postponeFlag,
                                        PostponeTimes = item.postponeTimes,
                                        PromiseFare = item.promiseFare,
                                        PromiseType = item.promiseType,
                                        RecoupAmount = item.recoupAmount,
                                        RecoupBalance = item.recoupBalance,
                                        RecoupOtherBalance = item.recoupOtherBalance,
                                        Remark = item.remark,
                                        RepaidAmount = item.repaidAmount,
                                        RepaidBalance = item.repaidBalance,
                                        RepaidFare = item.repaidFare,
                                        RepaidFindFare = item.repaidFindFare,
                                        Status = item.status,
                                        StockCode = item.stockCode,
                                        SubEndDate = item.subEndDate,
                                        SubFareRatio = item.subFareRatio,
                                        Type = item.type,
                                        OrderStatus = item.orderStatus
                                    };
                                    vms.Add(vm);
                                }
                            }
                            return vms;
                        });
                        tcs.TrySetResult(retResult);
                    });
                    return await tcs.Task;
                }
                // Failed translation yields a null list with the translation's code and message; a
                // CATSBizException yields code -1 with the exception text.
                return new CRetVal<List<AgreeMarginConfirmRspViewModel>>()
                {
                    nRetCode = acctTranslation.nRetCode,
                    sErrorMsg = acctTranslation.sErrorMsg,
                    retVal = null,
                };
            }
            catch (CATSBizException e)
            {
                var retVal = new CRetVal<List<AgreeMarginConfirmRspViewModel>>()
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = null,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz AgreeMarginConfirmQuery " + retVal.sErrorMsg);
                return retVal;
            }
        }

        /// <summary>
        /// 查询可撤委托
        /// </summary>
        /// <param name="param"></param>
        /// <param name="callback"></param>
        public static void AgreeMarginCanbeCanceledQuery(AgreeMarginApplyQueryParamViewModel param, System.Action<List<AgreeMarginRspViewModel>> callback)
        {
            // Uses the caller's account values as given, with no translation and no exception
            // handling, and reports only through the UI: failures show a message box and never
            // reach the callback.
            AgreeMarginCanbeCanceledQueryReq req = new AgreeMarginCanbeCanceledQueryReq
            {
                acct = param.Acct,
                acctType = param.AcctType,
                compactTerm = param.CompactTerm,
                creditType = param.CreditType,
                status = param.Status,
                symbol = param.Symbol,
            };
            CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginCanbeCanceledQuery(req,
            (CRetVal<List<AgreeMarginCanbeCanceledQueryRsp>> ret) =>
            {
                // BeginInvoke queues the work on the WPF dispatcher, so the mapping, the callback
                // and any message box run on the UI thread after this method has returned.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (ret.nRetCode == 0)
                    {
                        List<AgreeMarginRspViewModel> vms = new List<AgreeMarginRspViewModel>();
                        if (ret.retVal != null && ret.retVal.Count > 0)
                        {
                            foreach (var item in ret.retVal)
                            {
                                // The rows map into the same view model as AgreeMarginApplyQuery,
                                // but Type, ConfirmAmount and EntrustStatus are not set here and
                                // keep their defaults.
                                vms.Add(new AgreeMarginRspViewModel
                                {
                                    Exchange = item.exchange,
                                    StockCode = item.stockCode,
                                    StockAccount = item.stockAccount,
                                    CreditType = item.creditType,
                                    CompactTerm = item.compactTerm,
                                    ConfirmAllotNo = item.confirmAllotNo,
                                    MinConfirmAmount = item.minConfirmAmount,
                                    MinConfirmBalance = item.minConfirmBalance,
                                    AppType = item.appType,
                                    AllotNo = item.allotNo,
                                    BeginDate = item.beginDate,
                                    BranchNo = item.branchNo,
                                    ClientId = item.clientId,
                                    CurrDate = item.currDate,
                                    CurrTime = item.currTime,
                                    EntrustAmount = item.entrustAmount,
                                    EntrustBalance = item.entrustBalance,
                                    EntrustPrice = item.entrustPrice,
                                    FareRatio = item.fareRatio,
                                    FineRatio = item.fineRatio,
                                    FrozenAmount = item.frozenAmount,
                                    FundAccount = item.fundAccount,
                                    FrozenBalance = item.frozenBalance,
                                    InitDate = item.initDate,
                                    MoneyType = item.moneyType,
                                    OpEntrustWay = item.opEntrustWay,
                                    OpStation = item.opStation,
                                    PromiseFare = item.promiseFare,
                                    Remark = item.remark,
                                    Status = item.status,
                                    SubFareRatio = item.subFareRatio,
                                });
                            }
                        }
                        // On success the callback is invoked even with an empty list, so the
                        // caller can clear its display.
                        callback?.Invoke(vms);
                    }
                    else
                    {
                        // On failure the code and message are logged and shown in a message box as
                        // "[code] message", and the callback is not invoked.
                        WHelper.AppendEventLog(LogLevel.Error, $"AgreeMarginCanbeCanceledQuery ret error code [{ret.nRetCode}]: {ret.sErrorMsg}");
                        MessageBoxUtils.WPFMessageBox.Show($"[{ret.nRetCode}] {ret.sErrorMsg}", true);
                    }
                });
            });
        }

        /// <summary>
        /// 查询可融入数量
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="acct"></param>
        /// <param name="acctType"></param>
        /// <param name="creditType"></param>
        /// <param name="symbol"></param>
        public static async void LoanSharesAmountCanbeBorrowedQuery(System.Action<LoanSharesAmountCanbeBorrowedQueryRspViewModle> callback,
                                                                                                        string acct, string acctType, string creditType = "", string symbol = "")
        {
            try
            {
            // Runs as async void, so callers cannot await it; the outcome arrives only through the
            // callback on success, or through a message box otherwise.
            var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
            if (acctTranslation.nRetCode == 0)
            {
                acctType = acctTranslation.retVal.Item1;
                acct = acctTranslation.retVal.Item2;

                LoanSharesAmountCanbeBorrowedQueryReq req = new LoanSharesAmountCanbeBorrowedQueryReq
                {
                    acct = acct,
                    acctType = acctType,
                    creditType = creditType,
                    symbol = symbol,
                };
                // A blank or whitespace credit type is sent as "1"; any other value passes through
                // unchanged.
                if (string.IsNullOrWhiteSpace(req.creditType))
                {
                    req.creditType = "1";
                }
                CATSBizManager.GetInstance().GetCatsTrdManager().LoanSharesAmountCanbeBorrowedQuery(req, (CRetVal<LoanSharesAmountCanbeBorrowedQueryRsp> ret) =>
                {
                    // The reply is handled on the UI thread through the dispatcher, so the
                    // callback can update bound view models directly.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (ret.nRetCode == 0)
                        {
                            // When the reply succeeds with no payload, the callback still gets a
                            // new view model whose MaxAmount and MaxBalance keep their defaults.
                            LoanSharesAmountCanbeBorrowedQueryRspViewModle vm = new();
                            if (ret.retVal != null)
                            {
                                vm.MaxAmount = ret.retVal.maxAmount;
                                vm.MaxBalance = ret.retVal.maxBalance;
                            }
                            callback?.Invoke(vm);
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"LoanSharesAmountCanbeBorrowedQuery ret error code [{ret.nRetCode}]: {ret.sErrorMsg}");
                            MessageBoxUtils.WPFMessageBox.Show($"[{ret.nRetCode}] {ret.sErrorMsg}", true);
                        }
                    });
                });
            }
            else
            {
                // A failed translation is logged and shown in a message box queued on the
                // dispatcher, because this code may be running off the UI thread after the await;
                // the callback is not invoked.
                WHelper.AppendEventLog(LogLevel.Error, $"LoanSharesAmountCanbeBorrowedQuery ret error code [{acctTranslation.nRetCode}]: {acctTranslation.sErrorMsg}");
                Application.Current.Dispatcher.BeginInvoke(() => MessageBoxUtils.WPFMessageBox.Show($"[{acctTranslation.nRetCode}] {acctTranslation.sErrorMsg}", true));
            }
            }
            catch (CATSBizException e)
            {
                // A CATSBizException gets the same treatment: logged, shown through the
                // dispatcher, and no callback.
                WHelper.AppendEventLog(LogLevel.Error, $"LoanSharesAmountCanbeBorrowedQuery Exception: {e.ErrorCode}, {e.ErrorMsg}");
                Application.Current.Dispatcher.BeginInvoke(() => MessageBoxUtils.WPFMessageBox.Show($"[{e.ErrorCode}] {e.ErrorMsg}", true));
            }
        }
        /// <summary>
        /// 查询保证金已完结
        /// </summary>
        /// <param name="param"></param>
        public static async System.Threading.Tasks.Task<CRetVal<List<AgreeMarginConfirmRspViewModel>>> AgreeMarginConfirmFinishedQuery(AgreeMarginConfirmFinishedQueryReqViewModel param)
        {
            try
            {
                // Queries finished contracts for the translated account; the date range, dateFlag,
                // term, credit type, status and symbol come from the parameter object unchanged.
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(param.AcctType, param.Acct);
                if (acctTranslation.nRetCode == 0)
                {
                    var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<List<AgreeMarginConfirmRspViewModel>>>();

                    AgreeMarginConfirmFinishedQueryReq req = new AgreeMarginConfirmFinishedQueryReq
                    {
                        acctType = acctTranslation.retVal.Item1,
                        acct = acctTranslation.retVal.Item2,
                        beginDate = param.BeginDate,
                        compactTerm = param.CompactTerm,
                        creditType = param.CreditType,
                        dateFlag = param.DateFlag,
                        endDate = param.EndDate,
                        status = param.Status,
                        symbol = param.Symbol
                    };

                    CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginConfirmFinishedQuery(req, (CRetVal<List<AgreeMarginConfirmFinishedQueryRsp>> ret) =>
                    {
                        // Rows map into AgreeMarginConfirmRspViewModel like
                        // AgreeMarginConfirmQuery, except that OrderStatus is not set and keeps
                        // its default.
                        var retResult = TranslateRetVal(ret, x =>
                        {
                            List<AgreeMarginConfirmRspViewModel> vms = new List<AgreeMarginConfirmRspViewModel>();
                            if (x != null && x.Count > 0)
                            {
                                foreach (var item in x)
                                {
                                    AgreeMarginConfirmRspViewModel vm = new AgreeMarginConfirmRspViewModel
                                    {
                                        AllotNo = item.allotNo,
                                        BeginDate = item.beginDate,
                                        BranchNo = item.branchNo,
                                        ClientId = item.clientId,
                                        CompactTerm = item.compactTerm,
                                        ConfirmAmount = item.confirmAmount,
                                        ConfirmBalance = item.confirmBalance,
                                        ConfirmPrice = item.confirmPrice,
                                        CreditType = item.creditType,
                                        EndDate = item.endDate,
                                        Exchange = item.exchange,
                                        FareRatio = item.fareRatio,
                                        FineDate = item.fineDate,
                                        FrozenAmount = item.frozenAmount,
                                        FrozenBalance = item.frozenBalance,
                                        FineFare1 = item.fineFare1,
                                        FineFare2 = item.fineFare2,
                                        FineIntegral = item.fineIntegral,
                                        FineRatio = item.fineRatio,
                                        FundAccount = item.fundAccount,
                                        InitDate = item.initDate,
                                        MoneyType = item.moneyType,
                                        OriAllotNo = item.oriAllotNo,
                                        PhysicalDays = item.physicalDays,
                                        PostponeFlag = item.postponeFlag,
                                        PostponeTimes = item.postponeTimes,
                                        PromiseFare = item.promiseFare,
                                        PromiseType = item.promiseType,
                                        RecoupAmount = item.recoupAmount,
                                        RecoupBalance = item.recoupBalance,
                                        RecoupOtherBalance = item.recoupOtherBalance,
                                        Remark = item.remark,
                                        RepaidAmount = item.repaidAmount,
                                        RepaidBalance = item.repaidBalance,
                                        RepaidFare = item.repaidFare,
                                        RepaidFindFare = item.repaidFindFare,
                                        Status = item.status,
                                        StockCode = item.stockCode,
                                        SubEndDate = item.subEndDate,
                                        SubFareRatio = item.subFareRatio,
                                        Type = item.type,
                                    };
                                    vms.Add(vm);
                                }
                            }
                            return vms;
                        });
                        tcs.TrySetResult(retResult);
                    });
                    return await tcs.Task;
                }
                // Failed translation and caught CATSBizException return a null list, the latter
                // with code -1 and the exception text.
                return new CRetVal<List<AgreeMarginConfirmRspViewModel>>()
                {
                    nRetCode = acctTranslation.nRetCode,
                    sErrorMsg = acctTranslation.sErrorMsg,
                    retVal = null,
                };
            }
            catch (CATSBizException e)
            {
                var retVal = new CRetVal<List<AgreeMarginConfirmRspViewModel>>()
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = null,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz AgreeMarginConfirmFinishedQuery " + retVal.sErrorMsg);
                return retVal;
            }
        }

        /// <summary>
        /// 查询三方合同融资融券可还数量、金额
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="symbol"></param>
        public static async void AgreeMarginCanbeReturnedAmountQuery(string acctType, string acct, string symbol, System.Action<bool, double, string> callback)
        {
            try
            {
                // async void variant: after translation the returnable amount for the symbol
                // reaches the callback as true with the value, or false with 0 and a message.
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
                if (acctTranslation.nRetCode == 0)
                {
                    acctType = acctTranslation.retVal.Item1;
                    acct = acctTranslation.retVal.Item2;

                    CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginCanbeReturnedAmountQuery(acctType, acct, symbol,
                    (CRetVal<double> ret) =>
                    {
                        // The callback runs directly from the manager's completion delegate, with
                        // no dispatcher marshalling.
                        if (ret.nRetCode == 0)
                        {
                            callback?.Invoke(true, ret.retVal, string.Empty);
                        }
                        else
                        {
                            // On failure the amount is reported as 0, so callers must use the
                            // boolean, not the number, to detect errors.
                            callback?.Invoke(false, 0, $"[{ret.nRetCode}] {ret.sErrorMsg}");
                        }
                    });
                }
                else
                {
                    // A failed translation is reported through the same callback as a failed
                    // reply, as false with 0 and "[code] message".
                    callback?.Invoke(false, 0, $"[{acctTranslation.nRetCode}] {acctTranslation.sErrorMsg}");
                }
            }
            catch (CATSBizException e)
            {
                // A CATSBizException is logged and reported with no space after the bracket,
                // "[code]message".
                WHelper.AppendEventLog(LogLevel.Error, $"AgreeMarginCanbeReturnedAmountQuery Exception: {e.ErrorCode}, {e.ErrorMsg}");
                callback?.Invoke(false, 0, $"[{e.ErrorCode}]{e.ErrorMsg}");
            }
        }

        /// <summary>
        /// Task form of the returnable-amount query, built like AgreeMarginCancel2: a shared
        /// completion source, a direct return on failed translation, and code -1 from the catch
        /// block.
        /// </summary>
        public static async System.Threading.Tasks.Task<CRetVal<double>> AgreeMarginCanbeReturnedAmountQuery2(string acctType, string acct, string symbol)
        {
            var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<double>>();
            try
            {
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
                if (acctTranslation.nRetCode == 0)
                {
                    acctType = acctTranslation.retVal.Item1;
                    acct = acctTranslation.retVal.Item2;

                    CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginCanbeReturnedAmountQuery(acctType, acct, symbol,
                    (CRetVal<double> ret) =>
                    {
                        tcs.TrySetResult(TranslateRetVal(ret, x => x));
                    });
                }
                else
                {
                    // A failed translation carries 0 as its payload, the same value a failed reply
                    // gets from TranslateRetVal, since default(double) is 0.
                    return new CRetVal<double>()
                    {
                        nRetCode = acctTranslation.nRetCode,
                        sErrorMsg = acctTranslation.sErrorMsg,
                        retVal = 0,
                    };
                }
            }
            catch (CATSBizException e)
            {
                var retVal = new CRetVal<double>()
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = 0,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz AgreeMarginCanbeReturnedAmountQuery " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return await tcs.Task;
        }
        /// <summary>
        /// 查询融资融券还款/还仓
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="creditType"></param>
        /// <param name="symbol"></param>
        public static async System.Threading.Tasks.Task<CRetVal<List<AgreeMarginConfirmRspViewModel>>> AgreeMarginReturnTodayQuery(string acctType, string acct, string creditType, string symbol)
        {
            try
            {
                // Queries today's repayments for the translated account and maps each row into
                // AgreeMarginConfirmRspViewModel.
                var acctTranslation = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
                if (acctTranslation.nRetCode == 0)
                {
                    var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<List<AgreeMarginConfirmRspViewModel>>>();

                    AgreeMarginReturnTodayQueryReq req = new AgreeMarginReturnTodayQueryReq
                    {
                        acctType = acctTranslation.retVal.Item1,
                        acct = acctTranslation.retVal.Item2,
                        creditType = "1",
                        symbol = string.Empty
                    };

                    CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginReturnTodayQuery(req, (CRetVal<List<AgreeMarginReturnTodayQueryRsp>> ret) =>
                    {
                        // The mapping matches AgreeMarginConfirmFinishedQuery: OrderStatus is not
                        // set, and a null or empty reply gives an empty list on success.
                        var retResult = TranslateRetVal(ret, x =>
                        {
                            List<AgreeMarginConfirmRspViewModel> vms = new List<AgreeMarginConfirmRspViewModel>();
                            if (x != null && x.Count > 0)
                            {
                                foreach (var item in x)
                                {
                                    AgreeMarginConfirmRspViewModel vm = new AgreeMarginConfirmRspViewModel
                                    {
                                        AllotNo = item.allotNo,
                                        BeginDate = item.beginDate,
                                        BranchNo = item.branchNo,
                                        ClientId = item.clientId,
                                        CompactTerm = item.compactTerm,
                                        ConfirmAmount = item.confirmAmount,
                                        ConfirmBalance = item.confirmBalance,
                                        ConfirmPrice = item.confirmPrice,
                                        CreditType = item.creditType,
                                        EndDate = item.endDate,
                                        Exchange = item.exchange,
                                        FareRatio = item.fareRatio,
                                        FineDate = item.fineDate,
                                        FrozenAmount = item.frozenAmount,
                                        FrozenBalance = item.frozenBalance,
                                        FineFare1 = item.fineFare1,
                                        FineFare2 = item.fineFare2,
                                        FineIntegral = item.fineIntegral,
                                        FineRatio = item.fineRatio,
                                        FundAccount = item.fundAccount,
                                        InitDate = item.initDate,
                                        MoneyType = item.moneyType,
                                        OriAllotNo = item.oriAllotNo,
                                        PhysicalDays = item.physicalDays,
                                        PostponeFlag = item.postponeFlag,
                                        PostponeTimes = item.postponeTimes,
                                        PromiseFare = item.promiseFare,
                                        PromiseType = item.promiseType,
                                        RecoupAmount = item.recoupAmount,
                                        RecoupBalance = item.recoupBalance,
                                        RecoupOtherBalance = item.recoupOtherBalance,
                                        Remark = item.remark,
                                        RepaidAmount = item.repaidAmount,
                                        RepaidBalance = item.repaidBalance,
                                        RepaidFare = item.repaidFare,
                                        RepaidFindFare = item.repaidFindFare,
                                        Status = item.status,
                                        StockCode = item.stockCode,
                                        SubEndDate = item.subEndDate,
                                        SubFareRatio = item.subFareRatio,
                                        Type = item.type
                                    };
                                    vms.Add(vm);
                                }
                            }
                            return vms;
                        });
                        tcs.TrySetResult(retResult);
                    });
                    return await tcs.Task;
                }
                // Failed translation and caught CATSBizException both return a null list, the
                // latter with code -1.
                return new CRetVal<List<AgreeMarginConfirmRspViewModel>>()
                {
                    nRetCode = acctTranslation.nRetCode,
                    sErrorMsg = acctTranslation.sErrorMsg,
                    retVal = null,
                };
            }
            catch (CATSBizException e)
            {
                var retVal = new CRetVal<List<AgreeMarginConfirmRspViewModel>>()
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = null,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz AgreeMarginReturnTodayQuery " + retVal.sErrorMsg);
                return retVal;
            }
        }

        /// <summary>
        /// 查询期限类型
        /// </summary>
        /// <param name="req"></param>
        /// <param name="callback"></param>
        public static void AgreeMarginDateEndQuery(AgreeMarginDateEndQueryReq req, System.Action<List<AgreeMarginDateEndQueryRspViewModel>> callback)
        {
            // Sends the caller's request object unchanged, with no account translation and no
            // exception handling; the reply is handled on the UI thread through the dispatcher.
            CATSBizManager.GetInstance().GetCatsTrdManager().AgreeMarginDateEndQuery(req,
            (CRetVal<List<AgreeMarginDateEndQueryRsp>> ret) =>
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (ret.nRetCode == 0)
                    {
                        List<AgreeMarginDateEndQueryRspViewModel> vms = new List<AgreeMarginDateEndQueryRspViewModel>();
                        if (ret.retVal != null && ret.retVal.Count > 0)
                        {
                            foreach (var item in ret.retVal)
                            {
                                // Only compactTerm, creditType and type are copied from each reply
                                // row.
                                AgreeMarginDateEndQueryRspViewModel vm = new AgreeMarginDateEndQueryRspViewModel
                                {
                                    CompactTerm = item.compactTerm,
                                    CreditType = item.creditType,
                                    Type = item.type,
                                };
                                vms.Add(vm);
                            }
                            callback?.Invoke(vms);
                        }
                    }
                    else
                    {
                        // On failure the code and message are logged and shown in a message box,
                        // and the callback is not invoked.
                        WHelper.AppendEventLog(LogLevel.Error, $"AgreeMarginDateEndQuery ret error code [{ret.nRetCode}]: {ret.sErrorMsg}");
                        MessageBoxUtils.WPFMessageBox.Show($"[{ret.nRetCode}] {ret.sErrorMsg}", true);
                    }
                });
            });
        }

        /// <summary>
        /// 闪电划转买券还券划转,卖券维持担保品划转
        /// </summary>
        /// <param name="reqVm"></param>
        public static void AssureSecurityTransfer(AssureSecurityTransferRequestViewModel reqVm)
        {
            // The account type picks the request shape: when WHelper.IsA5CreditAcct returns true,
            // the transfer goes out as a SingleOrder with a trade side code; otherwise it goes out
            // as an AssureSecurityTransferReq. Both paths report only through log entries and
            // message boxes on the UI thread.
            if (WHelper.IsA5CreditAcct(reqVm.AccountType))
            {
                // The amount is cast to int, so any fraction is dropped, e.g. 150.7 is sent as
                // 150.
                CATSBizManager_CSharp.SingleOrderField req = new CATSBizManager_CSharp.SingleOrderField
                {
                    acctType = reqVm.AccountType,
                    acct = reqVm.Account,
                    symbol = reqVm.Symbol,
                    orderQty = (int)reqVm.EntrustAmount,
                    orderType = "0",  // "0"：表示定价委托单
                };
                // Only EntrustBs values "1" and "2" set a trade side; any other value leaves
                // tradeSide as the request type initializes it.
                if (reqVm.EntrustBs == "1")
                {
                    req.tradeSide = "ASC"; //维持担保品划转
                }
                else if (reqVm.EntrustBs == "2")
                {
                    req.tradeSide = "ASR"; //  归还担保品划转
                }
                // The stock account and seat are packed as pipe-separated key=value pairs, e.g.
                // stock account "X" and seat "Y" give "PropStockAcct=X|PropSeatNo=Y"; a null value
                // becomes an empty text after the equals sign.
                req.orderParam = "PropStockAcct=" + reqVm.StockAccount + "|PropSeatNo=" + reqVm.SeatNo;
                CATSBizManager.GetInstance().GetCatsTrdManager().SingleOrder(req, (CRetVal<CATSBizManager_CSharp.SingleOrderRespField> ret) =>
                {
                    // Marshalled to the UI thread because the reply shows a message box.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (ret.nRetCode == 0)
                        {
                            // The success text joins the "Res_CollateralTransfer" resource with
                            // the lower-cased "Res_Submitted" resource; the null-coalescing on the
                            // next lines allows for a null result from the resource lookup.
                            var msg = $"{System.ResourcesHelper.GetResource("Res_CollateralTransfer")}{System.ResourcesHelper.GetResource("Res_Submitted", System.WordsType.LowerCase)}";
                            WHelper.AppendEventLog(LogLevel.Info, $"{msg}");
                            MessageBoxUtils.WPFMessageBox.Show(msg ?? "", System.ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"AssureSecurityTransfer ret error code [{ret.nRetCode}]: {ret.sErrorMsg}");
                            MessageBoxUtils.WPFMessageBox.Show($"[{ret.nRetCode}] {ret.sErrorMsg}", System.ResourcesHelper.GetResource("Res_Error"), true);
                        }
                    });

                }, 0);
            }
            else
            {
                CATSBizManager_CSharp.AssureSecurityTransferReq req = new CATSBizManager_CSharp.AssureSecurityTransferReq();
                req.acct = reqVm.Account;
                req.acctType = reqVm.AccountType;
                req.stockAcct = reqVm.StockAccount;
                req.stockAcctType = reqVm.StockAccountType;
                req.symbol = reqVm.Symbol;
                // Here the amount is sent as text through ToString, keeping any fraction, unlike
                // the int cast on the SingleOrder path.
                req.entrustAmount = reqVm.EntrustAmount.ToString();
                req.entrustBs = reqVm.EntrustBs;
                req.seatNo = reqVm.SeatNo;
                CATSBizManager.GetInstance().GetCatsTrdManager().AssureSecurityTransfer(req, (CRetVal<AssureSecurityTransferRsp> ret) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (ret.nRetCode == 0)
                        {
                            // EntrustBs "1" chooses the submission wording; any other value, not
                            // only "2", chooses the return wording.
                            var msg = reqVm.EntrustBs.Equals("1") ? System.ResourcesHelper.GetResource("Res_SecuredSecuritiesSubmission") : System.ResourcesHelper.GetResource("Res_SecuredSecuritiesReturn");
                            WHelper.AppendEventLog(LogLevel.Info, $"{msg} success");
                            MessageBoxUtils.WPFMessageBox.Show($"{msg}{System.ResourcesHelper.GetResource("Res_Success", System.WordsType.LowerCase)}", System.ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"AssureSecurityTransfer ret error code [{ret.nRetCode}]: {ret.sErrorMsg}");
                            MessageBoxUtils.WPFMessageBox.Show($"[{ret.nRetCode}] {ret.sErrorMsg}", System.ResourcesHelper.GetResource("Res_Error"), true);
                        }
                    });
                });
            }
        }
        /// <summary>
        /// Task form of the collateral transfer that returns a TaskReturnValue instead of showing
        /// messages, so batch callers can collect many results. It builds the same two request
        /// shapes as AssureSecurityTransfer, and exceptions from the submit calls are not caught
        /// here and fault the returned task.
        /// </summary>
        public static async System.Threading.Tasks.Task<TaskReturnValue<AssureSecurityTransferRequestCsvBatchEntry>> AssureSecurityTransferTask(AssureSecurityTransferRequestViewModel reqVm)
        {
            var tcs = new System.Threading.Tasks.TaskCompletionSource<TaskReturnValue<AssureSecurityTransferRequestCsvBatchEntry>>();

            if (WHelper.IsA5CreditAcct(reqVm.AccountType))
            {
                CATSBizManager_CSharp.SingleOrderField req = new CATSBizManager_CSharp.SingleOrderField
                {
                    acctType = reqVm.AccountType,
                    acct = reqVm.Account,
                    symbol = reqVm.Symbol,
                    orderQty = (int)reqVm.EntrustAmount,
                    orderType = "0",  // "0"：表示定价委托单
                };
                if (reqVm.EntrustBs == "1")
                {
                    req.tradeSide = "ASC"; //维持担保品划转
                }
                else if (reqVm.EntrustBs == "2")
                {
                    req.tradeSide = "ASR"; //  归还担保品划转
                }
                req.orderParam = "PropStockAcct=" + reqVm.StockAccount + "|PropSeatNo=" + reqVm.SeatNo;
                CATSBizManager.GetInstance().GetCatsTrdManager().SingleOrder(req, (CRetVal<CATSBizManager_CSharp.SingleOrderRespField> ret) =>
                {
                    // IsSuccess mirrors nRetCode 0; Msg gets the localized success text or "[code]
                    // message".
                    TaskReturnValue<AssureSecurityTransferRequestCsvBatchEntry> retVal = new TaskReturnValue<AssureSecurityTransferRequestCsvBatchEntry>()
                    {
                        IsSuccess = ret.nRetCode == 0,
                    };
                    if (ret.nRetCode == 0)
                    {
                        var msg = $"{System.ResourcesHelper.GetResource("Res_CollateralTransfer")}{System.ResourcesHelper.GetResource("Res_Submitted", System.WordsType.LowerCase)}";
                        retVal.Msg = msg ?? "";
                    }
                    else
                    {
                        retVal.Msg = $"[{ret.nRetCode}] {ret.sErrorMsg}";
                    }
                    // SetResult throws if the task is already complete, so the manager must invoke
                    // this callback exactly once.
                    tcs.SetResult(retVal);
                }, 0);
            }
            else
            {
                CATSBizManager_CSharp.AssureSecurityTransferReq req = new CATSBizManager_CSharp.AssureSecurityTransferReq();
                req.acct = reqVm.Account;
                req.acctType = reqVm.AccountType;
                req.stockAcct = reqVm.StockAccount;
                req.stockAcctType = reqVm.StockAccountType;
                req.symbol = reqVm.Symbol;
                req.entrustAmount = reqVm.EntrustAmount.ToString();
                req.entrustBs = reqVm.EntrustBs;
                req.seatNo = reqVm.SeatNo;
                CATSBizManager.GetInstance().GetCatsTrdManager().AssureSecurityTransfer(req, (CRetVal<AssureSecurityTransferRsp> ret) =>
                {
                    TaskReturnValue<AssureSecurityTransferRequestCsvBatchEntry> retVal = new TaskReturnValue<AssureSecurityTransferRequestCsvBatchEntry>()
                    {
                        IsSuccess = ret.nRetCode == 0,
                    };
                    if (ret.nRetCode == 0)
                    {
                        // The success text is the submission or return wording, chosen by
                        // EntrustBs "1" as above, followed by the lower-cased "Res_Success"
                        // resource.
                        var msg = reqVm.EntrustBs.Equals("1") ? System.ResourcesHelper.GetResource("Res_SecuredSecuritiesSubmission") : System.ResourcesHelper.GetResource("Res_SecuredSecuritiesReturn");
                        retVal.Msg = $"{msg}{System.ResourcesHelper.GetResource("Res_Success", System.WordsType.LowerCase)}";
                    }
                    else
                    {
                        retVal.Msg = $"[{ret.nRetCode}] {ret.sErrorMsg}";
                    }
                    tcs.SetResult(retVal);
                });
            }
            return await tcs.Task;
        }

        /// <summary>
        /// 闪电划转计算Type
        /// </summary>
        /// <param name="beginDate">起始日期，格式为 yyyyMMdd，取值为 8 位字符串。</param>
        /// <param name="initDate">委托日期，格式为 yyyyMMdd，取值为 8 位字符串。</param>
        public static string CaculateTypeFromBeginDateToInitDate(string beginDate, string initDate)
        {
            // Both strings must be exactly eight characters before parsing is tried; two equal
            // valid strings give "0", valid strings for different days give "1", and any shorter,
            // longer, null or empty input gives an empty string.
            if (!string.IsNullOrEmpty(beginDate) && beginDate.Length == 8 && !string.IsNullOrEmpty(initDate) && initDate.Length == 8)
            {
                try
                {
                    // ParseExact with "yyyyMMdd" and the invariant culture rejects anything that
                    // isn't an exact calendar day in that layout, e.g. an eight-digit string with
                    // month 13 throws FormatException.
                    var beginDateTime = DateTime.ParseExact(beginDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                    var initDateTime = DateTime.ParseExact(initDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                    if (beginDateTime.Date == initDateTime.Date)
                    {
                        return "0";
                    }
                    else
                    {
                        return "1";
                    }
                }
                catch (Exception)
                {

                }
            }
            // Reached after a length check fails or after a parse exception is swallowed, so
            // callers see an empty string instead of an exception.
            return string.Empty;
        }
        /// <summary>
        /// 直接还款
        /// </summary>
        /// <param name="req"></param>
        /// <param name="callback"></param>
        public static void CashRepayment(CashRepaymentReq req, System.Action<bool, string> callback = null)
        {
            try
            {
                // Accounts for which WHelper.IsA5CreditAcct returns true repay through a
                // SingleOrder; the others use CashRepaymentReqField and the manager's
                // CashRepayment call.
                if (WHelper.IsA5CreditAcct(req.AcctType))
                {
                    // The repayment amount travels in orderPrice with orderQty 0, and a null
                    // symbol is sent as an empty string. CashgroupProp "2" maps to spcashStatus=1;
                    // any other value, including null, maps to spcashStatus=0.
                    CATSBizManager_CSharp.SingleOrderField singleOrder = new CATSBizManager_CSharp.SingleOrderField
                    {
                        acctType = req.AcctType,
                        acct = req.Acct,
                        symbol = req.Symbol ?? string.Empty,
                        orderQty = 0,
                        tradeSide = "DRL",
                        orderType = "0",
                        orderPrice = req.OccurBalance,
                        orderParam = req.CashgroupProp == "2" ? "spcashStatus=1" : "spcashStatus=0",
                    };
                    // The compact fields are appended as pipe-separated pairs, e.g. CashgroupProp
                    // "2", CompactId "C", empty strings and RePayTypeProp "R" give
                    // "spcashStatus=1|compactId=C|compactIdStr=|pendfareIdStr=|repayType=R".
                    singleOrder.orderParam += $"|compactId={req.CompactId}|compactIdStr={req.CompactIdStr}|pendfareIdStr={req.PendfareIdStr}|repayType={req.RePayTypeProp}";
                    CATSBizManager.GetInstance().GetCatsTrdManager().SingleOrder(singleOrder, (CRetVal<CATSBizManager_CSharp.SingleOrderRespField> ret) =>
                    {
                        // On this path success is reported with the text "0" and failure with the
                        // bare manager message, without the code.
                        callback?.Invoke(ret.nRetCode == 0, ret.nRetCode == 0 ? "0" : ret.sErrorMsg);
                    }, 0);
                }
                else
                {
                    CATSBizManager_CSharp.CashRepaymentReqField f = new CATSBizManager_CSharp.CashRepaymentReqField();
                    f.acct = req.Acct;
                    f.acctType = req.AcctType;
                    f.cashgroupProp = req.CashgroupProp;
                    f.moneyType = req.MoneyType;
                    f.occurBalance = req.OccurBalance;
                    f.payType = req.PayType;
                    f.repayType = req.RePayTypeProp;
                    f.compactId = req.CompactId;
                    f.compactIdStr = req.CompactIdStr;
                    f.pendfareIdStr = req.PendfareIdStr;
                    CATSBizManager.GetInstance().GetCatsTrdManager().CashRepayment(f, (CRetVal<CATSBizManager_CSharp.CashRepaymentRspField> ret) =>
                    {
                        // On this path success reports the reply's occurBalance as text; failure
                        // again gives the bare message.
                        callback?.Invoke(ret.nRetCode == 0, ret.nRetCode == 0 ? ret.retVal.occurBalance.ToString() : ret.sErrorMsg);
                    }, 0);
                }
            }
            catch (CATSBizException e)
            {
                // A CATSBizException reports only ErrorMsg, without the code, matching the failure
                // text of both reply paths.
                WHelper.AppendEventLog(LogLevel.Error, $"CashRepayment Exception: {e.ErrorCode}, {e.ErrorMsg}");
                callback?.Invoke(false, e.ErrorMsg);
            }
        }
        /// <summary>
        /// 直接还券
        /// </summary>
        public static void DirectStockReturn(DirectStockRepayReq req, System.Action<bool, string> callback = null)
        {
            try
            {
                // Accounts for which WHelper.IsA5CreditAcct returns true return stock through a
                // SingleOrder; others use DirectStockRepayReqField with the manager's
                // DirectStockRepay call.
                if (WHelper.IsA5CreditAcct(req.AcctType))
                {
                    CATSBizManager_CSharp.SingleOrderField singleOrder = new CATSBizManager_CSharp.SingleOrderField
                    {
                        acctType = req.AcctType,
                        acct = req.Acct,
                        symbol = req.Symbol,
                        orderQty = req.Qty,
                        tradeSide = "DRS",
                        orderType = "0",
                        orderParam = req.CashgroupProp == "2" ? "spcashStatus=1" : "spcashStatus=0",
                    };
                    // The nullable lock choice is encoded as text: null gives "", true gives "0",
                    // false gives "1"; the other branch uses the same encoding for lockFlag.
                    string en_NeedLock = req.NeedLock == null ? string.Empty : ((bool)req.NeedLock ? "0" : "1");
                    // The pairs are appended to the spcashStatus pair, e.g. CompactId "C" with
                    // NeedLock true gives "spcashStatus=0|compactId=C|lockFlag=0" when
                    // CashgroupProp isn't "2".
                    singleOrder.orderParam += $"|compactId={req.CompactId}|lockFlag={en_NeedLock}";
                    CATSBizManager.GetInstance().GetCatsTrdManager().SingleOrder(singleOrder, (CRetVal<CATSBizManager_CSharp.SingleOrderRespField> ret) =>
                    {
                        // Success passes the returned orderNo to the callback; failure passes the
                        // bare manager message.
                        callback?.Invoke(ret.nRetCode == 0, ret.nRetCode == 0 ? ret.retVal.orderNo : ret.sErrorMsg);
                    }, 0);
                }
                else
                {

                    CATSBizManager_CSharp.DirectStockRepayReqField f = new CATSBizManager_CSharp.DirectStockRepayReqField
                    {
                        acctType = req.AcctType,
                        acct = req.Acct,
                        symbol = req.Symbol,
                        qty = req.Qty,
                        compactId = req.CompactId,
                        cashgroupProp = req.CashgroupProp,
                        lockFlag = req.NeedLock == null ? string.Empty : ((bool)req.NeedLock ? "0" : "1"),
                    };
                    CATSBizManager.GetInstance().GetCatsTrdManager().DirectStockRepay(f, (CRetVal<CATSBizManager_CSharp.DirectStockRepayRspField> ret) =>
                    {
                        // This path reports the reply's entustNo on success, so the message's
                        // meaning depends on which branch ran.
                        callback?.Invoke(ret.nRetCode == 0, ret.nRetCode == 0 ? ret.retVal.entustNo : ret.sErrorMsg);
                    }, 0);
                }
            }
            catch (CATSBizException e)
            {
                // A CATSBizException is logged with its code, but the callback receives only
                // ErrorMsg.
                WHelper.AppendEventLog(LogLevel.Error, $"DirectStockReturn Exception: {e.ErrorCode}, {e.ErrorMsg}");
                callback?.Invoke(false, e.ErrorMsg);
            }
        }
        /// <summary>
        /// Task form of the direct stock return: same request building and lock encoding as
        /// DirectStockReturn, with the outcome returned as a TaskReturnValue whose Msg carries the
        /// order or entrust number on success.
        /// </summary>
        public static async System.Threading.Tasks.Task<TaskReturnValue<DirectStockRepayReqViewModel>> DirectStockReturnTask(DirectStockRepayReq req)
        {
            try
            {
                // Each branch completes this source from its manager callback with SetResult,
                // which throws if called twice, so each callback must fire exactly once.
                var tcs = new System.Threading.Tasks.TaskCompletionSource<TaskReturnValue<DirectStockRepayReqViewModel>>();
                if (WHelper.IsA5CreditAcct(req.AcctType))
                {
                    CATSBizManager_CSharp.SingleOrderField singleOrder = new CATSBizManager_CSharp.SingleOrderField
                    {
                        acctType = req.AcctType,
                        acct = req.Acct,
                        symbol = req.Symbol,
                        orderQty = req.Qty,
                        tradeSide = "DRS",
                        orderType = "0",
                        orderParam = req.CashgroupProp == "2" ? "spcashStatus=1" : "spcashStatus=0",
                    };
                    string en_NeedLock = req.NeedLock == null ? string.Empty : ((bool)req.NeedLock ? "0" : "1");
                    singleOrder.orderParam += $"|compactId={req.CompactId}|lockFlag={en_NeedLock}";
                    CATSBizManager.GetInstance().GetCatsTrdManager().SingleOrder(singleOrder, (CRetVal<CATSBizManager_CSharp.SingleOrderRespField> ret) =>
                    {
                        // IsSuccess mirrors nRetCode 0; Msg is orderNo on success or the bare
                        // message on failure.
                        tcs.SetResult(new TaskReturnValue<DirectStockRepayReqViewModel>() { IsSuccess = ret.nRetCode == 0, Msg = ret.nRetCode == 0 ? ret.retVal.orderNo : ret.sErrorMsg });
                    }, 0);
                }
                else
                {

                    CATSBizManager_CSharp.DirectStockRepayReqField f = new CATSBizManager_CSharp.DirectStockRepayReqField
                    {
                        acctType = req.AcctType,
                        acct = req.Acct,
                        symbol = req.Symbol,
                        qty = req.Qty,
                        compactId = req.CompactId,
                        cashgroupProp = req.CashgroupProp,
                        lockFlag = req.NeedLock == null ? string.Empty : ((bool)req.NeedLock ? "0" : "1"),
                    };
                    CATSBizManager.GetInstance().GetCatsTrdManager().DirectStockRepay(f, (CRetVal<CATSBizManager_CSharp.DirectStockRepayRspField> ret) =>
                    {
                        tcs.SetResult(new TaskReturnValue<DirectStockRepayReqViewModel>() { IsSuccess = ret.nRetCode == 0, Msg = ret.nRetCode == 0 ? ret.retVal.entustNo : ret.sErrorMsg });
                    }, 0);
                }
                return await tcs.Task;
            }
            catch (CATSBizException e)
            {
                // A CATSBizException is caught only if thrown before the await and returns
                // IsSuccess false, with the exception's full ToString text as Msg.
                TaskReturnValue<DirectStockRepayReqViewModel> retVal = new TaskReturnValue<DirectStockRepayReqViewModel>();
                retVal.IsSuccess = false;
                retVal.Msg = e.ToString();
                WHelper.AppendEventLog(LogLevel.Error, $"DirectStockReturn Exception: {e.ErrorCode}, {e.ErrorMsg}");
                return retVal;
            }
        }
        /// <summary>
        /// Task form of the direct cash repayment. It builds the same A5-dependent requests as
        /// CashRepayment, but the non-A5 path calls the manager's DirectRepaymentRepay, and results
        /// come back as a TaskReturnValue.
        /// </summary>
        public static async System.Threading.Tasks.Task<TaskReturnValue<CashRepaymentReq>> DirectRepaymentReturnTask(CashRepaymentReq req)
        {
            try
            {
                var tcs = new System.Threading.Tasks.TaskCompletionSource<TaskReturnValue<CashRepaymentReq>>();
                if (WHelper.IsA5CreditAcct(req.AcctType))
                {
                    // Unlike CashRepayment, the symbol is always sent empty here; the amount still
                    // travels in orderPrice with orderQty 0.
                    CATSBizManager_CSharp.SingleOrderField singleOrder = new CATSBizManager_CSharp.SingleOrderField
                    {
                        acctType = req.AcctType,
                        acct = req.Acct,
                        symbol = string.Empty,
                        orderQty = 0,
                        tradeSide = "DRL",
                        orderType = "0",
                        orderPrice = req.OccurBalance,
                        orderParam = req.CashgroupProp == "2" ? "spcashStatus=1" : "spcashStatus=0",
                    };
                    // Same pipe-separated compact fields as CashRepayment; null values interpolate
                    // as empty text.
                    singleOrder.orderParam += $"|compactId={req.CompactId}|compactIdStr={req.CompactIdStr}|pendfareIdStr={req.PendfareIdStr}|repayType={req.RePayTypeProp}";
                    CATSBizManager.GetInstance().GetCatsTrdManager().SingleOrder(singleOrder, (CRetVal<CATSBizManager_CSharp.SingleOrderRespField> ret) =>
                    {
                        // The SingleOrder path reports an empty Msg on success and the bare
                        // manager message on failure.
                        tcs.SetResult(new TaskReturnValue<CashRepaymentReq>() { IsSuccess = ret.nRetCode == 0, Msg = ret.nRetCode == 0 ? string.Empty : ret.sErrorMsg });
                    }, 0);
                }
                else
                {
                    CATSBizManager_CSharp.CashRepaymentReqField f = new CATSBizManager_CSharp.CashRepaymentReqField
                    {
                        acctType = req.AcctType,
                        acct = req.Acct,
                        cashgroupProp = req.CashgroupProp,
                        moneyType = req.MoneyType,
                        occurBalance = req.OccurBalance,
                        payType = req.PayType,
                        repayType = req.RePayTypeProp,
                        compactId = req.CompactId,
                        compactIdStr = req.CompactIdStr,
                        pendfareIdStr = req.PendfareIdStr,
                    };
                    CATSBizManager.GetInstance().GetCatsTrdManager().DirectRepaymentRepay(f, (CRetVal<CATSBizManager_CSharp.CashRepaymentReqField> ret) =>
                    {
                        // This path expects a CashRepaymentReqField payload and reports its
                        // compactId as text on success.
                        tcs.SetResult(new TaskReturnValue<CashRepaymentReq>() { IsSuccess = ret.nRetCode == 0, Msg = ret.nRetCode == 0 ? ret.retVal.compactId.ToString() : ret.sErrorMsg });
                    }, 0);
                }
                return await tcs.Task;
            }
            catch (CATSBizException e)
            {
                // A CATSBizException becomes IsSuccess false with the exception's full ToString
                // text, and is logged with its code and message.
                TaskReturnValue<CashRepaymentReq> retVal = new TaskReturnValue<CashRepaymentReq>();
                retVal.IsSuccess = false;
                retVal.Msg = e.ToString();
                WHelper.AppendEventLog(LogLevel.Error, $"DirectRepayment Exception: {e.ErrorCode}, {e.ErrorMsg}");
                return retVal;
            }
        }
    }
}
