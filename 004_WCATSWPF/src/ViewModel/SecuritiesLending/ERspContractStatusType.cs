/*
 * Maps contract status codes for normal, overdue, settled, return-submitted and overdue-settled
 * contracts to labels, with an optional 全部 entry for filter lists.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending;

public class ERspContractStatusType
{
    /// <summary>
    /// 正常
    /// </summary>
    public const string Normal = "0";
    /// <summary>
    /// 已超期
    /// </summary>
    public const string Overdue = "1";
    /// <summary>
    /// 已了结
    /// </summary>
    public const string Closed = "3";
    /// <summary>
    /// 已提交归还申请
    /// </summary>
    public const string ReturnApplicationSubmitted = "4";

    /// <summary>
    /// 逾期了结
    /// </summary>
    public const string OverdueSettlement = "5";

    /// <summary>
    /// Code "2" has no case and, like null or any other unlisted value, is returned unchanged. Here
    /// "3" is the settled code, whereas EReqContractStatusType uses "1" for settled.
    /// </summary>
    public static string GetText(string type)
    {
        switch (type)
        {
            case "0":
                return "正常";
            case "1":
                return "已超期";
            case "3":
                return "已了结";
            case "4":
                return "已提交归还申请";
            case "5":
                return "逾期了结";
            default:
                return type;
        }
    }

    /// <summary>
    /// With isAddAll, the empty-string key is added first and the keys follow in argument order. A
    /// repeated key, or a "" key alongside 全部, throws ArgumentException.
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
