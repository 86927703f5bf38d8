/*
 * Treats a "Y"/"N" text value as a boolean. "Y" converts to true, while "N", empty or any other
 * text converts to false. Converting back writes "Y" or "N" from the value's lowercased text, and
 * the display shows the raw stored text.
 */
using System;
using WCATSWPF.Helper;

namespace WCATSWPF.DataModel.Strategy
{
    /// <summary>
    /// Y字符当作Boolean类型
    /// </summary>
    public class BooleanYNAlgoParam : BaseAlgoParam
    {
        private static readonly string Yes = "Y";
        private static readonly string No = "N";

        /// <summary>
        /// 是否参数字符串值合法
        /// </summary>
        /// <param name="stringValue">参数值</param>
        /// <returns>是否参数字符串值合法</returns>
        public override bool IsStringValueValide(string stringValue)
        {
            // Validity is case-sensitive, so "y" fails while empty text passes.
            return string.IsNullOrEmpty(stringValue) || (stringValue == Yes || stringValue == No);
        }
        /// <summary>
        /// 算法参数值类型转换
        /// </summary>
        /// <returns>算法参数值</returns>
        public override object Convert()
        {
            if (StringValue == Yes)
            {
                return true;
            }
            else if (StringValue == No)
            {
                return false;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// 算法参数值类型反转
        /// </summary>
        /// <param name="value">算法参数值</param>
        /// <returns>参数字符串值</returns>
        public override string ConvertBack(object value)
        {
            // For example, the boolean true becomes "true" and then "Y". A null value throws at
            // ToString before any test.
            if (value.ToString().ToLower().ToBoolean(false))
            {
                return Yes;
            }
            else
            {
                return No;
            }
        }
        /// <summary>
        /// 算法参数值显示转换
        /// </summary>
        /// <returns>显示值</returns>
        public override string ConvertToDisplayValue()
        {
            return StringValue;
        }
    }
}
