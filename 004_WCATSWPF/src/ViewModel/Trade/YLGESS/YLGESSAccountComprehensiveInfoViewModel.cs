/*
 * An account list view model that keeps only accounts marked valid whose account type is YLGESS.
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.YLGESS
{
    /// <summary>
    /// 贵金属银交易账户列表
    /// </summary>
    public class YLGESSAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            // Both conditions must hold, so an invalid YLGESS account is left out.
            return account.IsAccountValide && CATSBizBase.IsYLGESSAcct(account.AcctType);
        }

    }
}
