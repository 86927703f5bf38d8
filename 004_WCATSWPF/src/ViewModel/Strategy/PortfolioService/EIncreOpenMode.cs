/*
 * Names the position-adding mode codes "0", "1", "3" and "5", gives each a Chinese label, and
 * builds a dictionary of those labels for chosen codes.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EIncreOpenMode
    {
        /// <summary>
        /// 划入自有资金加仓
        /// </summary>
        public const String Ownbuyin = "0";

        /// <summary>
        /// 部分融资加仓
        /// </summary>
        public const String Leveragedbuyin = "1";

        /// <summary>
        /// 全部融资加仓
        /// </summary>
        public const String WithoutEquityFundBuyIn = "3";

        /// <summary>
        /// 组合内资金加仓
        /// </summary>
        public const String FundAddWithinPortfolio = "5";

        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static String GetIncreOpenModeText(String code)
        {
            // Codes "2" and "4" have no case here and return unchanged, like any other unknown
            // code.
            switch (code)
            {
                case Ownbuyin:
                    return "划入自有资金加仓";
                case Leveragedbuyin:
                    // This label ends with a space, which carries into any text or dictionary
                    // value built from code "1".
                    return "部分融资加仓 ";
                case WithoutEquityFundBuyIn:
                    return "全部融资加仓";
                case FundAddWithinPortfolio:
                    return "组合内资金加仓";
                default:
                    return code;
            }
        }





        /// <summary>
        /// The "all" entry here uses the literal 全部 instead of a resource lookup, so it does not
        /// follow the resource language.
        /// </summary>
        public static Dictionary<String, String> FilterOIncreOpenModeDic(Boolean isAddAll = false, params String[] keys)
        {
            Dictionary<String, String> dic = new Dictionary<String, String>();
            if (isAddAll)
            {
                dic.Add(String.Empty, "全部");
            }

            if (keys != null && keys.Length > 0)
            {
                foreach (String item in keys)
                {
                    // A duplicate key, or an empty key after the "all" entry, makes Add throw
                    // ArgumentException.
                    dic.Add(item, GetIncreOpenModeText(item));
                }
            }

            return dic;
        }

    }
}
