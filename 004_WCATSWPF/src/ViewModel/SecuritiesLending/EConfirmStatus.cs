/*
 * Holds the confirmation-status codes and maps them to labels, both for single values and for
 * filter dictionaries. The codes are sparse: "3" and "7" have no case, so they pass through
 * GetText unchanged.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending;

public class EConfirmStatus
{
    /// <summary>
    /// 已确认
    /// </summary>
    public const string Confirm = "0";
    /// <summary>
    /// 待确认
    /// </summary>
    public const string NoConfirm = "1";
    /// <summary>
    /// 已撤单
    /// </summary>
    public const string Cancelled = "2";
    /// <summary>
    /// 拒绝
    /// </summary>
    public const string Reject = "4";
    /// <summary>
    /// 待确认
    /// </summary>
    public const string WaitConfirm = "5";
    /// <summary>
    /// 办理中
    /// </summary>
    public const string InProcess = "6";
    /// <summary>
    /// 部分确认
    /// </summary>
    public const string PartConfirm = "8";
    /// <summary>
    /// 全部确认
    /// </summary>
    public const string AllConfirm = "9";

    /// <summary>
    /// NoConfirm "1" and WaitConfirm "5" both return 待确认, so the label alone cannot tell them
    /// apart, and mapping text back to a code is ambiguous.
    /// </summary>
    public static string GetText(string type)
    {
        switch (type)
        {
            case "0":
                return "已确认";
            case "1":
                return "待确认";
            case "2":
                return "已撤单";
            case "4":
                return "拒绝";
            case "5":
                return "待确认";
            case "6":
                return "办理中";
            case "8":
                return "部分确认";
            case "9":
                return "全部确认";
            default:
                return type;
        }
    }

    /// <summary>
    /// Keys are added in argument order with no 全部 entry; a repeated key throws ArgumentException.
    /// Passing "1" and "5" yields two entries with the same label text.
    /// </summary>
    public static Dictionary<string, string> FilteConfirmStatusDic(params string[] keys)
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
