/*
 * Handles a parameter chosen from a fixed list whose choices are parsed from TypeString. The
 * constructor subscribes to the object's own change notices, so each time TypeString is set,
 * SelectSource is rebuilt. The stored text is a key from that list, and the display shows the
 * value that matches it. Empty text converts to null, and null converts back to an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;

namespace WCATSWPF.DataModel.Strategy
{
    /// <summary>
    /// 智能交易 算法参数 EnumAlgoParam
    /// </summary>
    public class EnumAlgoParam : BaseAlgoParam
    {
        private List<ModelKeyValue> mSelectSource;
        public EnumAlgoParam()
        {
            // The handler is attached here so that any later assignment of TypeString, including
            // the one made in Copy, fills the list.
            this.PropertyChanged += EnumAlgoParam_PropertyChanged;
        }

        private void EnumAlgoParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TypeString")
            {
                FillSelectSource(TypeString);
            }
        }

        /// <summary>
        /// TypeString is expected to have three colon-separated parts. The middle part holds
        /// comma-separated keys, and the last part holds their display values in the same order;
        /// the first part is not read. For example, "t:1,2:Buy,Sell" gives key "1" with value "Buy"
        /// and key "2" with value "Sell". Any other shape, or unequal numbers of keys and values,
        /// leaves an empty list rather than null. A null TypeString throws at Split.
        /// </summary>
        private void FillSelectSource(string enumType)
        {
            SelectSource = new List<ModelKeyValue>();
            string[] items = enumType.Split(':');
            if (items.Length == 3)
            {
                string[] keys = items[1].Split(',');
                string[] values = items[2].Split(',');
                if (values.Length == keys.Length)
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        SelectSource.Add(new ModelKeyValue()
                        {
                            Key = keys[i],
                            Value = values[i]
                        });
                    }
                }
            }
        }

        public List<ModelKeyValue> SelectSource
        {
            get { return mSelectSource; }
            set
            {
                mSelectSource = value;
                OnPropertyChanged("SelectSource");
            }
        }
        
        /// <summary>
        /// 是否参数字符串值合法
        /// </summary>
        /// <param name="stringValue">参数值</param>
        /// <returns>是否参数字符串值合法</returns>
        public override bool IsStringValueValide(string stringValue)
        {
            // SelectSource is null until TypeString has been set, so checking a non-empty value
            // before then throws. Once the list exists, only keys present in it pass.
            return string.IsNullOrEmpty(stringValue) || this.SelectSource.FirstOrDefault(x => x.Key == stringValue) != null;
        }
        /// <summary>
        /// 算法参数值类型转换
        /// </summary>
        /// <returns>算法参数值</returns>
        public override object Convert()
        {
            if (!string.IsNullOrEmpty(StringValue))
            {
                return StringValue;
            } else {
                return null;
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
                // The cast needs a string, so a non-null value of any other type throws
                // InvalidCastException.
                return (string)value;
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
            if (string.IsNullOrEmpty(StringValue))
            {
                return string.Empty;
            }
            else
            {
                // A stored key that is missing from the list displays as null rather than as empty
                // text.
                return SelectSource.FirstOrDefault(x => x.Key == StringValue)?.Value;
            }
        }
    }
}
