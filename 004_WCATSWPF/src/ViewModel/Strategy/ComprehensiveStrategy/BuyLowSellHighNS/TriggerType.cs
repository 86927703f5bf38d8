/*
 * Trigger kinds for the buy-low-sell-high strategy, each with a Description resource key for its
 * label.
 */
using System.ComponentModel;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS
{
    /// <summary>
    /// 触发类型
    /// </summary>
    public enum TriggerType
    {
        [Description("Res_MovingAverageDeviation")]
        AverageOffset = 0,

        [Description("Res_IntradayDecline")]
        DayDown = 1,

        [Description("Res_DayUp")]
        DayUp = 2,
    }
}
