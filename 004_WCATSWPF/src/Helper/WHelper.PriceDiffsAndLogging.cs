/*
 * Keeps a per-exchange, per-commodity-type cache of price-difference bands in GlobalHelper's
 * GlobalPriceDiffs and finds the band that covers a given price. It also holds WHelper's shared
 * settings, name tables, prefixes and Win32 declarations. QueryPriceDiffAndUpdateCache fetches the
 * bands through CATSAwaitAdapter and sorts each list. ConvertOriginToCollection turns each list
 * into a lookup keyed by begin price, plus an ascending begin-price array. GetPriceDiffFromGlobal
 * and GetPriceDiffFromList read that cache. AppendEventLog formats a message, writes it to
 * GlobalHelper's log, raises LogAppended for window-bound messages and queues a message box on the
 * WPF dispatcher.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.GYT0;

namespace WCATSWPF.Helper;

public static partial class WHelper
{
    public static async Task QueryPriceDiffAndUpdateCache(bool needDelay = false)
    {
        if (needDelay)
        {
            // Random.Next(0, 80) yields 0 to 79, so the wait is 60,000 to 139,000 ms in whole
            // seconds; for example, 25 gives 85,000 ms.
            var delayTime = new Random().Next(0, 80) * 1000 + 60 * 1000;
            WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug, $"random delay {delayTime} millisec to QueryPriceDiff");
            await Task.Delay(delayTime);
        }
        // A failed or throwing query is only logged, so the cache keeps whatever it held before.
        try
        {
            var ret = await CATSAwaitAdapter.QueryPriceDiff();
            // A return code of 0 counts as success; retVal maps each exchange to commodity codes,
            // and each code to its list of bands.
            if (ret != null && ret.nRetCode == 0)
            {
                foreach (var exchangeKv in ret.retVal)
                {
                    var exchange = exchangeKv.Key;
                    var codeToListMap = exchangeKv.Value;

                    // 获取或创建交易所级别的并发字典
                    var exchangeDict = GlobalHelper.GetInstance().GlobalPriceDiffs.GetOrAdd(exchange,
                        _ => new ConcurrentDictionary<string, PriceDiffCollection>());

                    foreach (var commodityKv in codeToListMap)
                    {
                        var code = commodityKv.Key;
                    
                        // 转换为新的 PriceDiffCollection 格式
                        var sortedList = commodityKv.Value.Select(item => item.DeepClone()).ToList();
                        // The sort is required because ConvertOriginToCollection adds begin prices
                        // in list order, and the later Array.BinarySearch needs them ascending.
                        sortedList.Sort((a, b) => a.beginPrice.CompareTo(b.beginPrice));
                    
                        var newCollection = ConvertOriginToCollection(sortedList);
                        // The code's whole collection is swapped in one step, so readers see
                        // either the old table or the new one, never a half-built one. Codes
                        // absent from this response keep their earlier entries.
                        exchangeDict.AddOrUpdate(code, newCollection, (k, old) => newCollection);
                        
                    }
                }
            }
            else
            {
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, $"QueryPriceDiffAndUpdateCache failed:[{ret?.nRetCode}]{ret?.sErrorMsg}");
            }
        }
        catch (Exception e)
        {
            WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, $"QueryPriceDiffAndUpdateCache Exception:{e.ToString()}");
        }
    }

    /// <summary>
    /// Expects origin sorted by beginPrice. Among items that share a begin price, only the first in
    /// list order is stored, which keeps Items and BeginPrices the same size. MaxDecimalPlaces is
    /// still taken over every item, dropped duplicates included.
    /// </summary>
    private static PriceDiffCollection ConvertOriginToCollection(List<PriceDiff> origin)
    {

        
        var itemsDict = new ConcurrentDictionary<double, PriceDiff>();
        var beginPricesBuilder = ImmutableArray.CreateBuilder<double>(origin.Count);
        var maxDecimalPlaces = 0;

        foreach (var item in origin)
        {
            // 相同起始价只添加一次
            if (itemsDict.TryAdd(item.beginPrice, item))
            {
                beginPricesBuilder.Add(item.beginPrice);
            }
            
            // The precision comes from the priceDiff values, not the begin prices, and later sets
            // how far a looked-up price is rounded.
            maxDecimalPlaces = Math.Max(GetDoubleDecimalPlaces(item.priceDiff), maxDecimalPlaces);
        }

        var beginPrices = beginPricesBuilder.ToImmutable();

        return new PriceDiffCollection
        {
            Items = itemsDict,
            BeginPrices = beginPrices,
            MaxDecimalPlaces = maxDecimalPlaces
        };
    }
    
    
    /// <summary>
    /// Returns NaN when the commodity is null, the cache is empty, or there is no entry for the
    /// commodity's m_strExchange and then its m_strCommodityType; otherwise the band lookup
    /// decides.
    /// </summary>
    public static double GetPriceDiffFromGlobal(Commodity c, double curPriceValue)
    {
        if (c == null || GlobalHelper.GetInstance().GlobalPriceDiffs == null || GlobalHelper.GetInstance().GlobalPriceDiffs.Count == 0)
        {
            return Double.NaN;
        }

        if (!GlobalHelper.GetInstance().GlobalPriceDiffs.TryGetValue(c.m_strExchange, out var codeToListMap))
        {
            return Double.NaN;
        }

        if (codeToListMap == null || !codeToListMap.TryGetValue(c.m_strCommodityType, out var filteredPriceDiffList))
        {
            return Double.NaN;
        }

        return GetPriceDiffFromList(filteredPriceDiffList, curPriceValue);
    }

    /// <summary>
    /// Gives the priceDiff of the band [beginPrice, endPrice) that holds the rounded price. A price
    /// at or past the last band's end gets the last band's value. A price below the first band, or
    /// in a gap between bands, gets NaN.
    /// </summary>
    private static double GetPriceDiffFromList(PriceDiffCollection priceDiffList, double priceValue)
    {
        // 1. 基础校验
        if (priceDiffList == null || priceDiffList.Items.Count <= 0)
        {
            return Double.NaN;
        }

        // 2. 处理 NaN 逻辑 (计算初始基差)
        if (Double.IsNaN(priceValue))
        {
            // A NaN price yields the priceDiff of the lowest band, since BeginPrices is ascending.
            if (priceDiffList.BeginPrices.Count() > 0)
            {
                var first = priceDiffList.BeginPrices.FirstOrDefault();
                if (!Helpers.IsNaNOrInfinityDouble(first) && priceDiffList.Items.TryGetValue(first, out PriceDiff item))
                {
                    return item.priceDiff;
                }
            }
            return Double.NaN;
        }

        // 3. 价格格式化
        int decimalPlaces = priceDiffList.MaxDecimalPlaces > 0 ? priceDiffList.MaxDecimalPlaces : 8;
        // Rounding uses MaxDecimalPlaces, or 8 when that is 0. With 2 places, 3.14159 becomes 3.14
        // before the search.
        double roundedPriceValue = Math.Round(priceValue, decimalPlaces, MidpointRounding.AwayFromZero);

        // 4. 二分查找
        var beginPricesArr = priceDiffList.BeginPrices.ToArray(); 
        // An exact hit returns the match's index. Otherwise ~index is the insertion point, and one
        // less is the last begin price below the value. With begin prices [0, 10, 20], 15 gives
        // -3, so index = 2 - 1 = 1, the band starting at 10. A value of -5 gives -1, which fails
        // the range check.
        int index = Array.BinarySearch(beginPricesArr, roundedPriceValue);

        if (index < 0)
        {
            index = ~index - 1;
        }

        // 5. 区间校验 (检查当前 index 处的区间)
        if (index >= 0 && index < beginPricesArr.Count())
        {
            // BeginPrices and Items hold the same keys when built by ConvertOriginToCollection, so
            // this lookup normally succeeds.
            double beginPrice = beginPricesArr[index];
            
            // 确保查表能成功（防止 BeginPrices 和 Items 不一致，极少发生）
            if (!Helpers.IsNaNOrInfinityDouble(beginPrice) && priceDiffList.Items.TryGetValue(beginPrice, out PriceDiff item))
            {
                // The end is exclusive: with a band [10, 20), 20 itself fails here and can match
                // only the next band or the overflow check below.
                if (roundedPriceValue >= item.beginPrice && roundedPriceValue < item.endPrice)
                {
                    // 【业务逻辑保留】注意：这里返回 item.priceDiff，而不是 item.limitPrice
                    return item.priceDiff; 
                }
            }
        }

        // 6. 越界缓冲逻辑 (检查最后一个区间)
        if (priceDiffList.BeginPrices.Count() > 0)
        {
            // Only a value at or above the last band's endPrice takes this path, and it gets that
            // band's priceDiff; a value falling in an earlier gap still ends as NaN.
            double lastBeginPrice = priceDiffList.BeginPrices.LastOrDefault();
            if (!Helpers.IsNaNOrInfinityDouble(lastBeginPrice) && priceDiffList.Items.TryGetValue(lastBeginPrice, out PriceDiff item))
            {
                if (roundedPriceValue >= item.endPrice)
                {
                    // 【业务逻辑保留】注意：这里返回 item.priceDiff
                    return item.priceDiff;
                }
            }
        }
        return Double.NaN;
    }
    
    private static string _strStartUpPath = string.Empty;
    /// <summary>
    /// ini文件操作对象
    /// </summary>
    public static WCATSWPF.Helper.IniRW iniReadWriter = new WCATSWPF.Helper.IniRW("");
    /// <summary>
    /// ini文件特殊字段操作
    /// </summary>
    public static WCATSWPF.Helper.IniRW specialIniReadWriter = new WCATSWPF.Helper.IniRW("special.ini");

    /// <summary>
    /// EXE文件名
    /// </summary>
    private static string _strExeFileName = string.Empty;
    /// <summary>
    /// 程序完整路径名
    /// </summary>
    private static string _strExeFileFullName = string.Empty;

    /// <summary>
    /// Starts at 0 and is public and writable.
    /// </summary>
    public static int HSCreditAlgoLimit = 0;

    /// <summary>
    /// Sequential layout with two 4-byte unsigned fields, matching the Win32 structure that
    /// GetLastInputInfo fills through the ref parameter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct LASTINPUTINFO
    {
        [MarshalAs(UnmanagedType.U4)] public int cbSize;
        [MarshalAs(UnmanagedType.U4)] public uint dwTime;
    }

    [DllImport("user32.dll")]
    private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

    [DllImport("winmm.dll", CharSet = CharSet.Unicode)]
    private static extern bool PlaySound(string pszSound, int hmod, int fdwSound);

    internal struct Win32Point
    {
        public int X;
        public int Y;
    }

    /// <summary>
    /// Created unsignaled, so the first wait on it blocks until Set is called; being an
    /// AutoResetEvent, each Set releases a single waiter.
    /// </summary>
    private static System.Threading.AutoResetEvent geventSaveGlobalSystemParam = new System.Threading.AutoResetEvent(false);

    private static object objlistToSaveSysParamsLock = new object();
    /// <summary>
    /// Maps algorithm parameter names, and the level values AGGRESSIVE, NEUTRAL and PASSIVE, to
    /// "Res_" resource keys; startTime and beginTime share Res_StartTime.
    /// </summary>
    private static System.Collections.Generic.IDictionary<string, string> _AlgoParamNameToChineseMap = new Dictionary<string, string>{
        {"startTime", "Res_StartTime"},
        {"beginTime", "Res_StartTime"},
        {"endTime", "Res_EndTime"},
        {"aggressiveLevel", "Res_LevelOfAggression"},
        {"forceToTradeAll", "Res_IsItMandatoryToCompleteTheTransaction"},
        {"limitPrice", "Res_LimitPrice"},
        {"participateRate", "Res_Participation"},
        {"highLimitPrice", "Res_PriceCeiling"},
        {"lowLimitPrice", "Res_FloorPrice"},
        {"tradingStyle", "Res_TradingStyle"},
        {"totalDuration", "Res_RunningTime"},
        {"orderType", "Res_OrderType"},
        {"price", "Res_OrderPrice_XiaDanJiaGe"},
        {"priceType", "Res_PriceType"},
        {"priceValue", "Res_Price"},
        {"ticks", "Res_UpAndDownTicks"},
        {"stopPrice", "Res_StopPrice"},
        {"AGGRESSIVE","Res_Active"},
        {"NEUTRAL","Res_Neutral"},
        {"PASSIVE","Res_Passive"},
        {"clipSize", "Res_QuanitityOfSingleOrder"},
        {"timeDelay", "Res_OrderInterval"},
        {"minSize", "Res_MimimumQuantity"},
        {"confidence", "Res_Confidence"},
        {"minInterval", "Res_MinimumOrderInterval"},
        {"showSize", "Res_QuanitityOfSingleOrder_DanCiShuLiang"},
        {"plusOne", "Res_WhetherToHangToTheTopOfTheOrderQueue"},
        {"targetRate", "Res_FollowUpRatio"},
        {"priceThresholds", "Res_PriceThreshold"},
        {"participateRateThresholds", "Res_VolumeFollowingRatioThreshold"},
        {"numberOfThresholds", "Res_ThresholdNumber"}
    };
    
    /// <summary>
    /// A80B and ZYA8 begin with A8 and ZY, so a prefix test for the shorter strings also matches
    /// the longer ones.
    /// </summary>
    public static readonly string SELREVEXPrefix = "SELREVEX";
    public static readonly string ATPPrefix = "ATP";
    public static readonly string XTSPrefix = "XTS";
    public static readonly string A5Prefix = "A5";
    public static readonly string AOPRPrefix = "OPR";
    public static readonly string RISKFILLPrefix = "RISKFILL";
    public static readonly string ZYProfix = "ZY";
    public static readonly string A8Profix = "A8";
    public static readonly string A80BProfix = "A80B";
    public static readonly string ZYA8Profix = "ZYA8";

    /// <summary>
    /// Lower-case type names for overseas futures, futures, stocks, ggt, options and eqd.
    /// </summary>
    private static readonly string _OverseaFuturetype = "overseafuture";
    private static readonly string _FutureType = "future";
    private static readonly string _StockType = "stock";
    private static readonly string _GGTType = "ggt";
    private static readonly string _OptionType = "option";
    private static readonly string _EQDType = "eqd";

    private static string CTPBase64SystemInfo { get; set; } = string.Empty;


    private static string CPUInfo = string.Empty;
    private static object SyncGetCPUInfo = new object();

    /// <summary>
    /// A plain HashSet, which is not synchronized by itself.
    /// </summary>
    private static HashSet<string> _GeneratedGuids = new HashSet<string>();

    public static bool IsTradeRegistrationEnable { get; private set; } = true;

    private static string _opStation = string.Empty;

    //25/2/25 增加字段来识别账户类型中是否是 交易类型（xx_acc_jyFT） 还是交易服务器类型（xx_acc_zsQH）
    private static object _AcctTypeMutex = new object();
    private static List<string> _AcctTypes = new List<string>();

    public static System.Collections.Concurrent.ConcurrentDictionary<string, string> EQDAcctToUserIdMaps = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
    public static System.Collections.Concurrent.ConcurrentDictionary<string, string> EQDTokenMaps = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();

    public static bool IsNotSubOrderTradeUpdate = false;

    public static string StrategyListString = string.Empty;

    /// <summary>
    /// Only these four sub-instance statuses have text here; looking up any other status through
    /// the indexer throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<WCATSWPF.ViewModel.Strategy.GYT0.GYT0SubInstanceStatus, string> GYT0SubStatusTextDic = new Dictionary<GYT0SubInstanceStatus, string>()
    {
        { GYT0SubInstanceStatus.Pending, "pending" },
        { GYT0SubInstanceStatus.Running, "running" },
        { GYT0SubInstanceStatus.PendingStop, "pending stop" },
        { GYT0SubInstanceStatus.Stopped, "stopped" },
    };

    //启动CEP时劫持的CEP算法节点Key
    //启动算法2配置节点上启动算法1
    public static readonly string CEPNodeKey = "CEP";
    public static readonly string CEPAlgoIdConfKey = "StartAlgo2WhichNode";

    //LoginNode
    public static readonly string CEPLoginNodeConfKey = "AcctLoginNode";

    /// <summary>
    /// InitializeCepDics runs on the first Value access rather than at type load. Lazy's default
    /// mode runs it once even if several threads ask at the same time.
    /// </summary>
    private static readonly System.Lazy<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> _cepDics = new System.Lazy<List<Dictionary<string, string>>>(InitializeCepDics);

    public static List<RccRiskCheck13Params> RccRiskCheck13Params = new List<RccRiskCheck13Params>();

    /// <summary>
    /// Raised for each message meant for a window (event window, alert window, message box), so
    /// the window that shows them can take it.
    /// </summary>
    public static event EventHandler<WCATSWPF.DataModel.LogAppendEventArgs> LogAppended;

    /// <summary>Writes the message to the program's log (GlobalHelper's back-end log).</summary>
    public static void AppendEventLog(WCATSWPF.Const.LogLevel level, string format, params object[] args)
    {
        // This short form sends the message to the debug window only, with empty source and title.
        AppendEventLog(level, WCATSWPF.Const.LogShowType.DebugWindow, string.Empty, string.Empty, format, args);
    }

    /// <summary>
    /// Writes the message to the program's log and hands it to the windows its show type names:
    /// LogAppended for the event and alert windows, a message box for MsgBox.
    /// </summary>
    public static void AppendEventLog(WCATSWPF.Const.LogLevel level, WCATSWPF.Const.LogShowType showType, string source, string title, string format, params object[] args)
    {
        // LogLevel.None drops the message before any formatting or output.
        if (level == WCATSWPF.Const.LogLevel.None)
        {
            return;
        }
        string text = FormatLog(format, args);
        GlobalHelper.GetInstance().AppendEventLog(source, title, text, level, showType);
        // Any of the three window flags raises LogAppended, MsgBox included. For EventWindow |
        // MsgBox, the event carries IsEventLog true and the alert flag false, and a message box
        // follows.
        const WCATSWPF.Const.LogShowType windows = WCATSWPF.Const.LogShowType.EventWindow | WCATSWPF.Const.LogShowType.AlertWindow | WCATSWPF.Const.LogShowType.MsgBox;
        if ((showType & windows) != 0)
        {
            var log = new WCATSWPF.DataModel.LogModel { Time = DateTime.Now, Source = source, Title = title, Description = text, LevelValue = (int)level, IsEventLog = (showType & WCATSWPF.Const.LogShowType.EventWindow) != 0 };
            // Raised on the calling thread with a null sender; handlers that touch UI objects run
            // on whatever thread logged.
            LogAppended?.Invoke(null, new WCATSWPF.DataModel.LogAppendEventArgs(log, (showType & WCATSWPF.Const.LogShowType.AlertWindow) != 0));
        }
        if ((showType & WCATSWPF.Const.LogShowType.MsgBox) != 0)
        {
            ShowLogMsgBox(text, title);
        }
    }

    /// <summary>Kept apart so that logging without a message box loads no WPF assembly.</summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void ShowLogMsgBox(string text, string title)
    {
        // Without a running WPF Application the box is skipped. BeginInvoke queues the box and
        // returns, so the logging thread never waits on it.
        if (System.Windows.Application.Current != null)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => MessageBoxUtils.WPFMessageBox.Show(text, title)));
        }
    }

    /// <summary>Another name of AppendEventLog.</summary>
    public static void Log(WCATSWPF.Const.LogLevel level, string format, params object[] args)
    {
        AppendEventLog(level, format, args);
    }

    /// <summary>The format filled with the arguments; without arguments, or when they do not fit it, the text as it is with the arguments after it.</summary>
    private static string FormatLog(string format, object[] args)
    {
        // A null format is treated as empty text.
        format = format ?? string.Empty;
        if (args == null || args.Length == 0)
        {
            return format;
        }
        try
        {
            return string.Format(format, args);
        }
        catch (FormatException)
        {
            // When placeholders don't fit the arguments, the raw text is kept and the arguments
            // are appended: format "a {1}" with the single argument x gives "a {1} x".
            return format + " " + string.Join(", ", args);
        }
    }
}
