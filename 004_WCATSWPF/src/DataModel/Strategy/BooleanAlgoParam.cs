using System;
using WCATSWPF.Helper;

namespace WCATSWPF.DataModel.Strategy
{
    /// <summary>
    /// 智能交易 算法参数 BooleanAlgoParam
    /// </summary>
    public class BooleanAlgoParam : BaseAlgoParam
    {
        /// <summary>
        /// 是否参数字符串值合法
        /// </summary>
        /// <param name="stringValue">参数值</param>
        /// <returns>是否参数字符串值合法</returns>
        public override bool IsStringValueValide(string stringValue)
        {
            // Empty counts as valid; Convert then yields false.
            return string.IsNullOrEmpty(stringValue) || stringValue.IsBoolean();
        }
        /// <summary>
        /// 算法参数值类型转换
        /// </summary>
        /// <returns>算法参数值</returns>
        public override object Convert()
        {
            return StringValue.ToBoolean(false);
        }

        /// <summary>
        /// 算法参数值类型反转
        /// </summary>
        /// <param name="value">算法参数值</param>
        /// <returns>参数字符串值</returns>
        public override string ConvertBack(object value)
        {
            // Writes bool true as "true", matching the lower-case form read back by ToBoolean. A
            // null value throws here.
            return value.ToString().ToLower();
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
