/*
 * Converts between a selection index, a numeric price-type code and a localized label. It uses one
 * '|'-separated code list whose positions line up with the entries of a '|'-separated resource
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder;

public class ToPriceOrerType
{
    public const string OPTION_PRICE_TYPE = "1|2|3|4|5|8|9|10|11|12|13|14|15|16|17|18";

    public static string OPTION_PRICE_TYPECN => "Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp";

    public static List<string> OptionPriceTypeList => "Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp".GetResource().Split('|').ToList();

    /// <summary>
    /// Index 5 picks "8", so ToPriceType(5) returns 8. An index outside 0..15 leaves s empty, and
    /// ToInt is given -1 as its fallback.
    /// </summary>
    public static int ToPriceType(int nCurSel)
    {
        string[] array = "1|2|3|4|5|8|9|10|11|12|13|14|15|16|17|18".Split('|');
        string s = string.Empty;
        if (nCurSel >= 0 && nCurSel < array.Length)
        {
            s = array[nCurSel];
        }

        return s.ToInt(-1);
    }

    /// <summary>
    /// Reverse lookup: code 8 sits at index 5, so the sixth resource entry is returned. An unknown
    /// code, or a resource list shorter than the code list, gives an empty string.
    /// </summary>
    public static string PriceTypeToUIKey(int nPriceType)
    {
        List<string> list = "1|2|3|4|5|8|9|10|11|12|13|14|15|16|17|18".Split('|').ToList();
        int num = list.IndexOf(nPriceType.ToString());
        if (num >= 0 && num < OptionPriceTypeList.Count)
        {
            return OptionPriceTypeList[num];
        }

        return string.Empty;
    }

    public static List<string> OptionPriceDiffTypeList => new List<string> { "Res_AbsoluteValue", "Res_OffsetScale" };
}
