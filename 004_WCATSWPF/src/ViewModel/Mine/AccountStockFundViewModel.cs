/*
 * Holds one stock account's fund figures as change-notifying properties in two sets: the regular
 * values, and A5GGT* counterparts that AccountStockAssetViewModel reads instead when its IsA5GGT
 * flag is set. Every setter stores the value and raises PropertyChanged under its own name only
 * when the new value differs. Those names are the ones
 * AccountStockAssetViewModel.Fund_PropertyChanged translates into UI_* names. Reset returns all
 * figures to zero, including CurrentBalance, EnabledBalance and CurrMargin from the base class,
 * and the constructor calls it.
 */
using WCATSWPF.Helper;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountStockFundViewModel : FundBaseViewModel
    {
        /// <summary>
        /// Doubles start at 0, so when the constructor's Reset sets them to 0 the setters see no
        /// change and raise nothing.
        /// </summary>
        private double _BeginBalance;
        private double _FetchBalance;
        private double _FrozenBalance;
        private double _AccountAsset;
        private double _StockMaketValue;
        private double _FundMaketValue;
        private double _RepurchaseMaketValue;
        private double _MarketValue;
        /// <summary>
        /// Both UIPrice fields start as a zero price object rather than null, so IncomeBalance and
        /// A5GGTIncomeBalance return an object before anything is assigned.
        /// </summary>
        private UIPrice _IncomeBalance = new UIPrice(0.0);
        private double _EnableBailBalance;
        private double _MarketValueToFundAccountAssetRatio;
        private double _A5GGTStockMaketValue;
        private double _A5GGTFundMaketValue;
        private double _A5GGTRepurchaseMaketValue;
        private double _A5GGTMarketValue;
        private UIPrice _A5GGTIncomeBalance = new UIPrice(0.0);
        private double _A5GGTMarketValueToFundAccountAssetRatio;
        public double BeginBalance
        {
            get
            {
                return _BeginBalance;
            }
            set
            {
                // The inequality test suppresses notifications for repeated values; for NaN it is
                // always true, so assigning NaN raises every time.
                if (_BeginBalance != value)
                {
                    _BeginBalance = value;
                    OnPropertyChanged("BeginBalance");
                }
            }
        }
        public double FetchBalance
        {
            get
            {
                return _FetchBalance;
            }
            set
            {
                if (_FetchBalance != value)
                {
                    _FetchBalance = value;
                    OnPropertyChanged("FetchBalance");
                }
            }
        }
        public double FrozenBalance
        {
            get
            {
                return _FrozenBalance;
            }
            set
            {
                if (_FrozenBalance != value)
                {
                    _FrozenBalance = value;
                    OnPropertyChanged("FrozenBalance");
                }
            }
        }
        public double AccountAsset
        {
            get
            {
                return _AccountAsset;
            }
            set
            {
                if (_AccountAsset != value)
                {
                    _AccountAsset = value;
                    OnPropertyChanged("AccountAsset");
                }
            }
        }
        public double StockMaketValue
        {
            get
            {
                return _StockMaketValue;
            }
            set
            {
                if (_StockMaketValue != value)
                {
                    _StockMaketValue = value;
                    OnPropertyChanged("StockMaketValue");
                }
            }
        }
        public double FundMaketValue
        {
            get
            {
                return _FundMaketValue;
            }
            set
            {
                if (_FundMaketValue != value)
                {
                    _FundMaketValue = value;
                    OnPropertyChanged("FundMaketValue");
                }
            }
        }
        public double RepurchaseMaketValue
        {
            get
            {
                return _RepurchaseMaketValue;
            }
            set
            {
                if (_RepurchaseMaketValue != value)
                {
                    _RepurchaseMaketValue = value;
                    OnPropertyChanged("RepurchaseMaketValue");
                }
            }
        }
        public double MarketValue
        {
            get
            {
                return _MarketValue;
            }
            set
            {
                if (_MarketValue != value)
                {
                    _MarketValue = value;
                    OnPropertyChanged("MarketValue");
                }
            }
        }
        public Common.UIPrice IncomeBalance
        {
            get { return _IncomeBalance; }
            set
            {
                // Whether a newly built UIPrice with the same amount counts as a change depends on
                // how UIPrice defines !=, which also decides whether Reset's new UIPrice(0) raises
                // IncomeBalance.
                if (_IncomeBalance != value)
                {
                    _IncomeBalance = value;
                    OnPropertyChanged("IncomeBalance");
                }
            }
        }
        /// <summary>
        /// Raised under its own name, which AccountStockAssetViewModel has no branch for, so only
        /// direct subscribers to this property see it.
        /// </summary>
        public double EnableBailBalance
        {
            get
            {
                return _EnableBailBalance;
            }
            set
            {
                if (_EnableBailBalance != value)
                {
                    _EnableBailBalance = value;
                    OnPropertyChanged("EnableBailBalance");
                }
            }
        }
        public double MarketValueToFundAccountAssetRatio
        {
            get
            {
                return _MarketValueToFundAccountAssetRatio;
            }
            set
            {
                if (_MarketValueToFundAccountAssetRatio != value)
                {
                    _MarketValueToFundAccountAssetRatio = value;
                    OnPropertyChanged("MarketValueToFundAccountAssetRatio");
                }
            }
        }
        /// <summary>
        /// The A5GGT* properties mirror the regular market values; their notifications are mapped
        /// to the same UI_* names as the regular ones.
        /// </summary>
        public double A5GGTStockMaketValue
        {
            get
            {
                return _A5GGTStockMaketValue;
            }
            set
            {
                if (_A5GGTStockMaketValue != value)
                {
                    _A5GGTStockMaketValue = value;
                    OnPropertyChanged("A5GGTStockMaketValue");
                }
            }
        }
        public double A5GGTFundMaketValue
        {
            get
            {
                return _A5GGTFundMaketValue;
            }
            set
            {
                if (_A5GGTFundMaketValue != value)
                {
                    _A5GGTFundMaketValue = value;
                    OnPropertyChanged("A5GGTFundMaketValue");
                }
            }
        }
        public double A5GGTRepurchaseMaketValue
        {
            get
            {
                return _A5GGTRepurchaseMaketValue;
            }
            set
            {
                if (_A5GGTRepurchaseMaketValue != value)
                {
                    _A5GGTRepurchaseMaketValue = value;
                    OnPropertyChanged("A5GGTRepurchaseMaketValue");
                }
            }
        }
        public double A5GGTMarketValue
        {
            get
            {
                return _A5GGTMarketValue;
            }
            set
            {
                if (_A5GGTMarketValue != value)
                {
                    _A5GGTMarketValue = value;
                    OnPropertyChanged("A5GGTMarketValue");
                }
            }
        }
        public Common.UIPrice A5GGTIncomeBalance
        {
            get { return _A5GGTIncomeBalance; }
            set
            {
                if (_A5GGTIncomeBalance != value)
                {
                    _A5GGTIncomeBalance = value;
                    OnPropertyChanged("A5GGTIncomeBalance");
                }
            }
        }
        public double A5GGTMarketValueToFundAccountAssetRatio
        {
            get
            {
                return _A5GGTMarketValueToFundAccountAssetRatio;
            }
            set
            {
                if (_A5GGTMarketValueToFundAccountAssetRatio != value)
                {
                    _A5GGTMarketValueToFundAccountAssetRatio = value;
                    OnPropertyChanged("A5GGTMarketValueToFundAccountAssetRatio");
                }
            }
        }
        /// <summary>
        /// Each assignment goes through its setter, so only figures not already zero (or, for the
        /// UIPrice ones, not equal under !=) raise PropertyChanged; subscribers get one
        /// notification per figure that actually changed.
        /// </summary>
        public void Reset()
        {
            BeginBalance = 0;
            CurrentBalance = 0;
            EnabledBalance = 0;
            FetchBalance = 0;
            FrozenBalance = 0;
            AccountAsset = 0;
            StockMaketValue = 0;
            FundMaketValue = 0;
            RepurchaseMaketValue = 0;
            MarketValue = 0;
            IncomeBalance = new UIPrice(0);

            A5GGTStockMaketValue = 0;
            A5GGTFundMaketValue = 0;
            A5GGTRepurchaseMaketValue = 0;
            A5GGTMarketValue = 0;
            A5GGTIncomeBalance = new UIPrice(0);
            A5GGTMarketValueToFundAccountAssetRatio = 0;
            EnableBailBalance = 0;
            MarketValueToFundAccountAssetRatio = 0;
            // CurrMargin is reset with the rest because UI_EnabledBalance shows it in IsA5GGT
            // mode.
            CurrMargin = 0;
        }
        /// <summary>
        /// Calling Reset here also zeroes the base-class CurrentBalance, EnabledBalance and
        /// CurrMargin before any subscriber is attached.
        /// </summary>
        public AccountStockFundViewModel()
        {
            Reset();
        }
    }
}
