namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    /// <summary>
    /// NM = 0 means no protection, which is also the default.
    /// </summary>
    public enum ArbOrderProtectType
    {
        /// <summary>
        /// 不保护
        /// </summary>
        NM = 0,
        /// <summary>
        /// 开启订单保护
        /// </summary>
        OS = 1,
        /// <summary>
        /// 开启成交追单
        /// </summary>
        MS = 2,
    }
}
