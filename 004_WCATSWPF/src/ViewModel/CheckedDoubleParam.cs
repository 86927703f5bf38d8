/*
 * A checkable view model whose value is a double.
 */
namespace WCATSWPF.ViewModel
{
    public class CheckedDoubleParam : CheckedViewModel<double>
    {
    }
}
