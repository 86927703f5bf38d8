/*
 * Formats a double as percent text. The precision comes from an int converter parameter and
 * defaults to 2. GetPrecentString is public and static, so it can also be called directly. NaN
 * shows as "--", and any non-double value passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WCATSWPF.Common.Converter
{
    public class PercentStringConverter : IValueConverter
    {
        public static string GetPrecentString(double percent, int precision)
        {
            //percent could be 0/0 (if close asset is 0)

            if (Double.IsNaN(percent)) return "--";

            // This stops a value just under 1 from rounding up to 100%. If rounding to precision+2
            // decimals gives exactly 1, the value becomes 1 minus 10^-(precision+2). For example,
            // with precision 2, 0.999999 rounds to 1.0000, becomes 0.9999, and displays as 99.99%.
            if (System.Convert.ToDouble(percent.ToString("f" + (precision + 2).ToString())) == 1 && percent < 1)
            {
                double p = 1;
                int i = precision + 2;
                while (i-- > 0)
                {
                    p /= 10;
                }
                percent = 1 - p;
            }
            return percent.ToString("p" + precision.ToString());
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double)
            {
                int precision = 2;
                // A string parameter, which is what plain XAML supplies, fails the int test and
                // leaves the precision at 2.
                if (parameter != null && parameter is int)
                {
                    precision = (int)parameter;
                }

                return GetPrecentString((double)value, precision);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
