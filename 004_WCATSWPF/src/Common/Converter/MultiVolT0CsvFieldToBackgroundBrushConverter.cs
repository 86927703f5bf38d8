/*
 * Highlights invalid cells in a VolT0 CSV line grid. It needs exactly a VolT0CSVLineFields value
 * and its VolT0CSVLineViewModel, and the row view model's own IsFieldValide check decides the
 * brush. An invalid field gets the application's "_upbrush" resource, and everything else gets a
 * transparent brush. It mirrors the portfolio element brush converter, except that validation is
 * held by the row rather than by a separate validator.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using WCATSWPF.ViewModel.Strategy.VolT0;

namespace WCATSWPF.Common.Converter
{
    public class MultiVolT0CSVFieldToBackgroundBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                if (values[0] is VolT0CSVLineFields && values[1] is VolT0CSVLineViewModel)
                {
                    var field = (VolT0CSVLineFields)values[0];
                    var viewModel = (VolT0CSVLineViewModel)values[1];

                    if (!viewModel.IsFieldValide(field))
                    {
                        return (Brush)Application.Current.Resources["_upbrush"];
                    }
                }
            }

            return new BrushConverter().ConvertFromString("Transparent");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiVolT0CSVFieldToBackgroundBrushConverter");
        }
    }
}
