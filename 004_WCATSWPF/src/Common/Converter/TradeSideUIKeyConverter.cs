using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// A trade side code as its resource key (WHelper.TradesideToUIKey), for grouping instances by
    /// side; an unlisted side stays as it is.
    /// </summary>
    public class TradeSideUIKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return WHelper.TradesideToUIKey(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(TradeSideUIKeyConverter));
        }
    }
}
