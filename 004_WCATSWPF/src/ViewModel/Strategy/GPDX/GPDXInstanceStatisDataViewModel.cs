/*
 * Holds a GPDX instance's trade statistics for display: buy, sell and net amounts and quantities,
 * plus average prices for buy and sell. Each property is a plain stored value with a change
 * notification. Nothing here derives the net values from buy and sell, so whoever fills the object
 * must set them all. A setter skips the notification when the new value equals the stored one.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GPDX
{
    public class GPDXInstanceStatisDataViewModel : BaseViewModel
    {
        /// <summary>
        /// Amounts and quantities start at 0; the two average prices start null until they are set.
        /// </summary>
        private double _BuyAmount = 0;
        public double BuyAmount
        {
            get
            {
                return _BuyAmount;
            }
            set
            {
                // This is an exact double comparison: any change, however small, raises the
                // notification, while writing the same value again raises none.
                if (_BuyAmount != value)
                {
                    _BuyAmount = value;
                    OnPropertyChanged("BuyAmount");
                }
            }
        }

        private int _BuyQty = 0;
        public int BuyQty
        {
            get
            {
                return _BuyQty;
            }
            set
            {
                if (_BuyQty != value)
                {
                    _BuyQty = value;
                    OnPropertyChanged("BuyQty");
                }
            }
        }

        /// <summary>
        /// UIPrice objects are built with a format string, as GetPriceList shows, so the display
        /// format comes from whoever creates the value.
        /// </summary>
        private UIPrice _BuyAvgPrice;
        public UIPrice BuyAvgPrice
        {
            get
            {
                return _BuyAvgPrice;
            }
            set
            {
                if (_BuyAvgPrice != value)
                {
                    _BuyAvgPrice = value;
                    OnPropertyChanged("BuyAvgPrice");
                }
            }
        }

        private double _SellAmount = 0;
        public double SellAmount
        {
            get
            {
                return _SellAmount;
            }
            set
            {
                if (_SellAmount != value)
                {
                    _SellAmount = value;
                    OnPropertyChanged("SellAmount");
                }
            }
        }

        private int _SellQty = 0;
        public int SellQty
        {
            get
            {
                return _SellQty;
            }
            set
            {
                if (_SellQty != value)
                {
                    _SellQty = value;
                    OnPropertyChanged("SellQty");
                }
            }
        }

        private UIPrice _SellAvgPrice;
        public UIPrice SellAvgPrice
        {
            get
            {
                return _SellAvgPrice;
            }
            set
            {
                if (_SellAvgPrice != value)
                {
                    _SellAvgPrice = value;
                    OnPropertyChanged("SellAvgPrice");
                }
            }
        }

        /// <summary>
        /// Stored as given and not computed here from BuyAmount and SellAmount.
        /// </summary>
        private double _NetAmount = 0;
        public double NetAmount
        {
            get
            {
                return _NetAmount;
            }
            set
            {
                if (_NetAmount != value)
                {
                    _NetAmount = value;
                    OnPropertyChanged("NetAmount");
                }
            }
        }

        /// <summary>
        /// Like NetAmount, this is set independently of BuyQty and SellQty.
        /// </summary>
        private int _NetQty = 0;
        public int NetQty
        {
            get
            {
                return _NetQty;
            }
            set
            {
                if (_NetQty != value)
                {
                    _NetQty = value;
                    OnPropertyChanged("NetQty");
                }
            }
        }
    }
}
