/*
 * Defines a smart order that needs no price input: before submission the price is cleared to NaN
 * and the submit is confirmed, and price validation adds one rule on top of the base checks.
 */
using System;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Trade
{    
        /// <summary>
    /// 跟随最优
    /// </summary>
    public class FollowPriceOrderViewModel : SmartOrderViewModel
    {
        public FollowPriceOrderViewModel()
            : base()
        {
            PrevSubmitOrderEvent += FollowPriceOrderViewModel_PrevSubmitOrderEvent;
        }

        void FollowPriceOrderViewModel_PrevSubmitOrderEvent(object sender, PrevSubmitEventArgs args)
        {
            //提交之前设置为nan,防止未提交前修改委托价格
            PriceValue = Double.NaN;
            args.Confirm = true;
        }

        /// <summary>
        /// 是否需要填写委托价格
        /// </summary>
        /// <returns></returns>
        public override bool IsNeedPriceValue()
        {
            // Always false, so this order type does not ask for a price.
            return false;
        }

        protected override bool IsPriceValueValide(string tradeSide)
        {
            if (base.IsPriceValueValide(tradeSide))
            {
                // When the base check passes, a KCB symbol with price type "SP" is still rejected
                // with a message naming that price type; any other case is accepted.
                if (IsKCBSymbol(this.Symbol) && this.PriceType == "SP")
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ScienceAndTechnologyInnovationBoardStockIsNotSupportedDueToThe", WordsType.SmartOrderPriceType) + ResourcesHelper.GetResource(WHelper.OrderTypeToUIKey(this.PriceType)), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
                else
                {
                    return true;
                }

            }
            return false;
        }

    }
}
