/*
 * Static helpers for position reduction. One sums the money value of a list of instructions, using
 * either the edited or the original target quantity. The other two map the reduction type and
 * style enums to resource key names, not to display text.
 */
using System.Collections.Generic;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PositionReduce
{
    public class PositionReduceUtils
    {
        /// <summary>
        /// 计算当前金额
        /// </summary>
        public static double CalculateInstructionAmount(List<PositionReduceInstruction> instructions, bool edit)
        {
            double amount = 0;
            if (instructions != null)
            {
                instructions.ForEach(x =>
                {
                    CATSBizManager_CSharp.Commodity commodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x.SymbolFull);
                    int multipler = (int)(commodity != null ? CATSBizManager_CSharp.CATSBizBase.GetCommodityMultiplier(commodity, x.AcctType) : 1);
                    // Uses the previous close when the last price is missing or NaN, the same rule
                    // as the confirmation view model.
                    double lastPrice = x.Position.LastPrice != null && !x.Position.LastPrice.IsNaN ? x.Position.LastPrice.Value : x.Position.PrevClosePrice.Value;
                    // Example: quantity 500, multiplier 1 and price 12.3 add 6150 to the running
                    // sum.
                    amount += (edit ? x.EditTargetQty : long.Parse(x.TargetQty)) * multipler * lastPrice;
                });
            }
            return amount;
        }

        /// <summary>
        /// 减仓目标类型转义
        /// </summary>
        public static string ReduceTypeToCn(PositionReduceType type)
        {
            switch (type)
            {
                case PositionReduceType.MoneyAmountTarget:
                    // The returned value is a resource key name; any enum value not listed falls
                    // through to string.Empty.
                    return "Res_AccordingToTheSpecifiedAmount";
                case PositionReduceType.PercentTarget:
                    return "Res_InProportionToMarketValue";
            }
            return string.Empty;
        }

        /// <summary>
        /// 减仓方式转义
        /// </summary>
        public static string ReduceStyleToCn(PositionReduceStyle style)
        {
            switch (style)
            {
                case PositionReduceStyle.Complete:
                    // The style values map to resource keys the same way, and any unlisted style
                    // also yields string.Empty.
                    return "Res_TheImpactOfAssetMarketValueIsTheLeast";
                case PositionReduceStyle.Keep:
                    return "Res_KeepInvestmentStrategyUnchanged";
                case PositionReduceStyle.Adjust:
                    return "Res_CombinationOptimizationAdjustment";
            }
            return string.Empty;
        }
    }
}
