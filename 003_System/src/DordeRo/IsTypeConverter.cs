/*
 * Binding converter that yields true when the bound value's runtime type is assignable to the Type
 * passed as converter parameter; for example, a Button value with parameter typeof(Control) gives
 * true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DordeRo
{
    public class IsTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null value, or a parameter that is not a Type, throws here and ends in
                // Binding.DoNothing, so the target keeps its current value.
                return ((Type)parameter).IsAssignableFrom(value.GetType());
            }
            catch (Exception)
            {
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
