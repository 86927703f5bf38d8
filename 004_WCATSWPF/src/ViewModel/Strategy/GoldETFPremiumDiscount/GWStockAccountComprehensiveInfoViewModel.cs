/*
 * Limits the inherited account list to valid stock accounts. This filter backs the CurrentAccount
 * of the GW gold ETF widgets.
 */
using CATSBizManager_CSharp;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GWStockAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide && CATSBizBase.IsStockAcct(account.AcctType);
        }
    }
}
