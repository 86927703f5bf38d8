/*
 * Turns an agreed-margin application's type code into its display text for one-way bindings; a
 * value that is not a string reaches EAppType.GetText as null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.ViewModel.SecuritiesLending;

namespace WCATSWPF.Common.Converter
{
    /// <summary>An agreed-margin application's type code as its name (EAppType: agreement, cancel, extension, return...).</summary>
    public class AgreeMarginApplyTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return EAppType.GetText(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported: a binding that writes back would throw here.
            throw new NotImplementedException(nameof(AgreeMarginApplyTypeConverter));
        }
    }
}
