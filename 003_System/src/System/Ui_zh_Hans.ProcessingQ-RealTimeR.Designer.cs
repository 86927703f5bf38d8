namespace System {
    public partial class Ui_zh_Hans {
        public static string Res_ProcessingQuantity {
            get {
                return ResourceManager.GetString("Res_ProcessingQuantity", resourceCulture);
            }
        }
        
        public static string Res_ProcessingResultFile {
            get {
                return ResourceManager.GetString("Res_ProcessingResultFile", resourceCulture);
            }
        }
        
        public static string Res_ProcessingTimeoutIgnored {
            get {
                return ResourceManager.GetString("Res_ProcessingTimeoutIgnored", resourceCulture);
            }
        }
        
        public static string Res_ProcessResult {
            get {
                return ResourceManager.GetString("Res_ProcessResult", resourceCulture);
            }
        }
        
        public static string Res_Processstate {
            get {
                return ResourceManager.GetString("Res_Processstate", resourceCulture);
            }
        }
        
        public static string Res_ProcessStatus {
            get {
                return ResourceManager.GetString("Res_ProcessStatus", resourceCulture);
            }
        }
        
        public static string Res_ProductCode {
            get {
                return ResourceManager.GetString("Res_ProductCode", resourceCulture);
            }
        }
        
        public static string Res_ProductCodeDoesNotExist {
            get {
                return ResourceManager.GetString("Res_ProductCodeDoesNotExist", resourceCulture);
            }
        }
        
        public static string Res_ProductCodeTableAddOn {
            get {
                return ResourceManager.GetString("Res_ProductCodeTableAddOn", resourceCulture);
            }
        }
        
        public static string Res_ProductListIsEmpty {
            get {
                return ResourceManager.GetString("Res_ProductListIsEmpty", resourceCulture);
            }
        }
        
        public static string Res_ProductManager {
            get {
                return ResourceManager.GetString("Res_ProductManager", resourceCulture);
            }
        }
        
        public static string Res_ProductName {
            get {
                return ResourceManager.GetString("Res_ProductName", resourceCulture);
            }
        }
        
        public static string Res_Products {
            get {
                return ResourceManager.GetString("Res_Products", resourceCulture);
            }
        }
        
        public static string Res_ProductsIManage {
            get {
                return ResourceManager.GetString("Res_ProductsIManage", resourceCulture);
            }
        }
        
        public static string Res_ProductsWithoutDesignatedInvestmentAdviser {
            get {
                return ResourceManager.GetString("Res_ProductsWithoutDesignatedInvestmentAdviser", resourceCulture);
            }
        }
        
        public static string Res_ProductType {
            get {
                return ResourceManager.GetString("Res_ProductType", resourceCulture);
            }
        }
        
        public static string Res_Profit {
            get {
                return ResourceManager.GetString("Res_Profit", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLoss {
            get {
                return ResourceManager.GetString("Res_ProfitAndLoss", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossAmount {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossAmount", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossAmounts {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossAmounts", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossAmountStatistics {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossAmountStatistics", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossOfFinancingContracts {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossOfFinancingContracts", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossOfOverallPosition {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossOfOverallPosition", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossOfSecuritiesLendingContracts {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossOfSecuritiesLendingContracts", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossOfTheDay {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossOfTheDay", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossOfTheDay_DangRiYingKui {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossOfTheDay_DangRiYingKui", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossPL {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossPL", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossPLOfClosingPosition {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossPLOfClosingPosition", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossPLOfCurrentPosition {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossPLOfCurrentPosition", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossRatio {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossRatio", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossRatio_YingKuiBiLu {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossRatio_YingKuiBiLu", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossRatioProfitAndLossAmountOpeningMarketValue {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossRatioProfitAndLossAmountOpeningMarketValue", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossRatios {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossRatios", resourceCulture);
            }
        }
        
        public static string Res_ProfitAndLossToStockAssetRatio {
            get {
                return ResourceManager.GetString("Res_ProfitAndLossToStockAssetRatio", resourceCulture);
            }
        }
        
        public static string Res_ProfitMonitoringList {
            get {
                return ResourceManager.GetString("Res_ProfitMonitoringList", resourceCulture);
            }
        }
        
        public static string Res_ProfitStopCondition1 {
            get {
                return ResourceManager.GetString("Res_ProfitStopCondition1", resourceCulture);
            }
        }
        
        public static string Res_ProfitStopCondition2 {
            get {
                return ResourceManager.GetString("Res_ProfitStopCondition2", resourceCulture);
            }
        }
        
        public static string Res_ProfitStopRatio {
            get {
                return ResourceManager.GetString("Res_ProfitStopRatio", resourceCulture);
            }
        }
        
        public static string Res_ProfitStopRatio_ZhiYingBiLi {
            get {
                return ResourceManager.GetString("Res_ProfitStopRatio_ZhiYingBiLi", resourceCulture);
            }
        }
        
        public static string Res_ProhibitionOfCancellationTime {
            get {
                return ResourceManager.GetString("Res_ProhibitionOfCancellationTime", resourceCulture);
            }
        }
        
        public static string Res_PromptLine {
            get {
                return ResourceManager.GetString("Res_PromptLine", resourceCulture);
            }
        }
        
        public static string Res_Proportion {
            get {
                return ResourceManager.GetString("Res_Proportion", resourceCulture);
            }
        }
        
        public static string Res_ProportionalPosition {
            get {
                return ResourceManager.GetString("Res_ProportionalPosition", resourceCulture);
            }
        }
        
        public static string Res_ProportionalThreshold {
            get {
                return ResourceManager.GetString("Res_ProportionalThreshold", resourceCulture);
            }
        }
        
        public static string Res_ProportionalTradingAlgorithm {
            get {
                return ResourceManager.GetString("Res_ProportionalTradingAlgorithm", resourceCulture);
            }
        }
        
        public static string Res_ProportionOfConstituentStocks {
            get {
                return ResourceManager.GetString("Res_ProportionOfConstituentStocks", resourceCulture);
            }
        }
        
        public static string Res_ProportionOfFundsUsed_Percentage {
            get {
                return ResourceManager.GetString("Res_ProportionOfFundsUsed_Percentage", resourceCulture);
            }
        }
        
        public static string Res_ProportionOfSingleAsset {
            get {
                return ResourceManager.GetString("Res_ProportionOfSingleAsset", resourceCulture);
            }
        }
        
        public static string Res_ProportionOfSingleCommissionUpperLimit {
            get {
                return ResourceManager.GetString("Res_ProportionOfSingleCommissionUpperLimit", resourceCulture);
            }
        }
        
        public static string Res_ProportionOfStockMarketValueToNetAssetsOfStockAccount {
            get {
                return ResourceManager.GetString("Res_ProportionOfStockMarketValueToNetAssetsOfStockAccount", resourceCulture);
            }
        }
        
        public static string Res_ProportionOfTotalAssets {
            get {
                return ResourceManager.GetString("Res_ProportionOfTotalAssets", resourceCulture);
            }
        }
        
        public static string Res_ProportionOfTotalLoss {
            get {
                return ResourceManager.GetString("Res_ProportionOfTotalLoss", resourceCulture);
            }
        }
        
        public static string Res_ProtectionLimitPrice {
            get {
                return ResourceManager.GetString("Res_ProtectionLimitPrice", resourceCulture);
            }
        }
        
        public static string Res_ProtectionMechanism {
            get {
                return ResourceManager.GetString("Res_ProtectionMechanism", resourceCulture);
            }
        }
        
        public static string Res_PublicLendingRatePercentage {
            get {
                return ResourceManager.GetString("Res_PublicLendingRatePercentage", resourceCulture);
            }
        }
        
        public static string Res_PublicLendingRateText {
            get {
                return ResourceManager.GetString("Res_PublicLendingRateText", resourceCulture);
            }
        }
        
        public static string Res_PullbackSellAmplitude {
            get {
                return ResourceManager.GetString("Res_PullbackSellAmplitude", resourceCulture);
            }
        }
        
        public static string Res_PullbackSellSpread {
            get {
                return ResourceManager.GetString("Res_PullbackSellSpread", resourceCulture);
            }
        }
        
        public static string Res_Purchase {
            get {
                return ResourceManager.GetString("Res_Purchase", resourceCulture);
            }
        }
        
        public static string Res_Purchase10000 {
            get {
                return ResourceManager.GetString("Res_Purchase10000", resourceCulture);
            }
        }
        
        public static string Res_PurchaseAmount_MaiRuJinE {
            get {
                return ResourceManager.GetString("Res_PurchaseAmount_MaiRuJinE", resourceCulture);
            }
        }
        
        public static string Res_PurchaseAmount10000Yuan {
            get {
                return ResourceManager.GetString("Res_PurchaseAmount10000Yuan", resourceCulture);
            }
        }
        
        public static string Res_PurchaseAmountIsInvalid_Format {
            get {
                return ResourceManager.GetString("Res_PurchaseAmountIsInvalid_Format", resourceCulture);
            }
        }
        
        public static string Res_PurchaseAndRedemptionStatusOfTheFundOnTheSameDay {
            get {
                return ResourceManager.GetString("Res_PurchaseAndRedemptionStatusOfTheFundOnTheSameDay", resourceCulture);
            }
        }
        
        public static string Res_PurchaseAutomaticReturn {
            get {
                return ResourceManager.GetString("Res_PurchaseAutomaticReturn", resourceCulture);
            }
        }
        
        public static string Res_PurchaseCategory {
            get {
                return ResourceManager.GetString("Res_PurchaseCategory", resourceCulture);
            }
        }
        
        public static string Res_PurchaseCommissionDesc {
            get {
                return ResourceManager.GetString("Res_PurchaseCommissionDesc", resourceCulture);
            }
        }
        
        public static string Res_PurchaseConditions {
            get {
                return ResourceManager.GetString("Res_PurchaseConditions", resourceCulture);
            }
        }
        
        public static string Res_PurchaseOfSealingPlate {
            get {
                return ResourceManager.GetString("Res_PurchaseOfSealingPlate", resourceCulture);
            }
        }
        
        public static string Res_PurchaseOrderReplenishmentPrice {
            get {
                return ResourceManager.GetString("Res_PurchaseOrderReplenishmentPrice", resourceCulture);
            }
        }
        
        public static string Res_PurchasePrice_MaiRuJiaGe {
            get {
                return ResourceManager.GetString("Res_PurchasePrice_MaiRuJiaGe", resourceCulture);
            }
        }
        
        public static string Res_PurchaseProgress {
            get {
                return ResourceManager.GetString("Res_PurchaseProgress", resourceCulture);
            }
        }
        
        public static string Res_PurchaseProgressOfETF {
            get {
                return ResourceManager.GetString("Res_PurchaseProgressOfETF", resourceCulture);
            }
        }
        
        public static string Res_PurchaseQuantity {
            get {
                return ResourceManager.GetString("Res_PurchaseQuantity", resourceCulture);
            }
        }
        
        public static string Res_PurchaseQuantityAveragePrice {
            get {
                return ResourceManager.GetString("Res_PurchaseQuantityAveragePrice", resourceCulture);
            }
        }
        
        public static string Res_PurchaseQuantityShouldBeGreaterThan0And {
            get {
                return ResourceManager.GetString("Res_PurchaseQuantityShouldBeGreaterThan0And", resourceCulture);
            }
        }
        
        public static string Res_PurchaseTaxDesc {
            get {
                return ResourceManager.GetString("Res_PurchaseTaxDesc", resourceCulture);
            }
        }
        
        public static string Res_PurchaseTurnover {
            get {
                return ResourceManager.GetString("Res_PurchaseTurnover", resourceCulture);
            }
        }
        
        public static string Res_PurchaseVolumeCostPrice {
            get {
                return ResourceManager.GetString("Res_PurchaseVolumeCostPrice", resourceCulture);
            }
        }
        
        public static string Res_Put {
            get {
                return ResourceManager.GetString("Res_Put", resourceCulture);
            }
        }
        
        public static string Res_PutAccount {
            get {
                return ResourceManager.GetString("Res_PutAccount", resourceCulture);
            }
        }
        
        public static string Res_PutCode {
            get {
                return ResourceManager.GetString("Res_PutCode", resourceCulture);
            }
        }
        
        public static string Res_PutItAway {
            get {
                return ResourceManager.GetString("Res_PutItAway", resourceCulture);
            }
        }
        
        public static string Res_PutOptionExercisePriceShouldBeHigherThanCallOption {
            get {
                return ResourceManager.GetString("Res_PutOptionExercisePriceShouldBeHigherThanCallOption", resourceCulture);
            }
        }
        
        public static string Res_PutTargetQuantitiy {
            get {
                return ResourceManager.GetString("Res_PutTargetQuantitiy", resourceCulture);
            }
        }
        
        public static string Res_PutTheOrderInAdvanceToWaitForTheTransactionWhichWillMakeThe {
            get {
                return ResourceManager.GetString("Res_PutTheOrderInAdvanceToWaitForTheTransactionWhichWillMakeThe", resourceCulture);
            }
        }
        
        public static string Res_PutUnderlying {
            get {
                return ResourceManager.GetString("Res_PutUnderlying", resourceCulture);
            }
        }
        
        public static string Res_PutUpSaleOrderInAdvance {
            get {
                return ResourceManager.GetString("Res_PutUpSaleOrderInAdvance", resourceCulture);
            }
        }
        
        public static string Res_PutVolume {
            get {
                return ResourceManager.GetString("Res_PutVolume", resourceCulture);
            }
        }
        
        public static string Res_QiangPing {
            get {
                return ResourceManager.GetString("Res_QiangPing", resourceCulture);
            }
        }
        
        public static string Res_QiangpingBuy {
            get {
                return ResourceManager.GetString("Res_QiangpingBuy", resourceCulture);
            }
        }
        
        public static string Res_QMOCAlgo {
            get {
                return ResourceManager.GetString("Res_QMOCAlgo", resourceCulture);
            }
        }
        
        public static string Res_QNDDTrade {
            get {
                return ResourceManager.GetString("Res_QNDDTrade", resourceCulture);
            }
        }
        
        public static string Res_QNDT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                return ResourceManager.GetString("Res_QNDT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }
        
        public static string Res_QuanitityOfSingleOrder {
            get {
                return ResourceManager.GetString("Res_QuanitityOfSingleOrder", resourceCulture);
            }
        }
        
        public static string Res_QuanitityOfSingleOrder_DanCiShuLiang {
            get {
                return ResourceManager.GetString("Res_QuanitityOfSingleOrder_DanCiShuLiang", resourceCulture);
            }
        }
        
        public static string Res_QuanitiyCanBeSubscribed {
            get {
                return ResourceManager.GetString("Res_QuanitiyCanBeSubscribed", resourceCulture);
            }
        }
        
        public static string Res_QuanitiyOfBasketSubscribed {
            get {
                return ResourceManager.GetString("Res_QuanitiyOfBasketSubscribed", resourceCulture);
            }
        }
        
        public static string Res_QuanitiyOfBasketToBeSubscribed {
            get {
                return ResourceManager.GetString("Res_QuanitiyOfBasketToBeSubscribed", resourceCulture);
            }
        }
        
        public static string Res_QuanitiyOfOpeningPosition {
            get {
                return ResourceManager.GetString("Res_QuanitiyOfOpeningPosition", resourceCulture);
            }
        }
        
        public static string Res_QuanitiyOfSharesCanBeReturned {
            get {
                return ResourceManager.GetString("Res_QuanitiyOfSharesCanBeReturned", resourceCulture);
            }
        }
        
        public static string Res_QuanitiyOfSharesToBeReturned {
            get {
                return ResourceManager.GetString("Res_QuanitiyOfSharesToBeReturned", resourceCulture);
            }
        }
        
        public static string Res_QuantitiyShouldBeMultipleOf100 {
            get {
                return ResourceManager.GetString("Res_QuantitiyShouldBeMultipleOf100", resourceCulture);
            }
        }
        
        public static string Res_Quantity {
            get {
                return ResourceManager.GetString("Res_Quantity", resourceCulture);
            }
        }
        
        public static string Res_QuantityCanBeUsedForStockBorrowing {
            get {
                return ResourceManager.GetString("Res_QuantityCanBeUsedForStockBorrowing", resourceCulture);
            }
        }
        
        public static string Res_QuantityCannotBeEmptyOrLessThan0 {
            get {
                return ResourceManager.GetString("Res_QuantityCannotBeEmptyOrLessThan0", resourceCulture);
            }
        }
        
        public static string Res_QuantityCompleted {
            get {
                return ResourceManager.GetString("Res_QuantityCompleted", resourceCulture);
            }
        }
        
        public static string Res_QuantityInTransit {
            get {
                return ResourceManager.GetString("Res_QuantityInTransit", resourceCulture);
            }
        }
        
        public static string Res_QuantityIsNotAvalidValue {
            get {
                return ResourceManager.GetString("Res_QuantityIsNotAvalidValue", resourceCulture);
            }
        }
        
        public static string Res_QuantityLowerLimit {
            get {
                return ResourceManager.GetString("Res_QuantityLowerLimit", resourceCulture);
            }
        }
        
        public static string Res_QuantityMaxLimit {
            get {
                return ResourceManager.GetString("Res_QuantityMaxLimit", resourceCulture);
            }
        }
        
        public static string Res_QuantityMustBeGreaterThat0 {
            get {
                return ResourceManager.GetString("Res_QuantityMustBeGreaterThat0", resourceCulture);
            }
        }
        
        public static string Res_QuantityNotReturned {
            get {
                return ResourceManager.GetString("Res_QuantityNotReturned", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfBuyOrder {
            get {
                return ResourceManager.GetString("Res_QuantityOfBuyOrder", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfBuySide {
            get {
                return ResourceManager.GetString("Res_QuantityOfBuySide", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfBuyWorkingOrder {
            get {
                return ResourceManager.GetString("Res_QuantityOfBuyWorkingOrder", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfCancellation {
            get {
                return ResourceManager.GetString("Res_QuantityOfCancellation", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfCurrentPositionHolding {
            get {
                return ResourceManager.GetString("Res_QuantityOfCurrentPositionHolding", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfETFRedemption {
            get {
                return ResourceManager.GetString("Res_QuantityOfETFRedemption", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfExecutionGrandTotal {
            get {
                return ResourceManager.GetString("Res_QuantityOfExecutionGrandTotal", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfInstructionInInstrucitonFile {
            get {
                return ResourceManager.GetString("Res_QuantityOfInstructionInInstrucitonFile", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfOutstandingPosition {
            get {
                return ResourceManager.GetString("Res_QuantityOfOutstandingPosition", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfPortfolioPosition {
            get {
                return ResourceManager.GetString("Res_QuantityOfPortfolioPosition", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfPositionRolloverEachTime {
            get {
                return ResourceManager.GetString("Res_QuantityOfPositionRolloverEachTime", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfSecuritiesAvailableForFinancing {
            get {
                return ResourceManager.GetString("Res_QuantityOfSecuritiesAvailableForFinancing", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfSellOrder {
            get {
                return ResourceManager.GetString("Res_QuantityOfSellOrder", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfSellSide {
            get {
                return ResourceManager.GetString("Res_QuantityOfSellSide", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfSellWorkingOrder {
            get {
                return ResourceManager.GetString("Res_QuantityOfSellWorkingOrder", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfSingleOrder {
            get {
                return ResourceManager.GetString("Res_QuantityOfSingleOrder", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfSingleOrderShouldBeGreaterThan0MeanwhileEqualOrLess {
            get {
                return ResourceManager.GetString("Res_QuantityOfSingleOrderShouldBeGreaterThan0MeanwhileEqualOrLess", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfTriggeredFXFuturesHedgingTrade {
            get {
                return ResourceManager.GetString("Res_QuantityOfTriggeredFXFuturesHedgingTrade", resourceCulture);
            }
        }
        
        public static string Res_QuantityOfTriggeredIndexFuturesHedgingTrade {
            get {
                return ResourceManager.GetString("Res_QuantityOfTriggeredIndexFuturesHedgingTrade", resourceCulture);
            }
        }
        
        public static string Res_QuantityRatio {
            get {
                return ResourceManager.GetString("Res_QuantityRatio", resourceCulture);
            }
        }
        
        public static string Res_QuantitySec {
            get {
                return ResourceManager.GetString("Res_QuantitySec", resourceCulture);
            }
        }
        
        public static string Res_QuantitySharesDesc {
            get {
                return ResourceManager.GetString("Res_QuantitySharesDesc", resourceCulture);
            }
        }
        
        public static string Res_QuantitySold {
            get {
                return ResourceManager.GetString("Res_QuantitySold", resourceCulture);
            }
        }
        
        public static string Res_QuantitySoldCostPrice {
            get {
                return ResourceManager.GetString("Res_QuantitySoldCostPrice", resourceCulture);
            }
        }
        
        public static string Res_QuantityStrategy {
            get {
                return ResourceManager.GetString("Res_QuantityStrategy", resourceCulture);
            }
        }
        
        public static string Res_QuantityToBeAllocated {
            get {
                return ResourceManager.GetString("Res_QuantityToBeAllocated", resourceCulture);
            }
        }
        
        public static string Res_QuantityTop10 {
            get {
                return ResourceManager.GetString("Res_QuantityTop10", resourceCulture);
            }
        }
        
        public static string Res_QuantityTransferredIn {
            get {
                return ResourceManager.GetString("Res_QuantityTransferredIn", resourceCulture);
            }
        }
        
        public static string Res_QuantityTransferredOut {
            get {
                return ResourceManager.GetString("Res_QuantityTransferredOut", resourceCulture);
            }
        }
        
        public static string Res_QueryAndSetUpAccountRiskControl {
            get {
                return ResourceManager.GetString("Res_QueryAndSetUpAccountRiskControl", resourceCulture);
            }
        }
        
        public static string Res_QueryCategory {
            get {
                return ResourceManager.GetString("Res_QueryCategory", resourceCulture);
            }
        }
        
        public static string Res_QueryContractRateError {
            get {
                return ResourceManager.GetString("Res_QueryContractRateError", resourceCulture);
            }
        }
        
        public static string Res_QueryDelegationFailed {
            get {
                return ResourceManager.GetString("Res_QueryDelegationFailed", resourceCulture);
            }
        }
        
        public static string Res_Querying {
            get {
                return ResourceManager.GetString("Res_Querying", resourceCulture);
            }
        }
        
        public static string Res_QueryIntervalCanTBeGreaterThan31Days {
            get {
                return ResourceManager.GetString("Res_QueryIntervalCanTBeGreaterThan31Days", resourceCulture);
            }
        }
        
        public static string Res_QueryIsInProgressPleaseCancelTheOrderLater {
            get {
                return ResourceManager.GetString("Res_QueryIsInProgressPleaseCancelTheOrderLater", resourceCulture);
            }
        }
        
        public static string Res_QueryNodeTransactionDataBeforeSwitching {
            get {
                return ResourceManager.GetString("Res_QueryNodeTransactionDataBeforeSwitching", resourceCulture);
            }
        }
        
        public static string Res_QueryNotAllowedInCurrentState {
            get {
                return ResourceManager.GetString("Res_QueryNotAllowedInCurrentState", resourceCulture);
            }
        }
        
        public static string Res_Question1 {
            get {
                return ResourceManager.GetString("Res_Question1", resourceCulture);
            }
        }
        
        public static string Res_Question2 {
            get {
                return ResourceManager.GetString("Res_Question2", resourceCulture);
            }
        }
        
        public static string Res_Question3 {
            get {
                return ResourceManager.GetString("Res_Question3", resourceCulture);
            }
        }
        
        public static string Res_QuickTrade {
            get {
                return ResourceManager.GetString("Res_QuickTrade", resourceCulture);
            }
        }
        
        public static string Res_QuickTradeFundTransfer {
            get {
                return ResourceManager.GetString("Res_QuickTradeFundTransfer", resourceCulture);
            }
        }
        
        public static string Res_QuickTradePositionTransfer {
            get {
                return ResourceManager.GetString("Res_QuickTradePositionTransfer", resourceCulture);
            }
        }
        
        public static string Res_QuickVersionApplyForSecurities {
            get {
                return ResourceManager.GetString("Res_QuickVersionApplyForSecurities", resourceCulture);
            }
        }
        
        public static string Res_QuickVersionTransfer {
            get {
                return ResourceManager.GetString("Res_QuickVersionTransfer", resourceCulture);
            }
        }
        
        public static string Res_Quit {
            get {
                return ResourceManager.GetString("Res_Quit", resourceCulture);
            }
        }
        
        public static string Res_QunaityCanBeUsedForETF {
            get {
                return ResourceManager.GetString("Res_QunaityCanBeUsedForETF", resourceCulture);
            }
        }
        
        public static string Res_Quotaadjustmentapplicationenquiry {
            get {
                return ResourceManager.GetString("Res_Quotaadjustmentapplicationenquiry", resourceCulture);
            }
        }
        
        public static string Res_QuotaApplication {
            get {
                return ResourceManager.GetString("Res_QuotaApplication", resourceCulture);
            }
        }
        
        public static string Res_QuotaApplicationInquiry {
            get {
                return ResourceManager.GetString("Res_QuotaApplicationInquiry", resourceCulture);
            }
        }
        
        public static string Res_QuotaLimit {
            get {
                return ResourceManager.GetString("Res_QuotaLimit", resourceCulture);
            }
        }
        
        public static string Res_QuotaQuantity {
            get {
                return ResourceManager.GetString("Res_QuotaQuantity", resourceCulture);
            }
        }
        
        public static string Res_QuotaSubmitFailTips {
            get {
                return ResourceManager.GetString("Res_QuotaSubmitFailTips", resourceCulture);
            }
        }
        
        public static string Res_QuotaSubmitTips {
            get {
                return ResourceManager.GetString("Res_QuotaSubmitTips", resourceCulture);
            }
        }
        
        public static string Res_Quotation {
            get {
                return ResourceManager.GetString("Res_Quotation", resourceCulture);
            }
        }
        
        public static string Res_QuotationManagement {
            get {
                return ResourceManager.GetString("Res_QuotationManagement", resourceCulture);
            }
        }
        
        public static string Res_QuotationRate {
            get {
                return ResourceManager.GetString("Res_QuotationRate", resourceCulture);
            }
        }
        
        public static string Res_QuotationServerConnectionFailure {
            get {
                return ResourceManager.GetString("Res_QuotationServerConnectionFailure", resourceCulture);
            }
        }
        
        public static string Res_QuotationServerConnectionInterrupted {
            get {
                return ResourceManager.GetString("Res_QuotationServerConnectionInterrupted", resourceCulture);
            }
        }
        
        public static string Res_QuotationsType {
            get {
                return ResourceManager.GetString("Res_QuotationsType", resourceCulture);
            }
        }
        
        public static string Res_QuotedPrice {
            get {
                return ResourceManager.GetString("Res_QuotedPrice", resourceCulture);
            }
        }
        
        public static string Res_QutationDataFormating_Ellipsis {
            get {
                return ResourceManager.GetString("Res_QutationDataFormating_Ellipsis", resourceCulture);
            }
        }
        
        public static string Res_RandomInterval {
            get {
                return ResourceManager.GetString("Res_RandomInterval", resourceCulture);
            }
        }
        
        public static string Res_RangeOfPurchasableScale {
            get {
                return ResourceManager.GetString("Res_RangeOfPurchasableScale", resourceCulture);
            }
        }
        
        public static string Res_RangeOfWarehouseSizeThatCanBeAdded {
            get {
                return ResourceManager.GetString("Res_RangeOfWarehouseSizeThatCanBeAdded", resourceCulture);
            }
        }
        
        public static string Res_RangeUpDown_Percentage {
            get {
                return ResourceManager.GetString("Res_RangeUpDown_Percentage", resourceCulture);
            }
        }
        
        public static string Res_Rate {
            get {
                return ResourceManager.GetString("Res_Rate", resourceCulture);
            }
        }
        
        public static string Res_RateType {
            get {
                return ResourceManager.GetString("Res_RateType", resourceCulture);
            }
        }
        
        public static string Res_RatioOfFundUsingShouldBeGreaterThan0AndLessThan100 {
            get {
                return ResourceManager.GetString("Res_RatioOfFundUsingShouldBeGreaterThan0AndLessThan100", resourceCulture);
            }
        }
        
        public static string Res_RccWarnTips {
            get {
                return ResourceManager.GetString("Res_RccWarnTips", resourceCulture);
            }
        }
        
        public static string Res_RccWarnTips1 {
            get {
                return ResourceManager.GetString("Res_RccWarnTips1", resourceCulture);
            }
        }
        
        public static string Res_ReadyToAdjust {
            get {
                return ResourceManager.GetString("Res_ReadyToAdjust", resourceCulture);
            }
        }
        
        public static string Res_ReadyToClose {
            get {
                return ResourceManager.GetString("Res_ReadyToClose", resourceCulture);
            }
        }
        
        public static string Res_RealizedProfitAndLoss {
            get {
                return ResourceManager.GetString("Res_RealizedProfitAndLoss", resourceCulture);
            }
        }
        
        public static string Res_RealTimeMargin {
            get {
                return ResourceManager.GetString("Res_RealTimeMargin", resourceCulture);
            }
        }
        
        public static string Res_RealTimeRedemptionPercentage {
            get {
                return ResourceManager.GetString("Res_RealTimeRedemptionPercentage", resourceCulture);
            }
        }
        
        public static string Res_RealTimeRedemptionQuantity {
            get {
                return ResourceManager.GetString("Res_RealTimeRedemptionQuantity", resourceCulture);
            }
        }
        
        public static string Res_RealTimeRiskLevel {
            get {
                return ResourceManager.GetString("Res_RealTimeRiskLevel", resourceCulture);
            }
        }
    }
}
