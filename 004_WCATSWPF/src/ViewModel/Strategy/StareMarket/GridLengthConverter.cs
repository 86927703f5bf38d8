using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// Binds a column width (a double such as DataGridColumn.ActualWidth) to a GridLength in
    /// pixels, so a totals row follows the grid's columns.
    /// </summary>
    public class GridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double d && !double.IsNaN(d) && !double.IsInfinity(d))
            {
                return new GridLength(d);
            }
            return GridLength.Auto;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is GridLength g ? g.Value : 0d;
        }
    }
}
