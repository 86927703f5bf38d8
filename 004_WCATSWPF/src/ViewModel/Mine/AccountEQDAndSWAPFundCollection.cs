using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 衍生品&掉期账户
    /// </summary>
    public class AccountEQDAndSWAPFundCollection : ObservableCollection<FundBaseViewModel>
    { }
}
