/*
 * Builds a begin-end range text for a trade service from three strings: begin time, end time and a
 * date flag. The value "0" on either side means no limit, and when both sides are "0" they
 * collapse into a single no-limit text. A flag of "1" formats the set ends as yyyy/MM/dd dates
 * through the two-argument WHelper.ToDateTime. Any other flag formats them as HH:mm:ss times
 * through the one-argument overload.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace WCATSWPF.Common.Converter
{
    public class TradeSvcDateTimeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 3)
            {
                string beginTime = values[0] as string;
                string endTime = values[1] as string;
                string dateFlag = values[2] as string;

                string tempBeginTime = "";
                string tempEndTime = "";

                // A "0" side keeps the no-limit text and is skipped by the formatting below. For
                // example, begin "0" with a set end gives the no-limit text, then "-", then the
                // formatted end.
                if (beginTime == "0")
                    tempBeginTime = ResourcesHelper.GetResource("Res_NoLimit");

                if (endTime == "0")
                    tempEndTime = ResourcesHelper.GetResource("Res_NoLimit");

                if (beginTime == "0" && endTime == "0")
                    return ResourcesHelper.GetResource("Res_NoLimit");

                if (dateFlag == "1")
                {
                    if (beginTime != "0")
                        tempBeginTime = WCATSWPF.Helper.WHelper.ToDateTime("1", beginTime).ToString("yyyy/MM/dd");

                    if (endTime != "0")
                        tempEndTime = WCATSWPF.Helper.WHelper.ToDateTime("1", endTime).ToString("yyyy/MM/dd");
                }
                else
                {
                    if (beginTime != "0")
                        tempBeginTime = WCATSWPF.Helper.WHelper.ToDateTime(beginTime).ToString("HH:mm:ss");

                    if (endTime != "0")
                        tempEndTime = WCATSWPF.Helper.WHelper.ToDateTime(endTime).ToString("HH:mm:ss");
                }

                return tempBeginTime + "-" + tempEndTime;
            }
            // Null is returned unless exactly three values are bound.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(TradeSvcDateTimeConverter));
        }
    }
}
