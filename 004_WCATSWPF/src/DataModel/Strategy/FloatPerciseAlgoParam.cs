/*
 * Float algo parameter whose display precision, step and unit come from TypeString rather than
 * from the value. The constructor subscribes the instance to its own PropertyChanged. Setting
 * TypeString therefore parses it and sets FormatType, IncrementValue and UnitText, each raising
 * its own notification. Text without exactly one ':' is ignored, which leaves the previous or
 * default N2, 1 and empty-unit values in place. ConvertBack rounds using the digit count stored in
 * FormatType.
 */
using System;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.DataModel.Strategy
{
    /// <summary>
    /// 带小数精度的浮点数算法参数
    /// 算法配置的typestring格式：FLOA_PRECISION:{精度：增幅值},{单位}（精度表示位数，负数表示以10表示步长，例如-1表示增幅10，-2表示增幅100）
    /// 多个配置之间，以换行（\n）分割。
    /// 例如：FLOAT_PRECISION:4,股
    /// FLOAT_PRECISION:2,股
    /// FLOAT_PRECISION:-1,元
    /// </summary>
    public class FloatPerciseAlgoParam : BaseAlgoParam
    {
        public static readonly int    DefaultTick            = 2;
        public static readonly string DefaultFormatString    = "N2";
        public static readonly string DefaultIncrement       = "1";
        public FloatPerciseAlgoParam()
        {
            this.PropertyChanged += FloatPerciseAlgoParam_PropertyChanged;
        }
        
        private void FloatPerciseAlgoParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if(e.PropertyName == nameof(TypeString))
                {
                    if (TypeString.IsNullOrEmptyOrWhiteSpace()) return;
                    // Exactly two parts are needed. With "FLOAT_PRECISION:4,股" they are the tag
                    // and "4,股"; the tag text itself is not checked.
                    var strs = TypeString.Split(':');
                    if(strs != null && strs.Length != 2) return;

                    var valuePair = strs[1].Split(',');
                    if (valuePair.Length < 1) return;
                    // -1 is passed as ToInt's default. Tick 4 gives FormatType "N4" and
                    // IncrementValue 1/10^4 = "0.0001". Tick -1 gives "N0" and 10^1 = "10", so a
                    // negative tick steps in powers of ten with no decimals.
                    var tick      = valuePair[0].ToInt(-1);
                    FormatType = tick >= 0 ? "N" + valuePair[0] : "N0";
                    if (tick >= 0)
                        IncrementValue = (1.0m / (decimal)Math.Pow(10, tick)).ToString();
                    else
                        IncrementValue = ((decimal)Math.Pow(10, Math.Abs(tick))).ToString();
                    // The unit is optional; a string with no comma keeps the previous UnitText.
                    if (valuePair.Length >= 2)
                    {
                        UnitText = valuePair[1];
                    }
                   
                }
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                // Only CATSBizException is logged; other exceptions from parsing propagate to the
                // code that raised PropertyChanged.
                WHelper.AppendEventLog(LogLevel.Error, $"parse {nameof(FloatPerciseAlgoParam)} exception: {ex}");
            }
        }

        private string mFormatType = DefaultFormatString;
        public string FormatType
        {
            get => this.mFormatType;
            set
            {
                    this.mFormatType = value;
                    this.OnPropertyChanged( nameof(FormatType));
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
           
            return string.IsNullOrEmpty(stringValue) || stringValue.IsDouble();

        }


        public override object Convert()
        {
            if (StringValue.IsNullOrEmptyOrWhiteSpace()) return StringValue;
            return StringValue.ToDouble(0d);


        }

        public override string ConvertBack(object value)
        {
           // Digits come from FormatType, so after "N4" a value of 2.123456 is returned as the
           // text 2.1235.
           return  Math.Round(value.ToString().ToDouble(), int.Parse(FormatType.Split('N')[1])).ToString();

        }

        public override string ConvertToDisplayValue()
        {
            return StringValue;
        }
    }
}
