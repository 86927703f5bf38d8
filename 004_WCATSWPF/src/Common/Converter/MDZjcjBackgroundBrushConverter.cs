/*
 * Highlights a cell whose price equals a second value held as a string. On a match it returns the
 * resource brush under _titlebarbgbrush, and otherwise a new Transparent brush. The binding must
 * supply exactly two values, a double and then a string, in that order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace WCATSWPF.Common.Converter
{
    public class MDZjcjBackgroundBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                if (values[0] is double && values[1] is string)
                {
                    var price = ((double)values[0]).ToString().ToDouble(-1);
                    var z_cj = (values[1] as string).ToDouble(-1);
                    // The comparison uses a tolerance of 0.000001 instead of ==. A difference of
                    // 0.0000005 still counts as equal, while 0.00001 does not.
                    if (Math.Abs(price - z_cj) < 0.000001)
                    {
                        return System.Windows.Application.Current.Resources["_titlebarbgbrush"] as Brush;// Background = "{StaticResource _titlebarbgbrush}" 
                    }
                }
            }
            // A fresh Transparent brush is parsed on every call that does not match.
            return new BrushConverter().ConvertFromString("Transparent") as Brush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MDZjcjBackgroundBrushConverter");
        }

    }
}
