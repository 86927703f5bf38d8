/*
 * Holds one account's total buy and sell quantities and amounts, split into filled and pending,
 * and its remaining limit amount. These sit alongside the profit and fee members it inherits from
 * T0TSProfitInfo. T0TSAccountInfo writes every property here on each refresh as sums over that
 * account's position rows. Each setter raises PropertyChanged only when the value differs, so a
 * tick that leaves a figure unchanged sends no notification.
 */
using WCATSWPF.Common;


namespace WCATSWPF.ViewModel.Trade.T0TS
{
    public class T0TSAccountStatisInfo : T0TSProfitInfo
    {
        #region Property

        /// <summary>
        /// Filled buy quantity, summed from the BuyFill.FilledQty of each position in the account.
        /// </summary>
        private int _BuyQty;
        public int BuyQty
        {
            get { return _BuyQty; }
            set
            {
                if (_BuyQty != value)
                {
                    _BuyQty = value;
                    OnPropertyChanged("BuyQty");
                }
            }
        }

        private double _BuyAmount;
        public double BuyAmount
        {
            get { return _BuyAmount; }
            set
            {
                if (_BuyAmount != value)
                {
                    _BuyAmount = value;
                    OnPropertyChanged("BuyAmount");
                }
            }
        }

        /// <summary>
        /// Pending figures are kept apart from filled ones; of these, only BuyPendingAmount enters
        /// CurrentLimitAmount.
        /// </summary>
        private int _BuyPendingQty;
        public int BuyPendingQty
        {
            get { return _BuyPendingQty; }
            set
            {
                if (_BuyPendingQty != value)
                {
                    _BuyPendingQty = value;
                    OnPropertyChanged("BuyPendingQty");
                }
            }
        }

        private double _BuyPendingAmount;
        public double BuyPendingAmount
        {
            get { return _BuyPendingAmount; }
            set
            {
                if (_BuyPendingAmount != value)
                {
                    _BuyPendingAmount = value;
                    OnPropertyChanged("BuyPendingAmount");
                }
            }
        }

        /// <summary>
        /// The sell-side counterparts of the buy figures, summed from each position's SellFill.
        /// </summary>
        private int _SellQty;
        public int SellQty
        {
            get { return _SellQty; }
            set
            {
                if (_SellQty != value)
                {
                    _SellQty = value;
                    OnPropertyChanged("SellQty");
                }
            }
        }

        private double _SellAmount;
        public double SellAmount
        {
            get { return _SellAmount; }
            set
            {
                if (_SellAmount != value)
                {
                    _SellAmount = value;
                    OnPropertyChanged("SellAmount");
                }
            }
        }

        private int _SellPendingQty;
        public int SellPendingQty
        {
            get { return _SellPendingQty; }
            set
            {
                if (_SellPendingQty != value)
                {
                    _SellPendingQty = value;
                    OnPropertyChanged("SellPendingQty");
                }
            }
        }

        private double _SellPendingAmount;
        public double SellPendingAmount
        {
            get { return _SellPendingAmount; }
            set
            {
                if (_SellPendingAmount != value)
                {
                    _SellPendingAmount = value;
                    OnPropertyChanged("SellPendingAmount");
                }
            }
        }

        /// <summary>
        /// Account limit less filled and pending buy amounts and the onload buy amount, plus the
        /// filled sell amount; it can go negative, since nothing in the calculation clamps it.
        /// </summary>
        private double _CurrentLimitAmount;
        public double CurrentLimitAmount
        {
            get { return _CurrentLimitAmount; }
            set
            {
                if (_CurrentLimitAmount != value)
                {
                    _CurrentLimitAmount = value;
                    OnPropertyChanged("CurrentLimitAmount");
                }
            }
        }
        #endregion Property
    }
}
