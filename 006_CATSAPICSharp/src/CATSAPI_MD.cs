/*
 * Exposes the native catsapi.dll market-data functions to C# and sends every callback-taking call
 * through a managed layer. Each feature is a group of entry points on one native handle:
 * handle-only PreSub, PreUnSub or Prepare calls, a Subscribe, UnSubscribe or Execute call that
 * takes callbacks, and handle-only Fetch calls, which the summaries label as the request and its
 * results. The callback-taking externs are private, carry an _Internal suffix and are bound by
 * EntryPoint to the export of the public name, so callers reach them only through the public
 * static wrappers at the end. Each wrapper packs the caller's answer callback and argument into a
 * new CATSCallbackWrapper, passes it to AddCallbackRef, and hands the library
 * CATSCallbackWrapper.ExecCallback and the wrapper's PSequence instead. Subscribe wrappers also
 * pass their publish callback to AddCallbackRef, but give it and its own argument to the library
 * unchanged; every wrapper returns the native int result as is.
 */
using System;
using System.Runtime.InteropServices;
namespace CATSAPI_CSharp
{
    // 这里进行回调包装器操作
    public partial class CATSAPI_MD : CATSAPIBase
    {
        /*行情相关的有以下功能(相应请求见catsapi.h)：
        1. 实时行情推送      2. 五档快照推送      3. 批量行情推送     4. 1分钟K线推送 
        5. 买卖价格表推送    6. 历史分笔成交      7. 盘口最新成交      8.10档快照推送
        9. 10档委托序列推送  10.功能2的成交量增幅排行  11.功能3的成交额增幅排行 */

        // --------------------------------   以下为请求及其结果被动查询接口   --------------------------------------
        /// <summary>实时行情推送(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_MarketData( IntPtr hHandle);

        /// <summary>实时行情推送订阅</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_MarketData")]
        private static extern int CATSAPI_Subscribe_MarketData_Internal( IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);

        /// <summary>退订实时行情推送(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_MarketData( IntPtr hHandle);

        /// <summary>退订实时行情推送</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_MarketData")]
        private static extern int CATSAPI_UnSubscribe_MarketData_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>获取实时行情</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_MarketDataResult( IntPtr hHandle);

        /// <summary>五档快照推送(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_MarketDataSnapshot( IntPtr hHandle);

        /// <summary>五档快照推送订阅</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_MarketDataSnapshot")]
        private static extern int CATSAPI_Subscribe_MarketDataSnapshot_Internal( IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);

        /// <summary>退订五档快照推送(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_MarketDataSnapshot( IntPtr hHandle);

        /// <summary>退订五档快照推送</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_MarketDataSnapshot")]
        private static extern int CATSAPI_UnSubscribe_MarketDataSnapshot_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>获取五档快照</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_MarketDataSnapshotResult( IntPtr hHandle);

        /// <summary>批量行情推送(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_BatchMarketData( IntPtr hHandle);

        /// <summary>批量行情推送订阅</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_BatchMarketData")]
        private static extern int CATSAPI_Subscribe_BatchMarketData_Internal( IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);

        /// <summary>退订批量行情推送(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_BatchMarketData( IntPtr hHandle);

        /// <summary>退订批量行情推送</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_BatchMarketData")]
        private static extern int CATSAPI_UnSubscribe_BatchMarketData_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>获取批量行情</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_BatchMarketDataResult( IntPtr hHandle);

        /// <summary>1分钟K线推送(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_BarMarketData( IntPtr hHandle);

        /// <summary>1分钟K线推送订阅</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_BarMarketData")]
        private static extern int CATSAPI_Subscribe_BarMarketData_Internal( IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);

        /// <summary>退订1分钟K线推送(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_BarMarketData( IntPtr hHandle);

        /// <summary>退订1分钟K线推送</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_BarMarketData")]
        private static extern int CATSAPI_UnSubscribe_BarMarketData_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>获取1分钟K线</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_BarMarketDataResult( IntPtr hHandle);

        /// <summary>买卖价列表推送(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_PriceList( IntPtr hHandle);

        /// <summary>买卖价列表推送订阅</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_PriceList")]
        private static extern int CATSAPI_Subscribe_PriceList_Internal( IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);

        /// <summary>退订买卖价列表推送(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_PriceList( IntPtr hHandle);

        /// <summary>退订买卖价列表推送</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_PriceList")]
        private static extern int CATSAPI_UnSubscribe_PriceList_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>获取退订买卖价列表</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PriceListResult( IntPtr hHandle);

        /// <summary> 获取买卖价列表推送 </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PubPriceListResult( IntPtr hHandle);

        /// <summary>历史分笔成交(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_StockMatchDetail( IntPtr hHandle);

        /// <summary>历史分笔成交订阅</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_StockMatchDetail")]
        private static extern int CATSAPI_Subscribe_StockMatchDetail_Internal( IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);

        /// <summary>退订历史分笔成交(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_StockMatchDetail( IntPtr hHandle);

        /// <summary>退订历史分笔成交</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_StockMatchDetail")]
        private static extern int CATSAPI_UnSubscribe_StockMatchDetail_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>获取历史分笔成交</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_StockMatchDetailResult( IntPtr hHandle);

        /// <summary>获取历史分笔成交推送</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PubStockMatchDetailResult( IntPtr hHandle);

        /// <summary>盘口最新成交(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_StockMatchDetailL2( IntPtr hHandle);

        /// <summary>盘口最新成交订阅</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_StockMatchDetailL2")]
        private static extern int CATSAPI_Subscribe_StockMatchDetailL2_Internal( IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);

        /// <summary>退订盘口最新成交(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_StockMatchDetailL2( IntPtr hHandle);

        /// <summary>退订盘口最新成交</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_StockMatchDetailL2")]
        private static extern int CATSAPI_UnSubscribe_StockMatchDetailL2_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>获取盘口最新成交</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_StockMatchDetailResultL2( IntPtr hHandle);

        /// <summary>获取盘口最新成交推送</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PubStockMatchDetailResultL2( IntPtr hHandle);

        /// <summary>10档委托序列推送(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_OrderQueue( IntPtr hHandle);

        /// <summary>10档委托序列推送订阅</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_OrderQueue")]
        private static extern int CATSAPI_Subscribe_OrderQueue_Internal( IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);

        /// <summary>退订10档委托序列推送(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_OrderQueue( IntPtr hHandle);

        /// <summary>退订10档委托序列推送</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_OrderQueue")]
        private static extern int CATSAPI_UnSubscribe_OrderQueue_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>10档队列推送</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PubOrderQueueResult( IntPtr hHandle);

        /// <summary>10档委托序列-委托序列</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_PubOrderQueueResult_Orders( IntPtr hHandle);

        /// <summary>获取历史分时K线文件地址(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryHisMinFilePath( IntPtr hHandle);

        /// <summary>获取历史分时K线文件地址</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryHisMinFilePath")]
        private static extern int CATSAPI_Execute_QueryHisMinFilePath_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>历史分时K线文件地址结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryHisMinFilePathResult( IntPtr hHandle);

        /// <summary>历史分时K线文件地址集 </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryHisMinFilePathResult_FilePaths( IntPtr hHandle);

        /// <summary>查询区间分时K线记录(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryRangeMinBar( IntPtr hHandle);

        /// <summary>查询区间分时K线记录</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryRangeMinBar")]
        private static extern int CATSAPI_Execute_QueryRangeMinBar_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>查询区间分时K线记录</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryRangeMinBarNew")]
        private static extern int CATSAPI_Execute_QueryRangeMinBarNew_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>查询区间分时K线记录结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryRangeMinBarResult( IntPtr hHandle);

        /// <summary>CATSAPI_Prepare_DownloadFile(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_DownloadFile( IntPtr hHandle);

        /// <summary>CATSAPI_Execute_DownloadFile</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_DownloadFile")]
        private static extern int CATSAPI_Execute_DownloadFile_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>CATSAPI_Fetch_DownloadFileResult</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_DownloadFileResult( IntPtr hHandle);

        /// <summary>CATSAPI_Prepare_QueryStockInfo(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryStockInfo( IntPtr hHandle);

        /// <summary>CATSAPI_Execute_QueryStockInfo</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryStockInfo")]
        private static extern int CATSAPI_Execute_QueryStockInfo_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>CATSAPI_Fetch_QueryStockInfoResult</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryStockInfoResult( IntPtr hHandle);

        /// <summary>CATSAPI_Fetch_QueryStockInfoResult_StockInfo </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryStockInfoResult_StockInfo( IntPtr hHandle);

        /// <summary>CATSAPI_Prepare_QueryCommodityInfo(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryCommodityInfo( IntPtr hHandle);

        /// <summary>CATSAPI_Execute_QueryCommodityInfo</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryCommodityInfo")]
        private static extern int CATSAPI_Execute_QueryCommodityInfo_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>CATSAPI_Fetch_QueryCommodityInfoResult</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCommodityInfoResult( IntPtr hHandle);

        /// <summary>CATSAPI_Fetch_QueryCommodityInfoResult_CommodityInfo </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCommodityInfoResult_CommodityInfo( IntPtr hHandle);

        /// <summary>CATSAPI_Prepare_QueryCommodityTypeInfo(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryCommodityTypeInfo( IntPtr hHandle);

        /// <summary>CATSAPI_Execute_QueryCommodityTypeInfo</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryCommodityTypeInfo")]
        private static extern int CATSAPI_Execute_QueryCommodityTypeInfo_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>CATSAPI_Fetch_QueryCommodityTypeInfoResult</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCommodityTypeInfoResult( IntPtr hHandle);

        /// <summary>CATSAPI_Prepare_QueryAcctTypeToCommodityParam(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryAcctTypeToCommodityParam( IntPtr hHandle);

        /// <summary>CATSAPI_Execute_QueryAcctTypeToCommodityParam</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryAcctTypeToCommodityParam")]
        private static extern int CATSAPI_Execute_QueryAcctTypeToCommodityParam_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>CATSAPI_Fetch_QueryAcctTypeToCommodityParamResult</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryAcctTypeToCommodityParamResult( IntPtr hHandle);

        /// <summary>CATSAPI_Prepare_GetCommodityList(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_GetCommodityList( IntPtr hHandle);

        /// <summary>CATSAPI_Execute_GetCommodityList</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetCommodityList")]
        private static extern int CATSAPI_Execute_GetCommodityList_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>CATSAPI_Fetch_GetCommodityListResult</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_GetCommodityListResult( IntPtr hHandle);

        /// <summary>CATSAPI_Fetch_GetCommodityListResult_CommodityList</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_GetCommodityListResult_CommodityList( IntPtr hHandle);

        /// <summary>成交量增幅排行榜(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreSub_IncreaseRateList( IntPtr hHandle);

        /// <summary>成交量增幅排行榜订阅</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Subscribe_IncreaseRateList")]
        private static extern int CATSAPI_Subscribe_IncreaseRateList_Internal( IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg);

        /// <summary>退订成交量增幅排行榜(请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_PreUnSub_IncreaseRateList( IntPtr hHandle);

        /// <summary>退订成交量增幅排行榜</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_UnSubscribe_IncreaseRateList")]
        private static extern int CATSAPI_UnSubscribe_IncreaseRateList_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>获取请求订阅成交量增幅排行榜</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_IncreaseRateListResult( IntPtr hHandle);

        /// <summary>退订成交量增幅排行榜</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_UnSubIncreaseRateListResult( IntPtr hHandle);

        /// <summary>请求K线长度 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryCandles( IntPtr hHandle);

        /// <summary>请求K线长度</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryCandles")]
        private static extern int CATSAPI_Execute_QueryCandles_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求K线长度结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryCandlesResult( IntPtr hHandle);

        /// <summary>批量请求K线长度 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_BatchQueryCandles( IntPtr hHandle);

        /// <summary>批量请求K线长度</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_BatchQueryCandles")]
        private static extern int CATSAPI_Execute_BatchQueryCandles_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>批量请求K线长度结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_BatchQueryCandlesResult( IntPtr hHandle);

        /// <summary>请求密码列表 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_GetPasswordList( IntPtr hHandle);

        /// <summary>请求密码列表</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetPasswordList")]
        private static extern int CATSAPI_Execute_GetPasswordList_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求密码列表结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_GetPasswordListResult( IntPtr hHandle);

        /// <summary>请求A股日历 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_GetAShareCalendar( IntPtr hHandle);

        /// <summary>请求A股日历</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetAShareCalendar")]
        private static extern int CATSAPI_Execute_GetAShareCalendar_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求A股日历结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_GetAShareCalendarResult( IntPtr hHandle);

        /// <summary>请求合约交易时间段 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_GetTradingSessions( IntPtr hHandle);

        /// <summary>请求合约交易时间段</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetTradingSessions")]
        private static extern int CATSAPI_Execute_GetTradingSessions_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求合约交易时间段结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_GetTradingSessionsResult( IntPtr hHandle);

        /// <summary>请求板块列表 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_GetBKList( IntPtr hHandle);

        /// <summary>请求板块列表</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetBKList")]
        private static extern int CATSAPI_Execute_GetBKList_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求板块列表结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_GetBKListResult( IntPtr hHandle);

        /// <summary>请求板块成分股 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_GetBKComps( IntPtr hHandle);

        /// <summary>请求板块成分股</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetBKComps")]
        private static extern int CATSAPI_Execute_GetBKComps_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求板块成分股结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_GetBKCompsResult( IntPtr hHandle);

        /// <summary>请求日线衍生指数 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_GetDayDerivedIndex( IntPtr hHandle);

        /// <summary>请求日线衍生指数</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetDayDerivedIndex")]
        private static extern int CATSAPI_Execute_GetDayDerivedIndex_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求日线衍生指数结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_GetDayDerivedIndexResult( IntPtr hHandle);

        /// <summary>请求财务指标数据 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryFDData( IntPtr hHandle);

        /// <summary>请求财务指标数据</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryFDData")]
        private static extern int CATSAPI_Execute_QueryFDData_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求财务指标数据结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_GetQueryFDDataResult( IntPtr hHandle);

        /// <summary>请求日内K线长度 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_GetIntradayCandles( IntPtr hHandle);

        /// <summary>请求日内K线长度</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetIntradayCandles")]
        private static extern int CATSAPI_Execute_GetIntradayCandles_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求日内K线长度结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_GetIntradayCandlesResult( IntPtr hHandle);

        /// <summary>请求指定分钟内K线快照 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_GetLastMinCandles( IntPtr hHandle);

        /// <summary>请求指定分钟内K线快照</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetLastMinCandels")]
        private static extern int CATSAPI_Execute_GetLastMinCandels_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求指定分钟内K线快照扩展</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetLastMinCandelsNew")]
        private static extern int CATSAPI_Execute_GetLastMinCandelsNew_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求指定分钟内K线快照结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_GetLastMinCandlesResult( IntPtr hHandle);

        /// <summary>请求主力排行榜 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_GetMDRankingList( IntPtr hHandle);

        /// <summary>请求主力排行榜</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetMDRankingList")]
        private static extern int CATSAPI_Execute_GetMDRankingList_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求主力排行榜结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_GetMDRankingListResult( IntPtr hHandle);

        /// <summary>请求股票加速排行榜 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_GetMDAccerRankingList( IntPtr hHandle);

        /// <summary>请求股票加速排行榜</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_GetMDAccerRankingList")]
        private static extern int CATSAPI_Execute_GetMDAccerRankingList_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求股票加速排行榜结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_GetMDAccerRankingListResult( IntPtr hHandle);

        /// <summary>请求市场行情列表 (请求) </summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Prepare_QueryMDList( IntPtr hHandle);

        /// <summary>请求市场行情列表</summary> 
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Execute_QueryMDList")]
        private static extern int CATSAPI_Execute_QueryMDList_Internal( IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg);

        /// <summary>请求市场行情列表结果</summary> 
        [DllImport("catsapi.dll")]
        public static extern int CATSAPI_Fetch_QueryMDListResult( IntPtr hHandle);

        // 以下为兼容csharp跨平台的包装函数
        public static int CATSAPI_Subscribe_MarketData(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The caller's answer callback and its argument are kept together in a fresh
            // CATSCallbackWrapper instead of being handed to the library. A new one is made on
            // every call, so subscribing twice leaves two separate wrappers, each with its own
            // PSequence. Neither the handle nor the callbacks are checked here, so a null
            // pUserOnAnswer is stored as it is.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            // The wrapper is passed to AddCallbackRef before the native call, so whatever
            // AddCallbackRef records is already in place if the library answers before this method
            // returns, for example from another thread.
            AddCallbackRef(wrapperAnswer);
            // Only the publish delegate goes to AddCallbackRef, not its argument, because the
            // delegate itself is handed straight to native code. A delegate marshaled to unmanaged
            // code as a function pointer stays callable only while managed code still holds a
            // reference to it.
            AddCallbackRef(pUserOnPublish);
            // Argument swap traced: if the caller passes answer argument A, the library receives
            // CATSCallbackWrapper.ExecCallback together with wrapperAnswer.PSequence, while A
            // stays in wrapperAnswer.PArg and never reaches native code. The publish pair passes
            // through untouched, so publish notifications carry the caller's own
            // pUserOnPublishArg. The export's int result is returned without being inspected.
            return CATSAPI_Subscribe_MarketData_Internal(hHandle,
                                      pUserOnPublish,
                                       pUserOnPublishArg,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Unsubscribing takes only an answer callback, so a single wrapper is built and no publish
        /// callback is passed anywhere. The wrapper and publish delegate from the earlier subscribe
        /// call are not touched by this method.
        /// </summary>
        public static int CATSAPI_UnSubscribe_MarketData(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The arg given here ends up in the new wrapper's PArg. It has no link to the
            // arguments used when subscribing, so the unsubscribe answer may carry a different
            // context from the subscribe answer.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // The private extern is bound to the CATSAPI_UnSubscribe_MarketData export, so this
            // reaches the native function with this method's own name. ExecCallback and PSequence
            // take the place of the caller's pair.
            return CATSAPI_UnSubscribe_MarketData_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Mirrors CATSAPI_Subscribe_MarketData step for step. Only the private extern differs: it
        /// is bound to the CATSAPI_Subscribe_MarketDataSnapshot export. The handle-only calls of
        /// this feature are CATSAPI_PreSub_MarketDataSnapshot and
        /// CATSAPI_Fetch_MarketDataSnapshotResult.
        /// </summary>
        public static int CATSAPI_Subscribe_MarketDataSnapshot(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // A new wrapper is made on each call here as well, so the library sees this wrapper's
            // PSequence and never pUserOnAnswerArg itself.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(wrapperAnswer);
            // Because the publish delegate is registered on every call, subscribing repeatedly
            // with the same delegate passes it to AddCallbackRef repeatedly. How duplicates are
            // treated depends on AddCallbackRef.
            AddCallbackRef(pUserOnPublish);
            // The export's int is returned unchanged. A failing native call still leaves the
            // wrapper and the publish delegate with AddCallbackRef, since this method undoes
            // neither.
            return CATSAPI_Subscribe_MarketDataSnapshot_Internal(hHandle,
                                      pUserOnPublish,
                                       pUserOnPublishArg,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Counterpart of CATSAPI_UnSubscribe_MarketData for the snapshot feature. It builds one
        /// answer wrapper and routes to the CATSAPI_UnSubscribe_MarketDataSnapshot export.
        /// </summary>
        public static int CATSAPI_UnSubscribe_MarketDataSnapshot(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // ExecCallback with PSequence stands in for the caller's callback and arg. The int
            // from the export is the method's only result.
            return CATSAPI_UnSubscribe_MarketDataSnapshot_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Batch variant of the subscribe pattern. Publish data goes directly to pUserOnPublish
        /// with pUserOnPublishArg, and the answer is routed through a wrapper. It is bound to the
        /// CATSAPI_Subscribe_BatchMarketData export and sits alongside
        /// CATSAPI_Fetch_BatchMarketDataResult.
        /// </summary>
        public static int CATSAPI_Subscribe_BatchMarketData(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The wrapper pairs pUserOnAnswer with pUserOnAnswerArg, and nothing else about the
            // batch request is held in managed code.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(wrapperAnswer);
            // The publish delegate is passed to AddCallbackRef before being marshaled to native
            // code, for the same lifetime reason as in the other subscribe wrappers.
            AddCallbackRef(pUserOnPublish);
            // The order of the two callback pairs matches the extern's signature: publish callback
            // and its argument first, then the answer callback and its argument. Swapping them
            // would send the wrong callback for each kind of notification.
            return CATSAPI_Subscribe_BatchMarketData_Internal(hHandle,
                                      pUserOnPublish,
                                       pUserOnPublishArg,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Batch unsubscribe: one wrapper, no publish callback, routed to the
        /// CATSAPI_UnSubscribe_BatchMarketData export.
        /// </summary>
        public static int CATSAPI_UnSubscribe_BatchMarketData(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // Returns the native result directly. Nothing in this method looks at it.
            return CATSAPI_UnSubscribe_BatchMarketData_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Subscribe wrapper for the bar feature. It is bound to the
        /// CATSAPI_Subscribe_BarMarketData export and sits alongside CATSAPI_PreSub_BarMarketData
        /// and CATSAPI_Fetch_BarMarketDataResult.
        /// </summary>
        public static int CATSAPI_Subscribe_BarMarketData(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // Each call gets its own wrapper and so its own PSequence. Two bar subscriptions can
            // carry different answer arguments without interfering with each other here.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(wrapperAnswer);
            // As in every subscribe wrapper, the publish delegate goes to AddCallbackRef
            // unwrapped. Its argument is passed only to the native call.
            AddCallbackRef(pUserOnPublish);
            // The library gets the publish pair as given and ExecCallback with PSequence for
            // answers.
            return CATSAPI_Subscribe_BarMarketData_Internal(hHandle,
                                      pUserOnPublish,
                                       pUserOnPublishArg,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Bar unsubscribe, routed to the CATSAPI_UnSubscribe_BarMarketData export. Only an answer
        /// callback is involved.
        /// </summary>
        public static int CATSAPI_UnSubscribe_BarMarketData(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The arg passed here is stored in PArg and does not reach native code.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            return CATSAPI_UnSubscribe_BarMarketData_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Subscribe wrapper for the price-list feature, bound to the CATSAPI_Subscribe_PriceList
        /// export. This feature declares two fetch calls: CATSAPI_Fetch_PriceListResult and
        /// CATSAPI_Fetch_PubPriceListResult, the second one named for published data.
        /// </summary>
        public static int CATSAPI_Subscribe_PriceList(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // Same packing as the other subscribe wrappers: the answer callback and its argument
            // are stored together, not sent to the library.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(wrapperAnswer);
            // The publish delegate is passed to AddCallbackRef unwrapped, because the library
            // calls it directly.
            AddCallbackRef(pUserOnPublish);
            // Returns the export's int as is. Publish notifications reach pUserOnPublish without
            // passing through ExecCallback.
            return CATSAPI_Subscribe_PriceList_Internal(hHandle,
                                      pUserOnPublish,
                                       pUserOnPublishArg,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Price-list unsubscribe, bound to the CATSAPI_UnSubscribe_PriceList export.
        /// </summary>
        public static int CATSAPI_UnSubscribe_PriceList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The caller's pair is wrapped in the same way as in every other answer-only wrapper.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // ExecCallback and PSequence replace the caller's pair on the native side.
            return CATSAPI_UnSubscribe_PriceList_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Subscribe wrapper for the match-detail feature, bound to the
        /// CATSAPI_Subscribe_StockMatchDetail export. Like the price list, it declares both a
        /// result fetch and a Pub result fetch, CATSAPI_Fetch_StockMatchDetailResult and
        /// CATSAPI_Fetch_PubStockMatchDetailResult.
        /// </summary>
        public static int CATSAPI_Subscribe_StockMatchDetail(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // A fresh wrapper for this answer, with no sharing across calls.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(wrapperAnswer);
            // Registers the publish delegate, which the library will invoke directly with
            // pUserOnPublishArg.
            AddCallbackRef(pUserOnPublish);
            // The native result is passed back unchanged.
            return CATSAPI_Subscribe_StockMatchDetail_Internal(hHandle,
                                      pUserOnPublish,
                                       pUserOnPublishArg,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Match-detail unsubscribe, bound to the CATSAPI_UnSubscribe_StockMatchDetail export.
        /// </summary>
        public static int CATSAPI_UnSubscribe_StockMatchDetail(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // This call's answer reaches the library as ExecCallback with this wrapper's
            // PSequence.
            return CATSAPI_UnSubscribe_StockMatchDetail_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// The L2 subscribe uses its own export, CATSAPI_Subscribe_StockMatchDetailL2, with fetch
        /// calls whose L2 suffix comes after Result: CATSAPI_Fetch_StockMatchDetailResultL2 and
        /// CATSAPI_Fetch_PubStockMatchDetailResultL2.
        /// </summary>
        public static int CATSAPI_Subscribe_StockMatchDetailL2(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // Wraps the answer pair exactly as in the non-L2 variant.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(wrapperAnswer);
            // The publish delegate is registered before native code can call it.
            AddCallbackRef(pUserOnPublish);
            // Returns the int from the L2 export unchanged.
            return CATSAPI_Subscribe_StockMatchDetailL2_Internal(hHandle,
                                      pUserOnPublish,
                                       pUserOnPublishArg,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// L2 unsubscribe, bound to the CATSAPI_UnSubscribe_StockMatchDetailL2 export.
        /// </summary>
        public static int CATSAPI_UnSubscribe_StockMatchDetailL2(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // The caller's arg stays in the wrapper, and the library receives PSequence.
            return CATSAPI_UnSubscribe_StockMatchDetailL2_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Subscribe wrapper for the order-queue feature, bound to the CATSAPI_Subscribe_OrderQueue
        /// export. Its declared fetch calls are both publish-side:
        /// CATSAPI_Fetch_PubOrderQueueResult and CATSAPI_Fetch_PubOrderQueueResult_Orders.
        /// </summary>
        public static int CATSAPI_Subscribe_OrderQueue(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The answer pair goes into a new wrapper, as in every wrapper here.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(wrapperAnswer);
            // The publish delegate is registered with AddCallbackRef unwrapped.
            AddCallbackRef(pUserOnPublish);
            // The publish pair is forwarded untouched, while ExecCallback and PSequence carry the
            // answer.
            return CATSAPI_Subscribe_OrderQueue_Internal(hHandle,
                                      pUserOnPublish,
                                       pUserOnPublishArg,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Order-queue unsubscribe, bound to the CATSAPI_UnSubscribe_OrderQueue export.
        /// </summary>
        public static int CATSAPI_UnSubscribe_OrderQueue(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // Returns the native result without checking it.
            return CATSAPI_UnSubscribe_OrderQueue_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Execute wrappers from here on follow the unsubscribe shape: one answer callback, one
        /// wrapper, no publish callback. This one is bound to the
        /// CATSAPI_Execute_QueryHisMinFilePath export, and its results are declared as
        /// CATSAPI_Fetch_QueryHisMinFilePathResult and its _FilePaths companion.
        /// </summary>
        public static int CATSAPI_Execute_QueryHisMinFilePath(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // The wrapper holds pUserOnAnswer and arg. The library never receives arg.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            // It is passed to AddCallbackRef before the native call, so it already exists when the
            // answer arrives.
            AddCallbackRef(wrapperAnswer);
            // The int from the export is returned as is.
            return CATSAPI_Execute_QueryHisMinFilePath_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Range query bound to the CATSAPI_Execute_QueryRangeMinBar export, with
        /// CATSAPI_Fetch_QueryRangeMinBarResult declared as its result call.
        /// </summary>
        public static int CATSAPI_Execute_QueryRangeMinBar(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // ExecCallback and PSequence replace the caller's pair.
            return CATSAPI_Execute_QueryRangeMinBar_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Uses the separate CATSAPI_Execute_QueryRangeMinBarNew export but is wrapped identically
        /// to CATSAPI_Execute_QueryRangeMinBar. The only difference seen from managed code is which
        /// native function runs.
        /// </summary>
        public static int CATSAPI_Execute_QueryRangeMinBarNew(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // Returns the result of the New export unchanged.
            return CATSAPI_Execute_QueryRangeMinBarNew_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// File download bound to the CATSAPI_Execute_DownloadFile export. Its handle-only partners
        /// are CATSAPI_Prepare_DownloadFile and CATSAPI_Fetch_DownloadFileResult.
        /// </summary>
        public static int CATSAPI_Execute_DownloadFile(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            // As in every execute wrapper, each call creates a new wrapper for the answer.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // The native result is passed straight back to the caller.
            return CATSAPI_Execute_DownloadFile_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Stock info query bound to the CATSAPI_Execute_QueryStockInfo export. Two fetch calls are
        /// declared for it: the result and a _StockInfo companion.
        /// </summary>
        public static int CATSAPI_Execute_QueryStockInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // The caller's pair never reaches the library: ExecCallback and PSequence go in its
            // place.
            return CATSAPI_Execute_QueryStockInfo_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Commodity info query bound to the CATSAPI_Execute_QueryCommodityInfo export, with a
        /// result fetch and a _CommodityInfo companion.
        /// </summary>
        public static int CATSAPI_Execute_QueryCommodityInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // Returns the export's int unchanged.
            return CATSAPI_Execute_QueryCommodityInfo_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Commodity type query bound to the CATSAPI_Execute_QueryCommodityTypeInfo export. Only
        /// one fetch call, CATSAPI_Fetch_QueryCommodityTypeInfoResult, is declared for it.
        /// </summary>
        public static int CATSAPI_Execute_QueryCommodityTypeInfo(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // Passes the wrapper's PSequence and ExecCallback to the native call.
            return CATSAPI_Execute_QueryCommodityTypeInfo_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Bound to the CATSAPI_Execute_QueryAcctTypeToCommodityParam export, with a single result
        /// fetch declared.
        /// </summary>
        public static int CATSAPI_Execute_QueryAcctTypeToCommodityParam(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // The native result is returned as is.
            return CATSAPI_Execute_QueryAcctTypeToCommodityParam_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Commodity list request bound to the CATSAPI_Execute_GetCommodityList export, with a
        /// result fetch and a _CommodityList companion.
        /// </summary>
        public static int CATSAPI_Execute_GetCommodityList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // ExecCallback and PSequence stand in for the caller's callback and arg.
            return CATSAPI_Execute_GetCommodityList_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Subscribe wrapper for the increase-rate list, bound to the
        /// CATSAPI_Subscribe_IncreaseRateList export. It has separate fetch calls for the subscribe
        /// result and the unsubscribe result: CATSAPI_Fetch_IncreaseRateListResult and
        /// CATSAPI_Fetch_UnSubIncreaseRateListResult.
        /// </summary>
        public static int CATSAPI_Subscribe_IncreaseRateList(IntPtr hHandle, TS_Notify_t pUserOnPublish, IntPtr pUserOnPublishArg, TS_Notify_t pUserOnAnswer, IntPtr pUserOnAnswerArg)
        {
            // The answer pair is wrapped here, and the publish pair is not wrapped.
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = pUserOnAnswerArg };
            AddCallbackRef(wrapperAnswer);
            // The publish delegate is passed to AddCallbackRef because native code will call it
            // directly.
            AddCallbackRef(pUserOnPublish);
            // Returns the int from the subscribe export unchanged.
            return CATSAPI_Subscribe_IncreaseRateList_Internal(hHandle,
                                      pUserOnPublish,
                                       pUserOnPublishArg,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Unsubscribe for the increase-rate list, bound to the
        /// CATSAPI_UnSubscribe_IncreaseRateList export.
        /// </summary>
        public static int CATSAPI_UnSubscribe_IncreaseRateList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // This call's answer reaches the library as ExecCallback with this wrapper's
            // PSequence.
            return CATSAPI_UnSubscribe_IncreaseRateList_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Candle query bound to the CATSAPI_Execute_QueryCandles export, with
        /// CATSAPI_Fetch_QueryCandlesResult as its declared result.
        /// </summary>
        public static int CATSAPI_Execute_QueryCandles(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // The native result is returned without being interpreted.
            return CATSAPI_Execute_QueryCandles_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Batch candle query bound to the CATSAPI_Execute_BatchQueryCandles export. It is wrapped
        /// exactly like the single query.
        /// </summary>
        public static int CATSAPI_Execute_BatchQueryCandles(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // Passes ExecCallback and PSequence instead of the caller's pair.
            return CATSAPI_Execute_BatchQueryCandles_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Bound to the CATSAPI_Execute_GetPasswordList export, with
        /// CATSAPI_Fetch_GetPasswordListResult declared for its result.
        /// </summary>
        public static int CATSAPI_Execute_GetPasswordList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // Returns the export's int unchanged.
            return CATSAPI_Execute_GetPasswordList_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Calendar request bound to the CATSAPI_Execute_GetAShareCalendar export.
        /// </summary>
        public static int CATSAPI_Execute_GetAShareCalendar(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // The caller's arg is kept in PArg, and PSequence goes to native code.
            return CATSAPI_Execute_GetAShareCalendar_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Trading-session request bound to the CATSAPI_Execute_GetTradingSessions export.
        /// </summary>
        public static int CATSAPI_Execute_GetTradingSessions(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // The native result is passed back unchanged.
            return CATSAPI_Execute_GetTradingSessions_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// BK list request bound to the CATSAPI_Execute_GetBKList export, with
        /// CATSAPI_Fetch_GetBKListResult as its result call.
        /// </summary>
        public static int CATSAPI_Execute_GetBKList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // Routes the answer through ExecCallback with this wrapper's PSequence.
            return CATSAPI_Execute_GetBKList_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// BK components request bound to the CATSAPI_Execute_GetBKComps export.
        /// </summary>
        public static int CATSAPI_Execute_GetBKComps(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // Returns the int from the export as is.
            return CATSAPI_Execute_GetBKComps_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Derived-index request bound to the CATSAPI_Execute_GetDayDerivedIndex export.
        /// </summary>
        public static int CATSAPI_Execute_GetDayDerivedIndex(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // The caller's pair is replaced by ExecCallback and PSequence.
            return CATSAPI_Execute_GetDayDerivedIndex_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Bound to the CATSAPI_Execute_QueryFDData export. The matching result call is declared
        /// under the name CATSAPI_Fetch_GetQueryFDDataResult.
        /// </summary>
        public static int CATSAPI_Execute_QueryFDData(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // Returns the native result without checking it.
            return CATSAPI_Execute_QueryFDData_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Intraday candle request bound to the CATSAPI_Execute_GetIntradayCandles export.
        /// </summary>
        public static int CATSAPI_Execute_GetIntradayCandles(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // ExecCallback and PSequence are passed in place of the caller's callback and arg.
            return CATSAPI_Execute_GetIntradayCandles_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Bound to the CATSAPI_Execute_GetLastMinCandels export, matching this method's name. The
        /// handle-only partners use the spelling Candles: CATSAPI_Prepare_GetLastMinCandles and
        /// CATSAPI_Fetch_GetLastMinCandlesResult.
        /// </summary>
        public static int CATSAPI_Execute_GetLastMinCandels(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // Returns the export's int unchanged.
            return CATSAPI_Execute_GetLastMinCandels_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Uses the separate CATSAPI_Execute_GetLastMinCandelsNew export and is wrapped identically
        /// to the method above. Both are declared alongside the same fetch call.
        /// </summary>
        public static int CATSAPI_Execute_GetLastMinCandelsNew(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // The caller's arg stays in the wrapper, and the library receives PSequence.
            return CATSAPI_Execute_GetLastMinCandelsNew_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Ranking list request bound to the CATSAPI_Execute_GetMDRankingList export.
        /// </summary>
        public static int CATSAPI_Execute_GetMDRankingList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // The native result is passed back as is.
            return CATSAPI_Execute_GetMDRankingList_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Acceleration ranking request bound to the CATSAPI_Execute_GetMDAccerRankingList export.
        /// </summary>
        public static int CATSAPI_Execute_GetMDAccerRankingList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // ExecCallback and PSequence replace the caller's pair.
            return CATSAPI_Execute_GetMDAccerRankingList_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
        /// <summary>
        /// Market list request bound to the CATSAPI_Execute_QueryMDList export, with
        /// CATSAPI_Fetch_QueryMDListResult declared for its result. Like every wrapper here, it
        /// adds nothing beyond wrapping and registering the answer callback.
        /// </summary>
        public static int CATSAPI_Execute_QueryMDList(IntPtr hHandle, TS_Notify_t pUserOnAnswer, IntPtr arg)
        {
            CATSCallbackWrapper wrapperAnswer = new CATSCallbackWrapper { PCallback = pUserOnAnswer, PArg = arg };
            AddCallbackRef(wrapperAnswer);
            // Returns the int from the export unchanged.
            return CATSAPI_Execute_QueryMDList_Internal(hHandle,
                                       CATSCallbackWrapper.ExecCallback,
                                       wrapperAnswer.PSequence);
        }
    }
}
