/*
 * Names four rate-mode codes, split by market versus non-market pricing and by fixed rate versus
 * spread, and maps them to short labels.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending;

public class ERateModeType
{
    /// <summary>
    /// 非市价固定利率模式
    /// </summary>
    public const string NonMarketFixedRateModel = "1";
    /// <summary>
    /// 非市价固定利率息差模式
    /// </summary>
    public const string NonMarketRateSpreadModel = "2";
    /// <summary>
    /// 市价固定利率模式
    /// </summary>
    public const string MarketFixedRateModel = "3";
    /// <summary>
    /// 市价固定利率息差模式
    /// </summary>
    public const string MarketRateSpreadModel = "4";

    /// <summary>
    /// Labels keep only the fixed-or-spread part: "1" and "3" both give 固定, and "2" and "4" both
    /// give 息差, so the market distinction is lost in the text.
    /// </summary>
    public static string GetText(string type)
    {
        switch (type)
        {
            case "1":
                return "固定";
            case "2":
                return "息差";
            case "3":
                return "固定";
            case "4":
                return "息差";
            default:
                return type;
        }
    }

    /// <summary>
    /// Passing "1" and "3" gives two entries labelled 固定; unknown keys are labelled with
    /// themselves.
    /// </summary>
    public static Dictionary<string, string> FilteERateModeTypeDic(params string[] keys)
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
