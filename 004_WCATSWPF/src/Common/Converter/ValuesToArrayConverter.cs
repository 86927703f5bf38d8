using System;
using System.Globalization;
using System.Windows.Data;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// Hands the values of a MultiBinding on as one object[], for the commands whose parameter is
    /// several keys (a meeting's symbol and code, an order's number and parameters).
    /// </summary>
    public class ValuesToArrayConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) => values.Clone();

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
