using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy;
using WCATSWPF.ViewModel.Strategy.StareMarket;

namespace WCATSWPF.ViewModel
{



    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Settable only inside this assembly. Each stays null until something assigns it.
        /// </summary>
        public static ComprehensiveCategoryStrategyViewModel ComprehensiveStrategy { get; internal set; }
        public static StareMarketCategoryViewModel StareMarket { get; internal set; }
    }
}
