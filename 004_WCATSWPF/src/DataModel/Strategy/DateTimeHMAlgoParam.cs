using System;
using WCATSWPF.Helper;

namespace WCATSWPF.DataModel.Strategy
{
    /// <summary>
    /// 智能交易 算法参数 DateTimeHMAlgoParam
    /// </summary>
    public class DateTimeHMAlgoParam : BaseAlgoParam
    {
        /// <summary>
        /// 是否参数字符串值合法
        /// </summary>
        /// <param name="stringValue">参数值</param>
        /// <returns>是否参数字符串值合法</returns>
        public override bool IsStringValueValide(string stringValue)
        {
            // Padding lets a time written without its leading zero validate, e.g. "930" becomes
            // "0930".
            return string.IsNullOrEmpty(stringValue) || stringValue.PadLeft(4, '0').IsDateTime("HHmm");
        }

        /// <summary>
        /// 算法参数值类型转换
        /// </summary>
        /// <returns>算法参数值</returns>
        public override object Convert()
        {
            if (this.StringValue.IsNullOrEmptyOrWhiteSpace())
            {
                // Blank text yields no value, so it is displayed and saved as empty.
                return null;
            }
            else
            {
                // Only hour and minute are kept; a failed parse yields DateTime.MinValue, shown as
                // "00:00".
                return this.StringValue?.PadLeft(4, '0').ToDateTime("HHmm", DateTime.MinValue);
            }
        }

        /// <summary>
        /// 算法参数值类型反转
        /// </summary>
        /// <param name="value">算法参数值</param>
        /// <returns>参数字符串值</returns>
        public override string ConvertBack(object value)
        {
            if (value != null)
            {
                if (value is DateTime)
                {
                    return ((DateTime)value).ToString("HHmm");
                }
                // A non-null value that is not a DateTime is stored as "0000".
                return DateTime.MinValue.ToString("HHmm");
            }
            else
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// 算法参数值显示转换
        /// </summary>
        /// <returns>显示值</returns>
        public override string ConvertToDisplayValue()
        {
            if (Value != null)
            {
                if (Value is DateTime)
                {
                    return ((DateTime)Value).ToString("HH:mm");
                }
                // A string value displays as blank; any other non-DateTime value displays as
                // "00:00".
                return Value is string ? string.Empty : DateTime.MinValue.ToString("HH:mm");
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
