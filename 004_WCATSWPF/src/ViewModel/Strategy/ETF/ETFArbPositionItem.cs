/*
 * A bindable row for one symbol's arbitrage position: adjust, buy, sell and enable quantities plus
 * a weight. Each setter stores the new value and raises a change notification only when it differs
 * from the stored one, so writing the same value again sends no update to bound views.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFArbPositionItem : BindableBase
    {
        private string _SymbolFull = string.Empty;
        public string SymbolFull
        {
            get { return _SymbolFull; }
            set
            {
                // The string comparison is ordinal and case-sensitive, so changing only the letter
                // case counts as a change.
                if (_SymbolFull != value)
                {
                    _SymbolFull = value;
                    OnPropertyChanged(nameof(SymbolFull));
                }
            }
        }

        private int _AdjustQty;
        public int AdjustQty
        {
            get { return _AdjustQty; }
            set
            {
                if (_AdjustQty != value)
                {
                    _AdjustQty = value;
                    OnPropertyChanged(nameof(AdjustQty));
                }
            }
        }

        private int _BuyQty;
        public int BuyQty
        {
            get { return _BuyQty; }
            set
            {
                if (_BuyQty != value)
                {
                    _BuyQty = value;
                    OnPropertyChanged(nameof(BuyQty));
                }
            }
        }

        private int _SellQty;
        public int SellQty
        {
            get { return _SellQty; }
            set
            {
                if (_SellQty != value)
                {
                    _SellQty = value;
                    OnPropertyChanged(nameof(SellQty));
                }
            }
        }

        private int _EnableQty;
        public int EnableQty
        {
            get { return _EnableQty; }
            set
            {
                if (_EnableQty != value)
                {
                    _EnableQty = value;
                    OnPropertyChanged(nameof(EnableQty));
                }
            }
        }

        /// <summary>
        /// Weight starts as NaN, meaning not yet known. Because NaN never equals anything,
        /// including itself, assigning NaN while the weight is already NaN still passes the check
        /// and raises a notification every time.
        /// </summary>
        private double _Weight = double.NaN;
        public double Weight
        {
            get { return _Weight; }
            set
            {
                if (_Weight != value)
                {
                    _Weight = value;
                    OnPropertyChanged(nameof(Weight));
                }
            }
        }


    }
}
