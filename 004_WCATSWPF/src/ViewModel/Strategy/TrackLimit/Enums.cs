namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
    /// <summary>
    /// Values are explicit and not in declaration order: ZMLMR is 3, ZTMR 4 and CBMR 5, so go by
    /// value, not position.
    /// </summary>
    public enum TrackingLimitInstanceType
    {
        BL = 0,
        ZSSL=1,
        MR=2,        
        CBMR=5,
        ZTMR=4,
        ZMLMR=3,
    }

    /// <summary>
    /// Values are sparse, so casting an arbitrary int may give an undefined member.
    /// </summary>
    public enum TradePriceType
    {
        /// <summary>
        /// 未知
        /// </summary>
        NNULL = 0,
        /// <summary>
        /// 特定价
        /// </summary>
        SpecicalPrice = 1,
        LastClosedPrice = 2,
        /// <summary>
        /// 跟盘价
        /// </summary>
        TopPrice = 6,
        /// <summary>
        /// 抢盘价
        /// </summary>
        MarketPrice = 19,
        /// <summary>
        /// Board-block price: the tracking-limit request sends no price type code or price for it,
        /// so its number stays on this side (no screen offers it yet).
        /// </summary>
        Boardblock,
    }

    /// <summary>
    /// Same values as ToPriceOrder.TradePriceDiffTypeEnum.
    /// </summary>
    public enum TradePriceDiffTypeEnum
    {
        PRICE_DIFF_TYPE_ABS = 1,//价差类型为绝对值
        PRICE_DIFF_TYPE_RATIO = 2//价差类型为百分比
    }

    /// <summary>
    /// Starts at 1, so the default 0 is neither alert nor order.
    /// </summary>
    public enum AlertOrOrderFlag
    {
        Alert = 1, //提醒
        Order = 2,  //下单
    }

    /// <summary>
    /// The tabs of an instance's detail panel by index: 综合 (the time-sharing chart, _TabName_FS),
    /// 状态 (_TabName_Stat) and 成交 (_TabName_OrderList), the indices TabChangedEvent sets.
    /// </summary>
    public enum InstanceExtraViewTabEnum
    {
        综合 = 0,
        状态 = 1,
        成交 = 2
    }
}
