/*
 * Number box for long values, defaulting to a step of 1 over the full long range. It parses like
 * the int box, with sign and group separators in the current culture; text without a valid whole
 * number in range leaves the previous value shown.
 */
using System.Globalization;
using System.Windows;

namespace DordeRo.Controls
{
    public class LongUpDown : UpDownBase<long>
    {
        static LongUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LongUpDown), new FrameworkPropertyMetadata(typeof(LongUpDown)));
            UpdateMetadata(typeof(LongUpDown), 1L, long.MinValue, long.MaxValue);
        }

        protected override long Add(long value, long increment)
        {
            return value + increment;
        }

        protected override long Subtract(long value, long increment)
        {
            return value - increment;
        }

        protected override bool TryParse(string text, out long value)
        {
            return long.TryParse(text, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out value);
        }
    }
}
