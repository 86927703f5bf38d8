/*
 * Holds SWAP fund view models as an observable collection whose DisplayName the constructor sets
 * to "SWAP".
 */
using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountSWAPAssetCollection : ObservableCollection<AccountSWAPFundViewModel>
    {
        public string DisplayName { get; set; }

        public AccountSWAPAssetCollection():base()
        {
            DisplayName = "SWAP";
        }
    }
}
