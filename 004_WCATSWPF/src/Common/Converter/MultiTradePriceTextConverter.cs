/*
 * Formats an order's price column from the price and the order type string. Two price shapes are
 * accepted, a plain double or a UIPrice, each paired with an order type string. When
 * WHelper.IsNeedPriceValue says the order type carries a price, the number itself is shown.
 * Otherwise the order type's localized name is shown instead, through WHelper.OrderTypeToUIKey.
 * Any other input gives an empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    public class MultiTradePriceTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                if (values[0] is double && values[1] is string)
                {
                    var orderPrice = (double)values[0];
                    var orderType = values[1] as string;
                    if (WHelper.IsNeedPriceValue(orderType))
                    {
                        // This uses the current culture's default double formatting, not the
                        // culture argument passed to the converter.
                        return orderPrice.ToString();
                    }
                    else
                    {
                        return ResourcesHelper.GetResource(WHelper.OrderTypeToUIKey(orderType));
                    }
                }
                // The same rule as the double case, applied to prices wrapped in UIPrice, which
                // supplies its own text through ToString.
                if (values[0] is UIPrice && values[1] is string)
                {
                    var orderPrice = values[0] as UIPrice;
                    var orderType = values[1] as string;
                    if (WHelper.IsNeedPriceValue(orderType))
                    {
                        if (orderPrice != null)
                        {
                            return orderPrice.ToString();
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                    {
                        return ResourcesHelper.GetResource(WHelper.OrderTypeToUIKey(orderType));
                    }
                }
            }
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
