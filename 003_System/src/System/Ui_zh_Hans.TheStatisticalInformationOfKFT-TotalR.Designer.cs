namespace System {
    public partial class Ui_zh_Hans {
        
        /// <summary>
        ///   查找类似 KFT-0D交易 自动导出执行统计信息文件，已完成 的本地化字符串。
        /// </summary>
        public static string Res_TheStatisticalInformationOfKFT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfKFT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 QND-T0D交易 自动导出执行统计信息文件，已完成 的本地化字符串。
        /// </summary>
        public static string Res_TheStatisticalInformationOfQNDT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfQNDT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SYW-T0-T0D交易 自动导出执行统计信息文件，已完成 的本地化字符串。
        /// </summary>
        public static string Res_TheStatisticalInformationOfSYWT0T0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfSYWT0T0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TLT-0D交易 自动导出执行统计信息文件，已保存 的本地化字符串。
        /// </summary>
        public static string Res_TheStatisticalInformationOfTLT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfTLT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TLT-0ZYD交易 自动导出执行统计信息文件，已保存 的本地化字符串。
        /// </summary>
        public static string Res_TheStatisticalInformationOfTLT0ZYDTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfTLT0ZYDTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 T-交易 自动导出执行统计信息文件，已完成 的本地化字符串。
        /// </summary>
        public static string Res_TheStatisticalInformationOfTTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfTTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 X-Ht 交易 自动导出执行统计信息文件，已完成 的本地化字符串。
        /// </summary>
        public static string Res_TheStatisticalInformationOfXHT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfXHT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 XT-0D交易 自动导出执行统计信息文件，已完成 的本地化字符串。
        /// </summary>
        public static string Res_TheStatisticalInformationOfXTT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfXTT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 YL-T0D交易 自动导出执行统计信息文件，已完成 的本地化字符串。
        /// </summary>
        public static string Res_TheStatisticalInformationOfYLT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfYLT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 ZCETF T0D交易 自动导出执行统计信息文件，已完成 的本地化字符串。
        /// </summary>
        public static string Res_TheStatisticalInformationOfZCETFT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfZCETFT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 ZC-T0D 交易 自动导出执行统计信息文件，已完成 的本地化字符串。
        /// </summary>
        public static string Res_TheStatisticalInformationOfZCT0DTradeAutomaticExportExecutionIs {
            get {
                return ResourceManager.GetString("Res_TheStatisticalInformationOfZCT0DTradeAutomaticExportExecutionIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 证券代码不存在 的本地化字符串。
        /// </summary>
        public static string Res_TheStockCodeDoesNotExist {
            get {
                return ResourceManager.GetString("Res_TheStockCodeDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股价上下两次穿越均价线 的本地化字符串。
        /// </summary>
        public static string Res_TheStockPriceCrossesTheIntradayMovingAverageTwice {
            get {
                return ResourceManager.GetString("Res_TheStockPriceCrossesTheIntradayMovingAverageTwice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止损价必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_TheStopPriceMustBeGreaterThan0OTC {
            get {
                return ResourceManager.GetString("Res_TheStopPriceMustBeGreaterThan0OTC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 子账户转入到主账户 的本地化字符串。
        /// </summary>
        public static string Res_TheSubaccountIsTransferredToTheMainAccount {
            get {
                return ResourceManager.GetString("Res_TheSubaccountIsTransferredToTheMainAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 列表中已存在该项目，请勿再次添加 的本地化字符串。
        /// </summary>
        public static string Res_TheSubjectAlreadyExistsInTheListPleaseDoNotAddItAgain {
            get {
                return ResourceManager.GetString("Res_TheSubjectAlreadyExistsInTheListPleaseDoNotAddItAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 所选衍生品标的与账户类型不符，请检查后再尝试 的本地化字符串。
        /// </summary>
        public static string Res_TheSubjectOfDerivativesIsInconsistentWithTheTypeOfAccountAnd {
            get {
                return ResourceManager.GetString("Res_TheSubjectOfDerivativesIsInconsistentWithTheTypeOfAccountAnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 用户输入的单笔数量之和与总委托量不一致，请重新输入 的本地化字符串。
        /// </summary>
        public static string Res_TheSumOfSingleQuantityTheTotalEntrustedQuantityInputByTheUser {
            get {
                return ResourceManager.GetString("Res_TheSumOfSingleQuantityTheTotalEntrustedQuantityInputByTheUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 目标金额超过 的本地化字符串。
        /// </summary>
        public static string Res_TheTargetAmountExceeds {
            get {
                return ResourceManager.GetString("Res_TheTargetAmountExceeds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 预计目标金额会比持仓多，是否要继续？ 的本地化字符串。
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
        ///   查找类似 目标数量应大于0 的本地化字符串。
        /// </summary>
        public static string Res_TheTargetNumberShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheTargetNumberShouldBeGreaterThan0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 目标数量超过 的本地化字符串。
        /// </summary>
        public static string Res_TheTargetQuantityExceeds {
            get {
                return ResourceManager.GetString("Res_TheTargetQuantityExceeds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 任务正在运行中，不可删除。 的本地化字符串。
        /// </summary>
        public static string Res_TheTaskIsRunningAndCannotBeDeleted {
            get {
                return ResourceManager.GetString("Res_TheTaskIsRunningAndCannotBeDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 柜台账号未登录，请先登录柜台账户 的本地化字符串。
        /// </summary>
        public static string Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst {
            get {
                return ResourceManager.GetString("Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  该行的终止价和起始价并不相同，导致无法参与运算 的本地化字符串。
        /// </summary>
        public static string Res_TheTerminationPriceOfLineIsNotEqualTo {
            get {
                return ResourceManager.GetString("Res_TheTerminationPriceOfLineIsNotEqualTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 终止价必须大于起始价 的本地化字符串。
        /// </summary>
        public static string Res_TheTerminationPriceShouldBeGreaterThanTheStartingPrice {
            get {
                return ResourceManager.GetString("Res_TheTerminationPriceShouldBeGreaterThanTheStartingPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 当前测试环境不支持修改密码 的本地化字符串。
        /// </summary>
        public static string Res_TheTestEnvironmentDoesNotSupportChangingPasswords {
            get {
                return ResourceManager.GetString("Res_TheTestEnvironmentDoesNotSupportChangingPasswords", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 时间区间必须在一年以内进行控制 的本地化字符串。
        /// </summary>
        public static string Res_TheTimePeriodMustBeControlledWithinOneYear {
            get {
                return ResourceManager.GetString("Res_TheTimePeriodMustBeControlledWithinOneYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托总笔数不能小于上下限中较大值 的本地化字符串。
        /// </summary>
        public static string Res_TheTotalNumberOfOrdersCannotBeLessThanTheUpperLimit {
            get {
                return ResourceManager.GetString("Res_TheTotalNumberOfOrdersCannotBeLessThanTheUpperLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总仓位比例必须为100 的本地化字符串。
        /// </summary>
        public static string Res_TheTotalPositionRatioMustBe100 {
            get {
                return ResourceManager.GetString("Res_TheTotalPositionRatioMustBe100", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置中的交易账户必须都是期货账户 的本地化字符串。
        /// </summary>
        public static string Res_TheTradingAccountsForSettingUpFuturesVarietiesMustAllBeFuturesAccounts {
            get {
                return ResourceManager.GetString("Res_TheTradingAccountsForSettingUpFuturesVarietiesMustAllBeFuturesAccounts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 交易日期格式必须为yyyyMMdd格式 的本地化字符串。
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
        ///   查找类似 转账股数必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_TheTransferNumberMustBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheTransferNumberMustBeGreaterThan0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 转账量必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_TheTransferQuantityMustBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_TheTransferQuantityMustBeGreaterThan0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 抵押物的转账量必须大于0 的本地化字符串。
        /// </summary>
        public static string Res_TheTransferQuantityOfCollateralMustBeGreaterThan {
            get {
                return ResourceManager.GetString("Res_TheTransferQuantityOfCollateralMustBeGreaterThan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 组合内标的类型应该保持一致，且都为股票 的本地化字符串。
        /// </summary>
        public static string Res_TheUnderlyingTypesInThePortfolioShouldBeConsistentAndStocks {
            get {
                return ResourceManager.GetString("Res_TheUnderlyingTypesInThePortfolioShouldBeConsistentAndStocks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 傭金价格上下线不能为零 的本地化字符串。
        /// </summary>
        public static string Res_TheUpperAndLowerLimitsOfTheCommissionPriceCannotBeZero {
            get {
                return ResourceManager.GetString("Res_TheUpperAndLowerLimitsOfTheCommissionPriceCannotBeZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 较大值改为应为100的倍数 的本地化字符串。
        /// </summary>
        public static string Res_TheValidValueShouldBeAMultipleOf100 {
            get {
                return ResourceManager.GetString("Res_TheValidValueShouldBeAMultipleOf100", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 由于设置目标持仓量的方式是同一账户不允许按照相同算法下同一标的多空，已根据您的设置对目标持仓量进行更正 的本地化字符串。
        /// </summary>
        public static string Res_TheWayToSetTheTargetPositionQuantityIsThatTheSameAccountCannot {
            get {
                return ResourceManager.GetString("Res_TheWayToSetTheTargetPositionQuantityIsThatTheSameAccountCannot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 权重值用于指定每个证券在篮子中的交易金额占比 的本地化字符串。
        /// </summary>
        public static string Res_TheWeightValueSpecifiesTheProportionOfTransactionAmount {
            get {
                return ResourceManager.GetString("Res_TheWeightValueSpecifiesTheProportionOfTransactionAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 当前数据内容中为空，无法识别 的本地化字符串。
        /// </summary>
        public static string Res_Thewhitelistcannotbeempty {
            get {
                return ResourceManager.GetString("Res_Thewhitelistcannotbeempty", resourceCulture);
            }
        }
        
        public static string Res_TheWhitelistOfTheServerMayBeInAnIncorrectStatePleaseMakeSureThe {
            get {
                return ResourceManager.GetString("Res_TheWhitelistOfTheServerMayBeInAnIncorrectStatePleaseMakeSureThe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 这个柜台账户 的本地化字符串。
        /// </summary>
        public static string Res_ThisAccount {
            get {
                return ResourceManager.GetString("Res_ThisAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 此算法没有得到授权 的本地化字符串。
        /// </summary>
        public static string Res_ThisAlgorithmIsNotAuthorized {
            get {
                return ResourceManager.GetString("Res_ThisAlgorithmIsNotAuthorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 不支持此算法类型 的本地化字符串。
        /// </summary>
        public static string Res_ThisAlgoTypeIsNotSupported {
            get {
                return ResourceManager.GetString("Res_ThisAlgoTypeIsNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 此合约没有权限 的本地化字符串。
        /// </summary>
        public static string Res_ThisContractHasNoAuthority {
            get {
                return ResourceManager.GetString("Res_ThisContractHasNoAuthority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 此功能暂未上线 的本地化字符串。
        /// </summary>
        public static string Res_ThisFeatureIsNotOnLine {
            get {
                return ResourceManager.GetString("Res_ThisFeatureIsNotOnLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 此功能用于正常账户资金转入 的本地化字符串。
        /// </summary>
        public static string Res_ThisFunctionIsForNormalAccountCashTransfer {
            get {
                return ResourceManager.GetString("Res_ThisFunctionIsForNormalAccountCashTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 此功能用于快速交易及银行间资金转账，且服务器IP地址可连通联交易系统 的本地化字符串。
        /// </summary>
        public static string Res_ThisFunctionIsUsedForFastTransactionAndInterBankFundTransferAnd {
            get {
                return ResourceManager.GetString("Res_ThisFunctionIsUsedForFastTransactionAndInterBankFundTransferAnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 此功能仅用于快速交易账户与信用账户之间资金转移 的本地化字符串。
        /// </summary>
        public static string Res_ThisFunctionIsUsedForFundTransferBetweenFastTradingAnd {
            get {
                return ResourceManager.GetString("Res_ThisFunctionIsUsedForFundTransferBetweenFastTradingAnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 此功能用于券商各交易节点快速资金转移 的本地化字符串。
        /// </summary>
        public static string Res_ThisFunctionIsUsedForRapidFundTransferBetweenTransactionNodes {
            get {
                return ResourceManager.GetString("Res_ThisFunctionIsUsedForRapidFundTransferBetweenTransactionNodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 此功能用于以下特殊场景：系统服务器升级，需要统一账户割接上线时间；行情、交易服务器升级，存在涉及交易及行情服务器重启时间；上线前通道检查或测试 的本地化字符串。
        /// </summary>
        public static string Res_ThisFunctionIsUsedInTheFollowingSpecialScenariosTheSystemService {
            get {
                return ResourceManager.GetString("Res_ThisFunctionIsUsedInTheFollowingSpecialScenariosTheSystemService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 此功能仅支持期权行权使用 的本地化字符串。
        /// </summary>
        public static string Res_ThisFunctionOnlySupportsOptionExercise {
            get {
                return ResourceManager.GetString("Res_ThisFunctionOnlySupportsOptionExercise", resourceCulture);
            }
        }
        
        public static string Res_ThisIsFool {
            get {
                return ResourceManager.GetString("Res_ThisIsFool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 此市场交易暂不支持 的本地化字符串。
        /// </summary>
        public static string Res_ThisMarketTransactionIsNotCurrentlySupported {
            get {
                return ResourceManager.GetString("Res_ThisMarketTransactionIsNotCurrentlySupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 此操作在快速交易信用账户中不允许 的本地化字符串。
        /// </summary>
        public static string Res_ThisOperationIsNotAllowedInTheFastTradingCreditAccountOfThe {
            get {
                return ResourceManager.GetString("Res_ThisOperationIsNotAllowedInTheFastTradingCreditAccountOfThe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 该委托无法撤单 的本地化字符串。
        /// </summary>
        public static string Res_ThisOrderCanTBeCancelled {
            get {
                return ResourceManager.GetString("Res_ThisOrderCanTBeCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 暂不支持该还款类别！具体可还款类别可通过路径“股票一证通-资金账户-负债还款”连通交易服务器进行查询！ 的本地化字符串。
        /// </summary>
        public static string Res_ThisRepaymentCategoryIsNotCurrentlySupported {
            get {
                return ResourceManager.GetString("Res_ThisRepaymentCategoryIsNotCurrentlySupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 该拆分委托已被删除 的本地化字符串。
        /// </summary>
        public static string Res_ThisSplitOrderHasBeenDeleted {
            get {
                return ResourceManager.GetString("Res_ThisSplitOrderHasBeenDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 该拆分委托已经执行 的本地化字符串。
        /// </summary>
        public static string Res_ThisSplitOrderHasBeenExecuted {
            get {
                return ResourceManager.GetString("Res_ThisSplitOrderHasBeenExecuted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 该交易方向暂不支持下单 的本地化字符串。
        /// </summary>
        public static string Res_ThisTradingDirectionIsNotAllowedToPlaceAnOrder {
            get {
                return ResourceManager.GetString("Res_ThisTradingDirectionIsNotAllowedToPlaceAnOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 该交易方式暂不支持该证券 的本地化字符串。
        /// </summary>
        public static string Res_ThisTradingMethodDoesNotSupportTheSecurity {
            get {
                return ResourceManager.GetString("Res_ThisTradingMethodDoesNotSupportTheSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 此标的已在组合中添加，请勿重复添加！ 的本地化字符串。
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
        ///   查找类似 叁 的本地化字符串。
        /// </summary>
        public static string Res_Three {
            get {
                return ResourceManager.GetString("Res_Three", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 三层成本摊薄 的本地化字符串。
        /// </summary>
        public static string Res_ThreeLevelCostDilution {
            get {
                return ResourceManager.GetString("Res_ThreeLevelCostDilution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 当前标的逐单上浮不得超过3跳 的本地化字符串。
        /// </summary>
        public static string Res_ThreeTicksFloatingOnOnePrice_NumberUpper {
            get {
                return ResourceManager.GetString("Res_ThreeTicksFloatingOnOnePrice_NumberUpper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 阈值数量：单笔上限瓜分比例 的本地化字符串。
        /// </summary>
        public static string Res_ThresholdNumber {
            get {
                return ResourceManager.GetString("Res_ThresholdNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TICK回测 的本地化字符串。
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
        ///   查找类似 已到时间 的本地化字符串。
        /// </summary>
        public static string Res_TimeArrived {
            get {
                return ResourceManager.GetString("Res_TimeArrived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 交易服务器和本机电脑的时间偏差超过10秒，请校准电脑时间 的本地化字符串。
        /// </summary>
        public static string Res_TimeDeviationBetweenTransactionServerAndLocalComputerExceeds {
            get {
                return ResourceManager.GetString("Res_TimeDeviationBetweenTransactionServerAndLocalComputerExceeds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 自动撤单时间 的本地化字符串。
        /// </summary>
        public static string Res_TimeOfAutomaticCancellation {
            get {
                return ResourceManager.GetString("Res_TimeOfAutomaticCancellation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 秒 的本地化字符串。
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
        
        /// <summary>
        ///   查找类似 次序 的本地化字符串。
        /// </summary>
        public static string Res_TimeSequence {
            get {
                return ResourceManager.GetString("Res_TimeSequence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 第{0}档报价超时（达到{1},耗时{2}秒） 的本地化字符串。
        /// </summary>
        public static string Res_TimeSFailedToReachS_Format {
            get {
                return ResourceManager.GetString("Res_TimeSFailedToReachS_Format", resourceCulture);
            }
        }
        
        public static string Res_TimeSharing {
            get {
                return ResourceManager.GetString("Res_TimeSharing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 区间 的本地化字符串。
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
        ///   查找类似 单笔套利次数不能小于1 的本地化字符串。
        /// </summary>
        public static string Res_TimesOfSingleCalanderSpreadTradesTradesCanNotLessThan1 {
            get {
                return ResourceManager.GetString("Res_TimesOfSingleCalanderSpreadTradesTradesCanNotLessThan1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总体套利次数不能小于1 的本地化字符串。
        /// </summary>
        public static string Res_TimesOfTotalCalanderSpreadTradesCanNotBeLessThan1 {
            get {
                return ResourceManager.GetString("Res_TimesOfTotalCalanderSpreadTradesCanNotBeLessThan1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 提交网络超时，请留意后续回报 的本地化字符串。
        /// </summary>
        public static string Res_TimeToConfirmSEC {
            get {
                return ResourceManager.GetString("Res_TimeToConfirmSEC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 时间下单 的本地化字符串。
        /// </summary>
        public static string Res_TimeToPlaceOrder {
            get {
                return ResourceManager.GetString("Res_TimeToPlaceOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 到时卖出 的本地化字符串。
        /// </summary>
        public static string Res_TimeToSell {
            get {
                return ResourceManager.GetString("Res_TimeToSell", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 当前时间值 的本地化字符串。
        /// </summary>
        public static string Res_TimeValue {
            get {
                return ResourceManager.GetString("Res_TimeValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 时窗 的本地化字符串。
        /// </summary>
        public static string Res_TimeWindow {
            get {
                return ResourceManager.GetString("Res_TimeWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 异步计时已关闭！ 的本地化字符串。
        /// </summary>
        public static string Res_TimingOutputOff {
            get {
                return ResourceManager.GetString("Res_TimingOutputOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 异步计时已开启！ 的本地化字符串。
        /// </summary>
        public static string Res_TimingOutputOn {
            get {
                return ResourceManager.GetString("Res_TimingOutputOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 排除带4、H、&apos;9&apos;的证券，不影响大盘的证券以及权重大于30%的证券（一般权重股为上证50成分股、创业板5成分股、科创板18成分股、北证不含4的股票） 的本地化字符串。
        /// </summary>
        public static string Res_TipsContent {
            get {
                return ResourceManager.GetString("Res_TipsContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 我来告诉你怎么用： 的本地化字符串。
        /// </summary>
        public static string Res_TipsForUse {
            get {
                return ResourceManager.GetString("Res_TipsForUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 将一些周期性任务线尾执行，不影响交易市场（如公司账户查询，委托查询） 的本地化字符串。
        /// </summary>
        public static string Res_TipsLine {
            get {
                return ResourceManager.GetString("Res_TipsLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 存量 的本地化字符串。
        /// </summary>
        public static string Res_TitleWarehouse {
            get {
                return ResourceManager.GetString("Res_TitleWarehouse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 T+0D☆ 的本地化字符串。
        /// </summary>
        public static string Res_TLD {
            get {
                return ResourceManager.GetString("Res_TLD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 T+0D☆ 的本地化字符串。
        /// </summary>
        public static string Res_TLDTrade {
            get {
                return ResourceManager.GetString("Res_TLDTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TL策略停止中 的本地化字符串。
        /// </summary>
        public static string Res_TlStrategyStopTips {
            get {
                return ResourceManager.GetString("Res_TlStrategyStopTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TLT-0D交易 自动导出执行统计信息文件，已保存 的本地化字符串。
        /// </summary>
        public static string Res_TLT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_TLT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TLT-0ZYD交易 自动导出执行统计信息文件，已保存 的本地化字符串。
        /// </summary>
        public static string Res_TLT0ZYDTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_TLT0ZYDTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 T+0D☆ 的本地化字符串。
        /// </summary>
        public static string Res_TLZYDTrade {
            get {
                return ResourceManager.GetString("Res_TLZYDTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 到 的本地化字符串。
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
        ///   查找类似 待扣 的本地化字符串。
        /// </summary>
        public static string Res_ToBeDeducted {
            get {
                return ResourceManager.GetString("Res_ToBeDeducted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 今日 的本地化字符串。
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
        ///   查找类似 今现金 的本地化字符串。
        /// </summary>
        public static string Res_TodayCash {
            get {
                return ResourceManager.GetString("Res_TodayCash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 今： 的本地化字符串。
        /// </summary>
        public static string Res_TodayIs {
            get {
                return ResourceManager.GetString("Res_TodayIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 今开盘价 的本地化字符串。
        /// </summary>
        public static string Res_TodayOpeningPrice {
            get {
                return ResourceManager.GetString("Res_TodayOpeningPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 今涨跌幅 的本地化字符串。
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
        ///   查找类似 同意授权并打开码云 的本地化字符串。
        /// </summary>
        public static string Res_ToGrantAuthorization {
            get {
                return ResourceManager.GetString("Res_ToGrantAuthorization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TOP10提速 的本地化字符串。
        /// </summary>
        public static string Res_Top10Speed {
            get {
                return ResourceManager.GetString("Res_Top10Speed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 封顶 的本地化字符串。
        /// </summary>
        public static string Res_Topping {
            get {
                return ResourceManager.GetString("Res_Topping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 到价策略 的本地化字符串。
        /// </summary>
        public static string Res_ToPriceStrategy {
            get {
                return ResourceManager.GetString("Res_ToPriceStrategy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总计 的本地化字符串。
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
        ///   查找类似 总配售金额 的本地化字符串。
        /// </summary>
        public static string Res_TotalAllocationSale {
            get {
                return ResourceManager.GetString("Res_TotalAllocationSale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总金额 的本地化字符串。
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
        ///   查找类似 总负债金额 的本地化字符串。
        /// </summary>
        public static string Res_TotalAmountOfLiabilities {
            get {
                return ResourceManager.GetString("Res_TotalAmountOfLiabilities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总亏损额 的本地化字符串。
        /// </summary>
        public static string Res_TotalAmountOfLoss {
            get {
                return ResourceManager.GetString("Res_TotalAmountOfLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 年内非上下顶替成分证券总金额 的本地化字符串。
        /// </summary>
        public static string Res_TotalAmountOfSubstitutionForUpAndDownComponentStocksInNon {
            get {
                return ResourceManager.GetString("Res_TotalAmountOfSubstitutionForUpAndDownComponentStocksInNon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总卖出报价 的本地化字符串。
        /// </summary>
        public static string Res_TotalAskSize {
            get {
                return ResourceManager.GetString("Res_TotalAskSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总资产 的本地化字符串。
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
        ///   查找类似 总资产等额 的本地化字符串。
        /// </summary>
        public static string Res_TotalAssetsEquivalent {
            get {
                return ResourceManager.GetString("Res_TotalAssetsEquivalent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总底仓计划使用率 的本地化字符串。
        /// </summary>
        public static string Res_TotalBottomBinUtilizationRate {
            get {
                return ResourceManager.GetString("Res_TotalBottomBinUtilizationRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总成本 的本地化字符串。
        /// </summary>
        public static string Res_TotalCost {
            get {
                return ResourceManager.GetString("Res_TotalCost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总成本 的本地化字符串。
        /// </summary>
        public static string Res_TotalCost1 {
            get {
                return ResourceManager.GetString("Res_TotalCost1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总当前余额等额 的本地化字符串。
        /// </summary>
        public static string Res_TotalCurrentBalanceEquivalent {
            get {
                return ResourceManager.GetString("Res_TotalCurrentBalanceEquivalent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总买入委托成交计划额 的本地化字符串。
        /// </summary>
        public static string Res_TotalExecutionAmountOfBuyOrder {
            get {
                return ResourceManager.GetString("Res_TotalExecutionAmountOfBuyOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总卖出委托成交计划额 的本地化字符串。
        /// </summary>
        public static string Res_TotalExecutionAmountOfSellOrder {
            get {
                return ResourceManager.GetString("Res_TotalExecutionAmountOfSellOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总资金额 的本地化字符串。
        /// </summary>
        public static string Res_TotalFundAmount {
            get {
                return ResourceManager.GetString("Res_TotalFundAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总手续费 的本地化字符串。
        /// </summary>
        public static string Res_TotalHandlingFee {
            get {
                return ResourceManager.GetString("Res_TotalHandlingFee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总跨期次数 的本地化字符串。
        /// </summary>
        public static string Res_TotalIntertemporalTimes {
            get {
                return ResourceManager.GetString("Res_TotalIntertemporalTimes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总负债 的本地化字符串。
        /// </summary>
        public static string Res_TotalLiabilities {
            get {
                return ResourceManager.GetString("Res_TotalLiabilities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总负债等额 的本地化字符串。
        /// </summary>
        public static string Res_TotalLiabilitiesEquivalent {
            get {
                return ResourceManager.GetString("Res_TotalLiabilitiesEquivalent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总量买手续费 的本地化字符串。
        /// </summary>
        public static string Res_TotalLongBuyFeeShares {
            get {
                return ResourceManager.GetString("Res_TotalLongBuyFeeShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总量买费率额 的本地化字符串。
        /// </summary>
        public static string Res_TotalLongBuyRateAmount {
            get {
                return ResourceManager.GetString("Res_TotalLongBuyRateAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总量卖手续费 的本地化字符串。
        /// </summary>
        public static string Res_TotalLongSellFeeShares {
            get {
                return ResourceManager.GetString("Res_TotalLongSellFeeShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总量卖费率额 的本地化字符串。
        /// </summary>
        public static string Res_TotalLongSellRateAmount {
            get {
                return ResourceManager.GetString("Res_TotalLongSellRateAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总市值 的本地化字符串。
        /// </summary>
        public static string Res_TotalMarketCapitalization {
            get {
                return ResourceManager.GetString("Res_TotalMarketCapitalization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总证券市值 的本地化字符串。
        /// </summary>
        public static string Res_TotalMarketValueOfSecurities {
            get {
                return ResourceManager.GetString("Res_TotalMarketValueOfSecurities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总净值 的本地化字符串。
        /// </summary>
        public static string Res_TotalNetWorth {
            get {
                return ResourceManager.GetString("Res_TotalNetWorth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总续期费用 的本地化字符串。
        /// </summary>
        public static string Res_TotalNoOfRollover {
            get {
                return ResourceManager.GetString("Res_TotalNoOfRollover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 算法交易总数量为 的本地化字符串。
        /// </summary>
        public static string Res_TotalNumberOfAlgorithmsSoFar {
            get {
                return ResourceManager.GetString("Res_TotalNumberOfAlgorithmsSoFar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总共有佣金: 的本地化字符串。
        /// </summary>
        public static string Res_TotalNumberOfCommissionSoFar {
            get {
                return ResourceManager.GetString("Res_TotalNumberOfCommissionSoFar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托总笔数 的本地化字符串。
        /// </summary>
        public static string Res_TotalNumberOfConsignments_ZongWeiTuoBiShu {
            get {
                return ResourceManager.GetString("Res_TotalNumberOfConsignments_ZongWeiTuoBiShu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 每天交易的总股票数量 的本地化字符串。
        /// </summary>
        public static string Res_TotalNumberOfSharesTradedPerDay {
            get {
                return ResourceManager.GetString("Res_TotalNumberOfSharesTradedPerDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托总量不能小于单笔数量 的本地化字符串。
        /// </summary>
        public static string Res_TotalOrderQuantitiyCannTBeLessThanSingleOrderQuantitiy {
            get {
                return ResourceManager.GetString("Res_TotalOrderQuantitiyCannTBeLessThanSingleOrderQuantitiy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 持仓盈亏 的本地化字符串。
        /// </summary>
        public static string Res_TotalPositionProfitAndLoss {
            get {
                return ResourceManager.GetString("Res_TotalPositionProfitAndLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总融券卖出所得金额 的本地化字符串。
        /// </summary>
        public static string Res_TotalProceedsFromSecuritiesLendingSales {
            get {
                return ResourceManager.GetString("Res_TotalProceedsFromSecuritiesLendingSales", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总盈亏 的本地化字符串。
        /// </summary>
        public static string Res_TotalProfitAndLoss {
            get {
                return ResourceManager.GetString("Res_TotalProfitAndLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总盈亏金额 的本地化字符串。
        /// </summary>
        public static string Res_TotalProfitAndLossAmount {
            get {
                return ResourceManager.GetString("Res_TotalProfitAndLossAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 当日总盈亏 的本地化字符串。
        /// </summary>
        public static string Res_TotalProfitAndLossOfTheDay {
            get {
                return ResourceManager.GetString("Res_TotalProfitAndLossOfTheDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总盈亏率 的本地化字符串。
        /// </summary>
        public static string Res_TotalProfitAndLossRatio {
            get {
                return ResourceManager.GetString("Res_TotalProfitAndLossRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 账户报价金额超过10万元（本次报价金额为{0}万） 的本地化字符串。
        /// </summary>
        public static string Res_TotalPurchase100000_Format {
            get {
                return ResourceManager.GetString("Res_TotalPurchase100000_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总配售价格 的本地化字符串。
        /// </summary>
        public static string Res_TotalPurchase10000Yuan {
            get {
                return ResourceManager.GetString("Res_TotalPurchase10000Yuan", resourceCulture);
            }
        }
        
        public static string Res_TotalPurchaseAmount {
            get {
                return ResourceManager.GetString("Res_TotalPurchaseAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总配售金额(万元) 的本地化字符串。
        /// </summary>
        public static string Res_TotalPurchaseAmount10000Yuan {
            get {
                return ResourceManager.GetString("Res_TotalPurchaseAmount10000Yuan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总配售委托 的本地化字符串。
        /// </summary>
        public static string Res_TotalPurchaseEntrustment {
            get {
                return ResourceManager.GetString("Res_TotalPurchaseEntrustment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总委托量 的本地化字符串。
        /// </summary>
        public static string Res_TotalQuantityOfOrder {
            get {
                return ResourceManager.GetString("Res_TotalQuantityOfOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托总量 的本地化字符串。
        /// </summary>
        public static string Res_TotalQuantityOfOrder_ZongWeiTuoLiang {
            get {
                return ResourceManager.GetString("Res_TotalQuantityOfOrder_ZongWeiTuoLiang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总减持额度 的本地化字符串。
        /// </summary>
        public static string Res_TotalReducedHoldings {
            get {
                return ResourceManager.GetString("Res_TotalReducedHoldings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总参考市值等额 的本地化字符串。
        /// </summary>
        public static string Res_TotalReferenceMarketValueEquivalent {
            get {
                return ResourceManager.GetString("Res_TotalReferenceMarketValueEquivalent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总参考盈亏等额 的本地化字符串。
        /// </summary>
        public static string Res_TotalReferenceProfitAndLossEquivalent {
            get {
                return ResourceManager.GetString("Res_TotalReferenceProfitAndLossEquivalent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总收益 的本地化字符串。
        /// </summary>
        public static string Res_TotalRevenue {
            get {
                return ResourceManager.GetString("Res_TotalRevenue", resourceCulture);
            }
        }
    }
}
