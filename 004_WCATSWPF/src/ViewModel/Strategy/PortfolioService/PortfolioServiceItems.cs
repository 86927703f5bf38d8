using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// One portfolio product row as the portfolio service returns it (QueryMarginProductList,
    /// GetProdByDist). Every field is a string, set by column name from the service row; an empty
    /// string means the service sent nothing for that field.
    /// </summary>
    public class ProductItem
    {
        public string acct { get; set; } = string.Empty;
        public string acctType { get; set; } = string.Empty;
        public string assetCap { get; set; } = string.Empty;
        public string assetFloor { get; set; } = string.Empty;
        public string avg20Amt { get; set; } = string.Empty;
        public string finAcNo { get; set; } = string.Empty;
        public string interestRate { get; set; } = string.Empty;
        public string invObj { get; set; } = string.Empty;
        public string invSubType { get; set; } = string.Empty;
        public string invType { get; set; } = string.Empty;
        public string leverCap { get; set; } = string.Empty;
        public string leverFloor { get; set; } = string.Empty;
        public string opTime { get; set; } = string.Empty;
        public string openDir { get; set; } = string.Empty;
        public string prodBasis { get; set; } = string.Empty;
        public string prodBasis2 { get; set; } = string.Empty;
        public string prodBasis2Code { get; set; } = string.Empty;
        public string prodBasisCode { get; set; } = string.Empty;
        public string prodCode { get; set; } = string.Empty;
        public string prodCode2 { get; set; } = string.Empty;
        public string prodDesc { get; set; } = string.Empty;
        public string prodName { get; set; } = string.Empty;
        public string returns { get; set; } = string.Empty;
        public string updWeight { get; set; } = string.Empty;
        public string weightType { get; set; } = string.Empty;
    }

    /// <summary>
    /// One component of a product (QueryMarginProductDist); perf holds a JSON list of period/return
    /// pairs. Every field is a string, set by column name from the service row; an empty string means
    /// the service sent nothing for that field.
    /// </summary>
    public class ProductDistItem
    {
        public string acct { get; set; } = string.Empty;
        public string acctType { get; set; } = string.Empty;
        public string compName { get; set; } = string.Empty;
        public string diopv { get; set; } = string.Empty;
        public string industry { get; set; } = string.Empty;
        public string marginBit { get; set; } = string.Empty;
        public string marketCode { get; set; } = string.Empty;
        public string marketValue { get; set; } = string.Empty;
        public string perf { get; set; } = string.Empty;
        public string scrCode { get; set; } = string.Empty;
        public string scrName { get; set; } = string.Empty;
        public string weight { get; set; } = string.Empty;
        public string weightType { get; set; } = string.Empty;
    }

    /// <summary>
    /// The period returns of one product; perfs holds a JSON list of period/return pairs. Every field
    /// is a string, set by column name from the service row; an empty string means the service sent
    /// nothing for that field.
    /// </summary>
    public class PeriodItem
    {
        public string acct { get; set; } = string.Empty;
        public string acctType { get; set; } = string.Empty;
        public string perfs { get; set; } = string.Empty;
        public string prodCode { get; set; } = string.Empty;
    }

    /// <summary>
    /// The chart history of one product and period; perfs holds a JSON object with the x, y1 and y2
    /// series. Every field is a string, set by column name from the service row; an empty string means
    /// the service sent nothing for that field.
    /// </summary>
    public class HistoryItem
    {
        public string index { get; set; } = string.Empty;
        public string perfs { get; set; } = string.Empty;
        public string period { get; set; } = string.Empty;
        public string prodCode { get; set; } = string.Empty;
        public string updTime { get; set; } = string.Empty;
    }

    /// <summary>
    /// One client asset row (QueryClientAsset, GetClientAsset). Every field is a string, set by column
    /// name from the service row; an empty string means the service sent nothing for that field.
    /// </summary>
    public class ClientAssetItem
    {
        public string acctType { get; set; } = string.Empty;
        public string assetPrice { get; set; } = string.Empty;
        public string assureRatio { get; set; } = string.Empty;
        public string avBuyPrice { get; set; } = string.Empty;
        public string avCostPrice { get; set; } = string.Empty;
        public string avCostpriceProfitRatio { get; set; } = string.Empty;
        public string avIncomeBalance { get; set; } = string.Empty;
        public string buyProfitRatio { get; set; } = string.Empty;
        public string correctAmount { get; set; } = string.Empty;
        public string costBalance { get; set; } = string.Empty;
        public string costPrice { get; set; } = string.Empty;
        public string csfcSloAmount { get; set; } = string.Empty;
        public string currentAmount { get; set; } = string.Empty;
        public string enableAmount { get; set; } = string.Empty;
        public string entrustSellAmount { get; set; } = string.Empty;
        public string exchangeType { get; set; } = string.Empty;
        public string fairPrice { get; set; } = string.Empty;
        public string fairPriceFlag { get; set; } = string.Empty;
        public string finCompactAmount { get; set; } = string.Empty;
        public string finCurrentAmount { get; set; } = string.Empty;
        public string finMarketValue { get; set; } = string.Empty;
        public string finUncomeAmount { get; set; } = string.Empty;
        public string frozenAmount { get; set; } = string.Empty;
        public string fundAccount { get; set; } = string.Empty;
        public string handFlag { get; set; } = string.Empty;
        public string holdAmount { get; set; } = string.Empty;
        public string incomeBalance { get; set; } = string.Empty;
        public string incomeBalanceNofare { get; set; } = string.Empty;
        public string lastPrice { get; set; } = string.Empty;
        public string marketValue { get; set; } = string.Empty;
        public string marketValueFair { get; set; } = string.Empty;
        public string netMarketValue { get; set; } = string.Empty;
        public string netStockAmount { get; set; } = string.Empty;
        public string positionStr { get; set; } = string.Empty;
        public string profitRatio { get; set; } = string.Empty;
        public string realBuyAmount { get; set; } = string.Empty;
        public string realBuyBalance { get; set; } = string.Empty;
        public string realSellAmount { get; set; } = string.Empty;
        public string realSellBalance { get; set; } = string.Empty;
        public string sloMarketValue { get; set; } = string.Empty;
        public string stockAccount { get; set; } = string.Empty;
        public string stockCode { get; set; } = string.Empty;
        public string stockConcRatio { get; set; } = string.Empty;
        public string stockName { get; set; } = string.Empty;
        public string stockNameLong { get; set; } = string.Empty;
        public string stockType { get; set; } = string.Empty;
        public string sumBuyAmount { get; set; } = string.Empty;
        public string sumBuyBalance { get; set; } = string.Empty;
        public string sumSellAmount { get; set; } = string.Empty;
        public string sumSellBalance { get; set; } = string.Empty;
        public string uncomeBuyAmount { get; set; } = string.Empty;
        public string uncomeSellAmount { get; set; } = string.Empty;
    }

    /// <summary>
    /// One product the client holds (QueryMarginClientHolding). Every field is a string, set by column
    /// name from the service row; an empty string means the service sent nothing for that field.
    /// </summary>
    public class ClientHoldingItem
    {
        public string acct { get; set; } = string.Empty;
        public string acctType { get; set; } = string.Empty;
        public string cacheAsset { get; set; } = string.Empty;
        public string costNetAsset { get; set; } = string.Empty;
        public string deviation { get; set; } = string.Empty;
        public string extendFlag { get; set; } = string.Empty;
        public string finAcNo { get; set; } = string.Empty;
        public string initAmount { get; set; } = string.Empty;
        public string initLever { get; set; } = string.Empty;
        public string intRate { get; set; } = string.Empty;
        public string leverCap { get; set; } = string.Empty;
        public string leverFloor { get; set; } = string.Empty;
        public string leverInit { get; set; } = string.Empty;
        public string leverRatio { get; set; } = string.Empty;
        public string netAsset { get; set; } = string.Empty;
        public string opTime { get; set; } = string.Empty;
        public string openDir { get; set; } = string.Empty;
        public string openMode { get; set; } = string.Empty;
        public string osInterest { get; set; } = string.Empty;
        public string osPrincipal { get; set; } = string.Empty;
        public string pnl { get; set; } = string.Empty;
        public string pnlRatio { get; set; } = string.Empty;
        public string prodBasis { get; set; } = string.Empty;
        public string prodCode { get; set; } = string.Empty;
        public string prodCode2 { get; set; } = string.Empty;
        public string prodName { get; set; } = string.Empty;
        public string scrAsset { get; set; } = string.Empty;
        public string status { get; set; } = string.Empty;
        public string totalAsset { get; set; } = string.Empty;
        public string totalDebt { get; set; } = string.Empty;
        public string totalPnl { get; set; } = string.Empty;
        public string totalPnlRatio { get; set; } = string.Empty;
        public string transferBalance { get; set; } = string.Empty;
        public string updTime { get; set; } = string.Empty;
        public string updWeight { get; set; } = string.Empty;
        public string vacId { get; set; } = string.Empty;
        public string vacName { get; set; } = string.Empty;
        public string vacStatus { get; set; } = string.Empty;
        public string vacType { get; set; } = string.Empty;
    }

    /// <summary>
    /// One product the client held before (QueryMarginClientHisHolding). Every field is a string, set
    /// by column name from the service row; an empty string means the service sent nothing for that
    /// field.
    /// </summary>
    public class ClientHisHoldingItem
    {
        public string acctType { get; set; } = string.Empty;
        public string finAcNo { get; set; } = string.Empty;
        public string initAmt { get; set; } = string.Empty;
        public string opTime { get; set; } = string.Empty;
        public string openMode { get; set; } = string.Empty;
        public string pnl { get; set; } = string.Empty;
        public string pnlRatio { get; set; } = string.Empty;
        public string status { get; set; } = string.Empty;
        public string totalPnl { get; set; } = string.Empty;
        public string totalPnlRatio { get; set; } = string.Empty;
        public string updTime { get; set; } = string.Empty;
        public string vacId { get; set; } = string.Empty;
        public string vacName { get; set; } = string.Empty;
        public string vacType { get; set; } = string.Empty;
    }

    /// <summary>
    /// One trade plan (job) of the client (QueryMarginClientJob). Every field is a string, set by
    /// column name from the service row; an empty string means the service sent nothing for that field.
    /// </summary>
    public class ClientJobItrem
    {
        public string acct { get; set; } = string.Empty;
        public string acctType { get; set; } = string.Empty;
        public string clientNo { get; set; } = string.Empty;
        public string finAcNo { get; set; } = string.Empty;
        public string jobId { get; set; } = string.Empty;
        public string jobStatus { get; set; } = string.Empty;
        public string jobType { get; set; } = string.Empty;
        public string opTime { get; set; } = string.Empty;
        public string prodCode { get; set; } = string.Empty;
        public string prodName { get; set; } = string.Empty;
        public string remark { get; set; } = string.Empty;
        public string subAcNo { get; set; } = string.Empty;
        public string vacId { get; set; } = string.Empty;
    }

    /// <summary>
    /// The fund account of a client (QueryMarginFundAcctInfo). Every field is a string, set by column
    /// name from the service row; an empty string means the service sent nothing for that field.
    /// </summary>
    public class FundAcctInfoItem
    {
        public string acct { get; set; } = string.Empty;
        public string acctType { get; set; } = string.Empty;
        public string assetProp { get; set; } = string.Empty;
        public string branchNo { get; set; } = string.Empty;
        public string clientNo { get; set; } = string.Empty;
        public string finAcNo { get; set; } = string.Empty;
        public string sysNodeId { get; set; } = string.Empty;
    }

    /// <summary>
    /// One period/return pair of the perf JSON.
    /// </summary>
    public class Perf
    {
        public string period { get; set; }
        public string returns { get; set; }
    }

    /// <summary>
    /// The chart series of the history JSON: entry i of x lines up with entry i of y1 and y2.
    /// </summary>
    public class Perfs
    {
        public List<string> x { get; set; } = new List<string>();
        public List<string> y1 { get; set; } = new List<string>();
        public List<string> y2 { get; set; } = new List<string>();
    }
}
