using CATSBizManager_CSharp;

// for StockAccountComprehensiveInfoViewModel

using WCATSWPF.ViewModel.Trade;

// for ModelAccount
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel
{
    public class CompactFlowAccountComprehensiveInfoViewModel : StockAccountComprehensiveInfoViewModel
    {
        /// <summary>
        /// Keeps valid credit accounts, excluding those that IsSELREVEXCreditAcct matches.
        /// </summary>
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide && CATSBizBase.IsCreditAcct(account.AcctType) && !CATSBizBase.IsSELREVEXCreditAcct(account.AcctType);
        }
    }
}
