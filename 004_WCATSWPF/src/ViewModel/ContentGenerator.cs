/*
 * Delegate type for a parameterless factory that returns content as an untyped object.
 */
namespace WCATSWPF.ViewModel
{
    public delegate object ContentGenerator();
}
