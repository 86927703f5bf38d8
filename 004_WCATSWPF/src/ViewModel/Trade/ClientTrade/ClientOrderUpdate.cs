/*
 * A plain data holder for one client order update: identifiers, account fields, symbol, side,
 * quantities, prices, status and messages. It has no validation, logic or change notification.
 * Numeric fields stay 0 and strings stay null until they are set.
 */
namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public class ClientOrderUpdate
    {
        public string ClientId { set; get; }
        public string OrderNo { set; get; }
        public string OriginalOrderNo { set; get; }
        public string CounterOrderNo { set; get; }
        /// <summary>
        /// Status is a bare int, and no set of allowed values is enforced here.
        /// </summary>
        public int Status { set; get; }
        public string AcctType { set; get; }
        public string Acct { set; get; }
        public string CatsAcct { set; get; }
        public string Symbol { set; get; }
        public string TradeSide { set; get; }
        public int OrderQty { set; get; }
        public double OrderPrice { set; get; }
        public string OrderType { set; get; }
        public string OrderParam { set; get; }
        public string CorrType { set; get; }
        public string CorrId { set; get; }
        public int FilledQty { set; get; }
        public double AvgPrice { set; get; }
        public int CancelQty { set; get; }
        public string OrderTime { set; get; }
        public string ErrMsg { set; get; }
        public string Text { set; get; }
        public string StockAcct { set; get; }
    }
}
