/*
 * Holds one stock position row: quantities as doubles, prices and profit figures as UIPrice, plus
 * two ratio values, each raising PropertyChanged when it changes. AccountSymbolComparer treats two
 * rows as the same position when they share runtime type, SymbolFull, Account and AccountType, and
 * can be passed wherever an IEqualityComparer is accepted. The LastPrice setter also derives
 * LatestUpdateIncreaseState from the direction of the price move, giving bindings a rise or fall
 * indicator.
 */
using System.Collections.Generic;

using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountStockPositionViewModel : BasePositionViewModel  
    {
        public AccountStockPositionViewModel()
        {
        }
        public static IEqualityComparer<AccountStockPositionViewModel> AccountSymbolComparer { get; } =
            new AccountStockPositionViewModelEqualityComparer();

        /// <summary>
        /// Identity is by key fields only; quantities and prices play no part, so a row with
        /// updated figures still equals its older copy.
        /// </summary>
        private sealed class AccountStockPositionViewModelEqualityComparer : IEqualityComparer<AccountStockPositionViewModel>
        {
            public bool Equals(AccountStockPositionViewModel x, AccountStockPositionViewModel y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                // The exact runtime type must match, so an instance of a derived class never
                // equals a base instance even with identical keys.
                if (x.GetType() != y.GetType()) return false;
                return x.SymbolFull == y.SymbolFull && x.Account == y.Account && x.AccountType == y.AccountType;
            }

            public int GetHashCode(AccountStockPositionViewModel obj)
            {
                // Multiplying by 397 before each XOR makes the hash order-sensitive; with hashes
                // 1, 2, 3: 1*397=397, 397^2=399, 399*397=158403, 158403^3=158400. Overflow wraps
                // in the default unchecked context. Equal objects still hash equally because the
                // type check only narrows Equals.
                return (obj.SymbolFull.GetHashCode() * 397 ^ obj.Account.GetHashCode()) * 397 ^ obj.AccountType.GetHashCode();
            }
        }
        private double _BeginQty;
        private double _CurrentQty;
        private double _EnabledQty;
        private double _FrozenQty;
        private double _RealBuyQty;
        private double _RealSellQty;
        /// <summary>
        /// The UIPrice fields here start null, unlike a NaN default, so bindings receive null until
        /// the first assignment.
        /// </summary>
        private UIPrice _CostPrice;
        private UIPrice _LastPrice;
        private UIPrice _PrevClosePrice;
        private UIPrice _RnF;
        private UIPrice _ZD;
        private UIPrice _MarketValue;
        private UIPrice _ProfitRate;
        private UIPrice _Pnl;
        private string _Direction = string.Empty;
        /// <summary>
        /// Holds 1 after a rise, -1 after a fall or an equal new price, and 0 when the comparison
        /// could not be made; LastPrice's setter assigns it.
        /// </summary>
        private int _LatestUpdateIncreaseState;
        private double _PnlToAllStockAssetRatio;
        private double _MarketValueToFundAccountAssetRatio;

        public string Direction
        {
            get { return _Direction; }
            set
            {
                // Uses the base class's UpdateProperty helper instead of the explicit
                // compare-and-notify pattern used by the other properties.
                UpdateProperty(ref _Direction, value);
            }
        }

        public double BeginQty
        {
            get { return _BeginQty; }
            set
            {
                // NaN != NaN is true, so assigning NaN repeatedly raises a notification each time;
                // the same holds for every double property here.
                if (_BeginQty != value)
                {
                    _BeginQty = value;
                    OnPropertyChanged("BeginQty");
                }
            }
        }

        public double CurrentQty
        {
            get { return _CurrentQty; }
            set
            {
                if (_CurrentQty != value)
                {
                    _CurrentQty = value;
                    OnPropertyChanged("CurrentQty");
                }
            }
        }


        public double EnabledQty
        {
            get { return _EnabledQty; }
            set
            {
                if (_EnabledQty != value)
                {
                    _EnabledQty = value;
                    OnPropertyChanged("EnabledQty");
                }
            }
        }

        public double FrozenQty
        {
            get { return _FrozenQty; }
            set
            {
                if (_FrozenQty != value)
                {
                    _FrozenQty = value;
                    OnPropertyChanged("FrozenQty");
                }
            }
        }

        public double RealBuyQty
        {
            get { return _RealBuyQty; }
            set
            {
                if (_RealBuyQty != value)
                {
                    _RealBuyQty = value;
                    OnPropertyChanged("RealBuyQty");
                }
            }
        }

        public double RealSellQty
        {
            get { return _RealSellQty; }
            set
            {
                if (_RealSellQty != value)
                {
                    _RealSellQty = value;
                    OnPropertyChanged("RealSellQty");
                }
            }
        }

        /// <summary>
        /// CostPrice, like every UIPrice property in this class, accepts null with no check.
        /// </summary>
        public UIPrice CostPrice
        {
            get { return _CostPrice; }
            set
            {
                if (_CostPrice != value)
                {
                    _CostPrice = value;
                    OnPropertyChanged("CostPrice");
                }
            }
        }

        public UIPrice LastPrice
        {
            get { return _LastPrice; }
            set
            {
                if (_LastPrice != value)
                {
                    // ir stays 0 when either price is null or NaN, for example on the first
                    // assignment over the null default.
                    int ir = 0;
                    if (_LastPrice!=null && value!=null && !double.IsNaN(_LastPrice.Value) && !double.IsNaN(value.Value))
                    {
                        // The strict < makes an equal price count as -1: 10.0 to 10.5 gives 1,
                        // 10.5 to 10.2 gives -1, and another object holding 10.5 again gives -1 if
                        // != lets it through.
                        ir = _LastPrice.Value < value.Value ? 1 : -1;
                    }

                    _LastPrice = value;
                    OnPropertyChanged("LastPrice");

                    // Set after LastPrice's own notification, so handlers of that event still see
                    // the previous state; two rises in a row leave it at 1 without a second
                    // notification.
                    this.LatestUpdateIncreaseState = ir;
                }
            }
        }

        public UIPrice PrevClosePrice
        {
            get { return _PrevClosePrice; }
            set
            {
                if (_PrevClosePrice != value)
                {
                    _PrevClosePrice = value;
                    OnPropertyChanged("PrevClosePrice");
                }
            }
        }

        public UIPrice RnF
        {
            get { return _RnF; }
            set
            {
                if (_RnF != value)
                {
                    _RnF = value;
                    OnPropertyChanged("RnF");
                }
            }
        }

        public UIPrice ZD
        {
            get { return _ZD; }
            set
            {
                if (_ZD != value)
                {
                    _ZD = value;
                    OnPropertyChanged("ZD");
                }
            }
        }

        public UIPrice MarketValue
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

        public UIPrice ProfitRate
        {
            get { return _ProfitRate; }
            set
            {
                if (_ProfitRate != value)
                {
                    _ProfitRate = value;
                    OnPropertyChanged("ProfitRate");
                }
            }
        }

        public UIPrice Pnl
        {
            get { return _Pnl; }
            set
            {
                if (_Pnl != value)
                {
                    _Pnl = value;
                    OnPropertyChanged("Pnl");
                }
            }
        }

        /// <summary>
        /// The setter is public, so any caller can overwrite the state LastPrice derived until the
        /// next price change sets it again.
        /// </summary>
        public int LatestUpdateIncreaseState
        {
            get { return _LatestUpdateIncreaseState; }
            set
            {
                if (_LatestUpdateIncreaseState != value)
                {
                    _LatestUpdateIncreaseState = value;
                    OnPropertyChanged("LatestUpdateIncreaseState");
                }
            }
        }

        /// <summary>
        /// Stored as given; nothing here recomputes it when Pnl or MarketValue changes.
        /// </summary>
        public double PnlToAllStockAssetRatio
        {
            get { return _PnlToAllStockAssetRatio; }
            set
            {
                if (_PnlToAllStockAssetRatio != value)
                {
                    _PnlToAllStockAssetRatio = value;
                    OnPropertyChanged("PnlToAllStockAssetRatio");
                }
            }
        }

        /// <summary>
        /// Like the other ratio, this is only a stored value; callers must set it whenever the
        /// underlying figures change.
        /// </summary>
        public double MarketValueToFundAccountAssetRatio
        {
            get { return _MarketValueToFundAccountAssetRatio; }
            set
            {
                if (_MarketValueToFundAccountAssetRatio != value)
                {
                    _MarketValueToFundAccountAssetRatio = value;
                    OnPropertyChanged("MarketValueToFundAccountAssetRatio");
                }
            }
        }

    }
}
