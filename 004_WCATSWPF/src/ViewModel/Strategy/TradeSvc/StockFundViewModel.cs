/*
 * Holds one fund account's figures for display, one property per figure. Each property raises
 * PropertyChanged with its own name only when the assigned value differs from the stored one.
 * Setting MoneyType also looks up a localized currency name and stores it in MoneyTypeDesc. All
 * values are set from outside; nothing here computes one figure from another.
 */
using WCATSWPF.Helper;


namespace WCATSWPF.ViewModel.Strategy.TradeSvc
{
    public class StockFundViewModel : BaseViewModel
    {
        /// <summary>
        /// Strings start as null and doubles as 0, so a new instance shows zeros until assigned,
        /// and assigning 0 first raises no notification.
        /// </summary>
        private string _Account;
        private string _MoneyType;
        private string _MoneyTypeDesc;
        private double _CurrentBalance;
        private double _BeginBalance;
        private double _EnableBalance;//可用金额
        private double _ForegiftBalance;
        private double _MortgageBalance;
        private double _FrozenBalance;
        private double _UnforzenBalance;
        private double _FetchBalance;
        private double _FetchCash;//可转账
        private double _MarketValue;//股票持仓市值
        private double _AssetBalance;
        private double _Interest;
        private double _IntegralBalance;
        private double _FineIntegral;
        private double _PreInterest;
        private double _PreFine;
        private double _PreInterestTax;
        private double _CorrectBalance;
        private double _FundBalance; // 资金余额
        private double _OpFundMarketValue;
        private double _RateKind;
        private double _EntrustBuyBalance;
        private double _RealBuyBalance; // 实际买入金额
        private double _RealSellBalance; // 实际卖出金额
        private double _NetAsset;//净值

        /// <summary>
        /// String != compares contents, so assigning an equal string from another object raises
        /// nothing, while changing null to an empty string does raise.
        /// </summary>
        public string Account
        {
            get => _Account;
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    // Names are passed as string literals, so renaming a property without changing
                    // its literal leaves bindings to the new name without updates.
                    OnPropertyChanged("Account");
                }
            }
        }

        //货币代码
        public string MoneyType
        {
            get => _MoneyType;
            set
            {
                if (_MoneyType != value)
                {
                    // The field is stored before the lookup, so MoneyTypeDesc listeners already
                    // read the new MoneyType, and MoneyTypeDesc's notification is raised before
                    // MoneyType's.
                    _MoneyType = value;
                    //国际化
                    OnMoneyTypeDescChange(MoneyType);
                    OnPropertyChanged("MoneyType");
                }
            }
        }

        /// <summary>
        /// Maps the currency code to a resource key with WHelper.CurrencyToUIKey and stores the
        /// localized text. Within this class it runs only when MoneyType changes, so a language
        /// switch alone does not refresh MoneyTypeDesc.
        /// </summary>
        private void OnMoneyTypeDescChange(string moneytype)
        {
            //货币-国际化
            MoneyTypeDesc = ResourcesHelper.GetResource(WHelper.CurrencyToUIKey(moneytype));
        }

        //货币描述
        public string MoneyTypeDesc
        {
            get => _MoneyTypeDesc;
            set
            {
                // If two currency codes yield the same text, switching between them raises
                // MoneyType's notification but not this one.
                if (_MoneyTypeDesc != value)
                {
                    _MoneyTypeDesc = value;
                    OnPropertyChanged("MoneyTypeDesc");
                }
            }
        }

        //当前余额
        public double CurrentBalance
        {
            get => _CurrentBalance;
            set
            {
                // Because != is used on doubles, assigning NaN raises a notification every time,
                // since NaN never equals itself, while changing 0.0 to -0.0 raises none.
                if (_CurrentBalance != value)
                {
                    _CurrentBalance = value;
                    OnPropertyChanged("CurrentBalance");
                }
            }
        }

        //期初余额
        public double BeginBalance
        {
            get => _BeginBalance;
            set
            {
                // Every double property below follows the same compare-then-notify rule as
                // CurrentBalance.
                if (_BeginBalance != value)
                {
                    _BeginBalance = value;
                    OnPropertyChanged("BeginBalance");
                }
            }
        }

        //可用余额
        public double EnableBalance
        {
            get => _EnableBalance;
            set
            {
                // No property here constrains another; for example, EnableBalance can be set above
                // CurrentBalance and both display as given.
                if (_EnableBalance != value)
                {
                    _EnableBalance = value;
                    OnPropertyChanged("EnableBalance");
                }
            }
        }

        public double ForegiftBalance
        {
            get => _ForegiftBalance;
            set
            {
                if (_ForegiftBalance != value)
                {
                    _ForegiftBalance = value;
                    OnPropertyChanged("ForegiftBalance");
                }
            }
        }

        public double MortgageBalance
        {
            get => _MortgageBalance;
            set
            {
                if (_MortgageBalance != value)
                {
                    _MortgageBalance = value;
                    OnPropertyChanged("MortgageBalance");
                }
            }
        }

        //冻结余额
        public double FrozenBalance
        {
            get => _FrozenBalance;
            set
            {
                if (_FrozenBalance != value)
                {
                    // Frozen and unfrozen amounts are stored separately, and neither setter
                    // adjusts EnableBalance.
                    _FrozenBalance = value;
                    OnPropertyChanged("FrozenBalance");
                }
            }
        }

        //解冻余额
        public double UnforzenBalance
        {
            get => _UnforzenBalance;
            set
            {
                if (_UnforzenBalance != value)
                {
                    _UnforzenBalance = value;
                    OnPropertyChanged("UnforzenBalance");
                }
            }
        }

        //取现额
        public double FetchBalance
        {
            get => _FetchBalance;
            set
            {
                if (_FetchBalance != value)
                {
                    // FetchBalance and FetchCash are separate values with separate notifications,
                    // so a view bound to one does not refresh when the other changes.
                    _FetchBalance = value;
                    OnPropertyChanged("FetchBalance");
                }
            }
        }

        //可转账金额
        public double FetchCash
        {
            get => _FetchCash;
            set
            {
                if (_FetchCash != value)
                {
                    _FetchCash = value;
                    OnPropertyChanged("FetchCash");
                }
            }
        }

        //股票市值
        public double MarketValue
        {
            get => _MarketValue;
            set
            {
                if (_MarketValue != value)
                {
                    // Reassigning the same number, e.g. 1000.0 after 1000.0, raises nothing, so a
                    // refresh that reassigns unchanged figures causes no redraw for them.
                    _MarketValue = value;
                    OnPropertyChanged("MarketValue");
                }
            }
        }

        //总资产
        public double AssetBalance
        {
            get => _AssetBalance;
            set
            {
                if (_AssetBalance != value)
                {
                    _AssetBalance = value;
                    OnPropertyChanged("AssetBalance");
                }
            }
        }

        //利息
        public double Interest
        {
            get => _Interest;
            set
            {
                if (_Interest != value)
                {
                    // Interest, integral and fine figures are stored exactly as given; no rounding
                    // is applied, so display precision is left to the bindings.
                    _Interest = value;
                    OnPropertyChanged("Interest");
                }
            }
        }

        //积分余额
        public double IntegralBalance
        {
            get => _IntegralBalance;
            set
            {
                if (_IntegralBalance != value)
                {
                    _IntegralBalance = value;
                    OnPropertyChanged("IntegralBalance");
                }
            }
        }

        public double FineIntegral
        {
            get => _FineIntegral;
            set
            {
                if (_FineIntegral != value)
                {
                    _FineIntegral = value;
                    OnPropertyChanged("FineIntegral");
                }
            }
        }

        //前日利息
        public double PreInterest
        {
            get => _PreInterest;
            set
            {
                if (_PreInterest != value)
                {
                    _PreInterest = value;
                    OnPropertyChanged("PreInterest");
                }
            }
        }

        public double PreFine
        {
            get => _PreFine;
            set
            {
                if (_PreFine != value)
                {
                    _PreFine = value;
                    OnPropertyChanged("PreFine");
                }
            }
        }

        //前日的税额
        public double PreInterestTax
        {
            get => _PreInterestTax;
            set
            {
                if (_PreInterestTax != value)
                {
                    // Previous-day figures are not carried over from the current ones; each Pre
                    // property must be set on its own.
                    _PreInterestTax = value;
                    OnPropertyChanged("PreInterestTax");
                }
            }
        }

        //调整资金
        public double CorrectBalance
        {
            get => _CorrectBalance;
            set
            {
                // Negative values are accepted as they are; no setter here checks sign or range.
                if (_CorrectBalance != value)
                {
                    _CorrectBalance = value;
                    OnPropertyChanged("CorrectBalance");
                }
            }
        }

        public double FundBalance // 资金余额
        {
            get => _FundBalance;
            set
            {
                if (_FundBalance != value)
                {
                    // FundBalance and CurrentBalance are distinct properties, and nothing keeps
                    // them equal.
                    _FundBalance = value;
                    OnPropertyChanged("FundBalance");
                }
            }
        }

        public double OpFundMarketValue
        {
            get => _OpFundMarketValue;
            set
            {
                if (_OpFundMarketValue != value)
                {
                    _OpFundMarketValue = value;
                    OnPropertyChanged("OpFundMarketValue");
                }
            }
        }

        public double RateKind
        {
            get => _RateKind;
            set
            {
                // RateKind is compared and stored as a double like the balances, so 1 and 1.0 are
                // the same value and raise no notification.
                if (_RateKind != value)
                {
                    _RateKind = value;
                    OnPropertyChanged("RateKind");
                }
            }
        }

        public double EntrustBuyBalance
        {
            get => _EntrustBuyBalance;
            set
            {
                if (_EntrustBuyBalance != value)
                {
                    // EntrustBuyBalance, RealBuyBalance and RealSellBalance are separate values,
                    // and no setter derives one from another.
                    _EntrustBuyBalance = value;
                    OnPropertyChanged("EntrustBuyBalance");
                }
            }
        }

        public double RealBuyBalance // 实际买入金额
        {
            get => _RealBuyBalance;
            set
            {
                if (_RealBuyBalance != value)
                {
                    _RealBuyBalance = value;
                    OnPropertyChanged("RealBuyBalance");
                }
            }
        }

        public double RealSellBalance // 实际卖出金额
        {
            get => _RealSellBalance;
            set
            {
                if (_RealSellBalance != value)
                {
                    _RealSellBalance = value;
                    OnPropertyChanged("RealSellBalance");
                }
            }
        }

        public double NetAsset // 净值
        {
            get => _NetAsset;
            set
            {
                if (_NetAsset != value)
                {
                    // Stored as given and not computed from AssetBalance or any other figure here,
                    // so it must be assigned with the rest on each refresh.
                    _NetAsset = value;
                    OnPropertyChanged("NetAsset");
                }
            }
        }
    }
}
