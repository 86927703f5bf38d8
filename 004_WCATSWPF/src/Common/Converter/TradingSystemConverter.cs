using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>An agreed-margin contract mode (TType) as shown: T+0, T+1, T+2; other values pass through.</summary>
    public class TradingSystemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return WHelper.AggreMarginTTypeToUIValue(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(TradingSystemConverter));
        }
    }
}
