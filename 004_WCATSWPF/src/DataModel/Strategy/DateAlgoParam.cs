/*
 * Handles a date parameter stored as "yyyyMMdd" text and displayed as "yyyy/MM/dd". A new instance
 * already holds the current date. Any value that is not a DateTime converts back to the text for
 * DateTime.MinValue, and empty text is accepted as valid.
 */
using System;
using WCATSWPF.Helper;

namespace WCATSWPF.DataModel.Strategy
{
    /// <summary>
    /// 智能交易 算法参数 DateAlgoParam
    /// </summary>
    public class DateAlgoParam : BaseAlgoParam
    {
        public DateAlgoParam()
        {
            // Assigning through Value runs ConvertBack, so only the date part is kept and the time
            // of day is dropped by the format.
            Value = DateTime.Now;
        }

        /// <summary>
        /// 是否参数字符串值合法
        /// </summary>
        /// <param name="stringValue">参数值</param>
        /// <returns>是否参数字符串值合法</returns>
        public override bool IsStringValueValide(string stringValue)
        {
            return string.IsNullOrEmpty(stringValue) || stringValue.IsDateTime("yyyyMMdd");
        }

        /// <summary>
        /// 算法参数值类型转换
        /// </summary>
        /// <returns>算法参数值</returns>
        public override object Convert()
        {
            return StringValue.ToDateTime("yyyyMMdd", DateTime.MinValue);
        }

        /// <summary>
        /// 算法参数值类型反转
        /// </summary>
        /// <param name="value">算法参数值</param>
        /// <returns>参数字符串值</returns>
        public override string ConvertBack(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyyMMdd");
            }
            // A value that is not a DateTime, including null, is stored as the text for
            // DateTime.MinValue rather than as an empty string.
            return DateTime.MinValue.ToString("yyyyMMdd");
        }


        /// <summary>
        /// 算法参数值显示转换
        /// </summary>
        /// <returns>显示值</returns>
        public override string ConvertToDisplayValue()
        {
            if (Value is DateTime)
            {
                return ((DateTime)Value).ToString("yyyy/MM/dd");
            }
            return DateTime.MinValue.ToString("yyyy/MM/dd");
        }
    }
}
