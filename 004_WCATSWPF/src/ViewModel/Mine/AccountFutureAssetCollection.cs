/*
 * An observable collection of futures account view models. DisplayName starts as the string
 * "Res_Futures", which has the same form as the keys passed to ResourcesHelper.GetResource
 * elsewhere, but it is stored here as is.
 */
using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 期货账户集合
    /// </summary>
    public class AccountFutureAssetCollection : ObservableCollection<AccountFutureAssetViewModel>
    {
        public string DisplayName { get; set; }

        public AccountFutureAssetCollection()
        {
            DisplayName = "Res_Futures";
        }
    }
}
