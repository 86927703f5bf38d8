/*
 * Declares an empty public helper class with no members or behaviour.
 */
namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    public class ToPriceOrderParamHelper
    {
    }
}
