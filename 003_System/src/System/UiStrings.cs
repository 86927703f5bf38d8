namespace System {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    public partial class UiStrings {

		/// <summary>
		///   查找类似 For cross-market ETFs (foreign stock submission): This operation will not trade the cross-market part of our trading account 的本地化字符串。
		/// </summary>
        public static string Res_ForCrossMarketETFThisOperationWillNotTradeTheCrossMarketPartOf {
            get {
                // The key string must match the entry name in the .resx file exactly, because
                // lookup is case-sensitive by default. Renaming this property leaves lookup
                // unchanged, but editing the string breaks it. If no culture, including the
                // neutral one, has the key, GetString returns null rather than throwing, so
                // callers that format or measure the text must allow for null.
                return ResourceManager.GetString("Res_ForCrossMarketETFThisOperationWillNotTradeTheCrossMarketPartOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Deposit balance 的本地化字符串。
        /// </summary>
        public static string Res_ForegiftBalance {
            get {
                return ResourceManager.GetString("Res_ForegiftBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Foreign passport 的本地化字符串。
        /// </summary>
        public static string Res_ForeignPassport {
            get {
                return ResourceManager.GetString("Res_ForeignPassport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 For enquiries, please contact us 的本地化字符串。
        /// </summary>
        public static string Res_ForEnquiriesPleaseContactUsAt864008180338Or85222379338 {
            get {
                return ResourceManager.GetString("Res_ForEnquiriesPleaseContactUsAt864008180338Or85222379338", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  (June, September, December) 的本地化字符串。
        /// </summary>
        public static string Res_ForFive {
            // The text starts with a space and is only a parenthesised month list, so it is meant
            // to be appended to a preceding label. Translations must keep that leading space or
            // the joined text runs together.
            get {
                return ResourceManager.GetString("Res_ForFive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 For manual order filling, price is default to the Best Bid/Best Ask on our BBO 的本地化字符串。
        /// </summary>
        public static string Res_ForManualOrderFillingPriceIsDefault {
            get {
                return ResourceManager.GetString("Res_ForManualOrderFillingPriceIsDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Format Description 的本地化字符串。
        /// </summary>
        public static string Res_FormatDescription {
            get {
                return ResourceManager.GetString("Res_FormatDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Format error: Name or value contains Comma (,) or missing value. 的本地化字符串。
        /// </summary>
        public static string Res_FormatErrorNameOrValueContainsOrMissingValue {
            get {
                // This message assumes the comma is the field separator described by
                // Res_FormatExplanationForMultiStrategyCombinationOrdering. If that separator
                // changes, both texts need to change together.
                return ResourceManager.GetString("Res_FormatErrorNameOrValueContainsOrMissingValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Format: Name, Value, Unit (If exist) 的本地化字符串。
        /// </summary>
        public static string Res_FormatExplanationForMultiStrategyCombinationOrdering {
            // The format text names comma-separated fields (Name, Value, Unit). It pairs with
            // Res_FormatErrorNameOrValueContainsOrMissingValue, which reports a comma inside a
            // field or a missing value, so the two messages must describe the same separator.
            get {
                return ResourceManager.GetString("Res_FormatExplanationForMultiStrategyCombinationOrdering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 ... 的本地化字符串。
        /// </summary>
        public static string Res_Formating_Ellipsis {
            get {
                return ResourceManager.GetString("Res_Formating_Ellipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Formula 的本地化字符串。
        /// </summary>
        public static string Res_Formula {
            get {
                return ResourceManager.GetString("Res_Formula", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Formula Table 的本地化字符串。
        /// </summary>
        public static string Res_FormulaTable {
            get {
                return ResourceManager.GetString("Res_FormulaTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 For non-futures subject and  or settlement day calculation, please select "None" 的本地化字符串。
        /// </summary>
        public static string Res_ForNonFuturesSubjectPleaseSelectNone {
            get {
                return ResourceManager.GetString("Res_ForNonFuturesSubjectPleaseSelectNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 For single cancellation, please click the status (text) of the corresponding 的本地化字符串。
        /// </summary>
        public static string Res_ForSingleCancellationPleaseClickTheStatusTextOfTheCorresponding {
            get {
                return ResourceManager.GetString("Res_ForSingleCancellationPleaseClickTheStatusTextOfTheCorresponding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 For the security of your  s account, please make sure to change the login 的本地化字符串。
        /// </summary>
        public static string Res_ForTheSecurityOfYourCatsAccountPleaseMakeSureToChangeTheLogin {
            get {
                return ResourceManager.GetString("Res_ForTheSecurityOfYourCatsAccountPleaseMakeSureToChangeTheLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Forward 的本地化字符串。
        /// </summary>
        public static string Res_Forward {
            get {
                return ResourceManager.GetString("Res_Forward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Forward+reverse rounds 的本地化字符串。
        /// </summary>
        public static string Res_ForwardAndReverseRounds {
            get {
                return ResourceManager.GetString("Res_ForwardAndReverseRounds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Forward contract 的本地化字符串。
        /// </summary>
        public static string Res_ForwardContract {
            get {
                return ResourceManager.GetString("Res_ForwardContract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 For-style cheats are open-ended transactions, purchases and redemptions are generated 20 mins after placing orders. 的本地化字符串。
        /// </summary>
        public static string Res_ForWardTips {
            get {
                // The timing stated in this tip is display text only. Nothing in this accessor
                // enforces it.
                return ResourceManager.GetString("Res_ForWardTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  (March, June, September, December) 的本地化字符串。
        /// </summary>
        public static string Res_Four {
            // The text starts with a space for the same reason as Res_ForFive and is appended
            // after a label. This quarterly list has four months where that one has three, so the
            // two keys are not interchangeable.
            get {
                return ResourceManager.GetString("Res_Four", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fracture 的本地化字符串。
        /// </summary>
        public static string Res_Fracture {
            get {
                return ResourceManager.GetString("Res_Fracture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Free Admission 的本地化字符串。
        /// </summary>
        public static string Res_FreeAdmission {
            get {
                return ResourceManager.GetString("Res_FreeAdmission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Free margin 的本地化字符串。
        /// </summary>
        public static string Res_FreeMargin {
            get {
                return ResourceManager.GetString("Res_FreeMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Freeze margin 的本地化字符串。
        /// </summary>
        public static string Res_FreezeMargin {
            get {
                return ResourceManager.GetString("Res_FreezeMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Daily transaction frozen quantity 的本地化字符串。
        /// </summary>
        public static string Res_FreezeQuantityForTheDay {
            get {
                return ResourceManager.GetString("Res_FreezeQuantityForTheDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Freezing service charge 的本地化字符串。
        /// </summary>
        public static string Res_FreezingServiceCharge {
            get {
                return ResourceManager.GetString("Res_FreezingServiceCharge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 From 的本地化字符串。
        /// </summary>
        public static string Res_From {
            get {
                return ResourceManager.GetString("Res_From", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 From the margin tab to the securities lending tip information 的本地化字符串。
        /// </summary>
        public static string Res_FromMarginTabToSecuritiesLendingTipInfo {
            get {
                return ResourceManager.GetString("Res_FromMarginTabToSecuritiesLendingTipInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 From the expiration date of the contract 的本地化字符串。
        /// </summary>
        public static string Res_FromTheExpirationDateOfTheContract {
            get {
                return ResourceManager.GetString("Res_FromTheExpirationDateOfTheContract", resourceCulture);
            }
        }

		/// <summary>
		///   查找类似 Frozen amount 的本地化字符串。
		/// </summary>
        public static string Res_FrozenAmount {
            get {
                return ResourceManager.GetString("Res_FrozenAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Frozen Fund 的本地化字符串。
        /// </summary>
        public static string Res_FrozenFund {
            get {
                return ResourceManager.GetString("Res_FrozenFund", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Frozen quanitiy 的本地化字符串。
        /// </summary>
        public static string Res_FrozenQuanitiy {
            get {
                return ResourceManager.GetString("Res_FrozenQuanitiy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 FTAIWA+ 的本地化字符串。
        /// </summary>
        public static string Res_FTAIWAP {
            get {
                return ResourceManager.GetString("Res_FTAIWAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 FTAIWAP+ 的本地化字符串。
        /// </summary>
        public static string Res_FTAIWAPPlus {
            get {
                // This key is distinct from Res_FTAIWAP, and the two labels differ in their
                // English text. Code that picks one by name must use the exact key.
                return ResourceManager.GetString("Res_FTAIWAPPlus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 FTD Trade 的本地化字符串。
        /// </summary>
        public static string Res_FTDTrade {
            get {
                return ResourceManager.GetString("Res_FTDTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 The FTT 0 d Trade Automatic Export Execution statistics information completed file has 的本地化字符串。
        /// </summary>
        public static string Res_FTT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                // The English text ends with "has", so the caller appends the file path or further
                // text after it.
                return ResourceManager.GetString("Res_FTT0DTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Full account name 的本地化字符串。
        /// </summary>
        public static string Res_FullAccountName {
            get {
                return ResourceManager.GetString("Res_FullAccountName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Full amount 的本地化字符串。
        /// </summary>
        public static string Res_FullAmount {
            get {
                return ResourceManager.GetString("Res_FullAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Full authorization 的本地化字符串。
        /// </summary>
        public static string Res_FullAuthorization {
            get {
                return ResourceManager.GetString("Res_FullAuthorization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Full loading of product code table has been submitted (please refresh the quote) 的本地化字符串。
        /// </summary>
        public static string Res_FullLoadingOfProductCodeTableHasBeenSubmitted {
            get {
                return ResourceManager.GetString("Res_FullLoadingOfProductCodeTableHasBeenSubmitted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Full speed buy back price 的本地化字符串。
        /// </summary>
        public static string Res_FullSpeedBuyBackPrice {
            get {
                return ResourceManager.GetString("Res_FullSpeedBuyBackPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fullspeedrepurchaseprice 的本地化字符串。
        /// </summary>
        public static string Res_Fullspeedrepurchaseprice {
            get {
                return ResourceManager.GetString("Res_Fullspeedrepurchaseprice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Full transaction price 的本地化字符串。
        /// </summary>
        public static string Res_FullTransactionPrice {
            get {
                return ResourceManager.GetString("Res_FullTransactionPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund 的本地化字符串。
        /// </summary>
        public static string Res_Fund {
            get {
                return ResourceManager.GetString("Res_Fund", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund 的本地化字符串。
        /// </summary>
        public static string Res_Fund_JiJin {
            // The English text matches Res_Fund, but the key is separate, so other languages can
            // word the two differently. Merging the two keys would force one translation onto both
            // places.
            get {
                return ResourceManager.GetString("Res_Fund_JiJin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund account 的本地化字符串。
        /// </summary>
        public static string Res_FundAccount {
            get {
                return ResourceManager.GetString("Res_FundAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund account 的本地化字符串。
        /// </summary>
        public static string Res_FundAccount1 {
            // The English text matches Res_FundAccount, but the key is separate, so each use can
            // be translated on its own.
            get {
                return ResourceManager.GetString("Res_FundAccount1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 The fund account cannot be empty 的本地化字符串。
        /// </summary>
        public static string Res_FundAccountCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_FundAccountCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund account login 的本地化字符串。
        /// </summary>
        public static string Res_FundAccountLogin {
            get {
                return ResourceManager.GetString("Res_FundAccountLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund account login failed 的本地化字符串。
        /// </summary>
        public static string Res_FundAccountLoginFailed {
            get {
                return ResourceManager.GetString("Res_FundAccountLoginFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund account type 的本地化字符串。
        /// </summary>
        public static string Res_FundAccountType {
            get {
                return ResourceManager.GetString("Res_FundAccountType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund account type cannot be empty 的本地化字符串。
        /// </summary>
        public static string Res_FundAccountTypeCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_FundAccountTypeCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund addition within the portfolio 的本地化字符串。
        /// </summary>
        public static string Res_FundAdditionWithinThePortfolio {
            get {
                return ResourceManager.GetString("Res_FundAdditionWithinThePortfolio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund allocate 的本地化字符串。
        /// </summary>
        public static string Res_FundAllocate {
            get {
                return ResourceManager.GetString("Res_FundAllocate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund allocation failed 的本地化字符串。
        /// </summary>
        public static string Res_FundAllocationFailed {
            get {
                return ResourceManager.GetString("Res_FundAllocationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 FundAllocationFailed_ZiJinDiaoBoShiBai 的本地化字符串。
        /// </summary>
        public static string Res_FundAllocationFailed_ZiJinDiaoBoShiBai {
            get {
                return ResourceManager.GetString("Res_FundAllocationFailed_ZiJinDiaoBoShiBai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund can be used for purchasing Collateral 的本地化字符串。
        /// </summary>
        public static string Res_FundCanBeUsedForPurchasingCollateral {
            get {
                return ResourceManager.GetString("Res_FundCanBeUsedForPurchasingCollateral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund can be used for purchasing MARGIN financing products 的本地化字符串。
        /// </summary>
        public static string Res_FundCanBeUsedForPurchasingMarginFinancingProducts {
            get {
                return ResourceManager.GetString("Res_FundCanBeUsedForPurchasingMarginFinancingProducts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund can be withdrawn 的本地化字符串。
        /// </summary>
        public static string Res_FundCanBeWithdrawn {
            get {
                return ResourceManager.GetString("Res_FundCanBeWithdrawn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund company 的本地化字符串。
        /// </summary>
        public static string Res_FundCompany {
            get {
                return ResourceManager.GetString("Res_FundCompany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Management and operation expense of fund company 的本地化字符串。
        /// </summary>
        public static string Res_FundCompanyExpenses {
            get {
                return ResourceManager.GetString("Res_FundCompanyExpenses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund house commission rate 的本地化字符串。
        /// </summary>
        public static string Res_FundHouseCommissionRate {
            get {
                return ResourceManager.GetString("Res_FundHouseCommissionRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund management 的本地化字符串。
        /// </summary>
        public static string Res_FundManagement {
            get {
                return ResourceManager.GetString("Res_FundManagement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund market value 的本地化字符串。
        /// </summary>
        public static string Res_FundMarketValue {
            get {
                return ResourceManager.GetString("Res_FundMarketValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Funds can be repaid 的本地化字符串。
        /// </summary>
        public static string Res_FundsCanBeRepaid {
            get {
                return ResourceManager.GetString("Res_FundsCanBeRepaid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Funds code 的本地化字符串。
        /// </summary>
        public static string Res_FundsCode {
            get {
                return ResourceManager.GetString("Res_FundsCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund shares 的本地化字符串。
        /// </summary>
        public static string Res_FundShares {
            get {
                return ResourceManager.GetString("Res_FundShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Funds trading(Short interest) 的本地化字符串。
        /// </summary>
        public static string Res_FundsTrading {
            get {
                return ResourceManager.GetString("Res_FundsTrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Funds used(Loan of return) 的本地化字符串。
        /// </summary>
        public static string Res_FundsUsed {
            get {
                return ResourceManager.GetString("Res_FundsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund transfer 的本地化字符串。
        /// </summary>
        public static string Res_FundTransfer {
            get {
                return ResourceManager.GetString("Res_FundTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund transfer batch 的本地化字符串。
        /// </summary>
        public static string Res_FundTransferBatch {
            get {
                return ResourceManager.GetString("Res_FundTransferBatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Fund transfer failed 的本地化字符串。
        /// </summary>
        public static string Res_FundTransferFailed {
            get {
                return ResourceManager.GetString("Res_FundTransferFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures 的本地化字符串。
        /// </summary>
        public static string Res_Futures {
            get {
                return ResourceManager.GetString("Res_Futures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures account 的本地化字符串。
        /// </summary>
        public static string Res_FuturesAccount {
            get {
                return ResourceManager.GetString("Res_FuturesAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures account funds 的本地化字符串。
        /// </summary>
        public static string Res_FuturesAccountFunds {
            get {
                return ResourceManager.GetString("Res_FuturesAccountFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures arbitrage 的本地化字符串。
        /// </summary>
        public static string Res_FuturesArbitrage {
            get {
                return ResourceManager.GetString("Res_FuturesArbitrage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures contract (UEST measurement comparison) 的本地化字符串。
        /// </summary>
        public static string Res_FuturesContract_BasketEtf {
            get {
                return ResourceManager.GetString("Res_FuturesContract_BasketEtf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures demo 的本地化字符串。
        /// </summary>
        public static string Res_FuturesDemo {
            get {
                return ResourceManager.GetString("Res_FuturesDemo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures dynamic equity 的本地化字符串。
        /// </summary>
        public static string Res_FuturesDynamicEquity {
            get {
                return ResourceManager.GetString("Res_FuturesDynamicEquity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures full time interval 的本地化字符串。
        /// </summary>
        public static string Res_FuturesFullTimeInterval {
            get {
                return ResourceManager.GetString("Res_FuturesFullTimeInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures grouping 的本地化字符串。
        /// </summary>
        public static string Res_FuturesGrouping {
            get {
                return ResourceManager.GetString("Res_FuturesGrouping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures hedging mark 的本地化字符串。
        /// </summary>
        public static string Res_FuturesHedgingMark {
            get {
                return ResourceManager.GetString("Res_FuturesHedgingMark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures market making 的本地化字符串。
        /// </summary>
        public static string Res_FuturesMarketMaking {
            get {
                return ResourceManager.GetString("Res_FuturesMarketMaking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures market total value 的本地化字符串。
        /// </summary>
        public static string Res_FuturesMarketTotalValue {
            get {
                return ResourceManager.GetString("Res_FuturesMarketTotalValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures market value 的本地化字符串。
        /// </summary>
        public static string Res_FuturesMarketValue {
            get {
                return ResourceManager.GetString("Res_FuturesMarketValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures optional stock 的本地化字符串。
        /// </summary>
        public static string Res_FuturesOptionalStock {
            get {
                return ResourceManager.GetString("Res_FuturesOptionalStock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures position 的本地化字符串。
        /// </summary>
        public static string Res_FuturesPosition {
            get {
                return ResourceManager.GetString("Res_FuturesPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures price 的本地化字符串。
        /// </summary>
        public static string Res_FuturesPrice {
            get {
                return ResourceManager.GetString("Res_FuturesPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures product code 的本地化字符串。
        /// </summary>
        public static string Res_FuturesProductCode {
            get {
                return ResourceManager.GetString("Res_FuturesProductCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures quotation 的本地化字符串。
        /// </summary>
        public static string Res_FuturesQuotation {
            get {
                return ResourceManager.GetString("Res_FuturesQuotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures rollover 的本地化字符串。
        /// </summary>
        public static string Res_FuturesRollover {
            get {
                return ResourceManager.GetString("Res_FuturesRollover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures spot arbitrage 的本地化字符串。
        /// </summary>
        public static string Res_FuturesSpotArbitrage {
            get {
                return ResourceManager.GetString("Res_FuturesSpotArbitrage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures spot arbitrage to opening position 的本地化字符串。
        /// </summary>
        public static string Res_FuturesSpotArbitrageToOpeningPosition {
            get {
                return ResourceManager.GetString("Res_FuturesSpotArbitrageToOpeningPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures Trading 的本地化字符串。
        /// </summary>
        public static string Res_FuturesTrading {
            get {
                return ResourceManager.GetString("Res_FuturesTrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures transaction amount 的本地化字符串。
        /// </summary>
        public static string Res_FuturesTransactionAmount {
            get {
                return ResourceManager.GetString("Res_FuturesTransactionAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures varieties 的本地化字符串。
        /// </summary>
        public static string Res_FuturesVarieties {
            get {
                return ResourceManager.GetString("Res_FuturesVarieties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Futures varieties code 的本地化字符串。
        /// </summary>
        public static string Res_FuturesVarietyCode {
            get {
                return ResourceManager.GetString("Res_FuturesVarietyCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 FX FUTURES 的本地化字符串。
        /// </summary>
        public static string Res_FXFutures {
            get {
                return ResourceManager.GetString("Res_FXFutures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 FX futures code 的本地化字符串。
        /// </summary>
        public static string Res_FXFuturesCode {
            get {
                return ResourceManager.GetString("Res_FXFuturesCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  Effective declaration price range: -10 ~ 10% 的本地化字符串。
        /// </summary>
        public static string Res_GEMEffectiveDeclarationPriceRangeTip {
            // The text begins with a space, so it is meant to follow other text. The range in it
            // is display text only and is not read back as a number here.
            get {
                return ResourceManager.GetString("Res_GEMEffectiveDeclarationPriceRangeTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General account type 的本地化字符串。
        /// </summary>
        public static string Res_GeneralAccountType {
            get {
                return ResourceManager.GetString("Res_GeneralAccountType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General business position 的本地化字符串。
        /// </summary>
        public static string Res_GeneralBusinessPosition {
            get {
                return ResourceManager.GetString("Res_GeneralBusinessPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General business position 1  Special business position 2 的本地化字符串。
        /// </summary>
        public static string Res_GeneralBusinessPosition1SpecialBusinessPosition2 {
            get {
                return ResourceManager.GetString("Res_GeneralBusinessPosition1SpecialBusinessPosition2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General conversion 的本地化字符串。
        /// </summary>
        public static string Res_GeneralConversion {
            get {
                return ResourceManager.GetString("Res_GeneralConversion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General entrustment 的本地化字符串。
        /// </summary>
        public static string Res_GeneralEntrustment {
            get {
                return ResourceManager.GetString("Res_GeneralEntrustment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General ledger table 的本地化字符串。
        /// </summary>
        public static string Res_GeneralLedgerTable {
            get {
                return ResourceManager.GetString("Res_GeneralLedgerTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General news 的本地化字符串。
        /// </summary>
        public static string Res_GeneralNews {
            get {
                return ResourceManager.GetString("Res_GeneralNews", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 The complete file path of General policy auto export execution statistics 的本地化字符串。
        /// </summary>
        public static string Res_GeneralPolicyAutoExportExecutionStatisticsCompleteFilePath {
            get {
                return ResourceManager.GetString("Res_GeneralPolicyAutoExportExecutionStatisticsCompleteFilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General policy import file batch create instance instructions 的本地化字符串。
        /// </summary>
        public static string Res_GeneralPolicyImportFileBatchCreateInstanceInstructions {
            get {
                return ResourceManager.GetString("Res_GeneralPolicyImportFileBatchCreateInstanceInstructions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General repo transaction 的本地化字符串。
        /// </summary>
        public static string Res_GeneralRepoTransaction {
            get {
                return ResourceManager.GetString("Res_GeneralRepoTransaction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General reserve conversion 的本地化字符串。
        /// </summary>
        public static string Res_GeneralReserveConversion {
            get {
                return ResourceManager.GetString("Res_GeneralReserveConversion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General selling position 的本地化字符串。
        /// </summary>
        public static string Res_GeneralSellingPosition {
            get {
                return ResourceManager.GetString("Res_GeneralSellingPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General strategy 的本地化字符串。
        /// </summary>
        public static string Res_GeneralStrategy {
            get {
                return ResourceManager.GetString("Res_GeneralStrategy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Generate alarm 的本地化字符串。
        /// </summary>
        public static string Res_GenerateAlarm {
            get {
                return ResourceManager.GetString("Res_GenerateAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Generated pre new position list for split order successfully 的本地化字符串。
        /// </summary>
        public static string Res_GeneratedPreAllocationListForSplitOrderSuccessfully {
            get {
                return ResourceManager.GetString("Res_GeneratedPreAllocationListForSplitOrderSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 German shares 的本地化字符串。
        /// </summary>
        public static string Res_GermanShares {
            get {
                return ResourceManager.GetString("Res_GermanShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Germany 的本地化字符串。
        /// </summary>
        public static string Res_Germany {
            get {
                return ResourceManager.GetString("Res_Germany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Get5 day moving average 的本地化字符串。
        /// </summary>
        public static string Res_Get5DayMovingAverage {
            get {
                return ResourceManager.GetString("Res_Get5DayMovingAverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Get captcha 的本地化字符串。
        /// </summary>
        public static string Res_GetCaptcha {
            get {
                return ResourceManager.GetString("Res_GetCaptcha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Failed to get the dynamic IP of 的本地化字符串。
        /// </summary>
        public static string Res_GetLoginIPError {
            get {
                // The English text ends with "of", so it is meant to have further text appended by
                // the caller. A translation must leave room for that appended part at its end.
                return ResourceManager.GetString("Res_GetLoginIPError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Get moving average time out 的本地化字符串。
        /// </summary>
        public static string Res_GetMovingAverageTimeout {
            get {
                return ResourceManager.GetString("Res_GetMovingAverageTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Get yesterday lowest price 的本地化字符串。
        /// </summary>
        public static string Res_GetYesterdayLowestPrice {
            get {
                return ResourceManager.GetString("Res_GetYesterdayLowestPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 GFEX ( 的本地化字符串。
        /// </summary>
        public static string Res_GFEX_Guangqisuo {
            get {
                // The English text ends with an open parenthesis, so the caller is expected to
                // append the rest. Translations must keep that trailing form.
                return ResourceManager.GetString("Res_GFEX_Guangqisuo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 GGT enable balance 的本地化字符串。
        /// </summary>
        public static string Res_GGTEnableBalance {
            get {
                return ResourceManager.GetString("Res_GGTEnableBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Global futures trading 的本地化字符串。
        /// </summary>
        public static string Res_GlobalFuturesTrading {
            get {
                return ResourceManager.GetString("Res_GlobalFuturesTrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Gold ETF Yield Strategy 的本地化字符串。
        /// </summary>
        public static string Res_GoldETFYieldStrategy {
            get {
                return ResourceManager.GetString("Res_GoldETFYieldStrategy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Gold spot code 1 的本地化字符串。
        /// </summary>
        public static string Res_GoldSpotCode1 {
            get {
                return ResourceManager.GetString("Res_GoldSpotCode1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Gold spot code 2 的本地化字符串。
        /// </summary>
        public static string Res_GoldSpotCode2 {
            get {
                return ResourceManager.GetString("Res_GoldSpotCode2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 GoodTillOrder 的本地化字符串。
        /// </summary>
        public static string Res_GoodTillOrder {
            get {
                return ResourceManager.GetString("Res_GoodTillOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 GoupingByAccountNo 的本地化字符串。
        /// </summary>
        public static string Res_GoupingByAccountNo {
            get {
                return ResourceManager.GetString("Res_GoupingByAccountNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Gram 的本地化字符串。
        /// </summary>
        public static string Res_Gram {
            get {
                return ResourceManager.GetString("Res_Gram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Greater than 的本地化字符串。
        /// </summary>
        public static string Res_GreaterThan {
            get {
                return ResourceManager.GetString("Res_GreaterThan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Greater than or equal to 的本地化字符串。
        /// </summary>
        public static string Res_GreaterThanOrEqualTo {
            get {
                return ResourceManager.GetString("Res_GreaterThanOrEqualTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Greater than the available balance of the current account 的本地化字符串。
        /// </summary>
        public static string Res_GreaterThanTheAvailableBalanceOfTheCurrentAccount {
            get {
                return ResourceManager.GetString("Res_GreaterThanTheAvailableBalanceOfTheCurrentAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Grid high 的本地化字符串。
        /// </summary>
        public static string Res_GridHigh {
            get {
                return ResourceManager.GetString("Res_GridHigh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Grid highprice must be greater than zero 的本地化字符串。
        /// </summary>
        public static string Res_Gridhighpricegreaterthanzero {
            get {
                // This message states the rule that the grid high price must be greater than zero.
                // The check itself lives in the caller, not here.
                return ResourceManager.GetString("Res_Gridhighpricegreaterthanzero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Grid low 的本地化字符串。
        /// </summary>
        public static string Res_GridLow {
            get {
                return ResourceManager.GetString("Res_GridLow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Grid lowprice must be greater than zero 的本地化字符串。
        /// </summary>
        public static string Res_Gridlowpricegreaterthanzero {
            get {
                // This message states the rule that the grid low price must be greater than zero.
                // The check itself lives in the caller, not here.
                return ResourceManager.GetString("Res_Gridlowpricegreaterthanzero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Grid num 的本地化字符串。
        /// </summary>
        public static string Res_GridNum {
            get {
                return ResourceManager.GetString("Res_GridNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Grid preview 的本地化字符串。
        /// </summary>
        public static string Res_GridPreview {
            get {
                return ResourceManager.GetString("Res_GridPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Grid quantitymustbegreaterthanzero 的本地化字符串。
        /// </summary>
        public static string Res_GridQuantitymustbegreaterthanzero {
            get {
                // This message states the rule that the grid quantity must be greater than zero.
                // The check itself lives in the caller, not here.
                return ResourceManager.GetString("Res_GridQuantitymustbegreaterthanzero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Grid style 的本地化字符串。
        /// </summary>
        public static string Res_GridStyle {
            get {
                return ResourceManager.GetString("Res_GridStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Grid trade automatic execute export information completed file has 的本地化字符串。
        /// </summary>
        public static string Res_GridTradeAutomaticExecuteExportInformationCompletedFile {
            get {
                // The English text ends with "has", so the caller appends the rest of the message
                // after it.
                return ResourceManager.GetString("Res_GridTradeAutomaticExecuteExportInformationCompletedFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Grid trade credit account risk control tips 的本地化字符串。
        /// </summary>
        public static string Res_GridTradeCreditAccRiskControlTips {
            get {
                return ResourceManager.GetString("Res_GridTradeCreditAccRiskControlTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Group 的本地化字符串。
        /// </summary>
        public static string Res_Group {
            get {
                return ResourceManager.GetString("Res_Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Group by account 的本地化字符串。
        /// </summary>
        public static string Res_GroupByAccount {
            get {
                return ResourceManager.GetString("Res_GroupByAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Group by instance 的本地化字符串。
        /// </summary>
        public static string Res_GroupByInstance {
            get {
                return ResourceManager.GetString("Res_GroupByInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Group by symbol 的本地化字符串。
        /// </summary>
        public static string Res_GroupBySymbol {
            get {
                return ResourceManager.GetString("Res_GroupBySymbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Group continue 的本地化字符串。
        /// </summary>
        public static string Res_GroupContinue {
            get {
                return ResourceManager.GetString("Res_GroupContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Group continue (uniform parameters) 的本地化字符串。
        /// </summary>
        public static string Res_GroupContinue__UniformParameters {
            get {
                return ResourceManager.GetString("Res_GroupContinue__UniformParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Group delete 的本地化字符串。
        /// </summary>
        public static string Res_GroupDelete {
            get {
                return ResourceManager.GetString("Res_GroupDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Group gains 的本地化字符串。
        /// </summary>
        public static string Res_GroupGains {
            get {
                return ResourceManager.GetString("Res_GroupGains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Group hedging 的本地化字符串。
        /// </summary>
        public static string Res_GroupHedging {
            get {
                return ResourceManager.GetString("Res_GroupHedging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Grouping 的本地化字符串。
        /// </summary>
        public static string Res_Grouping {
            get {
                return ResourceManager.GetString("Res_Grouping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Grouping of concentration 的本地化字符串。
        /// </summary>
        public static string Res_Groupingofconcentration {
            get {
                return ResourceManager.GetString("Res_Groupingofconcentration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Group name 的本地化字符串。
        /// </summary>
        public static string Res_GroupName {
            get {
                return ResourceManager.GetString("Res_GroupName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Group start 的本地化字符串。
        /// </summary>
        public static string Res_GroupStart {
            get {
                return ResourceManager.GetString("Res_GroupStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Group stop 的本地化字符串。
        /// </summary>
        public static string Res_GroupStop {
            get {
                return ResourceManager.GetString("Res_GroupStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Guangzhou 的本地化字符串。
        /// </summary>
        public static string Res_Guangzhou {
            get {
                return ResourceManager.GetString("Res_Guangzhou", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Guaranteed amount used for securities lending 的本地化字符串。
        /// </summary>
        public static string Res_GuaranteedAmountUsedForSecuritiesLending {
            get {
                return ResourceManager.GetString("Res_GuaranteedAmountUsedForSecuritiesLending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Guaranteed funds 的本地化字符串。
        /// </summary>
        public static string Res_GuaranteedFunds {
            get {
                return ResourceManager.GetString("Res_GuaranteedFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Guarantee status 的本地化字符串。
        /// </summary>
        public static string Res_GuaranteeStatus {
            get {
                return ResourceManager.GetString("Res_GuaranteeStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 GX_PAIR3 的本地化字符串。
        /// </summary>
        public static string Res_GXPair3 {
            get {
                return ResourceManager.GetString("Res_GXPair3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 GX_PAIR 3 automatic export execution statistics information completed file has 的本地化字符串。
        /// </summary>
        public static string Res_GXPair3AutomaticExportExecutionStatisticsInformationCompletedFile {
            get {
                // The English text ends with "has", so the caller appends the rest of the message
                // after it.
                return ResourceManager.GetString("Res_GXPair3AutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 GZNHG 的本地化字符串。
        /// </summary>
        public static string Res_GZNHG {
            get {
                return ResourceManager.GetString("Res_GZNHG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 GZZHG 的本地化字符串。
        /// </summary>
        public static string Res_GZZHG {
            get {
                return ResourceManager.GetString("Res_GZZHG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Half warehouse 的本地化字符串。
        /// </summary>
        public static string Res_HalfWarehouse {
            get {
                return ResourceManager.GetString("Res_HalfWarehouse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Hand count 的本地化字符串。
        /// </summary>
        public static string Res_HandCount {
            get {
                return ResourceManager.GetString("Res_HandCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Handicap1 的本地化字符串。
        /// </summary>
        public static string Res_Handicap1 {
            get {
                // Handicap1 through Handicap10 are ten independent keys, one per level. Adding an
                // eleventh level needs both a new .resx entry and a new property.
                return ResourceManager.GetString("Res_Handicap1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Handicap10 的本地化字符串。
        /// </summary>
        public static string Res_Handicap10 {
            get {
                return ResourceManager.GetString("Res_Handicap10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Handicap2 的本地化字符串。
        /// </summary>
        public static string Res_Handicap2 {
            get {
                return ResourceManager.GetString("Res_Handicap2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Handicap3 的本地化字符串。
        /// </summary>
        public static string Res_Handicap3 {
            get {
                return ResourceManager.GetString("Res_Handicap3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Handicap4 的本地化字符串。
        /// </summary>
        public static string Res_Handicap4 {
            get {
                return ResourceManager.GetString("Res_Handicap4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Handicap5 的本地化字符串。
        /// </summary>
        public static string Res_Handicap5 {
            get {
                return ResourceManager.GetString("Res_Handicap5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Handicap6 的本地化字符串。
        /// </summary>
        public static string Res_Handicap6 {
            get {
                return ResourceManager.GetString("Res_Handicap6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Handicap7 的本地化字符串。
        /// </summary>
        public static string Res_Handicap7 {
            get {
                return ResourceManager.GetString("Res_Handicap7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Handicap8 的本地化字符串。
        /// </summary>
        public static string Res_Handicap8 {
            get {
                return ResourceManager.GetString("Res_Handicap8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Handicap9 的本地化字符串。
        /// </summary>
        public static string Res_Handicap9 {
            get {
                return ResourceManager.GetString("Res_Handicap9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Handling 的本地化字符串。
        /// </summary>
        public static string Res_Handling {
            get {
                return ResourceManager.GetString("Res_Handling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Handling fee 的本地化字符串。
        /// </summary>
        public static string Res_HandlingFee {
            get {
                return ResourceManager.GetString("Res_HandlingFee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Handling fee_ 融资费用 的本地化字符串。
        /// </summary>
        public static string Res_HandlingFee_RongZiFeiYong {
            get {
                // The stored text mixes English and Chinese, and GetString returns it exactly as
                // stored, with no splitting by language.
                return ResourceManager.GetString("Res_HandlingFee_RongZiFeiYong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 HasRunningInstance 的本地化字符串。
        /// </summary>
        public static string Res_HasRunningInstance {
            get {
                return ResourceManager.GetString("Res_HasRunningInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 HasTimedOut 的本地化字符串。
        /// </summary>
        public static string Res_HasTimedOut {
            get {
                return ResourceManager.GetString("Res_HasTimedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Haven’t enabe auto backhand function to buy 的本地化字符串。
        /// </summary>
        public static string Res_HavenTEnabeAutoBackhandFunctionToBuy {
            get {
                return ResourceManager.GetString("Res_HavenTEnabeAutoBackhandFunctionToBuy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Haven’t enabe auto backhand function to sell 的本地化字符串。
        /// </summary>
        public static string Res_HavenTEnabeAutoBackhandFunctionToSell {
            get {
                return ResourceManager.GetString("Res_HavenTEnabeAutoBackhandFunctionToSell", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Haven’t install Python environment? Please download the software on  s。 的本地化字符串。
        /// </summary>
        public static string Res_HavenTInstallPythonEnvironmentPleaseDownloadTheSoftwareOnCats {
            get {
                return ResourceManager.GetString("Res_HavenTInstallPythonEnvironmentPleaseDownloadTheSoftwareOnCats", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Have’t obtain the information of fund subscription and redemption list. 的本地化字符串。
        /// </summary>
        public static string Res_HaveTObtainTheInformationOfFundSubscriptionAndRedemptionList {
            get {
                return ResourceManager.GetString("Res_HaveTObtainTheInformationOfFundSubscriptionAndRedemptionList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Hedged option variety 的本地化字符串。
        /// </summary>
        public static string Res_HedgedOptionVariety {
            get {
                return ResourceManager.GetString("Res_HedgedOptionVariety", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Hedging（Cover） 的本地化字符串。
        /// </summary>
        public static string Res_Hedging {
            get {
                return ResourceManager.GetString("Res_Hedging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Hedging interval 的本地化字符串。
        /// </summary>
        public static string Res_HedgingInterval {
            get {
                return ResourceManager.GetString("Res_HedgingInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Hedging selected contracts 的本地化字符串。
        /// </summary>
        public static string Res_HedgingSelectedContracts {
            get {
                return ResourceManager.GetString("Res_HedgingSelectedContracts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Hedging sign 的本地化字符串。
        /// </summary>
        public static string Res_HedgingSign {
            get {
                return ResourceManager.GetString("Res_HedgingSign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help 的本地化字符串。
        /// </summary>
        public static string Res_Help {
            get {
                return ResourceManager.GetString("Res_Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Hide 的本地化字符串。
        /// </summary>
        public static string Res_Hide {
            get {
                return ResourceManager.GetString("Res_Hide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 HideList 的本地化字符串。
        /// </summary>
        public static string Res_HideList {
            get {
                return ResourceManager.GetString("Res_HideList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Hide stopped instances with zero transaction quantity 的本地化字符串。
        /// </summary>
        public static string Res_HideStoppedInstancesWithZeroTransactionQuantity {
            get {
                return ResourceManager.GetString("Res_HideStoppedInstancesWithZeroTransactionQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Hiding stocks without positions 的本地化字符串。
        /// </summary>
        public static string Res_HidingStocksWithoutPositions {
            get {
                return ResourceManager.GetString("Res_HidingStocksWithoutPositions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 High 的本地化字符串。
        /// </summary>
        public static string Res_High {
            get {
                return ResourceManager.GetString("Res_High", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 High_ 高 的本地化字符串。
        /// </summary>
        public static string Res_High_Gao {
            get {
                // This key is separate from Res_High, so the two labels can be translated
                // differently even though both read "High" in English.
                return ResourceManager.GetString("Res_High_Gao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 High and Low 的本地化字符串。
        /// </summary>
        public static string Res_HighAndLow {
            get {
                return ResourceManager.GetString("Res_HighAndLow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Highest bidding price 的本地化字符串。
        /// </summary>
        public static string Res_HighestBiddingPrice {
            get {
                return ResourceManager.GetString("Res_HighestBiddingPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Highest lowest price 的本地化字符串。
        /// </summary>
        public static string Res_HighestLowestPrice {
            get {
                return ResourceManager.GetString("Res_HighestLowestPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Highest price 的本地化字符串。
        /// </summary>
        public static string Res_HighestPrice {
            get {
                return ResourceManager.GetString("Res_HighestPrice", resourceCulture);
            }
        }
    }
}
