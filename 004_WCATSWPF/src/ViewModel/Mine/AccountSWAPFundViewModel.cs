/*
 * Holds sixteen UIPrice balance figures for one SWAP fund account as bindable properties, paired
 * by M and E prefixes for InitBalance, FrozenBalance, ChangeBalance, FundAvl, SettleBalance,
 * Profit, TotalAsset and MarketValue. Each backing field starts as its own UIPrice around
 * double.NaN with NAString "--", so a figure that was never assigned still has a non-null object
 * to bind to. Every setter stores the new value and raises PropertyChanged with the property's
 * name, but only when the != comparison reports a change.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountSWAPFundViewModel : FundBaseViewModel
    {
        /// <summary>
        /// Each field gets a separate UIPrice instance, so no two properties or view models share
        /// one default object.
        /// </summary>
        private UIPrice _MInitBalance = new UIPrice(double.NaN) { NAString = "--" };
        private UIPrice _EInitBalance = new UIPrice(double.NaN) { NAString = "--" };

        private UIPrice _MFrozenBalance = new UIPrice(double.NaN) { NAString = "--" };
        private UIPrice _EFrozenBalance = new UIPrice(double.NaN) { NAString = "--" };
        private UIPrice _MChangeBalance = new UIPrice(double.NaN) { NAString = "--" };
        private UIPrice _EChangeBalance = new UIPrice(double.NaN) { NAString = "--" };
        private UIPrice _MFundAvl = new UIPrice(double.NaN) { NAString = "--" };
        private UIPrice _EFundAvl = new UIPrice(double.NaN) { NAString = "--" };

        private UIPrice _MSettleBalance = new UIPrice(double.NaN) { NAString = "--" };
        private UIPrice _ESettleBalance = new UIPrice(double.NaN) { NAString = "--" };

        private UIPrice _MProfit = new UIPrice(double.NaN) { NAString = "--" };
        private UIPrice _EProfit = new UIPrice(double.NaN) { NAString = "--" };

        private UIPrice _MTotalAsset = new UIPrice(double.NaN) { NAString = "--" };
        private UIPrice _ETotalAsset = new UIPrice(double.NaN) { NAString = "--" };

        private UIPrice _MMarketValue = new UIPrice(double.NaN) { NAString = "--" };
        private UIPrice _EMarketValue = new UIPrice(double.NaN) { NAString = "--" };

        /// <summary>
        /// All sixteen properties use the same compare, store, notify setter; a new figure needs a
        /// field initialised to NaN with "--" plus a setter raising its own name.
        /// </summary>
        public UIPrice MInitBalance
        {
            get { return _MInitBalance; }
            set
            {
                // Assigning a value that != treats as equal raises no notification; what counts as
                // equal depends on how UIPrice defines !=.
                if (_MInitBalance != value)
                {
                    // null is accepted here and replaces the NaN default, so after such an
                    // assignment bindings receive null instead of the "--" object.
                    _MInitBalance = value;
                    // The string must match the property name exactly; a mismatch leaves bindings
                    // to MInitBalance stale without any compile error.
                    OnPropertyChanged("MInitBalance");
                }
            }
        }

        public UIPrice EInitBalance
        {
            get { return _EInitBalance; }
            set
            {
                if (_EInitBalance != value)
                {
                    _EInitBalance = value;
                    OnPropertyChanged("EInitBalance");
                }
            }
        }

        public UIPrice MFrozenBalance
        {
            get { return _MFrozenBalance; }
            set
            {
                if (_MFrozenBalance != value)
                {
                    _MFrozenBalance = value;
                    OnPropertyChanged("MFrozenBalance");
                }
            }
        }

        public UIPrice EFrozenBalance
        {
            get { return _EFrozenBalance; }
            set
            {
                if (_EFrozenBalance != value)
                {
                    _EFrozenBalance = value;
                    OnPropertyChanged("EFrozenBalance");
                }
            }
        }

        /// <summary>
        /// The this. qualifier used in some getters and setters has no effect, since every backing
        /// field is an instance member.
        /// </summary>
        public UIPrice MChangeBalance
        {
            get { return this._MChangeBalance; }
            set
            {
                if (_MChangeBalance != value)
                {
                    _MChangeBalance = value;
                    OnPropertyChanged("MChangeBalance");
                }
                
            }
        }

        public UIPrice EChangeBalance
        {
            get { return _EChangeBalance; }
            set
            {
                if (this._EChangeBalance != value)
                {
                    _EChangeBalance = value;
                    OnPropertyChanged("EChangeBalance");
                }
            }
        }

        public UIPrice MFundAvl
        {
            get { return _MFundAvl; }
            set
            {
                if (this._MFundAvl != value)
                {
                    _MFundAvl = value;
                    OnPropertyChanged("MFundAvl");
                }
            }
        }

        public UIPrice EFundAvl
        {
            get { return _EFundAvl; }
            set
            {
                if (_EFundAvl != value)
                {
                    _EFundAvl = value;
                    OnPropertyChanged("EFundAvl");
                }
            }
        }

        /// <summary>
        /// Settle, profit, total asset and market value figures are stored exactly as given; no
        /// property here is derived from another.
        /// </summary>
        public UIPrice MSettleBalance
        {
            get { return _MSettleBalance; }
            set
            {
                if (_MSettleBalance != value)
                {
                    _MSettleBalance = value;
                    OnPropertyChanged("MSettleBalance");
                }
            }
        }

        public UIPrice ESettleBalance
        {
            get { return _ESettleBalance; }
            set
            {
                if (_ESettleBalance != value)
                {
                    _ESettleBalance = value;
                    OnPropertyChanged("ESettleBalance");
                }
            }
        }

        /// <summary>
        /// A property changes only when its own setter runs, so changing MFundAvl, for example,
        /// does not update MTotalAsset or MProfit.
        /// </summary>
        public UIPrice MProfit
        {
            get { return _MProfit; }
            set
            {
                if (_MProfit != value)
                {
                    _MProfit = value;
                    OnPropertyChanged("MProfit");
                }
            }
        }

        public UIPrice EProfit
        {
            get { return _EProfit; }
            set
            {
                if (this._EProfit != value)
                {
                    _EProfit = value;
                    OnPropertyChanged("EProfit");
                }
            }
        }

        public UIPrice MTotalAsset
        {
            get { return _MTotalAsset; }
            set
            {
                if (this._MTotalAsset != value)
                {
                    _MTotalAsset = value;
                    OnPropertyChanged("MTotalAsset");
                }
            }
        }

        public UIPrice ETotalAsset
        {
            get { return _ETotalAsset; }
            set
            {
                if (this._ETotalAsset != value)
                {
                    _ETotalAsset = value;
                    OnPropertyChanged("ETotalAsset");
                }
            }
        }

        public UIPrice MMarketValue
        {
            get { return _MMarketValue; }
            set
            {
                if (_MMarketValue != value)
                {
                    _MMarketValue = value;
                    OnPropertyChanged("MMarketValue");
                }
            }
        }

        /// <summary>
        /// EMarketValue is the last pair member; like every property here it raises only its own
        /// name, never a related figure's.
        /// </summary>
        public UIPrice EMarketValue
        {
            get { return _EMarketValue; }
            set
            {
                if (_EMarketValue != value)
                {
                    _EMarketValue = value;
                    OnPropertyChanged("EMarketValue");
                }
            }
        }

    }
}
