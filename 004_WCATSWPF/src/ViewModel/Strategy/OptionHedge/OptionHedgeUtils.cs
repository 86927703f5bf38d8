/*
 * Shared static state and helpers for option hedging. Per underlying, it caches the sorted
 * distinct expiry dates and the call/put pairs built from TDisplayUtils.GetOptions. It also holds
 * global contract lists with lock objects, backup-string delimiters and account strings. Each
 * cache is filled on the first request for an underlying, and nothing here refreshes it
 * afterwards.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.ViewModel.Trade.Option.TDisplay;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class OptionHedgeUtils
    {
        /// <summary>
        /// 存在的组
        /// </summary>
        public static object g_SyncGroupContractObj = new object();

        /// <summary>
        /// 存在的合约
        /// </summary>
        public static List<OptionBaseInfo> g_ExistGroupContractInfo = new List<OptionBaseInfo>();

        /// <summary>
        /// 被策略选中的期权合约集合
        /// </summary>
        public static object g_SyncGroupUsedForContractObj = new object();
        public static List<ContractBaseInfo> g_ExistGroupUsedForContractInfo = new List<ContractBaseInfo>();

        /// <summary>
        /// /07-12-制价策略变量，对价策略内变量备份字符串所用的分隔符
        /// </summary>
        public static readonly char GroupDelim = '&';  //记录分割符合
        /// <summary>
        /// 07-12-制价策略变量，对价策略内变量备份字符串所用的分隔符
        /// </summary>
        public static readonly char TableDelim = '^'; //表格分割符
        /// <summary>
        /// 07-12-制价策略变量，对价策略内变量备份字符串所用的分隔符
        /// </summary>
        public static readonly char ItemDelim = ',';  //子内容分割符
        /// <summary>
        /// 07-12-制价策略变量，对价策略内变量备份字符串所用的分隔符
        /// </summary>
        public static readonly char GroupSuffix = '#';   //组分割符

        public static string g_OptionAcctType = string.Empty;
        public static string g_OptionAcct = string.Empty;

        public static object g_SyncAcctObj = new object();

        public OptionHedgeUtils()
        { }

        /// <summary>
        /// Plain dictionaries keyed by underlying. The lookup methods below read and write them
        /// without taking any of the lock objects.
        /// </summary>
        public static Dictionary<string, List<string>> OptionDateDic = new Dictionary<string, List<string>>();
        public static Dictionary<string, List<OptionPairInfo>> OptionInfoDic = new Dictionary<string, List<OptionPairInfo>>();

        public static List<string> GetOptionDates(string underlying)
        {
            List<string> qList = null;
            // A null underlying throws ArgumentNullException from TryGetValue. On a hit, every
            // caller receives the same cached List instance, so changing it changes the cache.
            if (!OptionDateDic.TryGetValue(underlying, out qList))
            {
                List<Commodity> qCommodities = TDisplayUtils.GetOptions(underlying);
                OptionDateDic[underlying] = ExtractDates(qCommodities);
            }
            return OptionDateDic[underlying];
        }

        public static List<string> ExtractDates(List<Commodity> commodites)
        {
            // Null or empty input yields an empty list. That empty list is then cached, so the
            // underlying is not queried again.
            ISet<string> set = new HashSet<string>();
            if (commodites != null && commodites.Count > 0)
            {
                foreach (var me in commodites)
                {
                    if (!string.IsNullOrEmpty(me.m_sEndDate)
                        && !set.Contains(me.m_sEndDate))
                    {
                        set.Add(me.m_sEndDate);
                    }
                }
            }
            // Ordering is by string, which matches date order only if every date uses the same
            // fixed-width, year-first form.
            return set.ToList().OrderBy(x => x).ToList();
        }

        public static List<OptionPairInfo> GetOptionInfo(string underlying)
        {
            List<OptionPairInfo> qList = null;
            if (!OptionInfoDic.TryGetValue(underlying, out qList))
            {
                List<Commodity> qCommodities = TDisplayUtils.GetOptions(underlying);
                OptionInfoDic[underlying] = ExtraOptionPairInfo(underlying, qCommodities);
            }
            return OptionInfoDic[underlying];
        }


        /// <summary>
        /// Unlike ExtractDates, this expects a non-null list and throws when handed null.
        /// </summary>
        public static List<OptionPairInfo> ExtraOptionPairInfo(string underlying, List<Commodity> commodites)
        {
            List<OptionPairInfo> list = new List<OptionPairInfo>();
            Dictionary<string, OptionPairInfo> dic = new Dictionary<string, OptionPairInfo>();
            foreach (var me in commodites)
            {
                OptionPairInfo info = null;
                // Call and put with the same expiry and strike share one key and therefore one
                // pair. For example, end date "20240327" with strike 2.5 gives "20240327_2.5".
                string strKey = $"{me.m_sEndDate}_{me.m_dblStrikePrice}";
                if (!dic.TryGetValue(strKey, out info))
                {
                    info = new OptionPairInfo(me.m_sEndDate, me.m_dblStrikePrice);
                    dic[strKey] = info;
                }
                // Any side value other than exactly "C" is stored as a put. A later contract with
                // the same key and side overwrites the earlier one.
                if (me.m_sCallOrPut == "C")
                {
                    info.CallInfo = new OptionBaseInfo(underlying, me);
                }
                else
                {
                    info.PutInfo = new OptionBaseInfo(underlying, me);
                }
            }
            list.AddRange(dic.Values.ToList());
            return list;
        }
    }
}
