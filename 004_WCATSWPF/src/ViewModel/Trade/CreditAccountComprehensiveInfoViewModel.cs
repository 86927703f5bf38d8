/*
 * Narrows the stock account comprehensive view to valid credit accounts by overriding its account
 * filter.
 */
using CATSBizManager_CSharp;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel;

namespace WCATSWPF.ViewModel.Trade
{
    public class CreditAccountComprehensiveInfoViewModel : StockAccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide && CATSBizBase.IsCreditAcct(account.AcctType);
        }
    }
}
