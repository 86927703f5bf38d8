/*
 * Paints an invalid CSV field for six kinds of line: credit-algo close, trade service and
 * pledge-algo close, each in a plain namespace and an A5 namespace. The plain and A5 types share
 * simple names, so the aliases above keep them apart. Each branch pairs one field enum with its
 * own line view model and asks that line whether the field is valid. It returns the _upbrush
 * resource when the field is not valid. Inputs that match no branch, and fields that pass, get a
 * new Transparent brush.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition;
using WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition;
using WCATSWPF.ViewModel.Strategy.TradeSvc;
using A5CreditAlgoCloseCSVLineFields = WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.CreditAlgoCloseCSVLineFields;
using A5CreditAlgoCloseCSVLineViewModel = WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.CreditAlgoCloseCSVLineViewModel;
using A5PledgeAlgoCloseCSVLineFields = WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition.PledgeAlgoCloseCSVLineFields;
using A5PledgeAlgoCloseCSVLineViewModel = WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition.PledgeAlgoCloseCSVLineViewModel;
using A5TradeSvcCSVLineFields = WCATSWPF.ViewModel.Strategy.A5TradeSvc.TradeSvcCSVLineFields;
using A5TradeSvcCSVLineViewModel = WCATSWPF.ViewModel.Strategy.A5TradeSvc.TradeSvcCSVLineViewModel;


namespace WCATSWPF.Common.Converter
{
    public class MultiCreditCloseCSVFieldToBackgroundBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                // A branch is taken only when both values match its pair of types. If the enum
                // matches but the view model does not, the later branches test different enum
                // types, so the call falls through to Transparent.
                if (values[0] is CreditAlgoCloseCSVLineFields && values[1] is CreditAlgoCloseCSVLineViewModel)
                {
                    var fieldType = (CreditAlgoCloseCSVLineFields)values[0];
                    // The view model decides validity; this converter only maps the answer to a
                    // brush.
                    if (!(values[1] as CreditAlgoCloseCSVLineViewModel).IsFieldValide(fieldType))
                    {
                        return System.Windows.Application.Current.Resources["_upbrush"] as Brush;
                    }
                }
                else if (values[0] is TradeSvcCSVLineFields && values[1] is TradeSvcCSVLineViewModel)
                {
                    // Plain trade service line. The check is the same as above, using its own
                    // field enum and view model.
                    var fieldType = (TradeSvcCSVLineFields)values[0];
                    if (!(values[1] as TradeSvcCSVLineViewModel).IsFieldValide(fieldType))
                    {
                        return System.Windows.Application.Current.Resources["_upbrush"] as Brush;
                    }
                }
                else if (values[0] is PledgeAlgoCloseCSVLineFields && values[1] is PledgeAlgoCloseCSVLineViewModel)
                {
                    // Plain pledge-algo close line, checked the same way.
                    var fieldType = (PledgeAlgoCloseCSVLineFields)values[0];
                    if (!(values[1] as PledgeAlgoCloseCSVLineViewModel).IsFieldValide(fieldType))
                    {
                        return System.Windows.Application.Current.Resources["_upbrush"] as Brush;
                    }
                }

                else if (values[0] is A5CreditAlgoCloseCSVLineFields && values[1] is A5CreditAlgoCloseCSVLineViewModel)
                {
                    // From here on the A5 aliases are tested. The logic is unchanged; only the
                    // types come from the A5 namespaces.
                    var fieldType = (A5CreditAlgoCloseCSVLineFields)values[0];
                    if (!(values[1] as A5CreditAlgoCloseCSVLineViewModel).IsFieldValide(fieldType))
                    {
                        return System.Windows.Application.Current.Resources["_upbrush"] as Brush;
                    }
                }
                else if (values[0] is A5PledgeAlgoCloseCSVLineFields && values[1] is A5PledgeAlgoCloseCSVLineViewModel)
                {
                    // A5 pledge-algo close line.
                    var fieldType = (A5PledgeAlgoCloseCSVLineFields)values[0];
                    if (!(values[1] as A5PledgeAlgoCloseCSVLineViewModel).IsFieldValide(fieldType))
                    {
                        return System.Windows.Application.Current.Resources["_upbrush"] as Brush;
                    }
                }
                else if (values[0] is A5TradeSvcCSVLineFields && values[1] is A5TradeSvcCSVLineViewModel)
                {
                    // A5 trade service line, the last pair tried.
                    var fieldType = (A5TradeSvcCSVLineFields)values[0];
                    if (!(values[1] as A5TradeSvcCSVLineViewModel).IsFieldValide(fieldType))
                    {
                        return System.Windows.Application.Current.Resources["_upbrush"] as Brush;
                    }
                }
            }
            // Reached for a wrong count, null values, unmatched type pairs and valid fields alike.
            return new BrushConverter().ConvertFromString("Transparent") as Brush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiAlgoCSVFieldToBackgroundBrushConverter");
        }
    }
}
