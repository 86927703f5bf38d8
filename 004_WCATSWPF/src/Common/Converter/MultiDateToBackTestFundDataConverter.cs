/*
 * Finds the backtest fund record for a given date. The binding supplies a DateTime and a
 * ResultParameter, in that order, and the converter searches the result's Funds for an entry whose
 * Date equals that DateTime. It returns null when the inputs do not match or when Funds is null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;

namespace WCATSWPF.Common.Converter
{
    public class MultiDateToBackTestFundDataConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2 )
            {
                // The date is held as a nullable, so the lambda below compares each Date against a
                // DateTime?.
                DateTime? obj = default(DateTime?);
                if (values[0] is DateTime && values[1] is ResultParameter)
                {
                    obj = (DateTime)values[0];
                    ResultParameter paramResultData = (ResultParameter)values[1];
                    if (paramResultData.Funds != null)
                    {
                        // When several records share the date only the first is returned. When
                        // none match, FirstOrDefault gives the element type's default.
                        return paramResultData.Funds.FirstOrDefault(x => x.Date == obj);
                    }
                }
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiDateToBackTestFundDataConverter");
        }
    }
}
