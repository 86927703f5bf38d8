/*
 * Maps operation-type digit codes to labels and builds code-to-label dictionaries with an optional
 * "all" entry. There are no named constants, so callers pass the digits directly.
 */
using System.Collections.Generic;
using System.Windows;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class ETradeType
    {
        /// <summary>
        /// 操作类型 0：实时；1：预约；2：预约；3：约定融券展期；4：约定融券了结；6：自动展期标识修改
        /// </summary>
        public static string GetText(string type)
        {
            switch (type)
            {
               case "0":
                    return "实时";
                case "1":
                    return "预约";
                // "1" and "2" share the label "预约", and "5" is not handled, so it comes back as
                // "5".
                case "2":
                    return "预约";
                case "3":
                    return "约定融券展期";
                case "4":
                    return "约定融券了结";
                case "6":
                    return "自动展期标识修改";
                default:
                    return type;
            }
        }

        public static Dictionary<string, string> FilterETradeTypeDic(bool isAddAll = false, params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (isAddAll)
            {
                // The empty key is the "全部" choice; a duplicate or null code makes Add throw.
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
