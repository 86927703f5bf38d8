/*
 * Translates a strategy's trade-side code into localized text. Known codes are looked up in a
 * fixed table of resource keys, and any other value is passed to the resource helper unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.Helper;
using Res = System.ResourcesHelper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// 摆盘策略交易方向转换
    /// </summary>
    public class SPStrategyTradeSideConverter : IValueConverter
    {
        /// <summary>
        /// Each converter instance builds its own copy of this table. For example, "A" becomes
        /// "Res_MarginBuy" before the resource is resolved.
        /// </summary>
        private Dictionary<string, string> _TradeSideConvertMap = new Dictionary<string, string>
        {
            {"1","Res_Buy"},
            {"2","Res_Sell"},
            {"A","Res_MarginBuy"},
            {"B","Res_ShortSell"},
            {"C","Res_BuyingAndReturningBonds"},
            {"D","Res_RepaymentBySellingBonds"}
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = value as string;
            if (!string.IsNullOrEmpty(s) && _TradeSideConvertMap.ContainsKey(s))
                return Res.GetResource(_TradeSideConvertMap[s]);
            // Null, empty and unmapped values go to Res.GetResource as the raw object.
            return Res.GetResource(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
