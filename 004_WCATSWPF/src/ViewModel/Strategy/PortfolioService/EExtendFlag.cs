/*
 * Turns the auto-rollover flag "0" or "1" into localized no/yes text, and builds dictionaries of
 * chosen flags with that text.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// 自动展期标志
    /// </summary>
    public class EExtendFlag
    {
        /// <summary>
        /// 不自动展期
        /// </summary>
        public const String NoExtend = "0";

        /// <summary>
        /// 自动展期
        /// </summary>
        public const String Extend = "1";
        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static string GetExtendFlagText(string flag)
        {
            // Extend maps to the Res_Yes resource and NoExtend maps to Res_No. Any other flag,
            // null included, is returned as is.
            switch (flag)
            {
                case Extend:
                    return System.ResourcesHelper.GetResource("Res_Yes");
                case NoExtend:
                    return System.ResourcesHelper.GetResource("Res_No");
                default:
                    return flag;
            }
        }

        /// <summary>
        /// Adds an optional empty-key entry with the Res_All text, then each key in order. For
        /// example, (false, "0", "1") gives "0"→Res_No text and "1"→Res_Yes text.
        /// </summary>
        public static Dictionary<String, String> FilterExtendFlagDic(Boolean isAddAll = false, params String[] keys)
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
                    // Add throws on a duplicate key. Each key must therefore be distinct, and must
                    // not be empty when isAddAll is true.
                    dic.Add(item, GetExtendFlagText(item));
                }
            }

            return dic;
        }

    }
}
