/*
 * Holds the order parameters for one side, buy or sell, of the option hedge strategy. It sets a
 * side-specific title and default price-type, cancel and replace values, and limits the price-type
 * choices to a set that depends on the side. IsJustViewing is the only property here that raises
 * change notification.
 */
using System.Collections.Generic;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;


namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class OptionHedgeOrderParamViewModel: StrategyOrderParamViewModel
    {
        /// <summary>
        /// Fixed by the constructor; InitPriceTypeDic branches on it to choose which price types
        /// are offered.
        /// </summary>
        public bool IsBuy { get; set; }

        /// <summary>
        /// Set once in the constructor from the buy or sell resource text, and no change is raised
        /// for it.
        /// </summary>
        public string Title { get; set; } = string.Empty;

        private bool _IsJustViewing;
        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }


        public OptionHedgeOrderParamViewModel(bool isBuy)
        {
            // IsBuy is assigned before DoInit so that anything DoInit triggers sees the correct
            // side.
            IsBuy = isBuy;
            Title = isBuy ? (ResourcesHelper.GetResource("Res_ParameterBuy", null)) : (ResourcesHelper.GetResource("Res_ParameterSell", null));
            this.OrderParam = new StrategyOrderParam();
            DoInit();
            // These defaults are written after DoInit, so they are the values held when the
            // constructor returns. Each default price type ("9" for buy, "14" for sell) is among
            // the keys that InitPriceTypeDic offers for that side. Keep the two in step when
            // changing either.
            if (IsBuy) {
                OrderParam.PriceType = "9";
                OrderParam.ReplacePriceType = "9";
                OrderParam.AutoCancelSec = 3;
                OrderParam.ReplacePriceOffsetTicks = 1;
                OrderParam.NumReplace = 10;
            }
            else {
                OrderParam.PriceType = "14";
                OrderParam.ReplacePriceType = "14";
                OrderParam.AutoCancelSec = 3;
                // Both sides use the same cancel seconds and replace count; only the price type
                // and the sign of the replace tick offset differ (+1 buy, -1 sell).
                OrderParam.ReplacePriceOffsetTicks = -1;
                OrderParam.NumReplace = 10;
            }

           
        }

        protected override void InitPriceTypeDic(Dictionary<string, string> dic)
        {
            // The dictionary is cleared first, so only this side's entries remain after the call.
            dic.Clear();

            // Buy offers codes "8" through "14", sell offers "8", "14" through "18" and "9"; codes
            // "8", "9" and "14" appear on both sides. Each display text is looked up through the
            // UI key that IFArbitrageHelper maps the code to.
            if (IsBuy)
            {
                dic["8"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("8"), null);
                dic["9"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("9"), null);
                dic["10"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("10"), null);
                dic["11"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("11"), null);
                dic["12"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("12"), null);
                dic["13"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("13"), null);
                dic["14"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("14"), null);
               
            }
            else
            {
                dic["8"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("8"), null);
                dic["14"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("14"), null);
                dic["15"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("15"), null);
                dic["16"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("16"), null);
                dic["17"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("17"), null);
                dic["18"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("18"), null);
                dic["9"] = ResourcesHelper.GetResource(IFArbitrageHelper.PriceTypeToUIKey("9"), null);
            }
        }
    }
}
