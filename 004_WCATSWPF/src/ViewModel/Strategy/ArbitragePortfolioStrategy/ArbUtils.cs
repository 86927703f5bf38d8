/*
 * Static helpers for arbitrage parameters: a flat string format for saving and loading them, and a
 * cached check of whether a symbol is an ETF. The ETF list is fetched through CATSAwaitAdapter and
 * kept in a static property shared by IsETFSymbol and QueryETFSymbol.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    public class ArbUtils
    {
        /// <summary>
        /// Each token in the serialized format is separated by the single control character 0x02.
        /// </summary>
        private static string GetSepString()
        {
            char sep = (char)0x02;
            return sep.ToString();
        }
        /// <summary>
        /// The layout is the key count, version 1, all keys, then all values in the same order. For
        /// example, keys a, b with values x, y give 2,1,a,b,x,y joined by the separator.
        /// </summary>
        public static string GetSerializeStr(ArbParam param)
        {
            var paramDic = CATSArbitragePortfolioStrategyAdapter.ParamToDic(param);
            var keyList = new List<string>();
            var valueList = new List<string>();
            foreach (var item in paramDic)
            {
                keyList.Add(item.Key);
                valueList.Add(item.Value);
            }

            string valueContent = string.Join(GetSepString(), valueList);

            List< string> head = new List< string>();
            head.Add(keyList.Count.ToString());
            head.Add("1");
            head.AddRange(keyList);
            head.Add(valueContent);
            return string.Join(GetSepString(), head);
        }
        public static Dictionary<string,string> ParseSerializeStr(string content)
        {
            var result = new Dictionary<string, string>();
            // Any exception, such as one from a null content, ends parsing and returns what has
            // been collected, an empty dictionary in that case.
            try
            {
                List<string> tokens = content.Split(GetSepString().ToCharArray()).ToList();
                int keyCount = tokens.Count > 0 ? tokens[0].ToInt(-1) : 0;
                if (keyCount <= 0)
                    return result;
                int version = tokens.Count > 1 ? tokens[1].ToInt(-1) : 0;
                if (version != 1)
                    return result;
                // Requires 2 header tokens plus keyCount keys plus keyCount values; with 3 keys at
                // least 8 tokens are needed, otherwise nothing is returned.
                if (tokens.Count < 2 + keyCount * (version + 1))
                    return result;
                List<string> keys = tokens.GetRange(2, keyCount);
                List<string> values = tokens.GetRange(2+keyCount, keyCount);
                for (int i = 0; i < keys.Count; i++)
                {
                    // A repeated key keeps the value from its last position.
                    result[keys[i]] = values[i];
                }
            }
            catch (Exception)
            {

            }
            return result;
        }


        private static List<ETFInfo> ETFList { get; set; } = null;
        public static async Task<bool> IsETFSymbol(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
                return false;

            // A failed query leaves the cache null and returns false, so the next call queries
            // again.
            if (ETFList == null)
            {
                var ret = await CATSAwaitAdapter.QueryETFList();
                if (ret.nRetCode == 0)
                {
                    ETFList = ret.retVal.ToList(); 
                }
                else
                {
                    return false;
                }
            }
            return ETFList.FirstOrDefault(x => x.m_sFundId_jy == symbol) != null;
        }

        /// <summary>
        /// Fire-and-forget prefetch of the same cache; a failed query is ignored.
        /// </summary>
        public static async void QueryETFSymbol()
        {
            if (ETFList == null)
            {
                var ret = await CATSAwaitAdapter.QueryETFList();
                if (ret.nRetCode == 0)
                {
                    ETFList = ret.retVal.ToList();
                }
            }
        }
    }
}
