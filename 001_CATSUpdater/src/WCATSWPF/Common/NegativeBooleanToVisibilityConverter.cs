using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace WCATSWPF.Common
{
    /// <summary>
    /// Convert bool value to visibility value.
    /// If true, the value will be Visibility.Collapsed.
    /// Otherwise, the value will be Visibility.Visible.
    /// </summary>
    public class NegativeBooleanToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True gives Collapsed and false gives Visible. Unlike BooleanToVisibilityConverter
            // there is no null check, so the bound value must be a bool.
            return (bool)value == true ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// One-way only, so bindings that use this converter must not write back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
