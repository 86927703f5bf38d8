/*
 * Converts a zero-based selected index into a one-based position followed by a slash, so index 2
 * becomes "3 / ", while negative indices and non-int values give an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

//=============
namespace DordeRo
{
    /*系统功能说明: 当前选定的条目+1
     */
    public class SelectedIndexConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                int index = (int)value;
                // -1 is the value WPF selectors report when nothing is selected, so no position is
                // shown then.
                if (index < 0)
                {
                    return string.Empty;
                }
                else
                {
                    return string.Format("{0} / ", index + 1);
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
