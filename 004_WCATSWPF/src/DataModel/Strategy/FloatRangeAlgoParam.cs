/*
 * Float algo parameter bounded by a minimum and a maximum, with precision, step and unit read from
 * TypeString. The constructor subscribes the instance to its own PropertyChanged. Setting
 * TypeString parses the range first and then the precision and unit, and each setter raises its
 * own notification. IsStringValueValide checks input against the parsed bounds, and ConvertBack
 * rounds using the digit count held in FormatType. Until a TypeString is parsed, the bounds are 0
 * to 100 with N2 and a step of 1.
 */
using System;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.DataModel.Strategy
{
    /// <summary>
    /// 浮点数范围算法参数
    /// 算法配置的typestring格式："FLOAT_RANGE:{最小值}_{最大值},{精度},{单位}"  示例："FLOAT_RANGE:0_100,8,sec"
    /// </summary>
    public class FloatRangeAlgoParam : BaseAlgoParam
    {
        public static readonly int    DefaultTick            = 2;
        public static readonly string DefaultFormatString    = "N2";
        public static readonly string DefaultIncrement       = "1";
        public FloatRangeAlgoParam()
        {
            this.PropertyChanged += FloatRangeAlgoParam_PropertyChanged;
        }
        
        private void FloatRangeAlgoParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if(e.PropertyName == nameof(TypeString))
                {
                    if (TypeString.IsNullOrEmptyOrWhiteSpace()) return;
                    var strs = TypeString.Split(':');
                    // The text must split into exactly two parts on ':'; otherwise nothing is
                    // changed.
                    if(strs != null && strs.Length != 2) return;

                    var valuePair = strs[1].Split(',');
                    if (valuePair.Length < 1) return;

                    // The range is the text before the first comma, split on '_'. "0_100" gives 0
                    // and 100, while an empty side such as "_100" leaves that end open as
                    // double.MinValue or double.MaxValue.
                    var minAndMax = valuePair[0].Split('_');
                    if(minAndMax.Length != 2) return;
                    if (minAndMax[0].IsNullOrEmptyOrWhiteSpace())
                    {
                        MinimumValue = double.MinValue;
                    }
                    else
                    {
                        MinimumValue = minAndMax[0].ToDouble();
                    }

                    if (minAndMax[1].IsNullOrEmptyOrWhiteSpace())
                    {
                        MaximumValue = double.MaxValue;
                    }
                    else
                    {
                        MaximumValue = minAndMax[1].ToDouble();
                    }
                    
                    // Without a precision part the bounds are kept, but format, step and unit stay
                    // as they were.
                    if (valuePair.Length < 2) return;

                    // For "FLOAT_RANGE:0_100,8,sec" the tick is 8, giving "N8" and a step of
                    // 0.00000001. A negative tick such as -2 gives "N0" and a step of 100.
                    var tick      = valuePair[1].ToInt(-1);
                    FormatType = tick >= 0 ? "N" + valuePair[1] : "N0";
                    if (tick >= 0)
                        IncrementValue = (1.0m / (decimal)Math.Pow(10, tick)).ToString();
                    else
                        IncrementValue = ((decimal)Math.Pow(10, Math.Abs(tick))).ToString();
                    if (valuePair.Length == 3)// ==3 means include units
                    {
                        UnitText = valuePair[2];
                    }
                   
                }
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                // Only CATSBizException is logged; other exceptions propagate to whoever raised
                // PropertyChanged.
                WHelper.AppendEventLog(LogLevel.Error, $"parse {nameof(FloatRangeAlgoParam)} exception: {ex}");
            }
        }

        private string mFormatType = DefaultFormatString;
        public string FormatType
        {
            get => this.mFormatType;
            set
            {
                this.mFormatType = value;
                this.OnPropertyChanged(nameof(FormatType));
            }
        }


        private string mIncrementValue = DefaultIncrement;
        public string IncrementValue
        {
            get => this.mIncrementValue;
            set
            {
                this.mIncrementValue = value;
                this.OnPropertyChanged( nameof(IncrementValue));
            }
        }
        
        /// <summary>
        /// The bounds default to 0 and 100 until a TypeString supplies them, and both are inclusive
        /// in IsStringValueValide.
        /// </summary>
        private double mMinimumValue = 0;
        public double MinimumValue
        {
            get => this.mMinimumValue;
            set
            {
                    this.mMinimumValue = value;
                this.OnPropertyChanged( nameof(MinimumValue));
            }
        }
        
        private double mMaximumValue = 100;
        public double MaximumValue
        {
            get => this.mMaximumValue;
            set
            {
                    this.mMaximumValue = value;
                this.OnPropertyChanged( nameof(MaximumValue));
            }
        }
        // units
        private string mUnitText = string.Empty;
        public string UnitText
        {
            get => this.mUnitText;
            set
            {
                    this.mUnitText = value;
                this.OnPropertyChanged( nameof(UnitText));
            }
        }


        public override bool IsStringValueValide(string stringValue)
        {
            // Blank input and a parsed NaN are accepted without a range check. Other numbers must
            // lie within the inclusive bounds, so with 0_100 the text "100" passes and "100.5"
            // fails.
            if (stringValue.IsNullOrEmptyOrWhiteSpace())
                return true;
            if (!stringValue.IsDouble())
                return false;
            var d = stringValue.ToDouble();
            if(double.IsNaN(d))
                return true;
            return d >= MinimumValue && d <= MaximumValue;

        }


        public override object Convert()
        {
            if (StringValue.IsNullOrEmptyOrWhiteSpace()) return StringValue;
            return StringValue.ToDouble(0d);


        }

        public override string ConvertBack(object value)
        {
           // Null, NaN and infinity become empty text. Anything else is rounded to the digits
           // after 'N' in FormatType, so 3.14159 under "N2" returns the text 3.14.
           if(value == null)
               return string.Empty;
           var doubleValue = value.ToString().ToDouble();
           if(double.IsNaN(doubleValue)||double.IsInfinity(doubleValue))
               return string.Empty;
           return  Math.Round(doubleValue, int.Parse(FormatType.Split('N')[1])).ToString();

        }

        public override string ConvertToDisplayValue()
        {
            return StringValue;
        }
    }
}
