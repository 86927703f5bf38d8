/*
 * Maps the tax-flag codes "0" and "1" to 否 and 是. The codes and labels match EAppDateType, but the
 * classes are separate, so a change to one does not reach the other.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending;

public class EIfHasTaxType
{
    public const string No = "0";
    public const string Yes = "1";

    public static string GetText(string type)
    {
        switch (type)
        {
            case "0":
                return "否";
            case "1":
                return "是";
            default:
                return type;
        }
    }

    /// <summary>
    /// Builds code-to-label pairs in argument order; a duplicate key throws.
    /// </summary>
    public static Dictionary<string, string> FilteEIfHasTaxTypeDic(params string[] keys)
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
