/*
 * Extends IBasicMDViewModel with a settable Symbol string for symbol-bound market-data view
 * models.
 */
namespace WCATSWPF.Contracts
{
    public interface ISymbolMD:IBasicMDViewModel
    {
        string Symbol { get; set; }
    }
}
