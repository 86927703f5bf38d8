/*
 * Serves as the base for one algorithm parameter in the strategy module. The entered value is kept
 * as text in StringValue, and each subclass supplies four conversions: text to a typed Value, a
 * typed value back to text, text to display form, and whether text is valid. Setting Value runs
 * ConvertBack and stores the result. Reading Value or DisplayValue recomputes it from the text
 * every time, so StringValue is the only stored copy of the value. Copy builds a new instance of
 * the runtime type and copies each stored member into it.
 */
using System;
using System.ComponentModel;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.DataModel.Strategy
{
    /// <summary>
    /// 智能交易模块 算法参数
    /// </summary>
    public abstract class BaseAlgoParam : BindableBase
    {
        /// <summary>
        /// 算法Id
        /// </summary>
        public string AlgoId { get; set; }
        /// <summary>
        /// 算法参数名称
        /// </summary>
        public string ParamName { get; set; }
        /// <summary>
        /// 算法参数序列位置
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 参数类型
        /// </summary>
        private string mTypeString = string.Empty;
        public string TypeString
        {
            get { return mTypeString; }
            set
            {
                mTypeString = value;
                // Subclasses may react to this notice. EnumAlgoParam rebuilds its list of choices
                // whenever TypeString changes.
                OnPropertyChanged("TypeString");
            }
        }
        /// <summary>
        /// 算法参数默认值
        /// </summary>
        public string DefaultVal { get; set; }

        /// <summary>
        /// 算法参数输入值
        /// </summary>
        private string mStringValue = string.Empty;
        public string StringValue
        {
            get { return mStringValue; }
            set
            {
                mStringValue = value;
                OnPropertyChanged("StringValue");
                // Value and DisplayValue have no fields of their own, so they are announced here
                // whenever the text they are computed from changes.
                OnPropertyChanged("Value");
                OnPropertyChanged("DisplayValue");
            }
        }

        /// <summary>
        /// 算法参数输入名
        /// </summary>
        public string StdName { get; set; }

        /// <summary>
        /// 算法参数显示名
        /// </summary>
        private string mDisplayName = string.Empty;
        public string DisplayName
        {
            get { return mDisplayName; }
            set
            {
                mDisplayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// 算法参数描述
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 算法参数值，带类型
        /// </summary>
        public object Value
        {
            get { return Convert(); }
            set
            {
                // The subclass's ConvertBack decides what text is stored. For example, assigning
                // true to a BooleanYNAlgoParam stores "Y", and assigning a DateTime to a
                // DateAlgoParam stores its "yyyyMMdd" text.
                StringValue = ConvertBack(value);
            }
        }

        /// <summary>
        /// 算法参数标记，用于存储自定义数据
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 是否出参
        /// </summary>
        public bool IsOut { get; set; }
        /// <summary>
        /// 进出参标志
        /// 0-输入参数
        /// 1-输出参数
        /// 2-辅助参数
        /// 3-算法参数
        /// 4-自定义参数
        /// </summary>
        public int InOutFlag { get; set; }

        /// <summary>
        /// 是否算法参数
        /// </summary>
        public bool IsOptionParam
        {
            // InOutFlag follows the list above: 3 marks an algorithm option and 4 a custom
            // parameter. Any other flag makes both of these properties false.
            get { return InOutFlag == 3; }
        }

        /// <summary>
        /// 是否自定义参数
        /// </summary>
        public bool IsCustomizeParam
        {
            get { return InOutFlag == 4; }
        }

        /// <summary>
        /// 显示值
        /// </summary>
        public string DisplayValue 
        {
            get
            {
                return ConvertToDisplayValue();
            }
        }

        /// <summary>
        /// 是否参数字符串值合法
        /// </summary>
        /// <param name="stringValue">参数值</param>
        /// <returns>是否参数字符串值合法</returns>
        public abstract bool IsStringValueValide(string stringValue);

        /// <summary>
        /// 验证参数是否合法
        /// </summary>
        /// <returns>是否合法</returns>
        public bool IsParamValide()
        {
            // Validation checks the current text rather than Value, so it judges exactly what is
            // stored.
            return IsStringValueValide(this.StringValue);
        }

        /// <summary>
        /// 算法参数值类型转换
        /// </summary>
        /// <returns>算法参数值</returns>
        public abstract object Convert();

        /// <summary>
        /// 算法参数值类型反转
        /// </summary>
        /// <param name="value">算法参数值</param>
        /// <returns>参数字符串值</returns>
        public abstract string ConvertBack(object value);

        /// <summary>
        /// 算法参数值显示转换
        /// </summary>
        /// <returns>显示值</returns>
        public abstract string ConvertToDisplayValue();

        /// <summary>
        /// 拷贝
        /// </summary>
        /// <returns>拷贝对象</returns>
        public BaseAlgoParam Copy()
        {
            // Activator.CreateInstance needs a public parameterless constructor on the runtime
            // type, and that constructor runs before the copying. For example, DateAlgoParam's
            // constructor sets the current date and EnumAlgoParam's subscribes its handler, and
            // then the copied members overwrite what was set. TypeString is assigned before
            // StringValue, so EnumAlgoParam's choice list is rebuilt before the value is copied.
            // Tag is copied as a reference.
            object target = Activator.CreateInstance(this.GetType());
            // The new object has this object's own runtime type, which derives from BaseAlgoParam.
            // So this test holds whenever CreateInstance returns normally.
            if (target is BaseAlgoParam)
            {
                (target as BaseAlgoParam).AlgoId = this.AlgoId;
                (target as BaseAlgoParam).ParamName = this.ParamName;
                (target as BaseAlgoParam).Index = this.Index;
                (target as BaseAlgoParam).TypeString = this.TypeString;
                (target as BaseAlgoParam).DefaultVal = this.DefaultVal;
                (target as BaseAlgoParam).StringValue = this.StringValue;
                (target as BaseAlgoParam).StdName = this.StdName;
                (target as BaseAlgoParam).DisplayName = this.DisplayName;
                (target as BaseAlgoParam).Remark = this.Remark;
                (target as BaseAlgoParam).Tag = this.Tag;
                (target as BaseAlgoParam).IsOut = this.IsOut;
                (target as BaseAlgoParam).InOutFlag = this.InOutFlag;
                return target as BaseAlgoParam;
            }
            else
            {
                return null;
            }
        }
    }
}
