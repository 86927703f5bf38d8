/*
 * Builds a group header from a CollectionViewGroup of pair-trading instances. It takes the first
 * instance whose trade side WHelper.IsBuyTradeSide accepts and returns that instance's pair id. A
 * group with no buy-side instance, or one with missing params, yields null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.PairTrading3;

namespace WCATSWPF.Common.Converter
{
    public class PairTrading3GroupConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a CollectionViewGroup whose items are all
            // PairTrading3InstanceViewModel; the direct cast and Cast throw otherwise.
            var viewGroup = (System.Windows.Data.CollectionViewGroup)value;
            var itemsBuy = viewGroup.Items.Cast<PairTrading3InstanceViewModel>().Where(x => WHelper.IsBuyTradeSide(x.Param?.TradeSide)).FirstOrDefault();
            return itemsBuy?.Param?.PairId;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("PairTrading3GroupConverter");
        }
    }
}
