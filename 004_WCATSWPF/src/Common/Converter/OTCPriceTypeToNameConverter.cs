/*
 * Turns an OTC order's price-type string into a localized order-type name for one-way binding. The
 * string is searched for known substrings, and a match is turned into a resource key through
 * WHelper.OrderTypeToUIKey and then into text.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Res = System.ResourcesHelper;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// OTC委托PriceType到名称转化
    /// </summary>
    public class OTCPriceTypeToNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string priceType = value as string;
            // Null, empty or whitespace input returns null, as does a string that matches neither
            // group.
            if (string.IsNullOrWhiteSpace(priceType)) return null;
            // The FAK patterns are tested first, so a string that contains patterns from both
            // groups maps to LIMITFAK.
            if (priceType.Contains("TC_IOC|VC_AV") ||
                priceType.Contains("zllx@1"))
            {
                return Res.GetResource(WHelper.OrderTypeToUIKey("LIMITFAK"));
            }
            else if (priceType.Contains("TC_IOC|VC_CV") ||
                     priceType.Contains("zllx@2"))
            {
                return Res.GetResource(WHelper.OrderTypeToUIKey("LIMITFOK"));
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("OTCPriceTypeToNameConverter");
        }
    }
}
