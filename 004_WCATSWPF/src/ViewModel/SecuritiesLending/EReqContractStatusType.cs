/*
 * Maps two contract status codes, "0" unsettled and "1" settled, to labels and builds filter
 * dictionaries with an optional 全部 entry.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending;

public class EReqContractStatusType
{
    /// <summary>
    /// 未了结
    /// </summary>
    public const string pending = "0";

    /// <summary>
    /// 已了结
    /// </summary>
    public const string settled = "1";


    public static string GetText(string type)
    {
        switch (type)
        {
            case "0":
                return "未了结";
            case "1":
                return "已了结";
            default:
                return type;
        }
    }

    /// <summary>
    /// Shares its name with ERspContractStatusType.FilteContractStatusTypeDic, whose codes differ:
    /// there "1" means overdue and "3" means settled. The calling class therefore decides how a
    /// given code is labelled.
    /// </summary>
    public static Dictionary<string, string> FilteContractStatusTypeDic(bool isAddAll = false, params string[] keys)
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
