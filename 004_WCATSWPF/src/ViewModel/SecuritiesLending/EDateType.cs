/*
 * Maps the date-validity codes "0" (that day only) and "1" (valid up to and including that day) to
 * labels, and builds code-to-label dictionaries for filters.
 */
using System.Collections.Generic;
using System.Windows;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 日期类型
    /// </summary>
    public class EDateType
    {
        public const string DayOnly = "0";
        public const string ValidUntilToday = "1";

        /// <summary>
        /// 日期类型描述
        /// </summary>
        /// <param name="type">日期类型值</param>
        public static string GetText(string type)
        {
            // Any other code is returned unchanged.
            switch (type)
            {
                case DayOnly:
                    return "仅该日有效";
                case ValidUntilToday:
                    return "该日(含)前有效";
                default:
                    return type;
            }
        }

        /// <summary>
        /// 过滤日期类型
        /// </summary>
        /// <param name="isAddAll">是否新增"全部"值</param>
        /// <param name="keys">待过滤的键组</param>
        /// <returns>过滤后的结果集，键是值，值是实际显示值</returns>
        public static Dictionary<string, string> FilterDateTypeDic(bool isAddAll = false, params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (isAddAll)
            {
                // string.Empty is the "全部" key and is inserted before the requested codes.
                dic.Add(string.Empty, "全部");
            }
            if (keys != null && keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    // For example, (false, "1") gives {"1":"该日(含)前有效"}; a duplicate code throws
                    // ArgumentException.
                    dic.Add(key, GetText(key));
                }
            }
            return dic;
        }
    }
}
