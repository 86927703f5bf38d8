/*
 * Number box for double values: it adds and subtracts the increment directly and defaults to a
 * step of 1 with no finite limit. It reads text in the current culture and allows a decimal point,
 * an exponent and group separators, so en-US "1,234.5" and "1e3" both parse.
 */
using System.Globalization;
using System.Windows;

namespace DordeRo.Controls
{
    public class DoubleUpDown : UpDownBase<double>
    {
        static DoubleUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DoubleUpDown), new FrameworkPropertyMetadata(typeof(DoubleUpDown)));
            UpdateMetadata(typeof(DoubleUpDown), 1d, double.NegativeInfinity, double.PositiveInfinity);
        }

        protected override double Add(double value, double increment)
        {
            return value + increment;
        }

        protected override double Subtract(double value, double increment)
        {
            return value - increment;
        }

        protected override bool TryParse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out value);
        }
    }
}
