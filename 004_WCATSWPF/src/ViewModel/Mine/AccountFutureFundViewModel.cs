/*
 * Holds a futures account's fund figures as change-notifying properties for binding. Each setter
 * stores the value and raises PropertyChanged with the property name only when the value differs
 * by ==, so repeated identical updates cause no UI work. Reset zeroes these figures plus the base
 * CurrentBalance and EnabledBalance. The constructor calls Reset, so a new instance starts at
 * zero.
 */
using System.Runtime.CompilerServices;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountFutureFundViewModel : FundBaseViewModel
    {
        private double _DynamicEquity;
        /// <summary>
        /// The two profit fields are UIPrice objects, unlike the plain double figures. Reset gives
        /// them fresh non-null instances.
        /// </summary>
        private UIPrice _CloseProfit;
        private UIPrice _PositionProfit;
        private double _CurrMargin;
        private double _FrozenMargin;
        private double _MarketValue;

        public double DynamicEquity
        {
            get => this._DynamicEquity;
            set
            {
                // A double NaN never equals itself under ==, so assigning NaN repeatedly raises a
                // notification every time.
                if (this._DynamicEquity == value)
                    return;
                this._DynamicEquity = value;
                this.OnPropertyChanged("DynamicEquity");
            }
        }

        public UIPrice CloseProfit
        {
            get => this._CloseProfit;
            set
            {
                if (this._CloseProfit == value)
                    return;
                this._CloseProfit = value;
                this.OnPropertyChanged("CloseProfit");
            }
        }

        public UIPrice PositionProfit
        {
            get => this._PositionProfit;
            set
            {
                if (this._PositionProfit == value)
                    return;
                this._PositionProfit = value;
                this.OnPropertyChanged("PositionProfit");
            }
        }

        public double CurrMargin
        {
            get => this._CurrMargin;
            set
            {
                if (this._CurrMargin == value)
                    return;
                this._CurrMargin = value;
                this.OnPropertyChanged("CurrMargin");
            }
        }

        public double FrozenMargin
        {
            get => this._FrozenMargin;
            set
            {
                if (this._FrozenMargin == value)
                    return;
                this._FrozenMargin = value;
                this.OnPropertyChanged("FrozenMargin");
            }
        }

        public double MarketValue
        {
            get => this._MarketValue;
            set
            {
                if (this._MarketValue == value)
                    return;
                this._MarketValue = value;
                this.OnPropertyChanged("MarketValue");
            }
        }

        /// <summary>
        /// Writes through the public setters, so only properties whose value actually changes raise
        /// notifications. On a fresh instance the doubles declared here are already 0, and only
        /// CloseProfit and PositionProfit notify.
        /// </summary>
        public void Reset()
        {
            this.DynamicEquity = 0.0;
            this.CurrentBalance = 0.0;
            this.EnabledBalance = 0.0;
            this.CloseProfit = new UIPrice(0.0, 0.0, "n2");
            this.PositionProfit = new UIPrice(0.0, 0.0, "n2");
            this.CurrMargin = 0.0;
            this.FrozenMargin = 0.0;
            this.MarketValue = 0.0;
        }

        /// <summary>
        /// Calling Reset here means CloseProfit and PositionProfit are never null on a new
        /// instance.
        /// </summary>
        public AccountFutureFundViewModel() => this.Reset();
    }
}
