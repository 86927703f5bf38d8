using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.ViewModel;

namespace WCATSWPF.Common
{
    /// <summary>
    /// A strategy status as its resource key (the key StrategyStatusToTextConverter translates),
    /// for grouping instances by status; anything else gives "".
    /// </summary>
    public class StrategyStatusToUIKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is StrategyStatus status)
            {
                return StrategyInstanceViewModel.GetStrategyStatusText(status) ?? String.Empty;
            }
            return String.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(StrategyStatusToUIKeyConverter));
        }
    }
}
