using System;
using System.Globalization;
using System.Windows.Data;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// A number equal to zero (for example an average price before any fill) is shown as "--"; any
    /// other value passes through unchanged.
    /// </summary>
    public class ZeroToHorizontalLineConverter : IValueConverter
    {
        public static object Convert(object value)
        {
            switch (value)
            {
                case double d when d == 0:
                case float f when f == 0:
                case decimal m when m == 0:
                case int i when i == 0:
                case long l when l == 0:
                    return DoubleNanToHorizontalLineConverter.HorizontalLine;
                default:
                    return value;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(ZeroToHorizontalLineConverter));
        }
    }
}
