/*
 * Supplies the error description for a multi-strategy portfolio element field from the same two
 * bound values the background-brush converter uses. The validator returns a localizer key naming
 * the problem with that field on the given row view model, and ResourcesHelper turns the key into
 * text. A null or empty key means the field has no error, and the converter returns null. A wrong
 * value count or wrong types also give null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.MultiStrategy;

namespace WCATSWPF.Common.Converter
{
    public class MultiMultiStrategyPortfolioElementFieldToDescriptionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                if (values[0] is MultiStrategyPortfolioElementFields && values[1] is PortfolioExtendComponetViewModel)
                {
                    var field = (MultiStrategyPortfolioElementFields)values[0];
                    var viewModel = (PortfolioExtendComponetViewModel)values[1];
                    var errorLocalizerKey = MultiStrategyPortfolioElementValidator.GetErrorDescription(field, viewModel);
                    // Null is returned instead of looking up an empty key, so a valid field gets
                    // no description at all.
                    if (string.IsNullOrEmpty(errorLocalizerKey))
                    {
                        return null;
                    }
                    else
                    {
                        return ResourcesHelper.GetResource(errorLocalizerKey);
                    }
                }
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiMultiStrategyPortfolioElementFieldToDescriptionConverter");
        }
    }
}
