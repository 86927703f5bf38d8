/*
 * Whole-number algo parameter: blank text is kept as is, and other text must be a long and is
 * converted to one.
 */
namespace WCATSWPF.DataModel.Strategy
{
    public class IntegerAlgoParam : BaseAlgoParam
    {
        public override bool IsStringValueValide(string stringValue)
        {
            return string.IsNullOrEmpty(stringValue) || stringValue.IsLong();
        }

        public override object Convert()
        {
            if (this.StringValue.IsNullOrEmptyOrWhiteSpace()) return this.StringValue;
            return this.StringValue.ToLong(0L);
        }

        public override string ConvertBack(object value)
        {
            if (value == null) return null;
            return value.ToString();
        }

        public override string ConvertToDisplayValue()
        {
            if (this.StringValue.IsNullOrEmptyOrWhiteSpace()) return this.StringValue;
            // long.Parse expects text that has passed IsStringValueValide. "1234567" is shown as
            // "1,234,567", using the current culture's group separator.
            return long.Parse(this.StringValue).ToString("n0");
        }
    }
}
