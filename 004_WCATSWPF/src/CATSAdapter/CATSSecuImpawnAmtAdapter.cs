/*
 * Routes impawn amount queries through one IntervalLimitFunc per account and symbol pair, each
 * built around a CATSAwaitAdapter.SecuImpawnAmtQuery call with the 1000 ms MinInterval. Limiters
 * are created on first use, cached in a static dictionary and never removed, so repeat queries for
 * the same pair reuse the same limiter; Query just awaits its DoFunc.
 */
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using System.Collections.Generic;
using WCATSWPF.Const;
using WCATSWPF.Common;

namespace WCATSWPF.CATSAdapter
{
    public class CATSSecuImpawnAmtAdapter
    {
        private const int MinInterval = 1000;

        private static Dictionary<string, IntervalLimitFunc<List<SecuImpawnAmtQryItem>>> _LimitFuncDic = new Dictionary<string, IntervalLimitFunc<List<SecuImpawnAmtQryItem>>>();

        private static IntervalLimitFunc<List<SecuImpawnAmtQryItem>> GetLimitFunc(string acctType, string acct, string symbol)
        {
            // The key is acctType concatenated with acct, without a separator, followed by the
            // symbol after a separator, so each account and symbol pair gets its own limiter.
            var key = acctType + acct + "|" + symbol;
            IntervalLimitFunc<List<SecuImpawnAmtQryItem>> limitFunc = null;
            if(!_LimitFuncDic.TryGetValue(key, out limitFunc))
            {
                limitFunc = new IntervalLimitFunc<List<SecuImpawnAmtQryItem>>(MinInterval, () =>
                {
                    // The lambda captures this call's arguments, so a cached limiter always
                    // queries the pair it was created for.
                    return CATSAwaitAdapter.SecuImpawnAmtQuery(acctType, acct, symbol);
                }, true);
                _LimitFuncDic[key] = limitFunc;
            }
            return limitFunc;
        }
       

        public static async Task<List<SecuImpawnAmtQryItem>> Query(string acctType, string acct, string symbol = "")
        {
            return await GetLimitFunc(acctType, acct, symbol).DoFunc();
        }
    }
}
