/*
 * Maps a PortfolioImportType value to the localized label for that import method, for one-way
 * binding. Each of the four known members has its own resource key, and any other member yields an
 * empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Res = System.ResourcesHelper;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// 投资组合导入方式和文本转换器
    /// </summary>
    public class PortfolioImportTypeToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed straight to the enum, so a null or differently typed value
            // throws here instead of reaching the default branch.
            switch ((PortfolioImportType)value)
            {
                case PortfolioImportType.ImportFromFileNormal:
                    return Res.GetResource("Res_FileImportCombination");
                case PortfolioImportType.ImportFromAccountPosition:
                    return Res.GetResource("Res_AccountPortfolio"); // 账户投资组合
                case PortfolioImportType.ImportFromAccountZeroPosition:
                    return Res.GetResource("Res_AccountOddLots");  //账户零股组合
                case PortfolioImportType.ImportFromSpecificAmtFile:
                    return Res.GetResource("Res_BuyingPortfolioWithSpecifiedAmount");  //买指定金额组合
                default:
                    return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
