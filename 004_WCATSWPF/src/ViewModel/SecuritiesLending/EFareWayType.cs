/*
 * Separates the discount fee way from the non-discount one, and only the discount code "3" gets a
 * label.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{

    public class EFareWayType
    {
        /// <summary>
        /// 折扣
        /// </summary>
        public const string discount = "3";
        
        /// <summary>
        /// 非折扣
        /// </summary>
        public const string nodiscount = "0";


        /// <summary>
        /// Every code except "3", including nodiscount "0" and null, returns string.Empty, so a
        /// non-discount row shows a blank label rather than its code.
        /// </summary>
        public static string GetText(string type)
        {
            switch (type)
            {
                case discount:
                    return "折扣";
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// isAddAll defaults to true, so a call that passes only keys still starts with the 全部
        /// entry under the empty-string key.
        /// </summary>
        public static Dictionary<string, string> FilteEFareWayTypeDic(bool isAddAll = true, params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (isAddAll)
            {
                dic.Add(string.Empty, "全部");
            }

            if (keys != null && keys.Length > 0)
            {
                foreach (string key in keys)
                {
                    dic.Add(key, GetText(key));
                }
            }

            return dic;
        }
    }
}
