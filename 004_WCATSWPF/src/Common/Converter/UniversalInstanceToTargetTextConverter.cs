/*
 * Formats the target of a universal strategy instance for display; of the three bound values, only
 * the first is read. An IUniversalInstanceEx with a positive TargetAmt shows that amount to two
 * decimals with the element unit. Otherwise an IUniversalInstance shows TargetQty with thousands
 * separators and a unit text worked out from its symbol and account type. Anything else yields the
 * shares unit text alone.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    public class UniversalInstanceToTargetTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string unitText = ResourcesHelper.GetResource("Res_Shares");

            if (values != null && values.Count() == 3 && values[0] != null)
            {
                if (values[0] is IUniversalInstanceEx)
                {
                    var instance = (values[0] as IUniversalInstanceEx);
                    // A zero or negative amount falls through to the quantity check below. For
                    // example, TargetAmt 0 on an object that is also an IUniversalInstance shows
                    // its quantity instead.
                    if (instance.TargetAmt > 0)
                        return $"{instance.TargetAmt:n2} {ResourcesHelper.GetResource("Res_Element")}";
                }

                if (values[0] is IUniversalInstance)
                {
                    var instance = (values[0] as IUniversalInstance);
                    unitText = GetUnitText(values[0]);
                    return $"{instance.TargetQty:n0} {unitText}";
                }
            }


            return unitText;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(UniversalInstanceToTargetTextConverter));
        }

        private string GetUnitText(object obj)
        {
            string accountType = string.Empty;

            // Both properties are looked up by name through reflection on the runtime type. A
            // missing property or null value passes null on to GetQtyUnitText.
            accountType = obj.GetType().GetProperty("AccountType")?
                .GetValue(obj, null)?.ToString();

            return (obj.GetType().GetProperty("SymbolFull")?.GetValue(obj, null)?.ToString()).GetQtyUnitText(accountType);
        }
    }
}
