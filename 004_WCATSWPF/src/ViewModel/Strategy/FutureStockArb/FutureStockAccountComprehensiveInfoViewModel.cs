/*
 * Keeps only valid accounts whose type is a stock account, a credit account or one that
 * IsFixEQDAcct accepts. The inherited account list is filtered through this override.
 */
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(DataModel.ModelAccount account)
        {
            return account.IsAccountValide && (CATSBizManager_CSharp.CATSBizBase.IsStockAcct(account.AcctType) 
                                            || CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(account.AcctType) 
                                            || CATSBizManager_CSharp.CATSBizBase.IsFixEQDAcct(account.AcctType));
        }
    }
}
