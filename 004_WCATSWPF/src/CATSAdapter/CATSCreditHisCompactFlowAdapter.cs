/*
 * Loads a credit account's historical compact flow records for a date range and symbol. Each
 * distinct account, date range and symbol gets its own IntervalLimitFunc in a static dictionary,
 * with a one-hour interval. When the interval-limited function runs, it pages through CATS
 * requests of 100 rows using a cursor. Each raw record becomes a CompactHisFlowViewModel stamped
 * with the given account.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.CATSAdapter
{
    public class CATSCreditHisCompactFlowAdapter
    {
        /// <summary>
        /// Both constants are one hour, so the account-type check in GetLimitFunc gives the same
        /// interval either way.
        /// </summary>
        private const int MinCreditCompactInterval = 60 * 60 * 1000;//60分钟一次
        private const int MinCreditCompactIntervalOfHS = 60 * 60 * 1000;//60分钟一次
        static Dictionary<string, IntervalLimitFunc<List<CompactHisFlowViewModel>>> _LimitFuncDic = new Dictionary<string, IntervalLimitFunc<List<CompactHisFlowViewModel>>>();
        private static IntervalLimitFunc<List<CompactHisFlowViewModel>> GetLimitFunc(string acctType, string acct, DateTime beginDate, DateTime endDate, string symbol)
        {
            // The dates are part of the key, so each distinct range gets and keeps its own limiter
            // and cache.
            var key = $"{acctType}{acct}{beginDate}{endDate}{symbol}";
            if (!_LimitFuncDic.TryGetValue(key, out var func))
            {
                func = new IntervalLimitFunc<List<CompactHisFlowViewModel>>(WHelper.IsSELREVEXCreditAcct(acctType) || WHelper.IsFastCreditAcct(acctType) ? MinCreditCompactInterval : MinCreditCompactIntervalOfHS, () =>
                {
                    return QueryInner(acctType, acct, beginDate, endDate, symbol);
                }, true);
                _LimitFuncDic[key] = func;
            }
            return func;
        }
        /// <summary>
        /// Sends one page request and completes the returned task from the CATS callback. A
        /// send-time CATSBizException becomes an nRetCode of -1.
        /// </summary>
        static Task<CRetVal<Tuple<string, List<CompactHisFlowViewModel>>>> QueryInner(string acctType, string acct, DateTime beginDate, DateTime endDate, string symbol, string positionStr, int requestNum)
        {
            var tcs = new TaskCompletionSource<CRetVal<Tuple<string, List<CompactHisFlowViewModel>>>>();
            try
            {
                var req = new QueryCreditCompactHisFlowReq()
                {
                    acctType = acctType,
                    acct = acct,
                    positionStr = positionStr,
                    requestNum = requestNum,
                    beginDate = int.Parse(beginDate.ToString("yyyyMMdd")),
                    endDate = int.Parse(endDate.ToString("yyyyMMdd")),
                    symbol = symbol
                };
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryCreditCompactHisFlow(req, new T_CatsBizNotify<QueryCreditCompactHisFlowRsp>(ret =>
                {
                    // If fewer rows come back than requested, the cursor is cleared so paging ends
                    // even when the server sent one.
                    tcs.TrySetResult(CATSUtilityAdapter.TranslateRetVal(ret, x => new Tuple<string, List<CompactHisFlowViewModel>>(
                        !string.IsNullOrEmpty(x.positionStr) && req.requestNum > x.m_CompactHisFlows.Count ? string.Empty : x.positionStr,
                                x.m_CompactHisFlows.Select(y =>
                                {
                                    var vm = new CompactHisFlowViewModel()
                                    {
                                        AccountType = acctType,
                                            Account = acct,
                                    };
                                    // AssetUtils.CopyHisCompactFlow fills the rest of the view
                                    // model from the raw record, after the account fields are set.
                                    AssetUtils.CopyHisCompactFlow(vm, y);
                                    return vm;
                                })
                                .ToList())));
                }));
            }
            catch (CATSBizException ex)
            {
                var catsRetExpection = new CRetVal<Tuple<string, List<CompactHisFlowViewModel>>>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = null };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryHisCompactFlow " + catsRetExpection.sErrorMsg);
                tcs.TrySetResult(catsRetExpection);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Pages until the cursor is empty, at most 1000 requests. A failed page stops the loop,
        /// and the rows already collected are returned.
        /// </summary>
        static async Task<List<CompactHisFlowViewModel>> QueryInner(string acctType, string acct, DateTime beginDate, DateTime endDate, string symbol)
        {
            var compactHisFlows = new List<CompactHisFlowViewModel>();
            var positionStr = string.Empty;
            int maxTimes = 1000;
            do
            {
                maxTimes--;
                var t = await QueryInner(acctType, acct, beginDate, endDate, symbol, positionStr, 100);
                if (t.nRetCode != 0)
                {
                    break;
                }
                positionStr = t.retVal.Item1;
                compactHisFlows.AddRange(t.retVal.Item2);
                // SELREVEX credit accounts wait 20 ms between pages; other account types request
                // the next page at once.
                if(WHelper.IsSELREVEXCreditAcct(acctType))
                {
                    await Task.Delay(20);
                }
            } while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);
            return compactHisFlows;
        }

        public static async Task<List<CompactHisFlowViewModel>> Query(string acctType, string acct, DateTime beginDate, DateTime endDate, string symbol)
        {
            return await GetLimitFunc(acctType, acct, beginDate, endDate, symbol).DoFunc();
        }
    }
}
