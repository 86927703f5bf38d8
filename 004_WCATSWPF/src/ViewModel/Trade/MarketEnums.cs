namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// Markets an order panel tells apart by their names (the panel's Market is one of these
    /// names): Shenzhen, Shanghai, Beijing, the Shanghai and Shenzhen connects to Hong Kong,
    /// Hong Kong, and Hong Kong through the HKZ channel.
    /// </summary>
    public enum MarketEnums
    {
        SZ,
        SH,
        BJ,
        HKSH,
        HKSZ,
        HK,
        HKZ,
    }
}
