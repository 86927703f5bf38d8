/*
 * Two multi-value converters drive the validation display of CSV grid cells, and each expects a
 * binding that supplies a field identifier first and the line's view model second. The background
 * converter asks the view model whether that field is valid. It paints an invalid cell with the
 * "_upbrush" application resource and any other cell with a transparent brush. The description
 * converter asks the same view model for an error description and passes it through GetResource
 * for display. Any pair of values that matches none of the known line types falls through to the
 * neutral result: transparent or null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace WCATSWPF.Common.Converter {
    /// <summary>
    /// Returns the "_upbrush" resource for an invalid field and a transparent brush otherwise; if
    /// that resource is absent or is not a Brush, the "as" cast yields null instead of throwing.
    /// </summary>
    public class A5MultiCreditCloseCSVFieldToBackgroundBrushConverter : IMultiValueConverter {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            // The binding must supply exactly two values in the order field, view model; swapped
            // or extra bindings skip every branch and produce the transparent brush.
            if(values != null && values.Count() == 2) {
                // Both type checks must pass in the same branch, so a field enum is only ever
                // checked by the view model type that defines it.
                if(values[0] is WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.CreditAlgoCloseCSVLineFields
                    && values[1] is WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.CreditAlgoCloseCSVLineViewModel)

                {
                    var field = (WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.CreditAlgoCloseCSVLineFields)values[0];

                    // A valid field drops out of the branch to the transparent brush below, so
                    // only a failed check changes the background.
                    if(false == (values[1] as WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.CreditAlgoCloseCSVLineViewModel).IsFieldValide(field)) {
                        return Application.Current.Resources["_upbrush"] as Brush;
                    }
                }
                else if(values[0] is WCATSWPF.ViewModel.Strategy.A5TradeSvc.TradeSvcCSVLineFields
                    && values[1] is WCATSWPF.ViewModel.Strategy.A5TradeSvc.TradeSvcCSVLineViewModel)

                {
                    var field = (WCATSWPF.ViewModel.Strategy.A5TradeSvc.TradeSvcCSVLineFields)values[0];

                    if(false == (values[1] as WCATSWPF.ViewModel.Strategy.A5TradeSvc.TradeSvcCSVLineViewModel).IsFieldValide(field)) {
                        return Application.Current.Resources["_upbrush"] as Brush;
                    }
                }
                else if(values[0] is WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition.PledgeAlgoCloseCSVLineFields
                    && values[1] is WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition.PledgeAlgoCloseCSVLineViewModel)

                {
                    var field = (WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition.PledgeAlgoCloseCSVLineFields)values[0];

                    if(false == (values[1] as WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition.PledgeAlgoCloseCSVLineViewModel).IsFieldValide(field)) {
                        return Application.Current.Resources["_upbrush"] as Brush;
                    }
                }
            }

            // A new brush is parsed on each call for the default case, which covers valid fields,
            // null values and unmatched type pairs.
            return new BrushConverter().ConvertFromString("Transparent");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException("MultiAlgoCSVFieldToBackgroundBrushConverter");
        }

        #endregion
    }


    /// <summary>
    /// Produces the display text of a field's validation error, or null when the field has no error
    /// or the inputs are not recognised.
    /// </summary>
    public class A5MultiCreditCloseCSVFieldToDescriptionConverter : IMultiValueConverter {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            // This uses the same field-then-view-model contract as the background converter, but
            // only the credit close and trade service pairs are recognised here, so a pledge close
            // pair returns null.
            if(values != null && values.Count() == 2) {
                if(values[0] is WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.CreditAlgoCloseCSVLineFields
                    && values[1] is WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.CreditAlgoCloseCSVLineViewModel)

                {
                    var field = (WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.CreditAlgoCloseCSVLineFields)values[0];

                    string description = (values[1] as WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.CreditAlgoCloseCSVLineViewModel).GetErrorDescription(field);

                    // A null or empty description means the field has no error, and GetResource is
                    // skipped so the bound text stays null.
                    if(string.IsNullOrEmpty(description)) {
                        return null;
                    }

                    return description.GetResource();
                }
                else if(values[0] is WCATSWPF.ViewModel.Strategy.A5TradeSvc.TradeSvcCSVLineFields
                    && values[1] is WCATSWPF.ViewModel.Strategy.A5TradeSvc.TradeSvcCSVLineViewModel)

                {
                    var field = (WCATSWPF.ViewModel.Strategy.A5TradeSvc.TradeSvcCSVLineFields)values[0];

                    string description = (values[1] as WCATSWPF.ViewModel.Strategy.A5TradeSvc.TradeSvcCSVLineViewModel).GetErrorDescription(field);

                    if(string.IsNullOrEmpty(description)) {
                        return null;
                    }

                    return description.GetResource();
                }
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException("MultiCreditCloseCSVFieldToDescriptionConverter");
        }

        #endregion
    }
}
