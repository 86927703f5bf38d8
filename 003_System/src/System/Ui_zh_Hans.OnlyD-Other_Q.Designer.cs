namespace System {
    public partial class Ui_zh_Hans {

        public static string Res_OnlyDisplayMasterOrdersWithErrorMessages {
            get {
                return ResourceManager.GetString("Res_OnlyDisplayMasterOrdersWithErrorMessages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 只支持期货类型的品种 的本地化字符串。
        /// </summary>
        public static string Res_OnlyForFuturesUnderlying {
            get {
                return ResourceManager.GetString("Res_OnlyForFuturesUnderlying", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 只统计订单起始状态和订单结束状态 的本地化字符串。
        /// </summary>
        public static string Res_OnlyReportsTheStartAndEndStatusOfTheOrder {
            get {
                return ResourceManager.GetString("Res_OnlyReportsTheStartAndEndStatusOfTheOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 只允许对运行中的实例进行停止操作，当前选中实例没有运行中的实例 的本地化字符串。
        /// </summary>
        public static string Res_OnlyRunningInstancesCanBeStoppedThereAreNoRunningInstancesInThis {
            get {
                return ResourceManager.GetString("Res_OnlyRunningInstancesCanBeStoppedThereAreNoRunningInstancesInThis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 只显示重要信息 的本地化字符串。
        /// </summary>
        public static string Res_OnlyShowImportantInformation {
            get {
                return ResourceManager.GetString("Res_OnlyShowImportantInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 只显示错误指示 的本地化字符串。
        /// </summary>
        public static string Res_OnlyShowTheErrorInstrcution {
            get {
                return ResourceManager.GetString("Res_OnlyShowTheErrorInstrcution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 只有相同期货合约及篮子代码的套利记录才能修改持仓数量 的本地化字符串。
        /// </summary>
        public static string Res_OnlyTheArbitrageRecordsOfTheSameFuturesContractAndBasketCanBe {
            get {
                return ResourceManager.GetString("Res_OnlyTheArbitrageRecordsOfTheSameFuturesContractAndBasketCanBe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 只有相同期货合约及跟踪指数的套利记录才能去开仓平仓 的本地化字符串。
        /// </summary>
        public static string Res_OnlyTheArbitrageRecordsOfTheSameFuturesContractAndTrackingIndex {
            get {
                return ResourceManager.GetString("Res_OnlyTheArbitrageRecordsOfTheSameFuturesContractAndTrackingIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 只有相同期货合约的套利记录才能延长 的本地化字符串。
        /// </summary>
        public static string Res_OnlyTheArbitrageRecordsOfTheSameFuturesContractCanBeExtendedIn {
            get {
                return ResourceManager.GetString("Res_OnlyTheArbitrageRecordsOfTheSameFuturesContractCanBeExtendedIn", resourceCulture);
            }
        }
        
        public static string Res_OnlyTheFastVersionAndHtsswapHasValue {
            get {
                return ResourceManager.GetString("Res_OnlyTheFastVersionAndHtsswapHasValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 只有快速版有值 的本地化字符串。
        /// </summary>
        public static string Res_OnlyTheFastVersionHasValue {
            get {
                return ResourceManager.GetString("Res_OnlyTheFastVersionHasValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 只有未启动过的实例才能删除，当前选中实例没有未启动过的实例 的本地化字符串。
        /// </summary>
        public static string Res_OnlyTheInstancesThatHaveNotBeenStartedCanBeDeletedThereAreNo {
            get {
                return ResourceManager.GetString("Res_OnlyTheInstancesThatHaveNotBeenStartedCanBeDeletedThereAreNo", resourceCulture);
            }
        }
        
        public static string Res_OnlyTheLimitedPriceCanBeUsedForTheConsignment {
            get {
                return ResourceManager.GetString("Res_OnlyTheLimitedPriceCanBeUsedForTheConsignment", resourceCulture);
            }
        }
        
        public static string Res_OnlyThoseInstancesThatHaveNotBeenStartedNeedToBeStartedThereAre {
            get {
                return ResourceManager.GetString("Res_OnlyThoseInstancesThatHaveNotBeenStartedNeedToBeStartedThereAre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 同一天多次冻结仓位 的本地化字符串。
        /// </summary>
        public static string Res_OnTheSameDayMultiplePositionsWereFrozen {
            get {
                return ResourceManager.GetString("Res_OnTheSameDayMultiplePositionsWereFrozen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 同一天内冻结的空仓数 的本地化字符串。
        /// </summary>
        public static string Res_OnTheSameDayTheEmptyWarehouseWasFrozen {
            get {
                return ResourceManager.GetString("Res_OnTheSameDayTheEmptyWarehouseWasFrozen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 置顶 的本地化字符串。
        /// </summary>
        public static string Res_OnTop {
            get {
                return ResourceManager.GetString("Res_OnTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Open 的本地化字符串。
        /// </summary>
        public static string Res_Open {
            get {
                return ResourceManager.GetString("Res_Open", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 展开 的本地化字符串。
        /// </summary>
        public static string Res_Open_ZhanKai {
            get {
                return ResourceManager.GetString("Res_Open_ZhanKai", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 股东开户余额 的本地化字符串。
        /// </summary>
        public static string Res_Openaccountbalance {
            get {
                return ResourceManager.GetString("Res_Openaccountbalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓均价 的本地化字符串。
        /// </summary>
        public static string Res_OpenBalance {
            get {
                return ResourceManager.GetString("Res_OpenBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开买[Nx0]平卖[Nx0] 的本地化字符串。
        /// </summary>
        public static string Res_OpenBuyCloseSell {
            get {
                return ResourceManager.GetString("Res_OpenBuyCloseSell", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开平标志 的本地化字符串。
        /// </summary>
        public static string Res_OpenCloseFlag {
            get {
                return ResourceManager.GetString("Res_OpenCloseFlag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开空仓同日冻结额 的本地化字符串。
        /// </summary>
        public static string Res_OpenEmptyWarehouseOnTheSameDay {
            get {
                return ResourceManager.GetString("Res_OpenEmptyWarehouseOnTheSameDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开期末资金 的本地化字符串。
        /// </summary>
        public static string Res_OpenEndFunds {
            get {
                return ResourceManager.GetString("Res_OpenEndFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓基础 的本地化字符串。
        /// </summary>
        public static string Res_OpeningBasis {
            get {
                return ResourceManager.GetString("Res_OpeningBasis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓失败 的本地化字符串。
        /// </summary>
        public static string Res_OpeningFailed {
            get {
                return ResourceManager.GetString("Res_OpeningFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓结果已退回 的本地化字符串。
        /// </summary>
        public static string Res_OpeningHasBeenReturned {
            get {
                return ResourceManager.GetString("Res_OpeningHasBeenReturned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓保证金 的本地化字符串。
        /// </summary>
        public static string Res_OpeningMargin {
            get {
                return ResourceManager.GetString("Res_OpeningMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓成功，等待回报 的本地化字符串。
        /// </summary>
        public static string Res_OpeningPosition {
            get {
                return ResourceManager.GetString("Res_OpeningPosition", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 开仓持仓成交量 的本地化字符串。
        /// </summary>
        public static string Res_OpeningPosition_JinKaiCangChiCangLiang {
            get {
                return ResourceManager.GetString("Res_OpeningPosition_JinKaiCangChiCangLiang", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 开仓仓位比率 The Open Position Percentage of 的本地化字符串。
        /// </summary>
        public static string Res_OpeningPositionRatio_Percentage {
            get {
                return ResourceManager.GetString("Res_OpeningPositionRatio_Percentage", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 开仓价格 的本地化字符串。
        /// </summary>
        public static string Res_OpeningPrice {
            get {
                return ResourceManager.GetString("Res_OpeningPrice", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 开仓价 的本地化字符串。
        /// </summary>
        public static string Res_OpeningPrice_JinKai {
            get {
                return ResourceManager.GetString("Res_OpeningPrice_JinKai", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 开仓价，平仓价和价差均为%时，价格必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_OpeningPriceClosingPriceAndSpreadPercentagePriceMustBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_OpeningPriceClosingPriceAndSpreadPercentagePriceMustBeGreaterThan0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓价，平仓价和价差均为价格时，价格必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_OpeningPriceClosingPriceAndSpreadPriceMustBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_OpeningPriceClosingPriceAndSpreadPriceMustBeGreaterThan0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓时间1 的本地化字符串。
        /// </summary>
        public static string Res_OpeningTime1 {
            get {
                return ResourceManager.GetString("Res_OpeningTime1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓时间2 的本地化字符串。
        /// </summary>
        public static string Res_OpeningTime2 {
            get {
                return ResourceManager.GetString("Res_OpeningTime2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓时间3 的本地化字符串。
        /// </summary>
        public static string Res_OpeningTime3 {
            get {
                return ResourceManager.GetString("Res_OpeningTime3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓时间4 的本地化字符串。
        /// </summary>
        public static string Res_OpeningTime4 {
            get {
                return ResourceManager.GetString("Res_OpeningTime4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓触发基础 的本地化字符串。
        /// </summary>
        public static string Res_OpeningTriggerBasis {
            get {
                return ResourceManager.GetString("Res_OpeningTriggerBasis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 持仓量 的本地化字符串。
        /// </summary>
        public static string Res_OpenInterest {
            get {
                return ResourceManager.GetString("Res_OpenInterest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 持仓多少 的本地化字符串。
        /// </summary>
        public static string Res_OpenMore {
            get {
                return ResourceManager.GetString("Res_OpenMore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 同一天可以冻结多次仓位 的本地化字符串。
        /// </summary>
        public static string Res_OpenMultiplePositionsOnTheSameDay {
            get {
                return ResourceManager.GetString("Res_OpenMultiplePositionsOnTheSameDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓部分退回 的本地化字符串。
        /// </summary>
        public static string Res_OpenPartialReturn {
            get {
                return ResourceManager.GetString("Res_OpenPartialReturn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓 的本地化字符串。
        /// </summary>
        public static string Res_OpenPosition {
            get {
                return ResourceManager.GetString("Res_OpenPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓并启用 的本地化字符串。
        /// </summary>
        public static string Res_OpenPositionAndEnable {
            get {
                return ResourceManager.GetString("Res_OpenPositionAndEnable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓完成 的本地化字符串。
        /// </summary>
        public static string Res_OpenPositionCompleted {
            get {
                return ResourceManager.GetString("Res_OpenPositionCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓部分退回 的本地化字符串。
        /// </summary>
        public static string Res_OpenPositionNotReturned {
            get {
                return ResourceManager.GetString("Res_OpenPositionNotReturned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓成功，等待启用 的本地化字符串。
        /// </summary>
        public static string Res_OpenPositionPendingToEnable {
            get {
                return ResourceManager.GetString("Res_OpenPositionPendingToEnable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓买入 的本地化字符串。
        /// </summary>
        public static string Res_OpenPositionPurchase {
            get {
                return ResourceManager.GetString("Res_OpenPositionPurchase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开仓持仓今日 的本地化字符串。
        /// </summary>
        public static string Res_OpenPositionToday {
            get {
                return ResourceManager.GetString("Res_OpenPositionToday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 快捷交易窗口 的本地化字符串。
        /// </summary>
        public static string Res_OpenQuickTradeWindow {
            get {
                return ResourceManager.GetString("Res_OpenQuickTradeWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 打开该文件 的本地化字符串。
        /// </summary>
        public static string Res_OpenTheFile {
            get {
                return ResourceManager.GetString("Res_OpenTheFile", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 打开该文件 的本地化字符串。
        /// </summary>
        public static string Res_OpenTheFile_DaKaiGaiWenJian {
            get {
                return ResourceManager.GetString("Res_OpenTheFile_DaKaiGaiWenJian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 打开自动扫描 的本地化字符串。
        /// </summary>
        public static string Res_OpenToBeScannedAutomatically {
            get {
                return ResourceManager.GetString("Res_OpenToBeScannedAutomatically", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 操作 的本地化字符串。
        /// </summary>
        public static string Res_Operate {
            get {
                return ResourceManager.GetString("Res_Operate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 操作方式 的本地化字符串。
        /// </summary>
        public static string Res_OperateType {
            get {
                return ResourceManager.GetString("Res_OperateType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 操作方式异常,请检查FixConfig.xml配置文件！ 的本地化字符串。
        /// </summary>
        public static string Res_OperateTypeException {
            get {
                return ResourceManager.GetString("Res_OperateTypeException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 经营时间 的本地化字符串。
        /// </summary>
        public static string Res_OperatingTime {
            get {
                return ResourceManager.GetString("Res_OperatingTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 操作日期 的本地化字符串。
        /// </summary>
        public static string Res_OperationDate {
            get {
                return ResourceManager.GetString("Res_OperationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 操作股数 的本地化字符串。
        /// </summary>
        public static string Res_OperationShares {
            get {
                return ResourceManager.GetString("Res_OperationShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 操作员帐号 的本地化字符串。
        /// </summary>
        public static string Res_OperatorAcct {
            get {
                return ResourceManager.GetString("Res_OperatorAcct", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 操作员登录名 的本地化字符串。
        /// </summary>
        public static string Res_OperatorLogin {
            get {
                return ResourceManager.GetString("Res_OperatorLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 操作员代码 的本地化字符串。
        /// </summary>
        public static string Res_OperatorNo {
            get {
                return ResourceManager.GetString("Res_OperatorNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 反对 的本地化字符串。
        /// </summary>
        public static string Res_Oppose {
            get {
                return ResourceManager.GetString("Res_Oppose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 对手方席位代码 的本地化字符串。
        /// </summary>
        public static string Res_OppositeSeatCode {
            get {
                return ResourceManager.GetString("Res_OppositeSeatCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 对方股东代码 的本地化字符串。
        /// </summary>
        public static string Res_OppositeShareholderCode {
            get {
                return ResourceManager.GetString("Res_OppositeShareholderCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 自选 的本地化字符串。
        /// </summary>
        public static string Res_Optional {
            get {
                return ResourceManager.GetString("Res_Optional", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 自选股 的本地化字符串。
        /// </summary>
        public static string Res_OptionalShares {
            get {
                return ResourceManager.GetString("Res_OptionalShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 自选股管理 的本地化字符串。
        /// </summary>
        public static string Res_OptionalSharesManagement {
            get {
                return ResourceManager.GetString("Res_OptionalSharesManagement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权合约 的本地化字符串。
        /// </summary>
        public static string Res_OptionContract {
            get {
                return ResourceManager.GetString("Res_OptionContract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权行权 的本地化字符串。
        /// </summary>
        public static string Res_OptionExercise {
            get {
                return ResourceManager.GetString("Res_OptionExercise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权对冲 的本地化字符串。
        /// </summary>
        public static string Res_OptionHedge {
            get {
                return ResourceManager.GetString("Res_OptionHedge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权组合拆分 的本地化字符串。
        /// </summary>
        public static string Res_OptionPortfolioSplit {
            get {
                return ResourceManager.GetString("Res_OptionPortfolioSplit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权 的本地化字符串。
        /// </summary>
        public static string Res_Options {
            get {
                return ResourceManager.GetString("Res_Options", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权账户 的本地化字符串。
        /// </summary>
        public static string Res_OptionsAccount {
            get {
                return ResourceManager.GetString("Res_OptionsAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权账户资金 的本地化字符串。
        /// </summary>
        public static string Res_OptionsAccountFunds {
            get {
                return ResourceManager.GetString("Res_OptionsAccountFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权&amp;期货 的本地化字符串。
        /// </summary>
        public static string Res_OptionsFutures {
            get {
                return ResourceManager.GetString("Res_OptionsFutures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权平仓 的本地化字符串。
        /// </summary>
        public static string Res_OptionSingleClose {
            get {
                return ResourceManager.GetString("Res_OptionSingleClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权自选 的本地化字符串。
        /// </summary>
        public static string Res_OptionsOptionalStock {
            get {
                return ResourceManager.GetString("Res_OptionsOptionalStock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权持仓 的本地化字符串。
        /// </summary>
        public static string Res_OptionsPosition {
            get {
                return ResourceManager.GetString("Res_OptionsPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权行情 的本地化字符串。
        /// </summary>
        public static string Res_OptionsQuotation {
            get {
                return ResourceManager.GetString("Res_OptionsQuotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权交易 的本地化字符串。
        /// </summary>
        public static string Res_OptionsTrading {
            get {
                return ResourceManager.GetString("Res_OptionsTrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权T型报价 的本地化字符串。
        /// </summary>
        public static string Res_OptionsTTypeQuotation {
            get {
                return ResourceManager.GetString("Res_OptionsTTypeQuotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期权组合 的本地化字符串。
        /// </summary>
        public static string Res_OptionSubcontract {
            get {
                return ResourceManager.GetString("Res_OptionSubcontract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 点击停止即可移除阈值 的本地化字符串。
        /// </summary>
        public static string Res_OptionThresholdToolTip {
            get {
                return ResourceManager.GetString("Res_OptionThresholdToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托 的本地化字符串。
        /// </summary>
        public static string Res_Order {
            get {
                return ResourceManager.GetString("Res_Order", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 下单金额 下单本金 的本地化字符串。
        /// </summary>
        public static string Res_OrderAmount {
            get {
                return ResourceManager.GetString("Res_OrderAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 跌破最后N份K线的最低价或收盘价及最高价，超出的等比例分配 的本地化字符串。
        /// </summary>
        public static string Res_OrderAtPriceBottomingRebound {
            get {
                return ResourceManager.GetString("Res_OrderAtPriceBottomingRebound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 涨到市场重心到N-1内的大量交易所在价位将等比例分配，跌破市场重心到N-1内的大量交易所在价位则按成交量多少倒序等比例分配 的本地化字符串。
        /// </summary>
        public static string Res_OrderAtPriceDownTrend {
            get {
                return ResourceManager.GetString("Res_OrderAtPriceDownTrend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 按照合约当前价或K线平均数在涨幅buff区间内批量下单 的本地化字符串。
        /// </summary>
        public static string Res_OrderAtPriceUpMoreThan {
            get {
                return ResourceManager.GetString("Res_OrderAtPriceUpMoreThan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 跌到市场价位的前距离市场重心价N和后N价位区间内的大量交易，在市场重心价前N价位的大量交易所在价位将等比例分配，市场重心价后N价位的大量交易所在价位则按成交量倒序比例分配；涨到市场价位的前距离市场重心价N价位和后N价位区间内的大量交易，在市场重心价后N 价位的大量交易所在价位将等比例分配，市场重心价前N价位的大量交易所在价位则按成交量倒序比例分配 的本地化字符串。
        /// </summary>
        public static string Res_OrderAtPriceUpTrend {
            get {
                return ResourceManager.GetString("Res_OrderAtPriceUpTrend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 订单附件文件 的本地化字符串。
        /// </summary>
        public static string Res_OrderAttachmentFile {
            get {
                return ResourceManager.GetString("Res_OrderAttachmentFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 按照价位分配 的本地化字符串。
        /// </summary>
        public static string Res_OrderAtThePrice {
            get {
                return ResourceManager.GetString("Res_OrderAtThePrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 不支持按目标金额下单 的本地化字符串。
        /// </summary>
        public static string Res_OrderByTargetAmountIsNotSupported {
            get {
                return ResourceManager.GetString("Res_OrderByTargetAmountIsNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托撤单累计手数 的本地化字符串。
        /// </summary>
        public static string Res_OrderCancellationAccumulationHand {
            get {
                return ResourceManager.GetString("Res_OrderCancellationAccumulationHand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托数据 的本地化字符串。
        /// </summary>
        public static string Res_OrderData {
            get {
                return ResourceManager.GetString("Res_OrderData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托日期 的本地化字符串。
        /// </summary>
        public static string Res_OrderDate {
            get {
                return ResourceManager.GetString("Res_OrderDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托完成 的本地化字符串。
        /// </summary>
        public static string Res_OrderDisplayClosed {
            get {
                return ResourceManager.GetString("Res_OrderDisplayClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托导出 的本地化字符串。
        /// </summary>
        public static string Res_OrderExport {
            get {
                return ResourceManager.GetString("Res_OrderExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 输出订单功能，导出status=0/8状态的订单，检测目标目录不存在将不会写入 的本地化字符串。
        /// </summary>
        public static string Res_OrderExport_ShuChuDingDan {
            get {
                return ResourceManager.GetString("Res_OrderExport_ShuChuDingDan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托失败 的本地化字符串。
        /// </summary>
        public static string Res_OrderFailed {
            get {
                return ResourceManager.GetString("Res_OrderFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 下单失败 的本地化字符串。
        /// </summary>
        public static string Res_OrderFailed_XiaDanShiBai {
            get {
                return ResourceManager.GetString("Res_OrderFailed_XiaDanShiBai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托失败 的本地化字符串。
        /// </summary>
        public static string Res_OrderFailure {
            get {
                return ResourceManager.GetString("Res_OrderFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 该账户为跨账户打新授权账户，只能对该打新基金进行交易 的本地化字符串。
        /// </summary>
        public static string Res_OrderFailureCanOnlyCarryOnTheTransactionToTheFund {
            get {
                return ResourceManager.GetString("Res_OrderFailureCanOnlyCarryOnTheTransactionToTheFund", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托失败，该功能仅支持期货投资类型的账户 的本地化字符串。
        /// </summary>
        public static string Res_OrderFailureOnlyForOverseasFuturesTrading {
            get {
                return ResourceManager.GetString("Res_OrderFailureOnlyForOverseasFuturesTrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托流水当日买入卖出数据失败 的本地化字符串。
        /// </summary>
        public static string Res_OrderFlowFailure {
            get {
                return ResourceManager.GetString("Res_OrderFlowFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托流水数据 的本地化字符串。
        /// </summary>
        public static string Res_OrderFlowFile {
            get {
                return ResourceManager.GetString("Res_OrderFlowFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托冻结 的本地化字符串。
        /// </summary>
        public static string Res_OrderFreeze {
            get {
                return ResourceManager.GetString("Res_OrderFreeze", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托信息 的本地化字符串。
        /// </summary>
        public static string Res_OrderInformation {
            get {
                return ResourceManager.GetString("Res_OrderInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托流水数据文件 的本地化字符串。
        /// </summary>
        public static string Res_OrderInformationFileMustBeDBFFile {
            get {
                return ResourceManager.GetString("Res_OrderInformationFileMustBeDBFFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托间隔（毫秒） 的本地化字符串。
        /// </summary>
        public static string Res_OrderInterval {
            get {
                return ResourceManager.GetString("Res_OrderInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 订单已生成 的本地化字符串。
        /// </summary>
        public static string Res_OrderIsAlreadyPlaced {
            get {
                return ResourceManager.GetString("Res_OrderIsAlreadyPlaced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托列表为空 的本地化字符串。
        /// </summary>
        public static string Res_OrderListIsEmpty {
            get {
                return ResourceManager.GetString("Res_OrderListIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 中间账户用于输出当初始选择委托流水文件，则仅针对全部卖出以及部分卖出订单生成的卖出确认数据，其他状态订单则不输出
        ///中间账户用于输出当初始选择订单文件，则仅针对，全部买入以及部分买入订单生成买入确认数据，其他状态订单不输出
        ///输出的时时买入卖出交易数据以及手工交易数据则不受影响 的本地化字符串。
        /// </summary>
        public static string Res_OrderLongAcctOutputTips {
            get {
                return ResourceManager.GetString("Res_OrderLongAcctOutputTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 手数 的本地化字符串。
        /// </summary>
        public static string Res_OrderLotSize {
            get {
                return ResourceManager.GetString("Res_OrderLotSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 手数应大于0 的本地化字符串。
        /// </summary>
        public static string Res_OrderLotSizeShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_OrderLotSizeShouldBeGreaterThan0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 手工委托确认超时 的本地化字符串。
        /// </summary>
        public static string Res_OrderManualConfirmationTimeout {
            get {
                return ResourceManager.GetString("Res_OrderManualConfirmationTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托方式 的本地化字符串。
        /// </summary>
        public static string Res_OrderMode {
            get {
                return ResourceManager.GetString("Res_OrderMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托号 的本地化字符串。
        /// </summary>
        public static string Res_OrderNo {
            get {
                return ResourceManager.GetString("Res_OrderNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 否 的本地化字符串。
        /// </summary>
        public static string Res_OrderNoOTC {
            get {
                return ResourceManager.GetString("Res_OrderNoOTC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 订单号 的本地化字符串。
        /// </summary>
        public static string Res_OrderNumber_DingDanHao {
            get {
                return ResourceManager.GetString("Res_OrderNumber_DingDanHao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 到委托数量大于个 的本地化字符串。
        /// </summary>
        public static string Res_OrderOnArrivalEstimatedTotalOver {
            get {
                return ResourceManager.GetString("Res_OrderOnArrivalEstimatedTotalOver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 输出委托说明文档 的本地化字符串。
        /// </summary>
        public static string Res_OrderOutputDescriptionDocument {
            get {
                return ResourceManager.GetString("Res_OrderOutputDescriptionDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 下单参数一 的本地化字符串。
        /// </summary>
        public static string Res_OrderParameters1 {
            get {
                return ResourceManager.GetString("Res_OrderParameters1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 下单参数二 的本地化字符串。
        /// </summary>
        public static string Res_OrderParameters2 {
            get {
                return ResourceManager.GetString("Res_OrderParameters2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单参一和单参二必须全部设置才可以保存 的本地化字符串。
        /// </summary>
        public static string Res_OrderParametersOneAndTwoMustBeSetBeforeTheyCanBeSaved {
            get {
                return ResourceManager.GetString("Res_OrderParametersOneAndTwoMustBeSetBeforeTheyCanBeSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 已委托 的本地化字符串。
        /// </summary>
        public static string Res_OrderPlaced {
            get {
                return ResourceManager.GetString("Res_OrderPlaced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 订单属性 的本地化字符串。
        /// </summary>
        public static string Res_OrderPoint {
            get {
                return ResourceManager.GetString("Res_OrderPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托价格 的本地化字符串。
        /// </summary>
        public static string Res_OrderPrice {
            get {
                return ResourceManager.GetString("Res_OrderPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 下单价 的本地化字符串。
        /// </summary>
        public static string Res_OrderPrice_XiaDanJia {
            get {
                return ResourceManager.GetString("Res_OrderPrice_XiaDanJia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 下单价格 的本地化字符串。
        /// </summary>
        public static string Res_OrderPrice_XiaDanJiaGe {
            get {
                return ResourceManager.GetString("Res_OrderPrice_XiaDanJiaGe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托价格调价方式调为【按涨停价下单】时，如果委托价格不是零，默认将委托价格修改为零 的本地化字符串。
        /// </summary>
        public static string Res_OrderPriceAdjustmentPlaceOrderByUsingLimitUpPriceIfTheOrderPrice {
            get {
                return ResourceManager.GetString("Res_OrderPriceAdjustmentPlaceOrderByUsingLimitUpPriceIfTheOrderPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 订单价格类型 的本地化字符串。
        /// </summary>
        public static string Res_OrderPriceType {
            get {
                return ResourceManager.GetString("Res_OrderPriceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 价格类型 的本地化字符串。
        /// </summary>
        public static string Res_OrderPriceTypes {
            get {
                return ResourceManager.GetString("Res_OrderPriceTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托量 的本地化字符串。
        /// </summary>
        public static string Res_OrderQty {
            get {
                return ResourceManager.GetString("Res_OrderQty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 下单数量 的本地化字符串。
        /// </summary>
        public static string Res_OrderQuantity {
            get {
                return ResourceManager.GetString("Res_OrderQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托量 的本地化字符串。
        /// </summary>
        public static string Res_OrderQuantity_WeiTuoLiang {
            get {
                return ResourceManager.GetString("Res_OrderQuantity_WeiTuoLiang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 下单量 的本地化字符串。
        /// </summary>
        public static string Res_OrderQuantity_XiaDanLiang {
            get {
                return ResourceManager.GetString("Res_OrderQuantity_XiaDanLiang", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 下单数量 的本地化字符串。
        /// </summary>
        public static string Res_OrderQuantity_XiaDanShuLiang {
            get {
                return ResourceManager.GetString("Res_OrderQuantity_XiaDanShuLiang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托数量必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_OrderQuantityMustBeGreaterThanZero {
            get {
                return ResourceManager.GetString("Res_OrderQuantityMustBeGreaterThanZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 跟踪指数的所有成分股委托数量为0 的本地化字符串。
        /// </summary>
        public static string Res_OrderQuantityOfAllConstituentStocksAre0 {
            get {
                return ResourceManager.GetString("Res_OrderQuantityOfAllConstituentStocksAre0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托查询间隔（秒） 的本地化字符串。
        /// </summary>
        public static string Res_OrderQueryIntervalSeconds {
            get {
                return ResourceManager.GetString("Res_OrderQueryIntervalSeconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托记录 的本地化字符串。
        /// </summary>
        public static string Res_OrderRecord {
            get {
                return ResourceManager.GetString("Res_OrderRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托条目 的本地化字符串。
        /// </summary>
        public static string Res_OrdersItems {
            get {
                return ResourceManager.GetString("Res_OrdersItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 账户调仓时，如果踢除某只证券导致该证券对应的下单金额无法等金额下单，下单数量向下取整得到的下单金额将可能超出目标金额或者不能达到目标金额 的本地化字符串。
        /// </summary>
        public static string Res_OrdersPlacedByTheAmountMayExceedTheTargetAmountOrNotReachTheTargetAmount {
            get {
                return ResourceManager.GetString("Res_OrdersPlacedByTheAmountMayExceedTheTargetAmountOrNotReachTheTargetAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 订单状态 的本地化字符串。
        /// </summary>
        public static string Res_OrderStatus {
            get {
                return ResourceManager.GetString("Res_OrderStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 订单状态 的本地化字符串。
        /// </summary>
        public static string Res_OrderStatus_DingDanZhuangTai {
            get {
                return ResourceManager.GetString("Res_OrderStatus_DingDanZhuangTai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 订单统计 的本地化字符串。
        /// </summary>
        public static string Res_OrderSummary {
            get {
                return ResourceManager.GetString("Res_OrderSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 订单正在分析，请稍后 的本地化字符串。
        /// </summary>
        public static string Res_OrdersUnderAnalysis {
            get {
                return ResourceManager.GetString("Res_OrdersUnderAnalysis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 大于该委托时间的订单将被汇总（如超过15:00将导致委托价格受影响因为会包含尾盘竞价等） 的本地化字符串。
        /// </summary>
        public static string Res_OrdersWhoseOrderTimeIsGreaterThanThisTimeWillBeSummarized {
            get {
                return ResourceManager.GetString("Res_OrdersWhoseOrderTimeIsGreaterThanThisTimeWillBeSummarized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托尚余 的本地化字符串。
        /// </summary>
        public static string Res_OrderTheRemainingQuantity {
            get {
                return ResourceManager.GetString("Res_OrderTheRemainingQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 可申购数量 的本地化字符串。
        /// </summary>
        public static string Res_OrderTheRemainingQuantity_ShengYuLiangXiaDan {
            get {
                return ResourceManager.GetString("Res_OrderTheRemainingQuantity_ShengYuLiangXiaDan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托时间 的本地化字符串。
        /// </summary>
        public static string Res_OrderTime {
            get {
                return ResourceManager.GetString("Res_OrderTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 下单时间 的本地化字符串。
        /// </summary>
        public static string Res_OrderTime_XiaDanShiJian {
            get {
                return ResourceManager.GetString("Res_OrderTime_XiaDanShiJian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托超时(CAT服务器没有返回结果，或任务异常) 的本地化字符串。
        /// </summary>
        public static string Res_OrderTimeoutCatServerDidNotReturnResultsOrTaskException {
            get {
                return ResourceManager.GetString("Res_OrderTimeoutCatServerDidNotReturnResultsOrTaskException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托类型 的本地化字符串。
        /// </summary>
        public static string Res_OrderType {
            get {
                return ResourceManager.GetString("Res_OrderType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 操作方式异常，请检查FixConfig.xml配置文件！ 的本地化字符串。
        /// </summary>
        public static string Res_OrderTypeException {
            get {
                return ResourceManager.GetString("Res_OrderTypeException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托有更新时播放提示音 的本地化字符串。
        /// </summary>
        public static string Res_OrderUpdatePlaySound {
            get {
                return ResourceManager.GetString("Res_OrderUpdatePlaySound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托未排满 的本地化字符串。
        /// </summary>
        public static string Res_OrderWithRemainingAmount {
            get {
                return ResourceManager.GetString("Res_OrderWithRemainingAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托流程文件 的本地化字符串。
        /// </summary>
        public static string Res_OrderWorkflowFileMustBeDBFFile {
            get {
                return ResourceManager.GetString("Res_OrderWorkflowFileMustBeDBFFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 普通 的本地化字符串。
        /// </summary>
        public static string Res_Ordinary {
            get {
                return ResourceManager.GetString("Res_Ordinary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股东代码用于修改的时候选择脚本用的情况下，必须填写 的本地化字符串。
        /// </summary>
        public static string Res_OrdinaryAccountCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_OrdinaryAccountCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 普通账户类型修改的时候选择脚本用的情况下，必须填写 的本地化字符串。
        /// </summary>
        public static string Res_OrdinaryAccountTypeCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_OrdinaryAccountTypeCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 融资归还 的本地化字符串。
        /// </summary>
        public static string Res_OrdinaryFinancingReturn {
            get {
                return ResourceManager.GetString("Res_OrdinaryFinancingReturn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 正常动作 的本地化字符串。
        /// </summary>
        public static string Res_OrdinaryMotion {
            get {
                return ResourceManager.GetString("Res_OrdinaryMotion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 融券归还 的本地化字符串。
        /// </summary>
        public static string Res_OrdinarySecuritiesLendingReturn {
            get {
                return ResourceManager.GetString("Res_OrdinarySecuritiesLendingReturn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 现货交易 的本地化字符串。
        /// </summary>
        public static string Res_OrdinaryTrading {
            get {
                return ResourceManager.GetString("Res_OrdinaryTrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 原合约自动延期天数 的本地化字符串。
        /// </summary>
        public static string Res_OriginalAutomaticExtensionDays {
            get {
                return ResourceManager.GetString("Res_OriginalAutomaticExtensionDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 原合约自动延期操作 的本地化字符串。
        /// </summary>
        public static string Res_OriginalAutomaticExtensionLabel {
            get {
                return ResourceManager.GetString("Res_OriginalAutomaticExtensionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 原业务名称 的本地化字符串。
        /// </summary>
        public static string Res_OriginalBusinessName {
            get {
                return ResourceManager.GetString("Res_OriginalBusinessName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 原委托编号 的本地化字符串。
        /// </summary>
        public static string Res_OriginalCommissionNo {
            get {
                return ResourceManager.GetString("Res_OriginalCommissionNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 原合约到期日 的本地化字符串。
        /// </summary>
        public static string Res_OriginalContractExpirationDate {
            get {
                return ResourceManager.GetString("Res_OriginalContractExpirationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 原合约编号 的本地化字符串。
        /// </summary>
        public static string Res_OriginalContractNo {
            get {
                return ResourceManager.GetString("Res_OriginalContractNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 原出入金额 的本地化字符串。
        /// </summary>
        public static string Res_OriginalDepositAndWithdrawal {
            get {
                return ResourceManager.GetString("Res_OriginalDepositAndWithdrawal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 或者合约张数超过  的本地化字符串。
        /// </summary>
        public static string Res_OrTheNumberOfContractsExceeds {
            get {
                return ResourceManager.GetString("Res_OrTheNumberOfContractsExceeds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 或价格下跌  的本地化字符串。
        /// </summary>
        public static string Res_OrThePriceGoesDown {
            get {
                return ResourceManager.GetString("Res_OrThePriceGoesDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 或价格上涨  的本地化字符串。
        /// </summary>
        public static string Res_OrThePriceGoesUp {
            get {
                return ResourceManager.GetString("Res_OrThePriceGoesUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上下 的本地化字符串。
        /// </summary>
        public static string Res_OrUpAndDown {
            get {
                return ResourceManager.GetString("Res_OrUpAndDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 系统型号 的本地化字符串。
        /// </summary>
        public static string Res_OSModel {
            get {
                return ResourceManager.GetString("Res_OSModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 检查目标股指期货份额 的本地化字符串。
        /// </summary>
        public static string Res_OTCCheckAllocateQuantityTips {
            get {
                return ResourceManager.GetString("Res_OTCCheckAllocateQuantityTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 批量修改成功检查目标股指期货份额为否 的本地化字符串。
        /// </summary>
        public static string Res_OTCCheckAllocateQuantityTips2 {
            get {
                return ResourceManager.GetString("Res_OTCCheckAllocateQuantityTips2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 没有OTC解_拆分业务权限,请联系管理员.. 的本地化字符串。
        /// </summary>
        public static string Res_OTCPermissionTips {
            get {
                return ResourceManager.GetString("Res_OTCPermissionTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 检查交易权限 的本地化字符串。
        /// </summary>
        public static string Res_OTCSplitCheckTradeAuthorityTips {
            get {
                return ResourceManager.GetString("Res_OTCSplitCheckTradeAuthorityTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 账户不在OTC白名单中,请联系OTC人员添加OTC白名单.. 的本地化字符串。
        /// </summary>
        public static string Res_OTCSplitCheckWhiteListTips {
            get {
                return ResourceManager.GetString("Res_OTCSplitCheckWhiteListTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 OTC正在提交，请稍候 的本地化字符串。
        /// </summary>
        public static string Res_OTCSubmitReturnTips {
            get {
                return ResourceManager.GetString("Res_OTCSubmitReturnTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始提交OTC解 的本地化字符串。
        /// </summary>
        public static string Res_OTCSubmitTips {
            get {
                return ResourceManager.GetString("Res_OTCSubmitTips", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 其他 的本地化字符串。
        /// </summary>
        public static string Res_Other {
            get {
                return ResourceManager.GetString("Res_Other", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 其他 的本地化字符串。
        /// </summary>
        public static string Res_Other_QiTa {
            get {
                return ResourceManager.GetString("Res_Other_QiTa", resourceCulture);
            }
        }
    }
}
