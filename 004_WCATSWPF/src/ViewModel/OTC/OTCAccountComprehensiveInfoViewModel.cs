/*
 * Narrows the inherited account list to accounts that are valid and whose account type CATSBizBase
 * classes as EQD or SWAP.
 */
using System.Reactive.Linq;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.DataModel;
using System.Reactive;
using PaaSLib;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide && (CATSBizBase.IsEQDAcct(account.AcctType) || CATSBizBase.IsSWAPAcct(account.AcctType));
        }
    }
}
