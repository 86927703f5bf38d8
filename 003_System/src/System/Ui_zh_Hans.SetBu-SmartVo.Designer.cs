namespace System {
    public partial class Ui_zh_Hans {
        
        /// <summary>
        ///   查找类似 设置买入条件 的本地化字符串。
        /// </summary>
        public static string Res_SetBuyingConditions {
            get {
                return ResourceManager.GetString("Res_SetBuyingConditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置公用数量 的本地化字符串。
        /// </summary>
        public static string Res_SetCommonAmount {
            get {
                return ResourceManager.GetString("Res_SetCommonAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置公用数据 的本地化字符串。
        /// </summary>
        public static string Res_SetCommonData {
            get {
                return ResourceManager.GetString("Res_SetCommonData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置公用最小数量 的本地化字符串。
        /// </summary>
        public static string Res_SetCommonMinimumQuantity {
            get {
                return ResourceManager.GetString("Res_SetCommonMinimumQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置公用数量 的本地化字符串。
        /// </summary>
        public static string Res_SetCommonQuantity {
            get {
                return ResourceManager.GetString("Res_SetCommonQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置公用目标金额 的本地化字符串。
        /// </summary>
        public static string Res_SetCommonTargetAmount {
            get {
                return ResourceManager.GetString("Res_SetCommonTargetAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置公用总成交门限 的本地化字符串。
        /// </summary>
        public static string Res_SetCommonTotalSalesThreshold {
            get {
                return ResourceManager.GetString("Res_SetCommonTotalSalesThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置默认路径 的本地化字符串。
        /// </summary>
        public static string Res_setdefaultpath {
            get {
                return ResourceManager.GetString("Res_setdefaultpath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置扩展名: 的本地化字符串。
        /// </summary>
        public static string Res_SetExtensionLabel {
            get {
                return ResourceManager.GetString("Res_SetExtensionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置文件扫描参数 的本地化字符串。
        /// </summary>
        public static string Res_SetFileScanParameters {
            get {
                return ResourceManager.GetString("Res_SetFileScanParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置ETF单笔最大申赎份额 的本地化字符串。
        /// </summary>
        public static string Res_SetmaximumsingleorderquantityETF {
            get {
                return ResourceManager.GetString("Res_SetmaximumsingleorderquantityETF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置策略运行参数 的本地化字符串。
        /// </summary>
        public static string Res_SetPolicyOperationParameters {
            get {
                return ResourceManager.GetString("Res_SetPolicyOperationParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置卖出条件 的本地化字符串。
        /// </summary>
        public static string Res_SetSellingConditions {
            get {
                return ResourceManager.GetString("Res_SetSellingConditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置在CATS系统中单个资金账户一天内可卖标的最大卖出量，含算法&amp;手工单 的本地化字符串。
        /// </summary>
        public static string Res_SetTheMaximumSellableQuantityOfTheTargetCorrespondingToTheCapitalAccountInASingleDayInTheCATSSystemIncludingAlgorithmicAndManualOrders {
            get {
                return ResourceManager.GetString("Res_SetTheMaximumSellableQuantityOfTheTargetCorrespondingToTheCapitalAccountInASingleDayInTheCATSSystemIncludingAlgorithmicAndManualOrders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置手工交易时提醒或拒绝的交易标的最大交易股数或最大交易金额 的本地化字符串。
        /// </summary>
        public static string Res_SetTheMaximumTransactionQuantityOrAmountToBeRemindedOrRejectedDuringManualTrade {
            get {
                return ResourceManager.GetString("Res_SetTheMaximumTransactionQuantityOrAmountToBeRemindedOrRejectedDuringManualTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置标的清仓参数 的本地化字符串。
        /// </summary>
        public static string Res_SetTheTargetClearanceParameters {
            get {
                return ResourceManager.GetString("Res_SetTheTargetClearanceParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置 的本地化字符串。
        /// </summary>
        public static string Res_Setting {
            get {
                return ResourceManager.GetString("Res_Setting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置… 的本地化字符串。
        /// </summary>
        public static string Res_Setting_Ellipsis {
            get {
                return ResourceManager.GetString("Res_Setting_Ellipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置算法参数 的本地化字符串。
        /// </summary>
        public static string Res_SettingAlgorithmParameters {
            get {
                return ResourceManager.GetString("Res_SettingAlgorithmParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置反手交易参数 的本地化字符串。
        /// </summary>
        public static string Res_SettingBackhandTransactionParameters {
            get {
                return ResourceManager.GetString("Res_SettingBackhandTransactionParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置基金公司费率： 的本地化字符串。
        /// </summary>
        public static string Res_SettingFundCompanyRate {
            get {
                return ResourceManager.GetString("Res_SettingFundCompanyRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置清盘默认参数 的本地化字符串。
        /// </summary>
        public static string Res_SettingTheDefaultParametersForClearance {
            get {
                return ResourceManager.GetString("Res_SettingTheDefaultParametersForClearance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置目录 的本地化字符串。
        /// </summary>
        public static string Res_SettingTheDirectory {
            get {
                return ResourceManager.GetString("Res_SettingTheDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置基金公司交易费用费率 的本地化字符串。
        /// </summary>
        public static string Res_SettingTransactionFeeRateOfFundCompany {
            get {
                return ResourceManager.GetString("Res_SettingTransactionFeeRateOfFundCompany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 已清算余额 的本地化字符串。
        /// </summary>
        public static string Res_SettledBalance {
            get {
                return ResourceManager.GetString("Res_SettledBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 已成交与未成交 的本地化字符串。
        /// </summary>
        public static string Res_SettledButNotSettled {
            get {
                return ResourceManager.GetString("Res_SettledButNotSettled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 交收 的本地化字符串。
        /// </summary>
        public static string Res_Settlement {
            get {
                return ResourceManager.GetString("Res_Settlement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 交收及续作 的本地化字符串。
        /// </summary>
        public static string Res_SettlementAndCarryForwardOfSecuritiesLendingAgreement {
            get {
                return ResourceManager.GetString("Res_SettlementAndCarryForwardOfSecuritiesLendingAgreement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 结算余额 的本地化字符串。
        /// </summary>
        public static string Res_SettlementBalance {
            get {
                return ResourceManager.GetString("Res_SettlementBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 结算费用 的本地化字符串。
        /// </summary>
        public static string Res_SettlementFee {
            get {
                return ResourceManager.GetString("Res_SettlementFee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 交收证券借贷协议 的本地化字符串。
        /// </summary>
        public static string Res_SettlementOfSecuritiesLendingAgreement {
            get {
                return ResourceManager.GetString("Res_SettlementOfSecuritiesLendingAgreement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 结算数量 的本地化字符串。
        /// </summary>
        public static string Res_SettlementQuantity {
            get {
                return ResourceManager.GetString("Res_SettlementQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置交易费率 的本地化字符串。
        /// </summary>
        public static string Res_SetTransactionRate {
            get {
                return ResourceManager.GetString("Res_SetTransactionRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置触发条件 的本地化字符串。
        /// </summary>
        public static string Res_SetTriggerConditions {
            get {
                return ResourceManager.GetString("Res_SetTriggerConditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置备用交易单元 的本地化字符串。
        /// </summary>
        public static string Res_SetUpAccountRiskControl {
            get {
                return ResourceManager.GetString("Res_SetUpAccountRiskControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置自动导出 的本地化字符串。
        /// </summary>
        public static string Res_SetUpAutomaticExport {
            get {
                return ResourceManager.GetString("Res_SetUpAutomaticExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置安全认证 的本地化字符串。
        /// </summary>
        public static string Res_SetUpSecurityAuthentication {
            get {
                return ResourceManager.GetString("Res_SetUpSecurityAuthentication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置白名单 的本地化字符串。
        /// </summary>
        public static string Res_SetUpWhiteList {
            get {
                return ResourceManager.GetString("Res_SetUpWhiteList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 设置盐联交易单元 的本地化字符串。
        /// </summary>
        public static string Res_SetUpYanlianTradingUnit {
            get {
                return ResourceManager.GetString("Res_SetUpYanlianTradingUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 七 的本地化字符串。
        /// </summary>
        public static string Res_Seven {
            get {
                return ResourceManager.GetString("Res_Seven", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上海 的本地化字符串。
        /// </summary>
        public static string Res_Shanghai {
            get {
                return ResourceManager.GetString("Res_Shanghai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上海市场 的本地化字符串。
        /// </summary>
        public static string Res_Shanghai_ShangHai {
            get {
                return ResourceManager.GetString("Res_Shanghai_ShangHai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上海B 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiB {
            get {
                return ResourceManager.GetString("Res_ShanghaiB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上证B股 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiBShares {
            get {
                return ResourceManager.GetString("Res_ShanghaiBShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上海期货交易所 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiFuturesExchange {
            get {
                return ResourceManager.GetString("Res_ShanghaiFuturesExchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上金 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiGold {
            get {
                return ResourceManager.GetString("Res_ShanghaiGold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上海黄金交易所 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiGoldExchange {
            get {
                return ResourceManager.GetString("Res_ShanghaiGoldExchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上金所 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiGoldExchange_ShangJinSuo {
            get {
                return ResourceManager.GetString("Res_ShanghaiGoldExchange_ShangJinSuo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上海国债逆回购 的本地化字符串。
        /// </summary>
        public static string Res_ShangHaiGZNHG {
            get {
                return ResourceManager.GetString("Res_ShangHaiGZNHG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 港股通（沪） 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiHongkongStockConnect {
            get {
                return ResourceManager.GetString("Res_ShanghaiHongkongStockConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上海国际能源交易中心 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiInternationalEnergyTradingCenter {
            get {
                return ResourceManager.GetString("Res_ShanghaiInternationalEnergyTradingCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 沪市 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiStockConnect {
            get {
                return ResourceManager.GetString("Res_ShanghaiStockConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上证交易所 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiStockExchange {
            get {
                return ResourceManager.GetString("Res_ShanghaiStockExchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 大交所 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiStockExchange_DaJiaoSuo {
            get {
                return ResourceManager.GetString("Res_ShanghaiStockExchange_DaJiaoSuo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上海证券交易所 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiStockExchange_ShangHaiZhengQuanJiaoYiSuo {
            get {
                return ResourceManager.GetString("Res_ShanghaiStockExchange_ShangHaiZhengQuanJiaoYiSuo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 沪交所 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiStockExchange_ShangJiaoSuo {
            get {
                return ResourceManager.GetString("Res_ShanghaiStockExchange_ShangJiaoSuo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 沪期交所 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiStockExchange_ShangQiJiaoSuo {
            get {
                return ResourceManager.GetString("Res_ShanghaiStockExchange_ShangQiJiaoSuo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上海证券交易所50 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiStockExchange50 {
            get {
                return ResourceManager.GetString("Res_ShanghaiStockExchange50", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上海证券交易所B股 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiStockExchangeBShares {
            get {
                return ResourceManager.GetString("Res_ShanghaiStockExchangeBShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上海证券交易所B股 的本地化字符串。
        /// </summary>
        public static string Res_ShanghaiStockExchangeBShares_ShangHaiZhengQuanJiaoYiSuoGu {
            get {
                return ResourceManager.GetString("Res_ShanghaiStockExchangeBShares_ShangHaiZhengQuanJiaoYiSuoGu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 份额 的本地化字符串。
        /// </summary>
        public static string Res_Share {
            get {
                return ResourceManager.GetString("Res_Share", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 份额 的本地化字符串。
        /// </summary>
        public static string Res_Share_FenE {
            get {
                return ResourceManager.GetString("Res_Share_FenE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股东代码 的本地化字符串。
        /// </summary>
        public static string Res_ShareholderCode {
            get {
                return ResourceManager.GetString("Res_ShareholderCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股东会名称 的本地化字符串。
        /// </summary>
        public static string Res_ShareholdersMeetingName {
            get {
                return ResourceManager.GetString("Res_ShareholdersMeetingName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股份保留市值 的本地化字符串。
        /// </summary>
        public static string Res_ShareOfRetainedMarketValue {
            get {
                return ResourceManager.GetString("Res_ShareOfRetainedMarketValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 份额 的本地化字符串。
        /// </summary>
        public static string Res_Shares {
            get {
                return ResourceManager.GetString("Res_Shares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股东还券 的本地化字符串。
        /// </summary>
        public static string Res_SharesRepayment {
            get {
                return ResourceManager.GetString("Res_SharesRepayment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股东互转 的本地化字符串。
        /// </summary>
        public static string Res_ShareTransfer {
            get {
                return ResourceManager.GetString("Res_ShareTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股东互转成功 的本地化字符串。
        /// </summary>
        public static string Res_ShareTransferCompletedSuccessfully {
            get {
                return ResourceManager.GetString("Res_ShareTransferCompletedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股东互转异常 的本地化字符串。
        /// </summary>
        public static string Res_ShareTransferError {
            get {
                return ResourceManager.GetString("Res_ShareTransferError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股东互转失败 的本地化字符串。
        /// </summary>
        public static string Res_ShareTransferFailed {
            get {
                return ResourceManager.GetString("Res_ShareTransferFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 夏普率 的本地化字符串。
        /// </summary>
        public static string Res_SharpeRatio {
            get {
                return ResourceManager.GetString("Res_SharpeRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 表格 的本地化字符串。
        /// </summary>
        public static string Res_Sheet {
            get {
                return ResourceManager.GetString("Res_Sheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深圳 的本地化字符串。
        /// </summary>
        public static string Res_Shenzhen {
            get {
                return ResourceManager.GetString("Res_Shenzhen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深圳市场 的本地化字符串。
        /// </summary>
        public static string Res_Shenzhen_ShenZhen {
            get {
                return ResourceManager.GetString("Res_Shenzhen_ShenZhen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深圳B 的本地化字符串。
        /// </summary>
        public static string Res_ShenZhenB {
            get {
                return ResourceManager.GetString("Res_ShenZhenB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深证B股 的本地化字符串。
        /// </summary>
        public static string Res_ShenzhenBShares {
            get {
                return ResourceManager.GetString("Res_ShenzhenBShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深交所ETF跨市场ETF申报单 的本地化字符串。
        /// </summary>
        public static string Res_ShenzhenCrossMarketETFRedemptionStatement {
            get {
                return ResourceManager.GetString("Res_ShenzhenCrossMarketETFRedemptionStatement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深证国债逆回购 的本地化字符串。
        /// </summary>
        public static string Res_ShenZhenGZNHG {
            get {
                return ResourceManager.GetString("Res_ShenZhenGZNHG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 港股通（深） 的本地化字符串。
        /// </summary>
        public static string Res_ShenzhenHongkongStockConnect {
            get {
                return ResourceManager.GetString("Res_ShenzhenHongkongStockConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深圳市场转托管费 的本地化字符串。
        /// </summary>
        public static string Res_ShenzhenMarketTransferFee {
            get {
                return ResourceManager.GetString("Res_ShenzhenMarketTransferFee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深市 的本地化字符串。
        /// </summary>
        public static string Res_ShenzhenStockConnect {
            get {
                return ResourceManager.GetString("Res_ShenzhenStockConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深圳交易所 的本地化字符串。
        /// </summary>
        public static string Res_ShenzhenStockExchange {
            get {
                return ResourceManager.GetString("Res_ShenzhenStockExchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深交所 的本地化字符串。
        /// </summary>
        public static string Res_ShenzhenStockExchange_ShenJiaoSuo {
            get {
                return ResourceManager.GetString("Res_ShenzhenStockExchange_ShenJiaoSuo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深圳证券交易所 的本地化字符串。
        /// </summary>
        public static string Res_ShenzhenStockExchange_ShenZhenZhengQuanJiaoYiSuo {
            get {
                return ResourceManager.GetString("Res_ShenzhenStockExchange_ShenZhenZhengQuanJiaoYiSuo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深圳证券交易所B 的本地化字符串。
        /// </summary>
        public static string Res_ShenzhenStockExchangeBShares {
            get {
                return ResourceManager.GetString("Res_ShenzhenStockExchangeBShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深圳证券交易所B股 的本地化字符串。
        /// </summary>
        public static string Res_ShenzhenStockExchangeBShares_ShenZhenZhengQuanJiaoYiSuoGu {
            get {
                return ResourceManager.GetString("Res_ShenzhenStockExchangeBShares_ShenZhenZhengQuanJiaoYiSuoGu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 沪市合计委托 的本地化字符串。
        /// </summary>
        public static string Res_shMarketCancelOrder {
            get {
                return ResourceManager.GetString("Res_shMarketCancelOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 深证UF，上证TF。 的本地化字符串。
        /// </summary>
        public static string Res_shMarketOrder {
            get {
                return ResourceManager.GetString("Res_shMarketOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 沪市总交易量 的本地化字符串。
        /// </summary>
        public static string Res_shMarketTotalOrder {
            get {
                return ResourceManager.GetString("Res_shMarketTotalOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 空头账户 的本地化字符串。
        /// </summary>
        public static string Res_ShortAccount {
            get {
                return ResourceManager.GetString("Res_ShortAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 空头账户 的本地化字符串。
        /// </summary>
        public static string Res_ShortAccountType {
            get {
                return ResourceManager.GetString("Res_ShortAccountType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 可用资金 的本地化字符串。
        /// </summary>
        public static string Res_ShortAvailableFunds {
            get {
                return ResourceManager.GetString("Res_ShortAvailableFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 结存 的本地化字符串。
        /// </summary>
        public static string Res_ShortBalance {
            get {
                return ResourceManager.GetString("Res_ShortBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 变动资金 的本地化字符串。
        /// </summary>
        public static string Res_ShortChangeFunds {
            get {
                return ResourceManager.GetString("Res_ShortChangeFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 可平 的本地化字符串。
        /// </summary>
        public static string Res_ShortClosing {
            get {
                return ResourceManager.GetString("Res_ShortClosing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 完成率 的本地化字符串。
        /// </summary>
        public static string Res_ShortCompletionRate {
            get {
                return ResourceManager.GetString("Res_ShortCompletionRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 合约 的本地化字符串。
        /// </summary>
        public static string Res_ShortContract {
            get {
                return ResourceManager.GetString("Res_ShortContract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 备兑锁定持仓 的本地化字符串。
        /// </summary>
        public static string Res_ShortCoverCallPosition {
            get {
                return ResourceManager.GetString("Res_ShortCoverCallPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 快捷键 的本地化字符串。
        /// </summary>
        public static string Res_ShortcutKey {
            get {
                return ResourceManager.GetString("Res_ShortcutKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 快捷键：ctrl+enter运行策略；F11放大策略编辑框 的本地化字符串。
        /// </summary>
        public static string Res_ShortcutKeyCtrlEnterToRunThePolicyF11ZoomPolicyEditBox {
            get {
                return ResourceManager.GetString("Res_ShortcutKeyCtrlEnterToRunThePolicyF11ZoomPolicyEditBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 冻结资金 的本地化字符串。
        /// </summary>
        public static string Res_ShortFrozenFunds {
            get {
                return ResourceManager.GetString("Res_ShortFrozenFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期初资金 的本地化字符串。
        /// </summary>
        public static string Res_ShortInitAmount {
            get {
                return ResourceManager.GetString("Res_ShortInitAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期初保证金比例 的本地化字符串。
        /// </summary>
        public static string Res_ShortInitialMarginRate {
            get {
                return ResourceManager.GetString("Res_ShortInitialMarginRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 最新市值 的本地化字符串。
        /// </summary>
        public static string Res_ShortLatestMarketValue {
            get {
                return ResourceManager.GetString("Res_ShortLatestMarketValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 平仓资金 的本地化字符串。
        /// </summary>
        public static string Res_ShortLiquidationFunds {
            get {
                return ResourceManager.GetString("Res_ShortLiquidationFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 损失折抵率 的本地化字符串。
        /// </summary>
        public static string Res_ShortLossConversionRate_Guarantee {
            get {
                return ResourceManager.GetString("Res_ShortLossConversionRate_Guarantee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 维持保证金比例 的本地化字符串。
        /// </summary>
        public static string Res_ShortMaintenanceMarginRate {
            get {
                return ResourceManager.GetString("Res_ShortMaintenanceMarginRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 可开 的本地化字符串。
        /// </summary>
        public static string Res_ShortOpening {
            get {
                return ResourceManager.GetString("Res_ShortOpening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 持仓 的本地化字符串。
        /// </summary>
        public static string Res_ShortPosition {
            get {
                return ResourceManager.GetString("Res_ShortPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 空头持仓 的本地化字符串。
        /// </summary>
        public static string Res_ShortPosition_KongTouChiCang {
            get {
                return ResourceManager.GetString("Res_ShortPosition_KongTouChiCang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 持仓限额 的本地化字符串。
        /// </summary>
        public static string Res_ShortPositionLimit {
            get {
                return ResourceManager.GetString("Res_ShortPositionLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 合约价值 的本地化字符串。
        /// </summary>
        public static string Res_ShortPositionMargin {
            get {
                return ResourceManager.GetString("Res_ShortPositionMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 空头持仓期初余额 的本地化字符串。
        /// </summary>
        public static string Res_Shortpositionopeningbalance {
            get {
                return ResourceManager.GetString("Res_Shortpositionopeningbalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 盈利折抵率 的本地化字符串。
        /// </summary>
        public static string Res_ShortProfitConversionRate_Guarantee {
            get {
                return ResourceManager.GetString("Res_ShortProfitConversionRate_Guarantee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 盈利资金 的本地化字符串。
        /// </summary>
        public static string Res_ShortProfitFunds {
            get {
                return ResourceManager.GetString("Res_ShortProfitFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 卖出 的本地化字符串。
        /// </summary>
        public static string Res_ShortSell {
            get {
                return ResourceManager.GetString("Res_ShortSell", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 卖空 的本地化字符串。
        /// </summary>
        public static string Res_ShortSelling {
            get {
                return ResourceManager.GetString("Res_ShortSelling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 融券交易比例 的本地化字符串。
        /// </summary>
        public static string Res_ShortSellingRate {
            get {
                return ResourceManager.GetString("Res_ShortSellingRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 融券交易金额 的本地化字符串。
        /// </summary>
        public static string Res_ShortSellingTransactionAmount {
            get {
                return ResourceManager.GetString("Res_ShortSellingTransactionAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 融券剩余额度 的本地化字符串。
        /// </summary>
        public static string Res_ShortSellRemainLimitInquiry {
            get {
                return ResourceManager.GetString("Res_ShortSellRemainLimitInquiry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 短期账号 的本地化字符串。
        /// </summary>
        public static string Res_ShortShareholderAccount {
            get {
                return ResourceManager.GetString("Res_ShortShareholderAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 目标数量/金额 的本地化字符串。
        /// </summary>
        public static string Res_ShortTargetQuantityAmount {
            get {
                return ResourceManager.GetString("Res_ShortTargetQuantityAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 短线优先远期后报 的本地化字符串。
        /// </summary>
        public static string Res_ShortTermFirstAndLongTermLater {
            get {
                return ResourceManager.GetString("Res_ShortTermFirstAndLongTermLater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 总资产 的本地化字符串。
        /// </summary>
        public static string Res_ShortTotalAssets {
            get {
                return ResourceManager.GetString("Res_ShortTotalAssets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 交易方向 的本地化字符串。
        /// </summary>
        public static string Res_ShortTradingDirection {
            get {
                return ResourceManager.GetString("Res_ShortTradingDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 成交清单 的本地化字符串。
        /// </summary>
        public static string Res_ShortTradingList {
            get {
                return ResourceManager.GetString("Res_ShortTradingList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示 的本地化字符串。
        /// </summary>
        public static string Res_Show {
            get {
                return ResourceManager.GetString("Res_Show", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示账户 的本地化字符串。
        /// </summary>
        public static string Res_ShowAccountNo {
            get {
                return ResourceManager.GetString("Res_ShowAccountNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示所有 的本地化字符串。
        /// </summary>
        public static string Res_ShowAll {
            get {
                return ResourceManager.GetString("Res_ShowAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示一篮 的本地化字符串。
        /// </summary>
        public static string Res_ShowBasket {
            get {
                return ResourceManager.GetString("Res_ShowBasket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示撤单 的本地化字符串。
        /// </summary>
        public static string Res_ShowCancelOrder {
            get {
                return ResourceManager.GetString("Res_ShowCancelOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示CATS账户 的本地化字符串。
        /// </summary>
        public static string Res_ShowCatsAccount {
            get {
                return ResourceManager.GetString("Res_ShowCatsAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示委托参数 的本地化字符串。
        /// </summary>
        public static string Res_ShowDelegateParameters {
            get {
                return ResourceManager.GetString("Res_ShowDelegateParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示公司行为 的本地化字符串。
        /// </summary>
        public static string Res_ShowCorrtype {
            get {
                return ResourceManager.GetString("Res_ShowCorrtype", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示昨收 的本地化字符串。
        /// </summary>
        public static string Res_ShowEnableTime {
            get {
                return ResourceManager.GetString("Res_ShowEnableTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示成交 的本地化字符串。
        /// </summary>
        public static string Res_ShowExectuedOrder {
            get {
                return ResourceManager.GetString("Res_ShowExectuedOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 是否显示被隐藏过的监控仪列表 的本地化字符串。
        /// </summary>
        public static string Res_ShowHideMonitorList {
            get {
                return ResourceManager.GetString("Res_ShowHideMonitorList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示或者隐藏不是从本计算机正常启动的策略实例 的本地化字符串。
        /// </summary>
        public static string Res_ShowHideTheInstancesWhichIsNotLaunchedByThisPC {
            get {
                return ResourceManager.GetString("Res_ShowHideTheInstancesWhichIsNotLaunchedByThisPC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 是否显示非本计算机正常启动的策略实例 的本地化字符串。
        /// </summary>
        public static string Res_ShowInstancesOfNonLocalComputerStartup {
            get {
                return ResourceManager.GetString("Res_ShowInstancesOfNonLocalComputerStartup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示列表 的本地化字符串。
        /// </summary>
        public static string Res_ShowList {
            get {
                return ResourceManager.GetString("Res_ShowList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示无效行 的本地化字符串。
        /// </summary>
        public static string Res_ShowOnlyInvalidLines {
            get {
                return ResourceManager.GetString("Res_ShowOnlyInvalidLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示可撤销委托 的本地化字符串。
        /// </summary>
        public static string Res_ShowOnlyRevocableDelegation {
            get {
                return ResourceManager.GetString("Res_ShowOnlyRevocableDelegation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示持仓 的本地化字符串。
        /// </summary>
        public static string Res_ShowPositionHolding {
            get {
                return ResourceManager.GetString("Res_ShowPositionHolding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示设置 的本地化字符串。
        /// </summary>
        public static string Res_ShowSetting {
            get {
                return ResourceManager.GetString("Res_ShowSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示策略名 的本地化字符串。
        /// </summary>
        public static string Res_ShowStrategyName {
            get {
                return ResourceManager.GetString("Res_ShowStrategyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示标的股票损益 的本地化字符串。
        /// </summary>
        public static string Res_ShowTheStockGainLoss {
            get {
                return ResourceManager.GetString("Res_ShowTheStockGainLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示标的股票盈亏 的本地化字符串。
        /// </summary>
        public static string Res_ShowTheStockGainProfit {
            get {
                return ResourceManager.GetString("Res_ShowTheStockGainProfit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示标的股票未成 的本地化字符串。
        /// </summary>
        public static string Res_ShowTheStockNotExectued {
            get {
                return ResourceManager.GetString("Res_ShowTheStockNotExectued", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 显示未成交委托 的本地化字符串。
        /// </summary>
        public static string Res_ShowWorkingOrder {
            get {
                return ResourceManager.GetString("Res_ShowWorkingOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 沪市港股通 的本地化字符串。
        /// </summary>
        public static string Res_SHSEofMainlandHKStockConnect {
            get {
                return ResourceManager.GetString("Res_SHSEofMainlandHKStockConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 沪市申报价范围提示 的本地化字符串。
        /// </summary>
        public static string Res_SHStockEffectiveDeclarationPriceRangeTip {
            get {
                return ResourceManager.GetString("Res_SHStockEffectiveDeclarationPriceRangeTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 白银延期交收交收货款的本地化字符串与其所对应的现有的本地化字符串完全匹配。货款白银近交月名义金额。
        /// </summary>
        public static string Res_SilverPaymentFunds {
            get {
                return ResourceManager.GetString("Res_SilverPaymentFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 相似度越接近1，两只标的特征越相似 的本地化字符串。
        /// </summary>
        public static string Res_SimilarityTips {
            get {
                return ResourceManager.GetString("Res_SimilarityTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 模拟标的 的本地化字符串。
        /// </summary>
        public static string Res_SimulatedStock {
            get {
                return ResourceManager.GetString("Res_SimulatedStock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 模拟选项 的本地化字符串。
        /// </summary>
        public static string Res_SimulationOptions {
            get {
                return ResourceManager.GetString("Res_SimulationOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 由于没有设置默认参数自动扫描功能将不起作用，请开启文件扫描并设置扫描参数，如果从未开启过文件扫描则设置一次后会自动启动数据依赖引擎 的本地化字符串。
        /// </summary>
        public static string Res_SinceNoDefaultParametersAreSetTheAutoScanFunctionWillNotBe {
            get {
                return ResourceManager.GetString("Res_SinceNoDefaultParametersAreSetTheAutoScanFunctionWillNotBe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 新加坡 的本地化字符串。
        /// </summary>
        public static string Res_Singapore {
            get {
                return ResourceManager.GetString("Res_Singapore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 新加坡元 的本地化字符串。
        /// </summary>
        public static string Res_SingaporeDollar {
            get {
                return ResourceManager.GetString("Res_SingaporeDollar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 新加坡交易所 的本地化字符串。
        /// </summary>
        public static string Res_SingaporeExchange {
            get {
                return ResourceManager.GetString("Res_SingaporeExchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 新加坡股 的本地化字符串。
        /// </summary>
        public static string Res_SingaporeShares {
            get {
                return ResourceManager.GetString("Res_SingaporeShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单项 的本地化字符串。
        /// </summary>
        public static string Res_Single {
            get {
                return ResourceManager.GetString("Res_Single", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单一账户 的本地化字符串。
        /// </summary>
        public static string Res_SingleAccount {
            get {
                return ResourceManager.GetString("Res_SingleAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 按目标持仓比例计算单一账户 的本地化字符串。
        /// </summary>
        public static string Res_SingleAccountBasedOnTargetHoldingRatio {
            get {
                return ResourceManager.GetString("Res_SingleAccountBasedOnTargetHoldingRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单笔金额（万） 的本地化字符串。
        /// </summary>
        public static string Res_SingleAmount10000Yuan {
            get {
                return ResourceManager.GetString("Res_SingleAmount10000Yuan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单笔金额 {0} 无效 的本地化字符串。
        /// </summary>
        public static string Res_SingleAmountIsInvalid_Format {
            get {
                return ResourceManager.GetString("Res_SingleAmountIsInvalid_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 监控：昨日一篮发生拒单现象，请处理。 的本地化字符串。
        /// </summary>
        public static string Res_SingleBasketRejectionTips {
            get {
                return ResourceManager.GetString("Res_SingleBasketRejectionTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单笔交易日 的本地化字符串。
        /// </summary>
        public static string Res_SingleDayTransactionDay {
            get {
                return ResourceManager.GetString("Res_SingleDayTransactionDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单笔手数 的本地化字符串。
        /// </summary>
        public static string Res_SingleHandCount {
            get {
                return ResourceManager.GetString("Res_SingleHandCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 下单手数 的本地化字符串。
        /// </summary>
        public static string Res_SingleHandCount_XiaDanShouShu {
            get {
                return ResourceManager.GetString("Res_SingleHandCount_XiaDanShouShu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单笔跨期股数 的本地化字符串。
        /// </summary>
        public static string Res_SingleIntertemporalQuantity {
            get {
                return ResourceManager.GetString("Res_SingleIntertemporalQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单腿 的本地化字符串。
        /// </summary>
        public static string Res_SingleLeg {
            get {
                return ResourceManager.GetString("Res_SingleLeg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单笔 的本地化字符串。
        /// </summary>
        public static string Res_SingleOrder {
            get {
                return ResourceManager.GetString("Res_SingleOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单笔执行的文件必须是dbf文件 的本地化字符串。
        /// </summary>
        public static string Res_SingleOrderExecutionFileMustBeDBFFile {
            get {
                return ResourceManager.GetString("Res_SingleOrderExecutionFileMustBeDBFFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单笔数量 的本地化字符串。
        /// </summary>
        public static string Res_SingleOrderQuantity {
            get {
                return ResourceManager.GetString("Res_SingleOrderQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单笔数量：用户输入单笔数量或者随机随机浮动0-9% 的本地化字符串。
        /// </summary>
        public static string Res_SingleOrderQuantityUserInputSingleQuantityRandomRandomFloating {
            get {
                return ResourceManager.GetString("Res_SingleOrderQuantityUserInputSingleQuantityRandomRandomFloating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单轮单间隔 的本地化字符串。
        /// </summary>
        public static string Res_SingleRoundSingleInterval {
            get {
                return ResourceManager.GetString("Res_SingleRoundSingleInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 挂单量 的本地化字符串。
        /// </summary>
        public static string Res_SingleStackingVolume {
            get {
                return ResourceManager.GetString("Res_SingleStackingVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单主体限额 的本地化字符串。
        /// </summary>
        public static string Res_SingleSubject {
            get {
                return ResourceManager.GetString("Res_SingleSubject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单市场交易文件 的本地化字符串。
        /// </summary>
        public static string Res_SingleTradeFile {
            get {
                return ResourceManager.GetString("Res_SingleTradeFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单笔交易触及上限：{0} 全局单笔金额或购买力 的本地化字符串。
        /// </summary>
        public static string Res_SingleTransactionReachesTheUpperLimitGlobalSingleAmountOrPurchase_Format {
            get {
                return ResourceManager.GetString("Res_SingleTransactionReachesTheUpperLimitGlobalSingleAmountOrPurchase_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单笔交易触及上限：代码{0}： {1} 全局单笔金额或购买力 的本地化字符串。
        /// </summary>
        public static string Res_SingleTransactionReachesUpperLimitSymbolGlobalSingleAmountOrPurchase_Format {
            get {
                return ResourceManager.GetString("Res_SingleTransactionReachesUpperLimitSymbolGlobalSingleAmountOrPurchase_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单位数量 的本地化字符串。
        /// </summary>
        public static string Res_SingleUnitQuantity {
            get {
                return ResourceManager.GetString("Res_SingleUnitQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 六 的本地化字符串。
        /// </summary>
        public static string Res_Six {
            get {
                return ResourceManager.GetString("Res_Six", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 六个月(月初) 的本地化字符串。
        /// </summary>
        public static string Res_SixMonths {
            get {
                return ResourceManager.GetString("Res_SixMonths", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 大小 的本地化字符串。
        /// </summary>
        public static string Res_Size {
            get {
                return ResourceManager.GetString("Res_Size", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 跳过 的本地化字符串。
        /// </summary>
        public static string Res_Skip {
            get {
                return ResourceManager.GetString("Res_Skip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 跳过全部 的本地化字符串。
        /// </summary>
        public static string Res_SkipAll {
            get {
                return ResourceManager.GetString("Res_SkipAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 跳过检查下单量、成交量、最大持仓 的本地化字符串。
        /// </summary>
        public static string Res_Skipvolumecheck {
            get {
                return ResourceManager.GetString("Res_Skipvolumecheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止损错误 的本地化字符串。
        /// </summary>
        public static string Res_SloWrongTips {
            get {
                return ResourceManager.GetString("Res_SloWrongTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 狡黠 的本地化字符串。
        /// </summary>
        public static string Res_SmartGuy {
            get {
                return ResourceManager.GetString("Res_SmartGuy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TWAP算法-智能 的本地化字符串。
        /// </summary>
        public static string Res_SmartTWAPAlgo {
            get {
                return ResourceManager.GetString("Res_SmartTWAPAlgo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 成交量跟随算法-智能 的本地化字符串。
        /// </summary>
        public static string Res_SmartVolumeInlineAlgo {
            get {
                return ResourceManager.GetString("Res_SmartVolumeInlineAlgo", resourceCulture);
            }
        }
    }
}
