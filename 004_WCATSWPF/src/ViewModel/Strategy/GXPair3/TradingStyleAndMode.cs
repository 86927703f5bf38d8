/*
 * Trading style widths, from Tight at 0 to Unlimited at 4, and execution modes TWAP, VWAP and
 * VolumeInline.
 */
using CATSBizManager_CSharp;
using System.ComponentModel;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using WCATSWPF.Contracts;
using WCATSWPF.Controls;
using WCATSWPF.DataService;
using WCATSWPF.ViewModel.Strategy.PairTrading3;

namespace WCATSWPF.ViewModel.Strategy.GXPair3;

public enum TradingStyle
{
    /// <summary>
    /// These descriptions are literal Chinese text, not resource keys like the other enums use.
    /// </summary>
    [Description("紧")]
    Tight = 0,
    [Description("正常")]
    Normal = 1,
    [Description("宽")]
    Wide = 2,
    [Description("更宽")]
    MoreWide = 3,
    [Description("无限制")]
    Unlimited = 4,
}

public enum TradingMode
{
    TWAP = 0,
    VWAP = 1,
    VolumeInline = 2
}
