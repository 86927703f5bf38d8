/*
 * Maps the automatic-extension flag codes "0", "1" and "2" to labels, and builds code-to-label
 * dictionaries from a chosen set of codes for list controls, with an optional "all" entry.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 期限自动展期标识
    /// </summary>
    public class EAutoPostponeFlag
    {
        public const string DonotAutoDelay = "0";
        public const string OriginalTermModel = "1";
        public const string AutomaticComplementMode = "2";

        public static string GetText(string type)
        {
            // Codes outside "0" to "2" are returned as given, so "9" yields "9".
            switch (type)
            {
                case DonotAutoDelay:
                    return "非自动展期";
                case OriginalTermModel:
                    return "固定期限";
                case AutomaticComplementMode:
                    return "自动补足";
                default:
                    return type;
            }
        }
        /// <summary>
        /// 过滤自动展期标识
        /// </summary>
        /// <param name="isAddAll">是否新增"全部"值</param>
        /// <param name="keys">待过滤的键组</param>
        public static Dictionary<string, string> FilteAutoPostponeFlagDic(bool isAddAll = false, params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (isAddAll)
            {
                // The empty key is the "all" option; Add throws if keys also contains string.Empty
                // or repeats any code.
                dic.Add(string.Empty, "全部");
            }
            if (keys != null && keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    dic.Add(key, GetText(key));
                }
            }
            return dic;
        }
    }
}
