using System;
using System.Globalization;
using System.Windows.Data;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// A double that is NaN (no value yet) is shown as "--"; any other value passes through
    /// unchanged, so callers can tell a number by its type.
    /// </summary>
    public class DoubleNanToHorizontalLineConverter : IValueConverter
    {
        public const string HorizontalLine = "--";

        public static object Convert(object value)
        {
            return value is double d && double.IsNaN(d) ? HorizontalLine : value;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(DoubleNanToHorizontalLineConverter));
        }
    }
}
