/*
 * Marks an invalid field of a grid-trade CSV line. It takes the field's enum value and the line
 * view model, in that order, and asks the line whether that field is valid. It returns the
 * _upbrush resource when the field is not valid. Otherwise it returns a new Transparent brush, as
 * it also does for wrong counts or types.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using WCATSWPF.ViewModel.Strategy.GridTrade;

namespace WCATSWPF.Common.Converter
{
    public class MultiGridTradeCSVFieldToBackgroundBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                if (values[0] is GridTradeCSVLineFields && values[1] is GridTradeCSVLineViewModel)
                {
                    var fieldType = (GridTradeCSVLineFields)values[0];
                    // The as-cast cannot be null here because the type test above has passed.
                    if (!(values[1] as GridTradeCSVLineViewModel).IsFieldValide(fieldType))
                    {
                        return System.Windows.Application.Current.Resources["_upbrush"] as Brush;
                    }
                }
            }
            return new BrushConverter().ConvertFromString("Transparent") as Brush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiGridTradeCSVFieldToBackgroundBrushConverter");
        }
    }
}
