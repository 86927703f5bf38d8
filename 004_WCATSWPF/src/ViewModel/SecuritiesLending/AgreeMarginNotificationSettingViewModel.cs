/*
 * Adds nothing to BaseViewModel; its only member is an empty constructor.
 */
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.SecuritiesLending;
public class AgreeMarginNotificationSettingViewModel : BaseViewModel
{
    public AgreeMarginNotificationSettingViewModel()
    {
    }
}
