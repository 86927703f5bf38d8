using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// A tick size as the number format of prices on that tick: 0.01 gives "F2", 0.001 "F3", 1
    /// "F0"; anything but a double gives "F2".
    /// </summary>
    public class DoublePrecisionToStringFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double tick ? "F" + WHelper.GetDoubleDecimalPlaces(tick) : "F2";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(DoublePrecisionToStringFormatConverter));
        }
    }
}
