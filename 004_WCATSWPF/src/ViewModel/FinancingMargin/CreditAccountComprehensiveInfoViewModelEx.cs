using CATSBizManager_CSharp;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// Only the account filter is overridden; display and data handling come from
    /// AccountComprehensiveInfoViewModel.
    /// </summary>
    public class CreditAccountComprehensiveInfoViewModelEx : AccountComprehensiveInfoViewModel
    {
        /// <summary>
        /// Keeps an account only if it is valid, is a credit account, and is not the kind
        /// WHelper.IsSELREVEXCreditAcct matches.
        /// </summary>
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide &&
                   CATSBizBase.IsCreditAcct(account.AcctType) && !WHelper.IsSELREVEXCreditAcct(account.AcctType);
        }
    }
}
