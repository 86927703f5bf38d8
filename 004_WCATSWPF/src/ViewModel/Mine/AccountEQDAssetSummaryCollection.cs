/*
 * Same shape as the EQD asset collection, but it holds EQDAssetSummary items. DisplayName starts
 * as "EQD" and remains settable.
 */
using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 汇总多币种下EQD账户
    /// </summary>
    public class AccountEQDAssetSummaryCollection : ObservableCollection<EQDAssetSummary>
    {
        public string DisplayName { get; set; }

        public AccountEQDAssetSummaryCollection()
        {
            this.DisplayName = "EQD";
        }
    }
}
