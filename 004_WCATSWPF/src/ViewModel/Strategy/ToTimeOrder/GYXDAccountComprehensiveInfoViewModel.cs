/*
 * Narrows the base account list to valid accounts whose type CATSBizBase classifies as stock,
 * credit or futures. Everything else is inherited unchanged from
 * AccountComprehensiveInfoViewModel.
 */
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ToTimeOrder
{
    public class GYXDAccountComprehensiveInfoViewModel:AccountComprehensiveInfoViewModel
    {
        public GYXDAccountComprehensiveInfoViewModel() : base()
        {
        }

        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide && (CATSBizManager_CSharp.CATSBizBase.IsStockAcct(account.AcctType) || CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(account.AcctType) || CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(account.AcctType));
        }
    }
}
