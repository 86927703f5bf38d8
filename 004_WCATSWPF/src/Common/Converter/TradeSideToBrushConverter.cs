/*
 * Picks the brush for a trade side from the application resources. The seven listed codes get the
 * equal brush. Any other side gets the up brush when IsBuyTradeSide holds and the down brush when
 * it does not.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// 多空顏色
    /// </summary>
    public class TradeSideToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string tradeSide = value as string;

            // These codes are checked before the buy test, so they never reach the up or down
            // brush.
            if ((new string[7] { "H", "I", "J", "K", "F", "G", "BC"}).Contains(tradeSide))
                return Application.Current.Resources["_equalbrush"];

            if (!tradeSide.IsBuyTradeSide())
                return Application.Current.Resources["_downbrush"];
            else
                return Application.Current.Resources["_upbrush"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(TradeSideToBrushConverter));
        }
    }
}
