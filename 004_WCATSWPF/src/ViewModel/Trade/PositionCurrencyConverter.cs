/*
 * WPF binding converter that maps a position's currency code string to a localized resource label;
 * it works one way only, and converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WCATSWPF.ViewModel.Trade
{
    public class PositionCurrencyConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value becomes null through as, so it falls through to Res_Unknown, as
            // does any code other than "0" or "2".
            var currency = value as string;
            if (currency == "0")
                return Resources.Res_AShares;
            else if (currency == "2")
                return Resources.Res_ConversionOfHShares;
            return Resources.Res_Unknown;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion

    }

}
