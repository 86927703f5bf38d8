/*
 * Translates the yes/no codes "1" and "0" into "是" and "否", and builds a code-to-label dictionary
 * from the given codes, with no "all" entry.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    ///<summary>
    ///0：否；确认办理中
    ///1：是；已办理
    /// </summary>
    public class EAutoPostponeYesOrNoType
    {
        public const string NO = "0";
        public const string YES = "1";

        public static string GetText(string type)
        {
            switch (type)
            {
                case YES :
                    return "是";
                case NO:
                    return "否";
                default:
                    return type;
            }
        }
        public static Dictionary<string, string> FilteAutoPostponeYesOrNoTypeDic(params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (keys != null && keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    // Each code is looked up through GetText; a repeated or null code makes Add
                    // throw.
                    dic.Add(key, GetText(key));
                }
            }
            return dic;
        }
    }
}
