using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// Groups position rows by exchange: the exchange code becomes the resource key of the
    /// exchange's short name (WHelper.ConvertExchageToShortNameUIKey).
    /// </summary>
    public class CommodityExchangeNameUIKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return WHelper.ConvertExchageToShortNameUIKey(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(CommodityExchangeNameUIKeyConverter));
        }
    }
}
