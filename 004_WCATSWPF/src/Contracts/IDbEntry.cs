/*
 * Contract for a stored record identified by a settable 64-bit Id.
 */
namespace WCATSWPF.Contracts
{
    public interface IDbEntry
    {
        long Id { get; set; }
    }
}
