/*
 * Binding converter that passes the bound value to HintProxyFabric.Get as a Control and returns
 * its result, so a value of any other type arrives there as null. A single shared instance is
 * reachable through Instance, created lazily on first use.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using DordeRo.Controls;

namespace DordeRo
{
    public class HintProxyFabricConverter : IValueConverter
    {
        private static readonly Lazy<HintProxyFabricConverter> _instance = new Lazy<HintProxyFabricConverter>();
        public static HintProxyFabricConverter Instance => _instance.Value;

        public object  Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return HintProxyFabric.Get(value as Control);
        }

        public object  ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
