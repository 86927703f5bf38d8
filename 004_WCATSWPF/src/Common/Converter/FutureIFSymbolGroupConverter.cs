using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// A futures symbol as its contract family, the letters before the delivery month: IF2312.CF
    /// gives IF, so the basis rows of one index future group together. Anything else gives "".
    /// </summary>
    public class FutureIFSymbolGroupConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string code = WHelper.RipExchange(value as string);
            return new string(code.TakeWhile(char.IsLetter).ToArray());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(FutureIFSymbolGroupConverter));
        }
    }
}
