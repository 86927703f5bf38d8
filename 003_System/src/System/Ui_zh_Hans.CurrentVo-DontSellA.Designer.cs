namespace System {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    public partial class Ui_zh_Hans {

        /// <summary>
        ///   查找类似 当前音量 的本地化字符串。
        /// </summary>
        public static string Res_CurrentVolume {
            get {
                return ResourceManager.GetString("Res_CurrentVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 客户编号 的本地化字符串。
        /// </summary>
        public static string Res_CustomerCode {
            get {
                return ResourceManager.GetString("Res_CustomerCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 客户代码 的本地化字符串。
        /// </summary>
        public static string Res_CustomerID {
            get {
                return ResourceManager.GetString("Res_CustomerID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 退出客户代码:{0} 的本地化字符串。
        /// </summary>
        public static string Res_CustomerIDLoginOut {
            get {
                return ResourceManager.GetString("Res_CustomerIDLoginOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 客户代码:{0}:尚未登录，无法退出 的本地化字符串。
        /// </summary>
        public static string Res_CustomerIDNotLoggedIn {
            get {
                return ResourceManager.GetString("Res_CustomerIDNotLoggedIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 客户名 的本地化字符串。
        /// </summary>
        public static string Res_CustomerName {
            get {
                return ResourceManager.GetString("Res_CustomerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 客户编号 的本地化字符串。
        /// </summary>
        public static string Res_CustomerNumber {
            get {
                return ResourceManager.GetString("Res_CustomerNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 统计客户 的本地化字符串。
        /// </summary>
        public static string Res_CustomerSettlement {
            get {
                return ResourceManager.GetString("Res_CustomerSettlement", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 定制 的本地化字符串。
        /// </summary>
        public static string Res_Customize {
            get {
                return ResourceManager.GetString("Res_Customize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 已选 的本地化字符串。
        /// </summary>
        public static string Res_Customized {
            get {
                return ResourceManager.GetString("Res_Customized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 定制参数 的本地化字符串。
        /// </summary>
        public static string Res_CustomizedParameters {
            get {
                return ResourceManager.GetString("Res_CustomizedParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 自定义 的本地化字符串。
        /// </summary>
        public static string Res_CustomName {
            get {
                return ResourceManager.GetString("Res_CustomName", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 自定义昨收价开盘价最高价最低价涨停价跌停价最新价买1买2买3买4买5卖1卖2卖3卖4卖5 的本地化字符串。
        /// </summary>
        public static string Res_CustomOpeningPriceMaximumPriceMinimumPriceLimitPriceLimitPrice {
            get {
                return ResourceManager.GetString("Res_CustomOpeningPriceMaximumPriceMinimumPriceLimitPriceLimitPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 自定义开盘价最高价最低价涨停价跌停价最新价买1买2买3买4买5卖1卖2卖3卖4卖5公式 的本地化字符串。
        /// </summary>
        public static string Res_CustomOpeningPriceMaximumPriceMinimumPriceLimitPriceLimitPriceFormula {
            get {
                return ResourceManager.GetString("Res_CustomOpeningPriceMaximumPriceMinimumPriceLimitPriceLimitPriceFormula", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 定制价格 的本地化字符串。
        /// </summary>
        public static string Res_CustomPrice {
            get {
                return ResourceManager.GetString("Res_CustomPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 自定义昨收价，开盘价，最高价，最低价，涨停价，跌停价，最新价，买1，买2，买3，买4，买5，卖1，卖2，卖3，卖4，卖5 的本地化字符串。
        /// </summary>
        public static string Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp {
            get {
                return ResourceManager.GetString("Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 自定义昨收价，开盘价，最高价，最低价，涨停价，跌停价，最新价，买1，买2，买3，买4，买5，卖1，卖2，卖3，卖4，卖5 的本地化字符串。
        ///注意：
        ///1) “Z” 为昨收价代码
        ///2) “Q” 为开盘价代码
        ///3) “H” 为最高价代码
        ///4) “L” 为最低价代码
        ///5) “U” 为涨停价代码
        ///6) “D” 为跌停价代码
        ///7) “O” 为最新价代码
        ///8) “b1” 为买1价代码
        ///9) “b2” 为买2价代码
        ///10) “b3” 为买3价代码
        ///11) “b4” 为买4价代码
        ///12) “b5” 为买5价代码
        ///13) “s1” 为卖1价代码
        ///14) “s2” 为卖2价代码
        ///15) “s3” 为卖3价代码
        ///16) “s4” 为卖4价代码
        ///17) “s5” 为卖5价代码
        ///18) 算术运算符只能是 +-* / 四种，运算符前后各需要一个空格
        ///19) 目前不支持嵌套运算，如 1+(Z-Q)的形式，目前暂不支持 
        ///20) 如用户自行计算基准价添加订单，服务器会验证 [rest of string was truncated]&quot;; 的本地化字符串。
        /// </summary>
        public static string Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp_ZiDingYiZuoShouJiaKaiPanJiaZuiGaoJiaZuiDiJiaZhangTingJiaDieTingJiaZuiXinJiaMaiYiJiaMaiEJiaMaiSanJiaMaiSiJiaMaiWuJiaMaiYiJiaMaiEJiaMaiSanJiaMaiSiJiaMaiWuJiaSaoPan {
            get {
                return ResourceManager.GetString("Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp_ZiDingYiZuoShouJiaKaiPanJiaZuiGaoJiaZuiDiJiaZhangTingJiaDieTingJiaZuiXinJiaMaiYiJiaMaiEJiaMaiSanJiaMaiSiJiaMaiWuJiaMaiYiJiaMaiEJiaMaiSanJiaMaiSiJiaMaiWuJiaSaoPan", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 每日算法白名单导入模板 的本地化字符串。
        /// </summary>
        public static string Res_Dailyalgorithmwhitelistimporttemplate {
            get {
                return ResourceManager.GetString("Res_Dailyalgorithmwhitelistimporttemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 日均成交量 的本地化字符串。
        /// </summary>
        public static string Res_DailyAverageTransactionVolume {
            get {
                return ResourceManager.GetString("Res_DailyAverageTransactionVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 20个交易日日均成交量 的本地化字符串。
        /// </summary>
        public static string Res_DailyAverageTransactionVolumeOver20TradingDays {
            get {
                return ResourceManager.GetString("Res_DailyAverageTransactionVolumeOver20TradingDays", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 日K线 的本地化字符串。
        /// </summary>
        public static string Res_DailyChart {
            get {
                return ResourceManager.GetString("Res_DailyChart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 日预估现金余额 的本地化字符串。
        /// </summary>
        public static string Res_DailyEstimatedCashBalance {
            get {
                return ResourceManager.GetString("Res_DailyEstimatedCashBalance", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 十日均线 的本地化字符串。
        /// </summary>
        public static string Res_DailyMovingAverage {
            get {
                return ResourceManager.GetString("Res_DailyMovingAverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 当日盈亏额 的本地化字符串。
        /// </summary>
        public static string Res_DailyProfitAndLossAmount {
            get {
                return ResourceManager.GetString("Res_DailyProfitAndLossAmount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 当日结算 的本地化字符串。
        /// </summary>
        public static string Res_DailySettlement {
            get {
                return ResourceManager.GetString("Res_DailySettlement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 当日结算价 的本地化字符串。
        /// </summary>
        public static string Res_DailySettlementPrice {
            get {
                return ResourceManager.GetString("Res_DailySettlementPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 当日收益 的本地化字符串。
        /// </summary>
        public static string Res_DailyYield {
            get {
                return ResourceManager.GetString("Res_DailyYield", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 大连 的本地化字符串。
        /// </summary>
        public static string Res_Dalian {
            get {
                return ResourceManager.GetString("Res_Dalian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 大连商品交易所 的本地化字符串。
        /// </summary>
        public static string Res_DalianCommodityFuturesExchange {
            get {
                return ResourceManager.GetString("Res_DalianCommodityFuturesExchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 dalpha套利 的本地化字符串。
        /// </summary>
        public static string Res_GaltalioArbitrage {
            get {
                return ResourceManager.GetString("Res_GaltalioArbitrage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 每 的本地化字符串。
        /// </summary>
        public static string Res_DanEvery {
            get {
                return ResourceManager.GetString("Res_DanEvery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深色 的本地化字符串。
        /// </summary>
        public static string Res_Dark {
            get {
                return ResourceManager.GetString("Res_Dark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 数据库不一致，可能为两个客户端运行，可能数据库已被删除 的本地化字符串。
        /// </summary>
        public static string Res_DatabaseInconsistency {
            get {
                return ResourceManager.GetString("Res_DatabaseInconsistency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 数据文件初始化失败 的本地化字符串。
        /// </summary>
        public static string Res_DataFileInitializationFailed {
            get {
                return ResourceManager.GetString("Res_DataFileInitializationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 日期 的本地化字符串。
        /// </summary>
        public static string Res_Date {
            get {
                return ResourceManager.GetString("Res_Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 实施日期 的本地化字符串。
        /// </summary>
        public static string Res_DateOfDay {
            get {
                return ResourceManager.GetString("Res_DateOfDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 询问日期 的本地化字符串。
        /// </summary>
        public static string Res_DateOfEnquiry {
            get {
                return ResourceManager.GetString("Res_DateOfEnquiry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 到期日期 的本地化字符串。
        /// </summary>
        public static string Res_DateOfExpriy {
            get {
                return ResourceManager.GetString("Res_DateOfExpriy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 归还日期 的本地化字符串。
        /// </summary>
        public static string Res_DateOfReturn {
            get {
                return ResourceManager.GetString("Res_DateOfReturn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 日期统计 的本地化字符串。
        /// </summary>
        public static string Res_DateSummary {
            get {
                return ResourceManager.GetString("Res_DateSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 日期统计回测数据 的本地化字符串。
        /// </summary>
        public static string Res_DateSummaryBackTestData {
            get {
                return ResourceManager.GetString("Res_DateSummaryBackTestData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 日 的本地化字符串。
        /// </summary>
        public static string Res_Day {
            get {
                return ResourceManager.GetString("Res_Day", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 日下条件限价买入单 的本地化字符串。
        /// </summary>
        public static string Res_DayOfDeclineConditionsBuy {
            get {
                return ResourceManager.GetString("Res_DayOfDeclineConditionsBuy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 仅日内 的本地化字符串。
        /// </summary>
        public static string Res_DayOnly {
            get {
                return ResourceManager.GetString("Res_DayOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 日委做单 的本地化字符串。
        /// </summary>
        public static string Res_DayOrder {
            get {
                return ResourceManager.GetString("Res_DayOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 日内交易购买 的本地化字符串。
        /// </summary>
        public static string Res_DayPurchase {
            get {
                return ResourceManager.GetString("Res_DayPurchase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 日 的本地化字符串。
        /// </summary>
        public static string Res_Days_TianQi {
            get {
                return ResourceManager.GetString("Res_Days_TianQi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 日涨幅突破阈值买入 的本地化字符串。
        /// </summary>
        public static string Res_DayUp {
            get {
                return ResourceManager.GetString("Res_DayUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 dbf文件批量下单功能 的本地化字符串。
        /// </summary>
        public static string Res_DBFBatchOrder {
            get {
                return ResourceManager.GetString("Res_DBFBatchOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 最后期限 的本地化字符串。
        /// </summary>
        public static string Res_Deadline {
            get {
                return ResourceManager.GetString("Res_Deadline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 归还期限 的本地化字符串。
        /// </summary>
        public static string Res_DeadlineOfReturn {
            get {
                return ResourceManager.GetString("Res_DeadlineOfReturn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 交易 的本地化字符串。
        /// </summary>
        public static string Res_Deal {
            get {
                return ResourceManager.GetString("Res_Deal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 成交状态 的本地化字符串。
        /// </summary>
        public static string Res_DealStatus {
            get {
                return ResourceManager.GetString("Res_DealStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 债转股 的本地化字符串。
        /// </summary>
        public static string Res_DebtToEquitySwap {
            get {
                return ResourceManager.GetString("Res_DebtToEquitySwap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 申报数额 的本地化字符串。
        /// </summary>
        public static string Res_DeclarationAmount {
            get {
                return ResourceManager.GetString("Res_DeclarationAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 申报明细 的本地化字符串。
        /// </summary>
        public static string Res_DeclarationDetails {
            get {
                return ResourceManager.GetString("Res_DeclarationDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 申报表 的本地化字符串。
        /// </summary>
        public static string Res_DeclarationForm {
            get {
                return ResourceManager.GetString("Res_DeclarationForm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 申报冻结 的本地化字符串。
        /// </summary>
        public static string Res_DeclarationFreeze {
            get {
                return ResourceManager.GetString("Res_DeclarationFreeze", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 申报号 的本地化字符串。
        /// </summary>
        public static string Res_DeclarationNumber {
            get {
                return ResourceManager.GetString("Res_DeclarationNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 申报零股 的本地化字符串。
        /// </summary>
        public static string Res_DeclarationOfFractionalShares {
            get {
                return ResourceManager.GetString("Res_DeclarationOfFractionalShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 申报比例 的本地化字符串。
        /// </summary>
        public static string Res_DeclarationRate {
            get {
                return ResourceManager.GetString("Res_DeclarationRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 申报节段状态 的本地化字符串。
        /// </summary>
        public static string Res_DeclarationSessionStatus {
            get {
                return ResourceManager.GetString("Res_DeclarationSessionStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 申报状态 的本地化字符串。
        /// </summary>
        public static string Res_DeclarationStatus {
            get {
                return ResourceManager.GetString("Res_DeclarationStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 申报时间 的本地化字符串。
        /// </summary>
        public static string Res_DeclarationTime {
            get {
                return ResourceManager.GetString("Res_DeclarationTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 申报时间 的本地化字符串。
        /// </summary>
        public static string Res_DeclarationTime1 {
            get {
                return ResourceManager.GetString("Res_DeclarationTime1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 申报 的本地化字符串。
        /// </summary>
        public static string Res_Declare {
            get {
                return ResourceManager.GetString("Res_Declare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 申报数量 的本地化字符串。
        /// </summary>
        public static string Res_DeclaredQuantity {
            get {
                return ResourceManager.GetString("Res_DeclaredQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 减少比例：{0} 的本地化字符串。
        /// </summary>
        public static string Res_Decrease_Percentage {
            get {
                return ResourceManager.GetString("Res_Decrease_Percentage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 减持份数 的本地化字符串。
        /// </summary>
        public static string Res_DecreaseInNumberOfShares {
            get {
                return ResourceManager.GetString("Res_DecreaseInNumberOfShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 解密数据库 的本地化字符串。
        /// </summary>
        public static string Res_DecryptDatabase {
            get {
                return ResourceManager.GetString("Res_DecryptDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 扣费成交额 的本地化字符串。
        /// </summary>
        public static string Res_DeductedTransactionFee {
            get {
                return ResourceManager.GetString("Res_DeductedTransactionFee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 默认参数 的本地化字符串。
        /// </summary>
        public static string Res_DefaultParameters {
            get {
                return ResourceManager.GetString("Res_DefaultParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 默认自动申赎参数 的本地化字符串。
        /// </summary>
        public static string Res_DefaultParametersForAutomaticSubscriptionAndRedemption {
            get {
                return ResourceManager.GetString("Res_DefaultParametersForAutomaticSubscriptionAndRedemption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 默认折价交易仓位参数 的本地化字符串。
        /// </summary>
        public static string Res_DefaultParametersForDiscountedTradingPositions {
            get {
                return ResourceManager.GetString("Res_DefaultParametersForDiscountedTradingPositions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 默认溢价交易仓位参数 的本地化字符串。
        /// </summary>
        public static string Res_DefaultParametersForPremiumTradingPositions {
            get {
                return ResourceManager.GetString("Res_DefaultParametersForPremiumTradingPositions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 默认参数保存成功 的本地化字符串。
        /// </summary>
        public static string Res_DefaultParametersSavedSuccessfully {
            get {
                return ResourceManager.GetString("Res_DefaultParametersSavedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 默认参数设置 的本地化字符串。
        /// </summary>
        public static string Res_DefaultParametersSetting {
            get {
                return ResourceManager.GetString("Res_DefaultParametersSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 默认违约金费率 的本地化字符串。
        /// </summary>
        public static string Res_DefaultPenaltyRate {
            get {
                return ResourceManager.GetString("Res_DefaultPenaltyRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 默认策略界面已经打开 的本地化字符串。
        /// </summary>
        public static string Res_DefaultPolicyInterfaceOpened {
            get {
                return ResourceManager.GetString("Res_DefaultPolicyInterfaceOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 延迟型对冲 的本地化字符串。
        /// </summary>
        public static string Res_DelayedHedging {
            get {
                return ResourceManager.GetString("Res_DelayedHedging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 报单间隔（秒） 的本地化字符串。
        /// </summary>
        public static string Res_DelegateIntervalSec {
            get {
                return ResourceManager.GetString("Res_DelegateIntervalSec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托参数 的本地化字符串。
        /// </summary>
        public static string Res_DelegateParameters {
            get {
                return ResourceManager.GetString("Res_DelegateParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托就绪... 的本地化字符串。
        /// </summary>
        public static string Res_DelegateReady_Ellipsis {
            get {
                return ResourceManager.GetString("Res_DelegateReady_Ellipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托错误 的本地化字符串。
        /// </summary>
        public static string Res_DelegationError {
            get {
                return ResourceManager.GetString("Res_DelegationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托失败 的本地化字符串。
        /// </summary>
        public static string Res_DelegationFailed_WeiTuoShiBai {
            get {
                return ResourceManager.GetString("Res_DelegationFailed_WeiTuoShiBai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托请求异常 的本地化字符串。
        /// </summary>
        public static string Res_DelegationRequestException {
            get {
                return ResourceManager.GetString("Res_DelegationRequestException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托请求失败 的本地化字符串。
        /// </summary>
        public static string Res_DelegationRequestFailed {
            get {
                return ResourceManager.GetString("Res_DelegationRequestFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托类型 的本地化字符串。
        /// </summary>
        public static string Res_DelegationType {
            get {
                return ResourceManager.GetString("Res_DelegationType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 删除 的本地化字符串。
        /// </summary>
        public static string Res_Delete {
            get {
                return ResourceManager.GetString("Res_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 是否删除 的本地化字符串。
        /// </summary>
        public static string Res_Delete_ShiFouShanChu {
            get {
                return ResourceManager.GetString("Res_Delete_ShiFouShanChu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 删除账户 的本地化字符串。
        /// </summary>
        public static string Res_DeleteAccount {
            get {
                return ResourceManager.GetString("Res_DeleteAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 已删除 的本地化字符串。
        /// </summary>
        public static string Res_Deleted {
            get {
                return ResourceManager.GetString("Res_Deleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 删除解密的数据库 的本地化字符串。
        /// </summary>
        public static string Res_DeleteDecryptedDatabase {
            get {
                return ResourceManager.GetString("Res_DeleteDecryptedDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 删除资金账户 的本地化字符串。
        /// </summary>
        public static string Res_DeleteFundAccount {
            get {
                return ResourceManager.GetString("Res_DeleteFundAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 删除中... 的本地化字符串。
        /// </summary>
        public static string Res_Deleting_Ellipsis {
            get {
                return ResourceManager.GetString("Res_Deleting_Ellipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 删除失败，请稍后重试 的本地化字符串。
        /// </summary>
        public static string Res_DeletionFailedPleaseTryAgainLaterNews {
            get {
                return ResourceManager.GetString("Res_DeletionFailedPleaseTryAgainLaterNews", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 应归还合约 的本地化字符串。
        /// </summary>
        public static string Res_DeliveryContractToBeReturned {
            get {
                return ResourceManager.GetString("Res_DeliveryContractToBeReturned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 交割保证金 的本地化字符串。
        /// </summary>
        public static string Res_DeliveryDeposit {
            get {
                return ResourceManager.GetString("Res_DeliveryDeposit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 交割冻结 的本地化字符串。
        /// </summary>
        public static string Res_DeliveryFreeze {
            get {
                return ResourceManager.GetString("Res_DeliveryFreeze", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 镇江业务部需求 的本地化字符串。
        /// </summary>
        public static string Res_DemandOfZhenjiangBusinessDepartment {
            get {
                return ResourceManager.GetString("Res_DemandOfZhenjiangBusinessDepartment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 演示 的本地化字符串。
        /// </summary>
        public static string Res_Demo {
            get {
                return ResourceManager.GetString("Res_Demo", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 部门 的本地化字符串。
        /// </summary>
        public static string Res_Department {
            get {
                return ResourceManager.GetString("Res_Department", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 保证金 的本地化字符串。
        /// </summary>
        public static string Res_Deposit {
            get {
                return ResourceManager.GetString("Res_Deposit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 保证金金额 的本地化字符串。
        /// </summary>
        public static string Res_DepositCollection {
            get {
                return ResourceManager.GetString("Res_DepositCollection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 当日存款 的本地化字符串。
        /// </summary>
        public static string Res_DepositOnTheSameDay {
            get {
                return ResourceManager.GetString("Res_DepositOnTheSameDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深度 的本地化字符串。
        /// </summary>
        public static string Res_Depth {
            get {
                return ResourceManager.GetString("Res_Depth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 描述 的本地化字符串。
        /// </summary>
        public static string Res_Description {
            get {
                return ResourceManager.GetString("Res_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件csv扫描方式xls格式说明 的本地化字符串。
        /// </summary>
        public static string Res_DescriptionOfDocCSVFileScanningFormatXls {
            get {
                return ResourceManager.GetString("Res_DescriptionOfDocCSVFileScanningFormatXls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 资产信息自动导出字段说明. 的本地化字符串。
        /// </summary>
        public static string Res_DescriptionOfFieldsForAutomaticExportOfAssetInformation {
            get {
                return ResourceManager.GetString("Res_DescriptionOfFieldsForAutomaticExportOfAssetInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 日内交易跟踪下载方式xls格式说明 的本地化字符串。
        /// </summary>
        public static string Res_DescriptionOfIntraDayTradingFormatOfFollowUpXls {
            get {
                return ResourceManager.GetString("Res_DescriptionOfIntraDayTradingFormatOfFollowUpXls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 指定合约 的本地化字符串。
        /// </summary>
        public static string Res_DesignatedContract {
            get {
                return ResourceManager.GetString("Res_DesignatedContract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 定向还券 的本地化字符串。
        /// </summary>
        public static string Res_DesignatedContractRepayment {
            get {
                return ResourceManager.GetString("Res_DesignatedContractRepayment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 指定价格 1 今开盘价 2 昨收盘价 3 的本地化字符串。
        /// </summary>
        public static string Res_DesignatedPrice1TodayOpeningPrice2YesterdayClosingPrice3 {
            get {
                return ResourceManager.GetString("Res_DesignatedPrice1TodayOpeningPrice2YesterdayClosingPrice3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 指定数量应大于0 的本地化字符串。
        /// </summary>
        public static string Res_DesignatedQuantityShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_DesignatedQuantityShouldBeGreaterThan0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 指定归还 的本地化字符串。
        /// </summary>
        public static string Res_DesignatedReturn {
            get {
                return ResourceManager.GetString("Res_DesignatedReturn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 详情 的本地化字符串。
        /// </summary>
        public static string Res_Detail {
            get {
                return ResourceManager.GetString("Res_Detail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 回测详细数据 的本地化字符串。
        /// </summary>
        public static string Res_DetailedDataOfBackTesting {
            get {
                return ResourceManager.GetString("Res_DetailedDataOfBackTesting", resourceCulture);
            }
        }
        
        public static string Res_Details {
            get {
                return ResourceManager.GetString("Res_Details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 数日回测明细 的本地化字符串。
        /// </summary>
        public static string Res_DetailsOfDayBackTest {
            get {
                return ResourceManager.GetString("Res_DetailsOfDayBackTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 扣费明细 的本地化字符串。
        /// </summary>
        public static string Res_DetailsOfFeesToBeDeducted {
            get {
                return ResourceManager.GetString("Res_DetailsOfFeesToBeDeducted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 德意志交易所 的本地化字符串。
        /// </summary>
        public static string Res_DeutscheBoerse {
            get {
                return ResourceManager.GetString("Res_DeutscheBoerse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 偏差 的本地化字符串。
        /// </summary>
        public static string Res_Deviate {
            get {
                return ResourceManager.GetString("Res_Deviate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 销售与购买差额 的本地化字符串。
        /// </summary>
        public static string Res_DifferenceBetweenSalesAndPurchaseAmount {
            get {
                return ResourceManager.GetString("Res_DifferenceBetweenSalesAndPurchaseAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 与本地mac地址信息不同 的本地化字符串。
        /// </summary>
        public static string Res_DifferentFromLocalMACAddressInformation {
            get {
                return ResourceManager.GetString("Res_DifferentFromLocalMACAddressInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 方向 的本地化字符串。
        /// </summary>
        public static string Res_Direction {
            get {
                return ResourceManager.GetString("Res_Direction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开平方向 的本地化字符串。
        /// </summary>
        public static string Res_DirectionOfOpeningPositionAndClosingPosition {
            get {
                return ResourceManager.GetString("Res_DirectionOfOpeningPositionAndClosingPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 直接杠杆指数交易 的本地化字符串。
        /// </summary>
        public static string Res_DirectLeveragedIndexTrading {
            get {
                return ResourceManager.GetString("Res_DirectLeveragedIndexTrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 目录 的本地化字符串。
        /// </summary>
        public static string Res_Directory {
            get {
                return ResourceManager.GetString("Res_Directory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 直接还券 的本地化字符串。
        /// </summary>
        public static string Res_DirectRepayment {
            get {
                return ResourceManager.GetString("Res_DirectRepayment", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 禁用键盘精灵 的本地化字符串。
        /// </summary>
        public static string Res_DisableKeyboardSprites {
            get {
                return ResourceManager.GetString("Res_DisableKeyboardSprites", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 断开 的本地化字符串。
        /// </summary>
        public static string Res_Disconnected {
            get {
                return ResourceManager.GetString("Res_Disconnected", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 折价 的本地化字符串。
        /// </summary>
        public static string Res_Discount {
            get {
                return ResourceManager.GetString("Res_Discount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 折价 的本地化字符串。
        /// </summary>
        public static string Res_Discount_ZheJia {
            get {
                return ResourceManager.GetString("Res_Discount_ZheJia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 折价与溢价价格 的本地化字符串。
        /// </summary>
        public static string Res_DiscountAndPremiumPrice {
            get {
                return ResourceManager.GetString("Res_DiscountAndPremiumPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 折价套利 的本地化字符串。
        /// </summary>
        public static string Res_DiscountArbitrage {
            get {
                return ResourceManager.GetString("Res_DiscountArbitrage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 折价套利自动赎回 的本地化字符串。
        /// </summary>
        public static string Res_DiscountArbitrageAutomaticRedemption {
            get {
                return ResourceManager.GetString("Res_DiscountArbitrageAutomaticRedemption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 磁盘扫描频率(s) 的本地化字符串。
        /// </summary>
        public static string Res_DiskScanningFrequencySEC {
            get {
                return ResourceManager.GetString("Res_DiskScanningFrequencySEC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆卷数量 的本地化字符串。
        /// </summary>
        public static string Res_DismantlingQuantity {
            get {
                return ResourceManager.GetString("Res_DismantlingQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 解散 的本地化字符串。
        /// </summary>
        public static string Res_Dismiss {
            get {
                return ResourceManager.GetString("Res_Dismiss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 解散数量 的本地化字符串。
        /// </summary>
        public static string Res_DismissQuantity {
            get {
                return ResourceManager.GetString("Res_DismissQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示账户详情 的本地化字符串。
        /// </summary>
        public static string Res_DisplayAcctDetails {
            get {
                return ResourceManager.GetString("Res_DisplayAcctDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示账户备注 的本地化字符串。
        /// </summary>
        public static string Res_DisplayAcctRemark {
            get {
                return ResourceManager.GetString("Res_DisplayAcctRemark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示命令框 的本地化字符串。
        /// </summary>
        public static string Res_DisplayCommandBox {
            get {
                return ResourceManager.GetString("Res_DisplayCommandBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示客户编号 的本地化字符串。
        /// </summary>
        public static string Res_DisplayCustomerNumber {
            get {
                return ResourceManager.GetString("Res_DisplayCustomerNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示杠杆指数详情 的本地化字符串。
        /// </summary>
        public static string Res_DisplayLeverageIndexDetails {
            get {
                return ResourceManager.GetString("Res_DisplayLeverageIndexDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示市场交易量 的本地化字符串。
        /// </summary>
        public static string Res_Displaymarkettransactionvolume {
            get {
                return ResourceManager.GetString("Res_Displaymarkettransactionvolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示多账户 的本地化字符串。
        /// </summary>
        public static string Res_DisplayMultipleAccounts {
            get {
                return ResourceManager.GetString("Res_DisplayMultipleAccounts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上海市场按交易量显示赎回上限 的本地化字符串。
        /// </summary>
        public static string Res_DisplayOfRedemptionCapInShanghaiMarketByTradingVolume {
            get {
                return ResourceManager.GetString("Res_DisplayOfRedemptionCapInShanghaiMarketByTradingVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示产品代码 的本地化字符串。
        /// </summary>
        public static string Res_DisplayProductCode {
            get {
                return ResourceManager.GetString("Res_DisplayProductCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示空头账户 的本地化字符串。
        /// </summary>
        public static string Res_DisplayShortAccounts {
            get {
                return ResourceManager.GetString("Res_DisplayShortAccounts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示目标代券出处合约 的本地化字符串。
        /// </summary>
        public static string Res_DisplayTargetCouponSourceContract {
            get {
                return ResourceManager.GetString("Res_DisplayTargetCouponSourceContract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示交易比例 的本地化字符串。
        /// </summary>
        public static string Res_Displaytransactionproportion {
            get {
                return ResourceManager.GetString("Res_Displaytransactionproportion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 分布 的本地化字符串。
        /// </summary>
        public static string Res_Distribution {
            get {
                return ResourceManager.GetString("Res_Distribution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 按可用比例分配 的本地化字符串。
        /// </summary>
        public static string Res_DistributionAccordingToAvailableProportion {
            get {
                return ResourceManager.GetString("Res_DistributionAccordingToAvailableProportion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 个股分配 的本地化字符串。
        /// </summary>
        public static string Res_DistributionOfIndividualShares_GeGuFenPei {
            get {
                return ResourceManager.GetString("Res_DistributionOfIndividualShares_GeGuFenPei", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 请选择一个与用户账户关联的或信用账户关联的权限 的本地化字符串。
        /// </summary>
        public static string Res_WELLAVEXAccessRightTips {
            get {
                return ResourceManager.GetString("Res_WELLAVEXAccessRightTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 请创建一个TWAP通用代客算法 的本地化字符串。
        /// </summary>
        public static string Res_WELLAVEXAlgoTips {
            get {
                return ResourceManager.GetString("Res_WELLAVEXAlgoTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 可用保证金 的本地化字符串。
        /// </summary>
        public static string Res_WELLAVEXAvailableMargin {
            get {
                return ResourceManager.GetString("Res_WELLAVEXAvailableMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 请输入需要融资的金额 的本地化字符串。
        /// </summary>
        public static string Res_WELLAVEXFinCreditTips {
            get {
                return ResourceManager.GetString("Res_WELLAVEXFinCreditTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 自由比 的本地化字符串。
        /// </summary>
        public static string Res_WELLAVEXFreeMarginTips {
            get {
                return ResourceManager.GetString("Res_WELLAVEXFreeMarginTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 请输入一个大于 0 的数字 的本地化字符串。
        /// </summary>
        public static string Res_WELLAVEXInitAmtTips {
            get {
                return ResourceManager.GetString("Res_WELLAVEXInitAmtTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 授信额度 的本地化字符串。
        /// </summary>
        public static string Res_WELLAVEXLineOfCredit {
            get {
                return ResourceManager.GetString("Res_WELLAVEXLineOfCredit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 DMA算法 的本地化字符串。
        /// </summary>
        public static string Res_DMAAlgorithm {
            get {
                return ResourceManager.GetString("Res_DMAAlgorithm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文档账户仓库创建格式说明Xls 的本地化字符串。
        /// </summary>
        public static string Res_DocAccountWarehouseCreationFormatDescriptionXls {
            get {
                return ResourceManager.GetString("Res_DocAccountWarehouseCreationFormatDescriptionXls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Doc网格交易文件格式说明Xls 的本地化字符串。
        /// </summary>
        public static string Res_DocGridTransactionFileFormatDescriptionXls {
            get {
                return ResourceManager.GetString("Res_DocGridTransactionFileFormatDescriptionXls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Doc策略通用格式说明Xls 的本地化字符串。
        /// </summary>
        public static string Res_DocPolicyGeneralFormatDescriptionXls {
            get {
                return ResourceManager.GetString("Res_DocPolicyGeneralFormatDescriptionXls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Doc止盈止损参数说明Xls 的本地化字符串。
        /// </summary>
        public static string Res_DocProfitStopLossParameterDescriptionXls {
            get {
                return ResourceManager.GetString("Res_DocProfitStopLossParameterDescriptionXls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Doc红移合并单导入文件格式说明Xls 的本地化字符串。
        /// </summary>
        public static string Res_DocRedshiftCombinedOrderImportFileDescriptionXls {
            get {
                return ResourceManager.GetString("Res_DocRedshiftCombinedOrderImportFileDescriptionXls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文档扫描 的本地化字符串。
        /// </summary>
        public static string Res_DocumentScanning {
            get {
                return ResourceManager.GetString("Res_DocumentScanning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文档扫描卖券还款 的本地化字符串。
        /// </summary>
        public static string Res_DocumentScanningAndRepayment {
            get {
                return ResourceManager.GetString("Res_DocumentScanningAndRepayment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文档扫描交易指令 的本地化字符串。
        /// </summary>
        public static string Res_DocumentScanningTransactionInstructions {
            get {
                return ResourceManager.GetString("Res_DocumentScanningTransactionInstructions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 是否包括费税市场化 的本地化字符串。
        /// </summary>
        public static string Res_DoesItIncludeTaxMarketOriented {
            get {
                return ResourceManager.GetString("Res_DoesItIncludeTaxMarketOriented", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 是否包括费税非市场化 的本地化字符串。
        /// </summary>
        public static string Res_DoesItIncludeTaxNonmarketOriented {
            get {
                return ResourceManager.GetString("Res_DoesItIncludeTaxNonmarketOriented", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 不存在，请确认输入如输入是否多了或少了 的本地化字符串。
        /// </summary>
        public static string Res_DoesNotExistPleaseConfirmTheInputSuchAsWhetherToInputMoreOrLess {
            get {
                return ResourceManager.GetString("Res_DoesNotExistPleaseConfirmTheInputSuchAsWhetherToInputMoreOrLess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 国内债券 的本地化字符串。
        /// </summary>
        public static string Res_DomesticBonds {
            get {
                return ResourceManager.GetString("Res_DomesticBonds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 国内互换估值表 的本地化字符串。
        /// </summary>
        public static string Res_DomesticSwapValuationSheet {
            get {
                return ResourceManager.GetString("Res_DomesticSwapValuationSheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Doneforday 的本地化字符串。
        /// </summary>
        public static string Res_DoneForDay {
            get {
                return ResourceManager.GetString("Res_DoneForDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 涨幅超 的本地化字符串。
        /// </summary>
        public static string Res_DoNotBuyWhenTheDeclineExceeds {
            get {
                return ResourceManager.GetString("Res_DoNotBuyWhenTheDeclineExceeds", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 涨幅超 的本地化字符串。
        /// </summary>
        public static string Res_DoNotBuyWhenTheIncreaseExceeds {
            get {
                return ResourceManager.GetString("Res_DoNotBuyWhenTheIncreaseExceeds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 无更优价格不撤改 的本地化字符串。
        /// </summary>
        public static string Res_DonotCancelAndReplaceWhenNoBetterPrice {
            get {
                return ResourceManager.GetString("Res_DonotCancelAndReplaceWhenNoBetterPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 行情刷新未达当前委托价，不发送撤改委托 的本地化字符串。
        /// </summary>
        public static string Res_DonotCancelAndReplaceWhenNoBetterPriceTooltip {
            get {
                return ResourceManager.GetString("Res_DonotCancelAndReplaceWhenNoBetterPriceTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 没有扫描交易的权限 的本地化字符串。
        /// </summary>
        public static string Res_DoNotHaveTheAuthorityToScanTransaction {
            get {
                return ResourceManager.GetString("Res_DoNotHaveTheAuthorityToScanTransaction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 暂不发布 的本地化字符串。
        /// </summary>
        public static string Res_DoNotPublish {
            get {
                return ResourceManager.GetString("Res_DoNotPublish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 跌幅超 的本地化字符串。
        /// </summary>
        public static string Res_DoNotSell {
            get {
                return ResourceManager.GetString("Res_DoNotSell", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 不涨停卖出不跌停买入 的本地化字符串。
        /// </summary>
        public static string Res_DoNotSellAtTheLimitUpOrBuyAtTheLimitDown {
            get {
                return ResourceManager.GetString("Res_DoNotSellAtTheLimitUpOrBuyAtTheLimitDown", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请先刷新行情直到时间差在系统限制内（暂限制时间差&lt;20秒）再下单 的本地化字符串。
        /// </summary>
        public static string Res_MarketDataTimeDiffCheck {
            get {
                return ResourceManager.GetString("Res_MarketDataTimeDiffCheck", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 不再显示 的本地化字符串。
        /// </summary>
        public static string Res_DoNotShow {
            get {
                return ResourceManager.GetString("Res_DoNotShow", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 不跌停买入不涨停卖出 的本地化字符串。
        /// </summary>
        public static string Res_DontBuyAtTheLimitDownDontSellAtTheLimitUp {
            get {
                return ResourceManager.GetString("Res_DontBuyAtTheLimitDownDontSellAtTheLimitUp", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 不涨停买入不跌停卖出 的本地化字符串。
        /// </summary>
        public static string Res_DontBuyAtTheLimitUpDontSellAtTheLimitDown {
            get {
                return ResourceManager.GetString("Res_DontBuyAtTheLimitUpDontSellAtTheLimitDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 不再提示 的本地化字符串。
        /// </summary>
        public static string Res_DonTPromptAgain {
            get {
                return ResourceManager.GetString("Res_DonTPromptAgain", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 不跌停卖出不涨停买入 的本地化字符串。
        /// </summary>
        public static string Res_DontSellAtTheLimitDownDontBuyAtTheLimitUp {
            get {
                return ResourceManager.GetString("Res_DontSellAtTheLimitDownDontBuyAtTheLimitUp", resourceCulture);
            }
        }
    }
}
