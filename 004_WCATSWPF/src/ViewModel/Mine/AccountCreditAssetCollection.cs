/*
 * Holds credit account asset view models under the display key Res_Credit; IsShowingExtAcct is
 * fixed at construction, true only when the sub-account setting is checked and the account info
 * reports a debug version.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountCreditAssetCollection : ObservableCollection<AccountCreditAssetViewModel>
    {
        public string DisplayName { get; set; }
        public bool IsShowingExtAcct { get; set; }

        public AccountCreditAssetCollection()
        {
            this.DisplayName = "Res_Credit";
            this.IsShowingExtAcct = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() && CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();
        }
    }
}
