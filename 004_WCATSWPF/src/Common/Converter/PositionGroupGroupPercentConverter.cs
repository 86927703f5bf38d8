/*
 * Computes what share of a PositionGroupGroup's market value belongs to one named child group. The
 * group and the child's display name come from a multi-binding. The result is a plain fraction,
 * not a percentage.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// Position Group Group 占比转换器.
    /// 有两个参数：第一个是Position Group Group，第二个是Position Group 的名字
    /// 当前的Position Group Group 里面根据名字计算出其下的Position Group的占比
    /// </summary>
    public class PositionGroupGroupPercentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two bound values are required; any other count returns null.
            if (values == null || values.Length != 2) return null;

            if (values[0] is PositionGroupGroup && values[1] is string)
            {
                string groupName = (string)values[1];
                var positionGroupGroup = (PositionGroupGroup)values[0];

                if (positionGroupGroup == null) return null;

                // The child search and both market-value reads run under the lock returned by
                // GetCollectionSyncLock, as one step relative to other holders of that lock.
                lock (positionGroupGroup.GetCollectionSyncLock())
                {
                    var positionGroupResult = positionGroupGroup.Groups.FirstOrDefault(x => x.DisplayName == groupName);
                    // A zero total is skipped so the division cannot be by zero, and a missing
                    // name also falls through to null. For example, a child worth 250 in a total
                    // of 1000 returns 0.25.
                    if (positionGroupResult != null
                        && positionGroupGroup.MarketValue != 0)
                    {
                        return positionGroupResult.MarketValue / positionGroupGroup.MarketValue;
                    }
                }
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("PositionGroupGroupPercentConverter");
        }
    }
}
