/*
 * Names the fixed-weight and market-value-weight codes "1" and "2" and converts a weight type code
 * to its Chinese label.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// 权重类型
    /// </summary>
    public class EWeightType
    {
        /// <summary>
        /// 固定权重
        /// </summary>
        public const String FixedWeight = "1";

        /// <summary>
        /// 市值加权
        /// </summary>
        public const String MarketValueWeight = "2";
        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        public static string GetEWeightTypeText(string type)
        {
            // Starts with the input, so unmatched codes or null come back unchanged. The == checks
            // compare string values, not references.
            String text = type;
            if (EWeightType.FixedWeight == type)
            {
                text = "固定权重";
            }
            else if (EWeightType.MarketValueWeight == type)
            {
                text = "市值加权";
            }

            return text;
        }
    }
}
