namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    /// <summary>
    /// One line of a client trade instruction file (CSV or DBF): an order (O, or M for an EQD
    /// order) with account, symbol, quantity, side, price, order type and its parameters, or a
    /// cancel (C) of the order numbered OrderNo.
    /// </summary>
    public class ClientInstruction
    {
        public char InstructionType { get; set; }
        public string OrderNo { get; set; }
        public string ClientId { get; set; }
        public string AcctType { get; set; }
        public string Acct { get; set; }
        public string Symbol { get; set; }
        public int Qty { get; set; }
        public double Price { get; set; }
        public string Tradeside { get; set; }
        public string OrderType { get; set; }
        public string OrderParam { get; set; }
        public string ClientRemark { get; set; }
    }
}
