/*
 * Shows the localized hedge flag for an order, but only when CATSBizBase.IsFutureAcct accepts the
 * account id. The raw hedge value may hold several parts separated by '|'. Only the first part is
 * mapped to a UI key by WConst.FutureHedgeFlagToUIKey and then localized. Non-future accounts,
 * empty strings, wrong types or a wrong count give an empty string.
 */
using CATSBizManager_CSharp;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.Const;

namespace WCATSWPF.Common.Converter
{
    public class MultiTradeOrderParamToHedgeCnConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                if (values[0] is string && values[1] is string)
                {
                    var acctId = values[0] as string;
                    var hedgeFlagRaw = values[1] as string;
                    //Only Valid for Future Account
                    if (!String.IsNullOrEmpty(acctId) && !String.IsNullOrEmpty(hedgeFlagRaw) && CATSBizBase.IsFutureAcct(acctId))
                    {
                        var items = hedgeFlagRaw.Split('|');
                        // Split always returns at least one element, so items[0] is the whole
                        // string when no '|' is present; for example, "1|x" maps only "1".
                        return ResourcesHelper.GetResource(WConst.FutureHedgeFlagToUIKey(items?[0] ?? hedgeFlagRaw));
                    }
                }
            }
            return String.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException("MultiTradeOrderParamToHedgeCnConverter");
        }
    }
}
