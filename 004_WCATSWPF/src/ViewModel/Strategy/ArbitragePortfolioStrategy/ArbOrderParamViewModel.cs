/*
 * Supplies the price-type choices for one side of an arbitrage order menu. The constructor fixes
 * the side through IsBuy and then runs the base initialization. InitPriceTypeDic fills a
 * code-to-label dictionary with the codes valid for that side, each label being the resource
 * string for the key that IFArbitrageHelper.PriceTypeToUIKey returns for the code.
 */
using System.Collections.Generic;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    public class ArbOrderParamViewModel : StrategyOrderParamViewModel
    {
        public bool IsBuy { get; set; }

        /// <summary>
        /// 报单菜单标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        public ArbOrderParamViewModel(bool isBuy)
        {
            // Set before DoInit so that anything DoInit triggers already sees the chosen side,
            // since InitPriceTypeDic reads IsBuy.
            IsBuy = isBuy;
            DoInit();
        }

        protected override void InitPriceTypeDic(Dictionary<string, string> dic)
        {
            // Clearing first makes a repeated call rebuild the list instead of keeping codes left
            // over from the other side.
            dic.Clear();
            // The buy side gets codes 8 to 14 and the sell side gets 8, 9 and 14 to 18, so only 8,
            // 9 and 14 appear on both sides.
            if (IsBuy)
            {
                dic["8"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("8"));
                dic["9"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("9"));
                dic["10"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("10"));
                dic["11"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("11"));
                dic["12"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("12"));
                dic["13"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("13"));
                dic["14"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("14"));
            }
            else
            {
                dic["8"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("8"));
                dic["14"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("14"));
                dic["15"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("15"));
                dic["16"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("16"));
                dic["17"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("17"));
                dic["18"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("18"));
                dic["9"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("9"));
            }
        }
    }
}
