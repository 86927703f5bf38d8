/*
 * Turns a symbol and a PortfolioViewModel into a star image for binding. The favorite icon is used
 * when a component in the portfolio has that exact symbol, and the not-favorite icon otherwise.
 * Null comes back when the two inputs are missing or of other types.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.Common.Converter
{
    public class SymbolToIsInPortfolioConverter : IMultiValueConverter
    {
        /// <summary>
        /// 1.Symbol
        /// 2.Portfolio
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length == 2 && values[0] is string && values[1] is PortfolioViewModel)
            {
                string symbol = (string) values[0];
                PortfolioViewModel model = (PortfolioViewModel) values[1];

                string path = "";

                bool has = false;
                // A null component list counts as not in the portfolio, so the not-favorite image
                // is shown.
                if(model.Componets!=null)
                {
                    foreach (IPortfolioComponet componet in model.Componets)
                    {
                        // String == is ordinal and case-sensitive, so symbols that differ only in
                        // case do not match.
                        if (componet.Symbol == symbol)
                        {
                            has = true; 
                            break;
                        }
                    }
                }

                if (has)
                    path = "/WCATSWPF;component/Image/favorite.png";
                else
                    path = "/WCATSWPF;component/Image/notfavorite.png";

                // A new BitmapImage is built on every conversion. The relative path points to a
                // resource inside the WCATSWPF assembly, and UriSource has to be set between
                // BeginInit and EndInit.
                BitmapImage img = new BitmapImage();
                img.BeginInit();
                img.UriSource = new System.Uri(path, System.UriKind.Relative);
                img.EndInit();

                return img;
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
