/*
 * Converts a service-line code into localized text. The four known codes are translated to
 * resource keys through a static table, and other values are passed to the resource helper as they
 * are.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Res = System.ResourcesHelper;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// ServiceLine转换器
    /// </summary>
    public class ServiceLineConverter : IValueConverter
    {
        /// <summary>
        /// Static and readonly, so every converter instance shares one table. For example, "GX"
        /// resolves through "Res_StockSale".
        /// </summary>
        static readonly IDictionary<string, string> _Maps = new Dictionary<string, string>
        {
            // 经纪
            { "JJ", "Res_Broker_JingJi"},
            // 股息
            { "GX", "Res_StockSale"},
            // 证金
            { "ZJ", "Res_CertificateGold"},
            // 其它
            { "QT", "Res_Other"}
        };
 
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = value as string;
            if (!string.IsNullOrEmpty(s) && _Maps.ContainsKey(s))
                return Res.GetResource(_Maps[s]);
            // Null, empty and unmapped values reach Res.GetResource unchanged.
            return Res.GetResource(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("ServiceLineConverter");
        }
    }
}
