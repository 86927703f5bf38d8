/*
 * Covers the order-report lifecycle codes, from not reported through cancelled, filled and
 * rejected to the confirmed states, and turns them into labels for display and filter lists. Codes
 * run "0" to "9", then the letters "A" to "D", then "U" and "V". Unlike most sibling classes,
 * GetText never echoes an unknown code back, so an unexpected value shows a fixed label rather
 * than itself.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending;

/// <summary>
/// 添加枚举时，同时在ProViewItem中添加
/// </summary>    
public class ERfsOrderStatusType
{
    /// <summary>
    /// 未报
    /// </summary>
    public const string NoReport = "0";
    /// <summary>
    /// 待报
    /// </summary>
    public const string WaitReport = "1";
    /// <summary>
    /// 已报
    /// </summary>
    public const string HasReport = "2";
    /// <summary>
    /// 待撤
    /// </summary>
    public const string WaitCancel = "3";
    /// <summary>
    /// 部分申报
    /// </summary>
    public const string PartReport = "4";
    /// <summary>
    /// 部撤
    /// </summary>
    public const string PartCancel = "5";
    /// <summary>
    /// 已撤
    /// </summary>
    public const string HasCancel = "6";
    /// <summary>
    /// 部成
    /// </summary>
    public const string PartFinish = "7";
    /// <summary>
    /// 已成
    /// </summary>
    public const string Finish = "8";
    /// <summary>
    /// 废单
    /// </summary>
    public const string AbolisOrder = "9";
    /// <summary>
    /// 部废
    /// </summary>
    public const string PartAbolishOrder = "A";
    /// <summary>
    /// 成交且调仓成功
    /// </summary>
    public const string OrderFinishAndRemoveFinish = "B";
    /// <summary>
    /// 成交且调仓失败
    /// </summary>
    public const string OrderFinishAndRemoveFail = "C";
    /// <summary>
    /// 撤废
    /// </summary>
    public const string CancelAbolish = "D";

    /// <summary>
    /// 已确认待撤
    /// </summary>
    public const string ConfirmWaitCancel = "U";
    /// <summary>
    /// 已确认
    /// </summary>
    public const string Confirm = "V";

    /// <summary>
    /// Letter codes are compared as case-sensitive strings, so "a" does not match "A" and falls to
    /// the default. The default label 上游未匹配 is returned for null, for empty strings and for every
    /// unlisted code, so the original value is not visible in the result.
    /// </summary>
    public static string GetText(string type)
    {
        switch (type)
        {
            case "0":
                return "未报";
            case "1":
                return "待报";
            case "2":
                return "已报";
            case "3":
                return "待撤";
            case "4":
                return "部分申报";
            case "5":
                return "部撤";
            case "6":
                return "已撤";
            case "7":
                return "部成";
            case "8":
                return "已成";
            case "9":
                return "废单";
            case "A":
                return "部废";
            case "B":
                return "成交且调仓成功";
            case "C":
                return "成交且调仓失败";
            case "D":
                return " 撤废";
            case ConfirmWaitCancel:
                return "已确认待撤";
            case Confirm:
                return "已确认";
            default:
                return "上游未匹配";
        }
    }

    /// <summary>
    /// Because all unknown keys get the same default label, several unknown keys produce entries
    /// with identical text; identical keys still throw ArgumentException on Add.
    /// </summary>
    public static Dictionary<string, string> FilteERfsOrderStatusTypeDic(params string[] keys)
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
