/*
 * Multi-binding converter that turns the first bound value divided by the second into a double
 * progress ratio. It is one-way only.
 */
using System;
using System.Windows.Data;

namespace WCATSWPF.ViewModel.WMarketData
{
    public class ProgressConverter: IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unset first or second value shows as 0 progress.
            if (values[0] == System.Windows.DependencyProperty.UnsetValue || values[1] == System.Windows.DependencyProperty.UnsetValue)
                return 0d;
          
            double d0 = System.Convert.ToDouble(values[0]);
            double d1 = System.Convert.ToDouble(values[1]);
            // A zero divisor returns 0 instead of infinity or NaN. Otherwise, for example, 30 and
            // 120 give 0.25.
            if (d1 == 0)
            {
                return 0d;
            }
               
            return d0 / d1;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Progress is display-only, so there is no conversion back.
            throw new NotSupportedException();
        }
    }
}
