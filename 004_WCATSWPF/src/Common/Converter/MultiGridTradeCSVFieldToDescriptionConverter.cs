/*
 * Turns a field of a grid-trade CSV line into its error text. The line view model returns an error
 * key for the field, and that key is passed to ResourcesHelper.GetResource. The result is null for
 * mismatched inputs, or when the line reports no error for that field.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.ViewModel.Strategy.GridTrade;

namespace WCATSWPF.Common.Converter
{
    public class MultiGridTradeCSVFieldToDescriptionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                if (values[0] is GridTradeCSVLineFields && values[1] is GridTradeCSVLineViewModel)
                {
                    var fieldType = (GridTradeCSVLineFields)values[0];
                    var desc = (values[1] as GridTradeCSVLineViewModel).GetErrorDescription(fieldType);
                    // A null or empty key means the field has no error, so no lookup is made.
                    if (string.IsNullOrEmpty(desc))
                        return null;
                    return ResourcesHelper.GetResource(desc);
                }
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiGridTradeCSVFieldToDescriptionConverter");
        }
    }
}
