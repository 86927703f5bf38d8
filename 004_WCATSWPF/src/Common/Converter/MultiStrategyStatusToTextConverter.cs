/*
 * Turns a strategy status and a suspended flag into localized status text. The values must be
 * exactly a StrategyStatus and a bool. Executing with the flag set shows the suspended resource.
 * Every other combination maps the status to a resource key through
 * StrategyInstanceViewModel.GetStrategyStatusText and localizes that key. A wrong count or wrong
 * types give an empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.ViewModel;

namespace WCATSWPF.Common.Converter
{
    public class MultiStrategyStatusToTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                if (values[0] is StrategyStatus && values[1] is bool)
                {
                    StrategyStatus status = (StrategyStatus)values[0];
                    bool isSuspended = (bool)values[1];
                    //Suspended
                    if (status == StrategyStatus.Executing && isSuspended)
                    {
                        return ResourcesHelper.GetResource("Res_Suspended");
                    }
                    return ResourcesHelper.GetResource(StrategyInstanceViewModel.GetStrategyStatusText(status));
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// 没有用
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiStrategyStatusToTextConverter");
        }
    }
}
