namespace System {
    public partial class Ui_zh_Hans {

        public static string Res_PleaseEnterTheAmount {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheAmount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请在“证券代码/拼音首字母/名称”栏，输入证券代码、拼音首字母或名称 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheCodePinyinInitialsNameOfTheSecurity {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheCodePinyinInitialsNameOfTheSecurity", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入报价价差公式 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheCommissionPriceFormula {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheCommissionPriceFormula", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入完成比例 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheCompletionRatio {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheCompletionRatio", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入正确的合约期限天数 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheCorrectContractPeriodDays {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheCorrectContractPeriodDays", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入正确的范围 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheCorrectRange {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheCorrectRange", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入客户号 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheCustomerNumber {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheCustomerNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入结束时间 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheEndTime {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheEndTime", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入底价 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheFloorPrice {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheFloorPrice", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入完整的参数 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheFullParameters {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheFullParameters", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入完整的验证码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheFullVerificationCode {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheFullVerificationCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入期货品种代码（如：IF） 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheFuturesVarietyCode {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheFuturesVarietyCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入登录令牌 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheLoginToken {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheLoginToken", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入多头买开方向 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheLongTradingDirection {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheLongTradingDirection", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入最大亏损金额 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheMaximumLossAmount {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheMaximumLossAmount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请再次输入新密码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheNewPasswordAgain {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheNewPasswordAgain", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入补单价格计算方式公式： 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterThePriceFormulaForSupplementaryOrders {
            get {
                return ResourceManager.GetString("Res_PleaseEnterThePriceFormulaForSupplementaryOrders", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入买入参数价格类型 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterThePriceTypeOfPurchaseParameter {
            get {
                return ResourceManager.GetString("Res_PleaseEnterThePriceTypeOfPurchaseParameter", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入卖出参数价格类型 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterThePriceTypeOfSellingParameter {
            get {
                return ResourceManager.GetString("Res_PleaseEnterThePriceTypeOfSellingParameter", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入产品代码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheProductCode {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheProductCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入跌逾比例 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheProportionOfTheDecreaseOver {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheProportionOfTheDecreaseOver", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入补仓买入参数价格类型 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheReplenishmentPriceTypeOfPurchaseParameter {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheReplenishmentPriceTypeOfPurchaseParameter", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入剩余期限市值替代代码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheResidualMarketValueSubstitutionCode {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheResidualMarketValueSubstitutionCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入开始时间 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheStartTime {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheStartTime", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入目标金额 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheTargetAmount {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheTargetAmount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入目标数量 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheTargetQuantity {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheTargetQuantity", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入大于0的总销售额阈值 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheTotalSalesThresholdValueGreaterThanZero {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheTotalSalesThresholdValueGreaterThanZero", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入上限价格 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheUpperPrice {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheUpperPrice", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的取消超时秒数，必须大于等0 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheValidCancellationTimeoutSecondsWhichMustBeGreater {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheValidCancellationTimeoutSecondsWhichMustBeGreater", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的跨账户单边持仓数量，必须大于等于0且小等于账户最大单边持仓数量 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheValidMaximumAcctUnilateralPositionQuantityWhichMustBe {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheValidMaximumAcctUnilateralPositionQuantityWhichMustBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效净买持仓数量，必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheValidMaximumNetPurchaseQuantity {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheValidMaximumNetPurchaseQuantity", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效净卖持仓数量，必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheValidMaximumNetSellingQuantity {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheValidMaximumNetSellingQuantity", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效卖持仓数量，必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheValidMaximumSellingPosition {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheValidMaximumSellingPosition", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的总持仓数量，必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheValidMaximumUnilateralPositionQuantityWhichMustBe {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheValidMaximumUnilateralPositionQuantityWhichMustBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的使用持仓数，必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheValidNumberOfPositionsToBeUsed {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheValidNumberOfPositionsToBeUsed", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入验证码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterTheVerificationCode {
            get {
                return ResourceManager.GetString("Res_PleaseEnterTheVerificationCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入合法的基准比例 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterValidBaseRatio {
            get {
                return ResourceManager.GetString("Res_PleaseEnterValidBaseRatio", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的基准价 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterValidBenchmarkPrice {
            get {
                return ResourceManager.GetString("Res_PleaseEnterValidBenchmarkPrice", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的回落比例差 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterValidDropRatioDifference {
            get {
                return ResourceManager.GetString("Res_PleaseEnterValidDropRatioDifference", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的结束时间 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterValidEndTime {
            get {
                return ResourceManager.GetString("Res_PleaseEnterValidEndTime", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入合法的买入持仓数量上限 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterValidMaximumBuyPosition {
            get {
                return ResourceManager.GetString("Res_PleaseEnterValidMaximumBuyPosition", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的价格差 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterValidPriceDifference {
            get {
                return ResourceManager.GetString("Res_PleaseEnterValidPriceDifference", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的上涨边际 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterValidRiseMargin {
            get {
                return ResourceManager.GetString("Res_PleaseEnterValidRiseMargin", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的单笔委托数量 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterValidSingleDelegationQuantity {
            get {
                return ResourceManager.GetString("Res_PleaseEnterValidSingleDelegationQuantity", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的开始时间 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterValidStartTime {
            get {
                return ResourceManager.GetString("Res_PleaseEnterValidStartTime", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入您的手机号 的本地化字符串。
        /// </summary>
        public static string Res_PleaseEnterYourMobilePhoneNumber {
            get {
                return ResourceManager.GetString("Res_PleaseEnterYourMobilePhoneNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请退出程序并重试 的本地化字符串。
        /// </summary>
        public static string Res_PleaseExitTheProgramAndTryAgain {
            get {
                return ResourceManager.GetString("Res_PleaseExitTheProgramAndTryAgain", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请将以上测试结果通过业务反馈给CATS小伙伴 的本地化字符串。
        /// </summary>
        public static string Res_PleaseFeedBackTheAboveTestResultsToTheCatsTeamViaBusiness {
            get {
                return ResourceManager.GetString("Res_PleaseFeedBackTheAboveTestResultsToTheCatsTeamViaBusiness", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请将以下输出反馈给CATS小伙伴： 的本地化字符串。
        /// </summary>
        public static string Res_PleaseFeedbackTheFollowingOutputToTheCatsTeam {
            get {
                return ResourceManager.GetString("Res_PleaseFeedbackTheFollowingOutputToTheCatsTeam", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请选择产品代码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseFillInProductCode {
            get {
                return ResourceManager.GetString("Res_PleaseFillInProductCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请先确定问题所在再做 的本地化字符串。
        /// </summary>
        public static string Res_PleaseFindOutTheProblemBeforeYouDo {
            get {
                return ResourceManager.GetString("Res_PleaseFindOutTheProblemBeforeYouDo", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请导入自选股 的本地化字符串。
        /// </summary>
        public static string Res_PleaseImportOptionalShares {
            get {
                return ResourceManager.GetString("Res_PleaseImportOptionalShares", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请通知CATS小伙伴 确认后台 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInformTheCatsTeamToConfirmWhetherTheBackgroundComponents {
            get {
                return ResourceManager.GetString("Res_PleaseInformTheCatsTeamToConfirmWhetherTheBackgroundComponents", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入止损止盈盈亏值（应小于0） 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputAtuoStopLossProfitValueShouldBeLessThan0 {
            get {
                return ResourceManager.GetString("Res_PleaseInputAtuoStopLossProfitValueShouldBeLessThan0", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入基础价 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputBasePrice {
            get {
                return ResourceManager.GetString("Res_PleaseInputBasePrice", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入买入参价差百分比 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputBidSpreadRatio {
            get {
                return ResourceManager.GetString("Res_PleaseInputBidSpreadRatio", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入上限价格 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputCeilingPrice {
            get {
                return ResourceManager.GetString("Res_PleaseInputCeilingPrice", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入完整期权组合ID（例如：A2408&amp;C2408） 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputCombinationID {
            get {
                return ResourceManager.GetString("Res_PleaseInputCombinationID", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入正确的买入价 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputCorrectBuyPrice {
            get {
                return ResourceManager.GetString("Res_PleaseInputCorrectBuyPrice", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入正确的最大可买卖数量 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputCorrectMaximumQuantityCanBuy {
            get {
                return ResourceManager.GetString("Res_PleaseInputCorrectMaximumQuantityCanBuy", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入正确的卖出价 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputCorrectSellPrice {
            get {
                return ResourceManager.GetString("Res_PleaseInputCorrectSellPrice", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入正确的股票代码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputCorrectStockCode {
            get {
                return ResourceManager.GetString("Res_PleaseInputCorrectStockCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入正确的权重 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputCorrectWeightValue {
            get {
                return ResourceManager.GetString("Res_PleaseInputCorrectWeightValue", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入etf锁定价 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputETFLockPrice {
            get {
                return ResourceManager.GetString("Res_PleaseInputETFLockPrice", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入期货代码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputFuturesCode {
            get {
                return ResourceManager.GetString("Res_PleaseInputFuturesCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入外汇期货代码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputFXFuturesCode {
            get {
                return ResourceManager.GetString("Res_PleaseInputFXFuturesCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入指数期货代码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputIndexFuturesCode {
            get {
                return ResourceManager.GetString("Res_PleaseInputIndexFuturesCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入下限价格 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputLowerPrice {
            get {
                return ResourceManager.GetString("Res_PleaseInputLowerPrice", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入最大可卖数量 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputMaximumSellQuantity {
            get {
                return ResourceManager.GetString("Res_PleaseInputMaximumSellQuantity", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入最小下单数量且必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputMimimumQuantityMustBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_PleaseInputMimimumQuantityMustBeGreaterThan0", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入监控金额 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputMonitoringAmount {
            get {
                return ResourceManager.GetString("Res_PleaseInputMonitoringAmount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入买入比例 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputPurchaseRate {
            get {
                return ResourceManager.GetString("Res_PleaseInputPurchaseRate", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入数量 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputQuantity {
            get {
                return ResourceManager.GetString("Res_PleaseInputQuantity", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入总篮子个数 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputQuantityOfBasket {
            get {
                return ResourceManager.GetString("Res_PleaseInputQuantityOfBasket", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入随机浮动值 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputRandomFloatingValue0 {
            get {
                return ResourceManager.GetString("Res_PleaseInputRandomFloatingValue0", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入反弹额 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputReboundAmount {
            get {
                return ResourceManager.GetString("Res_PleaseInputReboundAmount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入降额 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputReducingAmount {
            get {
                return ResourceManager.GetString("Res_PleaseInputReducingAmount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入降比 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputReducingRatio {
            get {
                return ResourceManager.GetString("Res_PleaseInputReducingRatio", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入“降比（0~100）” 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputReducingRatio0100 {
            get {
                return ResourceManager.GetString("Res_PleaseInputReducingRatio0100", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入降幅比 且必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputReducingRatioMustBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_PleaseInputReducingRatioMustBeGreaterThan0", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入规模门限 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputScaleThreshold {
            get {
                return ResourceManager.GetString("Res_PleaseInputScaleThreshold", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入卖出比例 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputSellingRate {
            get {
                return ResourceManager.GetString("Res_PleaseInputSellingRate", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入正整数数量 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputSingleOrderQuantitiy {
            get {
                return ResourceManager.GetString("Res_PleaseInputSingleOrderQuantitiy", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入直接获取的短信验证码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputSMSVerificationCode {
            get {
                return ResourceManager.GetString("Res_PleaseInputSMSVerificationCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入指定价格 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputSpecifiedPrice {
            get {
                return ResourceManager.GetString("Res_PleaseInputSpecifiedPrice", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入买入价差 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputSpreadPriceBuy {
            get {
                return ResourceManager.GetString("Res_PleaseInputSpreadPriceBuy", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入卖出价差 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputSpreadPriceSell {
            get {
                return ResourceManager.GetString("Res_PleaseInputSpreadPriceSell", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入股票代码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputStockCode {
            get {
                return ResourceManager.GetString("Res_PleaseInputStockCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入替代代码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputSubstitutionCode {
            get {
                return ResourceManager.GetString("Res_PleaseInputSubstitutionCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入目标金额 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTargetAmount {
            get {
                return ResourceManager.GetString("Res_PleaseInputTargetAmount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入目标金额且大于0 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTargetAmountMustBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_PleaseInputTargetAmountMustBeGreaterThan0", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入正整数数量 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTargetVolume {
            get {
                return ResourceManager.GetString("Res_PleaseInputTargetVolume", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入模板名称 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTemplateName {
            get {
                return ResourceManager.GetString("Res_PleaseInputTemplateName", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入完整参数 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheCompletedParameters {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheCompletedParameters", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入衍生品标的 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheDerivativeSubject {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheDerivativeSubject", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入跌额 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheDropAmount {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheDropAmount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入降额 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheFallingAmount {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheFallingAmount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入以下比例 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheFollowingProportion {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheFollowingProportion", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入涨幅 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheIncrease {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheIncrease", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入最大净买持仓数量 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheMaximumNetPurchaseQuantity {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheMaximumNetPurchaseQuantity", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入最大底仓占用 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheMaximumOccupiedQuantityOfBottomBin {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheMaximumOccupiedQuantityOfBottomBin", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入最大抵用张数 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheMaximumOffsetQuantity {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheMaximumOffsetQuantity", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入最大买持仓数量 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheMaximumPurchaseQuantity {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheMaximumPurchaseQuantity", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的最大交易抵用 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheMaximumTradeOffset {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheMaximumTradeOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入涨逾比例 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheProportionOfIncreaseOver {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheProportionOfIncreaseOver", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入补仓卖出参数价格类型 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheReplenishmentPriceTypeOfSellingParameter {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheReplenishmentPriceTypeOfSellingParameter", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入卖出参价差百分比 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheSellingSpreadRatio {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheSellingSpreadRatio", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入大于0的整数目标量 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputTheTargetVolumeWhichIsGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_PleaseInputTheTargetVolumeWhichIsGreaterThan0", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入正股代码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputUndelyingCode {
            get {
                return ResourceManager.GetString("Res_PleaseInputUndelyingCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的ETF代码 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputVaildETFCode {
            get {
                return ResourceManager.GetString("Res_PleaseInputVaildETFCode", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的ETF单位 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputVaildETFUnit {
            get {
                return ResourceManager.GetString("Res_PleaseInputVaildETFUnit", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入合法的每次下单量，必须大于0且小于1000 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputValidOrderLotSizeMustBeGreaterThan0AndLessThan1000 {
            get {
                return ResourceManager.GetString("Res_PleaseInputValidOrderLotSizeMustBeGreaterThan0AndLessThan1000", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的下单总量 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputValidOrderQuantity {
            get {
                return ResourceManager.GetString("Res_PleaseInputValidOrderQuantity", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入有效的运行间隔，必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_PleaseInputValidRunningTime {
            get {
                return ResourceManager.GetString("Res_PleaseInputValidRunningTime", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS D交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheDTradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheDTradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS债券T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheFTT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheFTT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS普通策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheGeneralPolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheGeneralPolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS网格交易界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheGridTradeInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheGridTradeInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS固收+交易界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheGXPair3InterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheGXPair3InterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS货基T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheHJT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheHJT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS恒生对子T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheHXSTableT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheHXSTableT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS恒生T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheHXT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheHXT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS基管T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheJGT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheJGT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS科技功夫PlusT+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheKFGYPlusT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheKFGYPlusT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS科技功夫T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheKFGYT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheKFGYT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS科技Plus T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheKFPlusT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheKFPlusT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS科技T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheKFT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheKFT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS择时多T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheQNDT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheQNDT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS神奇王T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheSYWT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheSYWT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS特力T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheTLT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheTLT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS特力T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheTLT0ZYTradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheTLT0ZYTradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheTTradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheTTradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS消化T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheXHT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheXHT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS稀土T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheXTT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheXTT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS银联T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheYLT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheYLT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS中创ETF联接T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheZCETFT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheZCETFT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请保持CATS中创T+0交易策略界面打开，不可软件间切换 的本地化字符串。
        /// </summary>
        public static string Res_PleaseKeepTheZCT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe {
            get {
                return ResourceManager.GetString("Res_PleaseKeepTheZCT0TradePolicyInterfaceOpenAndTheSoftwareCannotBe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请使用测试账户登录以免影响生产环境账户 的本地化字符串。
        /// </summary>
        public static string Res_PleaseLogInWithTestAccountTheAccountOfProductionEnvironment {
            get {
                return ResourceManager.GetString("Res_PleaseLogInWithTestAccountTheAccountOfProductionEnvironment", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请注意账户是否有被异常登录 的本地化字符串。
        /// </summary>
        public static string Res_PleasePayAttentionToWhetherThereIsAbnormalLoginInTheAccount {
            get {
                return ResourceManager.GetString("Res_PleasePayAttentionToWhetherThereIsAbnormalLoginInTheAccount", resourceCulture);
            }
        }

        public static string Res_PleaseSelect {
            get {
                return ResourceManager.GetString("Res_PleaseSelect", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请先选择账户 的本地化字符串。
        /// </summary>
        public static string Res_PleaseSelectAccountFirst {
            get {
                return ResourceManager.GetString("Res_PleaseSelectAccountFirst", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请选择账号 的本地化字符串。
        /// </summary>
        public static string Res_PleaseSelectAccountNo {
            get {
                return ResourceManager.GetString("Res_PleaseSelectAccountNo", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请输入账户号 的本地化字符串。
        /// </summary>
        public static string Res_PleaseSelectAccountNumber {
            get {
                return ResourceManager.GetString("Res_PleaseSelectAccountNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请选择合约 的本地化字符串。
        /// </summary>
        public static string Res_PleaseSelectAContract {
            get {
                return ResourceManager.GetString("Res_PleaseSelectAContract", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请选择执行算法类型 的本地化字符串。
        /// </summary>
        public static string Res_PleaseSelectAlgoType {
            get {
                return ResourceManager.GetString("Res_PleaseSelectAlgoType", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请选择账户 的本地化字符串。
        /// </summary>
        public static string Res_PleaseSelectAnAccount {
            get {
                return ResourceManager.GetString("Res_PleaseSelectAnAccount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请选择账户 的本地化字符串。
        /// </summary>
        public static string Res_PleaseSelectAnAccount_QingXuanZeZhangHu {
            get {
                return ResourceManager.GetString("Res_PleaseSelectAnAccount_QingXuanZeZhangHu", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请选择交易A股的A股账户 的本地化字符串。
        /// </summary>
        public static string Res_PleaseSelectAShareAccountForTradingAShare {
            get {
                return ResourceManager.GetString("Res_PleaseSelectAShareAccountForTradingAShare", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请至少选择一项 的本地化字符串。
        /// </summary>
        public static string Res_PleaseSelectAtLeastOneItem {
            get {
                return ResourceManager.GetString("Res_PleaseSelectAtLeastOneItem", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请选择至少一条数据 的本地化字符串。
        /// </summary>
        public static string Res_PleaseSelectAtLeastOnePieceOfData {
            get {
                return ResourceManager.GetString("Res_PleaseSelectAtLeastOnePieceOfData", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请选择至少一项议案进行投票 的本地化字符串。
        /// </summary>
        public static string Res_PleaseSelectAtLeastOneProposalToVote {
            get {
                return ResourceManager.GetString("Res_PleaseSelectAtLeastOneProposalToVote", resourceCulture);
            }
        }
    }
}
