/*
 * Enums for to-price and condition order screens: operation mode, price-difference kind, watched
 * price kinds and strategy subtypes whose Description attributes carry resource keys, plus a
 * position-visibility toggle.
 */
namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    /// <summary>
    /// Implicit values are Add=0, View=1 and Alter=2.
    /// </summary>
    public enum OprationTypeEnum
    {
        Add,
        View,
        Alter,
    }

    /// <summary>
    /// A single read-write flag for showing the position.
    /// </summary>
    public interface IShowPosition
    {
        bool IsShowPosition { get; set; }
    }

    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no member.
    /// </summary>
    public enum TradePriceDiffTypeEnum
    {
        PRICE_DIFF_TYPE_ABS = 1,//价差类型为绝对值
        PRICE_DIFF_TYPE_RATIO = 2//价差类型为百分比
    }

    /// <summary>
    /// The price a profit order watches: the given price (1), the open (2) or the last close (3),
    /// the numbers ToTargetProfitRiseParamViewModel sends as monitorPriceType.
    /// </summary>
    public enum TradeMonitorPriceTypeEnum
    {
        GIVEN = 1,
        OPEN = 2,
        LAST_CLOSE = 3
    }

    /// <summary>
    /// Explicit values keep each subtype's number fixed whatever the member order, and the
    /// Description strings are resource keys.
    /// </summary>
    public enum DJXDStrategeSubType
    {
        #region 到价下单
        [System.ComponentModel.Description("Res_MoreThan")]
        SZTP = 0,
        [System.ComponentModel.Description("Res_MoreThan_DieFuChaoGuo")]
        XDTP = 1,
        [System.ComponentModel.Description("Res_UpTrend")]
        SZQS = 2,
        [System.ComponentModel.Description("Res_DownTrend")]
        XDQS = 3,
        #endregion

        #region 条件下单
        [System.ComponentModel.Description("Res_HighAndLow")]
        CGHL = 4,
        [System.ComponentModel.Description("Res_BottomBounce")]
        CDFT = 5,
        [System.ComponentModel.Description("Res_TheEstimatedTotalAmountExceeds")]
        DLXD = 6,
        [System.ComponentModel.Description("Res_RiseToTakeProfitPrice")]
        ZZZY = 7,
        [System.ComponentModel.Description("Res_SeekingHighProfit")]
        XQZY = 8,
        [System.ComponentModel.Description("Res_TrackingHighStopLoss")]
        ZZZS = 9,
        [System.ComponentModel.Description("Res_DropToStopLossPrice")]
        DZZS = 10,
        [System.ComponentModel.Description("Res_StopProfitAndStopLoss")]
        ZYZS = 11,

        #endregion
               
    }

    public enum WatchPriceTypeValue
    {
        /// <summary>
        /// 最新价（参考价）
        /// 最新成交价
        /// </summary>
        ZDJ = 1,
        /// <summary>
        /// 买入价
        /// 委托参数的买入价 / 对方价
        /// </summary>
        JK,
        /// <summary>
        /// 卖出价
        /// 委托参数的卖出价 / 己方价
        /// </summary>
        ZS,

        /// <summary>
        /// Implicit numbering continues after ZS=3: ZGJ is 4, ZDJG 5 and CBJ 6, so 7 to 9 are
        /// unused before JKSL=10.
        /// </summary>
        ZGJ,
        ZDJG,
        CBJ,

        JKSL = 10,
        JKJY = 11

    }
}
