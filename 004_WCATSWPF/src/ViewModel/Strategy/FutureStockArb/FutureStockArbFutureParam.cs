
/*
 * Adds futures-only settings (hedge flag, short and long contract volumes and order counts,
 * close-today flag) to the shared arbitrage parameters. Each property raises PropertyChanged only
 * when its value actually changes.
 */
namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
	public class FutureStockArbFutureParam:FutureStockArbParam
    {
        private string _HedgeFlag;
        public string HedgeFlag
        {
            get
            {
                return _HedgeFlag;
            }
            set
            {
                if(_HedgeFlag!=value)
                {
                    _HedgeFlag = value;
                    OnPropertyChanged(nameof(HedgeFlag));
                }
            }
        }

        /// <summary>
        /// The field is public, so code that assigns it directly raises no PropertyChanged; only
        /// the ShortContractVol setter notifies.
        /// </summary>
        public int shortContractVol;
        public int ShortContractVol
        {
            get
            {
                return shortContractVol;
            }
            set
            {
                if (shortContractVol != value)
                {
                    shortContractVol = value;
                    OnPropertyChanged(nameof(ShortContractVol));
                }
            }
        }

        /// <summary>
        /// Public like shortContractVol: a direct write skips notification.
        /// </summary>
        public int shortContractOrderNum;
        public int ShortContractOrderNum
        {
            get
            {
                return shortContractOrderNum;
            }
            set
            {
                if (shortContractOrderNum != value)
                {
                    shortContractOrderNum = value;
                    OnPropertyChanged(nameof(ShortContractOrderNum));
                }
            }
        }

        private int longContractVol;
        public int LongContractVol
        {
            get
            {
                return longContractVol;
            }
            set
            {
                if (longContractVol != value)
                {
                    longContractVol = value;
                    OnPropertyChanged(nameof(LongContractVol));
                }
            }
        }

        private int longContractOrderNum;
        public int LongContractOrderNum
        {
            get
            {
                return longContractOrderNum;
            }
            set
            {
                if (longContractOrderNum != value)
                {
                    longContractOrderNum = value;
                    OnPropertyChanged(nameof(LongContractOrderNum));
                }
            }
        }

        /// <summary>
        /// Backing value for CloseToday; the long-side fields above and this one are private, so
        /// they change only through their properties.
        /// </summary>
        private bool closeToday;
        public bool CloseToday
        {
            get
            {
                return closeToday;
            }
            set
            {
                if (closeToday != value)
                {
                    closeToday = value;
                    OnPropertyChanged(nameof(CloseToday));
                }
            }
        }
    }
}
