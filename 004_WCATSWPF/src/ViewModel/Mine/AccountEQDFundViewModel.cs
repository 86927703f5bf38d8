using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 权益类衍生品账户保证金
    /// </summary>
    public class AccountEQDFundViewModel : FundBaseViewModel
    {
    }
}
