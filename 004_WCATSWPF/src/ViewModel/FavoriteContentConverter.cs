/*
 * Turns a product symbol and a list of favorite symbols from a multi-binding into an image. When
 * both values have the expected types, it loads one of two packaged images depending on whether
 * the list contains the symbol; any other input gives null.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace WCATSWPF.ViewModel
{
    public class FavoriteContentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length == 2
                && values[0] is string
                && values[1] is IList<string>)
            {
                string strProductNewSymbol = (string)values[0];
                IList<string> favoriteSymbols = (IList<string>)values[1];

                string strImageResource = "";
                if (favoriteSymbols.Contains(strProductNewSymbol))
                {
                    strImageResource = "/WCATSWPF;component/Image/favorite.png";
                }
                else
                {
                    strImageResource = "/WCATSWPF;component/Image/notfavorite.png";
                }

                var image = new BitmapImage();
                image.BeginInit();
                // The path is a relative pack URI into this assembly's resources. BeginInit and
                // EndInit bracket the setup so that UriSource is set before the image loads.
                image.UriSource = new Uri(strImageResource, UriKind.Relative);
                image.EndInit();
                return image;
            }

            return null;
        }

        /// <summary>
        /// Only the one-way direction is supported; nothing is written back to the sources.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
