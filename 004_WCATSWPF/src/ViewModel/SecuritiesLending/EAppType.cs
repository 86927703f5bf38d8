/*
 * Defines the application-type codes and turns them into labels. GetText labels a single value,
 * and FilteEAppTypeDic builds a code-to-label dictionary for a selection list, with an optional 全部
 * entry.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending;


public class EAppType
{
    /// <summary>
    /// 约定申请
    /// </summary>
    public const string AgreementApply = "0";
    /// <summary>
    /// 撤单申请
    /// </summary>
    public const string CancelApply = "2";
    /// <summary>
    /// 展期申请
    /// </summary>
    public const string ForwardApply = "3";
    /// <summary>
    /// 归还申请
    /// </summary>
    public const string GivebackApply = "4";

    public const string AutoForwardFlagModifyApply  = "6";//自动展期标识修改申请

    /// <summary>
    /// Unknown codes, including null, fall through to the default branch and come back unchanged,
    /// so a caller sees the raw code instead of a label.
    /// </summary>
    public static string GetText(string type)
    {
        switch (type)
        {
            case "0":
                return "约定申请";
            case "2":
                return "撤单申请";
            case "3":
                return "展期申请";
            case "4":
                return "归还申请";
            case "6":
                return "自动展期标识修改申请";
            default:
                return type;
        }
    }

    /// <summary>
    /// With isAddAll, the empty-string key labelled 全部 is added first, then each key in argument
    /// order. Passing "" as a key as well, or any key twice, makes Add throw ArgumentException, and
    /// a null key element throws ArgumentNullException.
    /// </summary>
    public static Dictionary<string, string> FilteEAppTypeDic(bool isAddAll = false, params string[] keys)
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
