/*
 * Narrows general order entry to options. Submission refuses any known commodity that is not an
 * option. The account check refuses commodities of sub-type "81" for future accounts that are
 * neither GW nor ZYA8 accounts; otherwise the base rules decide.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionOrderViewModel : SmartOrderViewModel
    {
        protected override bool Submit()
        {
            // An empty or unknown symbol gives null content, which skips this check and goes
            // straight to the base submit.
            var content = !string.IsNullOrEmpty(this.Symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.Symbol) : null;
            if((content != null) && !WHelper.IsOptionCommodity(content))
            {
                //prompt[errcode]={你只能交易期权类型商品,其它类型的期权请到统一委托下单。}
                SubComplete(false, ResourcesHelper.GetResource("Res_YouCanOnlyTradeOptionsForOtherTypesOfOptionsPleaseGoToThe"));
                return false;
            }
            return base.Submit();
        }

        /// <summary>
        /// 子类继承重写，判断账户和品种的关系
        /// </summary>
        /// <returns></returns>
        protected override bool IsAccountFellowSymbol()
        {
            var content = !string.IsNullOrEmpty(this.Symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.Symbol) : null;
            // The order is blocked only when all four conditions hold; otherwise the base
            // account-symbol rule decides.
            if ((content != null) && CATSBizBase.IsFutureAcct(AcctType)
                && !WCATSWPF.Helper.WHelper.IsGWFutureAcct(AcctType) && !WCATSWPF.Helper.WHelper.IsZYA8FutureAcct(AcctType)
                && (content.m_strCommoditySubType == "81"))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_UnderlyingCodeAndAccountTypeAreNotMatchedCanTTrade"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            return base.IsAccountFellowSymbol();
        }

    }
}
