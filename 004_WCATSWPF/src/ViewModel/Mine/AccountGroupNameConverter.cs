/*
 * Turns an account name into a display label by putting the localized Res_Account text in front of
 * it. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 改变账户分组显示，以统一风格
    /// </summary>
    public class AccountGroupNameConverter : IValueConverter
    {
        #region IValueConverter Members

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            String accountName = value as String;
            // A non-string or null value makes accountName null, which String.Format writes as
            // empty, leaving just the prefix.
            return String.Format(ResourcesHelper.GetResource("Res_Account", System.WordsType.none, null) + "{0}", accountName);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
