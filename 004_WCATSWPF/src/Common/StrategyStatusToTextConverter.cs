using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.ViewModel;

namespace WCATSWPF.Common
{
    /// <summary>
    /// A strategy status as its localized text (the single-value form of
    /// MultiStrategyStatusToTextConverter, without the suspended flag); anything else gives "".
    /// </summary>
    public class StrategyStatusToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is StrategyStatus status)
            {
                return ResourcesHelper.GetResource(StrategyInstanceViewModel.GetStrategyStatusText(status));
            }
            return String.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(StrategyStatusToTextConverter));
        }
    }
}
