/*
 * Fetches a credit account's compact records from the trade manager, 100 rows per page, and turns
 * them into view models. Each page request is a callback-based call wrapped in a
 * TaskCompletionSource, and a paging loop follows the returned cursor and appends each page. Query
 * goes through an IntervalLimitFunc kept in a static dictionary keyed by account type, account and
 * the filter parameters. The interval for that limiter depends on the account type.
 * QueryAndUpdateCache drops that entry and builds a fresh one. Query2 bypasses the dictionary and
 * sends no filters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.CATSAdapter
{
    public class CATSCreditCompactAdapter
    {
        /// <summary>
        /// Both constants are in milliseconds. 30 seconds is the floor for a configured interval
        /// and the fixed interval for SELREVEX and fast accounts; one hour is the fallback for
        /// other cases.
        /// </summary>
        private const int MinCreditCompactInterval = 30 * 1000;
        private const int MinCreditCompactIntervalOfHS = 1000 * 60 * 60;
        /// <summary>
        /// Shared by every caller in the process, with one limiter per distinct key, so callers
        /// asking for the same account and the same filters share one limiter.
        /// </summary>
        private static ConcurrentDictionary<string, IntervalLimitFunc<List<AccountCreditCompactViewModel>>> _LimitFuncDic = new ConcurrentDictionary<string, IntervalLimitFunc<List<AccountCreditCompactViewModel>>>();
        /// <summary>
        /// Filter key read from otherStrParams; like any other entry, it also becomes part of the
        /// cache key.
        /// </summary>
        private const string compactPostponeStatusKey = "compactPostponeStatus";
        private static IntervalLimitFunc<List<AccountCreditCompactViewModel>> GetLimitFunc(string acctType, string acct, Dictionary<string, string> otherStrParams)
        {
            string append = string.Empty;

            if (otherStrParams != null)
            {
                var sb = new System.Text.StringBuilder();

                // Sorting by key means the same filters given in any insertion order map to one
                // limiter. Example: type "T", account "9" and {symbol:"S", beginDate:"B"} give
                // "T9beginDateBsymbolS". A pair with a null value adds nothing, so it matches a
                // call that leaves that key out.
                foreach (var kv in otherStrParams.OrderBy(x => x.Key))
                {
                    if (kv.Key != null && kv.Value != null)
                    {
                        sb.Append(kv.Key + kv.Value);
                    }
                }

                append = sb.ToString();
            }

            var key = acctType + acct + append;

            if (!_LimitFuncDic.TryGetValue(key, out IntervalLimitFunc<List<AccountCreditCompactViewModel>> ret))
            {
                // The interval is read only once, when the limiter is created, so a changed
                // setting takes effect only after the entry is removed, as QueryAndUpdateCache
                // does. The lambda captures the otherStrParams reference, not a copy of its
                // contents.
                ret = new IntervalLimitFunc<List<AccountCreditCompactViewModel>>(
                  GetCreditCompactInterval(acctType, acct),
                  () => QueryInner(acctType, acct, otherStrParams),
                  true
                  );

                _LimitFuncDic[key] = ret;
            }

            return ret;
        }

        /// <summary>
        /// Normal and A5 credit accounts use the per-account setting in seconds. SELREVEX and fast
        /// accounts get a fixed 30 s, and any other type gets one hour.
        /// </summary>
        private static int GetCreditCompactInterval(string acctType, string acct)
        {
            if (WHelper.IsNormalCreditAcct(acctType) || WHelper.IsA5CreditAcct(acctType))
            {
                string param = AcctParamHelper.GetInstance().GetParam(SettingConst.Other_Credit_CompactQryInterval, acctType, acct);
                if (string.IsNullOrWhiteSpace(param))
                {
                    return MinCreditCompactIntervalOfHS;
                }

                // Example: "10" gives 10000, which is raised to 30000, while "120" gives 120000.
                // If ToInt returns its -1 fallback, the result is -1000, which the floor also
                // lifts to 30000.
                return Math.Max(param.ToInt(-1) * 1000, MinCreditCompactInterval);
            }
            else if (WHelper.IsSELREVEXCreditAcct(acctType) || WHelper.IsFastCreditAcct(acctType))
            {
                return MinCreditCompactInterval;
            }
            else
            {
                return MinCreditCompactIntervalOfHS;
            }
        }

        /// <summary>
        /// Sends one page request and hands back a task that the notify callback completes, rather
        /// than the response itself. A filter that is missing from otherStrParams, or a null
        /// dictionary, goes out as an empty string.
        /// </summary>
        private static Task<CRetVal<Tuple<string, List<AccountCreditCompactViewModel>>>> QueryInner(string acctType, string acct, string positionStr, int requestNum, Dictionary<string, string> otherStrParams)
        {
            var tcs = new TaskCompletionSource<CRetVal<Tuple<string, List<AccountCreditCompactViewModel>>>>();
            var req = new QueryCreditCompactReq
            {
                acctType = acctType,
                acct = acct,
                positionStr = positionStr,
                requestNum = requestNum,
                symbol = otherStrParams != null && otherStrParams.ContainsKey("symbol") ? otherStrParams["symbol"] : string.Empty,
                compactType = otherStrParams != null && otherStrParams.ContainsKey("compactType") ? otherStrParams["compactType"] : string.Empty,
                beginDate = otherStrParams != null && otherStrParams.ContainsKey("beginDate") ? otherStrParams["beginDate"] : string.Empty,
                endDate = otherStrParams != null && otherStrParams.ContainsKey("endDate") ? otherStrParams["endDate"] : string.Empty,
                compactPostponeStatus = otherStrParams != null && otherStrParams.ContainsKey(compactPostponeStatusKey) ? otherStrParams[compactPostponeStatusKey] : string.Empty
            };

            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryCreditCompact(
                  req,
                  new T_CatsBizNotify<QueryCreditCompactRsp>(
                      (CRetVal<QueryCreditCompactRsp> ret) =>
                      {
                          // A short page ends paging: when the server still sends a cursor but
                          // fewer rows than requested, the cursor is replaced with an empty
                          // string. Example: 100 requested, 37 rows and cursor "p" give ""; 100
                          // rows keep "p". TrySetResult does not throw if the task already holds a
                          // result.
                          tcs.TrySetResult(CATSUtilityAdapter.TranslateRetVal(ret, x => new Tuple<string, List<AccountCreditCompactViewModel>>(!String.IsNullOrEmpty(x.positionStr) && req.requestNum > x.m_Compacts.Values.Count ? string.Empty : x.positionStr,
                                                                                                                                          x.m_Compacts.Values.Select(y => { var viewModel = new AccountCreditCompactViewModel { AccountType = acctType, Account = acct, Currency = y.m_strMoney_type }; AssetUtils.CopyCreditCompact(viewModel, y); return viewModel; }).ToList())));
                      }
                      )
                 );
            }
            catch (CATSBizException ex)
            {
                // A CATSBizException raised while sending becomes a logged result with nRetCode
                // -1, so the paging loop sees a failed page. Other exception types leave this
                // method directly.
                var failRet = new CRetVal<Tuple<string, List<AccountCreditCompactViewModel>>>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };

                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryCreditCompact " + failRet.sErrorMsg);

                tcs.TrySetResult(failRet);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Same request shape and cursor rule as the filtered page query, but it calls
        /// QueryCreditCompact2 and sends every filter as empty.
        /// </summary>
        private static Task<CRetVal<Tuple<string, List<AccountCreditCompactViewModel>>>> QueryInner2(string acctType, string acct, string positionStr, int requestNum)
        {
            var tcs = new TaskCompletionSource<CRetVal<Tuple<string, List<AccountCreditCompactViewModel>>>>();
            var req = new QueryCreditCompactReq
            {
                acctType = acctType,
                acct = acct,
                symbol = string.Empty,
                compactType = string.Empty,
                beginDate = string.Empty,
                endDate = string.Empty,
                positionStr = positionStr,
                requestNum = requestNum,
                compactPostponeStatus = string.Empty
            };

            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryCreditCompact2(
                  req,
                  new T_CatsBizNotify<QueryCreditCompactRsp>(
                      (CRetVal<QueryCreditCompactRsp> ret) =>
                      {
                          tcs.TrySetResult(CATSUtilityAdapter.TranslateRetVal(ret, x => new Tuple<string, List<AccountCreditCompactViewModel>>(!String.IsNullOrEmpty(x.positionStr) && req.requestNum > x.m_Compacts.Values.Count ? string.Empty : x.positionStr,
                                                                                                                                           x.m_Compacts.Values.Select(y =>
                                                                                                                                           {
                                                                                                                                               var viewModel = new AccountCreditCompactViewModel();
                                                                                                                                               AssetUtils.CopyCreditCompact(viewModel, y);
                                                                                                                                               // These are set after the copy, so these three
                                                                                                                                               // values win over anything CopyCreditCompact writes.
                                                                                                                                               // The filtered variant sets them before the copy
                                                                                                                                               // instead.
                                                                                                                                               viewModel.AccountType = acctType;
                                                                                                                                               viewModel.Account = acct;
                                                                                                                                               viewModel.Currency = y.m_strMoney_type;
                                                                                                                                               return viewModel;
                                                                                                                                           }).ToList())));
                      }
                      )
                 );
            }
            catch (CATSBizException ex)
            {
                var failRet = new CRetVal<Tuple<string, List<AccountCreditCompactViewModel>>>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };

                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryCreditCompact " + failRet.sErrorMsg);

                tcs.TrySetResult(failRet);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Collects every page, 100 rows at a time, until the cursor is empty. At most 2000 pages
        /// are fetched. A failed page throws, so the interval limiter neither caches nor returns a
        /// short list: the caller gets the last full result, or null.
        /// </summary>
        private static async Task<List<AccountCreditCompactViewModel>> QueryInner(string acctType, string acct, Dictionary<string, string> otherStrParams)
        {
            var ret = new List<AccountCreditCompactViewModel>();
            var positionStr = string.Empty;
            var maxTimes = 2000;
            do
            {
                maxTimes--;
                // Passing the previous cursor continues from the last page, and the first call
                // sends an empty one. Example: 250 rows take three calls returning 100, 100 and
                // 50, and the 50-row page clears the cursor.
                var queryRet = await QueryInner(acctType, acct, positionStr, 100, otherStrParams);
                if (queryRet.nRetCode != 0)
                {
                    throw new Exception(queryRet.sErrorMsg);
                }

                positionStr = queryRet.retVal.Item1;
                ret.AddRange(queryRet.retVal.Item2);

                // HTS查询委托限制交易次数
                if (WHelper.IsSELREVEXCreditAcct(acctType))
                {
                    // The pause runs after each successful page, the last one included.
                    await Task.Delay(20);
                }
            } while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);

            return ret;
        }

        /// <summary>
        /// Unfiltered and uncached full fetch. It has the same 2000-page cap but no SELREVEX pause
        /// between pages. A failed page gives null, not the rows gathered so far.
        /// </summary>
        private static async Task<List<AccountCreditCompactViewModel>> QueryInner2(string acctType, string acct)
        {
            var ret = new List<AccountCreditCompactViewModel>();
            var positionStr = string.Empty;
            var maxTimes = 2000;
            do
            {
                maxTimes--;
                var queryRet = await QueryInner2(acctType, acct, positionStr, 100);
                if (queryRet.nRetCode != 0)
                {
                    return null;
                }

                // When the total is an exact multiple of 100, for example 200 rows, a third call
                // is needed. It returns no rows, and its cursor comes back empty or gets cleared,
                // which ends the loop.
                positionStr = queryRet.retVal.Item1;
                ret.AddRange(queryRet.retVal.Item2);
            } while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);

            return ret;
        }

        /// <summary>
        /// Every filtered read goes through the shared limiter for its key, so the interval chosen
        /// by GetCreditCompactInterval applies per account and per filter set.
        /// </summary>
        public static async Task<List<AccountCreditCompactViewModel>> Query(string acctType, string acct, Dictionary<string, string> otherStrParams = null)
        {
            return await GetLimitFunc(acctType, acct, otherStrParams).DoFunc();
        }

        /// <summary>
        /// Uses no limiter and no filters, so each call runs a full paged fetch.
        /// </summary>
        public static async Task<List<AccountCreditCompactViewModel>> Query2(string acctType, string acct)
        {
            return await QueryInner2(acctType, acct);
        }

        /// <summary>
        /// 重新查询并更新CATSCreditCompactAdapter缓存，确保重新查询后统一缓存值
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="otherStrParams"></param>
        /// <returns></returns>
        public static async Task<List<AccountCreditCompactViewModel>> QueryAndUpdateCache(string acctType, string acct, Dictionary<string, string> otherStrParams)
        {
            // This key must be built exactly as in GetLimitFunc. Otherwise TryRemove misses the
            // entry and the old limiter stays in use.
            string append = string.Empty;

            if (otherStrParams != null)
            {
                var sb = new System.Text.StringBuilder();

                foreach (var kv in otherStrParams.OrderBy(x => x.Key))
                {
                    if (kv.Key != null && kv.Value != null)
                    {
                        sb.Append(kv.Key + kv.Value);
                    }
                }

                append = sb.ToString();
            }

            var key = acctType + acct + append;
            // Removing the entry first makes GetLimitFunc create a new limiter, which re-reads the
            // interval, and the call below runs through it. Later Query calls with the same
            // filters share that new limiter.
            _LimitFuncDic.TryRemove(key, out IntervalLimitFunc<List<AccountCreditCompactViewModel>> _);
            return await GetLimitFunc(acctType, acct, otherStrParams).DoFunc();
        }
    }
}
