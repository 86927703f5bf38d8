/*
 * Maps the nine bid order status codes "1" to "9" to display labels and builds code-to-label
 * dictionaries for status filters. GetText is the single lookup. FilteEBidOrderStatusDic repeats
 * that lookup for each requested code and can first add an "all" entry keyed by the empty string.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 委托报价集订单状态
    /// </summary>
    public class EBidOrderStatus
    {
        public const string hasreported = "1";
        public const string reject = "2";
        public const string hascancel = "3";
        public const string tradercancel = "4";
        public const string predictsuccess = "5";
        public const string predictpartsuccess = "6";
        public const string predictfail = "7";
        public const string success = "8";
        public const string fail = "9";
        /// <summary>
        /// 获取订单状态描述值
        /// </summary>
        /// <param name="type">订单状态值</param>
        public static string GetText(string type)
        {
            // The order of cases does not affect the result because each code appears once;
            // anything not listed, such as "0" or null, is returned as it came.
            switch (type)
            {
                case hasreported:
                    return "已报单";
                case reject :
                    return "已拒绝";
                case hascancel :
                    return "已撤单";
                case tradercancel:
                    return "交易员撤单";
                case predictsuccess :
                    return "预分配成功";
                case predictfail :
                    return "预分配失败";
                case success:
                    return "成功";
                case predictpartsuccess:
                    return " 预分配部分成功";
                case fail:
                    return "失败";
                default:
                    return type;
            }
        }
        /// <summary>
        /// 过滤订单状态
        /// </summary>
        /// <param name="isAddAll">是否新增"全部"值</param>
        /// <param name="keys">待过滤的键组</param>
        /// <returns>过滤后的结果集，键是值|显示描述，值是实际显示值</returns>
        public static Dictionary<string, string> FilteEBidOrderStatusDic(bool isAddAll = false, params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (isAddAll)
            {
                // string.Empty is reserved for "全部", so including it among keys would collide
                // here.
                dic.Add(string.Empty, "全部");
            }
            if (keys != null && keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    // Add, unlike assignment through the indexer, throws ArgumentException on a
                    // duplicate code instead of overwriting it; keys ("5","5") are one example.
                    dic.Add(key, GetText(key));
                }
            }
            return dic;
        }
    }
}
