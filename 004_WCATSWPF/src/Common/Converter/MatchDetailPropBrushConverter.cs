/*
 * Colours a match detail by its side flag: "B" gets the up brush, any other non-empty string gets
 * the down brush, and null, empty or non-string values get the neutral equal brush.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;

namespace WCATSWPF.Common.Converter
{
    class MatchDetailPropBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string prop = value as string;
            if (!string.IsNullOrEmpty(prop))
            {
                // The comparison is exact and case-sensitive, so "b" or " B" is coloured with the
                // down brush.
                if (prop == "B")
                {
                    return Application.Current.Resources["_upbrush"] as Brush;
                }
                else
                {
                    return Application.Current.Resources["_downbrush"] as Brush;
                }
            }
            return Application.Current.Resources["_equalbrush"] as Brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("MatchDetailPropBrushConverter");
        }
    }
}
