/*
 * Colours a portfolio element field's background by whether the validator accepts that field's
 * value in the given component view model. It serves a multi-binding that supplies the field and
 * the view model.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using System.Windows.Media;

namespace WCATSWPF.Common.Converter
{
    public class FutureStockArbPortfolioElementFieldToBackgroundBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two values, in this order, are required. Any other shape, including unset
            // bindings, falls through to the transparent brush.
            if (values != null && values.Count() == 2 && values[0] is FutureStockArbPortfolioElementFields && values[1] is FutureStockArbPortfolioComponentViewModel)
            {
                var field = (FutureStockArbPortfolioElementFields)values[0];
                var vm = (FutureStockArbPortfolioComponentViewModel)values[1];
                if (!FutureStockArbPortfolioElementValidator.IsFieldValide(field, vm))
                {
                    return Application.Current.Resources["_upbrush"] as Brush;
                }
            }
            // A new transparent brush is parsed on each call, so valid fields show no background.
            return new BrushConverter().ConvertFromString("Transparent");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("FutureStockArbPortfolioElementFieldToBackgroundBrushConverter");
        }
    }
}
