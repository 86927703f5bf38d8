namespace System {
    using System;
    

    public partial class Ui_zh_Hans {
        
        /// <summary>
        ///   查找类似 为确保您账户安全，请务必修改登录密码 的本地化字符串。
        /// </summary>
        public static string Res_ForTheSecurityOfYourCatsAccountPleaseMakeSureToChangeTheLogin {
            get {
                return ResourceManager.GetString("Res_ForTheSecurityOfYourCatsAccountPleaseMakeSureToChangeTheLogin", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 正向委托 的本地化字符串。
        /// </summary>
        public static string Res_Forward {
            get {
                return ResourceManager.GetString("Res_Forward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 正向委托/反向委托 的本地化字符串。
        /// </summary>
        public static string Res_ForwardAndReverseRounds {
            get {
                return ResourceManager.GetString("Res_ForwardAndReverseRounds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 正向合同 的本地化字符串。
        /// </summary>
        public static string Res_ForwardContract {
            get {
                return ResourceManager.GetString("Res_ForwardContract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单笔撤单请点击对应的状态文本 的本地化字符串。
        /// </summary>
        public static string Res_ForSingleCancellationPleaseClickTheStatusTextOfTheCorresponding {
            get {
                return ResourceManager.GetString("Res_ForSingleCancellationPleaseClickTheStatusTextOfTheCorresponding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 正向委托说明：在行情最有利的价格或者指定的价格挂单，委托方向与报价方向保持一致；
        ///反向委托: 在行情最不利的价格或者指定的价格挂单，委托方向与报价方向相反，后续价格波动会带来成交 的本地化字符串。
        /// </summary>
        public static string Res_ForWardTips {
            get {
                return ResourceManager.GetString("Res_ForWardTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 四 的本地化字符串。
        /// </summary>
        public static string Res_Four {
            get {
                return ResourceManager.GetString("Res_Four", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 断板 的本地化字符串。
        /// </summary>
        public static string Res_Fracture {
            get {
                return ResourceManager.GetString("Res_Fracture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 免收 的本地化字符串。
        /// </summary>
        public static string Res_FreeAdmission {
            get {
                return ResourceManager.GetString("Res_FreeAdmission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 可用保证金 的本地化字符串。
        /// </summary>
        public static string Res_FreeMargin {
            get {
                return ResourceManager.GetString("Res_FreeMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 冻结保证金 的本地化字符串。
        /// </summary>
        public static string Res_FreezeMargin {
            get {
                return ResourceManager.GetString("Res_FreezeMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 冻结当天剩余数量 的本地化字符串。
        /// </summary>
        public static string Res_FreezeQuantityForTheDay {
            get {
                return ResourceManager.GetString("Res_FreezeQuantityForTheDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 冻结服务费 的本地化字符串。
        /// </summary>
        public static string Res_FreezingServiceCharge {
            get {
                return ResourceManager.GetString("Res_FreezingServiceCharge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 自 的本地化字符串。
        /// </summary>
        public static string Res_From {
            get {
                return ResourceManager.GetString("Res_From", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 从两融标的追补到融券标的中才可以进行归还，请前往【融资融券->两融标的管理】中进行操作 的本地化字符串。
        /// </summary>
        public static string Res_FromMarginTabToSecuritiesLendingTipInfo {
            get {
                return ResourceManager.GetString("Res_FromMarginTabToSecuritiesLendingTipInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 至合约到期日 的本地化字符串。
        /// </summary>
        public static string Res_FromTheExpirationDateOfTheContract {
            get {
                return ResourceManager.GetString("Res_FromTheExpirationDateOfTheContract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 冻结金额 的本地化字符串。
        /// </summary>
        public static string Res_FrozenAmount {
            get {
                return ResourceManager.GetString("Res_FrozenAmount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 冻结资金 的本地化字符串。
        /// </summary>
        public static string Res_FrozenFund {
            get {
                return ResourceManager.GetString("Res_FrozenFund", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 冻结数量 的本地化字符串。
        /// </summary>
        public static string Res_FrozenQuanitiy {
            get {
                return ResourceManager.GetString("Res_FrozenQuanitiy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 FTAIWAP 的本地化字符串。
        /// </summary>
        public static string Res_FTAIWAP {
            get {
                return ResourceManager.GetString("Res_FTAIWAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 FTAIWAP Plus 的本地化字符串。
        /// </summary>
        public static string Res_FTAIWAPPlus {
            get {
                return ResourceManager.GetString("Res_FTAIWAPPlus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 FTD交易 的本地化字符串。
        /// </summary>
        public static string Res_FTDTrade {
            get {
                return ResourceManager.GetString("Res_FTDTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 FTD交易自动导出执行统计信息完成文件 的本地化字符串。
        /// </summary>
        public static string Res_FTT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_FTT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 资金账户 的本地化字符串。
        /// </summary>
        public static string Res_FullAccountName {
            get {
                return ResourceManager.GetString("Res_FullAccountName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 全额 的本地化字符串。
        /// </summary>
        public static string Res_FullAmount {
            get {
                return ResourceManager.GetString("Res_FullAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 委托授权 的本地化字符串。
        /// </summary>
        public static string Res_FullAuthorization {
            get {
                return ResourceManager.GetString("Res_FullAuthorization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 已提交需要加载的标的代码表 的本地化字符串。
        /// </summary>
        public static string Res_FullLoadingOfProductCodeTableHasBeenSubmitted {
            get {
                return ResourceManager.GetString("Res_FullLoadingOfProductCodeTableHasBeenSubmitted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 全速买回 的本地化字符串。
        /// </summary>
        public static string Res_FullSpeedBuyBackPrice {
            get {
                return ResourceManager.GetString("Res_FullSpeedBuyBackPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 全速回购 的本地化字符串。
        /// </summary>
        public static string Res_Fullspeedrepurchaseprice {
            get {
                return ResourceManager.GetString("Res_Fullspeedrepurchaseprice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 全速成交 的本地化字符串。
        /// </summary>
        public static string Res_FullTransactionPrice {
            get {
                return ResourceManager.GetString("Res_FullTransactionPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 基金 的本地化字符串。
        /// </summary>
        public static string Res_Fund {
            get {
                return ResourceManager.GetString("Res_Fund", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 基金 的本地化字符串。
        /// </summary>
        public static string Res_Fund_JiJin {
            get {
                return ResourceManager.GetString("Res_Fund_JiJin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 基金账户 的本地化字符串。
        /// </summary>
        public static string Res_FundAccount {
            get {
                return ResourceManager.GetString("Res_FundAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 理财账户 的本地化字符串。
        /// </summary>
        public static string Res_FundAccount1 {
            get {
                return ResourceManager.GetString("Res_FundAccount1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 基金账户不能为空 的本地化字符串。
        /// </summary>
        public static string Res_FundAccountCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_FundAccountCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 基金账户登录 的本地化字符串。
        /// </summary>
        public static string Res_FundAccountLogin {
            get {
                return ResourceManager.GetString("Res_FundAccountLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 基金账号登录失败 的本地化字符串。
        /// </summary>
        public static string Res_FundAccountLoginFailed {
            get {
                return ResourceManager.GetString("Res_FundAccountLoginFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 基金账户类型 的本地化字符串。
        /// </summary>
        public static string Res_FundAccountType {
            get {
                return ResourceManager.GetString("Res_FundAccountType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 基金账户类型不能为空 的本地化字符串。
        /// </summary>
        public static string Res_FundAccountTypeCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_FundAccountTypeCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 组合内资金划转 的本地化字符串。
        /// </summary>
        public static string Res_FundAdditionWithinThePortfolio {
            get {
                return ResourceManager.GetString("Res_FundAdditionWithinThePortfolio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 资金调拨 的本地化字符串。
        /// </summary>
        public static string Res_FundAllocate {
            get {
                return ResourceManager.GetString("Res_FundAllocate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 资金调拨失败 的本地化字符串。
        /// </summary>
        public static string Res_FundAllocationFailed {
            get {
                return ResourceManager.GetString("Res_FundAllocationFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 资金调拨失败 的本地化字符串。
        /// </summary>
        public static string Res_FundAllocationFailed_ZiJinDiaoBoShiBai {
            get {
                return ResourceManager.GetString("Res_FundAllocationFailed_ZiJinDiaoBoShiBai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 资金折算率可购的用于买入质押 的本地化字符串。
        /// </summary>
        public static string Res_FundCanBeUsedForPurchasingCollateral {
            get {
                return ResourceManager.GetString("Res_FundCanBeUsedForPurchasingCollateral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 可用于买入担保品证券 的本地化字符串。
        /// </summary>
        public static string Res_FundCanBeUsedForPurchasingMarginFinancingProducts {
            get {
                return ResourceManager.GetString("Res_FundCanBeUsedForPurchasingMarginFinancingProducts", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 资金可转出 的本地化字符串。
        /// </summary>
        public static string Res_FundCanBeWithdrawn {
            get {
                return ResourceManager.GetString("Res_FundCanBeWithdrawn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 基金公司 的本地化字符串。
        /// </summary>
        public static string Res_FundCompany {
            get {
                return ResourceManager.GetString("Res_FundCompany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 基金公司开销 的本地化字符串。
        /// </summary>
        public static string Res_FundCompanyExpenses {
            get {
                return ResourceManager.GetString("Res_FundCompanyExpenses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 基金公司服务费率 的本地化字符串。
        /// </summary>
        public static string Res_FundHouseCommissionRate {
            get {
                return ResourceManager.GetString("Res_FundHouseCommissionRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 资金管理 的本地化字符串。
        /// </summary>
        public static string Res_FundManagement {
            get {
                return ResourceManager.GetString("Res_FundManagement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 市值 的本地化字符串。
        /// </summary>
        public static string Res_FundMarketValue {
            get {
                return ResourceManager.GetString("Res_FundMarketValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 资金可偿还 的本地化字符串。
        /// </summary>
        public static string Res_FundsCanBeRepaid {
            get {
                return ResourceManager.GetString("Res_FundsCanBeRepaid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 资金代码 的本地化字符串。
        /// </summary>
        public static string Res_FundsCode {
            get {
                return ResourceManager.GetString("Res_FundsCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 基金份额 的本地化字符串。
        /// </summary>
        public static string Res_FundShares {
            get {
                return ResourceManager.GetString("Res_FundShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 资金交易 的本地化字符串。
        /// </summary>
        public static string Res_FundsTrading {
            get {
                return ResourceManager.GetString("Res_FundsTrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 资金使用率 的本地化字符串。
        /// </summary>
        public static string Res_FundsUsed {
            get {
                return ResourceManager.GetString("Res_FundsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 资金划转 的本地化字符串。
        /// </summary>
        public static string Res_FundTransfer {
            get {
                return ResourceManager.GetString("Res_FundTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 资金划转报文批量导入 的本地化字符串。
        /// </summary>
        public static string Res_FundTransferBatch {
            get {
                return ResourceManager.GetString("Res_FundTransferBatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 资金划拨失败 的本地化字符串。
        /// </summary>
        public static string Res_FundTransferFailed {
            get {
                return ResourceManager.GetString("Res_FundTransferFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 期货 的本地化字符串。
        /// </summary>
        public static string Res_Futures {
            get {
                return ResourceManager.GetString("Res_Futures", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 期货账户 的本地化字符串。
        /// 
        ///Account Type。
        /// </summary>
        public static string Res_FuturesAccount {
            get {
                return ResourceManager.GetString("Res_FuturesAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期货账户资金 的本地化字符串。
        /// </summary>
        public static string Res_FuturesAccountFunds {
            get {
                return ResourceManager.GetString("Res_FuturesAccountFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期现套利 的本地化字符串。
        /// </summary>
        public static string Res_FuturesArbitrage {
            get {
                return ResourceManager.GetString("Res_FuturesArbitrage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期货合约篮子ETF 的本地化字符串。
        /// </summary>
        public static string Res_FuturesContract_BasketEtf {
            get {
                return ResourceManager.GetString("Res_FuturesContract_BasketEtf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期货模拟 的本地化字符串。
        /// </summary>
        public static string Res_FuturesDemo {
            get {
                return ResourceManager.GetString("Res_FuturesDemo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 动态权益 的本地化字符串。
        /// </summary>
        public static string Res_FuturesDynamicEquity {
            get {
                return ResourceManager.GetString("Res_FuturesDynamicEquity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 不限时间 的本地化字符串。
        /// </summary>
        public static string Res_FuturesFullTimeInterval {
            get {
                return ResourceManager.GetString("Res_FuturesFullTimeInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 综合视图 的本地化字符串。
        /// </summary>
        public static string Res_FuturesGrouping {
            get {
                return ResourceManager.GetString("Res_FuturesGrouping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期货套保标记 的本地化字符串。
        /// </summary>
        public static string Res_FuturesHedgingMark {
            get {
                return ResourceManager.GetString("Res_FuturesHedgingMark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 期货做市 的本地化字符串。
        /// </summary>
        public static string Res_FuturesMarketMaking {
            get {
                return ResourceManager.GetString("Res_FuturesMarketMaking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 保证金总市值 的本地化字符串。
        /// </summary>
        public static string Res_FuturesMarketTotalValue {
            get {
                return ResourceManager.GetString("Res_FuturesMarketTotalValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 保证金占用 的本地化字符串。
        /// </summary>
        public static string Res_FuturesMarketValue {
            get {
                return ResourceManager.GetString("Res_FuturesMarketValue", resourceCulture);
            }
        }

        public static string Res_FuturesOptionalStock {
            get {
                return ResourceManager.GetString("Res_FuturesOptionalStock", resourceCulture);
            }
        }

        public static string Res_FuturesPosition {
            get {
                return ResourceManager.GetString("Res_FuturesPosition", resourceCulture);
            }
        }

        public static string Res_FuturesPrice {
            get {
                return ResourceManager.GetString("Res_FuturesPrice", resourceCulture);
            }
        }

        public static string Res_FuturesProductCode {
            get {
                return ResourceManager.GetString("Res_FuturesProductCode", resourceCulture);
            }
        }

        public static string Res_FuturesQuotation {
            get {
                return ResourceManager.GetString("Res_FuturesQuotation", resourceCulture);
            }
        }

        public static string Res_FuturesRollover {
            get {
                return ResourceManager.GetString("Res_FuturesRollover", resourceCulture);
            }
        }

        public static string Res_FuturesSpotArbitrage {
            get {
                return ResourceManager.GetString("Res_FuturesSpotArbitrage", resourceCulture);
            }
        }

        public static string Res_FuturesSpotArbitrageToOpeningPosition {
            get {
                return ResourceManager.GetString("Res_FuturesSpotArbitrageToOpeningPosition", resourceCulture);
            }
        }

        public static string Res_FuturesTrading {
            get {
                return ResourceManager.GetString("Res_FuturesTrading", resourceCulture);
            }
        }

        public static string Res_FuturesTransactionAmount {
            get {
                return ResourceManager.GetString("Res_FuturesTransactionAmount", resourceCulture);
            }
        }

        public static string Res_FuturesVarieties {
            get {
                return ResourceManager.GetString("Res_FuturesVarieties", resourceCulture);
            }
        }

        public static string Res_FuturesVarietyCode {
            get {
                return ResourceManager.GetString("Res_FuturesVarietyCode", resourceCulture);
            }
        }

        public static string Res_FXFutures {
            get {
                return ResourceManager.GetString("Res_FXFutures", resourceCulture);
            }
        }

        public static string Res_FXFuturesCode {
            get {
                return ResourceManager.GetString("Res_FXFuturesCode", resourceCulture);
            }
        }

        public static string Res_GEMEffectiveDeclarationPriceRangeTip {
            get {
                return ResourceManager.GetString("Res_GEMEffectiveDeclarationPriceRangeTip", resourceCulture);
            }
        }

        public static string Res_GeneralAccountType {
            get {
                return ResourceManager.GetString("Res_GeneralAccountType", resourceCulture);
            }
        }

        public static string Res_GeneralBusinessPosition {
            get {
                return ResourceManager.GetString("Res_GeneralBusinessPosition", resourceCulture);
            }
        }

        public static string Res_GeneralBusinessPosition1SpecialBusinessPosition2 {
            get {
                return ResourceManager.GetString("Res_GeneralBusinessPosition1SpecialBusinessPosition2", resourceCulture);
            }
        }

        public static string Res_GeneralConversion {
            get {
                return ResourceManager.GetString("Res_GeneralConversion", resourceCulture);
            }
        }

        public static string Res_GeneralEntrustment {
            get {
                return ResourceManager.GetString("Res_GeneralEntrustment", resourceCulture);
            }
        }

        public static string Res_GeneralLedgerTable {
            get {
                return ResourceManager.GetString("Res_GeneralLedgerTable", resourceCulture);
            }
        }

        public static string Res_GeneralNews {
            get {
                return ResourceManager.GetString("Res_GeneralNews", resourceCulture);
            }
        }

        public static string Res_GeneralPolicyAutoExportExecutionStatisticsCompleteFilePath {
            get {
                return ResourceManager.GetString("Res_GeneralPolicyAutoExportExecutionStatisticsCompleteFilePath", resourceCulture);
            }
        }

        public static string Res_GeneralPolicyImportFileBatchCreateInstanceInstructions {
            get {
                return ResourceManager.GetString("Res_GeneralPolicyImportFileBatchCreateInstanceInstructions", resourceCulture);
            }
        }

        public static string Res_GeneralRepoTransaction {
            get {
                return ResourceManager.GetString("Res_GeneralRepoTransaction", resourceCulture);
            }
        }

        public static string Res_GeneralReserveConversion {
            get {
                return ResourceManager.GetString("Res_GeneralReserveConversion", resourceCulture);
            }
        }

        public static string Res_GeneralSellingPosition {
            get {
                return ResourceManager.GetString("Res_GeneralSellingPosition", resourceCulture);
            }
        }

        public static string Res_GeneralStrategy {
            get {
                return ResourceManager.GetString("Res_GeneralStrategy", resourceCulture);
            }
        }

        public static string Res_GenerateAlarm {
            get {
                return ResourceManager.GetString("Res_GenerateAlarm", resourceCulture);
            }
        }

        public static string Res_GeneratedPreAllocationListForSplitOrderSuccessfully {
            get {
                return ResourceManager.GetString("Res_GeneratedPreAllocationListForSplitOrderSuccessfully", resourceCulture);
            }
        }

        public static string Res_GermanShares {
            get {
                return ResourceManager.GetString("Res_GermanShares", resourceCulture);
            }
        }

        public static string Res_Germany {
            get {
                return ResourceManager.GetString("Res_Germany", resourceCulture);
            }
        }

        public static string Res_Get5DayMovingAverage {
            get {
                return ResourceManager.GetString("Res_Get5DayMovingAverage", resourceCulture);
            }
        }

        public static string Res_GetCaptcha {
            get {
                return ResourceManager.GetString("Res_GetCaptcha", resourceCulture);
            }
        }

        public static string Res_GetLoginIPError {
            get {
                return ResourceManager.GetString("Res_GetLoginIPError", resourceCulture);
            }
        }

        public static string Res_GetMovingAverageTimeout {
            get {
                return ResourceManager.GetString("Res_GetMovingAverageTimeout", resourceCulture);
            }
        }

        public static string Res_GetYesterdayLowestPrice {
            get {
                return ResourceManager.GetString("Res_GetYesterdayLowestPrice", resourceCulture);
            }
        }

        public static string Res_GFEX_Guangqisuo {
            get {
                return ResourceManager.GetString("Res_GFEX_Guangqisuo", resourceCulture);
            }
        }

        public static string Res_GGTEnableBalance {
            get {
                return ResourceManager.GetString("Res_GGTEnableBalance", resourceCulture);
            }
        }

        public static string Res_GlobalFuturesTrading {
            get {
                return ResourceManager.GetString("Res_GlobalFuturesTrading", resourceCulture);
            }
        }

        public static string Res_GoldETFYieldStrategy {
            get {
                return ResourceManager.GetString("Res_GoldETFYieldStrategy", resourceCulture);
            }
        }

        public static string Res_GoldSpotCode1 {
            get {
                return ResourceManager.GetString("Res_GoldSpotCode1", resourceCulture);
            }
        }

        public static string Res_GoldSpotCode2 {
            get {
                return ResourceManager.GetString("Res_GoldSpotCode2", resourceCulture);
            }
        }

        public static string Res_GoodTillOrder {
            get {
                return ResourceManager.GetString("Res_GoodTillOrder", resourceCulture);
            }
        }

        public static string Res_GoupingByAccountNo {
            get {
                return ResourceManager.GetString("Res_GoupingByAccountNo", resourceCulture);
            }
        }

        public static string Res_Gram {
            get {
                return ResourceManager.GetString("Res_Gram", resourceCulture);
            }
        }

        public static string Res_GreaterThan {
            get {
                return ResourceManager.GetString("Res_GreaterThan", resourceCulture);
            }
        }

        public static string Res_GreaterThanOrEqualTo {
            get {
                return ResourceManager.GetString("Res_GreaterThanOrEqualTo", resourceCulture);
            }
        }

        public static string Res_GreaterThanTheAvailableBalanceOfTheCurrentAccount {
            get {
                return ResourceManager.GetString("Res_GreaterThanTheAvailableBalanceOfTheCurrentAccount", resourceCulture);
            }
        }

        public static string Res_GridHigh {
            get {
                return ResourceManager.GetString("Res_GridHigh", resourceCulture);
            }
        }

        public static string Res_Gridhighpricegreaterthanzero {
            get {
                return ResourceManager.GetString("Res_Gridhighpricegreaterthanzero", resourceCulture);
            }
        }

        public static string Res_GridLow {
            get {
                return ResourceManager.GetString("Res_GridLow", resourceCulture);
            }
        }

        public static string Res_Gridlowpricegreaterthanzero {
            get {
                return ResourceManager.GetString("Res_Gridlowpricegreaterthanzero", resourceCulture);
            }
        }

        public static string Res_GridNum {
            get {
                return ResourceManager.GetString("Res_GridNum", resourceCulture);
            }
        }

        public static string Res_GridPreview {
            get {
                return ResourceManager.GetString("Res_GridPreview", resourceCulture);
            }
        }

        public static string Res_GridQuantitymustbegreaterthanzero {
            get {
                return ResourceManager.GetString("Res_GridQuantitymustbegreaterthanzero", resourceCulture);
            }
        }

        public static string Res_GridStyle {
            get {
                return ResourceManager.GetString("Res_GridStyle", resourceCulture);
            }
        }

        public static string Res_GridTradeAutomaticExecuteExportInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_GridTradeAutomaticExecuteExportInformationCompletedFile", resourceCulture);
            }
        }

        public static string Res_GridTradeCreditAccRiskControlTips {
            get {
                return ResourceManager.GetString("Res_GridTradeCreditAccRiskControlTips", resourceCulture);
            }
        }

        public static string Res_Group {
            get {
                return ResourceManager.GetString("Res_Group", resourceCulture);
            }
        }

        public static string Res_GroupByAccount {
            get {
                return ResourceManager.GetString("Res_GroupByAccount", resourceCulture);
            }
        }

        public static string Res_GroupByInstance {
            get {
                return ResourceManager.GetString("Res_GroupByInstance", resourceCulture);
            }
        }

        public static string Res_GroupBySymbol {
            get {
                return ResourceManager.GetString("Res_GroupBySymbol", resourceCulture);
            }
        }

        public static string Res_GroupContinue {
            get {
                return ResourceManager.GetString("Res_GroupContinue", resourceCulture);
            }
        }

        public static string Res_GroupContinue__UniformParameters {
            get {
                return ResourceManager.GetString("Res_GroupContinue__UniformParameters", resourceCulture);
            }
        }

        public static string Res_GroupDelete {
            get {
                return ResourceManager.GetString("Res_GroupDelete", resourceCulture);
            }
        }

        public static string Res_GroupGains {
            get {
                return ResourceManager.GetString("Res_GroupGains", resourceCulture);
            }
        }

        public static string Res_GroupHedging {
            get {
                return ResourceManager.GetString("Res_GroupHedging", resourceCulture);
            }
        }

        public static string Res_Grouping {
            get {
                return ResourceManager.GetString("Res_Grouping", resourceCulture);
            }
        }

        public static string Res_Groupingofconcentration {
            get {
                return ResourceManager.GetString("Res_Groupingofconcentration", resourceCulture);
            }
        }

        public static string Res_GroupName {
            get {
                return ResourceManager.GetString("Res_GroupName", resourceCulture);
            }
        }

        public static string Res_GroupStart {
            get {
                return ResourceManager.GetString("Res_GroupStart", resourceCulture);
            }
        }

        public static string Res_GroupStop {
            get {
                return ResourceManager.GetString("Res_GroupStop", resourceCulture);
            }
        }

        public static string Res_Guangzhou {
            get {
                return ResourceManager.GetString("Res_Guangzhou", resourceCulture);
            }
        }

        public static string Res_GuaranteedAmountUsedForSecuritiesLending {
            get {
                return ResourceManager.GetString("Res_GuaranteedAmountUsedForSecuritiesLending", resourceCulture);
            }
        }

        public static string Res_GuaranteedFunds {
            get {
                return ResourceManager.GetString("Res_GuaranteedFunds", resourceCulture);
            }
        }

        public static string Res_GuaranteeStatus {
            get {
                return ResourceManager.GetString("Res_GuaranteeStatus", resourceCulture);
            }
        }

        public static string Res_GXPair3 {
            get {
                return ResourceManager.GetString("Res_GXPair3", resourceCulture);
            }
        }

        public static string Res_GXPair3AutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_GXPair3AutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }

        public static string Res_GZNHG {
            get {
                return ResourceManager.GetString("Res_GZNHG", resourceCulture);
            }
        }

        public static string Res_GZZHG {
            get {
                return ResourceManager.GetString("Res_GZZHG", resourceCulture);
            }
        }

        public static string Res_HalfWarehouse {
            get {
                return ResourceManager.GetString("Res_HalfWarehouse", resourceCulture);
            }
        }

        public static string Res_HandCount {
            get {
                return ResourceManager.GetString("Res_HandCount", resourceCulture);
            }
        }

        public static string Res_Handicap1 {
            get {
                return ResourceManager.GetString("Res_Handicap1", resourceCulture);
            }
        }

        public static string Res_Handicap10 {
            get {
                return ResourceManager.GetString("Res_Handicap10", resourceCulture);
            }
        }

        public static string Res_Handicap2 {
            get {
                return ResourceManager.GetString("Res_Handicap2", resourceCulture);
            }
        }

        public static string Res_Handicap3 {
            get {
                return ResourceManager.GetString("Res_Handicap3", resourceCulture);
            }
        }

        public static string Res_Handicap4 {
            get {
                return ResourceManager.GetString("Res_Handicap4", resourceCulture);
            }
        }

        public static string Res_Handicap5 {
            get {
                return ResourceManager.GetString("Res_Handicap5", resourceCulture);
            }
        }

        public static string Res_Handicap6 {
            get {
                return ResourceManager.GetString("Res_Handicap6", resourceCulture);
            }
        }

        public static string Res_Handicap7 {
            get {
                return ResourceManager.GetString("Res_Handicap7", resourceCulture);
            }
        }

        public static string Res_Handicap8 {
            get {
                return ResourceManager.GetString("Res_Handicap8", resourceCulture);
            }
        }

        public static string Res_Handicap9 {
            get {
                return ResourceManager.GetString("Res_Handicap9", resourceCulture);
            }
        }

        public static string Res_Handling {
            get {
                return ResourceManager.GetString("Res_Handling", resourceCulture);
            }
        }

        public static string Res_HandlingFee {
            get {
                return ResourceManager.GetString("Res_HandlingFee", resourceCulture);
            }
        }

        public static string Res_HandlingFee_RongZiFeiYong {
            get {
                return ResourceManager.GetString("Res_HandlingFee_RongZiFeiYong", resourceCulture);
            }
        }

        public static string Res_HasRunningInstance {
            get {
                return ResourceManager.GetString("Res_HasRunningInstance", resourceCulture);
            }
        }

        public static string Res_HasTimedOut {
            get {
                return ResourceManager.GetString("Res_HasTimedOut", resourceCulture);
            }
        }

        public static string Res_HavenTEnabeAutoBackhandFunctionToBuy {
            get {
                return ResourceManager.GetString("Res_HavenTEnabeAutoBackhandFunctionToBuy", resourceCulture);
            }
        }

        public static string Res_HavenTEnabeAutoBackhandFunctionToSell {
            get {
                return ResourceManager.GetString("Res_HavenTEnabeAutoBackhandFunctionToSell", resourceCulture);
            }
        }

        public static string Res_HavenTInstallPythonEnvironmentPleaseDownloadTheSoftwareOnCats {
            get {
                return ResourceManager.GetString("Res_HavenTInstallPythonEnvironmentPleaseDownloadTheSoftwareOnCats", resourceCulture);
            }
        }

        public static string Res_HaveTObtainTheInformationOfFundSubscriptionAndRedemptionList {
            get {
                return ResourceManager.GetString("Res_HaveTObtainTheInformationOfFundSubscriptionAndRedemptionList", resourceCulture);
            }
        }

        public static string Res_HedgedOptionVariety {
            get {
                return ResourceManager.GetString("Res_HedgedOptionVariety", resourceCulture);
            }
        }

        public static string Res_Hedging {
            get {
                return ResourceManager.GetString("Res_Hedging", resourceCulture);
            }
        }

        public static string Res_HedgingInterval {
            get {
                return ResourceManager.GetString("Res_HedgingInterval", resourceCulture);
            }
        }

        public static string Res_HedgingSelectedContracts {
            get {
                return ResourceManager.GetString("Res_HedgingSelectedContracts", resourceCulture);
            }
        }

        public static string Res_HedgingSign {
            get {
                return ResourceManager.GetString("Res_HedgingSign", resourceCulture);
            }
        }

        public static string Res_Help {
            get {
                return ResourceManager.GetString("Res_Help", resourceCulture);
            }
        }

        public static string Res_Hide {
            get {
                return ResourceManager.GetString("Res_Hide", resourceCulture);
            }
        }

        public static string Res_HideList {
            get {
                return ResourceManager.GetString("Res_HideList", resourceCulture);
            }
        }

        public static string Res_HideStoppedInstancesWithZeroTransactionQuantity {
            get {
                return ResourceManager.GetString("Res_HideStoppedInstancesWithZeroTransactionQuantity", resourceCulture);
            }
        }

        public static string Res_HidingStocksWithoutPositions {
            get {
                return ResourceManager.GetString("Res_HidingStocksWithoutPositions", resourceCulture);
            }
        }

        public static string Res_High {
            get {
                return ResourceManager.GetString("Res_High", resourceCulture);
            }
        }

        public static string Res_High_Gao {
            get {
                return ResourceManager.GetString("Res_High_Gao", resourceCulture);
            }
        }

        public static string Res_HighAndLow {
            get {
                return ResourceManager.GetString("Res_HighAndLow", resourceCulture);
            }
        }

        public static string Res_HighestBiddingPrice {
            get {
                return ResourceManager.GetString("Res_HighestBiddingPrice", resourceCulture);
            }
        }

        public static string Res_HighestLowestPrice {
            get {
                return ResourceManager.GetString("Res_HighestLowestPrice", resourceCulture);
            }
        }

        public static string Res_HighestPrice {
            get {
                return ResourceManager.GetString("Res_HighestPrice", resourceCulture);
            }
        }

        public static string Res_HighExercisePrice {
            get {
                return ResourceManager.GetString("Res_HighExercisePrice", resourceCulture);
            }
        }

        public static string Res_HighPrice {
            get {
                return ResourceManager.GetString("Res_HighPrice", resourceCulture);
            }
        }

        public static string Res_HighThrowingAndLowAbsorbing {
            get {
                return ResourceManager.GetString("Res_HighThrowingAndLowAbsorbing", resourceCulture);
            }
        }

        public static string Res_HighTouchOrderTips {
            get {
                return ResourceManager.GetString("Res_HighTouchOrderTips", resourceCulture);
            }
        }

        public static string Res_HistoricalCashDifference {
            get {
                return ResourceManager.GetString("Res_HistoricalCashDifference", resourceCulture);
            }
        }

        public static string Res_Historicalcontractquery {
            get {
                return ResourceManager.GetString("Res_Historicalcontractquery", resourceCulture);
            }
        }

        public static string Res_Historicaldetails {
            get {
                return ResourceManager.GetString("Res_Historicaldetails", resourceCulture);
            }
        }

        public static string Res_HistoricalEntrustquery {
            get {
                return ResourceManager.GetString("Res_HistoricalEntrustquery", resourceCulture);
            }
        }

        public static string Res_HistoricalLendingCommissionInquiry {
            get {
                return ResourceManager.GetString("Res_HistoricalLendingCommissionInquiry", resourceCulture);
            }
        }

        public static string Res_HistoricalProfitAndLoss {
            get {
                return ResourceManager.GetString("Res_HistoricalProfitAndLoss", resourceCulture);
            }
        }

        public static string Res_HistoricalRecords {
            get {
                return ResourceManager.GetString("Res_HistoricalRecords", resourceCulture);
            }
        }

        public static string Res_HistoricalTransactionPlan {
            get {
                return ResourceManager.GetString("Res_HistoricalTransactionPlan", resourceCulture);
            }
        }

        public static string Res_Historicaltransactionvolume {
            get {
                return ResourceManager.GetString("Res_Historicaltransactionvolume", resourceCulture);
            }
        }

        public static string Res_History {
            get {
                return ResourceManager.GetString("Res_History", resourceCulture);
            }
        }

        public static string Res_HistoryOfStrategyDemo {
            get {
                return ResourceManager.GetString("Res_HistoryOfStrategyDemo", resourceCulture);
            }
        }
    }
}
