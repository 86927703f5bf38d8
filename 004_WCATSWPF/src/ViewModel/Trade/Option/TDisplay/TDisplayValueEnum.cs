namespace WCATSWPF.ViewModel.Trade.Option.TDisplay
{
    /// <summary>
    /// Quote columns of the option T-shaped display; 0 means no column is set.
    /// </summary>
    public enum TDisplayValueEnum
    {
        Unknown = 0,            // 未设置
        LastPrice = 1,          // 最新价格
        ZDF = 2,                // 涨跌幅
        Bid1Price = 3,          // 买入价
        Ask1Price = 4,          // 卖出价
        TotalVolume = 5,        // 总成交量
        Volatility = 6,         // 隐含波动率
        OpenInterest = 7,       // 持仓量
        RiseSpeed = 8,          // 涨速
        TotalTurnover = 9,      // 总成交金额
        InTheMoneyValue = 10,   // 内涵价值
        InTheMoneyRate = 11,    // 内涵价值%
        TheoryPrice = 12,       // 理论价格
        TimeValue = 13,         // 时间价值
        Delta = 14,             // Delta
        Gamma = 15,             // Gamma
        Vega = 16,              // Vega
        Theta = 17,             // Theta
        Rho = 18,               // Rho
        PrevSettlement = 19,    // 前收盘价
        Open = 20,              // 开盘价
        High = 21,              // 最高价
        Low = 22,               // 最低价
        Settlement = 23,        // 收盘价
        Leverage = 24,          // 理论杠杆倍数
        ActualLeverage = 25,    // 实际杠杆倍数
        PremiumRate = 26,       // 溢价率
    }
}
