/*
 * Turns a futures-stock arbitrage instance type into the resource key of its display label and
 * passes any other value through unchanged. The key is not resolved to text here, and converting
 * back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.Common.Converter
{
    public class FutureStockArbInstanceTypeUIKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FutureStockArbInstanceType)
            {
                var _val = (FutureStockArbInstanceType)value;
                // Only KC, PC, FPC and ZQ have entries, so any other enum value makes the
                // dictionary indexer throw KeyNotFoundException.
                return _typeMap[_val];
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("FutureStockArbInstanceTypeConverter");
        }

        private static Dictionary<FutureStockArbInstanceType, string> _typeMap = new Dictionary<FutureStockArbInstanceType, string>()
        {
            { FutureStockArbInstanceType.KC, "Res_OpenPosition" }, // 开仓
            { FutureStockArbInstanceType.PC, "Res_ClosePosition" }, // 平仓
            { FutureStockArbInstanceType.FPC, "Res_QiangPing" }, // 强平
            { FutureStockArbInstanceType.ZQ, "Res_ExhibitionPeriod" }, // 展期
        };
    }
}
