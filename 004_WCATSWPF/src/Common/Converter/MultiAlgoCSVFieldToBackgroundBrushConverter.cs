/*
 * Marks an invalid field of an algo CSV line. It takes the field's enum value and the line view
 * model, in that order, and asks the line whether that field is valid. If the field is invalid it
 * returns the _upbrush resource. Otherwise, and for any other pairing or count, it returns a new
 * Transparent brush.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition;

namespace WCATSWPF.Common.Converter
{
    public class MultiAlgoCSVFieldToBackgroundBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                if (values[0] is AlgoCSVLineFields && values[1] is AlgoCSVLineViewModel)
                {
                    var fieldType = (AlgoCSVLineFields)values[0];
                    // The as-cast cannot yield null here because the type test above has already
                    // passed.
                    if (!(values[1] as AlgoCSVLineViewModel).IsFieldValide(fieldType))
                    {
                        return System.Windows.Application.Current.Resources["_upbrush"] as Brush;
                    }
                }
            }
            return new BrushConverter().ConvertFromString("Transparent") as Brush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiAlgoCSVFieldToBackgroundBrushConverter");
        }
    }
}
