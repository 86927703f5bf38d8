/*
 * Turns a field of an algo CSV line into the text of its error. The line view model returns an
 * error key for the field, and that key is passed to ResourcesHelper.GetResource. The result is
 * null when the inputs do not match or when the line reports no error for that field.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition;

namespace WCATSWPF.Common.Converter
{
    public class MultiAlgoCSVFieldToDescriptionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                if (values[0] is AlgoCSVLineFields && values[1] is AlgoCSVLineViewModel)
                {
                    var fieldType = (AlgoCSVLineFields)values[0];
                    var desc = (values[1] as AlgoCSVLineViewModel).GetErrorDescription(fieldType);
                    // A null or empty key means the field has no error, so no resource lookup is
                    // made.
                    if (string.IsNullOrEmpty(desc))
                        return null;
                    return ResourcesHelper.GetResource(desc);
                }
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiAlgoCSVFieldToDescriptionConverter");
        }
    }
}
