/*
 * A MultiBinding that acts as its own converter: it takes the bound value at the index given by
 * the converter parameter and divides it by the number of bound values. Example: values 3, 6 and 9
 * with parameter 1 give 6 / 3 = 2.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace WCATSWPF.Common.Extensions {
    public class PercentageInFixedBufferMultiBinding: MultiBinding, IMultiValueConverter {


        public PercentageInFixedBufferMultiBinding(int path, int count, int offset) {

        }


        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (values == null) {
                return Binding.DoNothing;
            }

            try {
                // The parameter must be a boxed int; a string such as "1" from XAML fails the
                // cast, and that failure, an out-of-range index or a non-numeric value all return
                // Binding.DoNothing.
                int currentIndex = (int)parameter;

                double[] nums = values.Select(System.Convert.ToDouble).ToArray();

                return (nums[currentIndex]) / (nums.Length);
            } catch(Exception) {
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
            throw new System.NotImplementedException();
        }
    }
}
