using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// 符號: 佈等資訊更新到 Panel 顯示的數量
    /// </summary>
    public class SymbolFullToLotSizeUIKeyConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects lot size, symbol and account type in that order; the unit text comes from
        /// GetQtyUnitText on the symbol and account type.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            long cacheLotSize = 0;
            string unitText = ResourcesHelper.GetResource("Res_Shares");

            // If any of the three values is missing, the text falls back to "0" with the shares
            // unit.
            if (values != null && values.Length == 3 &&
                values[0] != null && values[1] != null && values[2] != null)
            {
                // An unparsable lot size leaves zero, so "abc" shows as "0" rather than failing.
                long.TryParse(values[0].ToString(), out cacheLotSize);

                string symbol = values[1] as string;
                unitText = symbol.GetQtyUnitText(values[2] as string);
            }

            return $"{cacheLotSize:n0} {unitText}";
        }

        public object[] ConvertBack(object values, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(SymbolFullToLotSizeUIKeyConverter));
        }
    }
}
