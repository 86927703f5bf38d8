/*
 * Translates the send-status flag, "0" not sent and "1" sent, into labels and code-to-label
 * dictionaries.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending;

public class ESendStatus
{
    /// <summary>
    /// 未发送
    /// </summary>
    public const string nosend = "0";
    /// <summary>
    /// 已发送
    /// </summary>
    public const string send = "1";

    public static string GetText(string type)
    {
        switch (type)
        {
            case "0":
                return "未发送";
            case "1":
                return "已发送";
            default:
                return type;
        }
    }

    /// <summary>
    /// No 全部 entry is offered here. Keys are taken as given, and null or empty keys give an empty
    /// dictionary.
    /// </summary>
    public static Dictionary<string, string> FilteESendStatusDic(params string[] keys)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();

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
