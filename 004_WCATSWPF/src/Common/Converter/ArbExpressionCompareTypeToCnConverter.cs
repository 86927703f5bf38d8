/*
 * Maps an arbitrage expression comparison type to its operator symbol for display: GT to ">", GE
 * to ">=", LS to "<" and LE to "<=". Enum members outside the table, and any value that is not
 * this enum, are returned as they came in, so the binding shows the original value's text. The
 * conversion is one-way, and ConvertBack throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using ArbitragePortfolioStrategy = WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy;

namespace WCATSWPF.Common.Converter {
    public class ArbExpressionCompareTypeToCnConverter : IValueConverter {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value is ArbitragePortfolioStrategy.ExpressionCompareType)
            {
                var value1 = (ArbitragePortfolioStrategy.ExpressionCompareType)value;
                // The lookup table is rebuilt on every call and holds only the four comparison
                // members shown.
                Dictionary<ArbitragePortfolioStrategy.ExpressionCompareType, string> table = new Dictionary<ArbitragePortfolioStrategy.ExpressionCompareType, string>
            {
                {ArbitragePortfolioStrategy.ExpressionCompareType.GT, ">"},
                {ArbitragePortfolioStrategy.ExpressionCompareType.GE, ">="},
                {ArbitragePortfolioStrategy.ExpressionCompareType.LS, "<"},
                {ArbitragePortfolioStrategy.ExpressionCompareType.LE, "<="}
            };
                if (table.ContainsKey(value1))
                    return table[value1];
                else
                    return value;
            }
            else
                return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotImplementedException("ArbExpressionCompareTypeToCnConverter");
        }

        #endregion
    }
}
