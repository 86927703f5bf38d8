/*
 * Static slot holding one StrategyViewModel shared across the application.
 */
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.ViewModel
{
    public class GlobalTabReference
    {
        public static StrategyViewModel StrategyPage { get; set; }
    }
}
