/*
 * Picks the DataTemplate that shows a back-test result category. The bound category string is
 * mapped through a fixed table to a template resource name, and that template is then fetched from
 * the application resources. Binding is one-way only, because ConvertBack throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Media3D;
namespace WCATSWPF.Common.Converter
{
    public class BackTestResultCategoryToDataTemplateConverter : IValueConverter
    {
        /// <summary>
        /// category做key，resource里的template做value
        /// </summary>
        private static Dictionary<string, string> _ResultCategoryTextList = new Dictionary<string, string>()
        {
            { "Res_StrategyOverview","_ReturnChartDataTempalte"},
            { "Res_WarehouseTransferRecord",""},
            { "Res_PositionRecord","_PositionsDateTemplate"},
            { "Res_EarningRate",""},
            { "Res_Alpha",""},
            { "Res_Beta",""},
            { "Res_SharpeRatio",""},
            { "Res_YieldVolatility",""},
            { "Res_InformationRatio",""},
            { "Res_MaximumWithdrawal",""},
    };
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string res = value as string;
            // A null, empty or non-string value fails this test as well, so the element gets no
            // template from this converter.
            if(!string.IsNullOrEmpty(res) && _ResultCategoryTextList.ContainsKey(res))
            {
                // The cast throws if the named resource exists but is not a DataTemplate, so the
                // key must point at a template in Application.Current.Resources by the time the
                // binding runs.
                return (DataTemplate)Application.Current.Resources[_ResultCategoryTextList[res]];
            } 
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
