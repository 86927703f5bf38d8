/*
 * Guards order submission for overseas futures. Submit looks up the symbol's commodity through the
 * market-data manager and rejects any whose exchange is not an overseas futures exchange;
 * otherwise it defers to the base submit. Price validation checks the tick size on the absolute
 * price and shows a reminder box on failure.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Future
{
    public class FutureOverseaOrderViewModel : SmartOrderViewModel
    {
        protected override bool Submit()
        {
            //海外期货监测交易所
            Commodity commodity = string.IsNullOrEmpty(this.Symbol) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.Symbol); 
            string exchange = commodity != null ? commodity.m_strExchange : null;
            if (commodity != null && !WHelper.IsOverseaFutureExchange(exchange)) //海外期货没有根据资金账号区分，从商品代码上区分交易所
            {
                this.SubComplete(false, ResourcesHelper.GetResource("Res_OrderFailureOnlyForOverseasFuturesTrading"));
                return false;
            }
            else
                return base.Submit();
        }
        protected override bool CheckPriceTickSize(double price)
        {
            // A negative price such as -12.5 is checked as 12.5, so the tick-size rule sees only
            // the magnitude.
            double value = Math.Abs(price);
            return base.CheckPriceTickSize(value);
        }
        override protected bool IsPriceValueValide(string tradeSide)
        {
            // Fails only when a price is required and lies off the tick grid; the box shows the
            // current tick size between the two resource texts.
            if (this.IsNeedPriceValue() && !this.CheckPriceTickSize(this.PriceValue))
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_TheCommissionPriceShouldBeTheMinimum") + "（{0}）" + ResourcesHelper.GetResource("Res_IntegralMultipleOf"), this.CurrentSymbolTickSize)
                    , ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                return false;
            }
            return true;
        }

    }
}
