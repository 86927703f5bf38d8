/*
 * Restricts the base account view model to valid accounts whose AcctType CATSBizBase.IsStockAcct
 * accepts.
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Trade
{
    public class NormalStockAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account) => account.IsAccountValide && CATSBizBase.IsStockAcct(account.AcctType);
    }
}
