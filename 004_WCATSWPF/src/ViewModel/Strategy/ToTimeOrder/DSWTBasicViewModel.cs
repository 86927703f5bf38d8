using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ToTimeOrder
{
    /// <summary>
    /// The parameters of one to-time (DSWT) order instance: filled by the add screen and by the
    /// adapter from the backend's parameter push, sent back by the adapter on start.
    /// </summary>
    public class DSWTBasicViewModel : BaseViewModel
    {
        private string _Acct;
        public string Acct
        {
            get { return _Acct; }
            set
            {
                // Every setter raises PropertyChanged only when the new value differs. For strings
                // the comparison is ordinal and case-sensitive.
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }

        private string _AcctType;
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        private string _Symbol;
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }

        private string _Status;
        public string Status
        {
            get { return _Status; }
            set
            {
                if (_Status != value)
                {
                    _Status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        private string _TradeSide;
        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }

        /// <summary>
        /// SingleOrderQty is an int but TotalOrderQty is a long. A total above 2,147,483,647 fits,
        /// while a single order of that size cannot.
        /// </summary>
        private int _SingleOrderQty;
        public int SingleOrderQty
        {
            get { return _SingleOrderQty; }
            set
            {
                if (_SingleOrderQty != value)
                {
                    _SingleOrderQty = value;
                    OnPropertyChanged("SingleOrderQty");
                }
            }
        }

        private double _OrderPrice;
        public double OrderPrice
        {
            get { return _OrderPrice; }
            set
            {
                // Doubles compare exactly, so a computed 0.1 + 0.2 counts as different from 0.3.
                // NaN never equals itself, so assigning NaN raises PropertyChanged on every set.
                if (_OrderPrice != value)
                {
                    _OrderPrice = value;
                    OnPropertyChanged("OrderPrice");
                }
            }
        }

        private string _StartTime;
        public string StartTime
        {
            get { return _StartTime; }
            set
            {
                // StartTime is kept as text and never parsed in this class, so its format is not
                // checked here.
                if (_StartTime != value)
                {
                    _StartTime = value;
                    OnPropertyChanged("StartTime");
                }
            }
        }

        private long _TotalOrderQty;
        public long TotalOrderQty
        {
            get { return _TotalOrderQty; }
            set
            {
                if (_TotalOrderQty != value)
                {
                    _TotalOrderQty = value;
                    OnPropertyChanged("TotalOrderQty");
                }
            }
        }

        private int _MilliSecondAhead;
        public int MilliSecondAhead
        {
            get { return _MilliSecondAhead; }
            set
            {
                // MilliSecondAhead, TimeInterval and Duration take any int, including zero and
                // negative values. No range is enforced in this class.
                if (_MilliSecondAhead != value)
                {
                    _MilliSecondAhead = value;
                    OnPropertyChanged("MilliSecondAhead");
                }
            }
        }

        private int _TimeInterval;
        public int TimeInterval
        {
            get { return _TimeInterval; }
            set
            {
                if (_TimeInterval != value)
                {
                    _TimeInterval = value;
                    OnPropertyChanged("TimeInterval");
                }
            }
        }

        private int _Duration;
        public int Duration
        {
            get { return _Duration; }
            set
            {
                if (_Duration != value)
                {
                    _Duration = value;
                    OnPropertyChanged("Duration");
                }
            }
        }

        private string _HedgeFlag;
        public string HedgeFlag
        {
            get { return _HedgeFlag; }
            set
            {
                if (_HedgeFlag != value)
                {
                    _HedgeFlag = value;
                    OnPropertyChanged("HedgeFlag");
                }
            }
        }
    }
}
