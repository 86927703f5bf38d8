/*
 * Keeps only valid accounts that are future accounts or pass IsFixEQDAcct. It drops any type that
 * WHelper reports as an overseas future account, even when that type also counts as a future
 * account.
 */
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FuturesAndSpotArbitrageAccount : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(DataModel.ModelAccount account)
        {
            return account.IsAccountValide && !WHelper.IsOverseaFutureAcct(account.AcctType)
                                           && (CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(account.AcctType) || CATSBizManager_CSharp.CATSBizBase.IsFixEQDAcct(account.AcctType));
        }
    }
}
