/*
 * Holds one account's fund figures in one currency as bindable view-model properties. Each setter
 * compares the new value with the stored one, and only when they differ stores it and calls
 * OnPropertyChanged with the property's name. MoneyType is the only property with a side effect:
 * after storing the new code, it looks up a display text and assigns it to MoneyTypeDesc. A single
 * MoneyType change therefore notifies MoneyTypeDesc first and MoneyType second. No balance here is
 * derived from another.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{

    public class StockFundViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields start at null for strings and 0.0 for doubles. On a new instance,
        /// assigning null to Account or 0.0 to any balance is therefore a no-op and raises no
        /// notification.
        /// </summary>
        private String _Account;
        private String _MoneyType;
        private String _MoneyTypeDesc;
        private double _CurrentBalance;
        private double _BeginBalance;
        private double _EnableBalance;
        private double _ForegiftBalance;
        private double _MortgageBalance;
        private double _FrozenBalance;
        private double _UnforzenBalance;
        private double _FetchBalance;
        private double _FetchCash;
        private double _MarketValue;
        private double _AssetBalance;
        private double _Interest;
        private double _IntegralBalance;
        private double _FineIntegral;
        private double _PreInterest;
        private double _PreFine;
        private double _PreInterestTax;
        private double _CorrectBalance;
        private double _FundBalance;
        private double _OpFundMarketValue;
        private double _RateKind;
        private double _EntrustBuyBalance;
        private double _RealBuyBalance;
        private double _RealSellBalance;
        private double _NetAsset;

        /// <summary>
        /// String != compares text rather than references, so assigning an equal string built
        /// elsewhere raises nothing.
        /// </summary>
        public String Account
        {
            get { return _Account; }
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
        /// Changing MoneyType is the only path shown that recomputes MoneyTypeDesc.
        /// </summary>
        public String MoneyType
        {
            get { return _MoneyType; }
            set
            {
                if (_MoneyType != value)
                {
                    // The field is stored before the lookup because OnMoneyTypeDescChange is
                    // passed the MoneyType getter, which must already return the new code. For
                    // example, switching from one currency code to another looks up the key for
                    // the new code, not the old one.
                    _MoneyType = value;
                    OnMoneyTypeDescChange(MoneyType);
                    OnPropertyChanged("MoneyType");
                }
            }
        }

        private void OnMoneyTypeDescChange(String moneytype)
        {
            // CurrencyToUIKey turns the currency code into a resource key, and GetResource returns
            // the text for that key. The result goes through the MoneyTypeDesc setter, so an
            // unchanged text raises no MoneyTypeDesc event.
            MoneyTypeDesc = ResourcesHelper.GetResource(WCATSWPF.Helper.WHelper.CurrencyToUIKey(moneytype), null);
        }

        /// <summary>
        /// This setter is public, so a direct assignment lasts only until the next MoneyType change
        /// overwrites it.
        /// </summary>
        public String MoneyTypeDesc
        {
            get { return _MoneyTypeDesc; }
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
        /// Double comparison has two edge cases. Assigning -0.0 when the field holds 0.0 counts as
        /// equal and raises nothing. NaN never equals itself, so each NaN assignment is stored and
        /// raises a notification.
        /// </summary>
        public double CurrentBalance
        {
            get { return _CurrentBalance; }
            set
            {
                if (_CurrentBalance != value)
                {
                    _CurrentBalance = value;
                    // The string must match the property name exactly, since WPF bindings match
                    // change notifications by name.
                    OnPropertyChanged("CurrentBalance");
                }
            }
        }

        public double BeginBalance
        {
            get { return _BeginBalance; }
            set
            {
                if (_BeginBalance != value)
                {
                    _BeginBalance = value;
                    OnPropertyChanged("BeginBalance");
                }
            }
        }

        public double EnableBalance
        {
            get { return _EnableBalance; }
            set
            {
                if (_EnableBalance != value)
                {
                    _EnableBalance = value;
                    OnPropertyChanged("EnableBalance");
                }
            }
        }

        public double ForegiftBalance
        {
            get { return _ForegiftBalance; }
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
            get { return _MortgageBalance; }
            set
            {
                if (_MortgageBalance != value)
                {
                    _MortgageBalance = value;
                    OnPropertyChanged("MortgageBalance");
                }
            }
        }

        public double FrozenBalance
        {
            get { return _FrozenBalance; }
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
        /// The property and the string passed to OnPropertyChanged both use the UnforzenBalance
        /// spelling, so bindings must use it too.
        /// </summary>
        public double UnforzenBalance
        {
            get { return _UnforzenBalance; }
            set
            {
                if (_UnforzenBalance != value)
                {
                    _UnforzenBalance = value;
                    OnPropertyChanged("UnforzenBalance");
                }
            }
        }

        public double FetchBalance
        {
            get { return _FetchBalance; }
            set
            {
                if (_FetchBalance != value)
                {
                    _FetchBalance = value;
                    OnPropertyChanged("FetchBalance");
                }
            }
        }

        public double FetchCash
        {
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
        /// Like every figure here, the value is stored as given with no rounding or range check, so
        /// negative amounts are accepted.
        /// </summary>
        public double MarketValue
        {
            get { return _MarketValue; } 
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
        /// Setting this does not update NetAsset or any other property; whoever fills the model
        /// must assign each figure.
        /// </summary>
        public double AssetBalance
        {
            get { return _AssetBalance; }
            set
            {
                if (_AssetBalance != value)
                {
                    _AssetBalance = value;
                    OnPropertyChanged("AssetBalance");
                }
            }
        }

        public double Interest
        {
            get { return _Interest; }
            set
            {
                if (_Interest != value)
                {
                    _Interest = value;
                    OnPropertyChanged("Interest");
                }
            }
        }

        public double IntegralBalance
        {
            get { return _IntegralBalance; }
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
            get { return _FineIntegral; }
            set
            {
                if (_FineIntegral != value)
                {
                    _FineIntegral = value;
                    OnPropertyChanged("FineIntegral");
                }
            }
        }

        public double PreInterest
        {
            get { return _PreInterest; }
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
            get { return _PreFine; }
            set
            {
                if (_PreFine != value)
                {
                    _PreFine = value;
                    OnPropertyChanged("PreFine");
                }
            }
        }

        public double PreInterestTax
        {
            get { return _PreInterestTax; }
            set
            {
                if (_PreInterestTax != value)
                {
                    _PreInterestTax = value;
                    OnPropertyChanged("PreInterestTax");
                }
            }
        }

        public double CorrectBalance
        {
            get { return _CorrectBalance; }
            set
            {
                if (_CorrectBalance != value)
                {
                    _CorrectBalance = value;
                    OnPropertyChanged("CorrectBalance");
                }
            }
        }

        public double FundBalance
        {
            get { return _FundBalance; }
            set
            {
                if (_FundBalance != value)
                {
                    _FundBalance = value;
                    OnPropertyChanged("FundBalance");
                }
            }
        }

        public double OpFundMarketValue
        {
            get { return _OpFundMarketValue; }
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
        /// RateKind is a double, so values compare by exact floating-point equality; for example,
        /// 1.0 and 1.0000001 count as different and raise a change.
        /// </summary>
        public double RateKind
        {
            get { return _RateKind; }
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
        /// EntrustBuyBalance, RealBuyBalance and RealSellBalance are separate fields. An update
        /// touching several of them raises one event per property that actually changed, in the
        /// order they are assigned.
        /// </summary>
        public double EntrustBuyBalance
        {
            get { return _EntrustBuyBalance; }
            set
            {
                if (_EntrustBuyBalance != value)
                {
                    _EntrustBuyBalance = value;
                    OnPropertyChanged("EntrustBuyBalance");
                }
            }
        }

        public double RealBuyBalance
        {
            get { return _RealBuyBalance; }
            set
            {
                if (_RealBuyBalance != value)
                {
                    _RealBuyBalance = value;
                    OnPropertyChanged("RealBuyBalance");
                }
            }
        }

        public double RealSellBalance
        {
            get { return _RealSellBalance; }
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
        /// Each property raises exactly one notification per actual change; for example, assigning
        /// 100.0, then 100.0, then 150.0 raises two.
        /// </summary>
        public double NetAsset
        {
            get { return _NetAsset; }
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
