/*
 * Binding converter that makes an element Visible only when the bound value implements IFloatable,
 * and Collapsed otherwise (null included), so a hidden element takes no layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DordeRo.Controls;
 
namespace DordeRo
{
    public class FloatButtonVisibilityConverter : IValueConverter
    {
        public object  Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IFloatable ? Visibility.Visible : Visibility.Collapsed;
        }

        public object  ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
