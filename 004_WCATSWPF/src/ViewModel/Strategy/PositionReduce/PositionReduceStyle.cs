/*
 * Position reduction styles Keep, Complete and Adjust, implicitly valued 0 to 2.
 */
namespace WCATSWPF.ViewModel.Strategy.PositionReduce
{
    public enum PositionReduceStyle
    {
        Keep,
        Complete,
        Adjust
    }
}
