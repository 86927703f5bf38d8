/*
 * Gives the order-status codes "1" to "3" their labels, for display and for filter dictionaries.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending;

/// <summary>
/// 添加枚举时，同时在ProViewItem中添加
/// </summary>    
public class EOrderStatus
{
    /// <summary>
    /// 待成交
    /// </summary>
    public const string WaitTransaction = "1";
    /// <summary>
    /// 已成交
    /// </summary>
    public const string AlreadyTransaction = "2";
    /// <summary>
    /// 失败
    /// </summary>
    public const string Fail = "3";

    /// <summary>
    /// There is no "0" case, so "0", like any other unknown code or null, is returned as it came
    /// in.
    /// </summary>
    public static string GetText(string type)
    {
        switch (type)
        {
            case "1":
                return "待成交";
            case "2":
                return "已成交";
            case "3":
                return "失败";
            default:
                return type;
        }
    }

    /// <summary>
    /// Returns an empty dictionary when keys is null or empty. Otherwise it adds one entry per key,
    /// and a repeated key throws ArgumentException.
    /// </summary>
    public static Dictionary<string, string> FilteEOrderStatusDic(params string[] keys)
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
