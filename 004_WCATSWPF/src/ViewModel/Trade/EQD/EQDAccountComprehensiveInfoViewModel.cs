/*
 * Limits the comprehensive-info account list to accounts flagged valid whose account type
 * CATSBizBase.IsEQDAcct accepts.
 */
using CATSBizManager_CSharp;

using WCATSWPF.ViewModel.Mine;
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Trade.EQD
{
    public class EQDAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(DataModel.ModelAccount account)
        {
            return account.IsAccountValide && CATSBizBase.IsEQDAcct(account.AcctType);
        }
    }
}
