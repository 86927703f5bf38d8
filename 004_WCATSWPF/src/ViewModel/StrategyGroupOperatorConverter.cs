/*
 * Packs a string choice and a sequence of all values from a multi-binding into one two-element
 * array, in that order. Any other input gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WCATSWPF.ViewModel
{
    public class StrategyGroupOperatorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length == 2
                && values[0] is string
                && values[1] is System.Collections.Generic.IEnumerable<object>)
            {
                string choiseValue = (string)values[0];
                var allValue = (System.Collections.Generic.IEnumerable<object>)values[1];

                return new object[] { choiseValue, allValue };
            }

            return null;
        }

        /// <summary>
        /// Conversion back to the sources is not supported and yields null.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
