namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// Order price types as the order's PriceType holds them (the number as text): 0 is a limit
    /// price order.
    /// </summary>
    public enum EPriceType
    {
        LimitedPrice = 0,
    }
}
