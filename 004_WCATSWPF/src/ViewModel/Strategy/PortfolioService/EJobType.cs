/*
 * Names the job type codes "1" to "11" and converts a job type code into a Chinese label for
 * display. The converter also recognizes codes "12" to "15", which have no named constant.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EJobType
    {
        /// <summary>
        /// 多头杠杆指数开仓
        /// </summary>
        public const String LongPortfolioOpenPositions = "1";

        /// <summary>
        /// 调高杠杆比例
        /// </summary>
        public const String IncreaseLeverageRatio = "2";

        /// <summary>
        /// 调低杠杆比例
        /// </summary>
        public const String ReduceLeverageRatio = "3";

        /// <summary>
        /// 退出多头杠杆指数
        /// </summary>
        public const String ExitPortfolio = "4";

        /// <summary>
        /// 强制平衡-调高
        /// </summary>
        public const String ForceBalanceRaised = "5";

        /// <summary>
        /// 强制平衡-调低
        /// </summary>
        public const String ForceBalanceDown = "6";

        /// <summary>
        /// 终止执行
        /// </summary>
        public const String TerminationExecute = "7";

        /// <summary>
        /// 多头加仓买入
        /// </summary>
        public const String StockPositionIncr = "8";

        /// <summary>
        /// 担保品买入
        /// </summary>
        public const String CollateralBuyIn = "9";

        /// <summary>
        /// 自定义加仓/减仓
        /// </summary>
        public const String ReduceStock = "10";

        /// <summary>
        /// 全部融资多头杠杆指数开仓
        /// </summary>
        public const String WithoutOwnFundsOpen = "11";

        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetJobTypeText(string type)
        {
            // Matching is on the exact string value, so "01" or " 1" falls through to default and
            // comes back unchanged.
            switch (type)
            {
                case LongPortfolioOpenPositions:
                    // Several labels are shorter than the field summaries. For example, "1" shows
                    // 杠杆指数开仓 without the 多头 prefix, and "8" shows 杠杆指数加仓.
                    return "杠杆指数开仓";
                case IncreaseLeverageRatio:
                    return "调高杠杆";
                case ReduceLeverageRatio:
                    return "调低杠杆";
                case ExitPortfolio:
                    return "退出杠杆指数";
                case ForceBalanceRaised:
                    return "强制平衡-调高";
                case ForceBalanceDown:
                    return "强制平衡-调低";
                case TerminationExecute:
                    return "终止执行";
                case StockPositionIncr:
                    return "杠杆指数加仓";
                case CollateralBuyIn:
                    return "担保品买入";
                case ReduceStock:
                    return "自定义加仓/减仓";
                case WithoutOwnFundsOpen:
                    return "全部融资多头杠杆指数开仓";
                // Codes "12" to "15" exist only as literals. A new constant with one of these
                // values, used as a case label, would duplicate an existing label and fail to
                // compile.
                case "12":
                    return "杠杆指数再平衡";
                case "13":
                    return "空头杠杆指数开仓";
                case "14":
                    return "自定义权重加仓";
                case "15":
                    return "退出空头杠杆指数";
                // Any other code, null included, returns as passed.
                default:
                    return type;
            }
        }
    }
}
