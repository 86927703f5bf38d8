/*
 * Percentage algo parameter that accepts text with a trailing '%' or a plain number and converts
 * it to a fraction.
 */
using System.Windows.Controls;

using CATSBizManager_CSharp;
using WCATSWPF.Common;
using System;
namespace WCATSWPF.DataModel.Strategy
{
    public class PercentageAlgoParam : BaseAlgoParam
    {
        public override bool IsStringValueValide(string stringValue)
        {
            //为空经过滤为true   以“%”结尾时去掉“%”后再校验是否为数字。
            return ((stringValue.IsNullOrEmptyOrWhiteSpace()) || (stringValue.Trim().EndsWith("%") && stringValue.Trim().TrimEnd('%').IsDouble()) || 
                   ((stringValue.IsDouble())&&(!double.IsNaN(stringValue.ToDouble()))));
        }
        /// <summary>
        /// 转化为double,小数点已经从int转化为percent
        /// </summary>
        /// <returns></returns>
        public override object Convert()
        {
            var value = this.StringValue.Trim();
            if (!value.IsNullOrEmptyOrWhiteSpace())
            {
                // A trailing '%' divides by 100, so "5%" becomes 0.05, while "0.05" stays 0.05.
                // Blank text returns an empty string, not a number.
                return value.EndsWith("%") ? (value.TrimEnd('%').ToDouble(0d)) / 100.00 : value.ToDouble(0d);
            }
            else
                return "";
        }

        public override string ConvertBack(object value)
        {
            if (value == null)
            {
                return "";
            }
            if (!double.IsNaN(value.ToString().ToDouble()))
            {
                // Formats with four decimals, so a boxed 0.05 becomes "0.0500".
                return $"{value:f4}";
            }
            else
            {
                return "";
            }
        }

        public override string ConvertToDisplayValue()
        {
            // Value is expected to hold the fraction; 0.05 displays as "5.00%" in the current
            // culture's percent format.
            return (System.Convert.ToDouble(this.Value)).ToString("p2");
        }
    }
}
