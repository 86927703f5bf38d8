using System;
using System.Globalization;
using System.Windows.Data;

namespace XamlNamespace
{
    /// <summary>
    /// Turns a resource key (what the proxy view models of LocalizationHelper give) into its text
    /// in the current language.
    /// </summary>
    public class ResourceNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.GetResource();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
