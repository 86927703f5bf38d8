/*
 * An observable collection of equity-derivative asset view models. Its DisplayName starts as the
 * literal "EQD" and can be reassigned.
 */
using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 权益类衍生品账户集合
    /// </summary>
    public class AccountEQDAssetCollection : ObservableCollection<AccountEQDAssetViewModel>
    {
        public string DisplayName { get; set; }

        public AccountEQDAssetCollection()
        {
            this.DisplayName = "EQD";
        }
    }
}
