/*
 * Maps the bid status codes "0" normal, "1" pre-allocated, "2" allocated and "3" forbidden to
 * labels, and builds code-to-label dictionaries for list filters.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 委托报价集状态
    /// </summary>
    public class EBidStatus
    {
        //0：正常；1：预分配；2：已分配；3：禁止
        public const string normal = "0";
        public const string wait = "1";
        public const string allocated = "2";
        public const string forbid = "3";
        /// <summary>
        /// 获取约定合约状态描述值
        /// </summary>
        /// <param name="type">约定合约状态值</param>
        public static string GetText(string type)
        {
            // The constant named wait holds "1" and shows as "预分配"; unrecognised codes are
            // returned as given.
            switch (type)
            {
                case normal :
                    return "正常";
                case wait :
                    return "预分配";
                case allocated:
                    return "已分配";
                case forbid:
                    return "禁止";
                default:
                    return type;
            }
        }
        /// <summary>
        /// 过滤约定合约状态
        /// </summary>
        /// <param name="isAddAll">是否新增"全部"值</param>
        /// <param name="keys">待过滤的键组</param>
        /// <returns>过滤后的结果集，键是值|显示描述，值是实际显示值</returns>
        public static Dictionary<string, string> FilteEBidStatusDic(bool isAddAll = false, params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (isAddAll)
            {
                // The empty key marks the "all" choice and is added before any requested codes.
                dic.Add(string.Empty, "全部");
            }
            if (keys != null && keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    // A duplicate in keys, or string.Empty when isAddAll is true, makes Add throw
                    // ArgumentException.
                    dic.Add(key, GetText(key));
                }
            }
            return dic;
        }
    }
}
