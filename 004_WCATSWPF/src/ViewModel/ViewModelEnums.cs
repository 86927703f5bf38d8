/*
 * Shared view-model enums for function kinds, chart periods, navigation pages, settings tabs,
 * strategy status and type, and tree nodes. StrategyDbStatus carries Description resource keys for
 * display. Its values fall in groups: 0 to 2 match StrategyStatus, 100 to 107 cover submission and
 * order outcomes, and 200 is auto-sell. StrategyStatus gives many alias names to the value 0, so
 * turning 0 back into a name yields one of several equal members.
 */
using System.ComponentModel;

namespace WCATSWPF.ViewModel
{
    public enum FunctionType
    {
        UniversalStrategy = 0,
        AlgoOrder = 1
    }

    /// <summary>
    /// K线周期
    /// </summary>
    public enum KXPeriod
    {
        /// <summary>
        /// Values rise with period length, so comparing values compares periods, e.g. Min15 (1)
        /// &lt; Day (4).
        /// </summary>
        Min1 = 0,
        Min15 = 1,
        Min30 = 2,
        Min60 = 3,
        Day = 4,
        Week = 5,
        Month = 6,
        Quarter = 7,
        Year = 8
    }

    public enum NavigateParentPageType
    {
        Personal = 0,
        Strategy = 1,
        HQ = 2,
        Trade = 3,
        OTC = 4,
        SecuritiesLend = 5,
        PythonBackTest = 6,
        LocalTickTest = 7,
        CSFrame = 8,
        CSJavaFrame = 9,
        /// <summary>
        /// UnKnown is last at 10, not 0, so a default value of zero means Personal.
        /// </summary>
        UnKnown = 10
    }

    public enum SettingTabIndex
    {
        BasicType = 0,
        TradeType = 1
    }

    public enum StrategyDbStatus
    {
        [Description("Res_InProgress")]
        Executing = 0,
        [Description("Res_NotStarted")]
        Ready = 1,
        [Description("Res_StopIt")]
        Stopped = 2,
        /// <summary>
        /// Values jump from 2 to 100. Submitting is 103 though declared after AutoSell (200), so
        /// ordering by value puts it just before Done (104).
        /// </summary>
        [Description("Res_Submitted")]
        Submitted = 100,
        [Description("Res_Success")]
        Succeed = 101,
        [Description("Res_Failed")]
        Failed = 102,
        [Description("Res_AutoSell")]
        AutoSell = 200,
        [Description("Res_Submitting")]
        Submitting = 103,
        [Description("Res_Complete")]
        Done = 104,
        [Description("Res_CancelledOrder")]
        CancelSuccessed = 105,
        [Description("Res_CancelReject")]
        CancelFailed = 106,
        /// <summary>
        /// This member alone has no Description attribute, so a description lookup finds no
        /// resource key for it.
        /// </summary>
        ConditionNotMet = 107
    }

    public enum StrategyOperationType
    {
        /// <summary>
        /// Auto is 0, the default value of an unset StrategyOperationType.
        /// </summary>
        Auto = 0,
        Start = 1,
        Stop = 2,
        Pause = 3,
        Resume = 4
    }

    public enum StrategyStatus
    {
        /// <summary>
        /// Executing 0, Ready 1 and Stopped 2 match the same values in StrategyDbStatus, so an int
        /// cast maps between the two enums.
        /// </summary>
        Executing = 0,
        Ready = 1,
        Stopped = 2,
        /// <summary>
        /// The names the strategy pages give the executing state.
        /// </summary>
        Running = Executing,
        /// <summary>
        /// Every alias here equals 0, so a test such as status == Running is also true for None or
        /// Initializing.
        /// </summary>
        Trading = Executing,
        Tradeable = Executing,
        SentInstruction = Executing,
        Passby = Executing,
        Strategy_Running = Executing,
        Initializing = Executing,
        None = Executing
    }

    public enum StrategyStatusEx
    {
        /// <summary>
        /// Values differ from StrategyStatus: Stopped is 4 here but 2 there, and 0 here is UnKnown
        /// rather than Executing.
        /// </summary>
        UnKnown = 0,
        Running = 1,
        Pause = 2,
        Complete = 3,
        Stopped = 4,
        Rejected = 5,
        Overdue = 6
    }

    public enum StrategyType
    {
        /// <summary>
        /// Values are explicit and contiguous from 0 to 65, so the next free value is 66.
        /// </summary>
        Alog = 0,
        Buy_ScanOrder = 1,
        Buy_RiseLimit = 2,
        Track_Limit = 3,
        Buy_AutoFollowOrder = 4,
        Sell_ScanOrder = 5,
        Sell_AutoFollowOrder = 6,
        Trade_Compose = 7,
        MultiStrategyTrade_Compose = 8,
        FutureStockArbitrage = 9,
        ETFArbitrage = 10,
        GPDX = 11,
        GaltalioArbitrage = 12,
        GridTrade = 13,
        SingleOrder = 14,
        FutureMarketMake = 15,
        ToTimeOrder = 16,
        GYQD = 17,
        ToPriceOrder = 18,
        ToVolumOrder = 19,
        AccountPortfolioBuy = 20,
        RatioOfFuturesPoints = 21,
        RatioOfFuturesPointsGrid = 22,
        ETFAndFuturesHedge = 23,
        LocalStrategy = 24,
        ArbitragePortfolio = 25,
        BasketDerivativeStrategy = 26,
        GYT0 = 27,
        StareMarket = 28,
        VolT0 = 29,
        ComprehensiveStrategy = 30,
        GXPair3 = 31,
        TTrade = 32,
        CreditAlgoClosePosition = 33,
        PledgeAlgoClosePosition = 34,
        GYT0Plus = 35,
        TradeSvc = 36,
        GYBB = 37,
        OptionHedge = 38,
        LHHJT0 = 39,
        TLT0 = 40,
        PortfolioService = 41,
        LLT0Plus = 42,
        TLT0_ZY = 43,
        HXT0 = 44,
        YLT0 = 45,
        ZCETFT0 = 46,
        ZCT0 = 47,
        KFT0 = 48,
        PairTrading3 = 49,
        QNDT0 = 50,
        XTT0 = 51,
        VolT02 = 52,
        FTT0 = 53,
        A5CreditAlgoClosePosition = 54,
        A5PledgeAlgoClosePosition = 55,
        A5TradeSvc = 56,
        HXSTableT0 = 57,
        KFPlusT0 = 58,
        GoldETF = 59,
        Pairs3 = 60,
        XHT0 = 61,
        JGT0 = 62,
        KFGYT0 = 63,
        KFGYPlusT0 = 64,
        SYWT0 = 65
    }

    public enum TreeNodeType
    {
        /// <summary>
        /// Root, middle and leaf levels, valued 0 to 2 by depth.
        /// </summary>
        Root = 0,
        MiddleNode = 1,
        LeafNode = 2
    }
}
