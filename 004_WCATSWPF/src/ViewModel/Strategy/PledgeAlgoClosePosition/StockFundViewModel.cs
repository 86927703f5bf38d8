/*
 * Holds one fund account's balances as bindable properties for display. Each setter stores the
 * value and raises a change notification only when the new value differs from the stored one.
 * MoneyType is the single linked field: setting it also looks up a localized description through
 * the WHelper currency key and stores it in MoneyTypeDesc.
 */
using MessageBoxUtils;
using System.Resources;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    public class StockFundViewModel : BaseViewModel
    {
        private string _Account;
        /// <summary>
        /// Changing this triggers a description lookup, so set it after the resources are
        /// available.
        /// </summary>
        private string _MoneyType; //币种：RMB, 美元
        private string _MoneyTypeDesc; //币种描述 (对照 WHelper.CurrencyToUIKey）
        private double _CurrentBalance; //当前余额
        private double _BeginBalance;   //期初余额
        private double _EnableBalance;  //可用余额
        private double _ForegiftBalance;    //预托金
        private double _MortgageBalance;    //质押余额
        private double _FrozenBalance;  //冻结余额
        private double _UnforzenBalance;    //解冻余额
        private double _FetchBalance;   //可取现金
        /// <summary>
        /// Separate from _FetchBalance despite the same label; the two are never linked here.
        /// </summary>
        private double _FetchCash;  //可取现金
        private double _MarketValue;    //市值
        private double _AssetBalance;   //总资产
        private double _Interest;   //利息
        private double _IntegralBalance;    //积分
        private double _FineIntegral;   //罚息
        private double _PreInterest;    //预扣利息
        private double _PreFine;    //预扣罚息
        private double _PreInterestTax; //预扣利息税
        private double _CorrectBalance; //更正金额
        private double _FundBalance;    //基金余额
        private double _OpFundMarketValue;  //场外基金市值
        /// <summary>
        /// Stored as a double, so a tax-kind code is compared and bound as a number.
        /// </summary>
        private double _RateKind;   //利息扣税种
        private double _EntrustBuyBalance;  //委托买入余额(rzrb)
        private double _RealBuyBalance; //实际买入余额
        private double _RealSellBalance;    //实际卖出余额
        private double _NetAsset;   //净资产

        /// <summary>
        /// 资金账户ID
        /// </summary>
        public string Account
        {
            get => _Account;
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged("Account");
                }
            }
        }

        /// <summary>
        /// 币种: RMB, 美元
        /// </summary>
        public string MoneyType
        {
            // Compared with ordinal string equality, so a value differing only in letter case
            // counts as a change.
            get => _MoneyType;
            set
            {
                if (_MoneyType != value)
                {
                    _MoneyType = value;
                    // The description is updated before the MoneyType notification, so a listener
                    // to MoneyType already sees the matching description.
                    OnMoneyTypeDescChange(this.MoneyType);
                    OnPropertyChanged("MoneyType");
                }
            }
        }
        /// <summary>
        /// Maps the currency through WHelper.CurrencyToUIKey to a resource key and stores the
        /// resource text as the description.
        /// </summary>
        private void OnMoneyTypeDescChange(string moneytype)
        {
            MoneyTypeDesc = System.ResourcesHelper.GetResource(WHelper.CurrencyToUIKey(moneytype), null);
        }

        /// <summary>
        /// Usually set indirectly from MoneyType; setting it directly is overwritten on the next
        /// MoneyType change.
        /// </summary>
        public string MoneyTypeDesc
        {
            get => _MoneyTypeDesc;
            set
            {
                if (_MoneyTypeDesc != value)
                {
                    _MoneyTypeDesc = value;
                    OnPropertyChanged("MoneyTypeDesc");
                }
            }
        }

        /// <summary>
        /// 当前余额
        /// </summary>
        public double CurrentBalance
        {
            // Doubles are compared exactly, so a NaN value is never equal to itself and raises a
            // notification on every assignment.
            get => _CurrentBalance;
            set
            {
                if (_CurrentBalance != value)
                {
                    _CurrentBalance = value;
                    OnPropertyChanged("CurrentBalance");
                }
            }
        }

        /// <summary>
        /// 期初余额
        /// </summary>
        public double BeginBalance
        {
            get => _BeginBalance;
            set
            {
                if (_BeginBalance != value)
                {
                    _BeginBalance = value;
                    OnPropertyChanged("BeginBalance");
                }
            }
        }
        /// <summary>
        /// 可用余额
        /// </summary>
        public double EnableBalance
        {
            get => _EnableBalance;
            set
            {
                if (_EnableBalance != value)
                {
                    _EnableBalance = value;
                    OnPropertyChanged("EnableBalance");
                }
            }
        }
        /// <summary>
        /// 预托金
        /// </summary>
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

        /// <summary>
        /// 质押余额
        /// </summary>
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

        /// <summary>
        /// 冻结余额
        /// </summary>
        public double FrozenBalance
        {
            get => _FrozenBalance;
            set
            {
                if (_FrozenBalance != value)
                {
                    _FrozenBalance = value;
                    OnPropertyChanged("FrozenBalance");
                }
            }
        }

        /// <summary>
        /// 解冻余额
        /// </summary>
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

        /// <summary>
        /// 可取现金
        /// </summary>
        public double FetchBalance
        {
            // Independent of FetchCash; updating one leaves the other unchanged.
            get => _FetchBalance;
            set
            {
                if (_FetchBalance != value)
                {
                    _FetchBalance = value;
                    OnPropertyChanged("FetchBalance");
                }
            }
        }

        /// <summary>
        /// 可取现金
        /// </summary>
        public double FetchCash
        {
            // Same change-only notification as the other balances, written with a block getter.
            get { return _FetchCash; }
            set
            {
                if (_FetchCash != value)
                {
                    _FetchCash = value;
                    OnPropertyChanged("FetchCash");
                }
            }
        }

        /// <summary>
        /// 市值
        /// </summary>
        public double MarketValue
        {
            get => _MarketValue;
            set
            {
                if (_MarketValue != value)
                {
                    _MarketValue = value;
                    OnPropertyChanged("MarketValue");
                }
            }
        }

        /// <summary>
        /// 总资产
        /// </summary>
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

        /// <summary>
        /// 利息
        /// </summary>
        public double Interest
        {
            get => _Interest;
            set
            {
                if (_Interest != value)
                {
                    _Interest = value;
                    OnPropertyChanged("Interest");
                }
            }
        }

        /// <summary>
        /// 积分
        /// </summary>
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

        /// <summary>
        /// 罚息
        /// </summary>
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

        /// <summary>
        /// 预扣利息
        /// </summary>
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

        /// <summary>
        /// 预扣罚息
        /// </summary>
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

        /// <summary>
        /// 预扣利息税
        /// </summary>
        public double PreInterestTax
        {
            get => _PreInterestTax;
            set
            {
                if (_PreInterestTax != value)
                {
                    _PreInterestTax = value;
                    OnPropertyChanged("PreInterestTax");
                }
            }
        }

        /// <summary>
        /// 更正金额
        /// </summary>
        public double CorrectBalance
        {
            get => _CorrectBalance;
            set
            {
                if (_CorrectBalance != value)
                {
                    _CorrectBalance = value;
                    OnPropertyChanged("CorrectBalance");
                }
            }
        }

        /// <summary>
        /// 基金余额
        /// </summary>
        public double FundBalance
        {
            get => _FundBalance;
            set
            {
                if (_FundBalance != value)
                {
                    _FundBalance = value;
                    OnPropertyChanged("FundBalance");
                }
            }
        }

        /// <summary>
        /// 场外基金市值
        /// </summary>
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

        /// <summary>
        /// 利息扣税种
        /// </summary>
        public double RateKind
        {
            // Exact comparison applies here too, so a tax kind of 1 and 1.0000001 count as
            // different values.
            get => _RateKind;
            set
            {
                if (_RateKind != value)
                {
                    _RateKind = value;
                    OnPropertyChanged("RateKind");
                }
            }
        }

        /// <summary>
        /// 委托买入余额(rzrb)
        /// </summary>
        public double EntrustBuyBalance
        {
            // Notification names are passed as literals, so renaming a property needs the string
            // changed to keep bindings updating.
            get => _EntrustBuyBalance;
            set
            {
                if (_EntrustBuyBalance != value)
                {
                    _EntrustBuyBalance = value;
                    OnPropertyChanged("EntrustBuyBalance");
                }
            }
        }

        /// <summary>
        /// 实际买入余额
        /// </summary>
        public double RealBuyBalance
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

        /// <summary>
        /// 实际卖出余额
        /// </summary>
        public double RealSellBalance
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

        /// <summary>
        /// 净资产
        /// </summary>
        public double NetAsset
        {
            // Stored as given; no balance here is derived from the others.
            get => _NetAsset;
            set
            {
                if (_NetAsset != value)
                {
                    _NetAsset = value;
                    OnPropertyChanged("NetAsset");
                }
            }
        }
    }
}
