/*
 * Sorts strategies into group codes "1" to "7" and turns those codes into resource keys. Convert
 * derives the code from a strategy name through StrategyInstanceViewModel.GetStrategyType.
 * GetGroupName maps a code to the key of its display text, so the two can be chained to label a
 * strategy's group. Names that cannot be resolved fall into the "other" group.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WCATSWPF.ViewModel;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// 存在复合单边及多策略的复合单边的概念，不存在于下拉列表中
    /// </summary>
    public class StrategyNameToGroupConverter : IValueConverter
    {

        /// <summary>
        /// These public codes are what Convert returns and what GetGroupName compares against,
        /// using string equality.
        /// </summary>
        public static readonly string _StrategyGroup_Algo = "1";
        public static readonly string _StrategyGroup_Buy = "2";
        public static readonly string _StrategyGroup_Sell = "3";
        public static readonly string _StrategyGroup_Encapsulation = "4";
        public static readonly string _StrategyGroup_Arbitrage = "5";
        public static readonly string _StrategyGroup_Composite = "6";
        public static readonly string _StrategyGroup_Other = "7";
        /// <summary>
        /// 转换策略类型字符串名称
        /// </summary>
        public static string GetGroupName(string type)
        {
            // Codes "4" and "6" both give "Res_CombinationStrategy". Any other input, including
            // null, gives "Res_OtherStrategies".
            if (type == _StrategyGroup_Algo) return "Res_AlgorithmicTrading";
            if (type == _StrategyGroup_Buy) return "Res_StrategyForBuy";
            if (type == _StrategyGroup_Sell) return "Res_StrategyForSell";
            if (type == _StrategyGroup_Encapsulation) return "Res_CombinationStrategy";
            if (type == _StrategyGroup_Arbitrage) return "Res_MergerArbitrage";
            if (type == _StrategyGroup_Composite) return "Res_CombinationStrategy";
            return "Res_OtherStrategies";
        }
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string name = value as string;
            if (!string.IsNullOrEmpty(name))
            {
                try
                {
                    // An ArgumentException from this lookup is swallowed, so an unrecognised name
                    // is grouped as "7" instead of the exception propagating.
                    switch (StrategyInstanceViewModel.GetStrategyType(name))
                    {
                        case StrategyType.Alog:
                            return _StrategyGroup_Algo;
                        case StrategyType.Buy_ScanOrder:
                        case StrategyType.Buy_RiseLimit:
                        case StrategyType.Track_Limit:
                        case StrategyType.Buy_AutoFollowOrder:
                            return _StrategyGroup_Buy;
                        case StrategyType.Sell_ScanOrder:
                        case StrategyType.Sell_AutoFollowOrder:
                            return _StrategyGroup_Sell;
                        case StrategyType.Trade_Compose:
                        case StrategyType.MultiStrategyTrade_Compose:
                            return _StrategyGroup_Encapsulation;
                        // ETFArbitrage and every unlisted type break out of the switch and end up
                        // with the "other" code.
                        case StrategyType.ETFArbitrage:
                        default:
                            break;
                   }
                }
                catch (ArgumentException)
                {
                }
            }
            // Null or empty names skip the lookup and also land here.
            return _StrategyGroup_Other;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
            
    }
}
