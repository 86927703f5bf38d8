/*
 * Picks a theme brush from the application resources for an integer iteration status code, so
 * status cells can be coloured by group. Non-integer values are returned as they are.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace WCATSWPF.Common.Converter
{
    public class FutureStockArbIterationStatusToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                int val = (int)value;
                // Codes 7, 4 and 10 share one brush, and 2, 5, 8, 12 and 13 share another. Every
                // other integer, such as 0 or 3, falls to the default foreground brush.
                switch(val)
                {
                    case 7:
                    case 4:
                    case 10:
                        return Application.Current.Resources["_upbrush"] as Brush;
                    case 2:
                    case 5:
                    case 8:
                    case 12:
                    case 13:
                        return Application.Current.Resources["_accentbrush"] as Brush;
                    default:
                        return Application.Current.Resources["_fgbrush"] as Brush;
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("FutureStockArbIterationStatusToBrushConverter");
        }
    }
}
