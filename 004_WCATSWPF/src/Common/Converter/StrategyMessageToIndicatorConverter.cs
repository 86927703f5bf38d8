using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.Const;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// The level of an instance's latest message, for its indicator and the message filters: no
    /// message is Normal, any message the strategy reports is a Warn.
    /// </summary>
    public class StrategyMessageToIndicatorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrWhiteSpace(value as string) ? MessageLevel.Normal : MessageLevel.Warn;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(StrategyMessageToIndicatorConverter));
        }
    }
}
