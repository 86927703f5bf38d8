namespace System {
    /// <summary>
    ///   Uma classe de recurso fortemente tipado para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    public partial class UiStrings {
        
        /// <summary>
        ///   Looks up a localized string similar to My instructions.
        /// </summary>
        public static string Res_MyInstructions {
            get {
                return ResourceManager.GetString("Res_MyInstructions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to My leverage index.
        /// </summary>
        public static string Res_MyLeverageIndex {
            get {
                return ResourceManager.GetString("Res_MyLeverageIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to My Order.
        /// </summary>
        public static string Res_MyOrder {
            get {
                return ResourceManager.GetString("Res_MyOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to My Portfolio.
        /// </summary>
        public static string Res_MyPortfolio {
            get {
                return ResourceManager.GetString("Res_MyPortfolio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to My Products.
        /// </summary>
        public static string Res_MyProducts {
            get {
                return ResourceManager.GetString("Res_MyProducts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name : .
        /// </summary>
        public static string Res_Name {
            get {
                return ResourceManager.GetString("Res_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name of leverage index.
        /// </summary>
        public static string Res_NameOfLeverageIndex {
            get {
                return ResourceManager.GetString("Res_NameOfLeverageIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NASDAQ Stock Exchange.
        /// </summary>
        public static string Res_NASDAQStockExchange {
            get {
                return ResourceManager.GetString("Res_NASDAQStockExchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Treasury Bond ETF.
        /// </summary>
        public static string Res_NationalDebtETF {
            get {
                return ResourceManager.GetString("Res_NationalDebtETF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to National Organization Code.
        /// </summary>
        public static string Res_NationalOrganizationCode {
            get {
                return ResourceManager.GetString("Res_NationalOrganizationCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ePassport.
        /// </summary>
        public static string Res_NationalPassport {
            get {
                return ResourceManager.GetString("Res_NationalPassport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Need for secondary confirmation.
        /// </summary>
        public static string Res_Needforsecondaryconfirmation {
            get {
                return ResourceManager.GetString("Res_Needforsecondaryconfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Need to login CYMEREL account before login EQD account.
        /// </summary>
        public static string Res_NeedToLoginCYMERELAccountBeforeEQDAccountLogin {
            get {
                return ResourceManager.GetString("Res_NeedToLoginCYMERELAccountBeforeEQDAccountLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Negotiable Securities.
        /// </summary>
        public static string Res_NegotiableSecurities {
            get {
                return ResourceManager.GetString("Res_NegotiableSecurities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net asset of credit account.
        /// </summary>
        public static string Res_Netassetofcreditaccount {
            get {
                return ResourceManager.GetString("Res_Netassetofcreditaccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net asset of ordinary account.
        /// </summary>
        public static string Res_Netassetofordinaryaccount {
            get {
                return ResourceManager.GetString("Res_Netassetofordinaryaccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net Assets.
        /// </summary>
        public static string Res_NetAssets {
            get {
                return ResourceManager.GetString("Res_NetAssets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net Bill Quantity.
        /// </summary>
        public static string Res_NetBillQuantity {
            get {
                return ResourceManager.GetString("Res_NetBillQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net Market Capitalization.
        /// </summary>
        public static string Res_NetMarketCapitalization {
            get {
                return ResourceManager.GetString("Res_NetMarketCapitalization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net Position.
        /// </summary>
        public static string Res_NetPosition {
            get {
                return ResourceManager.GetString("Res_NetPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net Position Amount.
        /// </summary>
        public static string Res_NetPositionAmount {
            get {
                return ResourceManager.GetString("Res_NetPositionAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net Profit And Loss.
        /// </summary>
        public static string Res_NetProfitAndLoss {
            get {
                return ResourceManager.GetString("Res_NetProfitAndLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net Purchase Amount(JingMaiJinE).
        /// </summary>
        public static string Res_NetPurchaseAmount_JingMaiJinE {
            get {
                return ResourceManager.GetString("Res_NetPurchaseAmount_JingMaiJinE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net Purchase Quantity(JingMaiShuLiang).
        /// </summary>
        public static string Res_NetPurchaseQuantity_JingMaiShuLiang {
            get {
                return ResourceManager.GetString("Res_NetPurchaseQuantity_JingMaiShuLiang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net Quantity.
        /// </summary>
        public static string Res_NetQuantity {
            get {
                return ResourceManager.GetString("Res_NetQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net Transaction Amount.
        /// </summary>
        public static string Res_NetTransactionAmount {
            get {
                return ResourceManager.GetString("Res_NetTransactionAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net Transaction Price.
        /// </summary>
        public static string Res_NetTransactionPrice {
            get {
                return ResourceManager.GetString("Res_NetTransactionPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net Value of Daily Purchase and Redemption Benchmark Unit.
        /// </summary>
        public static string Res_NetValueOfDailyPurchaseAndRedemptionBenchmarkUnit {
            get {
                return ResourceManager.GetString("Res_NetValueOfDailyPurchaseAndRedemptionBenchmarkUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Network communication is abnormal, please try again later..
        /// </summary>
        public static string Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater {
            get {
                return ResourceManager.GetString("Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Neutral.
        /// </summary>
        public static string Res_Neutral {
            get {
                return ResourceManager.GetString("Res_Neutral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New application for the amount of securities.
        /// </summary>
        public static string Res_Newapplicationfortheamountofsecurities {
            get {
                return ResourceManager.GetString("Res_Newapplicationfortheamountofsecurities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Instructions for Scanning Transaction.
        /// </summary>
        public static string Res_NewInstructionsForScanningTransaction {
            get {
                return ResourceManager.GetString("Res_NewInstructionsForScanningTransaction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Newly applied financing quota.
        /// </summary>
        public static string Res_Newlyappliedfinancingquota {
            get {
                return ResourceManager.GetString("Res_Newlyappliedfinancingquota", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Newly build.
        /// </summary>
        public static string Res_NewlyBuild {
            get {
                return ResourceManager.GetString("Res_NewlyBuild", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New.
        /// </summary>
        public static string Res_NewOrderStatusDict {
            get {
                return ResourceManager.GetString("Res_NewOrderStatusDict", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Password.
        /// </summary>
        public static string Res_NewPassword {
            get {
                return ResourceManager.GetString("Res_NewPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New password cannot be empty.
        /// </summary>
        public static string Res_NewPasswordCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_NewPasswordCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm new password.
        /// </summary>
        public static string Res_NewPasswordConfirmation {
            get {
                return ResourceManager.GetString("Res_NewPasswordConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New position.
        /// </summary>
        public static string Res_NewPosition {
            get {
                return ResourceManager.GetString("Res_NewPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to News.
        /// </summary>
        public static string Res_News {
            get {
                return ResourceManager.GetString("Res_News", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New shares, new bonds and additional issuance can all be entrusted in this menu..
        /// </summary>
        public static string Res_NewSharesNewBondsAndAdditionalIssuanceCanAllBeEntrustedInThisMenu {
            get {
                return ResourceManager.GetString("Res_NewSharesNewBondsAndAdditionalIssuanceCanAllBeEntrustedInThisMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Single Panel.
        /// </summary>
        public static string Res_NewSinglePanel {
            get {
                return ResourceManager.GetString("Res_NewSinglePanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Taiwan currency.
        /// </summary>
        public static string Res_NewTaiwanCurrency {
            get {
                return ResourceManager.GetString("Res_NewTaiwanCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Testament.
        /// </summary>
        public static string Res_NewTestament {
            get {
                return ResourceManager.GetString("Res_NewTestament", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Third Board.
        /// </summary>
        public static string Res_NewThirdBoard {
            get {
                return ResourceManager.GetString("Res_NewThirdBoard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Transaction Window.
        /// </summary>
        public static string Res_NewTransactionWindow {
            get {
                return ResourceManager.GetString("Res_NewTransactionWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New York Commodity Exchange.
        /// </summary>
        public static string Res_NewYorkCommodityExchange {
            get {
                return ResourceManager.GetString("Res_NewYorkCommodityExchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New York Mercantile Exchange.
        /// </summary>
        public static string Res_NewYorkMercantileExchange {
            get {
                return ResourceManager.GetString("Res_NewYorkMercantileExchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New York Stock Exchange.
        /// </summary>
        public static string Res_NewYorkStockExchange {
            get {
                return ResourceManager.GetString("Res_NewYorkStockExchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next page.
        /// </summary>
        public static string Res_NextPage {
            get {
                return ResourceManager.GetString("Res_NextPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Step.
        /// </summary>
        public static string Res_NextStep {
            get {
                return ResourceManager.GetString("Res_NextStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Niche market.
        /// </summary>
        public static string Res_NicheMarket {
            get {
                return ResourceManager.GetString("Res_NicheMarket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nine.
        /// </summary>
        public static string Res_Nine {
            get {
                return ResourceManager.GetString("Res_Nine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        public static string Res_No {
            get {
                return ResourceManager.GetString("Res_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No abnormity.
        /// </summary>
        public static string Res_NoAbnormity {
            get {
                return ResourceManager.GetString("Res_NoAbnormity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No available funds.
        /// </summary>
        public static string Res_NoAvailableFunds {
            get {
                return ResourceManager.GetString("Res_NoAvailableFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No column position.
        /// </summary>
        public static string Res_NoColumnPosition {
            get {
                return ResourceManager.GetString("Res_NoColumnPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No comments have been added.
        /// </summary>
        public static string Res_NoCommentsHaveBeenAdded {
            get {
                return ResourceManager.GetString("Res_NoCommentsHaveBeenAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No data to import.
        /// </summary>
        public static string Res_NoDataToImport {
            get {
                return ResourceManager.GetString("Res_NoDataToImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No deal.
        /// </summary>
        public static string Res_NoDeal {
            get {
                return ResourceManager.GetString("Res_NoDeal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Node contract quota transfer.
        /// </summary>
        public static string Res_NodeContractQuotaTransfer {
            get {
                return ResourceManager.GetString("Res_NodeContractQuotaTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Node credit assets.
        /// </summary>
        public static string Res_NodeCreditAssets {
            get {
                return ResourceManager.GetString("Res_NodeCreditAssets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Node fund transfer.
        /// </summary>
        public static string Res_NodeFundTransfer {
            get {
                return ResourceManager.GetString("Res_NodeFundTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Node margin transfer.
        /// </summary>
        public static string Res_NodeMarginTransfer {
            get {
                return ResourceManager.GetString("Res_NodeMarginTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Node shares transfer.
        /// </summary>
        public static string Res_NodeSharesTransfer {
            get {
                return ResourceManager.GetString("Res_NodeSharesTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No features found.
        /// </summary>
        public static string Res_NoFeaturesFound {
            get {
                return ResourceManager.GetString("Res_NoFeaturesFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No instance data.
        /// </summary>
        public static string Res_NoInstanceData {
            get {
                return ResourceManager.GetString("Res_NoInstanceData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No liability formed.
        /// </summary>
        public static string Res_NoLiabilityFormed {
            get {
                return ResourceManager.GetString("Res_NoLiabilityFormed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No limit.
        /// </summary>
        public static string Res_NoLimit {
            get {
                return ResourceManager.GetString("Res_NoLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No log message.
        /// </summary>
        public static string Res_NoLogMessage {
            get {
                return ResourceManager.GetString("Res_NoLogMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No more pop-up prompts.
        /// </summary>
        public static string Res_NoMorePopUpPrompts {
            get {
                return ResourceManager.GetString("Res_NoMorePopUpPrompts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No more trading.
        /// </summary>
        public static string Res_NoMoreTrading {
            get {
                return ResourceManager.GetString("Res_NoMoreTrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non-credit accounts cannot carry out the repayment transaction of selling.
        /// </summary>
        public static string Res_NonCreditAccountCannotCarryOutTheRepaymentTransactionOfSelling {
            get {
                return ResourceManager.GetString("Res_NonCreditAccountCannotCarryOutTheRepaymentTransactionOfSelling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non-market stock rate model.
        /// </summary>
        public static string Res_NonMarketStockRateModel {
            get {
                return ResourceManager.GetString("Res_NonMarketStockRateModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non one account with two locations transfer is not supported.
        /// </summary>
        public static string Res_NonOneAccountWithTwoLocationsTransferNotSupported {
            get {
                return ResourceManager.GetString("Res_NonOneAccountWithTwoLocationsTransferNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non Shanghai refund.
        /// </summary>
        public static string Res_NonShanghaiRefund {
            get {
                return ResourceManager.GetString("Res_NonShanghaiRefund", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non Shanghai Shenzhen refund.
        /// </summary>
        public static string Res_NonShanghaiShenzhenRefund {
            get {
                return ResourceManager.GetString("Res_NonShanghaiShenzhenRefund", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non trading business.
        /// </summary>
        public static string Res_NonTradingBusiness {
            get {
                return ResourceManager.GetString("Res_NonTradingBusiness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of actual backtest days.
        /// </summary>
        public static string Res_NoOfActualBacktestDays {
            get {
                return ResourceManager.GetString("Res_NoOfActualBacktestDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of basket.
        /// </summary>
        public static string Res_NoOfBasket {
            get {
                return ResourceManager.GetString("Res_NoOfBasket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of days borrowing.
        /// </summary>
        public static string Res_NoOfDaysBorrowing {
            get {
                return ResourceManager.GetString("Res_NoOfDaysBorrowing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of days remaining.
        /// </summary>
        public static string Res_NoOfDaysRemaining {
            get {
                return ResourceManager.GetString("Res_NoOfDaysRemaining", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of execution times.
        /// </summary>
        public static string Res_NoOfExecutionTimes {
            get {
                return ResourceManager.GetString("Res_NoOfExecutionTimes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of login times.
        /// </summary>
        public static string Res_NoOfLoginTimes {
            get {
                return ResourceManager.GetString("Res_NoOfLoginTimes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of order cancellation.
        /// </summary>
        public static string Res_NoOfOrderCancellation {
            get {
                return ResourceManager.GetString("Res_NoOfOrderCancellation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of order rejection.
        /// </summary>
        public static string Res_NoOfOrderRejection {
            get {
                return ResourceManager.GetString("Res_NoOfOrderRejection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of orders.
        /// </summary>
        public static string Res_NoOfOrders {
            get {
                return ResourceManager.GetString("Res_NoOfOrders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of positions.
        /// </summary>
        public static string Res_NoOfPositions {
            get {
                return ResourceManager.GetString("Res_NoOfPositions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of shares borrowing.
        /// </summary>
        public static string Res_NoOfSharesBorrowing {
            get {
                return ResourceManager.GetString("Res_NoOfSharesBorrowing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of shares can be transferred.
        /// </summary>
        public static string Res_NoOfSharesCanBeTransferred {
            get {
                return ResourceManager.GetString("Res_NoOfSharesCanBeTransferred", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. Of shares return.
        /// </summary>
        public static string Res_NoOfSharesReturn {
            get {
                return ResourceManager.GetString("Res_NoOfSharesReturn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. Of target times.
        /// </summary>
        public static string Res_NoOfTargetTimes {
            get {
                return ResourceManager.GetString("Res_NoOfTargetTimes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of weights.
        /// </summary>
        public static string Res_NoOfWeights {
            get {
                return ResourceManager.GetString("Res_NoOfWeights", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No only stock account.
        /// </summary>
        public static string Res_NoOnlyStockAccount {
            get {
                return ResourceManager.GetString("Res_NoOnlyStockAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No order.
        /// </summary>
        public static string Res_NoOrder {
            get {
                return ResourceManager.GetString("Res_NoOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No outstanding order.
        /// </summary>
        public static string Res_NoOutstandingOrder {
            get {
                return ResourceManager.GetString("Res_NoOutstandingOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No outstanding orders can be cancelled.
        /// </summary>
        public static string Res_NoOutstandingOrdersCanBeCancelled {
            get {
                return ResourceManager.GetString("Res_NoOutstandingOrdersCanBeCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No outstanding position.
        /// </summary>
        public static string Res_NoOutstandingPosition {
            get {
                return ResourceManager.GetString("Res_NoOutstandingPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No outstanding position.
        /// </summary>
        public static string Res_NoOutstandingPosition_DangQianMeiYouGuPiaoChiCang {
            get {
                return ResourceManager.GetString("Res_NoOutstandingPosition_DangQianMeiYouGuPiaoChiCang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No parameter is checked. Is it empty?.
        /// </summary>
        public static string Res_NoParameterIsCheckedIsItEmpty {
            get {
                return ResourceManager.GetString("Res_NoParameterIsCheckedIsItEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No position.
        /// </summary>
        public static string Res_NoPosition {
            get {
                return ResourceManager.GetString("Res_NoPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Position.
        /// </summary>
        public static string Res_NoPosition_WuChiCang {
            get {
                return ResourceManager.GetString("Res_NoPosition_WuChiCang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No purchase and redemption code found, continue?.
        /// </summary>
        public static string Res_NoPurchaseRedemptionCodeFoundContinue {
            get {
                return ResourceManager.GetString("Res_NoPurchaseRedemptionCodeFoundContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Qty available
        ///({0}).
        /// </summary>
        public static string Res_NoQtyAvailable_Format {
            get {
                return ResourceManager.GetString("Res_NoQtyAvailable_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No result.
        /// </summary>
        public static string Res_NoResult {
            get {
                return ResourceManager.GetString("Res_NoResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal.
        /// </summary>
        public static string Res_Normal {
            get {
                return ResourceManager.GetString("Res_Normal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal.
        /// </summary>
        public static string Res_Normal_ZhengChang {
            get {
                return ResourceManager.GetString("Res_Normal_ZhengChang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal account.
        /// </summary>
        public static string Res_NormalAccount {
            get {
                return ResourceManager.GetString("Res_NormalAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal borrow&amp;lend securities.
        /// </summary>
        public static string Res_NormalBorrowSecurities {
            get {
                return ResourceManager.GetString("Res_NormalBorrowSecurities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal commission.
        /// </summary>
        public static string Res_NormalCommission {
            get {
                return ResourceManager.GetString("Res_NormalCommission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal order.
        /// </summary>
        public static string Res_NormalOrder {
            get {
                return ResourceManager.GetString("Res_NormalOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal user.
        /// </summary>
        public static string Res_NormalUser {
            get {
                return ResourceManager.GetString("Res_NormalUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No selected any stocks.
        /// </summary>
        public static string Res_NoSelectAnyStocks {
            get {
                return ResourceManager.GetString("Res_NoSelectAnyStocks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No strategic framework trading authority.
        /// </summary>
        public static string Res_NoStrategicFrameworkTradingAuthority {
            get {
                return ResourceManager.GetString("Res_NoStrategicFrameworkTradingAuthority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No subscription and redemption allowed.
        /// </summary>
        public static string Res_NoSubscriptionRedemptionAllowed {
            get {
                return ResourceManager.GetString("Res_NoSubscriptionRedemptionAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Substitution.
        /// </summary>
        public static string Res_NoSubstitution {
            get {
                return ResourceManager.GetString("Res_NoSubstitution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No suitable strategy can be used.
        /// </summary>
        public static string Res_NoSuitableStrategyCanBeUsed {
            get {
                return ResourceManager.GetString("Res_NoSuitableStrategyCanBeUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not accepted.
        /// </summary>
        public static string Res_NotAccepted {
            get {
                return ResourceManager.GetString("Res_NotAccepted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not apply for credit limits.
        /// </summary>
        public static string Res_NotApplyForCreditLimits {
            get {
                return ResourceManager.GetString("Res_NotApplyForCreditLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not yet set.
        /// </summary>
        public static string Res_NoTargetSet {
            get {
                return ResourceManager.GetString("Res_NoTargetSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not at all.
        /// </summary>
        public static string Res_NotAtAll {
            get {
                return ResourceManager.GetString("Res_NotAtAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not authorized, please contact the staff for authorization..
        /// </summary>
        public static string Res_NotAuthorizedPleaseContactTheStaffForAuthorization {
            get {
                return ResourceManager.GetString("Res_NotAuthorizedPleaseContactTheStaffForAuthorization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not calculating the latest round of floating profits.
        /// </summary>
        public static string Res_NotCalculatingTheLatestRoundOfFloatingProfits {
            get {
                return ResourceManager.GetString("Res_NotCalculatingTheLatestRoundOfFloatingProfits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not during trading hours.
        /// </summary>
        public static string Res_NotDuringTradingHours {
            get {
                return ResourceManager.GetString("Res_NotDuringTradingHours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not editable.
        /// </summary>
        public static string Res_NotEditable {
            get {
                return ResourceManager.GetString("Res_NotEditable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not EqualTo.
        /// </summary>
        public static string Res_NotEqualTo {
            get {
                return ResourceManager.GetString("Res_NotEqualTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note: Select up to 10.
        /// </summary>
        public static string Res_NoteSelectUpTo10 {
            get {
                return ResourceManager.GetString("Res_NoteSelectUpTo10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note : SingleParameter1 is loaded by default in the single order interface.
        /// </summary>
        public static string Res_NoteSingleParameter1IsLoadedByDefaultInTheSingleOrderInterface {
            get {
                return ResourceManager.GetString("Res_NoteSingleParameter1IsLoadedByDefaultInTheSingleOrderInterface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note that the transaction amount has been updated in DBF format.
        /// </summary>
        public static string Res_NoteThatTheTransactionAmountHasBeenUpdatedInDBFFormat {
            get {
                return ResourceManager.GetString("Res_NoteThatTheTransactionAmountHasBeenUpdatedInDBFFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note : the market connection is disconnected, the local market update is not enabled.。.
        /// </summary>
        public static string Res_NoteTheMarketConnectionIsDisconnectedTheLocalMarketUpdateIsNot {
            get {
                return ResourceManager.GetString("Res_NoteTheMarketConnectionIsDisconnectedTheLocalMarketUpdateIsNot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not for sale list.
        /// </summary>
        public static string Res_NotForSaleList {
            get {
                return ResourceManager.GetString("Res_NotForSaleList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not grouped.
        /// </summary>
        public static string Res_NotGrouped {
            get {
                return ResourceManager.GetString("Res_NotGrouped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nothing.
        /// </summary>
        public static string Res_Nothing {
            get {
                return ResourceManager.GetString("Res_Nothing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nothing.
        /// </summary>
        public static string Res_Nothing_PingKong {
            get {
                return ResourceManager.GetString("Res_Nothing_PingKong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not in the position list, please re-enter.
        /// </summary>
        public static string Res_NotInPositionListPleaseReEnter {
            get {
                return ResourceManager.GetString("Res_NotInPositionListPleaseReEnter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not installed Java yet.
        /// </summary>
        public static string Res_NotInstalledJavaYet {
            get {
                return ResourceManager.GetString("Res_NotInstalledJavaYet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not logged in.
        /// </summary>
        public static string Res_NotLoggedIn {
            get {
                return ResourceManager.GetString("Res_NotLoggedIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not logged in account yet, no neecd to log out.
        /// </summary>
        public static string Res_NotLoggedInAccountYetNoNeecdToLogOut {
            get {
                return ResourceManager.GetString("Res_NotLoggedInAccountYetNoNeecdToLogOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not logged in or not authorized.
        /// </summary>
        public static string Res_NotLoggedInOrNotAuthorized {
            get {
                return ResourceManager.GetString("Res_NotLoggedInOrNotAuthorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not necessary for Shanghai and Shenzhen.
        /// </summary>
        public static string Res_NotNecessaryForShanghaiAndShenzhen {
            get {
                return ResourceManager.GetString("Res_NotNecessaryForShanghaiAndShenzhen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not necessary for Shanghai stock market.
        /// </summary>
        public static string Res_NotNecessaryForShanghaiStockMarket {
            get {
                return ResourceManager.GetString("Res_NotNecessaryForShanghaiStockMarket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not overdue.
        /// </summary>
        public static string Res_NotOverdue {
            get {
                return ResourceManager.GetString("Res_NotOverdue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No transaction cancellation intervals(sec).
        /// </summary>
        public static string Res_NoTransactionCancellationIntervalSec {
            get {
                return ResourceManager.GetString("Res_NoTransactionCancellationIntervalSec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No transaction cancellation intervals(second(s)) : {0}.
        /// </summary>
        public static string Res_NoTransactionCancellationIntervalSeconds0_Format {
            get {
                return ResourceManager.GetString("Res_NoTransactionCancellationIntervalSeconds0_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not satisfied with selling {0}, difference {1}.
        /// </summary>
        public static string Res_NotSatisfiedWithSelling_Format {
            get {
                return ResourceManager.GetString("Res_NotSatisfiedWithSelling_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not selecting the end date of the extension means that the extension will be applied for according to the original deadline of the agreed contract..
        /// </summary>
        public static string Res_NotSelectingTheEndDateOfTheExtensionMeansThatTheExtensionWillBeAppliedForAccordingToTheOriginalDeadlineOfTheAgreedContract {
            get {
                return ResourceManager.GetString("Res_NotSelectingTheEndDateOfTheExtensionMeansThatTheExtensionWillBeAppliedForAccordingToTheOriginalDeadlineOfTheAgreedContract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not started.
        /// </summary>
        public static string Res_NotStarted {
            get {
                return ResourceManager.GetString("Res_NotStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not time to apply for securities(tips).
        /// </summary>
        public static string Res_NotTimeToApplyForSecuritiesTips {
            get {
                return ResourceManager.GetString("Res_NotTimeToApplyForSecuritiesTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not triggered.
        /// </summary>
        public static string Res_NotTriggered {
            get {
                return ResourceManager.GetString("Res_NotTriggered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not a valid number.
        /// </summary>
        public static string Res_NotValidNumber {
            get {
                return ResourceManager.GetString("Res_NotValidNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not vote.
        /// </summary>
        public static string Res_NotVote {
            get {
                return ResourceManager.GetString("Res_NotVote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not yet logged in.
        /// </summary>
        public static string Res_NotYetLoggedIn {
            get {
                return ResourceManager.GetString("Res_NotYetLoggedIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No valid trading order has been generated. Please check the position and ….
        /// </summary>
        public static string Res_NoValidTradingOrderHasBeenGeneratedPleaseCheckThePositionAnd {
            get {
                return ResourceManager.GetString("Res_NoValidTradingOrderHasBeenGeneratedPleaseCheckThePositionAnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Now update the old format DBF file to the new format. If you need to keep the old ….
        /// </summary>
        public static string Res_NowUpdateTheOldFormatDBFFileToTheNewFormatIfYouNeedToKeepTheOld {
            get {
                return ResourceManager.GetString("Res_NowUpdateTheOldFormatDBFFileToTheNewFormatIfYouNeedToKeepTheOld", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Null value.
        /// </summary>
        public static string Res_NullValue {
            get {
                return ResourceManager.GetString("Res_NullValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number.
        /// </summary>
        public static string Res_Number {
            get {
                return ResourceManager.GetString("Res_Number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of algorithms.
        /// </summary>
        public static string Res_NumberOfAlgorithms {
            get {
                return ResourceManager.GetString("Res_NumberOfAlgorithms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of appointments.
        /// </summary>
        public static string Res_NumberOfAppointments {
            get {
                return ResourceManager.GetString("Res_NumberOfAppointments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of bonds that can be returned in cash.
        /// </summary>
        public static string Res_NumberOfBondsThatCanBeReturnedInCash {
            get {
                return ResourceManager.GetString("Res_NumberOfBondsThatCanBeReturnedInCash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of cancellations.
        /// </summary>
        public static string Res_NumberOfCancellations {
            get {
                return ResourceManager.GetString("Res_NumberOfCancellations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of commissions.
        /// </summary>
        public static string Res_NumberOfCommissions {
            get {
                return ResourceManager.GetString("Res_NumberOfCommissions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of consignments.
        /// </summary>
        public static string Res_NumberOfConsignments {
            get {
                return ResourceManager.GetString("Res_NumberOfConsignments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of constituent stocks.
        /// </summary>
        public static string Res_NumberOfConstituentStocks {
            get {
                return ResourceManager.GetString("Res_NumberOfConstituentStocks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of constituent stocks.
        /// </summary>
        public static string Res_NumberOfConstituentStocks_ChengFenGuShuLiangFangShi {
            get {
                return ResourceManager.GetString("Res_NumberOfConstituentStocks_ChengFenGuShuLiangFangShi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of constituent stocks.
        /// </summary>
        public static string Res_NumberOfConstituentStocks1 {
            get {
                return ResourceManager.GetString("Res_NumberOfConstituentStocks1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of copies.
        /// </summary>
        public static string Res_NumberOfCopies {
            get {
                return ResourceManager.GetString("Res_NumberOfCopies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of coupons returned on the same day.
        /// </summary>
        public static string Res_NumberOfCouponsReturnedOnTheSameDay {
            get {
                return ResourceManager.GetString("Res_NumberOfCouponsReturnedOnTheSameDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number Of Current Combinations.
        /// </summary>
        public static string Res_NumberOfCurrentCombinations {
            get {
                return ResourceManager.GetString("Res_NumberOfCurrentCombinations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of declarations.
        /// </summary>
        public static string Res_NumberOfDeclarations {
            get {
                return ResourceManager.GetString("Res_NumberOfDeclarations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of Detachable Combinations.
        /// </summary>
        public static string Res_NumberOfDetachableCombinations {
            get {
                return ResourceManager.GetString("Res_NumberOfDetachableCombinations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of exhibitions.
        /// </summary>
        public static string Res_NumberOfExhibitions {
            get {
                return ResourceManager.GetString("Res_NumberOfExhibitions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of exhibitions.
        /// </summary>
        public static string Res_NumberOfExhibitions_ZhanQiCiShu {
            get {
                return ResourceManager.GetString("Res_NumberOfExhibitions_ZhanQiCiShu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of extended periods already proposed.
        /// </summary>
        public static string Res_NumberOfExtendedPeriodsAlreadyProposed {
            get {
                return ResourceManager.GetString("Res_NumberOfExtendedPeriodsAlreadyProposed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of extension applications.
        /// </summary>
        public static string Res_NumberOfExtensionApplications {
            get {
                return ResourceManager.GetString("Res_NumberOfExtensionApplications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of futures corresponding to basket.
        /// </summary>
        public static string Res_NumberOfFuturesCorrespondingToBasket {
            get {
                return ResourceManager.GetString("Res_NumberOfFuturesCorrespondingToBasket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of latest startup algorithms.
        /// </summary>
        public static string Res_NumberOfLatestStartupAlgorithms {
            get {
                return ResourceManager.GetString("Res_NumberOfLatestStartupAlgorithms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of orders({4})-[EndPrice({0}),StartingPrice({1}),PriceDifference({2}),{3} / {4} = {5}].
        /// </summary>
        public static string Res_NumberOfOrdersEndPriceStartingPricePriceDifference1 {
            get {
                return ResourceManager.GetString("Res_NumberOfOrdersEndPriceStartingPricePriceDifference1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of portfolio holdings.
        /// </summary>
        public static string Res_NumberOfPortfolioHoldings {
            get {
                return ResourceManager.GetString("Res_NumberOfPortfolioHoldings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of positions.
        /// </summary>
        public static string Res_NumberOfPositions {
            get {
                return ResourceManager.GetString("Res_NumberOfPositions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of rejected transactions.
        /// </summary>
        public static string Res_NumberOfRejectedTransactions {
            get {
                return ResourceManager.GetString("Res_NumberOfRejectedTransactions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of shares allocated(FenPeiGuPiaoShu).
        /// </summary>
        public static string Res_NumberOfSharesAllocated_FenPeiGuPiaoShu {
            get {
                return ResourceManager.GetString("Res_NumberOfSharesAllocated_FenPeiGuPiaoShu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of shares declared.
        /// </summary>
        public static string Res_NumberOfSharesDeclared {
            get {
                return ResourceManager.GetString("Res_NumberOfSharesDeclared", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of single transaction.
        /// </summary>
        public static string Res_NumberOfSingleTransaction {
            get {
                return ResourceManager.GetString("Res_NumberOfSingleTransaction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of single transactions(10000s Shares).
        /// </summary>
        public static string Res_NumberOfSingleTransactions10000Shares {
            get {
                return ResourceManager.GetString("Res_NumberOfSingleTransactions10000Shares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of startup failures.
        /// </summary>
        public static string Res_NumberOfStartupFailures {
            get {
                return ResourceManager.GetString("Res_NumberOfStartupFailures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of transactions.
        /// </summary>
        public static string Res_NumberOfTransactions {
            get {
                return ResourceManager.GetString("Res_NumberOfTransactions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of transactions(YiChengJiaoShuLiang).
        /// </summary>
        public static string Res_NumberOfTransactions_YiChengJiaoShuLiang {
            get {
                return ResourceManager.GetString("Res_NumberOfTransactions_YiChengJiaoShuLiang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of weighted shares.
        /// </summary>
        public static string Res_NumberOfWeightedShares {
            get {
                return ResourceManager.GetString("Res_NumberOfWeightedShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number withdrawn.
        /// </summary>
        public static string Res_NumberWithdrawn {
            get {
                return ResourceManager.GetString("Res_NumberWithdrawn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Numerical value.
        /// </summary>
        public static string Res_NumericalValue {
            get {
                return ResourceManager.GetString("Res_NumericalValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Obtain.
        /// </summary>
        public static string Res_Obtain {
            get {
                return ResourceManager.GetString("Res_Obtain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Obtain ETF fee parameters failed.
        /// </summary>
        public static string Res_ObtainETFFeeParametersFailed {
            get {
                return ResourceManager.GetString("Res_ObtainETFFeeParametersFailed", resourceCulture);
            }
        }
    }
}
