/*
 * Holds what the portfolio-service parts of CATSDLIAwaitAdapter share: a lock-guarded cache of A5
 * credit fund accounts, service settings read from configuration, and the names the requests are
 * sent under. The cache and its lock are private to this partial class, so only its methods can
 * reach them. The settings are read again on each use, while the request names are fixed strings
 * set once when the class is first initialized.
 */
using WCATSWPF.Helper;
namespace WCATSWPF.CATSAdapter
{
    static partial class CATSDLIAwaitAdapter
    {
        /// <summary>
        /// Fund accounts of A5 credit accounts, by account type and account; GetFundAcct,
        /// GetClientId and AddA5FundAcct read and write it under A5CreditFundLock.
        /// </summary>
        private static readonly Dictionary<string, string> A5CreditFundAcctDic = new Dictionary<string, string>();
        /// <summary>
        /// Dictionary is not safe for concurrent writes, so every read or write of
        /// A5CreditFundAcctDic must take this lock. Since the lock object is private and readonly,
        /// no code outside the class can take or replace it.
        /// </summary>
        private static readonly object A5CreditFundLock = new object();

        /// <summary>
        /// The portfolio service's name (the prefix of its request names), the AES keys its
        /// passwords are encrypted with (one for debug builds) and its fixed entrust and password
        /// types are the service's own settings: they are read from the program's settings
        /// (Config\app.Settings.xml), where the deployment puts the values its service expects.
        /// </summary>
        private static string PortfolioServiceSvcName => WHelper.GetConfigByKey("PortfolioServiceSvcName");
        /// <summary>
        /// Each of these properties is expression-bodied, so every read calls
        /// WHelper.GetConfigByKey again instead of keeping a value stored when the class was
        /// initialized. A caller that needs one value across several steps should read it once into
        /// a local.
        /// </summary>
        private static string PortfolioServiceAESKey => WHelper.GetConfigByKey("PortfolioServiceAESKey");
        private static string PortfolioServiceAESKey_Debug => WHelper.GetConfigByKey("PortfolioServiceAESKey_Debug");
        /// <summary>
        /// The entrust way and password type are defaults that the portfolio requests send, so a
        /// wrong setting here affects every such request at once.
        /// </summary>
        private static string PortfolioServiceDefaultEntrustWay => WHelper.GetConfigByKey("PortfolioServiceDefaultEntrustWay");
        private static string PortfolioServiceDefaultPwdType => WHelper.GetConfigByKey("PortfolioServiceDefaultPwdType");

        /// <summary>
        /// The portfolio service's request names that the other pieces send. Like the names that
        /// CATSDLIAwaitAdapter.ProductsAndPlans.cs declares, each is "CS" and the constant's name; the update of a
        /// customer product is sent under the name that CATSDLIAwaitAdapter.ProductsAndPlans.cs writes out for it.
        /// </summary>
        public static readonly string SvcClientAllTaskTrade = "CSSvcClientAllTaskTrade";
        /// <summary>
        /// These names are static readonly, not const, so other assemblies read their values at run
        /// time and do not copy them in when they are compiled.
        /// </summary>
        public static readonly string SvcClientAsset = "CSSvcClientAsset";
        public static readonly string SvcClientContractExtendMod = "CSSvcClientContractExtendMod";
        public static readonly string SvcClientHisHolding = "CSSvcClientHisHolding";
        public static readonly string SvcClientHisJob = "CSSvcClientHisJob";
        public static readonly string SvcClientHisTaskTrade = "CSSvcClientHisTaskTrade";
        public static readonly string SvcClientHolding = "CSSvcClientHolding";
        public static readonly string SvcClientJob = "CSSvcClientJob";
        public static readonly string SvcClientLogOperate = "CSSvcClientLogOperate";
        public static readonly string SvcClientMarginCredit = "CSSvcClientMarginCredit";
        public static readonly string SvcClientOrder = "CSSvcClientOrder";
        public static readonly string SvcClientPnl = "CSSvcClientPnl";
        public static readonly string SvcClientTaskTrade = "CSSvcClientTaskTrade";
        public static readonly string SvcCreditTradeDelegateCashRepayment = "CSSvcCreditTradeDelegateCashRepayment";
        public static readonly string SvcCreditTradeDelegateFundTransfer = "CSSvcCreditTradeDelegateFundTransfer";
        public static readonly string SvcFundAcctInfo = "CSSvcFundAcctInfo";
        public static readonly string SvcMarginProductClientCreditContract = "CSSvcMarginProductClientCreditContract";
        public static readonly string SvcMarginProductDist = "CSSvcMarginProductDist";
        public static readonly string SvcMarginProductList = "CSSvcMarginProductList";
        public static readonly string SvcMarginProductPerfHistory = "CSSvcMarginProductPerfHistory";
        public static readonly string SvcMarginProductPerfPeriod = "CSSvcMarginProductPerfPeriod";
        public static readonly string SvcMarginProductProdCalculationWeight = "CSSvcMarginProductProdCalculationWeight";
        public static readonly string SvcMarginProductProdClientInfo = "CSSvcMarginProductProdClientInfo";
        public static readonly string SvcMarginProductProdClientOperateLog = "CSSvcMarginProductProdClientOperateLog";
        public static readonly string SvcMarginProductProdGenCustomizedWeightLong = "CSSvcMarginProductProdGenCustomizedWeightLong";
        public static readonly string SvcMarginProductProdGetProdComponentWeight = "CSSvcMarginProductProdGetProdComponentWeight";
        public static readonly string SvcMarginProductProdPositionSellbuy = "CSSvcMarginProductProdPositionSellbuy";
        public static readonly string SvcMarginProductProdQueryProdList = "CSSvcMarginProductProdQueryProdList";
        public static readonly string SvcMarginProductProdSetProdWeight = "CSSvcMarginProductProdSetProdWeight";
        /// <summary>
        /// The field name and its string differ here. Callers must use the field, and anyone
        /// searching for the name as sent to the service must search for the string's spelling.
        /// </summary>
        public static readonly string SvcMarginProductProdUpdProdByCustomer = "CSSvcMarginProductProdUpdateProdByCustomer";
        public static readonly string SvcMarginProductProdWeightRadio = "CSSvcMarginProductProdWeightRadio";
        public static readonly string SvcMarginProductTxnPlanGenLongCustomTrade = "CSSvcMarginProductTxnPlanGenLongCustomTrade";
        public static readonly string SvcMarginProductTxnPlanGenLongRebalance = "CSSvcMarginProductTxnPlanGenLongRebalance";
        public static readonly string SvcMarginProductTxnPlanGenShortClose = "CSSvcMarginProductTxnPlanGenShortClose";
        public static readonly string SvcMarginProductTxnPlanGenShortOpen = "CSSvcMarginProductTxnPlanGenShortOpen";
        public static readonly string SvcProduct = "CSSvcProduct";
        public static readonly string SvcSetProdByCustomerReq = "CSSvcSetProdByCustomerReq";
        public static readonly string SvcTaskTrade = "CSSvcTaskTrade";
        public static readonly string SvcTxnPlanConfirm = "CSSvcTxnPlanConfirm";
        /// <summary>
        /// These plan-generation names have no MarginProduct part, unlike the
        /// SvcMarginProductTxnPlanGen names, so each group names a different request even where the
        /// suffix is the same.
        /// </summary>
        public static readonly string SvcTxnPlanGenLongClose = "CSSvcTxnPlanGenLongClose";
        public static readonly string SvcTxnPlanGenLongIncrCollateral = "CSSvcTxnPlanGenLongIncrCollateral";
        public static readonly string SvcTxnPlanGenLongIncrCredit = "CSSvcTxnPlanGenLongIncrCredit";
        public static readonly string SvcTxnPlanGenLongIncrNewCollateral = "CSSvcTxnPlanGenLongIncrNewCollateral";
        public static readonly string SvcTxnPlanGenLongLeverDown = "CSSvcTxnPlanGenLongLeverDown";
        public static readonly string SvcTxnPlanGenLongLeverUp = "CSSvcTxnPlanGenLongLeverUp";
        public static readonly string SvcTxnPlanGenLongOpen = "CSSvcTxnPlanGenLongOpen";
        public static readonly string SvcTxnPlanGenLongUnfundedOpen = "CSSvcTxnPlanGenLongUnfundedOpen";
        public static readonly string SvcTxnPlanGenOpenLtoLLong = "CSSvcTxnPlanGenOpenLtoLLong";
        /// <summary>
        /// Nothing checks at compile time that these strings match what the service registers, so a
        /// misspelled name shows up only when its request is sent.
        /// </summary>
        public static readonly string SvcTxnPlanManualStop = "CSSvcTxnPlanManualStop";
    }
}
