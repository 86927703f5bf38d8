/*
 * Restricts the base multi-select account comprehensive-info view model to accounts whose
 * IsAccountValide flag is true, and overrides the multi-account position view factory to return
 * null.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel
{
    public class MultiSelectAllValidAccountComprehensiveInfoViewModel : MultiSelectAccountComprehensiveInfoViewModel
    {
        /// <summary>
        /// 有效账户筛选器
        /// </summary>
        protected override bool AccountFilter(DataModel.ModelAccount account)
        {
            return account.IsAccountValide;
        }

        protected override SyncNeedListCollecitonView CreateMultiAccountPositionView()
        {
            return null;
        }
    }
}
