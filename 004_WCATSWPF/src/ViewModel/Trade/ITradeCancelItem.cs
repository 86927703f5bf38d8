/*
 * A cancel request naming an account, its type and the order number to cancel.
 */
namespace WCATSWPF.ViewModel.Trade
{
    public interface ITradeCancelItem
    {
        string Acct { get; set; }

        string AcctType { get; set; }

        string OrderNoToCancel { get; set; }
    }
}
