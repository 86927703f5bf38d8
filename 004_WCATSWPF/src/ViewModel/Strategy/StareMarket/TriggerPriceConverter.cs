/*
 * A one-way multi-binding converter that computes a trigger price. values[0] is a price and
 * values[1] is a BuyInstance. The converter finds the cost-dilution rule of the instance's parent
 * that matches its InstanceId and scales the price by that rule's spread percent.
 */
using CATSBizManager_CSharp;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class TriggerPriceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var price = values[0] as double?;
                var ins = values[1] as BuyInstance;
                if (price != null && ins != null)
                {
                    // First throws when no rule matches. That exception, a null Parent or too few
                    // values lands in the empty catch, so the binding gets DoNothing.
                    var rule = ins.Parent.Param.CostDilutionEntry.Rules.First(p1 => p1.InstanceID == ins.InstanceId);
                    // A price of 10 with a TriggerSpread of 5 gives 10 × 1.05 = 10.5.
                    return price.Value * (1 + rule.TriggerSpread / 100);
                }
            }
            catch (Exception ex) { }
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
