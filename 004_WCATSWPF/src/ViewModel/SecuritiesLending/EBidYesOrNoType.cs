/*
 * Converts the yes/no codes "1" and "0" into "是" and "否", and builds code-to-label dictionaries
 * for yes/no filters with an optional "all" entry.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 委托报价集，是否判断
    /// </summary>
    public class EBidYesOrNoType
    {
        public const string NO = "0";
        public const string YES = "1";
        /// <summary>
        /// 获取是否判断描述值
        /// </summary>
        /// <param name="type">是否判断值</param>
        public static string GetText(string type)
        {
            // Any other input, null or "Y" for example, is returned unchanged rather than treated
            // as yes or no.
            switch (type)
            {
                case YES :
                    return "是";
                case NO :
                    return "否";
                default:
                    return type;
            }
        }
        /// <summary>
        /// 过滤是否判断状态
        /// </summary>
        /// <param name="isAddAll">是否新增"全部"值</param>
        /// <param name="keys">待过滤的键组</param>
        /// <returns>过滤后的结果集，键是值|显示描述，值是实际显示值</returns>
        public static Dictionary<string, string> FilteBidYesOrNoTypeDic(bool isAddAll = false, params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (isAddAll)
            {
                // The empty key is the "全部" option; a later string.Empty in keys would be a
                // duplicate.
                dic.Add(string.Empty, "全部");
            }
            if (keys != null && keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    // For example, (true, "1", "0") gives {"":"全部","1":"是","0":"否"}.
                    dic.Add(key, GetText(key));
                }
            }
            return dic;
        }
    }
}
