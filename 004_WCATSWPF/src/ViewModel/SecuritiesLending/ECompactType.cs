/*
 * Maps the contract-type codes "0" (agreed) and "1" (rights) to labels and builds a code-to-label
 * dictionary for chosen codes, without an "all" entry.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 合约类型
    /// </summary>
    public class ECompactType
    {
        /// <summary>
        /// 类型描述
        /// </summary>
        /// <param name="type">类型值</param>
        /// <returns>描述值</returns>
        public static string GetText(string type)
        {
            // Only "0" and "1" are recognised; other values, null included, are returned
            // unchanged.
            switch (type)
            {
                case AgreedCompact:
                    return "约定合约";
                case RightsCompact:
                    return "权益合约";
                default:
                    return type;
            }
        }
        /// <summary>
        /// 约定合约
        /// </summary>
        public const string AgreedCompact = "0";
        /// <summary>
        /// 权益合约
        /// </summary>
        public const string RightsCompact = "1";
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
                    // Dictionary.Add throws on a repeated or null code, so callers must pass
                    // distinct non-null codes; for example ("1") yields {"1":"权益合约"}.
                    dic.Add(key, GetText(key));
                }
            }
            return dic;
        }
    }
}
