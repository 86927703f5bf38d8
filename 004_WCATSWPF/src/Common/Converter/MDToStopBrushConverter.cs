/*
 * Picks a brush for a market data row from its stop flags. IsStop, IsUpStop and IsDownStop are
 * tested in that order, and each maps to a brush looked up by key in the application resources. A
 * fourth key is the fallback. ConvertBack throws, so this converter works only in one-way
 * bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using WCATSWPF.ViewModel;

namespace WCATSWPF.Common.Converter
{
    public class MDToStopBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is CommonMDViewModel mdvm)
            {
                // IsStop is tested first, so it wins when several flags are set at once.
                if (mdvm.IsStop)
                {
                    return System.Windows.Application.Current.Resources["_fgextralighbrush"] as Brush;
                }
                else if (mdvm.IsUpStop)
                {
                    return System.Windows.Application.Current.Resources["_upbrush"] as Brush;
                }
                else if (mdvm.IsDownStop)
                {
                    return System.Windows.Application.Current.Resources["_downbrush"] as Brush;
                }
            }
            // Reached when the value is not a CommonMDViewModel, including null, and also when
            // none of the three flags is set.
            return System.Windows.Application.Current.Resources["_equalbrush"] as Brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MDToStopBrushConverter");
        }

    }
}
