using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>An exchange code as its localized one-character name (沪, 深, 北); other exchanges as they are.</summary>
    public class ExchangeToExtraShortNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ResourcesHelper.GetResource(WHelper.ConvertExchageToExtraShortNameUIKey(value as string));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(ExchangeToExtraShortNameConverter));
        }
    }
}
