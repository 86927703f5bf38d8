
/*
 * Adds nothing to BaseViewModel; its only member is an empty constructor.
 */
namespace WCATSWPF.ViewModel.SecuritiesLending;

public class AgreeMarginParameterSettingViewModel : BaseViewModel
{
    public AgreeMarginParameterSettingViewModel()
    {
    }
}
