/*
 * Names the T0 and T1 codes "0" and "1" and builds a code-to-label dictionary from chosen codes;
 * GetText returns the labels "T0" and "T1".
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// T0、T1
    /// </summary>
    public class ECmpType
    {
        /// <summary>
        /// 类型描述
        /// </summary>
        /// <param name="type">类型值</param>
        /// <returns>描述值</returns>
        public static string GetText(string type)
        {
            // The constants are declared below GetText, but C# const fields can serve as case
            // labels whatever their declaration order.
            switch (type)
            {
                case T0:
                    return "T0";
                case T1:
                    return "T1";
                default:
                    return type;
            }
        }
        /// <summary>
        /// T0
        /// </summary>
        public const string T0 = "0";
        /// <summary>
        /// T1
        /// </summary>
        public const string T1 = "1";
        /// <summary>
        /// 过滤
        /// </summary>
        /// <param name="keys">键组</param>
        /// <returns>过滤后的结果</returns>
        public static Dictionary<string, string> FilteBCompactTypeDic(params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (keys != null && keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    // No "all" entry is offered. For example, ("0","1") gives {"0":"T0","1":"T1"},
                    // and a repeated code throws.
                    dic.Add(key, GetText(key));
                }
            }
            return dic;
        }
    }
}
