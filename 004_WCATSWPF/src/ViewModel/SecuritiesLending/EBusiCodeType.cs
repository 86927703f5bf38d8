/*
 * Maps four-character business category codes to display labels and builds code-to-label
 * dictionaries for filters. The summary describes codes formed from a prefix plus a market code,
 * but GetText only matches the literal codes in its switch.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 类别类型
	///  110" + mf.market_code + " 实时，111" + mf.market_code + " 预约，110S约定融券了结、11ZB约定融券展期、112" + mf.market_code + " 预约、113"+mf.market_code+"t+1预分配、11MB自营约定融券已用、11PB产品专项融券、11QB约定融券权益、120S约定融券了结结转、120T约定合约转换、21MB自营约定融券已用、11AZ自动展期标识修改
    /// </summary>
    public class EBusiCodeType
    {
        /// <summary>
        /// 类别描述
        /// </summary>
        /// <param name="type">类型值</param>
        public static string GetText(string type)
        {
            // Matching is exact and case-sensitive: "110B" gives "实时", while "110b" or any code
            // not listed is returned unchanged.
            switch (type)
            {
                case "110B":
                    return "实时";
                case "111B":
                    return "预约";
                case "110S":
                    return "约定融券了结";
                case "11ZB":
                    return "约定融券展期";
                // "111B" and "112B" both map to "预约", so their labels cannot tell them apart.
                case "112B":
                    return "预约";
                case "113B":
                    return "T+1预分配";
                case "11MB":
                    return "自营约定融券";
                case "11PB":
                    return "产品专项融券";
                case "11QB":
                    return "约定融券权益";
                case "120S":
                    return "约定融券了结结转";
                case "120T":
                    return "约定合约转换" ;
                case "21MB":
                    return "自营约定融券已用";
                case "11AZ":
                    return "自动展期标识修改";
                default:
                    return type;
            }
        }
        /// <summary>
        /// 过滤类别得到
        /// </summary>
        public static Dictionary<string, string> FilterContractTypeDic(bool isAddAll = false, params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (isAddAll)
            {
                // The empty key stands for "全部" and must not also appear in keys.
                dic.Add(string.Empty, "全部");
            }
            if (keys != null && keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    // Each code is labelled through GetText, and repeated codes make Add throw.
                    dic.Add(key, GetText(key));
                }
            }
            return dic;
        }
    }
}
