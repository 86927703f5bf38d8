
/*
 * Writes universal result items one at a time; Close ends writing.
 */
namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    public interface IUniversalResultWriter
    {
        void Write(UniversalResultItem item);

        void Close();
    }
}
