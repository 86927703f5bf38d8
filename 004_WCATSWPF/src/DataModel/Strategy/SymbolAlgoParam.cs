/*
 * Symbol algo parameter that keeps the text unchanged; any non-null string is valid, including an
 * empty one.
 */
namespace WCATSWPF.DataModel.Strategy
{
    public class SymbolAlgoParam : BaseAlgoParam
    {
        public override bool IsStringValueValide(string stringValue)
        {
            return !(stringValue is null);
        }

        public override object Convert()
        {
            return this.StringValue;
        }

        public override string ConvertBack(object value)
        {
            // Requires a non-null value, because ToString is called on it directly.
            return value.ToString();
        }

        public override string ConvertToDisplayValue()
        {
            return this.StringValue;
        }
    }
}
