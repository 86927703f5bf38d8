/*
 * Float algo parameter whose display format and spin step are recomputed by IncrementValueProvider
 * whenever StringValue changes. The constructor subscribes the instance to its own
 * PropertyChanged, so each StringValue notification runs RefreshIncrementValue. That method writes
 * FormatType and IncrementValue, and each write raises its own notification. The provider has to
 * be assigned before edits for this to take effect; until then the N3 and 0.001 defaults stay.
 * ConvertBack later reads the digit count back out of FormatType.
 */
using System;
using System.Globalization;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.DataModel.Strategy
{
    public class FloatAlgoParam : BaseAlgoParam
    {
        public static readonly int    DefaultTick            = 3;
        public static readonly string DefaultFormatString    = "N3";
        public static readonly string DefaultIncrement       = "0.001";
        public                 Func<double, double>IncrementValueProvider { get; set; }
        public FloatAlgoParam()
        {
            this.PropertyChanged += FloatAlgoParam_PropertyChanged;
        }
        
        private void FloatAlgoParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(StringValue)) {
                RefreshIncrementValue();
            }
        }

        // 格式化、幅度等刷新, 参数： StringValue的值， 返回： 格式化模式， 幅度
        public void RefreshIncrementValue()
        {
            if (IncrementValueProvider == null)
                return;
            // StringValue is parsed with double.NaN passed as the default, and the provider maps
            // the current value to a step.
            var increment = IncrementValueProvider(StringValue.ToDouble(double.NaN));
            //增幅和格式配置无效, 则用默认值
            if (increment.IsNaNOrInfinityDouble() || increment <= 0) {
                FormatType           = DefaultFormatString;
                IncrementValue       = DefaultIncrement;
                return;
            }
            // If the provider returns 0.05 and the helper reports 2 places, FormatType becomes
            // "N2" and IncrementValue becomes "0.05". The step is written with the invariant
            // culture, so its separator is always a dot.
            var decimalPlaces = increment.GetDoubleDecimalPlaces();
            FormatType = $"N{decimalPlaces}";
            IncrementValue = increment.ToString($"F{decimalPlaces}", CultureInfo.InvariantCulture);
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
           // Rounds to the digit count after the 'N' in FormatType, so with "N3" the value 1.23456
           // becomes 1.235.
           return  Math.Round(value.ToString().ToDouble(), int.Parse(FormatType.Split('N')[1])).ToString();

        }

        public override string ConvertToDisplayValue()
        {
            return StringValue;
        }
    }
}
