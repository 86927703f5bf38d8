public partial class UiStrings {

    public static string Res_SellOne {
        get {
            return ResourceManager.GetString("Res_SellOne", resourceCulture);
        }
    }
    
    public static string Res_SellOpenPosition {
        get {
            return ResourceManager.GetString("Res_SellOpenPosition", resourceCulture);
        }
    }
    
    public static string Res_SellOrder {
        get {
            return ResourceManager.GetString("Res_SellOrder", resourceCulture);
        }
    }
    
    public static string Res_SellOut {
        get {
            return ResourceManager.GetString("Res_SellOut", resourceCulture);
        }
    }
    
    public static string Res_SellPrice {
        get {
            return ResourceManager.GetString("Res_SellPrice", resourceCulture);
        }
    }
    
    public static string Res_SellQuantitiyShouldBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_SellQuantitiyShouldBeGreaterThan0", resourceCulture);
        }
    }
    
    public static string Res_SellQuantityGrandTotal {
        get {
            return ResourceManager.GetString("Res_SellQuantityGrandTotal", resourceCulture);
        }
    }
    
    public static string Res_SellQuantityOfSecuritiesLendingAtTheBeginningOfTheDay {
        get {
            return ResourceManager.GetString("Res_SellQuantityOfSecuritiesLendingAtTheBeginningOfTheDay", resourceCulture);
        }
    }
    
    public static string Res_SellQuantityOfSecuritiesLendingNewlyAddedOnTheSameDay {
        get {
            return ResourceManager.GetString("Res_SellQuantityOfSecuritiesLendingNewlyAddedOnTheSameDay", resourceCulture);
        }
    }
    
    public static string Res_SellReserve {
        get {
            return ResourceManager.GetString("Res_SellReserve", resourceCulture);
        }
    }
    
    public static string Res_SellSide {
        get {
            return ResourceManager.GetString("Res_SellSide", resourceCulture);
        }
    }
    
    public static string Res_SellSpread {
        get {
            return ResourceManager.GetString("Res_SellSpread", resourceCulture);
        }
    }
    
    public static string Res_SellStock {
        get {
            return ResourceManager.GetString("Res_SellStock", resourceCulture);
        }
    }
    
    public static string Res_SellTheDeal {
        get {
            return ResourceManager.GetString("Res_SellTheDeal", resourceCulture);
        }
    }
    
    public static string Res_SellThePositionAccordingToTheQuantity {
        get {
            return ResourceManager.GetString("Res_SellThePositionAccordingToTheQuantity", resourceCulture);
        }
    }
    
    public static string Res_SellToClosePosition {
        get {
            return ResourceManager.GetString("Res_SellToClosePosition", resourceCulture);
        }
    }
    
    public static string Res_SellToOpenPosition {
        get {
            return ResourceManager.GetString("Res_SellToOpenPosition", resourceCulture);
        }
    }
    
    public static string Res_SellVolume {
        get {
            return ResourceManager.GetString("Res_SellVolume", resourceCulture);
        }
    }
    
    public static string Res_SellWhenTheStockPriceCrossesTheIntradayMovingAverageTwice {
        get {
            return ResourceManager.GetString("Res_SellWhenTheStockPriceCrossesTheIntradayMovingAverageTwice", resourceCulture);
        }
    }
    
    public static string Res_Sendinginstructions {
        get {
            return ResourceManager.GetString("Res_Sendinginstructions", resourceCulture);
        }
    }
    
    public static string Res_SendInstructions {
        get {
            return ResourceManager.GetString("Res_SendInstructions", resourceCulture);
        }
    }
    
    public static string Res_SequentialRepayment {
        get {
            return ResourceManager.GetString("Res_SequentialRepayment", resourceCulture);
        }
    }
    
    public static string Res_SerialNumber {
        get {
            return ResourceManager.GetString("Res_SerialNumber", resourceCulture);
        }
    }
    
    public static string Res_SeriousWarningChangeNodeIdWarn {
        get {
            return ResourceManager.GetString("Res_SeriousWarningChangeNodeIdWarn", resourceCulture);
        }
    }
    
    public static string Res_serverloading {
        get {
            return ResourceManager.GetString("Res_serverloading", resourceCulture);
        }
    }
    
    public static string Res_ServicesCenter {
        get {
            return ResourceManager.GetString("Res_ServicesCenter", resourceCulture);
        }
    }
    
    public static string Res_SetAlgorithmCommissionLimitPrice {
        get {
            return ResourceManager.GetString("Res_SetAlgorithmCommissionLimitPrice", resourceCulture);
        }
    }
    
    public static string Res_SetAutoOutputTime {
        get {
            return ResourceManager.GetString("Res_SetAutoOutputTime", resourceCulture);
        }
    }
    
    public static string Res_SetAutoScanParameters {
        get {
            return ResourceManager.GetString("Res_SetAutoScanParameters", resourceCulture);
        }
    }
    
    public static string Res_SetBlacklist {
        get {
            return ResourceManager.GetString("Res_SetBlacklist", resourceCulture);
        }
    }
    
    public static string Res_SetBuyingConditions {
        get {
            return ResourceManager.GetString("Res_SetBuyingConditions", resourceCulture);
        }
    }
    
    public static string Res_SetCommonAmount {
        get {
            return ResourceManager.GetString("Res_SetCommonAmount", resourceCulture);
        }
    }
    
    public static string Res_SetCommonData {
        get {
            return ResourceManager.GetString("Res_SetCommonData", resourceCulture);
        }
    }
    
    public static string Res_SetCommonMinimumQuantity {
        get {
            return ResourceManager.GetString("Res_SetCommonMinimumQuantity", resourceCulture);
        }
    }
    
    public static string Res_SetCommonQuantity {
        get {
            return ResourceManager.GetString("Res_SetCommonQuantity", resourceCulture);
        }
    }
    
    public static string Res_SetCommonTargetAmount {
        get {
            return ResourceManager.GetString("Res_SetCommonTargetAmount", resourceCulture);
        }
    }
    
    public static string Res_SetCommonTotalSalesThreshold {
        get {
            return ResourceManager.GetString("Res_SetCommonTotalSalesThreshold", resourceCulture);
        }
    }
    
    public static string Res_setdefaultpath {
        get {
            return ResourceManager.GetString("Res_setdefaultpath", resourceCulture);
        }
    }
    
    public static string Res_SetExtensionLabel {
        get {
            return ResourceManager.GetString("Res_SetExtensionLabel", resourceCulture);
        }
    }
    
    public static string Res_SetFileScanParameters {
        get {
            return ResourceManager.GetString("Res_SetFileScanParameters", resourceCulture);
        }
    }
    
    public static string Res_SetmaximumsingleorderquantityETF {
        get {
            return ResourceManager.GetString("Res_SetmaximumsingleorderquantityETF", resourceCulture);
        }
    }
    
    public static string Res_SetPolicyOperationParameters {
        get {
            return ResourceManager.GetString("Res_SetPolicyOperationParameters", resourceCulture);
        }
    }
    
    public static string Res_SetSellingConditions {
        get {
            return ResourceManager.GetString("Res_SetSellingConditions", resourceCulture);
        }
    }
    
    public static string Res_SetTheMaximumSellableQuantityOfTheTargetCorrespondingToTheCapitalAccountInASingleDayInTheCATSSystemIncludingAlgorithmicAndManualOrders {
        get {
            return ResourceManager.GetString("Res_SetTheMaximumSellableQuantityOfTheTargetCorrespondingToTheCapitalAccountInASingleDayInTheCATSSystemIncludingAlgorithmicAndManualOrders", resourceCulture);
        }
    }
    
    public static string Res_SetTheMaximumTransactionQuantityOrAmountToBeRemindedOrRejectedDuringManualTrade {
        get {
            return ResourceManager.GetString("Res_SetTheMaximumTransactionQuantityOrAmountToBeRemindedOrRejectedDuringManualTrade", resourceCulture);
        }
    }
    
    public static string Res_SetTheTargetClearanceParameters {
        get {
            return ResourceManager.GetString("Res_SetTheTargetClearanceParameters", resourceCulture);
        }
    }
    
    public static string Res_Setting {
        get {
            return ResourceManager.GetString("Res_Setting", resourceCulture);
        }
    }
    
    public static string Res_Setting_Ellipsis {
        get {
            return ResourceManager.GetString("Res_Setting_Ellipsis", resourceCulture);
        }
    }
    
    public static string Res_SettingAlgorithmParameters {
        get {
            return ResourceManager.GetString("Res_SettingAlgorithmParameters", resourceCulture);
        }
    }
    
    public static string Res_SettingBackhandTransactionParameters {
        get {
            return ResourceManager.GetString("Res_SettingBackhandTransactionParameters", resourceCulture);
        }
    }
    
    public static string Res_SettingFundCompanyRate {
        get {
            return ResourceManager.GetString("Res_SettingFundCompanyRate", resourceCulture);
        }
    }
    
    public static string Res_SettingTheDefaultParametersForClearance {
        get {
            return ResourceManager.GetString("Res_SettingTheDefaultParametersForClearance", resourceCulture);
        }
    }
    
    public static string Res_SettingTheDirectory {
        get {
            return ResourceManager.GetString("Res_SettingTheDirectory", resourceCulture);
        }
    }
    
    public static string Res_SettingTransactionFeeRateOfFundCompany {
        get {
            return ResourceManager.GetString("Res_SettingTransactionFeeRateOfFundCompany", resourceCulture);
        }
    }
    
    public static string Res_SettledBalance {
        get {
            return ResourceManager.GetString("Res_SettledBalance", resourceCulture);
        }
    }
    
    public static string Res_SettledButNotSettled {
        get {
            return ResourceManager.GetString("Res_SettledButNotSettled", resourceCulture);
        }
    }
    
    public static string Res_Settlement {
        get {
            return ResourceManager.GetString("Res_Settlement", resourceCulture);
        }
    }
    
    public static string Res_SettlementAndCarryForwardOfSecuritiesLendingAgreement {
        get {
            return ResourceManager.GetString("Res_SettlementAndCarryForwardOfSecuritiesLendingAgreement", resourceCulture);
        }
    }
    
    public static string Res_SettlementBalance {
        get {
            return ResourceManager.GetString("Res_SettlementBalance", resourceCulture);
        }
    }
    
    public static string Res_SettlementFee {
        get {
            return ResourceManager.GetString("Res_SettlementFee", resourceCulture);
        }
    }
    
    public static string Res_SettlementOfSecuritiesLendingAgreement {
        get {
            return ResourceManager.GetString("Res_SettlementOfSecuritiesLendingAgreement", resourceCulture);
        }
    }
    
    public static string Res_SettlementQuantity {
        get {
            return ResourceManager.GetString("Res_SettlementQuantity", resourceCulture);
        }
    }
    
    public static string Res_SetTransactionRate {
        get {
            return ResourceManager.GetString("Res_SetTransactionRate", resourceCulture);
        }
    }
    
    public static string Res_SetTriggerConditions {
        get {
            return ResourceManager.GetString("Res_SetTriggerConditions", resourceCulture);
        }
    }
    
    public static string Res_SetUpAccountRiskControl {
        get {
            return ResourceManager.GetString("Res_SetUpAccountRiskControl", resourceCulture);
        }
    }
    
    public static string Res_SetUpAutomaticExport {
        get {
            return ResourceManager.GetString("Res_SetUpAutomaticExport", resourceCulture);
        }
    }
    
    public static string Res_SetUpSecurityAuthentication {
        get {
            return ResourceManager.GetString("Res_SetUpSecurityAuthentication", resourceCulture);
        }
    }
    
    public static string Res_SetUpWhiteList {
        get {
            return ResourceManager.GetString("Res_SetUpWhiteList", resourceCulture);
        }
    }
    
    public static string Res_SetUpYanlianTradingUnit {
        get {
            return ResourceManager.GetString("Res_SetUpYanlianTradingUnit", resourceCulture);
        }
    }
    
    public static string Res_Seven {
        get {
            return ResourceManager.GetString("Res_Seven", resourceCulture);
        }
    }
    
    public static string Res_Shanghai {
        get {
            return ResourceManager.GetString("Res_Shanghai", resourceCulture);
        }
    }
    
    public static string Res_Shanghai_ShangHai {
        get {
            return ResourceManager.GetString("Res_Shanghai_ShangHai", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiB {
        get {
            return ResourceManager.GetString("Res_ShanghaiB", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiBShares {
        get {
            return ResourceManager.GetString("Res_ShanghaiBShares", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiFuturesExchange {
        get {
            return ResourceManager.GetString("Res_ShanghaiFuturesExchange", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiGold {
        get {
            return ResourceManager.GetString("Res_ShanghaiGold", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiGoldExchange {
        get {
            return ResourceManager.GetString("Res_ShanghaiGoldExchange", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiGoldExchange_ShangJinSuo {
        get {
            return ResourceManager.GetString("Res_ShanghaiGoldExchange_ShangJinSuo", resourceCulture);
        }
    }
    
    public static string Res_ShangHaiGZNHG {
        get {
            return ResourceManager.GetString("Res_ShangHaiGZNHG", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiHongkongStockConnect {
        get {
            return ResourceManager.GetString("Res_ShanghaiHongkongStockConnect", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiInternationalEnergyTradingCenter {
        get {
            return ResourceManager.GetString("Res_ShanghaiInternationalEnergyTradingCenter", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiStockConnect {
        get {
            return ResourceManager.GetString("Res_ShanghaiStockConnect", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiStockExchange {
        get {
            return ResourceManager.GetString("Res_ShanghaiStockExchange", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiStockExchange_DaJiaoSuo {
        get {
            return ResourceManager.GetString("Res_ShanghaiStockExchange_DaJiaoSuo", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiStockExchange_ShangHaiZhengQuanJiaoYiSuo {
        get {
            return ResourceManager.GetString("Res_ShanghaiStockExchange_ShangHaiZhengQuanJiaoYiSuo", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiStockExchange_ShangJiaoSuo {
        get {
            return ResourceManager.GetString("Res_ShanghaiStockExchange_ShangJiaoSuo", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiStockExchange_ShangQiJiaoSuo {
        get {
            return ResourceManager.GetString("Res_ShanghaiStockExchange_ShangQiJiaoSuo", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiStockExchange50 {
        get {
            return ResourceManager.GetString("Res_ShanghaiStockExchange50", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiStockExchangeBShares {
        get {
            return ResourceManager.GetString("Res_ShanghaiStockExchangeBShares", resourceCulture);
        }
    }
    
    public static string Res_ShanghaiStockExchangeBShares_ShangHaiZhengQuanJiaoYiSuoGu {
        get {
            return ResourceManager.GetString("Res_ShanghaiStockExchangeBShares_ShangHaiZhengQuanJiaoYiSuoGu", resourceCulture);
        }
    }
    
    public static string Res_Share {
        get {
            return ResourceManager.GetString("Res_Share", resourceCulture);
        }
    }
    
    public static string Res_Share_FenE {
        get {
            return ResourceManager.GetString("Res_Share_FenE", resourceCulture);
        }
    }
    
    public static string Res_ShareholderCode {
        get {
            return ResourceManager.GetString("Res_ShareholderCode", resourceCulture);
        }
    }
    
    public static string Res_ShareholdersMeetingName {
        get {
            return ResourceManager.GetString("Res_ShareholdersMeetingName", resourceCulture);
        }
    }
    
    public static string Res_ShareOfRetainedMarketValue {
        get {
            return ResourceManager.GetString("Res_ShareOfRetainedMarketValue", resourceCulture);
        }
    }
    
    public static string Res_Shares {
        get {
            return ResourceManager.GetString("Res_Shares", resourceCulture);
        }
    }
    
    public static string Res_SharesRepayment {
        get {
            return ResourceManager.GetString("Res_SharesRepayment", resourceCulture);
        }
    }
    
    public static string Res_ShareTransfer {
        get {
            return ResourceManager.GetString("Res_ShareTransfer", resourceCulture);
        }
    }
    
    public static string Res_ShareTransferCompletedSuccessfully {
        get {
            return ResourceManager.GetString("Res_ShareTransferCompletedSuccessfully", resourceCulture);
        }
    }
    
    public static string Res_ShareTransferError {
        get {
            return ResourceManager.GetString("Res_ShareTransferError", resourceCulture);
        }
    }
    
    public static string Res_ShareTransferFailed {
        get {
            return ResourceManager.GetString("Res_ShareTransferFailed", resourceCulture);
        }
    }
    
    public static string Res_SharpeRatio {
        get {
            return ResourceManager.GetString("Res_SharpeRatio", resourceCulture);
        }
    }
    
    public static string Res_Sheet {
        get {
            return ResourceManager.GetString("Res_Sheet", resourceCulture);
        }
    }
    
    public static string Res_Shenzhen {
        get {
            return ResourceManager.GetString("Res_Shenzhen", resourceCulture);
        }
    }
    
    public static string Res_Shenzhen_ShenZhen {
        get {
            return ResourceManager.GetString("Res_Shenzhen_ShenZhen", resourceCulture);
        }
    }
    
    public static string Res_ShenZhenB {
        get {
            return ResourceManager.GetString("Res_ShenZhenB", resourceCulture);
        }
    }
    
    public static string Res_ShenzhenBShares {
        get {
            return ResourceManager.GetString("Res_ShenzhenBShares", resourceCulture);
        }
    }
    
    public static string Res_ShenzhenCrossMarketETFRedemptionStatement {
        get {
            return ResourceManager.GetString("Res_ShenzhenCrossMarketETFRedemptionStatement", resourceCulture);
        }
    }
    
    public static string Res_ShenZhenGZNHG {
        get {
            return ResourceManager.GetString("Res_ShenZhenGZNHG", resourceCulture);
        }
    }
    
    public static string Res_ShenzhenHongkongStockConnect {
        get {
            return ResourceManager.GetString("Res_ShenzhenHongkongStockConnect", resourceCulture);
        }
    }
    
    public static string Res_ShenzhenMarketTransferFee {
        get {
            return ResourceManager.GetString("Res_ShenzhenMarketTransferFee", resourceCulture);
        }
    }
    
    public static string Res_ShenzhenStockConnect {
        get {
            return ResourceManager.GetString("Res_ShenzhenStockConnect", resourceCulture);
        }
    }
    
    public static string Res_ShenzhenStockExchange {
        get {
            return ResourceManager.GetString("Res_ShenzhenStockExchange", resourceCulture);
        }
    }
    
    public static string Res_ShenzhenStockExchange_ShenJiaoSuo {
        get {
            return ResourceManager.GetString("Res_ShenzhenStockExchange_ShenJiaoSuo", resourceCulture);
        }
    }
    
    public static string Res_ShenzhenStockExchange_ShenZhenZhengQuanJiaoYiSuo {
        get {
            return ResourceManager.GetString("Res_ShenzhenStockExchange_ShenZhenZhengQuanJiaoYiSuo", resourceCulture);
        }
    }
    
    public static string Res_ShenzhenStockExchangeBShares {
        get {
            return ResourceManager.GetString("Res_ShenzhenStockExchangeBShares", resourceCulture);
        }
    }
    
    public static string Res_ShenzhenStockExchangeBShares_ShenZhenZhengQuanJiaoYiSuoGu {
        get {
            return ResourceManager.GetString("Res_ShenzhenStockExchangeBShares_ShenZhenZhengQuanJiaoYiSuoGu", resourceCulture);
        }
    }
    
    public static string Res_shMarketCancelOrder {
        get {
            return ResourceManager.GetString("Res_shMarketCancelOrder", resourceCulture);
        }
    }
    
    public static string Res_shMarketOrder {
        get {
            return ResourceManager.GetString("Res_shMarketOrder", resourceCulture);
        }
    }
    
    public static string Res_shMarketTotalOrder {
        get {
            return ResourceManager.GetString("Res_shMarketTotalOrder", resourceCulture);
        }
    }
    
    public static string Res_ShortAccount {
        get {
            return ResourceManager.GetString("Res_ShortAccount", resourceCulture);
        }
    }
    
    public static string Res_ShortAccountType {
        get {
            return ResourceManager.GetString("Res_ShortAccountType", resourceCulture);
        }
    }
    
    public static string Res_ShortAvailableFunds {
        get {
            return ResourceManager.GetString("Res_ShortAvailableFunds", resourceCulture);
        }
    }
    
    public static string Res_ShortBalance {
        get {
            return ResourceManager.GetString("Res_ShortBalance", resourceCulture);
        }
    }
    
    public static string Res_ShortChangeFunds {
        get {
            return ResourceManager.GetString("Res_ShortChangeFunds", resourceCulture);
        }
    }
    
    public static string Res_ShortClosing {
        get {
            return ResourceManager.GetString("Res_ShortClosing", resourceCulture);
        }
    }
    
    public static string Res_ShortCompletionRate {
        get {
            return ResourceManager.GetString("Res_ShortCompletionRate", resourceCulture);
        }
    }
    
    public static string Res_ShortContract {
        get {
            return ResourceManager.GetString("Res_ShortContract", resourceCulture);
        }
    }
    
    public static string Res_ShortCoverCallPosition {
        get {
            return ResourceManager.GetString("Res_ShortCoverCallPosition", resourceCulture);
        }
    }
    
    public static string Res_ShortcutKey {
        get {
            return ResourceManager.GetString("Res_ShortcutKey", resourceCulture);
        }
    }
    
    public static string Res_ShortcutKeyCtrlEnterToRunThePolicyF11ZoomPolicyEditBox {
        get {
            return ResourceManager.GetString("Res_ShortcutKeyCtrlEnterToRunThePolicyF11ZoomPolicyEditBox", resourceCulture);
        }
    }
    
    public static string Res_ShortFrozenFunds {
        get {
            return ResourceManager.GetString("Res_ShortFrozenFunds", resourceCulture);
        }
    }
    
    public static string Res_ShortInitAmount {
        get {
            return ResourceManager.GetString("Res_ShortInitAmount", resourceCulture);
        }
    }
    
    public static string Res_ShortInitialMarginRate {
        get {
            return ResourceManager.GetString("Res_ShortInitialMarginRate", resourceCulture);
        }
    }
    
    public static string Res_ShortLatestMarketValue {
        get {
            return ResourceManager.GetString("Res_ShortLatestMarketValue", resourceCulture);
        }
    }
    
    public static string Res_ShortLiquidationFunds {
        get {
            return ResourceManager.GetString("Res_ShortLiquidationFunds", resourceCulture);
        }
    }
    
    public static string Res_ShortLossConversionRate_Guarantee {
        get {
            return ResourceManager.GetString("Res_ShortLossConversionRate_Guarantee", resourceCulture);
        }
    }
    
    public static string Res_ShortMaintenanceMarginRate {
        get {
            return ResourceManager.GetString("Res_ShortMaintenanceMarginRate", resourceCulture);
        }
    }
    
    public static string Res_ShortOpening {
        get {
            return ResourceManager.GetString("Res_ShortOpening", resourceCulture);
        }
    }
    
    public static string Res_ShortPosition {
        get {
            return ResourceManager.GetString("Res_ShortPosition", resourceCulture);
        }
    }
    
    public static string Res_ShortPosition_KongTouChiCang {
        get {
            return ResourceManager.GetString("Res_ShortPosition_KongTouChiCang", resourceCulture);
        }
    }
    
    public static string Res_ShortPositionLimit {
        get {
            return ResourceManager.GetString("Res_ShortPositionLimit", resourceCulture);
        }
    }
    
    public static string Res_ShortPositionMargin {
        get {
            return ResourceManager.GetString("Res_ShortPositionMargin", resourceCulture);
        }
    }
    
    public static string Res_Shortpositionopeningbalance {
        get {
            return ResourceManager.GetString("Res_Shortpositionopeningbalance", resourceCulture);
        }
    }
    
    public static string Res_ShortProfitConversionRate_Guarantee {
        get {
            return ResourceManager.GetString("Res_ShortProfitConversionRate_Guarantee", resourceCulture);
        }
    }
    
    public static string Res_ShortProfitFunds {
        get {
            return ResourceManager.GetString("Res_ShortProfitFunds", resourceCulture);
        }
    }
    
    public static string Res_ShortSell {
        get {
            return ResourceManager.GetString("Res_ShortSell", resourceCulture);
        }
    }
    
    public static string Res_ShortSelling {
        get {
            return ResourceManager.GetString("Res_ShortSelling", resourceCulture);
        }
    }
    
    public static string Res_ShortSellingRate {
        get {
            return ResourceManager.GetString("Res_ShortSellingRate", resourceCulture);
        }
    }
    
    public static string Res_ShortSellingTransactionAmount {
        get {
            return ResourceManager.GetString("Res_ShortSellingTransactionAmount", resourceCulture);
        }
    }
    
    public static string Res_ShortSellRemainLimitInquiry {
        get {
            return ResourceManager.GetString("Res_ShortSellRemainLimitInquiry", resourceCulture);
        }
    }
    
    public static string Res_ShortShareholderAccount {
        get {
            return ResourceManager.GetString("Res_ShortShareholderAccount", resourceCulture);
        }
    }
    
    public static string Res_ShortTargetQuantityAmount {
        get {
            return ResourceManager.GetString("Res_ShortTargetQuantityAmount", resourceCulture);
        }
    }
    
    public static string Res_ShortTermFirstAndLongTermLater {
        get {
            return ResourceManager.GetString("Res_ShortTermFirstAndLongTermLater", resourceCulture);
        }
    }
    
    public static string Res_ShortTotalAssets {
        get {
            return ResourceManager.GetString("Res_ShortTotalAssets", resourceCulture);
        }
    }
    
    public static string Res_ShortTradingDirection {
        get {
            return ResourceManager.GetString("Res_ShortTradingDirection", resourceCulture);
        }
    }
    
    public static string Res_ShortTradingList {
        get {
            return ResourceManager.GetString("Res_ShortTradingList", resourceCulture);
        }
    }
    
    public static string Res_Show {
        get {
            return ResourceManager.GetString("Res_Show", resourceCulture);
        }
    }
    
    public static string Res_ShowAccountNo {
        get {
            return ResourceManager.GetString("Res_ShowAccountNo", resourceCulture);
        }
    }
    
    public static string Res_ShowAll {
        get {
            return ResourceManager.GetString("Res_ShowAll", resourceCulture);
        }
    }
    
    public static string Res_ShowBasket {
        get {
            return ResourceManager.GetString("Res_ShowBasket", resourceCulture);
        }
    }
    
    public static string Res_ShowCancelOrder {
        get {
            return ResourceManager.GetString("Res_ShowCancelOrder", resourceCulture);
        }
    }
    
    public static string Res_ShowCatsAccount {
        get {
            return ResourceManager.GetString("Res_ShowCatsAccount", resourceCulture);
        }
    }
    
    public static string Res_ShowCorrtype {
        get {
            return ResourceManager.GetString("Res_ShowCorrtype", resourceCulture);
        }
    }
    
    public static string Res_ShowDelegateParameters {
        get {
            return ResourceManager.GetString("Res_ShowDelegateParameters", resourceCulture);
        }
    }
    
    public static string Res_ShowEnableTime {
        get {
            return ResourceManager.GetString("Res_ShowEnableTime", resourceCulture);
        }
    }
    
    public static string Res_ShowExectuedOrder {
        get {
            return ResourceManager.GetString("Res_ShowExectuedOrder", resourceCulture);
        }
    }
    
    public static string Res_ShowHideMonitorList {
        get {
            return ResourceManager.GetString("Res_ShowHideMonitorList", resourceCulture);
        }
    }
    
    public static string Res_ShowHideTheInstancesWhichIsNotLaunchedByThisPC {
        get {
            return ResourceManager.GetString("Res_ShowHideTheInstancesWhichIsNotLaunchedByThisPC", resourceCulture);
        }
    }
    
    public static string Res_ShowInstancesOfNonLocalComputerStartup {
        get {
            return ResourceManager.GetString("Res_ShowInstancesOfNonLocalComputerStartup", resourceCulture);
        }
    }
    
    public static string Res_ShowList {
        get {
            return ResourceManager.GetString("Res_ShowList", resourceCulture);
        }
    }
    
    public static string Res_ShowOnlyInvalidLines {
        get {
            return ResourceManager.GetString("Res_ShowOnlyInvalidLines", resourceCulture);
        }
    }
    
    public static string Res_ShowOnlyRevocableDelegation {
        get {
            return ResourceManager.GetString("Res_ShowOnlyRevocableDelegation", resourceCulture);
        }
    }
    
    public static string Res_ShowPositionHolding {
        get {
            return ResourceManager.GetString("Res_ShowPositionHolding", resourceCulture);
        }
    }
    
    public static string Res_ShowSetting {
        get {
            return ResourceManager.GetString("Res_ShowSetting", resourceCulture);
        }
    }
    
    public static string Res_ShowStrategyName {
        get {
            return ResourceManager.GetString("Res_ShowStrategyName", resourceCulture);
        }
    }
    
    public static string Res_ShowTheStockGainLoss {
        get {
            return ResourceManager.GetString("Res_ShowTheStockGainLoss", resourceCulture);
        }
    }
    
    public static string Res_ShowTheStockGainProfit {
        get {
            return ResourceManager.GetString("Res_ShowTheStockGainProfit", resourceCulture);
        }
    }
    
    public static string Res_ShowTheStockNotExectued {
        get {
            return ResourceManager.GetString("Res_ShowTheStockNotExectued", resourceCulture);
        }
    }
    
    public static string Res_ShowWorkingOrder {
        get {
            return ResourceManager.GetString("Res_ShowWorkingOrder", resourceCulture);
        }
    }
    
    public static string Res_SHSEofMainlandHKStockConnect {
        get {
            return ResourceManager.GetString("Res_SHSEofMainlandHKStockConnect", resourceCulture);
        }
    }
    
    public static string Res_SHStockEffectiveDeclarationPriceRangeTip {
        get {
            return ResourceManager.GetString("Res_SHStockEffectiveDeclarationPriceRangeTip", resourceCulture);
        }
    }
    
    public static string Res_SilverPaymentFunds {
        get {
            return ResourceManager.GetString("Res_SilverPaymentFunds", resourceCulture);
        }
    }
    
    public static string Res_SimilarityTips {
        get {
            return ResourceManager.GetString("Res_SimilarityTips", resourceCulture);
        }
    }
    
    public static string Res_SimulatedStock {
        get {
            return ResourceManager.GetString("Res_SimulatedStock", resourceCulture);
        }
    }
    
    public static string Res_SimulationOptions {
        get {
            return ResourceManager.GetString("Res_SimulationOptions", resourceCulture);
        }
    }
    
    public static string Res_SinceNoDefaultParametersAreSetTheAutoScanFunctionWillNotBe {
        get {
            return ResourceManager.GetString("Res_SinceNoDefaultParametersAreSetTheAutoScanFunctionWillNotBe", resourceCulture);
        }
    }
    
    public static string Res_Singapore {
        get {
            return ResourceManager.GetString("Res_Singapore", resourceCulture);
        }
    }
    
    public static string Res_SingaporeDollar {
        get {
            return ResourceManager.GetString("Res_SingaporeDollar", resourceCulture);
        }
    }
    
    public static string Res_SingaporeExchange {
        get {
            return ResourceManager.GetString("Res_SingaporeExchange", resourceCulture);
        }
    }
    
    public static string Res_SingaporeShares {
        get {
            return ResourceManager.GetString("Res_SingaporeShares", resourceCulture);
        }
    }
    
    public static string Res_Single {
        get {
            return ResourceManager.GetString("Res_Single", resourceCulture);
        }
    }
    
    public static string Res_SingleAccount {
        get {
            return ResourceManager.GetString("Res_SingleAccount", resourceCulture);
        }
    }
    
    public static string Res_SingleAccountBasedOnTargetHoldingRatio {
        get {
            return ResourceManager.GetString("Res_SingleAccountBasedOnTargetHoldingRatio", resourceCulture);
        }
    }
}
