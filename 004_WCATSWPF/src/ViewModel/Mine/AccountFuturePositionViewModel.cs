/*
 * Holds one futures position row as change-notifying properties; the futures asset view's filter
 * reads its CurrentQty. Every setter raises PropertyChanged with its own name only when the new
 * value differs, so bound cells and live filters react to real changes alone. LastPrice is the one
 * setter with more logic. After storing a new price, it derives LatestUpdateIncreaseState, a
 * direction flag for the latest price, from the old and new values.
 */
using System.Runtime.CompilerServices;
using WCATSWPF.Common;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountFuturePositionViewModel : BasePositionViewModel
    {
        private string _Direction;
        private double _CurrentQty;
        private double _PositionYesterday;
        private UIPrice _PositionAvgPrice;
        private UIPrice _PositionProfit;
        private UIPrice _CloseProfit;
        private double _CurrMargin;
        private string _HedgeFlag;
        private double _IncomeBalance;
        private UIPrice _LastPrice;
        private double _MarketValue;
        /// <summary>
        /// Holds 1, -1 or 0 as set by the LastPrice setter, and stays 0 until a price comparison is
        /// possible.
        /// </summary>
        private int _LatestUpdateIncreaseState;
        private UIPrice _RnF;
        private UIPrice _ZD;

        public string Direction
        {
            get => this._Direction;
            set
            {
                // The negated != is an equality check: equal strings, or both null, return without
                // notifying.
                if (!(this._Direction != value))
                    return;
                this._Direction = value;
                this.OnPropertyChanged("Direction");
            }
        }

        public double CurrentQty
        {
            get => this._CurrentQty;
            set
            {
                // CurrentQty is a live-filtering property in the futures asset view. Raising
                // PropertyChanged here is what lets a position drop out of that view when it
                // reaches 0.
                if (this._CurrentQty == value)
                    return;
                this._CurrentQty = value;
                this.OnPropertyChanged("CurrentQty");
            }
        }

        public double PositionYesterday
        {
            get => this._PositionYesterday;
            set
            {
                if (this._PositionYesterday == value)
                    return;
                this._PositionYesterday = value;
                this.OnPropertyChanged("PositionYesterday");
            }
        }

        public UIPrice PositionAvgPrice
        {
            get => this._PositionAvgPrice;
            set
            {
                if (this._PositionAvgPrice == value)
                    return;
                this._PositionAvgPrice = value;
                this.OnPropertyChanged("PositionAvgPrice");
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

        public string HedgeFlag
        {
            get => this._HedgeFlag;
            set
            {
                if (!(this._HedgeFlag != value))
                    return;
                this._HedgeFlag = value;
                this.OnPropertyChanged("HedgeFlag");
            }
        }

        public double IncomeBalance
        {
            get => this._IncomeBalance;
            set
            {
                if (this._IncomeBalance == value)
                    return;
                this._IncomeBalance = value;
                this.OnPropertyChanged("IncomeBalance");
            }
        }

        public UIPrice LastPrice
        {
            get => this._LastPrice;
            set
            {
                if (this._LastPrice != value)
                {
                    // Stays 0, meaning no direction, when the old or new price is null or either
                    // value is NaN, as on the first price ever set.
                    int num = 0;
                    if (this._LastPrice != null && value != null &&
                        (!double.IsNaN(this._LastPrice.Value) && !double.IsNaN(value.Value)))
                        num = this._LastPrice.Value < value.Value ? 1 : -1;
                    this._LastPrice = value;
                    this.OnPropertyChanged("LastPrice");
                    // Set after LastPrice is notified, so listeners of the state already see the
                    // new price. Two rises in a row keep it at 1, and its setter then raises no
                    // second notification.
                    this.LatestUpdateIncreaseState = num;
                }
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
        /// Follows the same compare-then-notify rule; within this class it is written only from the
        /// LastPrice setter.
        /// </summary>
        public int LatestUpdateIncreaseState
        {
            get => this._LatestUpdateIncreaseState;
            set
            {
                if (this._LatestUpdateIncreaseState == value)
                    return;
                this._LatestUpdateIncreaseState = value;
                this.OnPropertyChanged("LatestUpdateIncreaseState");
            }
        }

        public UIPrice RnF
        {
            get => this._RnF;
            set
            {
                if (this._RnF == value)
                    return;
                this._RnF = value;
                this.OnPropertyChanged("RnF");
            }
        }

        public UIPrice ZD
        {
            get => this._ZD;
            set
            {
                if (this._ZD == value)
                    return;
                this._ZD = value;
                this.OnPropertyChanged("ZD");
            }
        }
    }
}
