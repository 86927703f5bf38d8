using System.Runtime.ConstrainedExecution;

namespace WCATSWPF.Common;


/// <summary>
/// Keys that are compared or stored as identifiers must keep their exact spelling, even where it
/// reads oddly, or matching saved data breaks.
/// </summary>
public static class ConstParam
{
    /// <summary>
    /// 存在拆单，无法显示对应OrderNo
    /// </summary>
    public static string SplitOrderError => "存在拆单，无法显示对应OrderNo";
    /// <summary>
    /// 存在拆单信息，不再显示OrderID信息
    /// </summary>
    public static string CanNotGetOrderId => ResourcesHelper.GetResource("Res_ThereAreSplitOrdersOrderIDCannotBeObtained");

    /// <summary>
    /// 已触发
    /// </summary>
    public static string Triggered => ResourcesHelper.GetResource("Res_Triggered");
    /// <summary>
    /// 未触发
    /// </summary>
    public static string UnTriggered => ResourcesHelper.GetResource("Res_NotTriggered");

    /// <summary>
    /// 订单下单超时，CAT服务未返回结果，或者发生任务异常
    /// </summary>
    public static string OrderServerError => ResourcesHelper.GetResource("Res_OrderTimeoutCatServerDidNotReturnResultsOrTaskException");

    /// <summary>
    /// 综合策略
    /// </summary>
    public const string ComprehensiveStrategy = "ComprehensiveStrategy";
    /// <summary>
    /// 低买高卖
    /// </summary>
    public const string BuyLowSellHigh = "BuyLowSellHigh";
    /// <summary>
    /// 自动买低
    /// </summary>
    public const string AutoBuyLow = "AutoBuyLow";
    /// <summary>
    /// 自动卖高
    /// </summary>
    public const string AutoSellLow = "AutoSellLow";


    /// <summary>
    /// 篮子买入
    /// </summary>
    public const string BasketBuying = "BasketBuying";
    /// <summary>
    /// 攻击买入
    /// </summary>
    public const string AttackBuying = "AttackBuying";
    /// <summary>
    /// 攻击卖出
    /// </summary>
    public const string AttackSelling = "AttackSelling";
    /// <summary>
    /// 快速交易持仓
    /// </summary>
    public const string FastTradingPosition = "FastTradingPosition";
    /// <summary>
    /// 快速交易 攻击卖出
    /// </summary>
    public const string FastTradingAttackSelling = "FastTradingAttackSelling";
    /// <summary>
    /// 快速交易 自动卖低
    /// </summary>
    public const string FastTradingAutoSellLow = "FastTradingAutoSellLow";
    /// <summary>
    /// 快速交易 主页
    /// </summary>
    public const string FastTradingHome = "FastTradingHome";


    /// <summary>
    /// The spelling is part of the value; changing it breaks any comparison against stored or
    /// returned text.
    /// </summary>
    public const string Faild = "Faild";


    /// <summary>
    /// Unit scaling factors, for example amount / TenThousand gives an amount in units of ten
    /// thousand.
    /// </summary>
    public const double TenThousand = 1e4;
    public const double Million = 1e6;

    /// <summary>
    /// Small tolerance for double comparisons.
    /// </summary>
    public const double Millionth = 1e-6;

    /// <summary>
    /// 证券金融
    /// </summary>
    public const string SecuritiesFinance = "证券金融";

    /// <summary>
    /// Upper bound for amounts, equal to 10,000,000,000.
    /// </summary>
    public const double MaxAmt = 1e10;

    /// <summary>
    /// 下单超时
    /// </summary>
    public static readonly TimeSpan WaitServerTimeout = TimeSpan.FromSeconds(15);

    /// <summary>
    /// 下单超时毫秒
    /// </summary>
    public static int WaitServerTimeoutMilliseconds => (int)WaitServerTimeout.TotalMilliseconds;


    /// <summary>
    /// Time format string, for example 09:30:05 becomes "093005".
    /// </summary>
    public const string HHmmss = "HHmmss";
}
