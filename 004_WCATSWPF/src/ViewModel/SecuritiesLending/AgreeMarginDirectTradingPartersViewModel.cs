/*
 * Holds one agreement-margin trading-partner row as plain string properties with no change
 * notification: account, account type, company ID and name, and four rate settings (rate mode, tax
 * flag, fixed rate, difference rate).
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AgreeMarginDirectTradingPartersViewModel : BaseViewModel
    {
        public string Acct { get; set; }
        public string AcctType { get; set; }
        public string CompanyID { get; set; }
        public string CompanyName { get; set; }
        /// <summary>
        /// Each rate setting comes as a general, Market and NonMarket triple, and nothing in this
        /// class derives or syncs one value from another.
        /// </summary>
        public string RateMode { get; set; }
        public string MarketRateMode { get; set; }
        public string NonMarketRateMode { get; set; }
        public string IfHasTax { get; set; }
        public string MarketIfHasTax { get; set; }
        public string NonMarketIfHasTax { get; set; }
        public string FixedRate { get; set; }
        public string MarketFixedRate { get; set; }
        public string NonMarketFixedRate { get; set; }
        public string DiffRate { get; set; }
        public string MarketDiffRate { get; set; }
        public string NonMarketDiffRate { get; set; }

    }
}
