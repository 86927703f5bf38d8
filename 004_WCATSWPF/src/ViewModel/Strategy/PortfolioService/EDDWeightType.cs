/*
 * Defines the weight type codes "3" to "7" and a dictionary giving each code a Chinese label.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EDDWeightType
    {
        /// <summary>
        /// 资产规模加权
        /// </summary>
        public const String WeightAsset = "3";

        /// <summary>
        /// 按成交金额加权
        /// </summary>
        public const String WeightTransactionAmount = "4";

        /// <summary>
        /// 等权
        /// </summary>
        public const String WeightFull = "5";

        /// <summary>
        /// 按交易指标计算的权重
        /// </summary>
        public const String WeightDefault = "6";

        /// <summary>
        /// 自定义权重
        /// </summary>
        public const String WeightCustom = "7";

        /// <summary>
        /// Here WeightDefault is labelled 估算规模加权. The field is static but not readonly, so any code
        /// can replace the whole dictionary. Because the keys are const, any key lookup uses the
        /// values "3" to "7".
        /// </summary>
        public static Dictionary<String,String> WeightTypeDic=new Dictionary<String, String>(){{WeightDefault,"估算规模加权"},{WeightAsset,"资产规模加权"},{WeightTransactionAmount,"按成交金额加权"},{WeightFull,"等权"},{WeightCustom,"自定义权重"}};
    }
}
