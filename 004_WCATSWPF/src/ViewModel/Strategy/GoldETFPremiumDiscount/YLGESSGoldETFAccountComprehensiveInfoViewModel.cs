/*
 * Restricts the inherited gold ETF account list to valid accounts whose type
 * CATSBizBase.IsYLGESSAcct accepts.
 */
using CATSBizManager_CSharp;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class YLGESSGoldETFAccountComprehensiveInfoViewModel : GoldETFAccountViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide && CATSBizBase.IsYLGESSAcct(account.AcctType);
        }
    }
}
