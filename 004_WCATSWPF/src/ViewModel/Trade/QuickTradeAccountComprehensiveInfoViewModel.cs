/*
 * Narrows the base account list to valid accounts whose type, upper-cased, ends in F0 or FC.
 */
using System;
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Trade
{
    public class QuickTradeAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide && ( account.AcctType.ToUpper().EndsWith("F0") || account.AcctType.ToUpper().EndsWith("FC") );
        }
    }
}
