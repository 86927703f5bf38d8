/*
 * Number box for int values, defaulting to a step of 1 over the full int range. Text is read in
 * the current culture with sign and group separators: en-US "1,234" gives 1234, while "12.5" or a
 * number beyond int fails to parse and the old value comes back.
 */
using System.Globalization;
using System.Windows;

namespace DordeRo.Controls
{
    public class IntegerUpDown : UpDownBase<int>
    {
        static IntegerUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IntegerUpDown), new FrameworkPropertyMetadata(typeof(IntegerUpDown)));
            UpdateMetadata(typeof(IntegerUpDown), 1, int.MinValue, int.MaxValue);
        }

        protected override int Add(int value, int increment)
        {
            return value + increment;
        }

        protected override int Subtract(int value, int increment)
        {
            return value - increment;
        }

        protected override bool TryParse(string text, out int value)
        {
            return int.TryParse(text, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out value);
        }
    }
}
