/*
 * Order parameter view model for one side of a basket derivative order. The buy or sell flag is
 * fixed at construction and decides which price type codes are offered, each labelled through
 * IFArbitrageHelper.PriceTypeToUIKey and the resource lookup.
 */
using System.Collections.Generic;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy
{
    public class BDSOrderParamViewModel : StrategyOrderParamViewModel
    {
        public string Title { get; set; } = string.Empty;

        public bool IsBuy { get; set; }

        public BDSOrderParamViewModel(bool isBuy)
        {
            // IsBuy is assigned before DoInit, so anything run during initialization sees the
            // chosen side.
            this.IsBuy = isBuy;
            this.DoInit();
        }

        protected override void InitPriceTypeDic(Dictionary<string, string> dic)
        {
            // Clearing first leaves only this side's codes. Buy offers codes 8 through 14, and
            // sell offers 8, 14 through 18, and 9, seven codes each, with 8, 9 and 14 on both
            // sides.
            dic.Clear();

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
