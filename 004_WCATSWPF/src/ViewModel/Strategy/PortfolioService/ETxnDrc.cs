/*
 * Names six trade direction codes, two digits and four letters, and converts a code to display
 * text. It also builds dictionaries of chosen codes with that text. Ordinary buy and sell use
 * fixed Chinese labels, while the four margin directions are looked up through ResourcesHelper.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// 交易方向
    /// </summary>
    public class ETxnDrc
    {
        /// <summary>
        /// 普通买入
        /// </summary>
        public const String OrdinaryBuy = "1";

        /// <summary>
        /// 普通卖出
        /// </summary>
        public const String OrdinarySell = "2";
        /// <summary>
        /// 融资买入
        /// </summary>
        public const String MarginBuy = "A";

        /// <summary>
        /// 融券卖出
        /// </summary>
        public const String ShortSell = "B";

        /// <summary>
        /// 买券还券
        /// </summary>
        public const String BuyAndReturnBonds = "C";

        /// <summary>
        /// 卖券还款，融资买入
        /// </summary>
        public const String RepaymentBySellBonds = "D";


        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static String GetTxnDrcText(String type)
        {
            // Letter codes are matched case-sensitively, so "a" is not treated as MarginBuy and is
            // returned unchanged like any other unknown code.
            switch (type)
            {
                case OrdinaryBuy:
                    return "普通买入";
                case OrdinarySell:
                    return "普通卖出";
                case MarginBuy:
                    return System.ResourcesHelper.GetResource("Res_MarginBuy");
                case ShortSell:
                    return System.ResourcesHelper.GetResource("Res_ShortSell");
                case BuyAndReturnBonds:
                    return System.ResourcesHelper.GetResource("Res_BuyingAndReturningBonds");
                case RepaymentBySellBonds:
                    return System.ResourcesHelper.GetResource("Res_RepaymentBySellingBonds");
                default:
                    return type;
            }
        }
        /// <summary>
        /// For example, (true, "1", "A") yields three entries in this order: an empty key with the
        /// Res_All text, "1"→普通买入, and "A"→the Res_MarginBuy text.
        /// </summary>
        public static Dictionary<String, String> FilterTxnDrcDic(Boolean isAddAll = false, params String[] keys)
        {
            Dictionary<String, String> dic = new Dictionary<String, String>();
            if (isAddAll)
            {
                dic.Add(String.Empty, System.ResourcesHelper.GetResource("Res_All"));
            }

            if (keys != null && keys.Length > 0)
            {
                foreach (String item in keys)
                {
                    // Add throws ArgumentException on a repeated key and ArgumentNullException on
                    // a null item, so callers must pass distinct, non-null codes.
                    dic.Add(item, GetTxnDrcText(item));
                }
            }

            return dic;
        }

    }
}
