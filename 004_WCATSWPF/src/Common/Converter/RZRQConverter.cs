using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// A credit type code as its localized name: "0" margin financing, "1" securities borrowing
    /// (WHelper.RZRQTypeToUIKey); other codes give the text of "NA".
    /// </summary>
    public class RZRQConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ResourcesHelper.GetResource(WHelper.RZRQTypeToUIKey(value as string));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(RZRQConverter));
        }
    }
}
