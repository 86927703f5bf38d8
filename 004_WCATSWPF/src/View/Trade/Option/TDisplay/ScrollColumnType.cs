/*
 * Four scroll column identifiers, explicitly numbered 0 to 3.
 */
namespace WCATSWPF.View.Trade.Option.TDisplay
{
    public enum ScrollColumnType
    {
        LLeft = 0,
        LRight = 1,
        RLeft = 2,
        RRight = 3
    }
}
