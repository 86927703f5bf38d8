/*
 * Supplies the error description for one field of a VolT0 CSV line, the text counterpart of the
 * VolT0 background-brush converter. The row view model's GetErrorDescription returns a resource
 * key for that field. A null or empty key means the field is fine and yields null; otherwise
 * ResourcesHelper localizes the key. A mismatched value count or wrong types also yield null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.ViewModel.Strategy.VolT0;

namespace WCATSWPF.Common.Converter
{
    public class MultiVolT0CSVFieldToDescriptionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                if (values[0] is VolT0CSVLineFields && values[1] is VolT0CSVLineViewModel)
                {
                    var field = (VolT0CSVLineFields)values[0];
                    var viewModel = (VolT0CSVLineViewModel)values[1];
                    var errorKey = viewModel.GetErrorDescription(field);
                    if (string.IsNullOrEmpty(errorKey))
                    {
                        return null;
                    }
                    else
                    {
                        return ResourcesHelper.GetResource(errorKey);
                    }
                }
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiVolT0CSVFieldToDescriptionConverter");
        }
    }
}
