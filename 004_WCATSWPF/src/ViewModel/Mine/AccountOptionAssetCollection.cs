/*
 * Observable list of option asset entries with a display name. The constructor stores the string
 * Res_Options itself as that name, and nothing here looks it up.
 */
using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 期权资产险种集合
    /// </summary>
    public class AccountOptionAssetCollection : ObservableCollection<AccountOptionAssetViewModel>
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string DisplayName { get; set; }

        public AccountOptionAssetCollection()
        {
            DisplayName = "Res_Options";
        }
    }
}
