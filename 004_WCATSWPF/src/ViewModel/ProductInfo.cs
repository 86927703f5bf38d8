/*
 * Flattens a product record into a bindable view model with one auto-property per field. The
 * constructor copies only the product type, manager, trustee, total shares, unit and total net
 * value, stock and futures market value, futures account equity and start and end days. Every
 * other property keeps its default, null or zero, until other code sets it. A null product leaves
 * all properties at their defaults.
 */
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel
{
    public class ProductInfo : BaseViewModel
    {
        /// <summary>
        /// These setters raise no property-change notification, so a value assigned after the view
        /// binds is not signalled by this class.
        /// </summary>
        public string sProductId { get; set; }
        public string sProductName { get; set; }
        public string sProductShortName { get; set; }
        public string sProductType { get; set; }
        public string sProductManager { get; set; }
        public string sTrustee { get; set; }
        public string sTACode { get; set; }
        /// <summary>
        /// The start and end days are copied as strings, unparsed.
        /// </summary>
        public string sStartDay { get; set; }
        public string sEndDay { get; set; }
        public string sManagerId { get; set; }
        public string sIopvCalcType { get; set; }
        /// <summary>
        /// Stored as a double, and copied from the product's total shares in the constructor.
        /// </summary>
        public double iTotalShares { get; set; }

        public string sCurrency { get; set; }
        /// <summary>
        /// Of the market value, balance, margin and net value properties, the constructor fills
        /// only the stock and futures market values, net value, unit net value and futures account
        /// equity.
        /// </summary>
        public double dblSecurityMarketValue { get; set; }
        public double dblStockMarketValue { get; set; }
        public double dblFutureMarketValue { get; set; }
        public double dblBondMarketValue { get; set; }
        public double dblFundMarketValue { get; set; }
        public double dblChinextMarketValue { get; set; }
        public double dblSmeMarketValue { get; set; }
        public double dblBFundMarketValue { get; set; }
        public double dblIndexFutureMarketValue { get; set; }
        public double dblCommodityFutureMarketValue { get; set; }
        public double dblBondFutureMarketValue { get; set; }
        public double dblIndexFutureLongMarketValue { get; set; }
        public double dblIndexFutureShortMarketValue { get; set; }
        public double dblCommodityFutureLongMarketValue { get; set; }
        public double dblCommodityFutureShortMarketValue { get; set; }
        public double dblBondFutureLongMarketValue { get; set; }
        public double dblBondFutureShortMarketValue { get; set; }
        public double dblSecurityEnableBalance { get; set; }
        public double dblFutureEnableBalance { get; set; }
        public double dblFutureMargin { get; set; }
        public double dblFutureUseMargin { get; set; }
        public double dblIndexFutureUseMargin { get; set; }
        public double dblCommodityFutureUseMargin { get; set; }
        public double dblBondFutureUseMargin { get; set; }
        public double dblNetValue { get; set; }
        /// <summary>
        /// Never assigned in this class, so it stays zero unless set elsewhere.
        /// </summary>
        public double dblPreNetValeu { get; set; }
        public double dblUnitNetValue { get; set; }
        public double dblPreUnitNetValue { get; set; }
        public double dblBFundUnitNetValue { get; set; }
        public double dblBFundPreUnitNetValue { get; set; }
        public double dblFirstTenStockRatio { get; set; }
        public double dblSecurityAcctEquity { get; set; }
        public double dblFutureAcctEquity { get; set; }
        /// <summary>
        /// The constructor does not fill this value either; it stays zero unless set elsewhere.
        /// </summary>
        public int iProductShare { get; set; }

        public ProductInfo(Product product)
        {
            // A null product returns early instead of throwing, which gives an instance with every
            // property unset.
            if (product == null)
            {
                return;
            }
            sProductType = product.sProductType;
            sProductManager = product.sProductManager;//基金经理
            sTrustee = product.sTrustee;//基金托管人
            iTotalShares = product.iTotalShares;//总份额
            dblUnitNetValue = product.dblUnitNetValue;//单位净值区别于可用净值
            dblNetValue = product.dblNetValue;//资产净值
            dblStockMarketValue = product.dblStockMarketValue;//股票市值
            dblFutureMarketValue = product.dblFutureMarketValue;//期货市值
            dblFutureAcctEquity = product.dblFutureAcctEquity;//期货账户权益
            sStartDay = product.sStartDay;
            sEndDay = product.sEndDay;
        }
    }
}
