/*
 * Fetches a credit account's compact flow records from the trade manager, 100 rows per page, and
 * turns them into view models. Query takes a per-account IntervalLimitFunc from a static
 * dictionary; that limiter's function runs the paging loop. The loop follows the returned cursor,
 * and each page is a callback-based request wrapped in a TaskCompletionSource.
 */
using System;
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
    public class CATSCreditCompactFlowAdapter
    {
        /// <summary>
        /// Keyed only by account type plus account, since this query takes no filter parameters.
        /// </summary>
        private static Dictionary<string, IntervalLimitFunc<List<CompactFlowViewModel>>> _LimitFuncDic = new Dictionary<string, IntervalLimitFunc<List<CompactFlowViewModel>>>();
        private const int MinCreditCompactInterval = 5000;
        private const int MinCreditCompactIntervalOfHS = 5000;

        private static IntervalLimitFunc<List<CompactFlowViewModel>> GetLimitFunc(string acctType, string acct)
        {
            string key = acctType + acct;
            if (!_LimitFuncDic.TryGetValue(key, out IntervalLimitFunc<List<CompactFlowViewModel>> ret))
            {
                // Both constants are 5000 ms, so every account type gets a 5-second interval
                // whichever branch is taken.
                ret = new IntervalLimitFunc<List<CompactFlowViewModel>>(
                  WHelper.IsSELREVEXCreditAcct(acctType) || WHelper.IsFastCreditAcct(acctType) ? MinCreditCompactInterval : MinCreditCompactIntervalOfHS,
                  () => QueryInner(acctType, acct),
                  true
                  );

                _LimitFuncDic[key] = ret;
            }

            return ret;
        }
        /// <summary>
        /// Completes the returned task from the notify callback, not from the return value of the
        /// send call.
        /// </summary>
        private static Task<CRetVal<Tuple<string, List<CompactFlowViewModel>>>> QueryInner(string acctType, string acct, string positionStr, int requestNum)
        {
            var tcs = new TaskCompletionSource<CRetVal<Tuple<string, List<CompactFlowViewModel>>>>();
            var req = new QueryCreditCompactFlowReq
            {
                acctType = acctType,
                acct = acct,
                positionStr = positionStr,
                requestNum = requestNum
            };

            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryCreditCompactFlow(
                  req,
                  new T_CatsBizNotify<QueryCreditCompactFlowRsp>(
                      (CRetVal<QueryCreditCompactFlowRsp> ret) =>
                      {
                          // A short page that still carries a cursor ends paging. Example: 100
                          // requested, 40 returned and cursor "p" give an empty cursor.
                          tcs.TrySetResult(CATSUtilityAdapter.TranslateRetVal(ret,
                            x => new Tuple<string, List<CompactFlowViewModel>>(!String.IsNullOrEmpty(x.positionStr) && req.requestNum > x.m_CompactFlows.Count ? string.Empty : x.positionStr,
                              x.m_CompactFlows.Select(y => { var viewModel = new CompactFlowViewModel { AccountType = acctType, Account = acct }; AssetUtils.CopyCompactFlow(viewModel, y); return viewModel; }).ToList())));
                      }
                      )
                 );
            }
            catch (CATSBizException ex)
            {
                // A CATSBizException raised while sending becomes a logged result with nRetCode
                // -1. Other exception types leave this method directly.
                var failRet = new CRetVal<Tuple<string, List<CompactFlowViewModel>>>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };

                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryCompactFlow " + failRet.sErrorMsg);

                tcs.TrySetResult(failRet);
            }

            return tcs.Task;
        }

        private static async Task<List<CompactFlowViewModel>> QueryInner(string acctType, string acct)
        {
            var ret = new List<CompactFlowViewModel>();
            var positionStr = string.Empty;
            // Decremented before each request, so at most 1000 pages of 100 rows (100000 rows) are
            // fetched.
            var maxTimes = 1000;
            do
            {
                maxTimes--;
                var queryRet = await QueryInner(acctType, acct, positionStr, 100);
                if (queryRet.nRetCode != 0)
                {
                    // A failed page stops paging and returns the rows gathered so far. A failure
                    // partway through therefore gives a short list rather than an error.
                    break;
                }

                positionStr = queryRet.retVal.Item1;
                ret.AddRange(queryRet.retVal.Item2);

                // HTS查询委托限制交易次数
                if (WHelper.IsSELREVEXCreditAcct(acctType))
                {
                    // The pause runs after each successful page for SELREVEX accounts, the last
                    // one included.
                    await Task.Delay(20);
                }
            } while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);

            return ret;
        }

        public static async Task<List<CompactFlowViewModel>> Query(string acctType, string acct)
        {
            return await GetLimitFunc(acctType, acct).DoFunc();
        }
    }
}
