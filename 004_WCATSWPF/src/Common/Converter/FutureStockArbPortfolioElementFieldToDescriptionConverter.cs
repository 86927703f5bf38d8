/*
 * Produces the localized error text for a portfolio element field from the same field and view
 * model pair that the background converter uses. It returns null when there is nothing to show.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.Common.Converter
{
    public class FutureStockArbPortfolioElementFieldToDescriptionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2 &&
                values[0] is FutureStockArbPortfolioElementFields && values[1] is FutureStockArbPortfolioComponentViewModel)
            {
                var field = (FutureStockArbPortfolioElementFields)values[0];
                var vm = (FutureStockArbPortfolioComponentViewModel)values[1];
                var error = FutureStockArbPortfolioElementValidator.GetErrorDescription(field, vm);
                // The validator returns a resource key rather than text. An empty or null key
                // means the field is valid and yields null, which is also the result for malformed
                // input.
                return string.IsNullOrEmpty(error) ? null : ResourcesHelper.GetResource(error);
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("FutureStockArbPortfolioElementFieldToDescriptionConverter");
        }
    }
}
