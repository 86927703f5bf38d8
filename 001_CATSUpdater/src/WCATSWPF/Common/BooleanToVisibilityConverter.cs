/*
 * Maps a bound bool to Visible for true and Collapsed for false, and treats a null binding value
 * as Visible.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace WCATSWPF.Common
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Visibility.Visible;
            // A value that is not a bool fails the unboxing cast with InvalidCastException.
            return (bool)value == true ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
