/*
 * Reuses the GYT0 fee info view model unchanged as the TTrade fee settings.
 */
using WCATSWPF.ViewModel.Strategy.GYT0;

namespace WCATSWPF.ViewModel.Strategy.TTrade
{
    public class TTradeFeeInfoViewModel : GYT0FeeInfoViewModel
    {
    }
}
