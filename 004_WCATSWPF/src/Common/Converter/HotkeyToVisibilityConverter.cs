/*
 * Shows an element only when the bound hotkey has no modifiers and no key and the third bound
 * value is boolean true. Otherwise the element is collapsed.
 */
using System.Windows.Data;
using System.Windows;
using System;
using System.Globalization;
using System.Windows.Input;

namespace WCATSWPF.Common.Converter
{
    public class HotkeyToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool hasHotkey = false;
            if (values != null && values.Length == 4)
            {
                // Casting an unset or wrongly typed binding value throws. The exception is
                // swallowed, so hasHotkey stays false and the result is Collapsed.
                try
                {
                    hasHotkey = (ModifierKeys)values[0] == ModifierKeys.None && 
                                (Key)values[1] == Key.None && 
                                true.Equals(values[2]);
                }
                catch (Exception) { }
            }
            return hasHotkey ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
