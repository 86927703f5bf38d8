using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.ViewModel.SecuritiesLending;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// An agreed-margin application's status code as its name (EConfirmStatus: "1" waiting for
    /// confirmation, the one a cancel is offered for, "0" confirmed, "2" cancelled...).
    /// </summary>
    public class AgreeMarginApplyStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return EConfirmStatus.GetText(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(AgreeMarginApplyStatusConverter));
        }
    }
}
