namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 多账户交易类型
    /// </summary>
    public enum MultiAccountTradeType
    {
        /// <summary>
        /// 多账户均摊
        /// </summary>
        MultiAccountDistribution,
        /// <summary>
        /// 多账户均额买入
        /// </summary>
        MultiAccountEqualBuy,
        /// <summary>
        /// 多账户卖出
        /// </summary>
        MultiAccountSell,
    }

    /// <summary>
    /// 倒手风险监控类型
    /// </summary>
    public enum BackHandTradeMonitorType
    { 
        /// <summary>
        /// Which side of a back-hand trade is being monitored.
        /// </summary>
        BackHandToBuy,
        BackHandToSell
    }
}
