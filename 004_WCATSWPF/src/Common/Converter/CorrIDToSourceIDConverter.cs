using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// An order's CorrId (or an instance ID) as the ID of its source: the part before the first '@'
    /// (WHelper.GetAlgoIDByCorrType).
    /// </summary>
    public class CorrIDToSourceIDConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return WHelper.GetAlgoIDByCorrType(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(CorrIDToSourceIDConverter));
        }
    }
}
