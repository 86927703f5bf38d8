namespace System {
    public partial class Ui_zh_Hans {
        
        public static string Res_MaximumDeviationOfFuturesSpot {
            get {
                return ResourceManager.GetString("Res_MaximumDeviationOfFuturesSpot", resourceCulture);
            }
        }
        
        public static string Res_MaximumExposureQuantity {
            get {
                return ResourceManager.GetString("Res_MaximumExposureQuantity", resourceCulture);
            }
        }
        
        public static string Res_MaximumFinancingAmount {
            get {
                return ResourceManager.GetString("Res_MaximumFinancingAmount", resourceCulture);
            }
        }
        
        public static string Res_MaximumLossAmount {
            get {
                return ResourceManager.GetString("Res_MaximumLossAmount", resourceCulture);
            }
        }
        
        public static string Res_MaximumLossAmountMustBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_MaximumLossAmountMustBeGreaterThan0", resourceCulture);
            }
        }
        
        public static string Res_MaximumMarketParticipationRateVolumeRatio0MeansUnlimitedThe {
            get {
                return ResourceManager.GetString("Res_MaximumMarketParticipationRateVolumeRatio0MeansUnlimitedThe", resourceCulture);
            }
        }
        
        public static string Res_MaximumNetBuying {
            get {
                return ResourceManager.GetString("Res_MaximumNetBuying", resourceCulture);
            }
        }
        
        public static string Res_MaximumNetSales {
            get {
                return ResourceManager.GetString("Res_MaximumNetSales", resourceCulture);
            }
        }
        
        public static string Res_MaximumNumberOfEntrustedSharesInASingleTransaction {
            get {
                return ResourceManager.GetString("Res_MaximumNumberOfEntrustedSharesInASingleTransaction", resourceCulture);
            }
        }
        
        public static string Res_MaximumNumberOfParticipatingBottomSilos {
            get {
                return ResourceManager.GetString("Res_MaximumNumberOfParticipatingBottomSilos", resourceCulture);
            }
        }
        
        public static string Res_MaximumNumberOfRejectionsPerBasket {
            get {
                return ResourceManager.GetString("Res_MaximumNumberOfRejectionsPerBasket", resourceCulture);
            }
        }
        
        public static string Res_Maximumnumberoftransfers {
            get {
                return ResourceManager.GetString("Res_Maximumnumberoftransfers", resourceCulture);
            }
        }
        
        public static string Res_MaximumOffsetQuantity {
            get {
                return ResourceManager.GetString("Res_MaximumOffsetQuantity", resourceCulture);
            }
        }
        
        public static string Res_MaximumOrderAmount {
            get {
                return ResourceManager.GetString("Res_MaximumOrderAmount", resourceCulture);
            }
        }
        
        public static string Res_MaximumParticipateRate {
            get {
                return ResourceManager.GetString("Res_MaximumParticipateRate", resourceCulture);
            }
        }
        
        public static string Res_MaximumParticipateRatePercentage {
            get {
                return ResourceManager.GetString("Res_MaximumParticipateRatePercentage", resourceCulture);
            }
        }
        
        public static string Res_MaximumPosition {
            get {
                return ResourceManager.GetString("Res_MaximumPosition", resourceCulture);
            }
        }
        
        public static string Res_MaximumPurchasable {
            get {
                return ResourceManager.GetString("Res_MaximumPurchasable", resourceCulture);
            }
        }
        
        public static string Res_MaximumPurchasingPower_ZuiDaGouMaiLi {
            get {
                return ResourceManager.GetString("Res_MaximumPurchasingPower_ZuiDaGouMaiLi", resourceCulture);
            }
        }
        
        public static string Res_MaximumQuantityAmtToSell {
            get {
                return ResourceManager.GetString("Res_MaximumQuantityAmtToSell", resourceCulture);
            }
        }
        
        public static string Res_MaximumQuantityNoEmpty {
            get {
                return ResourceManager.GetString("Res_MaximumQuantityNoEmpty", resourceCulture);
            }
        }
        
        public static string Res_MaximumQuantityOfOrder {
            get {
                return ResourceManager.GetString("Res_MaximumQuantityOfOrder", resourceCulture);
            }
        }
        
        public static string Res_MaximumQuantityToBuy {
            get {
                return ResourceManager.GetString("Res_MaximumQuantityToBuy", resourceCulture);
            }
        }
        
        public static string Res_MaximumQuantityToSell {
            get {
                return ResourceManager.GetString("Res_MaximumQuantityToSell", resourceCulture);
            }
        }
        
        public static string Res_MaximumSellingPosition {
            get {
                return ResourceManager.GetString("Res_MaximumSellingPosition", resourceCulture);
            }
        }
        
        public static string Res_MaximumSellQuantityImportTemplate {
            get {
                return ResourceManager.GetString("Res_MaximumSellQuantityImportTemplate", resourceCulture);
            }
        }
        
        public static string Res_Maximumsinglecommissionquantity {
            get {
                return ResourceManager.GetString("Res_Maximumsinglecommissionquantity", resourceCulture);
            }
        }
        
        public static string Res_MaximumSizeCanBuyReference {
            get {
                return ResourceManager.GetString("Res_MaximumSizeCanBuyReference", resourceCulture);
            }
        }
        
        public static string Res_MaximumSizeCanLendReference {
            get {
                return ResourceManager.GetString("Res_MaximumSizeCanLendReference", resourceCulture);
            }
        }
        
        public static string Res_MaximumSoldQuantityMustBeGreaterThanOrEqualTo0 {
            get {
                return ResourceManager.GetString("Res_MaximumSoldQuantityMustBeGreaterThanOrEqualTo0", resourceCulture);
            }
        }
        
        public static string Res_MaximumSplitOrderQuantity {
            get {
                return ResourceManager.GetString("Res_MaximumSplitOrderQuantity", resourceCulture);
            }
        }
        
        public static string Res_MaximumTargetVolumeCannTBeGreaterThan1Million {
            get {
                return ResourceManager.GetString("Res_MaximumTargetVolumeCannTBeGreaterThan1Million", resourceCulture);
            }
        }
        
        public static string Res_MaximumTradeNetting {
            get {
                return ResourceManager.GetString("Res_MaximumTradeNetting", resourceCulture);
            }
        }
        
        public static string Res_MaximumTradeQuantityOrAmount {
            get {
                return ResourceManager.GetString("Res_MaximumTradeQuantityOrAmount", resourceCulture);
            }
        }
        
        public static string Res_MaximumTransactionAmount {
            get {
                return ResourceManager.GetString("Res_MaximumTransactionAmount", resourceCulture);
            }
        }
        
        public static string Res_MaximumTransactionQuantity {
            get {
                return ResourceManager.GetString("Res_MaximumTransactionQuantity", resourceCulture);
            }
        }
        
        public static string Res_MaximumUnilateralPositions {
            get {
                return ResourceManager.GetString("Res_MaximumUnilateralPositions", resourceCulture);
            }
        }
        
        public static string Res_MaximumWithdrawal {
            get {
                return ResourceManager.GetString("Res_MaximumWithdrawal", resourceCulture);
            }
        }
        
        public static string Res_MaximumWithdrawalTimes {
            get {
                return ResourceManager.GetString("Res_MaximumWithdrawalTimes", resourceCulture);
            }
        }
        
        public static string Res_MaxQuantity {
            get {
                return ResourceManager.GetString("Res_MaxQuantity", resourceCulture);
            }
        }
        
        public static string Res_MaxTransferableFunds {
            get {
                return ResourceManager.GetString("Res_MaxTransferableFunds", resourceCulture);
            }
        }
        
        public static string Res_MChangeBalance {
            get {
                return ResourceManager.GetString("Res_MChangeBalance", resourceCulture);
            }
        }
        
        public static string Res_MeanDeviationFromTarget {
            get {
                return ResourceManager.GetString("Res_MeanDeviationFromTarget", resourceCulture);
            }
        }
        
        public static string Res_Mechanics {
            get {
                return ResourceManager.GetString("Res_Mechanics", resourceCulture);
            }
        }
        
        public static string Res_MedianPrice {
            get {
                return ResourceManager.GetString("Res_MedianPrice", resourceCulture);
            }
        }
        
        public static string Res_Merge {
            get {
                return ResourceManager.GetString("Res_Merge", resourceCulture);
            }
        }
        
        public static string Res_MergerArbitrage {
            get {
                return ResourceManager.GetString("Res_MergerArbitrage", resourceCulture);
            }
        }
        
        public static string Res_MessageNumber {
            get {
                return ResourceManager.GetString("Res_MessageNumber", resourceCulture);
            }
        }
        
        public static string Res_MessageType {
            get {
                return ResourceManager.GetString("Res_MessageType", resourceCulture);
            }
        }
        
        public static string Res_MFrozenBalance {
            get {
                return ResourceManager.GetString("Res_MFrozenBalance", resourceCulture);
            }
        }
        
        public static string Res_MFundAvl {
            get {
                return ResourceManager.GetString("Res_MFundAvl", resourceCulture);
            }
        }
        
        public static string Res_Million {
            get {
                return ResourceManager.GetString("Res_Million", resourceCulture);
            }
        }
        
        public static string Res_MillionSold {
            get {
                return ResourceManager.GetString("Res_MillionSold", resourceCulture);
            }
        }
        
        public static string Res_Millisecond {
            get {
                return ResourceManager.GetString("Res_Millisecond", resourceCulture);
            }
        }
        
        public static string Res_MimimumQuantity {
            get {
                return ResourceManager.GetString("Res_MimimumQuantity", resourceCulture);
            }
        }
        
        public static string Res_MimimumQuantityLot {
            get {
                return ResourceManager.GetString("Res_MimimumQuantityLot", resourceCulture);
            }
        }
        
        public static string Res_MimimumRiseIncrement {
            get {
                return ResourceManager.GetString("Res_MimimumRiseIncrement", resourceCulture);
            }
        }
        
        public static string Res_Minimumagreedperiod {
            get {
                return ResourceManager.GetString("Res_Minimumagreedperiod", resourceCulture);
            }
        }
        
        public static string Res_MinimumBiddingMargin {
            get {
                return ResourceManager.GetString("Res_MinimumBiddingMargin", resourceCulture);
            }
        }
        
        public static string Res_MinimumBiddingQuantity {
            get {
                return ResourceManager.GetString("Res_MinimumBiddingQuantity", resourceCulture);
            }
        }
        
        public static string Res_MinimumCommissionYuanDesc {
            get {
                return ResourceManager.GetString("Res_MinimumCommissionYuanDesc", resourceCulture);
            }
        }
        
        public static string Res_MinimumConfirmedAmount {
            get {
                return ResourceManager.GetString("Res_MinimumConfirmedAmount", resourceCulture);
            }
        }
        
        public static string Res_MinimumDeviation {
            get {
                return ResourceManager.GetString("Res_MinimumDeviation", resourceCulture);
            }
        }
        
        public static string Res_MinimumNumberOfCovers {
            get {
                return ResourceManager.GetString("Res_MinimumNumberOfCovers", resourceCulture);
            }
        }
        
        public static string Res_MinimumNumberOfSealedDocuments {
            get {
                return ResourceManager.GetString("Res_MinimumNumberOfSealedDocuments", resourceCulture);
            }
        }
        
        public static string Res_MinimumNumberOfSealedOrdersSold {
            get {
                return ResourceManager.GetString("Res_MinimumNumberOfSealedOrdersSold", resourceCulture);
            }
        }
        
        public static string Res_MinimumNumberOfSealedOrdersToSellForThePriceLimitTargetRecordThe {
            get {
                return ResourceManager.GetString("Res_MinimumNumberOfSealedOrdersToSellForThePriceLimitTargetRecordThe", resourceCulture);
            }
        }
        
        public static string Res_MinimumOrderAmount {
            get {
                return ResourceManager.GetString("Res_MinimumOrderAmount", resourceCulture);
            }
        }
        
        public static string Res_MinimumOrderInterval {
            get {
                return ResourceManager.GetString("Res_MinimumOrderInterval", resourceCulture);
            }
        }
        
        public static string Res_MinimumParticipateRate {
            get {
                return ResourceManager.GetString("Res_MinimumParticipateRate", resourceCulture);
            }
        }
        
        public static string Res_MinimumParticipateRatePercentage {
            get {
                return ResourceManager.GetString("Res_MinimumParticipateRatePercentage", resourceCulture);
            }
        }
        
        public static string Res_MinimumPriceChange {
            get {
                return ResourceManager.GetString("Res_MinimumPriceChange", resourceCulture);
            }
        }
        
        public static string Res_MinimumPurchaseAndRedemptionUnit {
            get {
                return ResourceManager.GetString("Res_MinimumPurchaseAndRedemptionUnit", resourceCulture);
            }
        }
        
        public static string Res_MinimumSalesOfSealedOrders {
            get {
                return ResourceManager.GetString("Res_MinimumSalesOfSealedOrders", resourceCulture);
            }
        }
        
        public static string Res_MinimumSecuritiesLendingPeriod {
            get {
                return ResourceManager.GetString("Res_MinimumSecuritiesLendingPeriod", resourceCulture);
            }
        }
        
        public static string Res_MinimumSingleTransaction {
            get {
                return ResourceManager.GetString("Res_MinimumSingleTransaction", resourceCulture);
            }
        }
        
        public static string Res_MinimumSingleTransactionVolume {
            get {
                return ResourceManager.GetString("Res_MinimumSingleTransactionVolume", resourceCulture);
            }
        }
        
        public static string Res_MinimumSize {
            get {
                return ResourceManager.GetString("Res_MinimumSize", resourceCulture);
            }
        }
        
        public static string Res_MinimumSize_ZuiXiaoLiang {
            get {
                return ResourceManager.GetString("Res_MinimumSize_ZuiXiaoLiang", resourceCulture);
            }
        }
        
        public static string Res_MinimumSizeOfSubscriptionRedemption {
            get {
                return ResourceManager.GetString("Res_MinimumSizeOfSubscriptionRedemption", resourceCulture);
            }
        }
        
        public static string Res_MinimunsplitamountTips {
            get {
                return ResourceManager.GetString("Res_MinimunsplitamountTips", resourceCulture);
            }
        }
        
        public static string Res_MInitBalance {
            get {
                return ResourceManager.GetString("Res_MInitBalance", resourceCulture);
            }
        }
        
        public static string Res_MinSize {
            get {
                return ResourceManager.GetString("Res_MinSize", resourceCulture);
            }
        }
        
        public static string Res_MinuteChart {
            get {
                return ResourceManager.GetString("Res_MinuteChart", resourceCulture);
            }
        }
        
        public static string Res_MinuteLineBacktesting {
            get {
                return ResourceManager.GetString("Res_MinuteLineBacktesting", resourceCulture);
            }
        }
        
        public static string Res_Minutes {
            get {
                return ResourceManager.GetString("Res_Minutes", resourceCulture);
            }
        }
        
        public static string Res_MissingRequiredParametersIncompleteInput {
            get {
                return ResourceManager.GetString("Res_MissingRequiredParametersIncompleteInput", resourceCulture);
            }
        }
        
        public static string Res_MMarketValue {
            get {
                return ResourceManager.GetString("Res_MMarketValue", resourceCulture);
            }
        }
        
        public static string Res_MOCAlgo {
            get {
                return ResourceManager.GetString("Res_MOCAlgo", resourceCulture);
            }
        }
        
        public static string Res_ModificationOfExtensionParameters {
            get {
                return ResourceManager.GetString("Res_ModificationOfExtensionParameters", resourceCulture);
            }
        }
        
        public static string Res_ModifyArbitrageParameters {
            get {
                return ResourceManager.GetString("Res_ModifyArbitrageParameters", resourceCulture);
            }
        }
        
        public static string Res_ModifyBasketIndexArbitrageParameters {
            get {
                return ResourceManager.GetString("Res_ModifyBasketIndexArbitrageParameters", resourceCulture);
            }
        }
        
        public static string Res_ModifyDiskScanningParameters {
            get {
                return ResourceManager.GetString("Res_ModifyDiskScanningParameters", resourceCulture);
            }
        }
        
        public static string Res_ModifyExtensionFlag {
            get {
                return ResourceManager.GetString("Res_ModifyExtensionFlag", resourceCulture);
            }
        }
        
        public static string Res_ModifyIntertemporalArbitrageParameters {
            get {
                return ResourceManager.GetString("Res_ModifyIntertemporalArbitrageParameters", resourceCulture);
            }
        }
        
        public static string Res_ModifyLeverageRatio {
            get {
                return ResourceManager.GetString("Res_ModifyLeverageRatio", resourceCulture);
            }
        }
        
        public static string Res_ModifyMemberCombination {
            get {
                return ResourceManager.GetString("Res_ModifyMemberCombination", resourceCulture);
            }
        }
        
        public static string Res_Modifyorder {
            get {
                return ResourceManager.GetString("Res_Modifyorder", resourceCulture);
            }
        }
        
        public static string Res_Modifyorderfailed {
            get {
                return ResourceManager.GetString("Res_Modifyorderfailed", resourceCulture);
            }
        }
        
        public static string Res_ModifyOvernightDelegation {
            get {
                return ResourceManager.GetString("Res_ModifyOvernightDelegation", resourceCulture);
            }
        }
        
        public static string Res_ModifyParameters {
            get {
                return ResourceManager.GetString("Res_ModifyParameters", resourceCulture);
            }
        }
        
        public static string Res_ModifyPolicyFormula {
            get {
                return ResourceManager.GetString("Res_ModifyPolicyFormula", resourceCulture);
            }
        }
        
        public static string Res_ModifySecurityVerification {
            get {
                return ResourceManager.GetString("Res_ModifySecurityVerification", resourceCulture);
            }
        }
        
        public static string Res_ModifyTheUpperAndLowerLimitsOfWarningValues {
            get {
                return ResourceManager.GetString("Res_ModifyTheUpperAndLowerLimitsOfWarningValues", resourceCulture);
            }
        }
        
        public static string Res_MonetaryFund {
            get {
                return ResourceManager.GetString("Res_MonetaryFund", resourceCulture);
            }
        }
        
        public static string Res_MoneyType {
            get {
                return ResourceManager.GetString("Res_MoneyType", resourceCulture);
            }
        }
        
        public static string Res_Monitior {
            get {
                return ResourceManager.GetString("Res_Monitior", resourceCulture);
            }
        }
        
        public static string Res_Monitoring_JianKongZhong {
            get {
                return ResourceManager.GetString("Res_Monitoring_JianKongZhong", resourceCulture);
            }
        }
        
        public static string Res_MonitoringAmount {
            get {
                return ResourceManager.GetString("Res_MonitoringAmount", resourceCulture);
            }
        }
        
        public static string Res_MonitoringAmount0MonitoringQuantity1 {
            get {
                return ResourceManager.GetString("Res_MonitoringAmount0MonitoringQuantity1", resourceCulture);
            }
        }
        
        public static string Res_MonitoringCode {
            get {
                return ResourceManager.GetString("Res_MonitoringCode", resourceCulture);
            }
        }
        
        public static string Res_MonitoringIndex {
            get {
                return ResourceManager.GetString("Res_MonitoringIndex", resourceCulture);
            }
        }
        
        public static string Res_MonitoringListDocking {
            get {
                return ResourceManager.GetString("Res_MonitoringListDocking", resourceCulture);
            }
        }
        
        public static string Res_MonitoringNotStarted {
            get {
                return ResourceManager.GetString("Res_MonitoringNotStarted", resourceCulture);
            }
        }
        
        public static string Res_MonitoringParameters {
            get {
                return ResourceManager.GetString("Res_MonitoringParameters", resourceCulture);
            }
        }
        
        public static string Res_MonitoringPrice {
            get {
                return ResourceManager.GetString("Res_MonitoringPrice", resourceCulture);
            }
        }
        
        public static string Res_MonitoringPrice0AmountMonitoringPrice12IgnoreMonitoringPrice3 {
            get {
                return ResourceManager.GetString("Res_MonitoringPrice0AmountMonitoringPrice12IgnoreMonitoringPrice3", resourceCulture);
            }
        }
        
        public static string Res_MonitoringPrice1AmountMonitoringPriceOtherIgnored {
            get {
                return ResourceManager.GetString("Res_MonitoringPrice1AmountMonitoringPriceOtherIgnored", resourceCulture);
            }
        }
        
        public static string Res_MonitoringPriceType {
            get {
                return ResourceManager.GetString("Res_MonitoringPriceType", resourceCulture);
            }
        }
        
        public static string Res_MonitoringPriceValue {
            get {
                return ResourceManager.GetString("Res_MonitoringPriceValue", resourceCulture);
            }
        }
        
        public static string Res_MonitoringQuantity {
            get {
                return ResourceManager.GetString("Res_MonitoringQuantity", resourceCulture);
            }
        }
        
        public static string Res_MonitoringQuantityAmount {
            get {
                return ResourceManager.GetString("Res_MonitoringQuantityAmount", resourceCulture);
            }
        }
        
        public static string Res_MonitoringStrategy {
            get {
                return ResourceManager.GetString("Res_MonitoringStrategy", resourceCulture);
            }
        }
        
        public static string Res_MonitoringTarget {
            get {
                return ResourceManager.GetString("Res_MonitoringTarget", resourceCulture);
            }
        }
        
        public static string Res_MonitoringType {
            get {
                return ResourceManager.GetString("Res_MonitoringType", resourceCulture);
            }
        }
        
        public static string Res_MonitoringType0MonitoringAmount10000MonitoringType1Monitoring {
            get {
                return ResourceManager.GetString("Res_MonitoringType0MonitoringAmount10000MonitoringType1Monitoring", resourceCulture);
            }
        }
        
        public static string Res_MonitoringTypeValue {
            get {
                return ResourceManager.GetString("Res_MonitoringTypeValue", resourceCulture);
            }
        }
        
        public static string Res_MonitoringUndelyingName {
            get {
                return ResourceManager.GetString("Res_MonitoringUndelyingName", resourceCulture);
            }
        }
        
        public static string Res_MonitorOrderList {
            get {
                return ResourceManager.GetString("Res_MonitorOrderList", resourceCulture);
            }
        }
        
        public static string Res_MonitorUnderlyingParameter {
            get {
                return ResourceManager.GetString("Res_MonitorUnderlyingParameter", resourceCulture);
            }
        }
        
        public static string Res_Month {
            get {
                return ResourceManager.GetString("Res_Month", resourceCulture);
            }
        }
        
        public static string Res_MOOAlgo {
            get {
                return ResourceManager.GetString("Res_MOOAlgo", resourceCulture);
            }
        }
        
        public static string Res_MoreParameters_Ellipsis {
            get {
                return ResourceManager.GetString("Res_MoreParameters_Ellipsis", resourceCulture);
            }
        }
        
        public static string Res_MoreThan {
            get {
                return ResourceManager.GetString("Res_MoreThan", resourceCulture);
            }
        }
        
        public static string Res_MoreThan_DieFuChaoGuo {
            get {
                return ResourceManager.GetString("Res_MoreThan_DieFuChaoGuo", resourceCulture);
            }
        }
        
        public static string Res_MortgageBalance {
            get {
                return ResourceManager.GetString("Res_MortgageBalance", resourceCulture);
            }
        }
        
        public static string Res_MostComparisons {
            get {
                return ResourceManager.GetString("Res_MostComparisons", resourceCulture);
            }
        }
        
        public static string Res_Motion {
            get {
                return ResourceManager.GetString("Res_Motion", resourceCulture);
            }
        }
        
        public static string Res_MotionCode {
            get {
                return ResourceManager.GetString("Res_MotionCode", resourceCulture);
            }
        }
        
        public static string Res_MotionName {
            get {
                return ResourceManager.GetString("Res_MotionName", resourceCulture);
            }
        }
        
        public static string Res_MovingAverage {
            get {
                return ResourceManager.GetString("Res_MovingAverage", resourceCulture);
            }
        }
        
        public static string Res_MovingAverageDeviation {
            get {
                return ResourceManager.GetString("Res_MovingAverageDeviation", resourceCulture);
            }
        }
        
        public static string Res_MovingAverageOffConditionBuy {
            get {
                return ResourceManager.GetString("Res_MovingAverageOffConditionBuy", resourceCulture);
            }
        }
        
        public static string Res_MProfit {
            get {
                return ResourceManager.GetString("Res_MProfit", resourceCulture);
            }
        }
        
        public static string Res_MQHQMaxQty {
            get {
                return ResourceManager.GetString("Res_MQHQMaxQty", resourceCulture);
            }
        }
        
        public static string Res_MSettleBalance {
            get {
                return ResourceManager.GetString("Res_MSettleBalance", resourceCulture);
            }
        }
        
        public static string Res_MSMode {
            get {
                return ResourceManager.GetString("Res_MSMode", resourceCulture);
            }
        }
        
        public static string Res_MTotalAsset {
            get {
                return ResourceManager.GetString("Res_MTotalAsset", resourceCulture);
            }
        }
        
        public static string Res_MultiAccountBatchPositionAdjustment {
            get {
                return ResourceManager.GetString("Res_MultiAccountBatchPositionAdjustment", resourceCulture);
            }
        }
        
        public static string Res_MultiArbitrageStrategy {
            get {
                return ResourceManager.GetString("Res_MultiArbitrageStrategy", resourceCulture);
            }
        }
        
        public static string Res_MultiArbitrageToolsClickRightSideForUseManual {
            get {
                return ResourceManager.GetString("Res_MultiArbitrageToolsClickRightSideForUseManual", resourceCulture);
            }
        }
        
        public static string Res_MultipleAccountsDoNotExistHaveNotBeenLoggedInOrHaveNotBeen {
            get {
                return ResourceManager.GetString("Res_MultipleAccountsDoNotExistHaveNotBeenLoggedInOrHaveNotBeen", resourceCulture);
            }
        }
        
        public static string Res_MultipleColumnDisplayOfAlgorithmParameters {
            get {
                return ResourceManager.GetString("Res_MultipleColumnDisplayOfAlgorithmParameters", resourceCulture);
            }
        }
        
        public static string Res_MultipleDefinitions {
            get {
                return ResourceManager.GetString("Res_MultipleDefinitions", resourceCulture);
            }
        }
        
        public static string Res_MultipleDirection {
            get {
                return ResourceManager.GetString("Res_MultipleDirection", resourceCulture);
            }
        }
        
        public static string Res_MultipleFeaturesFound {
            get {
                return ResourceManager.GetString("Res_MultipleFeaturesFound", resourceCulture);
            }
        }
        
        public static string Res_MultipleLocationsQuotationTransfer {
            get {
                return ResourceManager.GetString("Res_MultipleLocationsQuotationTransfer", resourceCulture);
            }
        }
        
        public static string Res_MultipleWarehousesAvailable {
            get {
                return ResourceManager.GetString("Res_MultipleWarehousesAvailable", resourceCulture);
            }
        }
        
        public static string Res_MultiRoundExecution {
            get {
                return ResourceManager.GetString("Res_MultiRoundExecution", resourceCulture);
            }
        }
        
        public static string Res_MultiStrategyCombinationExample {
            get {
                return ResourceManager.GetString("Res_MultiStrategyCombinationExample", resourceCulture);
            }
        }
        
        public static string Res_MultiStrategyCombinationOrder {
            get {
                return ResourceManager.GetString("Res_MultiStrategyCombinationOrder", resourceCulture);
            }
        }
        
        public static string Res_MultiStrategyCombinationOrderInstruction {
            get {
                return ResourceManager.GetString("Res_MultiStrategyCombinationOrderInstruction", resourceCulture);
            }
        }
        
        public static string Res_MultiStrategyPortfolioTrading {
            get {
                return ResourceManager.GetString("Res_MultiStrategyPortfolioTrading", resourceCulture);
            }
        }
        
        public static string Res_MultiVarietyArbitrageSecondaryConfirmation {
            get {
                return ResourceManager.GetString("Res_MultiVarietyArbitrageSecondaryConfirmation", resourceCulture);
            }
        }
        
        public static string Res_MultiVarietyArbitrageSingleTool {
            get {
                return ResourceManager.GetString("Res_MultiVarietyArbitrageSingleTool", resourceCulture);
            }
        }
        
        public static string Res_Must {
            get {
                return ResourceManager.GetString("Res_Must", resourceCulture);
            }
        }
        
        public static string Res_MustBeAFloatingPointNumber {
            get {
                return ResourceManager.GetString("Res_MustBeAFloatingPointNumber", resourceCulture);
            }
        }
        
        public static string Res_MustBeAnInteger {
            get {
                return ResourceManager.GetString("Res_MustBeAnInteger", resourceCulture);
            }
        }
        
        public static string Res_MustNot {
            get {
                return ResourceManager.GetString("Res_MustNot", resourceCulture);
            }
        }
        
        public static string Res_MustSelectPriceTypeToBeMonitiored {
            get {
                return ResourceManager.GetString("Res_MustSelectPriceTypeToBeMonitiored", resourceCulture);
            }
        }
        
        public static string Res_MutiAccounts {
            get {
                return ResourceManager.GetString("Res_MutiAccounts", resourceCulture);
            }
        }
        
        public static string Res_MyAccount {
            get {
                return ResourceManager.GetString("Res_MyAccount", resourceCulture);
            }
        }
        
        public static string Res_MyAsset {
            get {
                return ResourceManager.GetString("Res_MyAsset", resourceCulture);
            }
        }
        
        public static string Res_MyHistoryBacktesting {
            get {
                return ResourceManager.GetString("Res_MyHistoryBacktesting", resourceCulture);
            }
        }
        
        public static string Res_MyInstructions {
            get {
                return ResourceManager.GetString("Res_MyInstructions", resourceCulture);
            }
        }
        
        public static string Res_MyLeverageIndex {
            get {
                return ResourceManager.GetString("Res_MyLeverageIndex", resourceCulture);
            }
        }
        
        public static string Res_MyOrder {
            get {
                return ResourceManager.GetString("Res_MyOrder", resourceCulture);
            }
        }
        
        public static string Res_MyPortfolio {
            get {
                return ResourceManager.GetString("Res_MyPortfolio", resourceCulture);
            }
        }
        
        public static string Res_MyProducts {
            get {
                return ResourceManager.GetString("Res_MyProducts", resourceCulture);
            }
        }
        
        public static string Res_Name {
            get {
                return ResourceManager.GetString("Res_Name", resourceCulture);
            }
        }
        
        public static string Res_NameOfLeverageIndex {
            get {
                return ResourceManager.GetString("Res_NameOfLeverageIndex", resourceCulture);
            }
        }
        
        public static string Res_NASDAQStockExchange {
            get {
                return ResourceManager.GetString("Res_NASDAQStockExchange", resourceCulture);
            }
        }
        
        public static string Res_NationalDebtETF {
            get {
                return ResourceManager.GetString("Res_NationalDebtETF", resourceCulture);
            }
        }
        
        public static string Res_NationalOrganizationCode {
            get {
                return ResourceManager.GetString("Res_NationalOrganizationCode", resourceCulture);
            }
        }
        
        public static string Res_NationalPassport {
            get {
                return ResourceManager.GetString("Res_NationalPassport", resourceCulture);
            }
        }
        
        public static string Res_Needforsecondaryconfirmation {
            get {
                return ResourceManager.GetString("Res_Needforsecondaryconfirmation", resourceCulture);
            }
        }
        
        public static string Res_NeedToLoginCYMERELAccountBeforeEQDAccountLogin {
            get {
                return ResourceManager.GetString("Res_NeedToLoginCYMERELAccountBeforeEQDAccountLogin", resourceCulture);
            }
        }
        
        public static string Res_NegotiableSecurities {
            get {
                return ResourceManager.GetString("Res_NegotiableSecurities", resourceCulture);
            }
        }
        
        public static string Res_Netassetofcreditaccount {
            get {
                return ResourceManager.GetString("Res_Netassetofcreditaccount", resourceCulture);
            }
        }
        
        public static string Res_Netassetofordinaryaccount {
            get {
                return ResourceManager.GetString("Res_Netassetofordinaryaccount", resourceCulture);
            }
        }
        
        public static string Res_NetAssets {
            get {
                return ResourceManager.GetString("Res_NetAssets", resourceCulture);
            }
        }
        
        public static string Res_NetBillQuantity {
            get {
                return ResourceManager.GetString("Res_NetBillQuantity", resourceCulture);
            }
        }
        
        public static string Res_NetMarketCapitalization {
            get {
                return ResourceManager.GetString("Res_NetMarketCapitalization", resourceCulture);
            }
        }
        
        public static string Res_NetPosition {
            get {
                return ResourceManager.GetString("Res_NetPosition", resourceCulture);
            }
        }
        
        public static string Res_NetPositionAmount {
            get {
                return ResourceManager.GetString("Res_NetPositionAmount", resourceCulture);
            }
        }
        
        public static string Res_NetProfitAndLoss {
            get {
                return ResourceManager.GetString("Res_NetProfitAndLoss", resourceCulture);
            }
        }
    }
}
