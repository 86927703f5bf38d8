namespace System {
    public partial class Ui_zh_Hans {
        
        public static string Res_AverageOpeningPriceForLongPositions {
            get {
                return ResourceManager.GetString("Res_AverageOpeningPriceForLongPositions", resourceCulture);
            }
        }
        
        public static string Res_AverageOpeningPriceForShortPositions {
            get {
                return ResourceManager.GetString("Res_AverageOpeningPriceForShortPositions", resourceCulture);
            }
        }
        
        public static string Res_AveragePrice {
            get {
                return ResourceManager.GetString("Res_AveragePrice", resourceCulture);
            }
        }
        
        public static string Res_AveragePriceLine {
            get {
                return ResourceManager.GetString("Res_AveragePriceLine", resourceCulture);
            }
        }
        
        public static string Res_AveragePriceLineTransactionPriceOffset {
            get {
                return ResourceManager.GetString("Res_AveragePriceLineTransactionPriceOffset", resourceCulture);
            }
        }
        
        public static string Res_AveragePriceOfCurrentPosition {
            get {
                return ResourceManager.GetString("Res_AveragePriceOfCurrentPosition", resourceCulture);
            }
        }
        
        public static string Res_AveragePriceOfLongPositions {
            get {
                return ResourceManager.GetString("Res_AveragePriceOfLongPositions", resourceCulture);
            }
        }
        
        public static string Res_AveragePriceOfShortPositions {
            get {
                return ResourceManager.GetString("Res_AveragePriceOfShortPositions", resourceCulture);
            }
        }
        
        public static string Res_AveragePurchasePrice {
            get {
                return ResourceManager.GetString("Res_AveragePurchasePrice", resourceCulture);
            }
        }
        
        public static string Res_AverageSellingPrice {
            get {
                return ResourceManager.GetString("Res_AverageSellingPrice", resourceCulture);
            }
        }
        
        public static string Res_AvgPrice {
            get {
                return ResourceManager.GetString("Res_AvgPrice", resourceCulture);
            }
        }
        
        public static string Res_AvgPriceOfOrder {
            get {
                return ResourceManager.GetString("Res_AvgPriceOfOrder", resourceCulture);
            }
        }
        
        public static string Res_Back {
            get {
                return ResourceManager.GetString("Res_Back", resourceCulture);
            }
        }
        
        public static string Res_BackhandBuying {
            get {
                return ResourceManager.GetString("Res_BackhandBuying", resourceCulture);
            }
        }
        
        public static string Res_BackhandOrderList {
            get {
                return ResourceManager.GetString("Res_BackhandOrderList", resourceCulture);
            }
        }
        
        public static string Res_BackhandSelling {
            get {
                return ResourceManager.GetString("Res_BackhandSelling", resourceCulture);
            }
        }
        
        public static string Res_BackhandTransactionMonitoringHasBeenStartedForThisDelegation {
            get {
                return ResourceManager.GetString("Res_BackhandTransactionMonitoringHasBeenStartedForThisDelegation", resourceCulture);
            }
        }
        
        public static string Res_Backtest {
            get {
                return ResourceManager.GetString("Res_Backtest", resourceCulture);
            }
        }
        
        public static string Res_BackTesting_Ellipsis {
            get {
                return ResourceManager.GetString("Res_BackTesting_Ellipsis", resourceCulture);
            }
        }
        
        public static string Res_BackTestingCanOnlyBeStartedOneMonthAgo {
            get {
                return ResourceManager.GetString("Res_BackTestingCanOnlyBeStartedOneMonthAgo", resourceCulture);
            }
        }
        
        public static string Res_BacktestingModeDesc {
            get {
                return ResourceManager.GetString("Res_BacktestingModeDesc", resourceCulture);
            }
        }
        
        public static string Res_BacktestResult {
            get {
                return ResourceManager.GetString("Res_BacktestResult", resourceCulture);
            }
        }
        
        public static string Res_BacktestV2 {
            get {
                return ResourceManager.GetString("Res_BacktestV2", resourceCulture);
            }
        }
        
        public static string Res_Balance {
            get {
                return ResourceManager.GetString("Res_Balance", resourceCulture);
            }
        }
        
        public static string Res_BalanceOfArbitrage {
            get {
                return ResourceManager.GetString("Res_BalanceOfArbitrage", resourceCulture);
            }
        }
        
        public static string Res_BalanceTheProfitsOneByOne {
            get {
                return ResourceManager.GetString("Res_BalanceTheProfitsOneByOne", resourceCulture);
            }
        }
        
        public static string Res_BankPassword {
            get {
                return ResourceManager.GetString("Res_BankPassword", resourceCulture);
            }
        }
        
        public static string Res_BankShanghaiTransferRate {
            get {
                return ResourceManager.GetString("Res_BankShanghaiTransferRate", resourceCulture);
            }
        }
        
        public static string Res_BankShenzhenTransferRate {
            get {
                return ResourceManager.GetString("Res_BankShenzhenTransferRate", resourceCulture);
            }
        }
        
        public static string Res_BankToFastTransaction {
            get {
                return ResourceManager.GetString("Res_BankToFastTransaction", resourceCulture);
            }
        }
        
        public static string Res_BankToSecurities {
            get {
                return ResourceManager.GetString("Res_BankToSecurities", resourceCulture);
            }
        }
        
        public static string Res_BankTransfer {
            get {
                return ResourceManager.GetString("Res_BankTransfer", resourceCulture);
            }
        }
        
        public static string Res_BankTransferBatch {
            get {
                return ResourceManager.GetString("Res_BankTransferBatch", resourceCulture);
            }
        }
        
        public static string Res_BasePrice {
            get {
                return ResourceManager.GetString("Res_BasePrice", resourceCulture);
            }
        }
        
        public static string Res_Basic {
            get {
                return ResourceManager.GetString("Res_Basic", resourceCulture);
            }
        }
        
        public static string Res_BasicSetting {
            get {
                return ResourceManager.GetString("Res_BasicSetting", resourceCulture);
            }
        }
        
        public static string Res_Basis {
            get {
                return ResourceManager.GetString("Res_Basis", resourceCulture);
            }
        }
        
        public static string Res_BasisTest {
            get {
                return ResourceManager.GetString("Res_BasisTest", resourceCulture);
            }
        }
        
        public static string Res_Basket {
            get {
                return ResourceManager.GetString("Res_Basket", resourceCulture);
            }
        }
        
        public static string Res_Basket_BiaoZhunLanZi {
            get {
                return ResourceManager.GetString("Res_Basket_BiaoZhunLanZi", resourceCulture);
            }
        }
        
        public static string Res_BasketA {
            get {
                return ResourceManager.GetString("Res_BasketA", resourceCulture);
            }
        }
        
        public static string Res_BasketAdd {
            get {
                return ResourceManager.GetString("Res_BasketAdd", resourceCulture);
            }
        }
        
        public static string Res_BasketB {
            get {
                return ResourceManager.GetString("Res_BasketB", resourceCulture);
            }
        }
        
        public static string Res_BasketBuying {
            get {
                return ResourceManager.GetString("Res_BasketBuying", resourceCulture);
            }
        }
        
        public static string Res_BasketCode {
            get {
                return ResourceManager.GetString("Res_BasketCode", resourceCulture);
            }
        }
        
        public static string Res_BasketCodeFillingTips {
            get {
                return ResourceManager.GetString("Res_BasketCodeFillingTips", resourceCulture);
            }
        }
        
        public static string Res_BasketDeadline {
            get {
                return ResourceManager.GetString("Res_BasketDeadline", resourceCulture);
            }
        }
        
        public static string Res_BasketDerivativesArbitrage {
            get {
                return ResourceManager.GetString("Res_BasketDerivativesArbitrage", resourceCulture);
            }
        }
        
        public static string Res_BasketDerivativesArbitrageToolClickRightsideForUseManual {
            get {
                return ResourceManager.GetString("Res_BasketDerivativesArbitrageToolClickRightsideForUseManual", resourceCulture);
            }
        }
        
        public static string Res_BasketEditor {
            get {
                return ResourceManager.GetString("Res_BasketEditor", resourceCulture);
            }
        }
        
        public static string Res_BasketFuturesArbitrage {
            get {
                return ResourceManager.GetString("Res_BasketFuturesArbitrage", resourceCulture);
            }
        }
        
        public static string Res_BasketManagement {
            get {
                return ResourceManager.GetString("Res_BasketManagement", resourceCulture);
            }
        }
        
        public static string Res_BasketMarket {
            get {
                return ResourceManager.GetString("Res_BasketMarket", resourceCulture);
            }
        }
        
        public static string Res_BasketName {
            get {
                return ResourceManager.GetString("Res_BasketName", resourceCulture);
            }
        }
        
        public static string Res_BasketRunStatus {
            get {
                return ResourceManager.GetString("Res_BasketRunStatus", resourceCulture);
            }
        }
        
        public static string Res_BasketSubCommission {
            get {
                return ResourceManager.GetString("Res_BasketSubCommission", resourceCulture);
            }
        }
        
        public static string Res_BasketTrackingIndexCode {
            get {
                return ResourceManager.GetString("Res_BasketTrackingIndexCode", resourceCulture);
            }
        }
        
        public static string Res_BasketTrackingIndexMarket {
            get {
                return ResourceManager.GetString("Res_BasketTrackingIndexMarket", resourceCulture);
            }
        }
        
        public static string Res_BasketTrackingIndexName {
            get {
                return ResourceManager.GetString("Res_BasketTrackingIndexName", resourceCulture);
            }
        }
        
        public static string Res_BasketTrading {
            get {
                return ResourceManager.GetString("Res_BasketTrading", resourceCulture);
            }
        }
        
        public static string Res_BasketType {
            get {
                return ResourceManager.GetString("Res_BasketType", resourceCulture);
            }
        }
        
        public static string Res_Batch {
            get {
                return ResourceManager.GetString("Res_Batch", resourceCulture);
            }
        }
        
        public static string Res_BatchBankSecuritiesTransfer {
            get {
                return ResourceManager.GetString("Res_BatchBankSecuritiesTransfer", resourceCulture);
            }
        }
        
        public static string Res_BatchBankSecuritiesTransferForFastTransactions {
            get {
                return ResourceManager.GetString("Res_BatchBankSecuritiesTransferForFastTransactions", resourceCulture);
            }
        }
        
        public static string Res_BatchCashBondRepayment {
            get {
                return ResourceManager.GetString("Res_BatchCashBondRepayment", resourceCulture);
            }
        }
        
        public static string Res_BatchCashInterestRepayment {
            get {
                return ResourceManager.GetString("Res_BatchCashInterestRepayment", resourceCulture);
            }
        }
        
        public static string Res_BatchCreateInstancesFromFiles {
            get {
                return ResourceManager.GetString("Res_BatchCreateInstancesFromFiles", resourceCulture);
            }
        }
        
        public static string Res_BatchDirectRepayment {
            get {
                return ResourceManager.GetString("Res_BatchDirectRepayment", resourceCulture);
            }
        }
        
        public static string Res_Batchexportdetailedvoucher {
            get {
                return ResourceManager.GetString("Res_Batchexportdetailedvoucher", resourceCulture);
            }
        }
        
        public static string Res_BatchExtension {
            get {
                return ResourceManager.GetString("Res_BatchExtension", resourceCulture);
            }
        }
        
        public static string Res_BatchFundTransfer {
            get {
                return ResourceManager.GetString("Res_BatchFundTransfer", resourceCulture);
            }
        }
        
        public static string Res_BatchImportPledgeAlgorithmToClosePositions {
            get {
                return ResourceManager.GetString("Res_BatchImportPledgeAlgorithmToClosePositions", resourceCulture);
            }
        }
        
        public static string Res_BatchImportTheTwoFinancialAlgorithmsToClosePositions {
            get {
                return ResourceManager.GetString("Res_BatchImportTheTwoFinancialAlgorithmsToClosePositions", resourceCulture);
            }
        }
        
        public static string Res_BatchNodeFundTransfer {
            get {
                return ResourceManager.GetString("Res_BatchNodeFundTransfer", resourceCulture);
            }
        }
        
        public static string Res_BatchOfStockBorrowing {
            get {
                return ResourceManager.GetString("Res_BatchOfStockBorrowing", resourceCulture);
            }
        }
        
        public static string Res_BatchOfStockReturn {
            get {
                return ResourceManager.GetString("Res_BatchOfStockReturn", resourceCulture);
            }
        }
        
        public static string Res_BatchOrder {
            get {
                return ResourceManager.GetString("Res_BatchOrder", resourceCulture);
            }
        }
        
        public static string Res_BatchOtherLiabilities {
            get {
                return ResourceManager.GetString("Res_BatchOtherLiabilities", resourceCulture);
            }
        }
        
        public static string Res_BatchPause {
            get {
                return ResourceManager.GetString("Res_BatchPause", resourceCulture);
            }
        }
        
        public static string Res_BatchPayment {
            get {
                return ResourceManager.GetString("Res_BatchPayment", resourceCulture);
            }
        }
        
        public static string Res_BatchPurchaseSubmissionSuccessFailureTimeMS_Format {
            get {
                return ResourceManager.GetString("Res_BatchPurchaseSubmissionSuccessFailureTimeMS_Format", resourceCulture);
            }
        }
        
        public static string Res_BatchQuotaApplication {
            get {
                return ResourceManager.GetString("Res_BatchQuotaApplication", resourceCulture);
            }
        }
        
        public static string Res_BatchReturnToBeDeducted {
            get {
                return ResourceManager.GetString("Res_BatchReturnToBeDeducted", resourceCulture);
            }
        }
        
        public static string Res_BatchSalesOfCouponsForInterestRepayment {
            get {
                return ResourceManager.GetString("Res_BatchSalesOfCouponsForInterestRepayment", resourceCulture);
            }
        }
        
        public static string Res_BatchSalesSubmittedSuccessFailureTimeMS_Format {
            get {
                return ResourceManager.GetString("Res_BatchSalesSubmittedSuccessFailureTimeMS_Format", resourceCulture);
            }
        }
        
        public static string Res_BatchScanningAndHoldingPositions {
            get {
                return ResourceManager.GetString("Res_BatchScanningAndHoldingPositions", resourceCulture);
            }
        }
        
        public static string Res_BatchSimultaneousReturnOfRegularAndSpecialContractsIsCurrentlyNotSupported {
            get {
                return ResourceManager.GetString("Res_BatchSimultaneousReturnOfRegularAndSpecialContractsIsCurrentlyNotSupported", resourceCulture);
            }
        }
        
        public static string Res_BatchStop {
            get {
                return ResourceManager.GetString("Res_BatchStop", resourceCulture);
            }
        }
        
        public static string Res_BatchStrongLeveling {
            get {
                return ResourceManager.GetString("Res_BatchStrongLeveling", resourceCulture);
            }
        }
        
        public static string Res_BatchSubmission {
            get {
                return ResourceManager.GetString("Res_BatchSubmission", resourceCulture);
            }
        }
        
        public static string Res_Batchtransfer {
            get {
                return ResourceManager.GetString("Res_Batchtransfer", resourceCulture);
            }
        }
        
        public static string Res_BATSExchange {
            get {
                return ResourceManager.GetString("Res_BATSExchange", resourceCulture);
            }
        }
        
        public static string Res_BearDirection {
            get {
                return ResourceManager.GetString("Res_BearDirection", resourceCulture);
            }
        }
        
        public static string Res_BearishOpenFlat {
            get {
                return ResourceManager.GetString("Res_BearishOpenFlat", resourceCulture);
            }
        }
        
        public static string Res_Become {
            get {
                return ResourceManager.GetString("Res_Become", resourceCulture);
            }
        }
        
        public static string Res_Becoming1 {
            get {
                return ResourceManager.GetString("Res_Becoming1", resourceCulture);
            }
        }
        
        public static string Res_BeEqualTo {
            get {
                return ResourceManager.GetString("Res_BeEqualTo", resourceCulture);
            }
        }
        
        public static string Res_BeforeUsingThisSystemPlease {
            get {
                return ResourceManager.GetString("Res_BeforeUsingThisSystemPlease", resourceCulture);
            }
        }
        
        public static string Res_BeginBalance {
            get {
                return ResourceManager.GetString("Res_BeginBalance", resourceCulture);
            }
        }
        
        public static string Res_Beijing {
            get {
                return ResourceManager.GetString("Res_Beijing", resourceCulture);
            }
        }
        
        public static string Res_BeijingStockExchange_BeiJiaoSuo {
            get {
                return ResourceManager.GetString("Res_BeijingStockExchange_BeiJiaoSuo", resourceCulture);
            }
        }
        
        public static string Res_BeijingStockExchange_BeijingZhengQuanJiaoYiSuo {
            get {
                return ResourceManager.GetString("Res_BeijingStockExchange_BeijingZhengQuanJiaoYiSuo", resourceCulture);
            }
        }
        
        public static string Res_Benchmark {
            get {
                return ResourceManager.GetString("Res_Benchmark", resourceCulture);
            }
        }
        
        public static string Res_BenchmarkAlgorithm {
            get {
                return ResourceManager.GetString("Res_BenchmarkAlgorithm", resourceCulture);
            }
        }
        
        public static string Res_BenchmarkAnnualizedYield {
            get {
                return ResourceManager.GetString("Res_BenchmarkAnnualizedYield", resourceCulture);
            }
        }
        
        public static string Res_BenchmarkForBuy {
            get {
                return ResourceManager.GetString("Res_BenchmarkForBuy", resourceCulture);
            }
        }
        
        public static string Res_BenchmarkObjectDesc {
            get {
                return ResourceManager.GetString("Res_BenchmarkObjectDesc", resourceCulture);
            }
        }
        
        public static string Res_BenchmarkPriceUpdateTimePoint {
            get {
                return ResourceManager.GetString("Res_BenchmarkPriceUpdateTimePoint", resourceCulture);
            }
        }
        
        public static string Res_BenchmarkPriceUpdateValue {
            get {
                return ResourceManager.GetString("Res_BenchmarkPriceUpdateValue", resourceCulture);
            }
        }
        
        public static string Res_BenchmarkYield {
            get {
                return ResourceManager.GetString("Res_BenchmarkYield", resourceCulture);
            }
        }
        
        public static string Res_BeReady {
            get {
                return ResourceManager.GetString("Res_BeReady", resourceCulture);
            }
        }
        
        public static string Res_BestPrice {
            get {
                return ResourceManager.GetString("Res_BestPrice", resourceCulture);
            }
        }
        
        public static string Res_Beta {
            get {
                return ResourceManager.GetString("Res_Beta", resourceCulture);
            }
        }
        
        public static string Res_BForTheDescriptionOfTheInputCSVFileSeeTheProgramDirectory {
            get {
                return ResourceManager.GetString("Res_BForTheDescriptionOfTheInputCSVFileSeeTheProgramDirectory", resourceCulture);
            }
        }
        
        public static string Res_BForTheDescriptionOfTheInputCSVFileSeeTheProgramDirectory_ShuRuDeWenJianShuoMingJianChengXuMuLuZiDongZuHeXiaDan {
            get {
                return ResourceManager.GetString("Res_BForTheDescriptionOfTheInputCSVFileSeeTheProgramDirectory_ShuRuDeWenJianShuoMingJianC" +
                        "hengXuMuLuZiDongZuHeXiaDan", resourceCulture);
            }
        }
        
        public static string Res_Bid1SizeLot {
            get {
                return ResourceManager.GetString("Res_Bid1SizeLot", resourceCulture);
            }
        }
        
        public static string Res_BidBasedAgreementOnSecuritiesLendingRateTips {
            get {
                return ResourceManager.GetString("Res_BidBasedAgreementOnSecuritiesLendingRateTips", resourceCulture);
            }
        }
        
        public static string Res_Bidding {
            get {
                return ResourceManager.GetString("Res_Bidding", resourceCulture);
            }
        }
        
        public static string Res_BiddingLimitOrder {
            get {
                return ResourceManager.GetString("Res_BiddingLimitOrder", resourceCulture);
            }
        }
        
        public static string Res_BiddingOrNot {
            get {
                return ResourceManager.GetString("Res_BiddingOrNot", resourceCulture);
            }
        }
        
        public static string Res_BiddingRate {
            get {
                return ResourceManager.GetString("Res_BiddingRate", resourceCulture);
            }
        }
        
        public static string Res_BiddingRate1 {
            get {
                return ResourceManager.GetString("Res_BiddingRate1", resourceCulture);
            }
        }
        
        public static string Res_BidPortfolioBuying {
            get {
                return ResourceManager.GetString("Res_BidPortfolioBuying", resourceCulture);
            }
        }
        
        public static string Res_BidPrice {
            get {
                return ResourceManager.GetString("Res_BidPrice", resourceCulture);
            }
        }
        
        public static string Res_BidSize {
            get {
                return ResourceManager.GetString("Res_BidSize", resourceCulture);
            }
        }
        
        public static string Res_BidSpreadRatio_Percentage {
            get {
                return ResourceManager.GetString("Res_BidSpreadRatio_Percentage", resourceCulture);
            }
        }
        
        public static string Res_BillAmount {
            get {
                return ResourceManager.GetString("Res_BillAmount", resourceCulture);
            }
        }
        
        public static string Res_Billion {
            get {
                return ResourceManager.GetString("Res_Billion", resourceCulture);
            }
        }
        
        public static string Res_BillQuantity {
            get {
                return ResourceManager.GetString("Res_BillQuantity", resourceCulture);
            }
        }
        
        public static string Res_BlackAndWhiteListFailedToLoadIfTheBlackAndWhiteListCheckIs {
            get {
                return ResourceManager.GetString("Res_BlackAndWhiteListFailedToLoadIfTheBlackAndWhiteListCheckIs", resourceCulture);
            }
        }
        
        public static string Res_Blacklist {
            get {
                return ResourceManager.GetString("Res_Blacklist", resourceCulture);
            }
        }
        
        public static string Res_BlacklistEnabled {
            get {
                return ResourceManager.GetString("Res_BlacklistEnabled", resourceCulture);
            }
        }
        
        public static string Res_BlackListIsEmpty {
            get {
                return ResourceManager.GetString("Res_BlackListIsEmpty", resourceCulture);
            }
        }
        
        public static string Res_BlackListIsUpdatedSuccessfully {
            get {
                return ResourceManager.GetString("Res_BlackListIsUpdatedSuccessfully", resourceCulture);
            }
        }
        
        public static string Res_BlacklistNotEnabled {
            get {
                return ResourceManager.GetString("Res_BlacklistNotEnabled", resourceCulture);
            }
        }
        
        public static string Res_BlacklistSynchronizationToServerFailed {
            get {
                return ResourceManager.GetString("Res_BlacklistSynchronizationToServerFailed", resourceCulture);
            }
        }
        
        public static string Res_BlankPage {
            get {
                return ResourceManager.GetString("Res_BlankPage", resourceCulture);
            }
        }
        
        public static string Res_Bond {
            get {
                return ResourceManager.GetString("Res_Bond", resourceCulture);
            }
        }
        
        public static string Res_BondBusiness {
            get {
                return ResourceManager.GetString("Res_BondBusiness", resourceCulture);
            }
        }
        
        public static string Res_BondConvert {
            get {
                return ResourceManager.GetString("Res_BondConvert", resourceCulture);
            }
        }
        
        public static string Res_BondImpawnIn {
            get {
                return ResourceManager.GetString("Res_BondImpawnIn", resourceCulture);
            }
        }
        
        public static string Res_BondImpawnInOut {
            get {
                return ResourceManager.GetString("Res_BondImpawnInOut", resourceCulture);
            }
        }
        
        public static string Res_BondImpawnOut {
            get {
                return ResourceManager.GetString("Res_BondImpawnOut", resourceCulture);
            }
        }
        
        public static string Res_BondSubmission {
            get {
                return ResourceManager.GetString("Res_BondSubmission", resourceCulture);
            }
        }
        
        public static string Res_BookkeepingDate {
            get {
                return ResourceManager.GetString("Res_BookkeepingDate", resourceCulture);
            }
        }
        
        public static string Res_BookkeepingTime {
            get {
                return ResourceManager.GetString("Res_BookkeepingTime", resourceCulture);
            }
        }
        
        public static string Res_BorrowersDepositContractNumber {
            get {
                return ResourceManager.GetString("Res_BorrowersDepositContractNumber", resourceCulture);
            }
        }
        
        public static string Res_BorrowingRate {
            get {
                return ResourceManager.GetString("Res_BorrowingRate", resourceCulture);
            }
        }
        
        public static string Res_BothSubscriptionAndRedemptionAreAllowed {
            get {
                return ResourceManager.GetString("Res_BothSubscriptionAndRedemptionAreAllowed", resourceCulture);
            }
        }
        
        public static string Res_BottomBinQuantity {
            get {
                return ResourceManager.GetString("Res_BottomBinQuantity", resourceCulture);
            }
        }
        
        public static string Res_BottomBinUtilizationRate {
            get {
                return ResourceManager.GetString("Res_BottomBinUtilizationRate", resourceCulture);
            }
        }
        
        public static string Res_BottomBounce {
            get {
                return ResourceManager.GetString("Res_BottomBounce", resourceCulture);
            }
        }
        
        public static string Res_BottomBounce_TanDiFanDan {
            get {
                return ResourceManager.GetString("Res_BottomBounce_TanDiFanDan", resourceCulture);
            }
        }
        
        public static string Res_BottomingReboundWhenThePriceOfTheMonitoredObjectFallsMoreThanThe {
            get {
                return ResourceManager.GetString("Res_BottomingReboundWhenThePriceOfTheMonitoredObjectFallsMoreThanThe", resourceCulture);
            }
        }
        
        public static string Res_BoughtAvgPrice {
            get {
                return ResourceManager.GetString("Res_BoughtAvgPrice", resourceCulture);
            }
        }
        
        public static string Res_BranchCode {
            get {
                return ResourceManager.GetString("Res_BranchCode", resourceCulture);
            }
        }
        
        public static string Res_BranchName {
            get {
                return ResourceManager.GetString("Res_BranchName", resourceCulture);
            }
        }
        
        public static string Res_BranchOffice {
            get {
                return ResourceManager.GetString("Res_BranchOffice", resourceCulture);
            }
        }
        
        public static string Res_Britain {
            get {
                return ResourceManager.GetString("Res_Britain", resourceCulture);
            }
        }
        
        public static string Res_Broker {
            get {
                return ResourceManager.GetString("Res_Broker", resourceCulture);
            }
        }
        
        public static string Res_Broker_JingJi {
            get {
                return ResourceManager.GetString("Res_Broker_JingJi", resourceCulture);
            }
        }
        
        public static string Res_BShares {
            get {
                return ResourceManager.GetString("Res_BShares", resourceCulture);
            }
        }
        
        public static string Res_BuCheng {
            get {
                return ResourceManager.GetString("Res_BuCheng", resourceCulture);
            }
        }
        
        public static string Res_BulkCancel {
            get {
                return ResourceManager.GetString("Res_BulkCancel", resourceCulture);
            }
        }
        
        public static string Res_BulkContinue {
            get {
                return ResourceManager.GetString("Res_BulkContinue", resourceCulture);
            }
        }
        
        public static string Res_BulkContinueUniformParameters {
            get {
                return ResourceManager.GetString("Res_BulkContinueUniformParameters", resourceCulture);
            }
        }
        
        public static string Res_BulkContract {
            get {
                return ResourceManager.GetString("Res_BulkContract", resourceCulture);
            }
        }
        
        public static string Res_BulkDelete {
            get {
                return ResourceManager.GetString("Res_BulkDelete", resourceCulture);
            }
        }
        
        public static string Res_BulkEnable {
            get {
                return ResourceManager.GetString("Res_BulkEnable", resourceCulture);
            }
        }
        
        public static string Res_BulkPurse {
            get {
                return ResourceManager.GetString("Res_BulkPurse", resourceCulture);
            }
        }
        
        public static string Res_BulkResume {
            get {
                return ResourceManager.GetString("Res_BulkResume", resourceCulture);
            }
        }
        
        public static string Res_BulkSecuritiesApplication {
            get {
                return ResourceManager.GetString("Res_BulkSecuritiesApplication", resourceCulture);
            }
        }
        
        public static string Res_BusinessLicense {
            get {
                return ResourceManager.GetString("Res_BusinessLicense", resourceCulture);
            }
        }
        
        public static string Res_BusinessName {
            get {
                return ResourceManager.GetString("Res_BusinessName", resourceCulture);
            }
        }
        
        public static string Res_BusinessType {
            get {
                return ResourceManager.GetString("Res_BusinessType", resourceCulture);
            }
        }
        
        public static string Res_BusinessTypeCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_BusinessTypeCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string Res_busitype {
            get {
                return ResourceManager.GetString("Res_busitype", resourceCulture);
            }
        }
        
        public static string Res_Bussiness {
            get {
                return ResourceManager.GetString("Res_Bussiness", resourceCulture);
            }
        }
        
        public static string Res_Buy {
            get {
                return ResourceManager.GetString("Res_Buy", resourceCulture);
            }
        }
        
        public static string Res_Buy_Mai {
            get {
                return ResourceManager.GetString("Res_Buy_Mai", resourceCulture);
            }
        }
        
        public static string Res_Buy1 {
            get {
                return ResourceManager.GetString("Res_Buy1", resourceCulture);
            }
        }
        
        public static string Res_Buy1_NumberUpper {
            get {
                return ResourceManager.GetString("Res_Buy1_NumberUpper", resourceCulture);
            }
        }
        
        public static string Res_Buy10 {
            get {
                return ResourceManager.GetString("Res_Buy10", resourceCulture);
            }
        }
        
        public static string Res_Buy1Price {
            get {
                return ResourceManager.GetString("Res_Buy1Price", resourceCulture);
            }
        }
        
        public static string Res_Buy1Sell2RzmrA {
            get {
                return ResourceManager.GetString("Res_Buy1Sell2RzmrA", resourceCulture);
            }
        }
        
        public static string Res_Buy1Sell2RzmrA_MaiRuMaiChuRzmr {
            get {
                return ResourceManager.GetString("Res_Buy1Sell2RzmrA_MaiRuMaiChuRzmr", resourceCulture);
            }
        }
        
        public static string Res_Buy2 {
            get {
                return ResourceManager.GetString("Res_Buy2", resourceCulture);
            }
        }
        
        public static string Res_Buy2_NumberUpper {
            get {
                return ResourceManager.GetString("Res_Buy2_NumberUpper", resourceCulture);
            }
        }
        
        public static string Res_Buy3 {
            get {
                return ResourceManager.GetString("Res_Buy3", resourceCulture);
            }
        }
        
        public static string Res_Buy3_NumberUpper {
            get {
                return ResourceManager.GetString("Res_Buy3_NumberUpper", resourceCulture);
            }
        }
        
        public static string Res_Buy4 {
            get {
                return ResourceManager.GetString("Res_Buy4", resourceCulture);
            }
        }
        
        public static string Res_Buy4_NumberUpper {
            get {
                return ResourceManager.GetString("Res_Buy4_NumberUpper", resourceCulture);
            }
        }
        
        public static string Res_Buy5 {
            get {
                return ResourceManager.GetString("Res_Buy5", resourceCulture);
            }
        }
        
        public static string Res_Buy5_NumberUpper {
            get {
                return ResourceManager.GetString("Res_Buy5_NumberUpper", resourceCulture);
            }
        }
        
        public static string Res_Buy6 {
            get {
                return ResourceManager.GetString("Res_Buy6", resourceCulture);
            }
        }
        
        public static string Res_Buy7 {
            get {
                return ResourceManager.GetString("Res_Buy7", resourceCulture);
            }
        }
        
        public static string Res_Buy8 {
            get {
                return ResourceManager.GetString("Res_Buy8", resourceCulture);
            }
        }
        
        public static string Res_Buy9 {
            get {
                return ResourceManager.GetString("Res_Buy9", resourceCulture);
            }
        }
        
        public static string Res_Buyandturnintostatus {
            get {
                return ResourceManager.GetString("Res_Buyandturnintostatus", resourceCulture);
            }
        }
        
        public static string Res_BuyBackPriceCap {
            get {
                return ResourceManager.GetString("Res_BuyBackPriceCap", resourceCulture);
            }
        }
        
        public static string Res_BuybackVolume {
            get {
                return ResourceManager.GetString("Res_BuybackVolume", resourceCulture);
            }
        }
        
        public static string Res_Buybackvolumecannotbegreaterthanthetargetvolume {
            get {
                return ResourceManager.GetString("Res_Buybackvolumecannotbegreaterthanthetargetvolume", resourceCulture);
            }
        }
        
        public static string Res_Buybackvolumemustbegreaterthanzero {
            get {
                return ResourceManager.GetString("Res_Buybackvolumemustbegreaterthanzero", resourceCulture);
            }
        }
        
        public static string Res_BuyCloseOut {
            get {
                return ResourceManager.GetString("Res_BuyCloseOut", resourceCulture);
            }
        }
    }
}
