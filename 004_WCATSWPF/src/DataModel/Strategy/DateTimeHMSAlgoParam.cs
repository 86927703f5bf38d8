/*
 * Handles a time-of-day parameter stored as "HHmmss" text and displayed as "HH:mm:ss". Text
 * shorter than six characters is left-padded with zeros before validation and conversion, so
 * "93000" is read as 09:30:00. Blank text converts to null, and null converts back to an empty
 * string and displays as empty. A non-null value that is not a DateTime is written and displayed
 * as midnight.
 */
using System;
using WCATSWPF.Helper;

namespace WCATSWPF.DataModel.Strategy
{
    /// <summary>
    /// 智能交易 算法参数 DateTimeHMSAlgoParam
    /// </summary>
    public class DateTimeHMSAlgoParam : BaseAlgoParam
    {
        /// <summary>
        /// 是否参数字符串值合法
        /// </summary>
        /// <param name="stringValue">参数值</param>
        /// <returns>是否参数字符串值合法</returns>
        public override bool IsStringValueValide(string stringValue)
        {
            // Because of the padding, "930" validates as "000930", which means 00:09:30 and not
            // 09:30.
            return string.IsNullOrEmpty(stringValue) || stringValue.PadLeft(6, '0').IsDateTime("HHmmss");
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
                // This line is reached only with non-blank text, because the check above already
                // handles null.
                return StringValue?.PadLeft(6, '0').ToDateTime("HHmmss", DateTime.MinValue);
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
                    return ((DateTime)value).ToString("HHmmss");
                }
                // A non-null value of another type, such as a string, is stored as "000000".
                return DateTime.MinValue.ToString("HHmmss");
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
                    return ((DateTime)Value).ToString("HH:mm:ss");
                }
                // Value is recomputed from StringValue, so this branch covers a Value that is
                // neither null nor a DateTime, which displays as 00:00:00.
                return DateTime.MinValue.ToString("HH:mm:ss");
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
