/*
 * Defines the session-status codes "0" (all) and "1" (current), their labels, and a dictionary
 * builder over chosen codes.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 委托报价集状态
    /// </summary>
    public class EBidSessionStatus
    {
        /// <summary>
        /// 0：全部；1：当前；
        /// </summary>
        public const string all = "0";
        public const string current = "1";
        /// <summary>
        /// 获取约定合约状态描述值
        /// </summary>
        /// <param name="type">约定合约状态值</param>
        public static string GetText(string type)
        {
            switch (type)
            {
                // Here "all" is an ordinary code, "0". Callers add it by passing "0" in keys, and
                // the filter method takes no isAddAll parameter.
                case all :
                    return "全部";
                case current :
                    return "当前";
                default:
                    return type;
            }
        }
        /// <summary>
        /// 过滤约定合约状态
        /// </summary>
        /// <param name="keys">待过滤的键组</param>
        /// <returns>过滤后的结果集，键是值|显示描述，值是实际显示值</returns>
        public static Dictionary<string, string> FilteEBidSessionStatusDic( params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (keys != null && keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    // Passing ("0","1") yields {"0":"全部","1":"当前"}; a repeated code throws.
                    dic.Add(key, GetText(key));
                }
            }
            return dic;
        }
    }
}
