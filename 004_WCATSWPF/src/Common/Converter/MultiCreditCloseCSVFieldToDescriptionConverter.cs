/*
 * Turns a field of a CSV line into its error text, for the same six line kinds that the matching
 * brush converter handles: plain and A5 credit-algo close, trade service and pledge-algo close.
 * Each branch checks one field enum against its own line view model and asks that line for the
 * field's error key. The key is passed to ResourcesHelper.GetResource, and that result is returned
 * as is. A null or empty key, or inputs matching no branch, give null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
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
    public class MultiCreditCloseCSVFieldToDescriptionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                // A branch runs only when both values match its pair of types. A field enum bound
                // with a different kind of line view model matches no branch and returns null.
                if (values[0] is CreditAlgoCloseCSVLineFields && values[1] is CreditAlgoCloseCSVLineViewModel)
                {
                    var fieldType = (CreditAlgoCloseCSVLineFields)values[0];
                    var desc = (values[1] as CreditAlgoCloseCSVLineViewModel).GetErrorDescription(fieldType);
                    // An empty key means the field has no error, so the lookup is skipped. Every
                    // branch below follows this same rule.
                    if (string.IsNullOrEmpty(desc))
                        return null;
                    // The key from the view model is used directly as the resource key, so a key
                    // with no resource entry is not caught here.
                    return ResourcesHelper.GetResource(desc);
                }
                else if (values[0] is TradeSvcCSVLineFields && values[1] is TradeSvcCSVLineViewModel)
                {
                    // Plain trade service line.
                    var fieldType = (TradeSvcCSVLineFields)values[0];
                    var desc = (values[1] as TradeSvcCSVLineViewModel).GetErrorDescription(fieldType);
                    if (string.IsNullOrEmpty(desc))
                        return null;
                    return ResourcesHelper.GetResource(desc);
                }
                else if (values[0] is PledgeAlgoCloseCSVLineFields && values[1] is PledgeAlgoCloseCSVLineViewModel)
                {
                    // Plain pledge-algo close line.
                    var fieldType = (PledgeAlgoCloseCSVLineFields)values[0];
                    var desc = (values[1] as PledgeAlgoCloseCSVLineViewModel).GetErrorDescription(fieldType);
                    if (string.IsNullOrEmpty(desc))
                        return null;
                    return ResourcesHelper.GetResource(desc);
                }
                else if (values[0] is A5CreditAlgoCloseCSVLineFields && values[1] is A5CreditAlgoCloseCSVLineViewModel)
                {
                    // A5 credit-algo close line, using the aliased types.
                    var fieldType = (A5CreditAlgoCloseCSVLineFields)values[0];
                    var desc = (values[1] as A5CreditAlgoCloseCSVLineViewModel).GetErrorDescription(fieldType);
                    if (string.IsNullOrEmpty(desc))
                        return null;
                    return ResourcesHelper.GetResource(desc);
                }
                else if (values[0] is A5PledgeAlgoCloseCSVLineFields && values[1] is A5PledgeAlgoCloseCSVLineViewModel)
                {
                    // A5 pledge-algo close line.
                    var fieldType = (A5PledgeAlgoCloseCSVLineFields)values[0];
                    var desc = (values[1] as A5PledgeAlgoCloseCSVLineViewModel).GetErrorDescription(fieldType);
                    if (string.IsNullOrEmpty(desc))
                        return null;
                    return ResourcesHelper.GetResource(desc);
                }
                else if (values[0] is A5TradeSvcCSVLineFields && values[1] is A5TradeSvcCSVLineViewModel)
                {
                    // A5 trade service line, the last pair tried.
                    var fieldType = (A5TradeSvcCSVLineFields)values[0];
                    var desc = (values[1] as A5TradeSvcCSVLineViewModel).GetErrorDescription(fieldType);
                    if (string.IsNullOrEmpty(desc))
                        return null;
                    return ResourcesHelper.GetResource(desc);
                }
            }
            // Reached for a wrong count, null values or unmatched type pairs.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiCreditCloseCSVFieldToDescriptionConverter");
        }
    }
}
