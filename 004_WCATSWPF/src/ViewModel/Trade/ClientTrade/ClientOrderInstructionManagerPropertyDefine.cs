namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public static class ClientOrderInstructionManagerPropertyDefine
    {
        /// <summary>
        /// Column order of the DBF instruction file (the DBF+ file keeps the same first 11 columns).
        /// </summary>
        public enum InstructionColIndex : uint
        {
            InstructionType = 0,
            ClientId,
            AcctType,
            Acct,
            OrderNo,
            Symbol,
            Tradeside,
            Qty,
            Price,
            OrderType,
            OrderParam
        }
    }
}
