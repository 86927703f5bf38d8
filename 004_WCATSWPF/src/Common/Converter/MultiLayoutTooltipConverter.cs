/*
 * Chooses the tooltip text for a layout panel's toggle from its side and a bool flag. For Left,
 * Right, Top and Bottom, a set flag selects a stow or fold-up resource key and a clear flag
 * selects an expand key. The chosen key is resolved through ResourcesHelper.GetResource. Null
 * comes back for a wrong count or types, or for a location that matches none of the four.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace WCATSWPF.Common.Converter
{
    public class MultiLayoutTooltipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                if (values[0] is LayoutLocation && values[1] is bool)
                {
                    
                    var location = (LayoutLocation)values[0];
                    var backFrm = (bool)values[1];
                    // Each branch returns at once, so the set-flag key is used only when the flag
                    // is true. For example, Top with true gives Res_FoldUpTheTop, and Top with
                    // false gives Res_ExpandTop.
                    if (location == LayoutLocation.Left)
                    {
                        if (backFrm)
                        {
                            return ResourcesHelper.GetResource("Res_StowTheLeftSide");
                        }
                        return ResourcesHelper.GetResource("Res_ExpandLeft");
                    }
                    else if (location == LayoutLocation.Right)
                    {
                        if (backFrm)
                        {
                            return ResourcesHelper.GetResource("Res_StowTheRightSide");
                        }
                        return ResourcesHelper.GetResource("Res_ExpandTheRightSide");
                    }
                    else if (location == LayoutLocation.Top)
                    {
                        if (backFrm)
                        {
                            return ResourcesHelper.GetResource("Res_FoldUpTheTop");
                        }
                        return ResourcesHelper.GetResource("Res_ExpandTop");
                    }
                    else if (location == LayoutLocation.Bottom)
                    {
                        if (backFrm)
                        {
                            return ResourcesHelper.GetResource("Res_FoldUpTheBottom");
                        }
                        return ResourcesHelper.GetResource("Res_ExpandTheBottom");
                    }
                }
            }
            // Reached for mismatched inputs and for any location outside the four tested.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiLayoutImageRotateAngleConverter");
        }
    }
}
