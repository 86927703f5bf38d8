/*
 * Fetches a list of strings for a credit account from CATS via QueryCreditJysJzdGfxgp. Results are
 * cached per account behind an IntervalLimitFunc with a 30-second interval, created on first use.
 * When the limiter runs, QueryInner pages through 100-row requests until the cursor is empty.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.CATSAdapter
{
    public class CATSCreditJysJzdGfxgpAdapter
    {
        private const int MiCreditJysJzdGfxgpInterval = 30 * 1000;//30秒一次
        static Dictionary<string, IntervalLimitFunc<List<string>>> _LimitFuncDic = new Dictionary<string, IntervalLimitFunc<List<string>>>();
        private static IntervalLimitFunc<List<string>> GetLimitFunc(string acctType, string acct)
        {
            // The key is account type and account joined directly, with no separator.
            var key = acctType + acct;
            if (!_LimitFuncDic.TryGetValue(key, out var func))
            {
                func = new IntervalLimitFunc<List<string>>(MiCreditJysJzdGfxgpInterval, () =>
                {
                    return QueryInner(acctType, acct);
                }, true);
                _LimitFuncDic[key] = func;
            }
            return func;
        }
        /// <summary>
        /// Requests one page; the row count is sent as a string. The result holds the next cursor
        /// and that page's strings.
        /// </summary>
        static Task<CRetVal<Tuple<string, List<string>>>> QueryInner(string acctType, string acct, string positionStr, int requestNum)
        {
            var tcs = new TaskCompletionSource<CRetVal<Tuple<string, List<string>>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryCreditJysJzdGfxgp(acctType,
                    acct, positionStr, requestNum.ToString(), new T_CatsBizNotify<QueryCreditJysJzdGfxgpRsp>(ret =>
                    {
                        // A page shorter than requestNum clears the cursor, so paging stops even
                        // if the server returned one.
                        tcs.TrySetResult(CATSUtilityAdapter.TranslateRetVal(ret, x => new Tuple<string, List<string>>(
                            !string.IsNullOrEmpty(x.positionStr) && requestNum > x.infos.Count ? string.Empty : x.positionStr,
                            x.infos)));
                    }));
            }
            catch (CATSBizException ex)
            {
                // A CATSBizException thrown while sending is logged and returned as nRetCode -1,
                // so the awaiting task still completes.
                var catsRetExpection = new CRetVal<Tuple<string, List<string>>>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = null };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryCreditJysJzdGfxgp " + catsRetExpection.sErrorMsg);
                tcs.TrySetResult(catsRetExpection);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Stops on an empty cursor, a failed page, or after 1000 requests, and returns whatever
        /// was collected.
        /// </summary>
        static async Task<List<string>> QueryInner(string acctType, string acct)
        {
            var strings = new List<string>();
            var positionStr = string.Empty;
            int maxTimes = 1000;
            do
            {
                maxTimes--;
                var t = await QueryInner(acctType, acct, positionStr, 100);
                if (t.nRetCode != 0)
                {
                    break;
                }
                positionStr = t.retVal.Item1;
                strings.AddRange(t.retVal.Item2);
            } while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);
            return strings;
        }

        public static async Task<List<string>> Query(string acctType, string acct)
        {
            return await GetLimitFunc(acctType, acct).DoFunc();
        }
    }
}
