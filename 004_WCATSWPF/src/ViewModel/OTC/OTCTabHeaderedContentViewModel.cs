/*
 * Holds a view model class with no members beyond an empty constructor.
 */
namespace WCATSWPF.ViewModel.OTC
{
    class OTCTabHeaderedContentViewModel
    {
        public OTCTabHeaderedContentViewModel()
        {
        }
    }
}
