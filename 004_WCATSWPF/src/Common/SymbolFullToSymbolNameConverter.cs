using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.Helper;

namespace WCATSWPF.Common
{
    /// <summary>
    /// Shows a full symbol (600000.SH) as the commodity's name from the market-data cache; an
    /// unknown or empty symbol gives an empty name.
    /// </summary>
    public class SymbolFullToSymbolNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return WHelper.GetCommodityName(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(SymbolFullToSymbolNameConverter));
        }
    }
}
