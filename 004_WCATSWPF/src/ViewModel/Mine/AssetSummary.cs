/*
 * Holds one currency's account summary figures as a bindable view model. Each property setter
 * stores the value and calls OnPropertyChanged only when the value differs from the stored one.
 * Reset zeroes every figure but keeps Currency. CopyTo pushes all figures into another instance
 * through its setters.
 */
namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// Figures are plain stored values: nothing here computes one figure from another, so callers
    /// must fill them consistently.
    /// </summary>
    public class AssetSummary : BaseViewModel
    {
        #region Variables
        /// <summary>
        /// Set by the constructor and left unchanged by Reset, so a reset summary keeps its
        /// currency.
        /// </summary>
        private string _currency = string.Empty;
        #region Account Info
        private double _StockAccountAsset; // 股票账户净资产
        private double _Asset; // 核心业务总综合权益
        #endregion
        #region Asset Info
        private double _MarketValue; // 核心业务总市值
        private double _StockMarketValue; // 持股市值
        private double _FutureMarketValue; // 期货总市值
        private double _OptionMarketValue; // 期权总权益
        private double _CommodityMarketValue; // 商品期货市值
        #endregion
        #region Debt Info
        private double _Debt; // 核心业务总负债

        #endregion
        private double _CurrentBalance; // 核心业务账户总余额
        private double _EnalbedBalance; // 端末可用总资金
        /// <summary>
        /// Reference-typed, unlike the double figures, so Reset and CopyTo assign a new instance
        /// instead of a number.
        /// </summary>
        private Common.UIPrice _Pnl; // 公司-Total Pnl(使用Total浮动盈亏),员工端-总盈亏(使用Total平仓盈亏)
        #region Position Info
        private double _StockMarketValueToStockAccountNetAssetRatio; // 股票持仓市值 / 股票净资产

        #endregion
        #endregion
        #region Property

        public string Currency
        {
            get { return _currency; }
            // The same compare-then-notify pattern is used by every setter below, so writing an
            // unchanged value raises no notification. For the double properties, NaN never equals
            // itself, so assigning NaN again still raises a notification.
            set { if (_currency != value) { _currency = value; OnPropertyChanged("Currency"); } }
        }
        #region Account Info
        public double StockAccountAsset // 股票账户净资产
        {
            get { return _StockAccountAsset; }
            set { if (_StockAccountAsset != value) { _StockAccountAsset = value; OnPropertyChanged("StockAccountAsset"); } }
        }
        public double Asset // 核心业务总综合权益
        {
            get { return _Asset; }
            set { if (_Asset != value) { _Asset = value; OnPropertyChanged("Asset"); } }
        }
        #endregion
        #region Asset Info

        public double MarketValue // 核心业务总市值
        {
            get { return _MarketValue; }
            set { if (_MarketValue != value) { _MarketValue = value; OnPropertyChanged("MarketValue"); } }
        }

        public double StockMarketValue // 持股市值
        {
            get { return _StockMarketValue; }
            set { if (_StockMarketValue != value) { _StockMarketValue = value; OnPropertyChanged("StockMarketValue"); } }
        }
        public double FutureMarketValue // 期货总市值
        {
            get { return _FutureMarketValue; }
            set { if (_FutureMarketValue != value) { _FutureMarketValue = value; OnPropertyChanged("FutureMarketValue"); } }
        }
        public double OptionMarketValue // 期权总权益
        {
            get { return _OptionMarketValue; }
            set { if (_OptionMarketValue != value) { _OptionMarketValue = value; OnPropertyChanged("OptionMarketValue"); } }
        }
        public double CommodityMarketValue // 商品期货市值
        {
            get { return _CommodityMarketValue; }
            set { if (_CommodityMarketValue != value) { _CommodityMarketValue = value; OnPropertyChanged("CommodityMarketValue"); } }
        }
        #endregion
        #region Debt Info

        public double Debt // 核心业务总负债
        {
            get { return _Debt; }
            set { if (_Debt != value) { _Debt = value; OnPropertyChanged("Debt"); } }
        }

        #endregion


        public double CurrentBalance // 核心业务账户总余额
        {
            get { return _CurrentBalance; }
            set { if (_CurrentBalance != value) { _CurrentBalance = value; OnPropertyChanged("CurrentBalance"); } }
        }
        public double EnalbedBalance // 端末可用总资金
        {
            get { return _EnalbedBalance; }
            set { if (_EnalbedBalance != value) { _EnalbedBalance = value; OnPropertyChanged("EnalbedBalance"); } }
        }
        public Common.UIPrice Pnl // 公司-Total Pnl(使用Total浮动盈亏),员工端-总盈亏(使用Total平仓盈亏)
        {
            get { return _Pnl; }
            set { if (_Pnl != value) { _Pnl = value; OnPropertyChanged("Pnl"); } }
        }
        #region Position Info
        /// <summary>
        /// Stored as given; StockMarketValue and StockAccountAsset are not divided here, so
        /// updating either one leaves this ratio unchanged until a caller sets it.
        /// </summary>
        public double StockMarketValueToStockAccountNetAssetRatio // 股票持仓市值 / 股票净资产
        {
            get { return _StockMarketValueToStockAccountNetAssetRatio; }
            set { if (_StockMarketValueToStockAccountNetAssetRatio != value) { _StockMarketValueToStockAccountNetAssetRatio = value; OnPropertyChanged("StockMarketValueToStockAccountNetAssetRatio"); } }
        }

        #endregion
        #endregion
        #region Constructors

        /// <summary>
        /// Currency is assigned before Reset, and Reset does not touch it, so the instance starts
        /// with this currency and all figures at zero.
        /// </summary>
        public AssetSummary(string currency)
        {
            Currency = currency;
            Reset();
        }
        #endregion
        /// <summary>
        /// Runs through the setters, so properties that were already zero raise no notification.
        /// Pnl is replaced with a new zero UIPrice using the "n2" format string.
        /// </summary>
        public void Reset()
        {
            StockAccountAsset = 0.0;
            Asset = 0.0;
            MarketValue = 0.0;
            CommodityMarketValue = 0;
            StockMarketValue = 0.0;
            FutureMarketValue = 0.0;
            OptionMarketValue = 0.0;
            Debt = 0;
            CurrentBalance = 0.0;
            EnalbedBalance = 0.0;
            Pnl = new Common.UIPrice(0.0, 0.0, "n2");
            StockMarketValueToStockAccountNetAssetRatio = 0.0;
        }
        /// <summary>
        /// A null target is ignored without error. Copying goes through the target's setters, so
        /// the target raises notifications only for the fields that actually change.
        /// </summary>
        public void CopyTo(AssetSummary summary)
        {
            if (summary == null)
            {
                return;
            }
            // Currency is copied as well, so the target takes on this summary's currency, not only
            // its figures.
            summary.Currency = Currency;
            summary.StockAccountAsset = StockAccountAsset;
            summary.Asset = Asset;
            summary.MarketValue = MarketValue;
            summary.CommodityMarketValue = CommodityMarketValue;
            summary.StockMarketValue = StockMarketValue;
            summary.FutureMarketValue = FutureMarketValue;
            summary.OptionMarketValue = OptionMarketValue;
            summary.Debt = Debt;
            summary.CurrentBalance = CurrentBalance;
            summary.EnalbedBalance = EnalbedBalance;
            // The target gets its own UIPrice built from the value and format, with the second
            // argument set to 0.0 rather than copied. If Pnl is null or NaN, the target receives
            // the same zero "n2" value that Reset assigns. For example, a NaN Pnl here becomes 0.0
            // in the target.
            summary.Pnl = Pnl !=null && !Pnl.IsNaN ? new Common.UIPrice(Pnl.Value, 0.0, Pnl.StringFormat) : new Common.UIPrice(0.0, 0.0, "n2");
            // Copied as a stored number, not recomputed from the copied market value and account
            // asset.
            summary.StockMarketValueToStockAccountNetAssetRatio = StockMarketValueToStockAccountNetAssetRatio;
        }
    }
}
