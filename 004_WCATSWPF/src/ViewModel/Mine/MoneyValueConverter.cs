/*
 * Formats a bound value as the localized cash label followed by the number with two decimals in
 * the current culture; ConvertBack throws, so only one-way bindings work.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WCATSWPF.ViewModel.Mine
{
    public class MoneyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Format("{0}{1:n2}", ResourcesHelper.GetResource("Res_Cash_XianJin", WordsType.Words), value);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
