/*
 * Maps the four aggressiveness codes "1" to "4" to display text, and builds a code-to-text
 * dictionary for chosen codes using that same mapping.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// 积极性程度
    /// </summary>
    public class EAggressiveLevel
    {
        /// <summary>
        /// 保守
        /// </summary>
        public const String Passive = "1";

        /// <summary>
        /// 中性
        /// </summary>
        public const String Neutral = "2";

        /// <summary>
        /// 积极
        /// </summary>
        public const String Aggerssive = "3";

        /// <summary>
        /// 放水
        /// </summary>
        public const String Grossnow = "4";

        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static string GetAggressiveLevelText(string flag)
        {
            // Unknown codes come back unchanged, so callers still get a string to show; a null
            // flag falls to default and returns null.
            switch (flag)
            {
                case Passive:
                    return "保守";
                case Neutral:
                    return "中性";
                case Aggerssive:
                    return "积极";
                case Grossnow:
                    // Grossnow is shown as the Latin text CROSSNOW rather than a Chinese label.
                    return "CROSSNOW";
                default:
                    return flag;
            }
        }

        /// <summary>
        /// Builds a new dictionary: an optional empty-key "all" entry first, then each key with its
        /// text, e.g. (true, "1", "3") gives empty→Res_All text, "1"→保守, "3"→积极.
        /// </summary>
        public static Dictionary<String, String> FilterggressiveLevelDic(Boolean isAddAll = false, params String[] keys)
        {
            Dictionary<String, String> dic = new Dictionary<String, String>();
            if (isAddAll)
            {
                dic.Add(String.Empty, System.ResourcesHelper.GetResource("Res_All"));
            }

            if (keys != null && keys.Length > 0)
            {
                foreach (String item in keys)
                {
                    // Add throws ArgumentException on a repeated key, including an empty key when
                    // isAddAll is true, and ArgumentNullException on a null item.
                    dic.Add(item, GetAggressiveLevelText(item));
                }
            }

            return dic;
        }

    }
}
