/*
 * Holds the text values shown for one cursor position in a TCA view, as bindable string
 * properties. Each setter stores the new value and raises PropertyChanged only when the text
 * actually differs. Callers must format numbers and times before assigning them, because every
 * property is a string.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.TCA
{
    public class TCACursorData : BindableBase
    {
        /// <summary>
        /// Starts as "--" so a bound field shows a placeholder until real data arrives.
        /// </summary>
        private string _Time = "--";
        public string Time
        {
            get { return _Time; }
            set
            {
                // String comparison is by value, so assigning the same text again raises no
                // notification.
                if (_Time != value)
                {
                    _Time = value;
                    OnPropertyChanged(nameof(Time));
                }
            }
        }

        private string _ClosePrice = "--";
        public string ClosePrice
        {
            get { return _ClosePrice; }
            set
            {
                if (_ClosePrice != value)
                {
                    _ClosePrice = value;
                    OnPropertyChanged(nameof(ClosePrice));
                }
            }
        }


        /// <summary>
        /// Same pattern as the fields above: default "--", with a notification only on a real
        /// change.
        /// </summary>
        private string _CumulativeVWAP = "--";
        public string CumulativeVWAP
        {
            get { return _CumulativeVWAP; }
            set
            {
                if (_CumulativeVWAP != value)
                {
                    _CumulativeVWAP = value;
                    OnPropertyChanged(nameof(CumulativeVWAP));
                }
            }
        }


        private string _Bid1Price = "--";
        public string Bid1Price
        {
            get { return _Bid1Price; }
            set
            {
                if (_Bid1Price != value)
                {
                    _Bid1Price = value;
                    OnPropertyChanged(nameof(Bid1Price));
                }
            }
        }


        private string _Ask1Price = "--";
        public string Ask1Price
        {
            get { return _Ask1Price; }
            set
            {
                if (_Ask1Price != value)
                {
                    _Ask1Price = value;
                    OnPropertyChanged(nameof(Ask1Price));
                }
            }
        }


        /// <summary>
        /// The placeholder default also applies to volume text, even though it would normally be a
        /// number.
        /// </summary>
        private string _Ask1Volumn = "--";
        public string Ask1Volumn
        {
            get { return _Ask1Volumn; }
            set
            {
                if (_Ask1Volumn != value)
                {
                    _Ask1Volumn = value;
                    OnPropertyChanged(nameof(Ask1Volumn));
                }
            }
        }


        private string _Bid1Volumn = "--";
        public string Bid1Volumn
        {
            get { return _Bid1Volumn; }
            set
            {
                if (_Bid1Volumn != value)
                {
                    _Bid1Volumn = value;
                    OnPropertyChanged(nameof(Bid1Volumn));
                }
            }
        }


        /// <summary>
        /// Defaults to "--" like the other price fields.
        /// </summary>
        private string _VWAPAvgPrice = "--";
        public string VWAPAvgPrice
        {
            get { return _VWAPAvgPrice; }
            set
            {
                if (_VWAPAvgPrice != value)
                {
                    _VWAPAvgPrice = value;
                    OnPropertyChanged(nameof(VWAPAvgPrice));
                }
            }
        }


        private string _VWAPMarketPrice = "--";
        public string VWAPMarketPrice
        {
            get { return _VWAPMarketPrice; }
            set
            {
                if (_VWAPMarketPrice != value)
                {
                    _VWAPMarketPrice = value;
                    OnPropertyChanged(nameof(VWAPMarketPrice));
                }
            }
        }


        /// <summary>
        /// Has no initializer, unlike the fields above. It starts as null, so a binding shows
        /// nothing rather than "--" until a value is set.
        /// </summary>
        private string _MarketVolumn;
        public string MarketVolumn
        {
            get { return _MarketVolumn; }
            set
            {
                if (_MarketVolumn != value)
                {
                    _MarketVolumn = value;
                    OnPropertyChanged(nameof(MarketVolumn));
                }
            }
        }

        /// <summary>
        /// Also starts as null. The first assignment of any non-null text raises a notification.
        /// </summary>
        private string _VWAPVolumn;
        public string VWAPVolumn
        {
            get { return _VWAPVolumn; }
            set
            {
                if (_VWAPVolumn != value)
                {
                    _VWAPVolumn = value;
                    OnPropertyChanged(nameof(VWAPVolumn));
                }
            }
        }
    }
}
