using System.Threading.Tasks;
using CATSBizManager_CSharp;
using System.Collections.Generic;
using WCATSWPF.Const;
using WCATSWPF.Common;

namespace WCATSWPF.CATSAdapter
{
    public class CATSSecuImpawnAmtAdapter
    {
        /// <summary>
        /// At least 1000 ms between queries through each limiter.
        /// </summary>
        private const int MinInterval = 1000;

        /// <summary>
        /// A plain Dictionary with no locking, so GetLimitFunc expects to be called from one thread
        /// at a time.
        /// </summary>
        private static Dictionary<string, IntervalLimitFunc<List<SecuImpawnAmtQryItem>>> _LimitFuncDic = new Dictionary<string, IntervalLimitFunc<List<SecuImpawnAmtQryItem>>>();

        private static IntervalLimitFunc<List<SecuImpawnAmtQryItem>> GetLimitFunc(string acctType, string acct, string symbol)
        {
            // The key is acctType concatenated with acct, without a separator. The symbol is not
            // part of the key, so the limiter cached for an account keeps querying the symbol it
            // was first created with. Later symbols for that account are ignored.
            var key = acctType + acct;
            IntervalLimitFunc<List<SecuImpawnAmtQryItem>> limitFunc = null;
            if(!_LimitFuncDic.TryGetValue(key, out limitFunc))
            {
                limitFunc = new IntervalLimitFunc<List<SecuImpawnAmtQryItem>>(MinInterval, () =>
                {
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
