/*
 * Colors a multi-strategy portfolio element field cell in a WPF multi-binding, where values[0] is
 * the field and values[1] is the row's PortfolioExtendComponetViewModel.
 * MultiStrategyPortfolioElementValidator decides whether that field is valid for the row. An
 * invalid field gets the application-level "_upbrush" resource. Anything else, including a wrong
 * value count or wrong types, gets a transparent brush, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.MultiStrategy;

namespace WCATSWPF.Common.Converter
{
    public class MultiMultiStrategyPortfolioElementFieldToBackgroundBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two bound values are required, in the order field then view model.
            if (values != null && values.Count() == 2)
            {
                if (values[0] is MultiStrategyPortfolioElementFields && values[1] is PortfolioExtendComponetViewModel)
                {
                    var field = (MultiStrategyPortfolioElementFields)values[0];
                    var viewModel = (PortfolioExtendComponetViewModel)values[1];
                    if (!MultiStrategyPortfolioElementValidator.IsFieldValide(field, viewModel))
                    {
                        return (Brush)Application.Current.Resources["_upbrush"];
                    }
                }
            }
            // This is also the result when validation passes, so a valid field shows no highlight.
            return new BrushConverter().ConvertFromString("Transparent");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiMultiStrategyPortfolioElementFieldToBackgroundBrushConverter");
        }
    }
}
