/*
 * Replaces one of three known index codes with its localized index name and sends every other
 * value through ResourcesHelper as it is.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
namespace WCATSWPF.Common.Converter
{
    public class IndexCodeToNameConverter : IValueConverter
    {
        private static readonly IDictionary<string, string> _CodeNameMap = new Dictionary<string, string>()
        {
            { "000905", "Res_ChinaSecurities500" },
            { "000300", "Res_CSI300" },
            { "000016", "Res_ShanghaiStockExchange50" },
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string _val = value as string;
            // Codes must match exactly, including leading zeros: "000300" resolves Res_CSI300, but
            // "300" or a numeric 300 does not.
            if (!string.IsNullOrEmpty(_val) && _CodeNameMap.ContainsKey(_val))
            {
                return ResourcesHelper.GetResource(_CodeNameMap[_val]);
            }
            // The fallback passes the original object, not the string, so null and non-string
            // values also go to ResourcesHelper.
            return ResourcesHelper.GetResource(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("IndexCodeToNameConverter");
        }
    }
}
