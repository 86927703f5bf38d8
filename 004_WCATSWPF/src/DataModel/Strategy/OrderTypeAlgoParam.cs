namespace WCATSWPF.DataModel.Strategy
{
    /// <summary>
    /// An algo parameter holding an order type code: every code is accepted and the text passes
    /// through unchanged in both directions.
    /// </summary>
    public class OrderTypeAlgoParam : BaseAlgoParam
    {
        public override bool IsStringValueValide(string stringValue)
        {
            return true;
        }

        public override object Convert()
        {
            return this.StringValue;
        }

        public override string ConvertBack(object value)
        {
            return value?.ToString();
        }

        public override string ConvertToDisplayValue()
        {
            return this.StringValue;
        }
    }
}
