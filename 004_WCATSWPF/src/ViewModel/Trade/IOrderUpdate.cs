/*
 * An order update record: account type, account, symbol, side and order type as strings, integer
 * quantity and status, a double price and the order number.
 */
namespace WCATSWPF.ViewModel.Trade
{
    public interface IOrderUpdate
    {
        string AcctType { get; set; }

        string Acct { get; set; }

        string Symbol { get; set; }

        string TradeSide { get; set; }

        int OrderQty { get; set; }

        string OrderType { get; set; }

        double OrderPrice { get; set; }

        string OrderNo { get; set; }

        int Status { get; set; }
    }
}
