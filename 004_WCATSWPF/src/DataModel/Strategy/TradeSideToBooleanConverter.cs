/*
 * WPF converter that maps a trade side code to a boolean for binding: "1" is true and "2" is
 * false.
 */
using System;
using System.Globalization;
using System.Windows.Data;


namespace WCATSWPF.DataModel.Strategy
{
    public class TradeSideToBooleanConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value.ToString())
            {
                case "1":
                    return true;
                case "2":
                    return false;
                // Any other code, including empty text, also maps to true, so a round trip through
                // ConvertBack turns it into "1".
                default:
                    return true;
            }

        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            
            if ((bool)(value))
            {
                return "1";
            }
            else
            {
                return "2";
            }



        }

    }
}
