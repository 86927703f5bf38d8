using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.DataModel;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// An account (or an account type) as the resource key of its business group
    /// (ModelAccount.GroupTypeName: stocks, futures, options...).
    /// </summary>
    public class AccountGroupToGroupNameConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ModelAccount account)
            {
                return account.GroupTypeName;
            }
            return value is string acctType ? new ModelAccount { AcctType = acctType }.GroupTypeName : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(AccountGroupToGroupNameConverter));
        }
    }
}
