/*
 * Chooses the settlement-day label, either the T-day or the T+1-day resource text, for an overseas
 * order from three bound values: two flag strings and a third value compared against "UNKNOWN".
 * Null inputs become empty strings before any test. When the third value is "UNKNOWN", the second
 * flag decides; otherwise the first flag decides through its "addOneIsValid=" marker. Every path
 * that matches no rule, including a wrong value count, falls back to the T+1 text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// Oversea Order mode 转换器
    /// NOTE:这里固定了内容,没考虑用户自定义
    /// </summary>
    public class MultiOverseaOrderModeTextConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 3)
            {
                string flag1 = values[0] == null ? string.Empty : values[0].ToString();
                string flag2 = values[1] == null ? string.Empty : values[1].ToString();
                string mmi = values[2] == null ? string.Empty : values[2].ToString();
                // Example: the values ("", "addOneIsValid=Y", "UNKNOWN") ignore the first flag
                // entirely and return the T+1 text.
                if (mmi == "UNKNOWN")
                {
                    // An empty or whitespace second flag counts as T-day here, unlike the other
                    // branch, where an unmarked flag falls through to T+1.
                    if (flag2.IsNullOrEmptyOrWhiteSpace() || flag2.Contains("addOneIsValid=N"))
                    {
                        return ResourcesHelper.GetResource("Res_TDay");
                    }
                    return ResourcesHelper.GetResource("Res_T1Day");
                }
                else
                {
                    // The N marker is tested first, so a flag holding both markers yields T-day.
                    if (flag1.Contains("addOneIsValid=N"))
                    {
                        return ResourcesHelper.GetResource("Res_TDay");
                    }
                    else if (flag1.Contains("addOneIsValid=Y"))
                    {
                        return ResourcesHelper.GetResource("Res_T1Day");
                    }
                }
            }
            return ResourcesHelper.GetResource("Res_T1Day");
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
            throw new NotImplementedException("MultiOverseaOrderModeTextConverter");
        }

        #endregion IMultiValueConverter Members
    }
}
