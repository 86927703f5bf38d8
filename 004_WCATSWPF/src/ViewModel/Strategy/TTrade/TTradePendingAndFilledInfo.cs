/*
 * Reuses GYT0PendingAndFilledInfoEx unchanged as the T+0 pending and filled info type.
 */
using WCATSWPF.ViewModel.Strategy.QUADAVIK;

namespace WCATSWPF.ViewModel.Strategy.TTrade
{
    public class TTradePendingAndFilledInfo : GYT0PendingAndFilledInfoEx
    {
        public TTradePendingAndFilledInfo() : base()
        {

        }
    }
}
