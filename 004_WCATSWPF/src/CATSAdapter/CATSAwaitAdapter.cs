/*
 * Turns the business manager's callback-style calls into awaitable tasks that each complete with a
 * CRetVal. Each wrapper creates a TaskCompletionSource, passes the manager a callback that sets
 * the result, and returns the task at once, so the outcome arrives whenever the manager calls
 * back. If the manager call throws CATSBizException before returning, the wrapper logs the text
 * and completes the task with nRetCode -1, so callers check nRetCode instead of catching that
 * exception. Other exception types are not caught and leave the wrapper directly. TranslateRetVal
 * converts a finished result's payload to another type and keeps its status fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.CATSAdapter
{
    static partial class CATSAwaitAdapter
    {

        /// <summary>
        /// Builds a new CRetVal for the target type by copying nRetCode, sErrorMsg, arg and nId
        /// from the origin, then converts the payload with func only on success. For example, an
        /// origin with nRetCode 0 and a list of 3 items, with func = l =&gt; l.Count, gives
        /// nRetCode 0 and retVal 3. An origin with nRetCode -1 gives nRetCode -1 and the same
        /// message, and func is never called. A null retValOrigin throws NullReferenceException on
        /// the first read.
        /// </summary>
        public static CRetVal<TTarget> TranslateRetVal<TOrigin, TTarget>(CRetVal<TOrigin> retValOrigin, Func<TOrigin, TTarget> func)
        {
            CRetVal<TTarget> ret = new CRetVal<TTarget>();
            ret.nRetCode = retValOrigin.nRetCode;
            ret.sErrorMsg = retValOrigin.sErrorMsg;
            ret.arg = retValOrigin.arg;
            ret.nId = retValOrigin.nId;
            // On any nonzero code, or when func is null, retVal is left as the CRetVal constructor
            // set it. This means a failed origin's payload is never passed to func, so func does
            // not need to handle failure data.
            if (retValOrigin.nRetCode == 0 && func != null)
            {
                ret.retVal = func(retValOrigin.retVal);
            }
            return ret;
        }

        /// <summary>
        /// Sends a connect request with the given quote-server and trading-server addresses and
        /// ports. The user, password and server name are read from WConst at call time, not passed
        /// in. The task completes with the client update info the manager returns.
        /// </summary>
        public static Task<CRetVal<CATSBizCatsClientUpdateInfo>> CatsConnect(string strhqServerAddr, string strhqServerPort, string strtradingServerAddr, string strtradingServerPort)
        {
            // The task handed back to the caller. It finishes only through TrySetResult, either in
            // the manager's callback or in the catch block below.
            var tcs = new TaskCompletionSource<CRetVal<CATSBizCatsClientUpdateInfo>>();

            // The two source-address fields are sent as empty strings. The client identifier is
            // the fixed text "WCATSWPF", not taken from the assembly.
            var req = new CatsConnectReqField
            {
                hqServerAddr = strhqServerAddr,
                hqServerPort = strhqServerPort,
                tradingServerAddr = strtradingServerAddr,
                tradingServerPort = strtradingServerPort,
                user = WConst.GetCatsUser(),
                password = WConst.GetCatsPassword(),
                serverName = WConst.GetCatsServerName(),
                srcIpAddr = string.Empty,
                srcPhyAddr = string.Empty,
                catsClient = "WCATSWPF"
            };
            try
            {
                // The lambda captures tcs, so the task completes whenever and on whatever thread
                // the manager invokes it. Because TrySetResult is used, a second invocation is
                // ignored instead of throwing. If the manager never calls back, the returned task
                // stays pending.
                CATSBizManager.GetInstance().GetCatsAcctManager().CatsConnect(req, (CRetVal<CATSBizCatsClientUpdateInfo> retVal) => { tcs.TrySetResult(retVal); });
            }
            catch (CATSBizException bizEx)
            {
                // A synthetic failure result. Code -1 and the full exception text, including the
                // stack trace from ToString, replace a server reply, and the payload is the
                // default for the type.
                CRetVal<CATSBizCatsClientUpdateInfo> retVal = new CRetVal<CATSBizCatsClientUpdateInfo>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                // Writes the failure to the event log before completing the task. Continuations
                // therefore see the log entry already written.
                WHelper.AppendEventLog(LogLevel.Error, "Biz CatsConnect " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            // Returned without awaiting. By this point the task may already be complete (if it
            // failed synchronously or the callback ran inline) or still pending.
            return tcs.Task;
        }

        /// <summary>
        /// Wraps the callback-based login as a task (the login that registers the session: account,
        /// token, node and sub-accounts). The password goes in plain text (type "0"); the client
        /// version sent is the executing assembly's version.
        /// </summary>
        public static Task<CRetVal<CATSBizCatsAcctInfo>> CatsLogin(string catsAcct, string pwd)
        {
            // Completion source for the login result. It follows the same callback and catch
            // pattern as CatsConnect.
            var tcs = new TaskCompletionSource<CRetVal<CATSBizCatsAcctInfo>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().CatsLogin(catsAcct, "accountId", pwd, "0", "", "", Assembly.GetExecutingAssembly().GetName().Version.ToString(), 0, (CRetVal<CATSBizCatsAcctInfo> retVal) => { tcs.TrySetResult(retVal); });
            }
            catch (CATSBizException bizEx)
            {
                CRetVal<CATSBizCatsAcctInfo> retVal = new CRetVal<CATSBizCatsAcctInfo>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                // Logged with the "Biz CatsLogin" prefix, so log readers can tell which wrapper
                // failed.
                WHelper.AppendEventLog(LogLevel.Error, "Biz CatsLogin " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }

            return tcs.Task;
        }

        /******Dictionary********************/
        public static Task<CRetVal<System.Collections.Generic.List<DictionaryItem>>> QueryDictionary(string dictCode, string key)
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<DictionaryItem>>>();
            // Both the dictionary code and the key are passed through unchanged. Any filtering or
            // validation of empty values is left to the manager.
            QueryDictionaryReqField req = new QueryDictionaryReqField
            {
                m_sDictCode = dictCode,
                m_sKey = key
            };
            try
            {
                // Completes the task with the manager's dictionary item list as delivered. No
                // copying or filtering happens here.
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryDictionary(req, (CRetVal<System.Collections.Generic.List<DictionaryItem>> x) => { tcs.TrySetResult(x); });
            }
            catch (CATSBizException bizEx)
            {
                // Code -1 marks a local exception, as opposed to a code returned by the server.
                CRetVal<System.Collections.Generic.List<DictionaryItem>> retVal = new CRetVal<System.Collections.Generic.List<DictionaryItem>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryDictionary " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Queries algorithm info by type and id through the algo manager, not the account manager
        /// used by most wrappers here. Both strings are forwarded as given.
        /// </summary>
        public static Task<CRetVal<System.Collections.Generic.List<AlgoInfo>>> QueryAlgoInfo(string sAlgoType, string sAlgoId)
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<AlgoInfo>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAlgoManager().QueryAlgoInfo(sAlgoType,
                    sAlgoId,
                    (CRetVal<System.Collections.Generic.List<AlgoInfo>> resp) =>
                {
                    // The response, including any nonzero code from the server, is passed on
                    // unchanged. Failure here is reported only through nRetCode, never as a
                    // faulted task.
                    tcs.TrySetResult(resp);
                });
            }
            catch (CATSBizException bizEx)
            {
                CRetVal<System.Collections.Generic.List<AlgoInfo>> retVal = new CRetVal<System.Collections.Generic.List<AlgoInfo>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryAlgoInfo " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Takes no arguments. The algo manager decides the whole list of algorithm types returned.
        /// </summary>
        public static Task<CRetVal<System.Collections.Generic.List<AlgoTypeInfo>>> QueryAlgoTypeInfo()
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<AlgoTypeInfo>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAlgoManager().QueryAlgoTypeInfo((CRetVal<System.Collections.Generic.List<AlgoTypeInfo>> resp) =>
                {
                    tcs.TrySetResult(resp);
                });
            }
            catch (CATSBizException bizEx)
            {
                // Same synthetic failure shape as the other wrappers, so callers can treat every
                // wrapper's result uniformly.
                CRetVal<System.Collections.Generic.List<AlgoTypeInfo>> retVal = new CRetVal<System.Collections.Generic.List<AlgoTypeInfo>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryAlgoTypeInfo " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Looks up function properties for one function id on the account manager. The callback
        /// result becomes the task result.
        /// </summary>
        public static Task<CRetVal<System.Collections.Generic.List<CatsFunctionProp>>> QueryCatsFunctionProp(string functionId)
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<CatsFunctionProp>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryCatsFunctionProp(functionId,
                    (CRetVal<System.Collections.Generic.List<CatsFunctionProp>> resp) =>
                    {
                        tcs.TrySetResult(resp);
                    });
            }
            catch (CATSBizException bizEx)
            {
                // Built only when the manager throws CATSBizException while starting the request.
                // Errors reported later through the callback arrive as the manager's own CRetVal.
                CRetVal<System.Collections.Generic.List<CatsFunctionProp>> retVal = new CRetVal<System.Collections.Generic.List<CatsFunctionProp>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryCatsFunctionProp " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Queries account parameters filtered by account type, account, category and key. All four
        /// strings are forwarded in that order, so changing the order of these arguments changes
        /// the query sent.
        /// </summary>
        public static Task<CRetVal<System.Collections.Generic.List<AcctParamItem>>> QueryAcctParam(string acctType,
            string acct,
            string category,
            string paramKey)
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<AcctParamItem>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryAcctParam(acctType,
                     acct,
                     category,
                     paramKey,
                    (CRetVal<System.Collections.Generic.List<AcctParamItem>> resp) =>
                    {
                        // Sets the result exactly once; later invocations of the callback are
                        // ignored by TrySetResult.
                        tcs.TrySetResult(resp);
                    });

            }
            catch (CATSBizException bizEx)
            {
                // Payload is the default of the list type, so callers must check nRetCode before
                // enumerating it.
                CRetVal<System.Collections.Generic.List<AcctParamItem>> retVal = new CRetVal<System.Collections.Generic.List<AcctParamItem>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryAcctParam " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Adds account parameter items and returns per-item results as AcctParamResult. The list
        /// is handed to the manager as the same reference, so changing it before the call finishes
        /// may affect what is sent.
        /// </summary>
        public static Task<CRetVal<System.Collections.Generic.List<AcctParamResult>>> AddAcctParam(System.Collections.Generic.List<AcctParamItem> items)
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<AcctParamResult>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().AddAcctParam(items,
                    (CRetVal<System.Collections.Generic.List<AcctParamResult>> resp) =>
               {
                   tcs.TrySetResult(resp);
               });

            }
            catch (CATSBizException bizEx)
            {
                // The failure result replaces the whole batch, so no per-item outcomes are
                // available when this path is taken.
                CRetVal<System.Collections.Generic.List<AcctParamResult>> retVal = new CRetVal<System.Collections.Generic.List<AcctParamResult>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz AddAcctParam " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Update counterpart of AddAcctParam. It has the same list argument, the same result type
        /// and the same error handling.
        /// </summary>
        public static Task<CRetVal<System.Collections.Generic.List<AcctParamResult>>> UpdateAcctParam(System.Collections.Generic.List<AcctParamItem> items)
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<AcctParamResult>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().UpdateAcctParam(items,
                    (CRetVal<System.Collections.Generic.List<AcctParamResult>> resp) =>
              {
                  tcs.TrySetResult(resp);
              });
            }
            catch (CATSBizException bizEx)
            {
                // Logged as "Biz UpdateAcctParam", separate from the add and delete paths, which
                // use their own prefixes.
                CRetVal<System.Collections.Generic.List<AcctParamResult>> retVal = new CRetVal<System.Collections.Generic.List<AcctParamResult>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz UpdateAcctParam " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Delete counterpart for account parameter items. The manager receives the items to remove
        /// and reports per-item results through the callback.
        /// </summary>
        public static Task<CRetVal<System.Collections.Generic.List<AcctParamResult>>> DeleteAcctParam(System.Collections.Generic.List<AcctParamItem> items)
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<AcctParamResult>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().DeleteAcctParam(items,
                    (CRetVal<System.Collections.Generic.List<AcctParamResult>> resp) =>
               {
                   tcs.TrySetResult(resp);
               });
            }
            catch (CATSBizException bizEx)
            {
                // Code -1 here means the delete request was not accepted locally. It says nothing
                // about which items, if any, the server processed.
                CRetVal<System.Collections.Generic.List<AcctParamResult>> retVal = new CRetVal<System.Collections.Generic.List<AcctParamResult>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz DeleteAcctParam " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Queries dictionary-level parameter definitions by category and key. Unlike
        /// QueryAcctParam, no account or account type is given.
        /// </summary>
        public static Task<CRetVal<System.Collections.Generic.List<DictAcctParamItem>>> QueryDictAcctParam(string category, string paramKey)
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<DictAcctParamItem>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryDictAcctParam(category,
                    paramKey,
                    (CRetVal<System.Collections.Generic.List<DictAcctParamItem>> resp) =>
                    {
                        // Forwards the manager's result as is, whether or not it reports success.
                        tcs.TrySetResult(resp);
                    });
            }
            catch (CATSBizException bizEx)
            {
                CRetVal<System.Collections.Generic.List<DictAcctParamItem>> retVal = new CRetVal<System.Collections.Generic.List<DictAcctParamItem>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryDictAcctParam " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Adds dictionary parameter items. The results come back in the same AcctParamResult list
        /// type used by the account parameter wrappers.
        /// </summary>
        public static Task<CRetVal<System.Collections.Generic.List<AcctParamResult>>> AddDictAcctParam(System.Collections.Generic.List<DictAcctParamItem> items)
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<AcctParamResult>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().AddDictAcctParam(items,
                    (CRetVal<System.Collections.Generic.List<AcctParamResult>> resp) =>
               {
                   tcs.TrySetResult(resp);
               });
            }
            catch (CATSBizException bizEx)
            {
                // Synthetic failure for the batch. The payload is the default for the type, and
                // the message holds the exception text.
                CRetVal<System.Collections.Generic.List<AcctParamResult>> retVal = new CRetVal<System.Collections.Generic.List<AcctParamResult>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz AddDictAcctParam " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Update counterpart for dictionary parameter items, following the same task pattern as
        /// AddDictAcctParam.
        /// </summary>
        public static Task<CRetVal<System.Collections.Generic.List<AcctParamResult>>> UpdateDictAcctParam(System.Collections.Generic.List<DictAcctParamItem> items)
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<AcctParamResult>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().UpdateDictAcctParam(items,
                    (CRetVal<System.Collections.Generic.List<AcctParamResult>> resp) =>
                     {
                         tcs.TrySetResult(resp);
                     });
            }
            catch (CATSBizException bizEx)
            {
                // Failure value with code -1, logged under the "Biz UpdateDictAcctParam" prefix
                // below before the task completes.
                CRetVal<System.Collections.Generic.List<AcctParamResult>> retVal = new CRetVal<System.Collections.Generic.List<AcctParamResult>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz UpdateDictAcctParam " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Deletes dictionary parameter items. The per-item outcomes come from the manager's
        /// callback.
        /// </summary>
        public static Task<CRetVal<System.Collections.Generic.List<AcctParamResult>>> DeleteDictAcctParam(System.Collections.Generic.List<DictAcctParamItem> items)
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<AcctParamResult>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().DeleteDictAcctParam(items,
                    (CRetVal<System.Collections.Generic.List<AcctParamResult>> resp) =>
                     {
                         tcs.TrySetResult(resp);
                     });
            }
            catch (CATSBizException bizEx)
            {
                CRetVal<System.Collections.Generic.List<AcctParamResult>> retVal = new CRetVal<System.Collections.Generic.List<AcctParamResult>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz DeleteDictAcctParam " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Queries parameter categories for the given category string. The payload is a list of
        /// category items, not parameter items.
        /// </summary>
        public static Task<CRetVal<System.Collections.Generic.List<DictAcctParamCategoryItem>>> QueryDictAcctParamCategory(string category)
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<DictAcctParamCategoryItem>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryDictAcctParamCategory(category,
                    (CRetVal<System.Collections.Generic.List<DictAcctParamCategoryItem>> resp) =>
                    {
                        tcs.TrySetResult(resp);
                    });
            }
            catch (CATSBizException bizEx)
            {
                // Same handling as the other wrappers: code -1, exception text as the message, and
                // a default payload.
                CRetVal<System.Collections.Generic.List<DictAcctParamCategoryItem>> retVal = new CRetVal<System.Collections.Generic.List<DictAcctParamCategoryItem>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryDictAcctParamCategory " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Adds parameter categories. The results are reported with the shared AcctParamResult
        /// type.
        /// </summary>
        public static Task<CRetVal<System.Collections.Generic.List<AcctParamResult>>> AddDictAcctParamCategory(System.Collections.Generic.List<DictAcctParamCategoryItem> items)
        {
            var tcs = new TaskCompletionSource<CRetVal<System.Collections.Generic.List<AcctParamResult>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().AddDictAcctParamCategory(items,
                    (CRetVal<System.Collections.Generic.List<AcctParamResult>> resp) =>
                     {
                         tcs.TrySetResult(resp);
                     });
            }
            catch (CATSBizException bizEx)
            {
                CRetVal<System.Collections.Generic.List<AcctParamResult>> retVal = new CRetVal<System.Collections.Generic.List<AcctParamResult>>
                {
                    nRetCode = -1,
                    sErrorMsg = bizEx.ToString(),
                    retVal = default
                };
                // Logged under its own prefix before the task completes, so the entry appears
                // before any continuation runs.
                WHelper.AppendEventLog(LogLevel.Error, "Biz AddDictAcctParamCategory " + retVal.sErrorMsg);
                tcs.TrySetResult(retVal);
            }
            // Returns the pending or already-completed task. Callers await it and then inspect
            // nRetCode.
            return tcs.Task;
        }
    }
}
