/*
 * Converts a bound list of Result items to the sum of their Amt values for display. It is one-way
 * only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using static WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS.BuyNS.InstanceSession;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS.BuyNS;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public class ResultTotalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Binding.DoNothing;

            try
            {
                // A value that is not an IList<Result> becomes null through the as cast, so Sum
                // throws and the catch returns DoNothing. Amounts of 100 and 250.5 give 350.5.
                return (value as IList<Result>).Sum(p => p.Amt);
            }
            catch (Exception)
            {
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is display-only, so converting back is refused.
            throw new NotSupportedException();
        }
    }
}
