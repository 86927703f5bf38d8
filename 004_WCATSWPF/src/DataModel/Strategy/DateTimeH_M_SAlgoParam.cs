/*
 * Handles a time-of-day parameter whose stored text already contains colons in the form
 * "HH:mm:ss", so no zero padding is applied. Blank text converts to null. Any value that is not a
 * DateTime, including null, converts back and displays as an empty string rather than a
 * placeholder time.
 */
using System;
using WCATSWPF.Helper;

namespace WCATSWPF.DataModel.Strategy
{
    /// <summary>
    /// 智能交易 算法参数 DateTimeH_M_SAlgoParam
    /// </summary>
    public class DateTimeH_M_SAlgoParam : BaseAlgoParam
    {
        /// <summary>
        /// 是否参数字符串值合法
        /// </summary>
        /// <param name="stringValue">参数值</param>
        /// <returns>是否参数字符串值合法</returns>
        public override bool IsStringValueValide(string stringValue)
        {
            return string.IsNullOrEmpty(stringValue) || stringValue.IsDateTime("HH:mm:ss");
        }

        /// <summary>
        /// 算法参数值类型转换
        /// </summary>
        /// <returns>算法参数值</returns>
        public override object Convert()
        {
            if (this.StringValue.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }
            else
            {
                // Convert and ConvertBack use the same format, so a DateTime set through Value
                // reads back with the same hours, minutes and seconds.
                return this.StringValue?.ToDateTime("HH:mm:ss", DateTime.MinValue);
            }
        }

        /// <summary>
        /// 算法参数值类型反转
        /// </summary>
        /// <param name="value">算法参数值</param>
        /// <returns>参数字符串值</returns>
        public override string ConvertBack(object value)
        {
            // Only the time of day is kept, so the date part of a DateTime is lost on a round
            // trip.
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("HH:mm:ss");
            }else{
                return string.Empty;
            }
        }

        /// <summary>
        /// 算法参数值显示转换
        /// </summary>
        /// <returns>显示值</returns>
        public override string ConvertToDisplayValue()
        {
            if (Value is DateTime)
            {
                return ((DateTime)Value).ToString("HH:mm:ss");
            }
            else
            {
                // A null Value, which comes from blank text, displays as empty.
                return string.Empty;
            }
        }
    }
}
