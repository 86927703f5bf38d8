using System;
using System.Globalization;
using System.Windows.Data;
using CATSBizManager_CSharp;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// Groups futures rows by the type of their commodity: the full symbol is looked up in the
    /// market-data cache and its type code becomes the resource key that FutureCommodityTypeConverter
    /// gives (index, commodity, treasury or other futures). An unknown symbol falls in other futures.
    /// </summary>
    public class SymbolFullToCommodityTypeUIKeyConverter : IValueConverter
    {
        private readonly FutureCommodityTypeConverter _CommodityTypeConverter = new FutureCommodityTypeConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var symbolFull = value as string;
            Commodity commodity = string.IsNullOrEmpty(symbolFull) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbolFull);
            return _CommodityTypeConverter.Convert(commodity?.m_strCommodityType, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(SymbolFullToCommodityTypeUIKeyConverter));
        }
    }
}
