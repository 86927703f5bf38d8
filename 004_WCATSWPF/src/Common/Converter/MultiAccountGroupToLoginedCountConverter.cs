/*
 * Counts the logged-in accounts in a grouped collection view. The first of exactly two bound
 * values must be a CollectionViewGroup, and the second value is never read. The result is the
 * number of the group's items whose IsAccountValide is true, returned as a string rather than an
 * int.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WCATSWPF.DataModel;

namespace WCATSWPF.Common.Converter
{
    class MultiAccountGroupToLoginedCountConverter: IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string strCount = "0";
            if (values != null && values.Count() == 2)
            {
                if (values[0] is CollectionViewGroup)
                {
                    var group = values[0] as CollectionViewGroup;
                    if (group != null)
                    {
                        int loginCount = 0;
                        foreach (var item in group.Items)
                        {
                            // Every item in the group must be a ModelAccount. Any other item makes
                            // the as-cast null, and reading the property on it throws a
                            // NullReferenceException.
                            if ((item as ModelAccount).IsAccountValide) loginCount++;
                        }
                        strCount = loginCount.ToString();
                    }
                    // Every input that fails a check returns "0", so the bound text shows zero
                    // rather than staying blank.
                    return strCount;
                }
                return strCount;
            }
            return strCount;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiAccountGroupToLoginedCountConverter");
        }
    }
}
