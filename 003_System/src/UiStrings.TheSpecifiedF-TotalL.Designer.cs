public partial class UiStrings {
    
    /// <summary>
    ///   查找类似 该指定的文件不存在 的本地化字符串。
    /// </summary>
    public static string Res_TheSpecifiedFileDoesNotExist {
        get {
            return ResourceManager.GetString("Res_TheSpecifiedFileDoesNotExist", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 已经达到 的本地化字符串。
    /// </summary>
    public static string Res_TheStandHasBeenReached {
        get {
            return ResourceManager.GetString("Res_TheStandHasBeenReached", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 开始日期必须在结束日期之前 的本地化字符串。
    /// </summary>
    public static string Res_TheStartDateMustBeBeforeTheEndDate {
        get {
            return ResourceManager.GetString("Res_TheStartDateMustBeBeforeTheEndDate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 开始日期必须在到期日之前 的本地化字符串。
    /// </summary>
    public static string Res_TheStartDateMustBeBeforeTheExpirationDate {
        get {
            return ResourceManager.GetString("Res_TheStartDateMustBeBeforeTheExpirationDate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 画线的起始价格两个价格是保持一致的 的本地化字符串。
    /// </summary>
    public static string Res_TheStartingPriceOfTheLineTheTwoPricesShouldBeEqualToMaintain {
        get {
            return ResourceManager.GetString("Res_TheStartingPriceOfTheLineTheTwoPricesShouldBeEqualToMaintain", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 算法设定的起始时间为北京时间 的本地化字符串。
    /// </summary>
    public static string Res_TheStartingTimeSetForTheAlgorithmIsBeijingTime {
        get {
            return ResourceManager.GetString("Res_TheStartingTimeSetForTheAlgorithmIsBeijingTime", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 开始时间和结束时间必须为日盘或夜盘并且是同一交易时段 的本地化字符串。
    /// </summary>
    public static string Res_TheStartTimeAndEndTimeMustBeTheSameAsTheDayTimeOrNightTimeAndThe {
        get {
            return ResourceManager.GetString("Res_TheStartTimeAndEndTimeMustBeTheSameAsTheDayTimeOrNightTimeAndThe", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 开始时间不能大于结束时间 的本地化字符串。
    /// </summary>
    public static string Res_TheStartTimeCannotBeGreaterThanTheEndTime {
        get {
            return ResourceManager.GetString("Res_TheStartTimeCannotBeGreaterThanTheEndTime", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 开始时间不可晚于结束时间请重新设置 的本地化字符串。
    /// </summary>
    public static string Res_TheStartTimeCannotBeLaterThanTheEndTime {
        get {
            return ResourceManager.GetString("Res_TheStartTimeCannotBeLaterThanTheEndTime", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 DTrade导出自动执行的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfDTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfDTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 FTT0D手交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfFTT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfFTT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 GXPair3 自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfGXPair3AutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfGXPair3AutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 T0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfHJT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfHJT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 HXS表T0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfHXSTableT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfHXSTableT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 T0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfHXT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfHXT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 T0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfJGT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfJGT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 KFGYPlusT0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfKFGYPlusT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfKFGYPlusT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 KFGYT0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfKFGYT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfKFGYT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 KFPlusT0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfKFPlusT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfKFPlusT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 KFT0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfKFT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfKFT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 QNDT0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfQNDT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfQNDT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 SYWT0T0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfSYWT0T0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfSYWT0T0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 TLT0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfTLT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfTLT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 TLT0ZYD交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfTLT0ZYDTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfTLT0ZYDTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 T自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfTTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfTTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 XHT0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfXHT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfXHT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 XTT0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfXTT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfXTT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 YLT0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfYLT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfYLT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 ZCETFT0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfZCETFT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfZCETFT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 ZCT0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TheStatisticalInformationOfZCT0DTradeAutomaticExportExecutionIs {
        get {
            return ResourceManager.GetString("Res_TheStatisticalInformationOfZCT0DTradeAutomaticExportExecutionIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 股票代码不存在 的本地化字符串。
    /// </summary>
    public static string Res_TheStockCodeDoesNotExist {
        get {
            return ResourceManager.GetString("Res_TheStockCodeDoesNotExist", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 盘中股价与均线相交两次 的本地化字符串。
    /// </summary>
    public static string Res_TheStockPriceCrossesTheIntradayMovingAverageTwice {
        get {
            return ResourceManager.GetString("Res_TheStockPriceCrossesTheIntradayMovingAverageTwice", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 止损价须大于0 的本地化字符串。
    /// </summary>
    public static string Res_TheStopPriceMustBeGreaterThan0OTC {
        get {
            return ResourceManager.GetString("Res_TheStopPriceMustBeGreaterThan0OTC", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 子账户不支持该操作主账户{0}已经是子账户子账户{1}不能作为主账户 的本地化字符串。
    /// </summary>
    public static string Res_TheSubaccountIsTransferredToTheMainAccount {
        get {
            return ResourceManager.GetString("Res_TheSubaccountIsTransferredToTheMainAccount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该标的已经存在列表中请勿重复添加 的本地化字符串。
    /// </summary>
    public static string Res_TheSubjectAlreadyExistsInTheListPleaseDoNotAddItAgain {
        get {
            return ResourceManager.GetString("Res_TheSubjectAlreadyExistsInTheListPleaseDoNotAddItAgain", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 衍生品标的与账户类型不一致请调整 的本地化字符串。
    /// </summary>
    public static string Res_TheSubjectOfDerivativesIsInconsistentWithTheTypeOfAccountAnd {
        get {
            return ResourceManager.GetString("Res_TheSubjectOfDerivativesIsInconsistentWithTheTypeOfAccountAnd", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 用户输入的单笔委托量之和超过总委托量 的本地化字符串。
    /// </summary>
    public static string Res_TheSumOfSingleQuantityTheTotalEntrustedQuantityInputByTheUser {
        get {
            return ResourceManager.GetString("Res_TheSumOfSingleQuantityTheTotalEntrustedQuantityInputByTheUser", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 目标金额超出 的本地化字符串。
    /// </summary>
    public static string Res_TheTargetAmountExceeds {
        get {
            return ResourceManager.GetString("Res_TheTargetAmountExceeds", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 按目标金额计算后约超出当前持仓是否继续 的本地化字符串。
    /// </summary>
    public static string Res_TheTargetAmountIsEstimatedToBeMoreThanThePositionDoYouWantTo {
        get {
            return ResourceManager.GetString("Res_TheTargetAmountIsEstimatedToBeMoreThanThePositionDoYouWantTo", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 衍生品目标金额应大于0 的本地化字符串。
    /// </summary>
    public static string Res_TheTargetAmountOfDerivativesShouldBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_TheTargetAmountOfDerivativesShouldBeGreaterThan0", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 目标个数应大于0 的本地化字符串。
    /// </summary>
    public static string Res_TheTargetNumberShouldBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_TheTargetNumberShouldBeGreaterThan0", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 目标数量超出 的本地化字符串。
    /// </summary>
    public static string Res_TheTargetQuantityExceeds {
        get {
            return ResourceManager.GetString("Res_TheTargetQuantityExceeds", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 任务已进入执行状态无法进行删除 的本地化字符串。
    /// </summary>
    public static string Res_TheTaskIsRunningAndCannotBeDeleted {
        get {
            return ResourceManager.GetString("Res_TheTaskIsRunningAndCannotBeDeleted", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 柜员账户未登录请先登录柜员账户 的本地化字符串。
    /// </summary>
    public static string Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst {
        get {
            return ResourceManager.GetString("Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 画线的终止价格两个价格是不相等的 的本地化字符串。
    /// </summary>
    public static string Res_TheTerminationPriceOfLineIsNotEqualTo {
        get {
            return ResourceManager.GetString("Res_TheTerminationPriceOfLineIsNotEqualTo", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 终止价格应高于起始价格 的本地化字符串。
    /// </summary>
    public static string Res_TheTerminationPriceShouldBeGreaterThanTheStartingPrice {
        get {
            return ResourceManager.GetString("Res_TheTerminationPriceShouldBeGreaterThanTheStartingPrice", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 测试环境不支持变更密码 的本地化字符串。
    /// </summary>
    public static string Res_TheTestEnvironmentDoesNotSupportChangingPasswords {
        get {
            return ResourceManager.GetString("Res_TheTestEnvironmentDoesNotSupportChangingPasswords", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 时间跨段必须控制在一年以内 的本地化字符串。
    /// </summary>
    public static string Res_TheTimePeriodMustBeControlledWithinOneYear {
        get {
            return ResourceManager.GetString("Res_TheTimePeriodMustBeControlledWithinOneYear", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总委托笔数不可小于上限 的本地化字符串。
    /// </summary>
    public static string Res_TheTotalNumberOfOrdersCannotBeLessThanTheUpperLimit {
        get {
            return ResourceManager.GetString("Res_TheTotalNumberOfOrdersCannotBeLessThanTheUpperLimit", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总仓位比例必须等于100 的本地化字符串。
    /// </summary>
    public static string Res_TheTotalPositionRatioMustBe100 {
        get {
            return ResourceManager.GetString("Res_TheTotalPositionRatioMustBe100", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 设螺纹钢期货品种的交易账户必须都是期货账户 的本地化字符串。
    /// </summary>
    public static string Res_TheTradingAccountsForSettingUpFuturesVarietiesMustAllBeFuturesAccounts {
        get {
            return ResourceManager.GetString("Res_TheTradingAccountsForSettingUpFuturesVarietiesMustAllBeFuturesAccounts", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 交易日期格式应为YYYYMMDD 的本地化字符串。
    /// </summary>
    public static string Res_TheTransactionDateMustBeInYYYYMMDDFormat {
        get {
            return ResourceManager.GetString("Res_TheTransactionDateMustBeInYYYYMMDDFormat", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 转账金额必须大于0 的本地化字符串。
    /// </summary>
    public static string Res_TheTransferAmountMustBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_TheTransferAmountMustBeGreaterThan0", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 转账标的数量必须大于0 的本地化字符串。
    /// </summary>
    public static string Res_TheTransferNumberMustBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_TheTransferNumberMustBeGreaterThan0", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 转账数量必须大于0 的本地化字符串。
    /// </summary>
    public static string Res_TheTransferQuantityMustBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_TheTransferQuantityMustBeGreaterThan0", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 转账金额必须大于 的本地化字符串。
    /// </summary>
    public static string Res_TheTransferQuantityOfCollateralMustBeGreaterThan {
        get {
            return ResourceManager.GetString("Res_TheTransferQuantityOfCollateralMustBeGreaterThan", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 组合中标的类型应一致且均为股票 的本地化字符串。
    /// </summary>
    public static string Res_TheUnderlyingTypesInThePortfolioShouldBeConsistentAndStocks {
        get {
            return ResourceManager.GetString("Res_TheUnderlyingTypesInThePortfolioShouldBeConsistentAndStocks", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 委托价格上下限不可为0 的本地化字符串。
    /// </summary>
    public static string Res_TheUpperAndLowerLimitsOfTheCommissionPriceCannotBeZero {
        get {
            return ResourceManager.GetString("Res_TheUpperAndLowerLimitsOfTheCommissionPriceCannotBeZero", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 有效值应为100的倍数 的本地化字符串。
    /// </summary>
    public static string Res_TheValidValueShouldBeAMultipleOf100 {
        get {
            return ResourceManager.GetString("Res_TheValidValueShouldBeAMultipleOf100", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 设置目标仓位数量的方式是相同账户类型之间不可以使用一致化的方式 的本地化字符串。
    /// </summary>
    public static string Res_TheWayToSetTheTargetPositionQuantityIsThatTheSameAccountCannot {
        get {
            return ResourceManager.GetString("Res_TheWayToSetTheTargetPositionQuantityIsThatTheSameAccountCannot", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 权重值是指定标的在交易金额中的占比 的本地化字符串。
    /// </summary>
    public static string Res_TheWeightValueSpecifiesTheProportionOfTransactionAmount {
        get {
            return ResourceManager.GetString("Res_TheWeightValueSpecifiesTheProportionOfTransactionAmount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 白名单不能为空 的本地化字符串。
    /// </summary>
    public static string Res_Thewhitelistcannotbeempty {
        get {
            return ResourceManager.GetString("Res_Thewhitelistcannotbeempty", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 服务端的白名单可能处于状态异常请确保服务端白名单为空避免出现用户隔离问题白名单是服务端的一个功能可以确每个账户之间隔离各账户可以设置自己的白名单不会出现操作的订单被别的账户接收 的本地化字符串。
    /// </summary>
    public static string Res_TheWhitelistOfTheServerMayBeInAnIncorrectStatePleaseMakeSureThe {
        get {
            return ResourceManager.GetString("Res_TheWhitelistOfTheServerMayBeInAnIncorrectStatePleaseMakeSureThe", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 本账户 的本地化字符串。
    /// </summary>
    public static string Res_ThisAccount {
        get {
            return ResourceManager.GetString("Res_ThisAccount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该算法没有授权 的本地化字符串。
    /// </summary>
    public static string Res_ThisAlgorithmIsNotAuthorized {
        get {
            return ResourceManager.GetString("Res_ThisAlgorithmIsNotAuthorized", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 当前不支持此种算法类型 的本地化字符串。
    /// </summary>
    public static string Res_ThisAlgoTypeIsNotSupported {
        get {
            return ResourceManager.GetString("Res_ThisAlgoTypeIsNotSupported", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该合约无权限 的本地化字符串。
    /// </summary>
    public static string Res_ThisContractHasNoAuthority {
        get {
            return ResourceManager.GetString("Res_ThisContractHasNoAuthority", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该功能暂未上线 的本地化字符串。
    /// </summary>
    public static string Res_ThisFeatureIsNotOnLine {
        get {
            return ResourceManager.GetString("Res_ThisFeatureIsNotOnLine", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该功能是用于普通账户资金的调取提取的. 的本地化字符串。
    /// </summary>
    public static string Res_ThisFunctionIsForNormalAccountCashTransfer {
        get {
            return ResourceManager.GetString("Res_ThisFunctionIsForNormalAccountCashTransfer", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该功能是用于快速交易账户和银证转账普通账户的划拨还有资金转账交易节点的资金快速调拨还有主账户和子账户资金的划拨.. 的本地化字符串。
    /// </summary>
    public static string Res_ThisFunctionIsUsedForFastTransactionAndInterBankFundTransferAnd {
        get {
            return ResourceManager.GetString("Res_ThisFunctionIsUsedForFastTransactionAndInterBankFundTransferAnd", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该功能是用于快速交易账户之间的资金调拨目前只涉及杠杆账户由杠杆账户往信用账户划转资金还有交易节点商券资金快速调拨. 的本地化字符串。
    /// </summary>
    public static string Res_ThisFunctionIsUsedForFundTransferBetweenFastTradingAnd {
        get {
            return ResourceManager.GetString("Res_ThisFunctionIsUsedForFundTransferBetweenFastTradingAnd", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该功能是用于交易节点之间的资金快速调拨.. 的本地化字符串。
    /// </summary>
    public static string Res_ThisFunctionIsUsedForRapidFundTransferBetweenTransactionNodes {
        get {
            return ResourceManager.GetString("Res_ThisFunctionIsUsedForRapidFundTransferBetweenTransactionNodes", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该功能是用于以下特殊场景, 系统服务商在柜台系统与交易系统银证转账不成功时候,  通过该接口进行银证转账还有杠杆客户和普通账户的实时转账调用还有普通账户银行存取调用等功能.. 的本地化字符串。
    /// </summary>
    public static string Res_ThisFunctionIsUsedInTheFollowingSpecialScenariosTheSystemService {
        get {
            return ResourceManager.GetString("Res_ThisFunctionIsUsedInTheFollowingSpecialScenariosTheSystemService", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该功能只支持期权行权 的本地化字符串。
    /// </summary>
    public static string Res_ThisFunctionOnlySupportsOptionExercise {
        get {
            return ResourceManager.GetString("Res_ThisFunctionOnlySupportsOptionExercise", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 请问本账户是否傻缺到要买入螺纹钢的主力合约 的本地化字符串。
    /// </summary>
    public static string Res_ThisIsFool {
        get {
            return ResourceManager.GetString("Res_ThisIsFool", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该市场交易品种暂未支持 的本地化字符串。
    /// </summary>
    public static string Res_ThisMarketTransactionIsNotCurrentlySupported {
        get {
            return ResourceManager.GetString("Res_ThisMarketTransactionIsNotCurrentlySupported", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 此操作不允许在该快速交易信用账户无仓位给予 的本地化字符串。
    /// </summary>
    public static string Res_ThisOperationIsNotAllowedInTheFastTradingCreditAccountOfThe {
        get {
            return ResourceManager.GetString("Res_ThisOperationIsNotAllowedInTheFastTradingCreditAccountOfThe", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 此委托暂无法撤单. 的本地化字符串。
    /// </summary>
    public static string Res_ThisOrderCanTBeCancelled {
        get {
            return ResourceManager.GetString("Res_ThisOrderCanTBeCancelled", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该市场交易品种暂未支持 的本地化字符串。
    /// </summary>
    public static string Res_ThisRepaymentCategoryIsNotCurrentlySupported {
        get {
            return ResourceManager.GetString("Res_ThisRepaymentCategoryIsNotCurrentlySupported", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该拆单已删除 的本地化字符串。
    /// </summary>
    public static string Res_ThisSplitOrderHasBeenDeleted {
        get {
            return ResourceManager.GetString("Res_ThisSplitOrderHasBeenDeleted", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该拆单已成交 的本地化字符串。
    /// </summary>
    public static string Res_ThisSplitOrderHasBeenExecuted {
        get {
            return ResourceManager.GetString("Res_ThisSplitOrderHasBeenExecuted", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 此段交易不允许发单 的本地化字符串。
    /// </summary>
    public static string Res_ThisTradingDirectionIsNotAllowedToPlaceAnOrder {
        get {
            return ResourceManager.GetString("Res_ThisTradingDirectionIsNotAllowedToPlaceAnOrder", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该交易方式不支持此标的 的本地化字符串。
    /// </summary>
    public static string Res_ThisTradingMethodDoesNotSupportTheSecurity {
        get {
            return ResourceManager.GetString("Res_ThisTradingMethodDoesNotSupportTheSecurity", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 该标的格式化后与组合里现有标的重复已自动清理 的本地化字符串。
    /// </summary>
    public static string Res_ThisUnderlyingIsAddedInCombinationDonTDuplicate {
        get {
            return ResourceManager.GetString("Res_ThisUnderlyingIsAddedInCombinationDonTDuplicate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 千 的本地化字符串。
    /// </summary>
    public static string Res_Thousand {
        get {
            return ResourceManager.GetString("Res_Thousand", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 三 的本地化字符串。
    /// </summary>
    public static string Res_Three {
        get {
            return ResourceManager.GetString("Res_Three", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 三级摊薄 的本地化字符串。
    /// </summary>
    public static string Res_ThreeLevelCostDilution {
        get {
            return ResourceManager.GetString("Res_ThreeLevelCostDilution", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 三档浮在一价上 的本地化字符串。
    /// </summary>
    public static string Res_ThreeTicksFloatingOnOnePrice_NumberUpper {
        get {
            return ResourceManager.GetString("Res_ThreeTicksFloatingOnOnePrice_NumberUpper", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 阈值个数 的本地化字符串。
    /// </summary>
    public static string Res_ThresholdNumber {
        get {
            return ResourceManager.GetString("Res_ThresholdNumber", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 Tick数据回测 的本地化字符串。
    /// </summary>
    public static string Res_TickBacktesting {
        get {
            return ResourceManager.GetString("Res_TickBacktesting", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 时间 的本地化字符串。
    /// </summary>
    public static string Res_Time {
        get {
            return ResourceManager.GetString("Res_Time", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 时间到达 的本地化字符串。
    /// </summary>
    public static string Res_TimeArrived {
        get {
            return ResourceManager.GetString("Res_TimeArrived", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 交易服务器与本机时间偏差超过 的本地化字符串。
    /// </summary>
    public static string Res_TimeDeviationBetweenTransactionServerAndLocalComputerExceeds {
        get {
            return ResourceManager.GetString("Res_TimeDeviationBetweenTransactionServerAndLocalComputerExceeds", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 根据撤单时点算法后台系统会自动及时主动撤单 的本地化字符串。
    /// </summary>
    public static string Res_TimeOfAutomaticCancellation {
        get {
            return ResourceManager.GetString("Res_TimeOfAutomaticCancellation", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 撤单时点秒 的本地化字符串。
    /// </summary>
    public static string Res_TimeOfOrderCancellationSecond {
        get {
            return ResourceManager.GetString("Res_TimeOfOrderCancellationSecond", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 次 的本地化字符串。
    /// </summary>
    public static string Res_Times {
        get {
            return ResourceManager.GetString("Res_Times", resourceCulture);
        }
    }
    
    public static string Res_TimeSequence {
        get {
            return ResourceManager.GetString("Res_TimeSequence", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 时点{0}秒未达到撤单基准时间 的本地化字符串。
    /// </summary>
    public static string Res_TimeSFailedToReachS_Format {
        get {
            return ResourceManager.GetString("Res_TimeSFailedToReachS_Format", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 分时联动 的本地化字符串。
    /// </summary>
    public static string Res_TimeSharing {
        get {
            return ResourceManager.GetString("Res_TimeSharing", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 时段 的本地化字符串。
    /// </summary>
    public static string Res_TimeSlot {
        get {
            return ResourceManager.GetString("Res_TimeSlot", resourceCulture);
        }
    }
    
    public static string Res_TimesOfArbitrage {
        get {
            return ResourceManager.GetString("Res_TimesOfArbitrage", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 期差单边总成交次数不能少于1 的本地化字符串。
    /// </summary>
    public static string Res_TimesOfSingleCalanderSpreadTradesTradesCanNotLessThan1 {
        get {
            return ResourceManager.GetString("Res_TimesOfSingleCalanderSpreadTradesTradesCanNotLessThan1", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 期差总成交次数不能少于1 的本地化字符串。
    /// </summary>
    public static string Res_TimesOfTotalCalanderSpreadTradesCanNotBeLessThan1 {
        get {
            return ResourceManager.GetString("Res_TimesOfTotalCalanderSpreadTradesCanNotBeLessThan1", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 确认时间秒 的本地化字符串。
    /// </summary>
    public static string Res_TimeToConfirmSEC {
        get {
            return ResourceManager.GetString("Res_TimeToConfirmSEC", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 下单时间 的本地化字符串。
    /// </summary>
    public static string Res_TimeToPlaceOrder {
        get {
            return ResourceManager.GetString("Res_TimeToPlaceOrder", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 卖出时间 的本地化字符串。
    /// </summary>
    public static string Res_TimeToSell {
        get {
            return ResourceManager.GetString("Res_TimeToSell", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 时间价值 的本地化字符串。
    /// </summary>
    public static string Res_TimeValue {
        get {
            return ResourceManager.GetString("Res_TimeValue", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 时点 的本地化字符串。
    /// </summary>
    public static string Res_TimeWindow {
        get {
            return ResourceManager.GetString("Res_TimeWindow", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 关计时 的本地化字符串。
    /// </summary>
    public static string Res_TimingOutputOff {
        get {
            return ResourceManager.GetString("Res_TimingOutputOff", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 开计时 的本地化字符串。
    /// </summary>
    public static string Res_TimingOutputOn {
        get {
            return ResourceManager.GetString("Res_TimingOutputOn", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 若组合标的中总数不满足需求的单笔数量或与预估总笔数不匹配部分依任务内是否平衡策略补偿执行. 的本地化字符串。
    /// </summary>
    public static string Res_TipsContent {
        get {
            return ResourceManager.GetString("Res_TipsContent", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 使用提示 的本地化字符串。
    /// </summary>
    public static string Res_TipsForUse {
        get {
            return ResourceManager.GetString("Res_TipsForUse", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 基础算法输出 的本地化字符串。
    /// </summary>
    public static string Res_TipsLine {
        get {
            return ResourceManager.GetString("Res_TipsLine", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 仓位 的本地化字符串。
    /// </summary>
    public static string Res_TitleWarehouse {
        get {
            return ResourceManager.GetString("Res_TitleWarehouse", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 TLD 的本地化字符串。
    /// </summary>
    public static string Res_TLD {
        get {
            return ResourceManager.GetString("Res_TLD", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 TLD交易 的本地化字符串。
    /// </summary>
    public static string Res_TLDTrade {
        get {
            return ResourceManager.GetString("Res_TLDTrade", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 TL策略停止 的本地化字符串。
    /// </summary>
    public static string Res_TlStrategyStopTips {
        get {
            return ResourceManager.GetString("Res_TlStrategyStopTips", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 TLT0D交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TLT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
        get {
            return ResourceManager.GetString("Res_TLT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 TLT0ZYD交易自动执行导出的统计信息已经完成导出到文件 的本地化字符串。
    /// </summary>
    public static string Res_TLT0ZYDTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
        get {
            return ResourceManager.GetString("Res_TLT0ZYDTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 TLZYD交易 的本地化字符串。
    /// </summary>
    public static string Res_TLZYDTrade {
        get {
            return ResourceManager.GetString("Res_TLZYDTrade", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 至 的本地化字符串。
    /// </summary>
    public static string Res_To {
        get {
            return ResourceManager.GetString("Res_To", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 待确认 的本地化字符串。
    /// </summary>
    public static string Res_ToBeConfirmed {
        get {
            return ResourceManager.GetString("Res_ToBeConfirmed", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 待扣除 的本地化字符串。
    /// </summary>
    public static string Res_ToBeDeducted {
        get {
            return ResourceManager.GetString("Res_ToBeDeducted", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 今天 的本地化字符串。
    /// </summary>
    public static string Res_Today {
        get {
            return ResourceManager.GetString("Res_Today", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 今日买入 的本地化字符串。
    /// </summary>
    public static string Res_TodayBuy {
        get {
            return ResourceManager.GetString("Res_TodayBuy", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 今日日资金 的本地化字符串。
    /// </summary>
    public static string Res_TodayCash {
        get {
            return ResourceManager.GetString("Res_TodayCash", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 今日是 的本地化字符串。
    /// </summary>
    public static string Res_TodayIs {
        get {
            return ResourceManager.GetString("Res_TodayIs", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 今开 的本地化字符串。
    /// </summary>
    public static string Res_TodayOpeningPrice {
        get {
            return ResourceManager.GetString("Res_TodayOpeningPrice", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 今日涨跌幅 的本地化字符串。
    /// </summary>
    public static string Res_TodayRiseAndFallRate {
        get {
            return ResourceManager.GetString("Res_TodayRiseAndFallRate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 今日卖出 的本地化字符串。
    /// </summary>
    public static string Res_TodaySell {
        get {
            return ResourceManager.GetString("Res_TodaySell", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 申请授权 的本地化字符串。
    /// </summary>
    public static string Res_ToGrantAuthorization {
        get {
            return ResourceManager.GetString("Res_ToGrantAuthorization", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 前10档速览 的本地化字符串。
    /// </summary>
    public static string Res_Top10Speed {
        get {
            return ResourceManager.GetString("Res_Top10Speed", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 顶部 的本地化字符串。
    /// </summary>
    public static string Res_Topping {
        get {
            return ResourceManager.GetString("Res_Topping", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 终止价格策略 的本地化字符串。
    /// </summary>
    public static string Res_ToPriceStrategy {
        get {
            return ResourceManager.GetString("Res_ToPriceStrategy", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 合计 the sum 的本地化字符串。
    /// </summary>
    public static string Res_Total {
        get {
            return ResourceManager.GetString("Res_Total", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 合计 的本地化字符串。
    /// </summary>
    public static string Res_Total_HeJi {
        get {
            return ResourceManager.GetString("Res_Total_HeJi", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总量 的本地化字符串。
    /// </summary>
    public static string Res_Total_ZongLiang {
        get {
            return ResourceManager.GetString("Res_Total_ZongLiang", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 分配卖出总额 的本地化字符串。
    /// </summary>
    public static string Res_TotalAllocationSale {
        get {
            return ResourceManager.GetString("Res_TotalAllocationSale", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总金额 the total amount 的本地化字符串。
    /// </summary>
    public static string Res_TotalAmount {
        get {
            return ResourceManager.GetString("Res_TotalAmount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总金额 的本地化字符串。
    /// </summary>
    public static string Res_TotalAmount_ZongJinE {
        get {
            return ResourceManager.GetString("Res_TotalAmount_ZongJinE", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 负债总额 的本地化字符串。
    /// </summary>
    public static string Res_TotalAmountOfLiabilities {
        get {
            return ResourceManager.GetString("Res_TotalAmountOfLiabilities", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 损失总额 的本地化字符串。
    /// </summary>
    public static string Res_TotalAmountOfLoss {
        get {
            return ResourceManager.GetString("Res_TotalAmountOfLoss", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 上下游成分证券替代总金额 的本地化字符串。
    /// </summary>
    public static string Res_TotalAmountOfSubstitutionForUpAndDownComponentStocksInNon {
        get {
            return ResourceManager.GetString("Res_TotalAmountOfSubstitutionForUpAndDownComponentStocksInNon", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总卖档量 的本地化字符串。
    /// </summary>
    public static string Res_TotalAskSize {
        get {
            return ResourceManager.GetString("Res_TotalAskSize", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 资产 the assets 的本地化字符串。
    /// </summary>
    public static string Res_TotalAsset {
        get {
            return ResourceManager.GetString("Res_TotalAsset", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总资产 的本地化字符串。
    /// </summary>
    public static string Res_TotalAssets {
        get {
            return ResourceManager.GetString("Res_TotalAssets", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总资产等值 the total assets the equivalent 的本地化字符串。
    /// </summary>
    public static string Res_TotalAssetsEquivalent {
        get {
            return ResourceManager.GetString("Res_TotalAssetsEquivalent", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总底仓利用率 的本地化字符串。
    /// </summary>
    public static string Res_TotalBottomBinUtilizationRate {
        get {
            return ResourceManager.GetString("Res_TotalBottomBinUtilizationRate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总成本 total cost 的本地化字符串。
    /// </summary>
    public static string Res_TotalCost {
        get {
            return ResourceManager.GetString("Res_TotalCost", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 合计总成本 的本地化字符串。
    /// </summary>
    public static string Res_TotalCost1 {
        get {
            return ResourceManager.GetString("Res_TotalCost1", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总当前持有等值 的本地化字符串。
    /// </summary>
    public static string Res_TotalCurrentBalanceEquivalent {
        get {
            return ResourceManager.GetString("Res_TotalCurrentBalanceEquivalent", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 买入成交总金额 的本地化字符串。
    /// </summary>
    public static string Res_TotalExecutionAmountOfBuyOrder {
        get {
            return ResourceManager.GetString("Res_TotalExecutionAmountOfBuyOrder", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 卖出成交总金额 的本地化字符串。
    /// </summary>
    public static string Res_TotalExecutionAmountOfSellOrder {
        get {
            return ResourceManager.GetString("Res_TotalExecutionAmountOfSellOrder", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 资金总额 的本地化字符串。
    /// </summary>
    public static string Res_TotalFundAmount {
        get {
            return ResourceManager.GetString("Res_TotalFundAmount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 市场总办理费 的本地化字符串。
    /// </summary>
    public static string Res_TotalHandlingFee {
        get {
            return ResourceManager.GetString("Res_TotalHandlingFee", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总隔夜次数 的本地化字符串。
    /// </summary>
    public static string Res_TotalIntertemporalTimes {
        get {
            return ResourceManager.GetString("Res_TotalIntertemporalTimes", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总负债 total liabilities 的本地化字符串。
    /// </summary>
    public static string Res_TotalLiabilities {
        get {
            return ResourceManager.GetString("Res_TotalLiabilities", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 负债总等值 的本地化字符串。
    /// </summary>
    public static string Res_TotalLiabilitiesEquivalent {
        get {
            return ResourceManager.GetString("Res_TotalLiabilitiesEquivalent", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总多头买入费股数 的本地化字符串。
    /// </summary>
    public static string Res_TotalLongBuyFeeShares {
        get {
            return ResourceManager.GetString("Res_TotalLongBuyFeeShares", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总多头买入费率金额 的本地化字符串。
    /// </summary>
    public static string Res_TotalLongBuyRateAmount {
        get {
            return ResourceManager.GetString("Res_TotalLongBuyRateAmount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总多头卖出费股数 的本地化字符串。
    /// </summary>
    public static string Res_TotalLongSellFeeShares {
        get {
            return ResourceManager.GetString("Res_TotalLongSellFeeShares", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 总多头卖出费率金额 的本地化字符串。
    /// </summary>
    public static string Res_TotalLongSellRateAmount {
        get {
            return ResourceManager.GetString("Res_TotalLongSellRateAmount", resourceCulture);
        }
    }
}
