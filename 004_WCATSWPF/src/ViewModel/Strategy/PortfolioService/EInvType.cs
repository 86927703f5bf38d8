/*
 * Defines six ETF investment type codes "1" to "6", and turns a type code into its Chinese label
 * for display.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EInvType
    {
        /// <summary>
        /// 行业主题ETF
        /// </summary>
        public const String IndustryThemeETF = "1";

        /// <summary>
        /// 宽基ETF
        /// </summary>
        public const String WideBaseETF = "2";

        /// <summary>
        /// 跨境主题ETF
        /// </summary>
        public const String CrossBorderThemeETF = "3";

        /// <summary>
        /// 跨境ETF
        /// </summary>
        public const String CrossBorderETF = "4";

        /// <summary>
        /// 策略ETF
        /// </summary>
        public const String StrategyETF = "5";

        /// <summary>
        /// 债券ETF
        /// </summary>
        public const String BondETF = "6";

        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetInvTypeText(string type)
        {
            // Each code has one case with fixed text, e.g. "2" gives 宽基ETF. Anything else,
            // including null or "7", comes back unchanged so the caller still has something to
            // show.
            switch (type)
            {
                // Matching is by exact string, so a padded value such as " 1" is not recognized.
                case IndustryThemeETF:
                    return "行业主题ETF";
                case WideBaseETF:
                    return "宽基ETF";
                case CrossBorderThemeETF:
                    return "跨境主题ETF";
                case CrossBorderETF:
                    return "跨境ETF";
                case StrategyETF:
                    return "策略ETF";
                case BondETF:
                    return "债券ETF";
                default:
                    return type;
            }
        }
    }
}
