/*
 * Observable list of YLGESS asset view models, labelled with a fixed display name for display.
 */
using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountYLGESSAssetCollection : ObservableCollection<AccountYLGESSAssetViewModel>
    {
        public string DisplayName { get; set; }
        public AccountYLGESSAssetCollection()
        {
            DisplayName = "YLGESS";
        }
    }
}
