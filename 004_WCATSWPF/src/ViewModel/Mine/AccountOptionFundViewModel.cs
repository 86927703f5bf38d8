/*
 * Holds an options account's fund and margin figures as change-notifying properties for binding.
 * Each setter stores its value and raises PropertyChanged with the property name only when the new
 * value differs. All figures are plain doubles except RiskStatus, a string that starts empty.
 * Reset returns every figure here, plus the base CurrentBalance and EnabledBalance, to zero or
 * empty. The constructor calls Reset, so a new instance reads as an empty fund until real data is
 * written.
 */
using System.Runtime.CompilerServices;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountOptionFundViewModel : FundBaseViewModel
    {
        /// <summary>
        /// Backing fields for the double figures. Changing them through their properties is what
        /// lets bindings hear of the change.
        /// </summary>
        private double _TotalEquity;
        private double _TotalBalance;
        private double _FrozenBalance;
        private double _FetchBalance;
        private double _UsedBailBalance;
        private double _MarginRiskPercent;
        private double _EnableBailBalance;
        private double _CurrentMarginRiskPercent;
        private double _PositionProfit;
        private double _PositionMarketValue;

        public double TotalEquity
        {
            get => this._TotalEquity;
            set
            {
                // A double NaN never equals itself under ==, so assigning NaN repeatedly raises a
                // notification every time; this holds for every double setter here.
                if (this._TotalEquity == value)
                    return;
                this._TotalEquity = value;
                this.OnPropertyChanged("TotalEquity");
            }
        }

        public double TotalBalance
        {
            get => this._TotalBalance;
            set
            {
                if (this._TotalBalance == value)
                    return;
                this._TotalBalance = value;
                this.OnPropertyChanged("TotalBalance");
            }
        }

        public double FrozenBalance
        {
            get => this._FrozenBalance;
            set
            {
                if (this._FrozenBalance == value)
                    return;
                this._FrozenBalance = value;
                this.OnPropertyChanged("FrozenBalance");
            }
        }

        public double FetchBalance
        {
            get => this._FetchBalance;
            set
            {
                if (this._FetchBalance == value)
                    return;
                this._FetchBalance = value;
                this.OnPropertyChanged("FetchBalance");
            }
        }

        public double UsedBailBalance
        {
            get => this._UsedBailBalance;
            set
            {
                if (this._UsedBailBalance == value)
                    return;
                this._UsedBailBalance = value;
                this.OnPropertyChanged("UsedBailBalance");
            }
        }

        public double MarginRiskPercent     // 追保线
        {
            get => this._MarginRiskPercent;
            set
            {
                if (this._MarginRiskPercent == value)
                    return;
                this._MarginRiskPercent = value;
                this.OnPropertyChanged("MarginRiskPercent");
            }
        }

        public double EnableBailBalance
        {
            get => this._EnableBailBalance;
            set
            {
                if (this._EnableBailBalance == value)
                    return;
                this._EnableBailBalance = value;
                this.OnPropertyChanged("EnableBailBalance");
            }
        }

        public double CurrentMarginRiskPercent      // 当前保证金充足率
        {
            get => this._CurrentMarginRiskPercent;
            set
            {
                if (this._CurrentMarginRiskPercent == value)
                    return;
                this._CurrentMarginRiskPercent = value;
                this.OnPropertyChanged("CurrentMarginRiskPercent");
            }
        }

        public double PositionProfit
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

        public double PositionMarketValue
        {
            get => this._PositionMarketValue;
            set
            {
                if (this._PositionMarketValue == value)
                    return;
                this._PositionMarketValue = value;
                this.OnPropertyChanged("PositionMarketValue");
            }
        }

        /// <summary>
        /// Initialised to empty, the same value Reset writes back, so a fresh instance never
        /// exposes null here.
        /// </summary>
        private string _RiskStatus = string.Empty;
        public string RiskStatus
        {
            get => this._RiskStatus;
            set
            {
                if (this._RiskStatus == value)
                    return;
                this._RiskStatus = value;
                this.OnPropertyChanged("RiskStatus");
            }
        }

        /// <summary>
        /// Writes through the setters, so only values that actually change raise notifications. On
        /// a fresh instance the fields here are already 0 or empty, and none of them notify.
        /// </summary>
        public void Reset()
        {
            this.TotalEquity = 0.0;
            this.CurrentBalance = 0.0;
            this.EnabledBalance = 0.0;
            this.TotalBalance = 0.0;
            this.FrozenBalance = 0.0;
            this.FetchBalance = 0.0;
            this.UsedBailBalance = 0.0;
            this.MarginRiskPercent = 0.0;
            this.EnableBailBalance = 0.0;
            this.CurrentMarginRiskPercent = 0.0;
            this.PositionMarketValue = 0.0;
            this.PositionProfit = 0.0;
            this.RiskStatus = string.Empty;
        }

        /// <summary>
        /// Reset also sets the base CurrentBalance and EnabledBalance to 0.
        /// </summary>
        public AccountOptionFundViewModel() => this.Reset();
    }
}
